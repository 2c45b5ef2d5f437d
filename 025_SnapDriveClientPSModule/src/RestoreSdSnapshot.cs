/*
 * Restores one named snapshot onto the resources resolved from Path and writes an operation state
 * string to the pipeline. ProcessRecord checks the input and builds a summary of the paths. It
 * then asks for confirmation unless ForceRestore is set, rejects UNC share roots when the resolved
 * resources are snapshots, and packs every resource into a single restore parameter. The request
 * goes either in process through the snapshot service provider or over a web service channel to
 * Host, and a failing response ends the command. bOperationSuccess records the outcome for the
 * status message written in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;
using SMCoreContracts;
using SnapDrive.Resources;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.ServiceProviders;

namespace SnapDrive.Client.PSModule
{
    [Cmdlet(VerbsData.Restore, "SdSnapshot",
        SupportsShouldProcess = true,ConfirmImpact = ConfirmImpact.High, SupportsTransactions=false )]
    [OutputType(typeof(SDSnapshot))]
    public class RestoreSdSnapshot : SdCmdlet
    {
        /// <summary>
        /// The flag to indicate whether the snapshot restore operation succeeded
        /// </summary>
        private bool bOperationSuccess = true;

        /// <summary>
        /// Path and Snapshot are the mandatory inputs; there is only one parameter set, so
        /// StorageSystem and VolumeName are optional extras.
        /// </summary>
        [Parameter( Position = 0, Mandatory = true,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Comma separated list of Ids for resources to restore. The resources could be directories and files objects")]

        [Alias("ids", "file", "directory", "MointPoint")]
        public object[] Path
        {
            get;set;
        }

        [Alias("snap", "SnapshotName", "snapname")]
        [Parameter( Position = 1, Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The name of the snapshot to be restored.")]
        public string Snapshot
        {
            get;set;
        }

        /// <summary>
        /// StorageSystem is used only when VolumeName is also given; if either is missing, both are
        /// ignored when the locators are built.
        /// </summary>
        [Alias("vsserver")]
        [Parameter( Position = 2, Mandatory = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the storage system in which the specified snapshot is located")]
        public string StorageSystem
        {
            get; set; 
        }

        [Parameter( Position = 3, Mandatory = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the storage system volume in which the snapshot is located")]
        [Alias("vol", "volume")]
        public string VolumeName
        {
            get; set;
        } 
        
        /// <summary>
        /// When set, the confirmation prompt is skipped entirely and only a verbose notice is
        /// written.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The flag indicates if the snapshot was forcely restored.")]
        public SwitchParameter ForceRestore
        {
            get; set;
        }

        /// <summary>
        /// Failures from the base call become a terminating InvalidArgument error, and entry and
        /// exit are logged through PelnetiaLogger around the debug trace.
        /// </summary>
        protected override void BeginProcessing()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                WriteDebug(String.Format("Begin {0} begin processing", MyCmdletName));
                base.BeginProcessing();
            }
            catch (Exception ex)
            {                
               ThrowTerminatingError(new ErrorRecord(ex, SDResources.RESTORES_RESTORESNA_67, 
                   ErrorCategory.InvalidArgument, Snapshot.ToString()));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Writes only the opening debug trace; no closing trace or logging follows the base call.
        /// </summary>
        protected override void EndProcessing()
        {   
            WriteDebug(String.Format("Begin {0} end processing", MyCmdletName));
            base.EndProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {                                                
                PelnetiaLogger.LogBeginFunction();
                WriteDebug("Restore-SdSnapshot ProcessRecord");
                // Mandatory binding normally supplies both values; if either is still null, this
                // guard marks failure and ends the command.
                if (Path == null || Snapshot == null)
                {
                    bOperationSuccess = false;
                    WriteWarning(SDResources.REMOVESD_THEPATHORS_47);
                    ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.REMOVESD_INPUTISNUL_48), SDResources.RESTORES_RESTORESNA_68, 
                        ErrorCategory.InvalidArgument, this));
                }

                string sFullSnapName = String.Format(SDResources.RESTORE_FOLLOWING_SNAPSHOTS, Snapshot) + Environment.NewLine;
                foreach (object pathName in Path)
                {
                    // Each entry is added on its own indented line; an entry that is not a string
                    // becomes null through the as cast and is formatted as empty text.
                    sFullSnapName += String.Format(" {0}", pathName as string) + Environment.NewLine;
                }
                WriteVerbose(sFullSnapName);
                WriteVerbose(String.Format(SDResources.RESTORES_SNAPSHOT0_69, Snapshot));
                // With force flag set, the user should know that the restore data will be lost forever.
                if (ForceRestore == true)
                {
                    // The verbose notice tells the user that forcing the restore means the current
                    // data will be lost without a prompt.
                    WriteVerbose(SDResources.RESTORES_FORCERESTO_70);
                }
                else
                {
                    ShouldProcessReason shouldProcessReason;
                    // The whole multi-line summary is the ShouldProcess target, so the prompt
                    // lists every path; declining returns without a request while the flag stays
                    // true.
                    if (!ShouldProcess(sFullSnapName, sFullSnapName + SDResources.REMOVESD_DOYOUWANTT_56,
                        MyCmdletName, out shouldProcessReason))
                    {
                        WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                        return;
                    }
                }
                WriteDebug(String.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));

                // resources
                List<SDStorageResource> aResources = GetResources(Path);
                if (null == aResources || aResources.Count == 0)
                {
                    bOperationSuccess = false;
                    string sErrorMsg = SDResources.RENAMESD_NOQUALIFYI_63;
                    ThrowTerminatingError(new ErrorRecord(new Exception(sErrorMsg), sErrorMsg, ErrorCategory.OperationStopped, this));
                }
                // Only the type of the first resource is checked; if it is a snapshot resource,
                // every Path entry is validated below.
                if (aResources.First<SDStorageResource>().ResourceType == ResourceType.SDStorageSnapshot)
                {
                    foreach (object pathName in Path)
                    {
                        Uri folderPathRestore = new Uri(pathName as string);
                        // A UNC share root is refused: \\server\share has the segments / and
                        // share, a count of 2, while \\server\share\dir has 3 and passes. A
                        // non-string entry gives null, and the Uri constructor then throws into
                        // the general catch.
                        if (folderPathRestore.IsUnc && folderPathRestore.Segments != null && folderPathRestore.Segments.Count() <= 2)
                        {
                            bOperationSuccess = false;
                            WriteVerbose(string.Format(SDResources.RESTORES_PATH0_71, pathName.ToString()));
                            WriteWarning(SDResources.RESTORES_THEPATHINP_72);
                            ThrowTerminatingError(new ErrorRecord(new Exception(SDResources.RESTORES_PATHINPUTI_73), SDResources.RESTORES_RESTORESNA_68, 
                                ErrorCategory.InvalidArgument, this));
                        }
                    }
                }
                // snapshots
             
                SDSnapshotRestoreRequest1 request = new SDSnapshotRestoreRequest1();

                List<SnapshotRestoreParam1> RestoreParamList = new List<SnapshotRestoreParam1>();

                // A single parameter carries all resources, each paired with its own
                // SnapshotLocator in the same order, unlike the rename request, which has one
                // entry per resource.
                SnapshotRestoreParam1 restoreParam = new SnapshotRestoreParam1();
               
                List<SnapshotLocator> snapshotList = new List<SnapshotLocator>();
                foreach (SDStorageResource res in aResources)
                {
                    SnapshotLocator snapshot = new SnapshotLocator();
                    snapshot.SnapshotName = Snapshot;
                    snapshot.AccessPoint = res;
                    // Both names must be non-empty to be attached; otherwise the locator
                    // identifies the snapshot by access point and name alone.
                    if (!string.IsNullOrEmpty(StorageSystem) && !string.IsNullOrEmpty(VolumeName))
                    {
                        snapshot.StorageSystemName = StorageSystem;
                        snapshot.StorageVolumeName = VolumeName;
                    }
                    snapshotList.Add(snapshot);
                }
                restoreParam.StorageResources = aResources.ToArray();
                restoreParam.Snapshots = snapshotList.ToArray();
                restoreParam.ForceRestore = (bool)ForceRestore;
                // The Specified flag mirrors the switch, so force is marked as present in the
                // request only when the switch is set.
                restoreParam.ForceRestoreSpecified = (bool)ForceRestore;
                
                RestoreParamList.Add(restoreParam);
                request.SnapshotRestoreParams = RestoreParamList.ToArray();

                SDSnapshotRestoreResponse1 response = null;
                // Both branches send the same request; in web service mode the using block
                // disposes the channel once the call returns.
                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    WriteVerbose(SDResources.RESTORES_RESTORINGT_74);
                    response = ServiceProviderFactory.SnapshotServiceProvider.SDSnapshotRestore(request);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    WriteDebug(String.Format("SnapDriveHost: {0}", Host));

                    using (SdChannel<SDSnapshot_v1_1Channel> proxy = SdProxyFactory.GetSnapshotProxy(Host))
                    {      
                            WriteVerbose(SDResources.RESTORES_RESTORINGT_74);
                            response = proxy.Proxy.SDSnapshotRestore(request);
                    }

                }
                // The state starts as Failed with no details, so a null response or a null Message
                // leaves it that way, and it is still written without any error.
                OperationState state = new OperationState(OpState.Failed, null);
                if (null != response && null != response.Message)
                {
                    if (response.Message.SDError == DiagnosticInfo.Success)
                    {
                        state.Details = SDResources.RESTORES_THERESTORE_75;
                    }
                    else
                    {
                        string msgDetails = SDResources.RESTORES_RESTORESNA_77;
                        if (!String.IsNullOrEmpty(response.Message.Message))
                        {
                            msgDetails += Environment.NewLine;
                            msgDetails += response.Message.Message;
                        }

                        state.Details = msgDetails;
                        bOperationSuccess = false;
                        // The error id is the returned SDError value, and the message is the fixed
                        // text plus the service message when one is present.
                        ThrowTerminatingError(new ErrorRecord(new Exception(msgDetails), response.Message.SDError.ToString(), ErrorCategory.InvalidResult, this));
                    }
                }
                // The state is written as text, not as an object.
                WriteObject(state.ToString());
                base.ProcessRecord();
            }
            catch (Exception e)
            {
                bOperationSuccess = false;
                // Any exception reaching this handler is rewrapped with only its message, under a
                // fixed error id.
                ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SDResources.RESTORES_RESTORESNA_68, 
                    ErrorCategory.InvalidResult, this));
            } 
            finally
            {
                PelnetiaLogger.LogEndFunction();
                // Runs on every exit, including the early return after a declined prompt, when the
                // flag is still true.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }
    }
}
