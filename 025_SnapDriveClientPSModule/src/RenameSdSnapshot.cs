/*
 * Renames one snapshot and writes each renamed snapshot to the pipeline. The target is either
 * every resource resolved from the given paths or one named storage system volume. ProcessRecord
 * rejects an unchanged name, asks for confirmation, builds one rename entry per target according
 * to the parameter set, and sends the request. The request goes either in process through the
 * snapshot service provider or over a web service channel to Host. A failure on a single result
 * becomes a non-terminating error, while other failures end the command, and bOperationSuccess
 * carries the outcome into the status message written in the finally block.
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
    [Cmdlet(VerbsCommon.Rename, "SdSnapshot",
        SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, SupportsTransactions=false)]
    [OutputType(typeof(SDSnapshot))]
    public class RenameSdSnapshot : SdCmdlet
    {
        /// <summary>
        /// The flag to indicate whether the snapshot rename operation succeeded
        /// </summary>
        private bool bOperationSuccess = true;

        /// <summary>
        /// SharePath set: targets are named by Path, with Snapshot and NewName at positions 1 and
        /// 2, and GetResources turns the entries into storage resources in ProcessRecord.
        /// </summary>
        [Parameter(ParameterSetName = "SharePath",
            Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Comma separated list of Ids for resources to snapshot. The resources could be volumes, files, " +
            "CIFS shares, NTFS filesystem objects")]
        [Alias("ids", "volumes", "shares", "AccessPoint", "MountPoint")]
        public object[] Path { get; set; } // mandatory
        
        /// <summary>
        /// StorageSystem set: the snapshot is located by storage system and volume name instead of
        /// by path, so StorageSystem, VolumeName, Snapshot and NewName take positions 0 to 3.
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Position = 0,
            Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Storage system name to snapshot.")]
        [Alias("vsserver", "cserver")]
        public string StorageSystem
        {
            get; set;
        }

        [Parameter(ParameterSetName = "StorageSystem", Position = 1, Mandatory = true,
            ValueFromPipelineByPropertyName = true, HelpMessage = "Volume name for snapshot." )]       
        [Alias("vol", "volume")]
        public string VolumeName
        {
            get; set;
        }
                        
        /// <summary>
        /// Snapshot belongs to both sets at different positions: 2 after storage system and volume,
        /// 1 after Path.
        /// </summary>
        [Parameter(ParameterSetName = "StorageSystem", Position = 2, Mandatory = true,
          ValueFromPipelineByPropertyName = true, HelpMessage = "Name of snapshot to be renamed.")]
        [Parameter(ParameterSetName = "SharePath", Position = 1, Mandatory = true,
          ValueFromPipelineByPropertyName = true, HelpMessage = "Name of snapshot to be renamed.")]
        [Alias("snap", "SnapshotName", "snapname")]
        public string Snapshot
        {
            get; set;
        }
        [Parameter(ParameterSetName = "SharePath", Position = 2, Mandatory = true,
           ValueFromPipelineByPropertyName = true, HelpMessage = "New name of snapshot.")]
        [Parameter(ParameterSetName = "StorageSystem", Position = 3, Mandatory = true,
           ValueFromPipelineByPropertyName = true, HelpMessage = "New name of snapshot.")]
        public string NewName
        {
            get; set;
        }

        /// <summary>
        /// Adds only debug tracing around the base call; the finally writes the closing trace even
        /// if the base call throws.
        /// </summary>
        protected override void BeginProcessing()
        {
            try
            {
                WriteDebug(String.Format("Begin {0} begin processing", MyCmdletName));
                base.BeginProcessing();
            }
            finally
            {
                WriteDebug(String.Format("End {0} begin processing", MyCmdletName));
            }
        }

        protected override void ProcessRecord()
        {                       
            try
            {               
                WriteDebug("Begin RenameSdSnapshot ProcessRecord");
                string sErrorMsg = string.Empty;
                // Checks to check, whether both snapshot names are different or not.
                if ( string.Compare(Snapshot, NewName, false) == 0)
                {
                    // The comparison is case sensitive, so renaming snap1 to Snap1 passes this
                    // check and is sent to the service.
                    sErrorMsg = SDResources.RENAMESD_NEWNAMEFOR_62;                   
                    ThrowTerminatingError(new ErrorRecord(new Exception(sErrorMsg), sErrorMsg, ErrorCategory.OperationStopped, this));
                }                                                
                // The same text is the ShouldProcess target and, with the question appended, the
                // prompt; with ConfirmImpact High, PowerShell prompts by default.
                string sSnapshotName = string.Format(SDResources.SNAPSHOT_TO_BE_RENAMED, Snapshot, NewName);
                WriteVerbose(sSnapshotName);
                ShouldProcessReason shouldProcessReason;
                if (!ShouldProcess(sSnapshotName, sSnapshotName + SDResources.REMOVESD_DOYOUWANTT_56,
                    MyCmdletName, out shouldProcessReason))
                {
                    WriteDebug(string.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    // Declining ends this record without sending a request; bOperationSuccess
                    // stays true, so the finally still passes true to the status message.
                    return;
                }
                WriteDebug(string.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));
                
                SDSnapshotsRenameRequest sdRenameRequest = new SDSnapshotsRenameRequest();
                List<SnapshotRenameParams> listRenameSnapshotParams = new List<SnapshotRenameParams>();

                // The set name is matched without regard to case, and the only other declared set,
                // StorageSystem, takes the else branch.
                if (ParameterSetName.Equals("SharePath", StringComparison.InvariantCultureIgnoreCase))
                {
                    List<SDStorageResource> aResources = GetResources(Path);
                    if (null == aResources || aResources.Count == 0)
                    {
                        sErrorMsg = SDResources.RENAMESD_NOQUALIFYI_63;
                        // Ending the command here means the loop below never runs on a null or
                        // empty list.
                        ThrowTerminatingError(new ErrorRecord(new Exception(sErrorMsg), sErrorMsg, ErrorCategory.OperationStopped, this));
                    }

					// Each resolved resource gets its own entry with the same old and new names;
					// for example, three paths give a request with three entries and up to three
					// results.
					foreach (SDStorageResource sdres in aResources)
					{
						SnapshotRenameParams renameSnapshotParams = new SnapshotRenameParams();
						renameSnapshotParams.OldSnapshot = new SnapshotLocator();
						renameSnapshotParams.OldSnapshot.AccessPoint = sdres;
						renameSnapshotParams.OldSnapshot.SnapshotName = Snapshot;
						renameSnapshotParams.NewSnapshotName = NewName;
						listRenameSnapshotParams.Add(renameSnapshotParams);
					}
                }
                else
                {   
                    SnapshotRenameParams renameSnapshotParams = new SnapshotRenameParams();
                    renameSnapshotParams.OldSnapshot = new SnapshotLocator();
                    // With no access point, the snapshot is described only by the storage system,
                    // volume and snapshot names.
                    renameSnapshotParams.OldSnapshot.AccessPoint = null;
                    renameSnapshotParams.OldSnapshot.StorageSystemName = StorageSystem;
                    renameSnapshotParams.OldSnapshot.StorageVolumeName = VolumeName;
                    renameSnapshotParams.OldSnapshot.SnapshotName = Snapshot;                    
                    renameSnapshotParams.NewSnapshotName = NewName;
                    listRenameSnapshotParams.Add(renameSnapshotParams);                                     
                }
                sdRenameRequest.inParams = listRenameSnapshotParams.ToArray();
                
                SDSnapshotsRenameResponse response = null;
                // Both branches send the same request; in web service mode the using block
                // disposes the channel as soon as the call returns.
                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = ServiceProviderFactory.SnapshotServiceProvider.SDSnapshotsRename(sdRenameRequest);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    using (SdChannel<SDSnapshot_v1_1Channel> snapProxy = SdProxyFactory.GetSnapshotProxy(Host))
                    {                        
                        response = snapProxy.Proxy.SDSnapshotsRename(sdRenameRequest);
                    }
                }                
                // A missing response counts as a failure of the whole operation, not of single
                // entries.
                if (null == response)
                {
                    sErrorMsg = SDResources.RENAMESD_INVALIDRES_64;
                    ThrowTerminatingError(new ErrorRecord(new Exception(sErrorMsg), sErrorMsg, ErrorCategory.OperationStopped, this));
                }
                foreach (SnapshotRenameResult result in response.renameResults)
                {
                    // Null results are skipped with no output or error, and a result without a
                    // Message counts as success.
                    if (result != null)
                    {
                        if (result.Message == null || result.Message.SDError == DiagnosticInfo.Success)
                        {                                                     
                            WriteObject(result.Snapshot);
                        }
                        else
                        {
                            // WriteError does not terminate, so the remaining results are still
                            // written; the flag is a field, so once false it stays false for later
                            // pipeline records of this invocation.
                            bOperationSuccess = false;
                            sErrorMsg = string.Format(SDResources.RENAMESD_RENAMEOPER_65, result.Snapshot.AccessPoint.ToString(), result.Message.Message);
                            WriteError(new ErrorRecord(new Exception(sErrorMsg), sErrorMsg, ErrorCategory.InvalidResult, result.Snapshot.AccessPoint));
                        }
                    }
                }               
                base.ProcessRecord();                
            }
            catch (PipelineStoppedException pipeEx)
            {
                // This more specific handler comes before the general one, so a stopped pipeline
                // keeps its own error record instead of the generic one built below.
                bOperationSuccess = false;
                ThrowTerminatingError(((RuntimeException)pipeEx).ErrorRecord);
            }
            catch (Exception ex)
            {
                bOperationSuccess = false;
                // Any other exception is rewrapped with only its message, under a fixed error id.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SDResources.RENAMESD_RENAMESNAP_66, ErrorCategory.OperationStopped, this));
            }
            finally
            {
                WriteDebug("End RenameSdSnapshot ProcessRecord");
                // Runs on every exit, including the early return after a declined confirmation.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// Debug tracing only, matching BeginProcessing.
        /// </summary>
        protected override void EndProcessing()
        {
            try
            {
                WriteDebug("Begin RenameSdSnapshot.EndProcessing.");
                base.EndProcessing();
            }
            finally
            {
                WriteDebug("End RenameSdSnapshot.EndProcessing.");
            }
        }
    }
}
