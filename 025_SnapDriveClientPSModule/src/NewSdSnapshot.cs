using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;
using SMCoreContracts.Vvol;

using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Use the New-SDSnapshot cmdlet to create a Data ONTAP snapshot from one or more directly connected
    /// LUNs, from disks (DataONTAP & virtual disks), or from networked storage: single LUNs, multiple LUNs,
    /// CIFs shares, or volumes. 
    /// All target LUNs in a volume will be quiesced unless the crash consistency option is mentioned.
    /// </summary>
    /// <example>
    ///     New-SdSnapshot -path * -Snapshot hrsnap2
    ///     This example creates a snapshot named hrsnap2 from all connected resources.
    /// </example>      
    [Cmdlet(VerbsCommon.New, "SdSnapshot", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.Medium, SupportsTransactions = false)]
    [OutputType(new[] { "SMCoreContracts.SDSnapshot" })]
    public class NewSdSnapshot : SdCmdlet
    {
        /// <summary>
        /// Set the completion flag to true initially.
        /// </summary>
        private bool bOperationSuccess = true;

        /// <summary>
        /// [MANDATORY] The path to resource to be backed up. This could be a mount point, a cluster shared volume, or a virtual disk path.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Comma separated list of Ids for resources to snapshot. The resources could be volumes, files, CIFS shares, NTFS filesystem objects")
        ]
        [Alias("ids", "volumes", "shares", "MountPoint")]
        public object[] Path { get; set; }

        /// <summary>
        /// [OPTIONAL] Specify a name for the snapshot that the cmdlet will create. The name can contain up to 32 
        /// characters and must begin with a letter or number. The remaining characters can contain letters, 
        /// numbers, underscore (_), or hyphen (-). It must exclude spaces and not include any special characters. 
        /// If you leave this option blank, the cmdlet generates a name for you.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true,
        HelpMessage = "The name of the new snapshot to be created. If not specified a GUID appended with timestamp will be generated and used as snapshot name.")]
        [Alias("snap")]
        public string Snapshot { get; set; }

        /// <summary>
        /// [OPTIONAL] Specify this option to indicate that the already created snapshots are not deleted in the case of Error. 
        /// Without this option, all the snapshots between multiple volumes are cleaned up when one of them fails.
        /// </summary>
        [Parameter( ValueFromPipelineByPropertyName = true,
        HelpMessage = "Indicates if the created snapshots need to be deleted if there is an error in one of the elements in the batch to be snaped")]
        [Alias("nocleanup")]
        public SwitchParameter NoCleanUpOnError
        {
            get;
            set;
        }

        /// <summary>
        /// [OPTIONAL] Specify this option if the snapmirror needs to be updated.
        /// </summary>
        [Parameter(HelpMessage = "Indicates if the a snapmirror update needs to be initiated after the snapshot operation")]
        [Alias("mirror")]
        public SwitchParameter UpdateMirror { get; set; }


        /// <summary>
        /// [OPTIONAL] Determines if the snapshot taken on the mounted point need to be crash consistent 
        /// </summary>
        [Alias("crashcons")]
        [Parameter(HelpMessage = "Indicates if the backup is with crash consistency")]
        public SwitchParameter CrashConsistent { set; get; }

        #region CMDLET OVERRIDES
        /// <summary>
        /// The begin processing is used to do all the intialization
        /// </summary>
        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        /// <summary>
        /// ProcessRecord is the main executor of the cmdlet
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug("new-sdsnapshot processrecord");

                List<SDStorageResource> resources = GetResources(Path);

                SnapDrive.Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();
                //Construct the Create Request.This request can have multiple volumes(and hence multiple snaphsot creation details)
                SDSnapshotCreateRequest snapshotCreateRequest = new SDSnapshotCreateRequest();

                //Construct the Create Image to be passed to the request
                snapshotCreateRequest.SnapshotCreateParams = new SnapshotCreateParams();

                // Every path resolved from the Path parameter goes into one request, so all
                // snapshots for this record are made by a single call.
                snapshotCreateRequest.SnapshotCreateParams.StorageResources = resources.ToArray();


                snapshotCreateRequest.SnapshotCreateParams.SnapshotName = Snapshot;
                // DeleteAllOnOneFailure is always set and flagged as specified, so the service
                // never falls back to its own default; without the switch, one failure rolls back
                // the whole batch.
                if (NoCleanUpOnError)
                {
                    snapshotCreateRequest.SnapshotCreateParams.DeleteAllOnOneFailure = false;
                }
                else
                {
                    snapshotCreateRequest.SnapshotCreateParams.DeleteAllOnOneFailure = true;
                }
                snapshotCreateRequest.SnapshotCreateParams.DeleteAllOnOneFailureSpecified = true;

                // The snapmirror fields are set only when asked for; otherwise
                // UpdateSnapmirrorSpecified stays unset and the service default applies.
                if (UpdateMirror)
                {
                    snapshotCreateRequest.SnapshotCreateParams.UpdateSnapmirrorSpecified = true;
                    snapshotCreateRequest.SnapshotCreateParams.UpdateSnapmirror = true;
                }

                // Quiescing is the default; the crash consistent switch turns it off, and the
                // value is always sent as specified.
                if (CrashConsistent)
                {
                    snapshotCreateRequest.SnapshotCreateParams.QuieseAllLunsOnVolume = false;
                }
                else
                {
                    snapshotCreateRequest.SnapshotCreateParams.QuieseAllLunsOnVolume = true;
                }
                snapshotCreateRequest.SnapshotCreateParams.QuieseAllLunsOnVolumeSpecified = true;

                WriteVerbose(SDResources.NEWSDSNA_BACKINGUPC_36);

                SDSnapshotCreateResponse snapshotCreateResponse = null;

                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    snapshotCreateResponse = ServiceProviderFactory.SnapshotServiceProvider.SDSnapshotCreate(snapshotCreateRequest);
                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // Call proxy
                    using (SdChannel<SDSnapshot_v1_1Channel> channel = SdProxyFactory.GetSnapshotProxy(Host))
                    {
                        snapshotCreateResponse = channel.Proxy.SDSnapshotCreate(snapshotCreateRequest);
                    }
                }


                // An error code is written as a non-terminating error, and any snapshots that were
                // still created are emitted below.
                if (snapshotCreateResponse.Message.SDError != Errors.E_SDAPI_NO_ERROR)        /*  Return the error at this moment.  */
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(
                       new Exception(snapshotCreateResponse.Message.Message),
                       snapshotCreateResponse.Message.SDError.ToString(),
                       ErrorCategory.InvalidResult,
                       this)
                       );
                }

                if (null != snapshotCreateResponse.SnapshotsCreated)
                {
                    foreach (SnapshotLocator snapshotLocator in snapshotCreateResponse.SnapshotsCreated)
                    {
                        WriteObject(snapshotLocator);
                    }
                }
                base.ProcessRecord();
                SnapDrive.Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
            catch (Exception exp)
            {
                // Any exception, including one from resolving paths, marks the operation failed
                // and ends the pipeline.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(
                        new Exception(exp.Message),
                        SDResources.NEWSDSNA_BACKUPFAIL_38,
                        ErrorCategory.InvalidResult,
                        this)
                        );
            }
            finally
            {
                // The status line is written on every path, success or failure, from the shared
                // flag.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }
        /// <summary>
        /// End processing deals with cleaing up the objects that are used for this cmdlet
        /// </summary>
        protected override void EndProcessing()
        {
            WriteDebug("new-sdsnapshot end processing");
            base.EndProcessing();
        }
        #endregion
    }
}
