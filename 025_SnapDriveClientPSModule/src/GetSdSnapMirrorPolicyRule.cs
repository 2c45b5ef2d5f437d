/*
 * Retrieves the SnapMirror retention policy rules for one relationship, named by its source and
 * destination storage system and volume. It writes each rule to the pipeline, followed by an
 * overall status string. ProcessRecord checks the four names and packs them into a get request
 * holding one relationship. It sends the request in-process through the service provider factory
 * when IsStandaloneMode is true, and otherwise over a remote channel built from Host and Port. The
 * reply is checked first as a whole and then per relationship entry, and failures are written as
 * non-terminating errors. The instance field bOperationSuccess carries failure from any branch to
 * the finally block, which reports it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Hypervisor;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    using SnapDrive.Proxy;
    using SnapDrive.Resources;
    /// <summary>
    /// Gets the SnapMirror policy rules set on a SnapMirror relationship. 
    /// </summary>
    [System.Management.Automation.CmdletAttribute("Get", "SdSnapMirrorPolicyRule", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = System.Management.Automation.ConfirmImpact.Medium)]
    [OutputType("SMCoreContracts.RetentionPolicyRule")]
    public class GetSdSnapMirrorPolicyRule : SdCmdlet
    {
        /// <summary>
        /// Gets the name of the SnapMirror source storage system.
        /// </summary>
        /// 
        /// <remarks>
        /// This property represents the <b>-SourceStorageSystem</b> parameter in
        /// the PSH cmdlet, and is <i>required</i>. This specifies the name of 
        /// SnapMirror source storage system name.
        /// </remarks>
        [Alias("src_vsserver")]
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The SnapMirror source storage system name")]
        public string SourceStorageSystem { get; set; }

        /// <summary>
        /// Gets the name of the SnapMirror source volume.
        /// </summary>
        /// 
        /// <remarks>
        /// This property represents the <b>-SourceStorageSystemVolume</b> parameter in
        /// the PSH cmdlet, and is <i>required</i>. This specifies the name of 
        /// SnapMirror source volume name.
        /// </remarks>
        [Parameter(Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The SnapMirror source volume name")]
        [Alias("srcvolume")]
        public string SourceStorageSystemVolume { get; set; }

        /// <summary>
        /// Gets the name of the SnapMirror destination storage system.
        /// </summary>
        /// 
        /// <remarks>
        /// This property represents the <b>-DestinationStorageSystem</b> parameter in
        /// the PSH cmdlet, and is <i>required</i>. This specifies the name of 
        /// SnapMirror destination storage systemname.
        /// </remarks>
        [Alias("dest_vsserver")]
        [Parameter(Position = 2, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The SnapMirror destination storage system name")]
        public string DestinationStorageSystem { get; set; }

        /// <summary>
        /// Gets the name of the SnapMirror destination volume.
        /// </summary>
        /// 
        /// <remarks>
        /// This property represents the <b>-DestinationStorageSystemVolume</b> parameter in
        /// the PSH cmdlet, and is <i>required</i>. This specifies the name of 
        /// SnapMirror destination volume name.
        /// </remarks>
        [Parameter(Position = 3, Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The SnapMirror destination volume name")]
        [Alias("destvolume")]
        public string DestinationStorageSystemVolume { get; set; }


        /// <summary>
        /// For PSH flow
        /// </summary>
        /// <returns></returns>
        protected override void BeginProcessing()
        {
            // Any exception from the logging calls or the base class is caught and only noted in
            // debug output, so the cmdlet still goes on to ProcessRecord.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                WriteDebug(string.Format("{0} begin processing", this.MyCmdletNameBracketed));
                base.BeginProcessing();
            }
            catch (Exception)
            {
                WriteDebug("Catch an exception.");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Only delegates to the base class; ProcessRecord keeps nothing open past its own call,
        /// since the remote channel is disposed by its using block.
        /// </summary>
        protected override void EndProcessing()
        {
            base.EndProcessing();
        }

        /// <summary>
        /// For PSH flow
        /// </summary>
        /// <returns></returns>
        protected override void ProcessRecord()
        {
            // Each pipeline record is handled on its own: one request is built and sent per call,
            // so piping several relationships sends one request for each.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // All four names must be non-empty. If any is null or empty, a warning is written
                // and the pipeline ends with an InvalidArgument terminating error before any
                // request is built.
                if (String.IsNullOrEmpty(this.SourceStorageSystem) ||
                    String.IsNullOrEmpty(this.SourceStorageSystemVolume) ||
                    String.IsNullOrEmpty(this.DestinationStorageSystem) ||
                    String.IsNullOrEmpty(this.DestinationStorageSystemVolume))
                {
                    WriteWarning(SDResources.INVALID_INPUT_FOR_SNAPMIRROR_POLICYRULES_OP);

                    // Cleared before throwing so that the finally block reports failure.
                    bOperationSuccess = false;
                    ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.REMOVESD_INPUTISNUL_48),
                                        SDResources.GET_SNAPMIRROR_POLICYRULES_FAILED,
                                        ErrorCategory.InvalidArgument, this));
                }
                #region User operations

                // Process the user operations
                string message = string.Empty;
                message += string.Format(SDResources.GET_SNAPMIRROR_POLICYRULES_ON,
                    this.SourceStorageSystem, this.SourceStorageSystemVolume,
                    this.DestinationStorageSystem, this.DestinationStorageSystemVolume);
                WriteVerbose(message);

                #endregion

                #region Execute the API call
                // The storage system and volume names go into separate StorageVolume objects for
                // the source and destination ends, and the relationship is sent as a one-element
                // array.
                SMCoreContracts.SDRetentionPolicyRuleGetRequest snapPolicyReq = new SMCoreContracts.SDRetentionPolicyRuleGetRequest();
                SMCoreContracts.SnapMirrorRelationship mirrorRelationship = new SMCoreContracts.SnapMirrorRelationship();
                mirrorRelationship.SourceStorageLocation = new SMCoreContracts.StorageVolume();
                mirrorRelationship.SourceStorageLocation.StorageSystemName = this.SourceStorageSystem;
                mirrorRelationship.SourceStorageLocation.StorageVolumeName = this.SourceStorageSystemVolume;
                mirrorRelationship.DestinationStorageLocation = new SMCoreContracts.StorageVolume();
                mirrorRelationship.DestinationStorageLocation.StorageSystemName = this.DestinationStorageSystem;
                mirrorRelationship.DestinationStorageLocation.StorageVolumeName = this.DestinationStorageSystemVolume;
                List<SMCoreContracts.SnapMirrorRelationship> list = new List<SMCoreContracts.SnapMirrorRelationship>();
                list.Add(mirrorRelationship);
                snapPolicyReq.SnapMirrorRelationships = list.ToArray();

                SMCoreContracts.SDRetentionPolicyRuleGetResponse response = null;
                // Both paths return the same response type, so the checks below do not depend on
                // the mode.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    WriteVerbose(SDResources.GET_SNAPMIRROR_POLICYRULES);
                    response = ServiceProviderFactory.SnapRemoteServiceProvider.SDRetentionPolicyRuleGet(snapPolicyReq);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                     // The net.tcp endpoint template is filled with Host and Port, and the channel
                     // is disposed as the using block ends, right after the single call returns.
                     using (SnapDrive.Proxy.SdChannel<SMCoreContracts.SDSnapRemote_v1_3Channel> snapRemote = SdProxyFactory.GetSnapRemoteProxy(Host, Port, "net.tcp://{0}:{1}/SnapDrive/SnapshotRemote"))
                     {
                        WriteVerbose(SDResources.GET_SNAPMIRROR_POLICYRULES);
                        response = snapRemote.Proxy.SDRetentionPolicyRuleGet(snapPolicyReq);
                    }
                }

                // check response
                bool bresult = true;
                OperationState state = new OperationState(OpState.Failed);
                // The call counts as successful only when the response and its Message exist and
                // SDError is zero; any other outcome goes to the else branch, which marks failure.
                if (response != null && response.Message !=null && response.Message.SDError == 0)
                {
                    // An absent or empty entry list returns at once: no rule and no status string
                    // is written, bOperationSuccess stays true, and the finally block still runs.
                    if (response.RelationshipRetentionPolicyRuleInfo == null || response.RelationshipRetentionPolicyRuleInfo.Count() == 0)
                    {
                        WriteDebug("No SnapMirror policy rules is set.");
                        return;
                    }

                    foreach (SMCoreContracts.RelationshipRetentionPolicyRuleInfo ruleInfo in response.RelationshipRetentionPolicyRuleInfo)
                    {
                        // An entry fails when its Result carries a nonzero SDError. The failure is
                        // written as a non-terminating error whose identifier is the error code,
                        // so the remaining entries are still processed.
                        if (ruleInfo != null && ruleInfo.Result != null && ruleInfo.Result.SDError != 0)
                        {
                            bresult = false;
                            if (!string.IsNullOrEmpty(ruleInfo.Result.Message))
                            {
                                // Details keeps only the last failing entry's non-empty message.
                                // For example, if two entries fail with messages A and B, the
                                // final status string carries the text formatted with B.
                                state.Details = string.Format(SDResources.GET_SNAPMIRROR_POLICYRULE_FAILED,
                                                              ruleInfo.Result.Message);
                            }
                            bOperationSuccess = false;
                            WriteError(new ErrorRecord(new Exception(ruleInfo.Result.Message),
                                                       ruleInfo.Result.SDError.ToString(),
                                                       ErrorCategory.InvalidResult,
                                                       this));
                        }
                        else
                        {
                            // Each rule is written to the pipeline as its own object, preceded by
                            // a debug header line naming the label, keep, preserve and warn
                            // columns.
                            foreach (SMCoreContracts.RetentionPolicyRule policyRule in ruleInfo.RetentionPolicyRules)
                            {
                                WriteDebug("SnapMirror Label\tKeep \tPreserve\tWarn");
                                WriteObject(policyRule);
                            }
                        }
                    }
                }
                else
                {
                    // Covers a null response, a null Message and a nonzero overall SDError; state
                    // stays Failed and no rule is written.
                    bresult = false;
                    bOperationSuccess = false;
                    // An error record is written only when the service returned an error code. A
                    // null response or null Message produces no error record, only the failed
                    // status string below.
                    if (response != null && response.Message != null && response.Message.SDError != 0)
                    {
                        WriteError(new ErrorRecord(new Exception(SDResources.GET_SNAPMIRROR_POLICYRULES_FAILED), 
                            string.Format(SDResources.GET_SNAPMIRROR_POLICYRULE_FAILED, response.Message.Message),
                            ErrorCategory.InvalidResult, this));
                    }
                }

                // State was created as Failed and becomes Successful only if no check above
                // cleared bresult.
                if (bresult)
                {
                    state.State = OpState.Successful;
                    state.Details = SDResources.GET_SNAPMIRROR_POLICYRULES_OK;
                }
                // Written after the rules, so the pipeline output is the RetentionPolicyRule
                // objects followed by one string.
                WriteObject(state.ToString());

                base.ProcessRecord();
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception in the try block, including one from the service call, is logged
                // as critical and raised again as a terminating error with category InvalidResult,
                // keeping only the original message.
                bOperationSuccess = false;
                PelnetiaLogger.LogCriticalError(SDResources.GET_SNAPMIRROR_POLICYRULE_FAILED, ex);
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message),
                                                     SDResources.GET_SNAPMIRROR_POLICYRULES_FAILED,
                                                     ErrorCategory.InvalidResult, this));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                // Runs on every exit, including the early return for an empty entry list, and
                // reports the flag's value at that moment.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// Starts true and is only ever set false, so once one record fails, later records on the
        /// same cmdlet instance also report failure.
        /// </summary>
        bool bOperationSuccess = true;
    }
}
