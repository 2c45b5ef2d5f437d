/*
 * Implements a cmdlet that deletes named snapshots from the given resources. ProcessRecord pairs
 * each resolved resource with each snapshot name and asks ShouldProcess for confirmation. It then
 * sends one batch delete request, either in process (standalone) or through a web service proxy.
 * Each failed result is reported as a non-terminating error, and one summary string built by
 * OperationState goes to the pipeline. The bOperationSuccess field is cleared on any failure path
 * and is read in the finally block to write the overall status message. GetSnapshotCmdInput is a
 * small holder whose values are fixed by its constructors.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Management.Automation;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapDrive.Resources;
using System.Linq;
using SMCoreContracts;
using SMCoreContracts.Vvol;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Delete a volume snapshot copy that Data ONTAP created for a disk. Each successful execution prompts the 
    /// Remove-SdSnapshot cmdlet to return a confirmation message.
    /// </summary>
    /// <example>
    ///     Remove-SdSnapshot -Path z:\ -Snapshot dailysnapexample dailysnapexample2
    ///     Delete the storage system volume snapshots named dailysnapexample and dailysnapexample2 from the backup
    ///     that is on drive Z.
    /// </example>
    [Cmdlet(VerbsCommon.Remove, "SdSnapshot", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions = false)]
    [OutputType(new[] { "SMCoreContracts.SDSnapshot" })]
    public class RemoveSdSnapshot : SdCmdlet
    {
        /// <summary>
        /// completion flag
        /// </summary>
        private bool bOperationSuccess = true;

        /// <summary>
        /// [MANDATORY] The paths to the resources whose snapshots are deleted.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "Comma separated list of path to the snapshot. It could be volumes, files, CIFS shares, NTFS filesystem objects")]
        [Alias("ids", "volumes", "shares", "AccessPoint", "MountPoint")]
        public object[] Path { get; set; }

        /// <summary>
        /// [MANDATORY] The names of the snapshots to delete.
        /// </summary>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage = "The list of snapshot name to be deleted.")]
        [Alias("name", "SnapshotName", "snapname")]
        public string[] Snapshot { get; set; }

        /// <summary>
        /// This is the unified method for initialization.
        /// </summary>
        protected override void BeginProcessing()
        {
            try
            {
                // The logger begin call here is paired with the end call in the finally block, so
                // the end call runs even when base initialization throws.
                PelnetiaLogger.LogBeginFunction();
                WriteDebug(string.Format("{0} begin processing", MyCmdletNameBracketed));
                base.BeginProcessing();
            }
            catch (Exception exception)
            {
                // Any failure in base initialization becomes a terminating error, with the
                // Snapshot name array as its target object.
                ThrowTerminatingError(new ErrorRecord(
                    exception,
                    SDResources.REMOVESD_REMOVESNAP_46,
                    ErrorCategory.InvalidArgument,
                    Snapshot));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// This is the unified method for destroying
        /// </summary>
        protected override void EndProcessing()
        {
            base.EndProcessing();
        }
        /// <summary>
        /// This function will actually delete the snapshot that is specified in the snapshot cmdlet
        /// </summary>
        protected override void ProcessRecord()
        {
            // This opens a logger bracket that is closed in the finally block, together with the
            // status message driven by bOperationSuccess.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // Both arrays are mandatory, but this guard still checks them. The flag is cleared
                // before throwing, so the finally block reports failure.
                if (null == Path || null == Snapshot)
                {
                    WriteWarning(SDResources.REMOVESD_THEPATHORS_47);
                    bOperationSuccess = false;
                    ThrowTerminatingError(
                        new ErrorRecord(
                        new Exception(SDResources.REMOVESD_INPUTISNUL_48),
                        SDResources.REMOVESD_REMOVESNAP_49,
                        ErrorCategory.InvalidArgument,
                        this)
                        );
                }

                // Lists every path and name combination, one per line. For example, 2 paths and 3
                // names give 6 lines. A null path entry prints as an empty string.
                string msg = string.Empty;
                foreach (object id in Path)
                {
                    foreach (string name in Snapshot)
                    {
                        msg += string.Format(SDResources.SNAPSHOT_TO_BE_REMOVED, name, id != null ? id.ToString(): string.Empty);
                        msg += Environment.NewLine;
                    }
                }
                WriteVerbose(msg);


                ShouldProcessReason shouldProcessReason;
                // The same text serves as the WhatIf description and, with the question appended,
                // as the confirmation prompt. If ShouldProcess refuses, the method returns before
                // any request is built, and the finally block still runs with bOperationSuccess
                // unchanged.
                if (!ShouldProcess(msg, msg + SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out shouldProcessReason) )
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }
                WriteDebug(string.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));

                //Construct the delete request. This request can hold multiple resources and snapshot names
                SDSnapshotsDeleteRequest snapshotCreateRequest = new SDSnapshotsDeleteRequest();
                // The batch is not set to abort on error. Instead, every returned result is
                // inspected individually below.
                snapshotCreateRequest.bAbortOnError = false;
                snapshotCreateRequest.iConcurrencyLevel = 0;

                // The delete parameters are built from the resources that the base class resolves
                // from Path, not from the raw Path entries. Their count can therefore differ from
                // the lines in the confirmation message.
                List<SDStorageResource> resources = GetResources(Path);

                List<SnapshotDeleteParam> snapshotParams = new List<SnapshotDeleteParam>();
                // Builds the cross product: one SnapshotDeleteParam for each resource and snapshot
                // name. Two resources and two names give four locators.
                foreach (SDStorageResource resource in resources)
                {
                    foreach (string name in Snapshot)
                    {
                        SnapshotDeleteParam snapshotParam = new SnapshotDeleteParam();
                        snapshotParam.SnapshotLocator = new SnapshotLocator();
                        snapshotParam.SnapshotLocator.SnapshotName = name;
                        snapshotParam.SnapshotLocator.AccessPoint = resource;
                        snapshotParams.Add(snapshotParam);
                    }
                }
                snapshotCreateRequest.inParams = snapshotParams.ToArray();
                SDSnapshotsDeleteResponse snapshotCreateResponse = null;
                // In standalone mode the service provider is called directly. Otherwise the proxy
                // channel is disposed by the using block right after the single call.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    WriteVerbose(SDResources.REMOVESD_REMOVINGTH_50);
                    snapshotCreateResponse = ServiceProviderFactory.SnapshotServiceProvider.SDSnapshotsDelete(snapshotCreateRequest);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // Call proxy
                    using (SdChannel<SDSnapshot_v1_1Channel> channel = SdProxyFactory.GetSnapshotProxy(Host))
                    {
                        WriteVerbose(SDResources.REMOVESD_REMOVINGTH_50);
                        snapshotCreateResponse = channel.Proxy.SDSnapshotsDelete(snapshotCreateRequest);
                    }
                }

                // bSuccess decides the summary text, while bOperationSuccess decides the final
                // status message. opState starts as Failed, so it only becomes Successful when no
                // failure is found.
                bool bSuccess = true;
                OperationState opState = new OperationState();
                opState.State = OpState.Failed;

                // A null response, a null result array or an empty result array all count as
                // failure, and they are reported with the invalid-result resource message.
                if (null != snapshotCreateResponse && null != snapshotCreateResponse.deleteResults && snapshotCreateResponse.deleteResults.Count() > 0)
                {
                    foreach (SnapshotDeleteResult result in snapshotCreateResponse.deleteResults)
                    {
                        // Entries with a null result or a null Message are skipped and do not
                        // count as failures.
                        if (null != result && null != result.Message && result.Message.SDError != Errors.E_SDAPI_NO_ERROR)        /*  Return the error at this moment.  */
                        {
                            bSuccess = false;

                            if (!string.IsNullOrEmpty(result.Message.Message))
                            {
                                // Details is overwritten by each failed result that has a message.
                                // With two failures, only the last message appears in the summary,
                                // although each failure is still written as its own error.
                                opState.Details = string.Format(SDResources.REMOVESD_THEREMOVES_51, result.Message.Message);
                            }

                            bOperationSuccess = false;
                            WriteError(new ErrorRecord(
                            new Exception(result.Message.Message),
                            result.Message.SDError.ToString(),
                            ErrorCategory.InvalidResult,
                            this)
                            );
                        }
                    }
                }
                else
                {
                    bSuccess = false;
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(
                    new Exception(SDResources.REMOVEBA_ERRORINVAL_397),
                    SDResources.REMOVESD_REMOVESNAP_49,
                    ErrorCategory.InvalidArgument,
                    this)
                    );
                }
                
                // Success replaces any state text with the resource success message, so ToString
                // returns that message.
                if (bSuccess)
                {
                    opState.State = OpState.Successful;
                    opState.Details = SDResources.REMOVESD_THEREMOVES_53;
                }
                // The summary goes to the pipeline as a plain string, not as an OperationState
                // object.
                WriteObject(opState.ToString());
                base.ProcessRecord();
            }
            catch (FaultException exp)
            {
                // Service faults are logged as critical and then turned into a terminating error
                // that carries only the fault message.
                bOperationSuccess = false;
                PelnetiaLogger.LogCriticalError(SDResources.REMOVESD_FAILEDTODE_54, exp);
                ThrowTerminatingError(new ErrorRecord(
                new Exception(exp.Message),
                SDResources.REMOVESD_REMOVESNAP_49,
                ErrorCategory.InvalidResult,
                this)
                );
            }
            catch (Exception ex)
            {
                // Any other exception takes the same path as a fault, with the same error
                // identifier.
                bOperationSuccess = false;
                PelnetiaLogger.LogCriticalError(SDResources.REMOVESD_FAILEDTODE_54, ex);
                ThrowTerminatingError(new ErrorRecord(
                new Exception(ex.Message),
                SDResources.REMOVESD_REMOVESNAP_49,
                ErrorCategory.InvalidResult,
                this)
                );
            }
            finally
            {
                // The finally block closes the logger bracket and writes the status message. It
                // runs after success, after an early return and after every catch.
                PelnetiaLogger.LogEndFunction();
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }
    }

    /// <summary>
    /// Used to store and format the state of an operation
    /// </summary> 
    public class OperationState
    {
        /// <summary>
        /// Defines the state of the operation
        /// </summary>
        public OpState State { get; set; }
        /// <summary>
        /// Any details about the operation
        /// </summary>
        public string Details { get; set; }   

        /// <summary>
        /// Constructs details object without any detail
        /// </summary>
        public OperationState()
        {
            // Default implementation. Do not remove.
        }

        /// <summary>
        /// Constructs details object including the details specified
        /// </summary>
        /// <param name="state">State of the operation object</param>
        /// <param name="details">Details of the operation</param>
        public OperationState(OpState state, string details = null)
        {
            // details defaults to null. In that case ToString falls back to the text chosen by
            // State.
            State = state;
            Details = details;
        }

        /// <summary>
        /// Converts object to proper string
        /// </summary>
        /// <returns>String representation of the object</returns>
        public override string ToString()
        {
            // Non-empty Details always takes priority. Otherwise NotCompleted, Failed and Partial
            // each map to their own resource string. Any other state, such as Successful, falls
            // through to the last string.
            if (!string.IsNullOrEmpty(Details))
            {
                return Details;
            }
            else if(OpState.NotCompleted == State)
            {
                return SDResources.OPERATIO_THEOPERATI_42;
            }
            else if(OpState.Failed == State)
            {
                return SDResources.OPERATIO_THEOPERATI_43;
            }
            else if (OpState.Partial == State)
            {
                return SDResources.OPERATIO_THEOPERATI_44;
            }
            return SDResources.OPERATIO_THEOPERATI_45;
        }
    }

    /// <summary>
    /// This structure is used to store the input for the cmdlet.
    /// </summary>
    internal class GetSnapshotCmdInput
    {

        /// <summary>
        /// The properties can only be set by the constructors. Each constructor fills one group of
        /// them and leaves the rest at their defaults.
        /// </summary>
        public SDStorageResource Resource { get; private set; }
        public string Snapshot { get; private set; }
        public string Server { get; private set; }

        public string StorageSystem { get; private set; }
        public string VolumeName { get; private set; }

        /// <summary>
        /// The parameterless constructor sets only Snapshot to an empty string and leaves every
        /// other property null.
        /// </summary>
        public GetSnapshotCmdInput()
        {
            Snapshot = String.Empty;
        }

        /// <summary>
        /// This constructor identifies the snapshot by storage system and volume name instead of a
        /// storage resource, so Resource stays null.
        /// </summary>
        public GetSnapshotCmdInput(string storageSystem, string volumeName, string snapshot, string server)
        {
            StorageSystem = storageSystem;
            VolumeName = volumeName;
            Snapshot = snapshot;
            Server = server;
        }
        /// <summary>
        /// This constructor identifies the snapshot by resource only, leaving Server, StorageSystem
        /// and VolumeName null.
        /// </summary>
        public GetSnapshotCmdInput(SDStorageResource resource, string snapshot)
        {
            Resource = resource;
            Snapshot = snapshot;
        }

        /// <summary>
        /// Same as the resource constructor, but it also records the server name.
        /// </summary>
        public GetSnapshotCmdInput(SDStorageResource resource, string snapshot, string server)
        {
            Resource = resource;
            Snapshot = snapshot;
            Server = server;
        }
    }
}
