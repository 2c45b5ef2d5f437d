/*
 * Builds one clone-mount request from the cmdlet's source paths and snapshot name, sends it
 * through one of three back ends, and writes each mounted resource to the pipeline. The first
 * source path decides how every path is treated: as a LUN, with optional igroup and initiator
 * mapping data, or as a volume export, with NFS export data. The response is checked first as a
 * whole, then result by result. A whole-call failure ends the record with a terminating error. A
 * single failed mount writes a non-terminating error and clears the shared success flag that the
 * finally block reports.
 */
namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SnapDrive.Resources;


    /// <summary>
    /// Mount a clone.
    /// </summary>
    [Cmdlet(VerbsData.Mount, "SdClone", ConfirmImpact = ConfirmImpact.Medium, SupportsShouldProcess = true, SupportsTransactions = false)]
    [OutputType(typeof(MountedResource))]
    public class MountSdClone : SdCmdlet
    {
        #region Properties

        /// <summary>
        /// Gets or sets Lun Path to be used for mounting the snapshot.
        /// </summary>
        [Parameter(
            Position = 0,
            Mandatory = true,
            HelpMessage = "Lun Path for which the snapshots need to be mounted",
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [Alias("LunName")]
        [ValidateNotNullOrEmpty]
        public string[] SourcePath
        {
            // ValidateNotNullOrEmpty rejects a null array, an empty array and null or empty
            // elements, so the first element read in ProcessRecord always holds text.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets snapshots to be used for mounting.
        /// </summary>
        [Parameter(
            Position = 1,
            Mandatory = true,
            HelpMessage = "The name of the snapshot that will be used for mounting the Lun. The snapshot should be valid for the specified Lun.",
            ValueFromPipelineByPropertyName = true)]
        [Alias("snap", "SnapshotName")]
        public string Snapshot
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets igroup to be used for mapping the mounted LUN.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "The Igroup to be used for mapping the mounted LUN",
            ValueFromPipelineByPropertyName = true)]
        public string Igroup
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets snapshots to be used for mapping the mounted LUN.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "The Initiators to be used for mapping the mounted LUN",
            ValueFromPipelineByPropertyName = true)]
        public List<string> Initiators
        {
            // Igroup and Initiators are both optional; a LUN request gets mapping data only when
            // at least one of them is given.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets IgroupProtocol.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Protocol Type for Igroup",
            ValueFromPipelineByPropertyName = true)]
        public IgroupProtocolEnum? IgroupProtocol
        {
            // When this is left unset, ProcessRecord falls back to mixed for the protocol and to
            // windows_2008 for the OS type.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets IgroupOsType.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "OS type for Igroup",
            ValueFromPipelineByPropertyName = true)]
        public IgroupOSTypeEnum? IgroupOsType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value true to check initiator session.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Check Initiator Session",
            ValueFromPipelineByPropertyName = true)]
        public System.Management.Automation.SwitchParameter CheckInitiatorSession
        {
            get;
            set;
        }

        #endregion
        #region Cmdlet Overrides

        /// <summary>
        /// Pre-processing record
        /// </summary>
        protected override void BeginProcessing()
        {
            this.WriteDebug(string.Format("{0} begin processing", this.MyCmdletName));

            base.BeginProcessing();
        }

        /// <summary>
        /// Main actions of the cmdlet
        /// </summary>
        protected override void ProcessRecord()
        {
            this.WriteDebug("Begin MountSnapshot ProcessRecord");
            try
            {
                // A single request carries every source path, so all of them are mounted from the
                // same snapshot in one back-end call.
                MountCloneRequest mountCloneRequest = new MountCloneRequest();
                mountCloneRequest.Resources = new List<CloneResource>();

                // check if given input is LUN path or export path
                string path = this.SourcePath.FirstOrDefault();

                // Empty entries from leading, trailing or doubled slashes are dropped before the
                // length is tested next.
                string[] parts = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                // Sourcepath is LUN path
                if (path.StartsWith("/") ? (parts.Length == 3 || parts.Length == 4) : (parts.Length == 4 || parts.Length == 5))
                {
                    // This branch runs when the first path, split on slashes, has 3 or 4 parts and
                    // starts with a slash, or has 4 or 5 parts otherwise. For example, "/a/b/c"
                    // gives 3 parts and is a LUN path, while "/a/b" gives 2 parts and goes to the
                    // export branch. Only the first path is tested, so every path in the array
                    // gets the resource type chosen here.
                    foreach (string item in this.SourcePath)
                    {
                        CloneResource cloneResource = new CloneResource();
                        cloneResource.Resource = new SDStorageSystemLUN();
                        cloneResource.Resource.ResourceName = item;
                        mountCloneRequest.Resources.Add(cloneResource);
                    }

                    // With neither an igroup nor any initiator, MountCloneInfo stays unset for LUN
                    // paths.
                    if (!string.IsNullOrEmpty(this.Igroup) || (this.Initiators != null && this.Initiators.Count() > 0))
                    {
                        SANMountInfo info = new SANMountInfo();
                        if (!string.IsNullOrEmpty(this.Igroup))
                        {
                            info.Igroup = this.Igroup;
                        }

                        // Each initiator string is wrapped in its own SmInitiator, in input order.
                        if (this.Initiators != null && this.Initiators.Count() > 0)
                        {
                            info.Initiators = new List<SmInitiator>();
                            foreach (string item in this.Initiators)
                            {
                                info.Initiators.Add(new SmInitiator(item));
                            }
                        }

                        // The switch converts to false when it is not supplied.
                        info.CheckInitiatorSession = this.CheckInitiatorSession;
                        // Unset nullable parameters take fixed defaults: windows_2008 for the OS
                        // type and mixed for the protocol.
                        info.IgroupOSType = this.IgroupOsType ?? IgroupOSTypeEnum.windows_2008;
                        info.IgroupProtocol = this.IgroupProtocol ?? IgroupProtocolEnum.mixed;

                        mountCloneRequest.MountCloneInfo = info;
                    }
                }
                // Export Path
                else
                {
                    // In the export-path branch, each path becomes a storage volume resource, and
                    // NFS mount data is always attached, unlike in the LUN branch.
                    foreach (string item in this.SourcePath)
                    {
                        CloneResource cloneResource = new CloneResource();
                        cloneResource.Resource = new SDStorageVolume();
                        cloneResource.Resource.ResourceName = item;
                        mountCloneRequest.Resources.Add(cloneResource);
                    }
                    NFSMountInfo info = new NFSMountInfo();
                    info.ExportRule = new ExportRule();
                    // The export rule's client match is a fixed value that no parameter sets, and
                    // GetLifDetails is always true.
                    info.ExportRule.ClientMatch = "0.0.0.0";
                    info.GetLifDetails = true;
                    mountCloneRequest.MountCloneInfo = info;
                }

                // The snapshot is located by name only; no other locator fields are set here.
                mountCloneRequest.Snapshot = new SnapshotLocator();
                mountCloneRequest.Snapshot.SnapshotName = this.Snapshot;
                {
                    SMCoreContracts.MountCloneResponse mountCloneResponse = null;

                    // There are three dispatch paths. Standalone mode calls the local provider
                    // directly. Without an SMS session, the web-service proxy for Host and Port is
                    // used and then disposed by the using block. With a session, the host name is
                    // first stamped on the request and the SMS Web API proxy is used.
                    if (IsStandaloneMode())
                    {
                        this.WriteDebug("Standalone Mode. The SDW API will be invoked.");
                        mountCloneResponse = SnapDrive.Pelnetia.Core.Storage.StorageServiceProviderFactory.SnapshotMgmtServiceProvider.MountSnapshot(mountCloneRequest);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.SMSession))
                        {
                            this.WriteDebug("Webservice Mode. The Webservice API will be invoked");
                            using (var proxy = SnapDrive.Proxy.SdProxyFactory.GetSALSnapshotManagementProxy(this.Host, Port))
                            {
                                mountCloneResponse = proxy.Proxy.MountSnapshot(mountCloneRequest);
                            }
                        }
                        else
                        {
                            this.SetHostName(mountCloneRequest);
                            this.WriteDebug("SMS Web API mode. The Web API will be invoked.");

                            var proxy = new SMSWebAPIProxy<MountCloneRequest, MountCloneResponse>(this.SMSession);
                            mountCloneResponse = proxy.MountClone(mountCloneRequest);
                        }
                    }

                    // A null response, a nonzero overall error code and a missing result list all
                    // end the record with one terminating error built from the same resource text,
                    // so the per-result loop below is not reached.
                    if (mountCloneResponse == null || mountCloneResponse.Result.SDError != 0 || mountCloneResponse.MountResults == null)
                    {
                        string strResult = SDResources.SNAPCONNECT_FAIL;

                        this.ThrowTerminatingError(new ErrorRecord(new Exception(strResult), strResult, ErrorCategory.OperationStopped, this));
                    }

                    foreach (var mountResult in mountCloneResponse.MountResults)
                    {
                        // A result counts as mounted only if it has a resource and a zero error
                        // code. For example, with two results where the second has error 5, one
                        // object and one error are written and the status reports failure.
                        if (mountResult.MountedResource != null && mountResult.SDError == 0)
                        {
                            this.WriteObject(mountResult.MountedResource);
                        }
                        else
                        {
                            // The flag is never set back to true, so later records in the same
                            // pipeline also report failure in the finally block.
                            this.bOperationSuccess = false;

                            this.WriteError(new ErrorRecord(new Exception("Failed to mount resource."), "Failed to mount resource.", ErrorCategory.InvalidResult, this));
                        }
                    }
                }

                base.ProcessRecord();
            }
            catch (PipelineStoppedException pipelinestop)
            {
                // A stopped pipeline is rethrown with its own error record rather than being
                // wrapped in the generic mount failure.
                this.bOperationSuccess = false;
                this.ThrowTerminatingError(pipelinestop.ErrorRecord);
            }
            catch (Exception e)
            {
                this.bOperationSuccess = false;
                // Any other exception is rewrapped under the mount failure identifier, and only
                // its message is kept.
                this.ThrowTerminatingError(new ErrorRecord(new Exception(e.Message), SDResources.SNAPCONNECT_FAIL, ErrorCategory.OperationStopped, this));
            }
            finally
            {
                this.WriteDebug("End MountSdClone ProcessRecord");
                // This runs after every record, whether it succeeded or not, and reports the
                // shared flag.
                this.WriteVerboseOperationStatusMessage(this.bOperationSuccess);
            }
        }

        /// <summary>
        /// Post processing.
        /// </summary>
        protected override void EndProcessing()
        {
            this.WriteDebug(string.Format("{0} end processing", this.MyCmdletName));

            base.EndProcessing();
        }

        #endregion

        /// <summary>
        /// The status of execution of code.
        /// </summary>
        private bool bOperationSuccess = true;
    }
}
