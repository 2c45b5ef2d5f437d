/*
 * Provisions a LUN on a storage system and turns it into a mounted host file system. ProcessRecord
 * copies the bound parameters into a LunInformation, a FileSystemParams and a StorageCreateParams,
 * rejecting invalid combinations on the way, then wraps them in one
 * SDProvisionCreateStorageRequest. The request takes one of three routes: the in-process service
 * provider in standalone mode, the SMS web API proxy when SMSession is set, or the web service
 * proxy at Host and Port. Created file systems are written out as SDFileSystemForDisplay, which
 * adds GB size strings, and bOperationSuccess carries the outcome to the status message written in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.HostUtilities;
using SMCoreContracts;

namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// This cmdlet creates a disk on the host with luns exposed from the storage system mapped to the host.
    /// </summary>
    /// <seealso cref="PSCmdlet" />
    /// <seealso cref="SMCoreContracts.StorageCreateParams" />
    [OutputType("SMCoreContracts.SDFileSystem")]
    [Cmdlet(VerbsCommon.New, "SdStorage", SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    public class NewSdDisk : SdCmdlet
    {
        #region Public Properties
        /// <summary>
        /// This parameter is used when a specific mount point is to be used when provisioning a disk.
        /// For a CSV, an optional custom name for the CSV can also be specified using the syntax [system_drive]:\ClusterStorage\&lt;csv_name&gt;
        /// </summary>
        [Parameter(Mandatory = false,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "The name of the volume share. " + 
                                 "Use [SystemDrive]:ClusterStorage\\<CSVName> to indicate a CSV with a custom name. " +
                                 "The share name is a UTF-8 string with the following characters being illegal: control characters " +
                                 "from 0x00 to 0x1F, both inclusive, 0x22 (double quotes) and the characters \\/[]:|<>+=;,?")]
        [Alias("MountPoint")]
        public string Path { get; set; }

        /// <summary>
        /// Size of the lun, volume or CIFS share that will be provisioned.
        /// Defaults to MB, if no qualifier is provided
        /// You can use qualifiers K, M, G, T, P to specify the units
        /// KB, MB, GB, TB &amp; PB should also work
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        public string Size { get; set; }

        /// <summary>
        /// LUN path that is exposed from the storage system to the host
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true,
                   HelpMessage = "The file system path that is shared through this CIFS share.")]
        public string LunPath { get; set; }

        /// <summary>
        /// Copied into LunInformation.StorageSystemName, which ties the LUN named by LunPath to
        /// this storage system in the request.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The Vserver for provisioning the CIFS share. " +
                          "The Vserver should already have CIFS server configured. " +
                          "It does not have to be specified if CIFS server is qualified.")]
        [Alias("vserver")]
        public string StorageSystem { get; set; }

        /// <summary>
        /// Sent as the file system label only when non-empty; otherwise FileSystemParams.Label is
        /// left unset.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The label to attached to the file system, default value is 'Managed by SnapDrive'.")]
        public string FileSystemLabel { get; set; }

        /// <summary>
        /// Copied to StorageCreateParams.SharedDisk, and also gates ResourceGroup, which is only
        /// sent when this switch is present.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Indicates if the disk is to be provisioned as a shared disk.")]
        public SwitchParameter SharedDisk { get; set; }

        /// <summary>
        /// This parameter specifies if the disk should be provisioned as a CSV.
        /// </summary>
        [Alias("csv")]
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Indicates if the disk is to be provisioned as a CSV.")]
        public SwitchParameter ClusteredSharedVolume { get; set; }

        /// <summary>
        /// When non-empty, this becomes the only igroup name in the request and turns on manual
        /// igroup management; either this or InitiatorInfo must be given.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The Igroup to be used for mapping the LUN")]
        public string Igroup { get; set; }

        /// <summary>
        /// Each entry is converted with GetHostInitiatorPorts and sent in list order; when both
        /// this and Igroup are given, both go into the request.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The list of host initiators to be used for mapping the LUN")]
        public List<HostInitiatorInfo> InitiatorInfo { get; set; }

        /// <summary>
        /// Takes precedence over AutoPickPortSet: when this is non-empty the auto-pick switch is
        /// not consulted.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The portset to be used for binding the igroup")]
        public string PortSet { get; set; }

        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Indicates if SnapDrive will have to automatically pick the portset to be used for binding the igroup")]
        public SwitchParameter AutoPickPortSet { get; set; }


        /// <summary>
        /// Consulted only when Path is empty; it then sets StorageCreateParams.AutoName instead of
        /// supplying mount paths.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true,
            HelpMessage = "Indicates if SnapDrive will have to automatically pick the drive letter/volume mount point for the new disk")]
        public SwitchParameter AutopickMountPoint { get; set; }

        /// <summary>
        /// Nullable so an omitted value can be told apart; ProcessRecord replaces null with GPT and
        /// rejects anything other than GPT or MBR.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Specifies the partition style")]
        public Nullable<PartitionStyle> PartitionStyle { get; set; }

        /// <summary>
        /// Ignored, with only a verbose note, unless SharedDisk is also present; then it is sent as
        /// the cluster resource group name.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "Specifies the resource group for shared disk resource")]
        public string ResourceGroup { get; set; }

        /// <summary>
        /// Allows caller to indicate the allocation unit size.
        /// </summary>
        [Alias("ClusterSize")]
        [Parameter(Mandatory = false,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Indicates the allocation unit size. " +
                                 "(Allowed values: 4 KB (default), 8 KB, 16 KB, 24KB, 32 KB & 64 KB.")]
        [ValidateSet("4K", "8K", "16K", "32K", "64K", "4KB", "8KB", "16KB", "32KB", "64KB", IgnoreCase = true)]
        public string AllocationUnitSize { get; set; }

        /// <summary> 
        /// This parameter specifies if thin-provisioned LUNs should be created.
        /// </summary>
        [Alias("Unreserved")]
        [Parameter(HelpMessage = "Specify to create a thin-provisioned LUN.")]
        public SwitchParameter Thin { get; set; }


        /// <summary>
        /// Specifies if the LUN is to be provisioned as Raw Device Mapping(RDM). 
        /// </summary>
        [Parameter(Mandatory = false,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Indicates if the disk is provisioned as Raw Device Mapping")]
        [Alias("rdm")]
        public SwitchParameter RawDeviceMapping { get; set; }

        /// <summary>
        /// Specifies the datastore to be used if the disk is to be provisioned as Raw Device Mapping(RDM). 
        /// </summary>
        [Parameter(Mandatory = false,
                   ValueFromPipelineByPropertyName = true,
                   HelpMessage = "Indicates the datastore to be used for RDM")]
        [Alias("ds")]
        public string Datastore { get; set; }

        #endregion

        #region Protected and Public Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <see cref="PSCmdlet" />
        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing.", MyCmdletName));
            base.BeginProcessing();
        }

        /// <summary>
        /// Processes the record.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // Stays null until one of the three dispatch routes below assigns it; the result
                // check after dispatch reads it.
                SDProvisionCreateStorageResponse provisionCreteDiskResponse = null;

                SMCoreContracts.SDProvisionCreateStorageRequest celerraCreateDiskRequest = new SMCoreContracts.SDProvisionCreateStorageRequest();
                StorageCreateParams storageCreateParams = new StorageCreateParams();
                LunInformation lunInfo = new LunInformation();
                lunInfo.StorageSystemName = StorageSystem;

                long alignmentValue = 0;
                // ParseDataSize turns the size text, with its optional unit qualifier, into a
                // number using zero alignment; the result is cast to ulong, and LunSizeSpecified
                // marks the size as supplied.
                lunInfo.LunSize = (ulong)(GeneralUtilities.ParseDataSize(Size, alignmentValue));
                lunInfo.LunSizeSpecified = true;
                lunInfo.LunName = LunPath;

                // Space reservation is the inverse of Thin, so omitting the switch gives a fully
                // reserved LUN; the Specified flag is set in both cases so the value counts as
                // supplied.
                lunInfo.SpaceReserved = !Thin;
                lunInfo.SpaceReservedSpecified = true;

                if (Thin)
                {
                    WriteVerbose("The LUN will be thin provisioned.");
                }

                SMCoreContracts.FileSystemParams fileSystemParam = new SMCoreContracts.FileSystemParams();

                // Path wins over AutopickMountPoint: a non-empty Path becomes the single mount
                // path and the auto-pick switch is not read.
                if (!string.IsNullOrEmpty(Path))
                {
                    WriteVerbose("Using supplied mountpoint path.");
                    fileSystemParam.MountPaths = new string[] { Path };
                }
                else if (AutopickMountPoint)
                {
                    WriteVerbose("A mount point will be auto-picked.");
                    storageCreateParams.AutoName = true;
                }
                else
                {
                    // When neither is given only a verbose message is written; processing
                    // continues with no mount path and AutoName left unset.
                    WriteVerbose("Error: Neither path (MountPoint) nor AutopickMountPoint specified.");
                }

                if (!string.IsNullOrEmpty(FileSystemLabel))
                {
                    fileSystemParam.Label = FileSystemLabel;
                }

                if (!string.IsNullOrEmpty(AllocationUnitSize))
                {
                    // Only values from the ValidateSet reach this line, such as "64K" or "64KB";
                    // the parsed value is cast to uint, again with zero alignment.
                    fileSystemParam.AllocationUnitSize = (uint)GeneralUtilities.ParseDataSize(AllocationUnitSize, alignmentValue);
                }

                // Each StorageCreateParams carries exactly one LUN here.
                storageCreateParams.LunInfo = new LunInformation[] { lunInfo };
                storageCreateParams.FileSystemInfo = fileSystemParam;

                storageCreateParams.SharedDisk = SharedDisk;
                // This copies the switch as given; the CSV check below can still force it to true.
                storageCreateParams.ClusteredSharedVolume = ClusteredSharedVolume;
                // A Path that contains a CSV reparse point selects CSV provisioning even without
                // the switch, but only if the path lies under the default CSV path; otherwise the
                // cmdlet stops with a terminating error naming that default path.
                if (!string.IsNullOrEmpty(Path) &&
                    GeneralUtilities.IsFolderContainsCSVReparsepoint(Path))
                {
                    if (GeneralUtilities.IsFolderInCSVReparsepoint(Path) == false)
                    {
                        base.ThrowTerminatingError(new ErrorRecord(
                            new Exception("The re-parse point for Clustered shared volume must be at " + GeneralUtilities.GetDefaultCSVPath()),
                            "Failed to provision disk.", ErrorCategory.InvalidResult, this));
                    }
                    else
                    {
                        WriteVerbose("Will Rename CSV to " + Path);
                        // Overrides the value copied from the switch, so a custom CSV name in Path
                        // alone implies ClusteredSharedVolume.
                        storageCreateParams.ClusteredSharedVolume = true;
                    }
                }

                if (!string.IsNullOrEmpty(Igroup))
                {
                    WriteVerbose(string.Format("Igroup: {0} will be used to map the LUN.", Igroup));
                    storageCreateParams.iGroupNames = new string[] { Igroup };
                    storageCreateParams.ManualIGroupMgmt = true;
                }
                else
                {
                    WriteVerbose("No Igroup specified. SnapDrive will determine the Igroup to map the LUN from from the specified initiators.");
                }

                // Mapping needs Igroup or InitiatorInfo: a non-empty initiator list is always
                // sent, and only when it is missing and Igroup is also empty does the cmdlet stop.
                if (InitiatorInfo != null && InitiatorInfo.Count() > 0)
                {
                    List<HostInitiatorPorts> hostInitiatorPorts = new List<HostInitiatorPorts>();
                    foreach (var item in InitiatorInfo)
                    {
                        hostInitiatorPorts.Add(item.GetHostInitiatorPorts());
                    }
                    storageCreateParams.InitiatorInfo = hostInitiatorPorts.ToArray();
                }
                else if (string.IsNullOrEmpty(Igroup))
                {
                    base.ThrowTerminatingError(new ErrorRecord(new Exception("Invalid input. Please specify either Igroup or InitiatorInfo."),
                                                                           "Failed to provision disk.", ErrorCategory.InvalidResult, this));
                    return;
                }

                if (!string.IsNullOrEmpty(PortSet))
                {
                    WriteVerbose(string.Format("Portset: {0}.", PortSet));
                    storageCreateParams.PortSet = PortSet;
                }
                else if (AutoPickPortSet != false)
                {
                    WriteVerbose("AutoPickPortSet is specified. SnapDrive will determine the appropriate portset to use.");
                    // Both the flag and its Specified companion are set so automatic portset
                    // management is marked as requested.
                    storageCreateParams.AutoMaticPortSetManagement = true;
                    storageCreateParams.AutoMaticPortSetManagementSpecified = true;
                }
                else
                {
                    // With neither PortSet nor AutoPickPortSet, no portset field is set in the
                    // request.
                    WriteVerbose("No Portset specified.");
                }

                if (PartitionStyle == null)
                {
                    WriteVerbose("Defaulting to GPT partition style.");
                    // The default is written back into the property, so the lines below can read
                    // PartitionStyle.Value without a null check.
                    PartitionStyle = SMCoreContracts.PartitionStyle.GPT;
                }
                else if (PartitionStyle.Value != SMCoreContracts.PartitionStyle.GPT && 
                         PartitionStyle.Value != SMCoreContracts.PartitionStyle.MBR)
                {
                    // Other members of the PartitionStyle enum are rejected here, before any
                    // request is sent.
                    base.ThrowTerminatingError(new ErrorRecord(new Exception("Only MBR and GPT partition styles are supported."),
                                                               "Failed to provision disk.", ErrorCategory.InvalidResult, this));
                    return;
                }

                // HostVolumeInfo and its VolumeType are created fresh and always carry a partition
                // style, at least the GPT default.
                storageCreateParams.HostVolumeInfo = new SMCoreContracts.HostVolumeParams();
                storageCreateParams.HostVolumeInfo.VolumeType = new SMCoreContracts.VolumeType();
                storageCreateParams.HostVolumeInfo.VolumeType.Partition = PartitionStyle.Value;
                storageCreateParams.HostVolumeInfo.VolumeType.PartitionSpecified = true;

                WriteVerbose(string.Format("Partition style = {0}", PartitionStyle.Value));

                if (!string.IsNullOrEmpty(ResourceGroup))
                {
                    if (SharedDisk == false)
                    {
                        WriteVerbose("ResourceGroup parameter will be ignored as SharedDisk is not specified.");
                    }
                    else
                    {
                        storageCreateParams.ClusterGroupInfo = new SMCoreContracts.ClusterGroupInfo();
                        storageCreateParams.ClusterGroupInfo.ClusterResourceGroupName = ResourceGroup;
                        WriteVerbose(string.Format("ResourceGroup for shared disk: {0}.", ResourceGroup));
                    }
                }

                // Datastore is read only for raw device mapping; when RawDeviceMapping is absent,
                // a given Datastore is dropped without any message.
                if (RawDeviceMapping)
                {
                    WriteVerbose("Provision as RDM = true.");
                    storageCreateParams.RawDeviceMapping = true;

                    if (!string.IsNullOrEmpty(Datastore))
                    {
                        WriteVerbose(string.Format("Datastore: {0}.", Datastore));
                        storageCreateParams.Datastore = Datastore;
                    }
                }

                // The request holds a single StorageCreateParams, so one call provisions one disk
                // per input record.
                celerraCreateDiskRequest.StorageCreateParams = new StorageCreateParams[] { storageCreateParams };

                // These messages only describe the steps to the user; the work itself is done by
                // the service call below.
                WriteVerbose("The following tasks will be performed:");
                WriteVerbose("1. Provision a LUN ");
                WriteVerbose("2. Map that LUN ");
                WriteVerbose("3. Create and initialize a windows disk ");
                WriteVerbose("4. Create a partition ");
                WriteVerbose("5. Format as an NTFS volume  ");
                WriteVerbose("6. Mount the new volume ");
                WriteVerbose("Please wait ..");

                // LEGACY and WEBSERVICE modes
                if (SdCmdlet.IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    // In standalone mode the request is handled in process by the provisioning
                    // service provider; this route takes precedence over SMSession and Host/Port.
                    provisionCreteDiskResponse = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.SDProvisioningServiceProvider.SDProvisionCreateStorage(celerraCreateDiskRequest);
                }
                else
                {
                    if (!string.IsNullOrEmpty(SMSession))
                    {
                        // SetHostName is applied to the request only on this SMS web API route.
                        SetHostName(celerraCreateDiskRequest);

                        WriteDebug("SMS Web API mode. The Web API will be invoked.");
                        SMSWebAPIProxy<SMCoreContracts.SDProvisionCreateStorageRequest, SMCoreContracts.SDProvisionCreateStorageResponse>
                            smswebapiproxy = new SMSWebAPIProxy<SMCoreContracts.SDProvisionCreateStorageRequest, SMCoreContracts.SDProvisionCreateStorageResponse>(SMSession);
                        provisionCreteDiskResponse = smswebapiproxy.CreateDisk(celerraCreateDiskRequest);
                    }
                    else
                    {
                        WriteDebug("Webservice Mode. The Webservice API will be invoked.");
                        // One proxy is created per record and disposed by the using block once the
                        // call returns.
                        using (var SDprovisionInstance = SnapDrive.Proxy.SdProxyFactory.GetSDProvision_v1_1_Proxy(Host, Port))
                        {
                            provisionCreteDiskResponse = SDprovisionInstance.Proxy.SDProvisionCreateStorage(celerraCreateDiskRequest);
                        }
                    }
                }

                // Success needs all four conditions: a message object, an SDError of zero, and a
                // non-null, non-empty CreatedStorage list; anything else goes to the error branch.
                if (provisionCreteDiskResponse.Message != null &&
                    provisionCreteDiskResponse.Message.SDError == 0 &&
                    provisionCreteDiskResponse.CreatedStorage != null &&
                    provisionCreteDiskResponse.CreatedStorage.Count() > 0)
                {
                    foreach (CreatedStorage item in provisionCreteDiskResponse.CreatedStorage)
                    {
                        // Entries without a host file system are skipped, so a successful response
                        // can yield fewer objects than entries, or none.
                        if (item.HostFileSystem != null)
                        {
                            WriteObject(new SDFileSystemForDisplay(item.HostFileSystem));
                        }
                    }
                }
                else
                {
                    // Falls back to this generic text when the response has no message object or
                    // its message text is empty.
                    string errMesg = "Failed to provision disk.";
                    if (provisionCreteDiskResponse.Message != null)
                    {
                        if (!string.IsNullOrEmpty(provisionCreteDiskResponse.Message.Message))
                        {
                            errMesg = provisionCreteDiskResponse.Message.Message;
                        }
                    }

                    bOperationSuccess = false;
                    // WriteError is non-terminating, so later input records are still processed;
                    // the failure is also recorded in bOperationSuccess.
                    WriteError(new ErrorRecord(new Exception(errMesg), "Error", ErrorCategory.InvalidResult, this));
                }

                base.ProcessRecord();
            }
            catch (Exception ex)
            {
                // Any exception from the block above, from parsing, validation or the service
                // call, is rethrown as a terminating error carrying only its message.
                bOperationSuccess = false;
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), "Failed to provision disk.", ErrorCategory.InvalidResult, this));
            }
            finally
            {
                // Runs on every exit from the try, including the terminating errors, so the status
                // message reflects bOperationSuccess.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// Stops the processing.
        /// </summary>
        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing.", MyCmdletName));
            base.EndProcessing();
        }
        #endregion
        /// <summary>
        /// Starts true and is set false only on failure; nothing resets it, so once false it stays
        /// false for the rest of this cmdlet instance's records.
        /// </summary>
        private bool bOperationSuccess = true;
    }

    /// <summary>
    /// This class performs conversions on SDFileSystem object for display purposes
    /// </summary>
    /// <seealso cref="SMCoreContracts.SDFileSystem" />
    public class SDFileSystemForDisplay : SMCoreContracts.SDFileSystem
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SDFileSystemForDisplay" /> class.
        /// </summary>
        /// <param name="sdfs">The SDFileSystem object</param>
        public SDFileSystemForDisplay(SMCoreContracts.SDFileSystem sdfs)
            : base(sdfs)
        {
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets the file system total size in GB.
        /// </summary>
        /// <value>
        /// The file system total size in string representing GB.
        /// </value>
        public string TotalSizeInGB
        {
            get
            {
                // Divides by 1024 cubed in floating point, so a TotalSize of 1610612736 gives "1.5
                // GB" and 0 gives "0 GB"; the number uses the current culture's default
                // formatting.
                double val = base.TotalSize / (1024.0 * 1024 * 1024);
                return string.Format("{0} GB", val);
            }
        }

        /// <summary>
        /// Gets the file system used space in GB.
        /// </summary>
        /// <value>
        /// The file system used space size in string respresenting GB.
        /// </value>
        public string UsedSpaceInGB
        {
            get
            {
                // Same conversion as TotalSizeInGB: a UsedSpace of 536870912 gives "0.5 GB".
                double val = base.UsedSpace / (1024.0 * 1024 * 1024);
                return string.Format("{0} GB", val);
            }
        }
        #endregion
    }
}
