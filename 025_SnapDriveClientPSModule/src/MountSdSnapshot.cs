/*
 * Mounts a named snapshot's storage resources onto this host as a PowerShell cmdlet and writes one
 * SnapConnectResult per mounted resource. For each pipeline record it resolves Path with
 * GetResources and checks that MountPath, when given, has as many entries as Path. After
 * confirmation it builds one snapshot locator per resource, rejecting mixed resource types. For
 * resources other than SMB shares it then chooses where the mount goes: explicit MountPath
 * mappings, automatic naming, or no mount point. The request is sent through the standalone
 * service provider, the SMSession web API proxy, or a snapshot proxy for Host, and the reply is
 * turned into output or errors. bOperationSuccess feeds the verbose status message in the finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Net.Http;
using System.ServiceModel;
using SMCoreContracts;
using Resources = SnapDrive.Resources;
using SnapDrive.Proxy;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Medium impact is below PowerShell's default $ConfirmPreference of High, so the ShouldProcess
    /// call normally proceeds without a prompt unless -Confirm is given.
    /// </summary>
    [Cmdlet(VerbsData.Mount, Nouns.SdSnapshot, SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    [OutputType("SMCoreContracts.SnapConnectResult")]
    public class MountSdSnapshot : SdCmdlet
    {
        /// <summary>
        /// Cleared on a mixed-type input, an error reply or an exception, and never set back to
        /// true. As a field it keeps a failure across later pipeline records of the same
        /// invocation.
        /// </summary>
        private bool bOperationSuccess = true;

        /// <summary>
        /// Unlike Dismount, this is taken from the pipeline only by property name, not by value.
        /// </summary>
        [Parameter(Position = 0,
             Mandatory = true,
             ValueFromPipelineByPropertyName = true,
             HelpMessage = "Comma separated list of shares to mount from the snapshot. The following types are allowed string, 'SMCoreContracts.SDCIFSShare', 'SDStorageResource' of type 'SDSMBShare'")]
        [Alias("ids", "AccessPoint", "MountPoint")]
        public object[] Path
        {
            get;
            set;
        }

        /// <summary>
        /// The same snapshot name is put on every locator built for this record.
        /// </summary>
        [Parameter(Position = 1,
             Mandatory = true,
             ValueFromPipelineByPropertyName = true,
             HelpMessage = "The name of the snapshot that will be used for mounting the CIFS shares. The snapshot should be valid for the specified list of shares.")]
        [Alias("snap", "SnapshotName")]
        public string Snapshot
        {
            get;
            set;
        }

        /// <summary>
        /// Used only when VolumeName is also non-empty; on its own it is ignored.
        /// </summary>
        [Parameter(Position = 2,
            Mandatory = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the storage system in which the specified snapshot is located")]
        [Alias("vsserver")]
        public string StorageSystem
        {
            get;
            set;
        }

        /// <summary>
        /// Used only together with StorageSystem; both go onto every locator or neither does.
        /// </summary>
        [Parameter(Position = 3,
            Mandatory = false,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Name of the storage system volume in which the snapshot is located")]
        [Alias("vol", "volume")]
        public string VolumeName
        {
            get;
            set;
        }

        [Parameter(Position = 4,
             Mandatory = false,
             ValueFromPipelineByPropertyName = true,
             HelpMessage = "Prefix of the name of the Mount CIFS share to be created")]
        [Alias("prefix")]
        public string PrefixForVolumeClone
        {
            get;
            set;
        }

        /// <summary>
        /// Resolved through GetResources and paired by index with the resolved Path resources. It
        /// is only consulted when the first resource is not an SMB share.
        /// </summary>
        [Parameter(Position = 5,
             Mandatory = false,
             ValueFromPipelineByPropertyName = true,
             HelpMessage = "Location where the drive snapshot is to be mounted")]
        [Alias("mount")]
        public object[] MountPath
        {
            get;
            set;
        }

        [Parameter(Mandatory = false,
             ValueFromPipelineByPropertyName = true,
             HelpMessage = "Indicates if the disk is to be provisioned as a shared disk.")]
        public SwitchParameter SharedDisk
        {
            get;
            set;
        }

        [Parameter(Mandatory = false,
             ValueFromPipelineByPropertyName = true,
             HelpMessage = "Indicates if the disk is to be provisioned as a CSV.")]
        [Alias("csv")]
        public SwitchParameter ClusteredSharedVolume
        {
            get;
            set;
        }

        /// <summary>
        /// Takes effect only when no MountPath is given and the first resource is not an SMB share.
        /// </summary>
        [Parameter(Mandatory = false,
             ValueFromPipelineByPropertyName = true,
             HelpMessage = "Indicates if SnapDrive will have to automatically pick up the drive letter/volume mount point for the mounted disk")]
        [Alias("auto")]
        public SwitchParameter AutopickMountPoint
        {
            get;
            set;
        }

        /// <summary>
        /// When set, both CheckCloneDepth and its Specified flag go on the request. When absent,
        /// neither is set, so the request carries no explicit false.
        /// </summary>
        [Parameter(Mandatory = false,
             ValueFromPipelineByPropertyName = false,
             HelpMessage = "if true, do not mount if volume is a clone exceeding depth")]
        [Alias("CheckCloneDepth", "ValidateCloneLevel")]
        public SwitchParameter ValidateCloneDepth
        {
            get;
            set;
        }

        protected override void BeginProcessing()
        {
            this.WriteDebug(String.Format("{0} begin processing", MyCmdletName));
            base.BeginProcessing();
        }

        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug("mount-sisnapshot processrecord");

                List<SDStorageResource> resources = GetResources(Path);

                // The count check applies only when both arrays are non-empty, and it compares the
                // raw input lengths. For example, 2 paths with 3 mount paths fails here, while an
                // empty MountPath skips the check.
                if (MountPath != null && MountPath.Length > 0 && Path != null && Path.Length > 0 && MountPath.Length != Path.Length)
                {
                    // ThrowTerminatingError raises an exception inside this try block, so the
                    // catch below receives it and issues its own terminating error with the same
                    // message.
                    ThrowTerminatingError(new ErrorRecord(new Exception("The number of paths specified in -MountPath should match the number of paths specified in -Path"), "Invalid Input", ErrorCategory.InvalidArgument, this));
                    return;
                }

                // One line per resource naming the snapshot and the resource. It forms the
                // ShouldProcess target and the prompt body.
                String resourcesToConnect = string.Empty;
                foreach (SDStorageResource resource in resources)
                {
                    resourcesToConnect = resourcesToConnect +
                                        String.Format(Resources.SDResources.MOUNT_RESOURCE, Snapshot, resource.ResourceName) + Environment.NewLine;
                }

                ShouldProcessReason shouldProcessReason;
                // Under -WhatIf, or when declined, this returns before the request is built.
                if (!ShouldProcess(resourcesToConnect, resourcesToConnect + Resources.SDResources.REMOVESD_DOYOUWANTT_56, MyCmdletName, out shouldProcessReason))
                {
                    WriteDebug(String.Format("Should process returned false for reason: {0}", shouldProcessReason));
                    return;
                }

                WriteDebug(String.Format("Proceeding with {0} after confirmation", MyCmdletNameBracketed));

                SDSnapshotConnectRequest1 request = new SDSnapshotConnectRequest1();

                request.SnapshotConnectParams = new SnapshotConnectParams1();
                if (ValidateCloneDepth == true)
                {
                    request.SnapshotConnectParams.CheckCloneDepth = true;
                    request.SnapshotConnectParams.CheckCloneDepthSpecified = true;
                }

                List<SnapshotLocator> locatorList = new List<SnapshotLocator>();
                // Holds the type of the first resource. Every later resource must match it, or the
                // mount stops with the validation message.
                ResourceType? resourceType = null;
                foreach (SDStorageResource resource in resources)
                {
                    if (resourceType == null)
                    {
                        resourceType = resource.ResourceType;
                    }
                    else if (resourceType != null && resourceType != null && resourceType != resource.ResourceType)
                    {
                        // Marks failure before throwing so the finally block reports a failed
                        // operation.
                        this.bOperationSuccess = false;
                        this.WriteWarning(Resources.SDResources.SNAPCONNECT_VALIDATE_INPUT);
                        ThrowTerminatingError(new ErrorRecord(new Exception(Resources.SDResources.SNAPCONNECT_VALIDATE_INPUT), Resources.SDResources.SNAPCONNECT_CMDLET_ERROR, ErrorCategory.InvalidArgument, this));
                    }

                    SnapshotLocator locator = new SnapshotLocator();
                    locator.SnapshotName = Snapshot;
                    locator.AccessPoint = resource;

                    // A snapshot location is attached only when both storage system and volume are
                    // given. Otherwise each locator carries only the snapshot name and the
                    // resource.
                    if (!String.IsNullOrEmpty(StorageSystem) && !String.IsNullOrEmpty(VolumeName))
                    {
                        locator.StorageSystemName = StorageSystem;
                        locator.StorageVolumeName = VolumeName;
                    }

                    locatorList.Add(locator);
                }

                request.SnapshotConnectParams.SnapshotToConnect = locatorList.ToArray();
                request.SnapshotConnectParams.PrefixForVolumeCloneName = PrefixForVolumeClone;
                // RemoteHostName comes from the cmdlet's Host value, whichever route sends the
                // request.
                request.SnapshotConnectParams.RemoteHostName = this.Host;
                request.SnapshotConnectParams.ClusteredSharedVolume = ClusteredSharedVolume;
                request.SnapshotConnectParams.Shared = SharedDisk;
                // SharedSpecified is always true, so Shared is sent as an explicit value even when
                // the switch is absent.
                request.SnapshotConnectParams.SharedSpecified = true;

                // First throws on an empty resource list, and the catch turns that into a
                // terminating error. The first resource's type stands for all of them, since mixed
                // types were already rejected.
                if (resources.First().ResourceType != ResourceType.SDSMBShare)
                {
                    List<SDStorageResource> mountPath = null;
                    if (this.MountPath != null && this.MountPath.Count() > 0)
                    {
                        mountPath = GetResources(this.MountPath);
                    }

                    List<StorageResourceMapping1> mapping = new List<StorageResourceMapping1>();

                    if (mountPath != null && mountPath.Count > 0)
                    {
                        // Pairs entries by index. For example, Path D:, E: with MountPath X:, Y:
                        // maps D: to X: and E: to Y:.
                        for (int i = 0; i < mountPath.Count; ++i)
                        {
                            StorageResourceMapping1 map = new StorageResourceMapping1();
                            map.OriginalStorageResource = resources[i];
                            map.NewStorageResource = mountPath[i];

                            mapping.Add(map);
                        }

                        request.SnapshotConnectParams.StorageResourceMappings = mapping.ToArray();
                    }
                    else if (AutopickMountPoint)
                    {
                        WriteVerbose("Drive letter if available or a mount point will be auto-picked");
                        request.SnapshotConnectParams.AutoName = true;
                        request.SnapshotConnectParams.AutoNameSpecified = true;
                    }
                    else
                    {
                        // Leaving both unset still sends the request; the disk is mounted without
                        // a drive letter or mount point.
                        WriteVerbose("Neither MountPath nor AutopickMountPoint specified");
                        WriteVerbose("The mounted disk won't be assigned a drive letter/mount point");
                    }
                }
                WriteVerbose(Resources.SDResources.SNAPCONNECT_CMDLET_MOUNTIN);

                SDSnapshotConnectResponse1 response = null;
                // Standalone mode is checked first, so SMSession matters only when not standalone.
                if (IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    response = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.SnapshotServiceProvider.SDSnapshotConnect(request);
                }
                else if (!String.IsNullOrEmpty(SMSession))
                {
                    SetHostName(request);
                    WriteDebug("SMS Web API mode. The Web API will be invoked.");
                    SMSWebAPIProxy<SDSnapshotConnectRequest1, SDSnapshotConnectResponse1> smsProxy = new SMSWebAPIProxy<SDSnapshotConnectRequest1, SDSnapshotConnectResponse1>(SMSession);
                    response = smsProxy.MountSnapshot(request);
                }
                else
                {
                    using (var proxy = SdProxyFactory.GetSnapshotProxy(Host))
                    {
                        response = proxy.Proxy.SDSnapshotConnect(request);
                    }
                }

                // A nonzero SDError is written as a non-terminating error with the code as its ID.
                // Connected resources in that reply are not output.
                if (response.Message.SDError != 0)
                {
                    bOperationSuccess = false;
                    WriteError(new ErrorRecord(new Exception(response.Message.Message), response.Message.SDError.ToString(), ErrorCategory.InvalidResult, this));
                }
                else if (response.ConnectedResources != null)
                {
                    foreach (ConnectedResource1 resource in response.ConnectedResources)
                    {
                        // Entries without a mapping or a new resource are skipped silently.
                        if (resource.StorageResourceMapping != null && resource.StorageResourceMapping.NewStorageResource != null)
                        {
                            // A host volume whose name is one character is treated as a bare drive
                            // letter. For example, E becomes E: before output.
                            if (resource.StorageResourceMapping.NewStorageResource.ResourceType == ResourceType.SDHostVolume &&
                                !String.IsNullOrEmpty(resource.StorageResourceMapping.NewStorageResource.ResourceName) &&
                                resource.StorageResourceMapping.NewStorageResource.ResourceName.Length == 1)
                            {
                                // Append a colon to the drive letter.
                                resource.StorageResourceMapping.NewStorageResource.ResourceName = resource.StorageResourceMapping.NewStorageResource.ResourceName + ":";
                            }

                            SnapConnectResult sResult = new SnapConnectResult(resource.StorageResourceMapping.OriginalStorageResource, resource.StorageResourceMapping.NewStorageResource);
                            WriteObject(sResult);
                        }
                    }
                }
                base.ProcessRecord();
            }
            catch (Exception ex)
            {
                // Any exception, including the rewrapped validation errors above, ends the
                // pipeline with a terminating error that keeps only the message.
                this.bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), Resources.SDResources.SNAPCONNECT_CMDLET_ERROR, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                // Runs even after the early return from a declined prompt. The status then reports
                // success because the flag was never cleared.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        protected override void EndProcessing()
        {
            this.WriteDebug("mount-sisnapshot end processing");

            base.EndProcessing();
        }
    }
}
