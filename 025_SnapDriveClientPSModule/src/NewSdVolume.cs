/*
 * Exposes volume provisioning as a PowerShell cmdlet. It gathers a large set of optional volume
 * settings from named or positional arguments, or from properties of piped objects, and copies
 * them one-for-one into a ProvisionVolumeRequest. Per input record, the request goes either to an
 * in-process service provider or through a disposable web service channel, depending on the
 * inherited standalone-mode check. A zero SDError in the response writes the returned volume to
 * the pipeline, a nonzero code becomes a non-terminating error, and any exception becomes a
 * terminating error. The instance field bOperationSuccess is shared across all records of one
 * invocation and drives the verbose status message written after each record.
 */
using System;
using System.Management.Automation;
using SMCoreContracts;
using SnapDrive.Proxy;
using SnapDrive.Resources;

namespace SnapDrive.Client.PSModule
{
    
    /// <summary>
    /// New-SDVolume: Powershell cmdlet to create a new volume
    /// </summary>
    [Cmdlet(VerbsCommon.New, "SdVolume" ,SupportsShouldProcess = true, SupportsTransactions = false, ConfirmImpact = ConfirmImpact.Medium)]
    [OutputType("SMCoreContracts.SDStorageVolume")]
    public class NewSdVolume : SdCmdlet
    {
        // Denotes the operation status of New-SDVolume command
        private bool bOperationSuccess = true;

        /// <summary>
        /// Positions 0 to 4 let the first five values be given without parameter names, in the
        /// order Name, Aggregate, Size, JunctionPath, StorageSystem; for example "New-SdVolume vol1
        /// aggr1" binds vol1 to Name and aggr1 to Aggregate. No parameter in this class is
        /// mandatory, so Name can stay null. It is copied into the request as-is and is also the
        /// target string passed to ShouldProcess.
        /// </summary>
        [Parameter( Position = 0, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The name of the new volume.")]
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Because of ValueFromPipelineByPropertyName, a piped object whose property is named
        /// Aggregate or the alias Aggr binds here. The same holds for every other parameter and its
        /// aliases, so a single object can supply many settings at once.
        /// </summary>
        [Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The name of the containing aggregate"), Alias("Aggr")]
        public string Aggregate
        {
            get;
            set;
        }
        /// <summary>
        /// Kept as text and never parsed or range-checked in this class. Whatever the caller types
        /// reaches VolumeSettings.Size unchanged, so any unit or format rules are applied by
        /// whatever consumes the request.
        /// </summary>
        [Parameter(Position = 2, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The size of the new volume")]
        public string Size
        {
            get;
            set;
        }
        /// <summary>
        /// AllowNull lets an explicit $null be bound. Null or not, the value is copied straight
        /// into VolumeInfo.JunctionPath with no path checks here.
        /// </summary>
        [Parameter( Position = 3, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The Junction Path at which this volume is to be mounted."), Alias("Path"), AllowNull]
        public string JunctionPath
        {
            get;
            set;
        }
        /// <summary>
        /// A piped object exposing a property named StorageSystem, vsserver or cserver binds here.
        /// The value is forwarded as VolumeInfo.StorageSystem and is not used to pick the proxy
        /// host, which comes from the inherited Host and Port.
        /// </summary>
        [Parameter(Position = 4, Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The virtual storage server for provisioning the volume"),Alias("vsserver","cserver")]
        public string StorageSystem
        {
            get;
            set;
        }
        /// <summary>
        /// This is the only parameter that goes into the request itself, as request.Template. Every
        /// other parameter lands inside request.VolumeInfo. The folder lookup described in the help
        /// text is not performed in this class.
        /// </summary>
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, HelpMessage = "The name of the provisioning template. The path to the template also should be qualified if the template resides in a folder other than SnapDrive 'provisioning_templates' folder"), Alias("Template")]
        public string TemplateName
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "A description for the volume being created.")]
        public string Comment
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The name of the Anti-Virus On-Access policy.  The default policy name is 'default'.")]
        public string AntivirusOnAccessPolicy
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The name of the export policy to be used by NFS/CIFS protocols.  The default policy name is 'default'.")]
        public string ExportPolicy
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The name of the FlexCache cache policy.  The default policy name is 'default'.")]
        public string FlexCacheCachePolicy
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The name of the FlexCache prefill policy.  The default policy name is 'default'.")]
        public string FlexCacheFillPolicy
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The name of the origin volume that contains the authoritative data.")]
        public string FlexCacheOriginVolume
        {
            get;
            set;
        }
        /// <summary>
        /// The Nullable value types used here and in the other numeric and boolean settings let
        /// "not supplied" (null) be told apart from a real value such as 0 or false. The null is
        /// copied unchanged into the request. The defaults named in the help texts are not filled
        /// in by this class.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The UNIX group ID for the volume.  The default value is 0 ('root').")]
        public Nullable<int> GroupId
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "If true, index directory format is enabled.  The default is false.")]
        public Nullable<bool> IndexDirectoryFormat
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "This field indicates whether the mounted volume is accessible.  The default is true.")]
        public Nullable<bool> JunctionActive
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The maximum size (in bytes) to which any directory in this volume can grow.")]
        public Nullable<decimal> MaxDirectorySize
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "If true, the controller performs additional work at boot and takeover times if it finds that there has been any potential data loss in this volume due to an NVRAM failure.")]
        public Nullable<bool> NvFailEnabled
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The volume security style.  Possible values: mixed, ntfs, unix.")]
        public string SecurityStyle
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Specifies the snapshot policy.  Default policy is 'default'.")]
        public string SnapshotPolicy
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Desired state of the volume after it is created.  Possible values: online|restricted|offline|force-online|force-offline|mixed")]
        public string State
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Specifies the volume type.  Possible values: rw, ls, dp, dc.")]
        public string Type
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Unix permission bits in octal string format.")]
        public string UnixPermissions
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The UNIX user ID for the volume. The default value is 0 ('root').")]
        public Nullable<int> UserId
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "If true, this volume is the namespace root volume of the virtual storage server which owns this volume.  The default value is false.")]
        public Nullable<bool> VirtualStorageServerRoot
        {
            get;
            set;
        }
        /// <summary>
        /// The reserved keyword 'none' from the help text is not interpreted here. It is passed on
        /// as an ordinary string, like any other group name.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = " QoS Policy Group Name.\r\r\n         This optionally specifies which QoS policy group to apply to the volume. This policy group defines measurable service level objectives (SLOs) that apply to the storage objects with which the policy\r\r\n         group is associated. If you do not assign a policy group to a volume, the system will not monitor and control the traffic to it. To remove this volume from a policy group, enter the reserved keyword\r\r\n         'none'. This parameter is not supported on Infinite Volumes.")]
        public string QosPolicyGroup
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Snapshot Cloning Dependency\r\r\n         If set to true, LUN clone dependency on Snapshot copies is enabled. This parameter is not supported on Infinite Volumes.")]
        public Nullable<bool> SnapshotCloneDependency
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{true|false} - Create Namespace Mirrors For Snapdiff Use")]
        public Nullable<bool> EnableSnapdiff
        {
            get;
            set;
        }
        /// <summary>
        /// Only the help text lists create_time and ordinal. There is no ValidateSet, so any string
        /// binds and is forwarded unchanged.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{create_time|ordinal} - Naming Scheme for Automatic Snapshots\r\r\n         This option specifies the naming convention for automatic Snapshot copies. This parameter is not supported on Infinite Volumes. If set to create-time, automatic Snapshot copies are named using the\r\r\n         format <schedule_name>.yyyy-mm-dd_hhmm. Example: hourly.2010-04-01_0831. If set to ordinal, automatic Snapshot copies are named using the format <schedule_name>.<n>. Example: hourly.3")]
        public string SchedSnapName
        {
            get;
            set;
        }
        /// <summary>
        /// With no ValidateSet, values outside none, file and volume also bind. The aliases Reserve
        /// and Guarantee let piped objects with either property name supply this setting.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Specifies the type of volume guarantee the new volume will use.  Possible values: none, file, volume. \r\r\n         This option controls whether the volume is guaranteed some amount of space in the aggregate. The default is volume, and file and none can be set by the administrator. Volume guaranteed means that\r\r\n         the entire size of the volume is preallocated. The file value means that space is preallocated for all the space-reserved files and LUNs within the volume. Storage is not preallocated for files and\r\r\n         LUNs that are not space-reserved. Writes to these can fail if the underlying aggregate has no space available to store the written data. This value can be set if fractional reserve is 100. The none\r\r\n         value means that no space is preallocated, even if the volume contains space-reserved files or LUNs; if the aggregate is full, space is not available even for space-reserved files and LUNs within\r\r\n         the volume. Setting this parameter to file or none enables you to provision more storage than is physically present in the aggregate (thin provisioning). When you use thin provisioning for a volume,\r\r\n         it can run out of space even if it has not yet consumed its nominal size and you should carefully monitor space utilization to avoid unexpected errors due to the volume running out of space. For\r\r\n         flexible root volumes, to ensure that system files, log files, and cores can be saved, the space-guarantee must be volume. This is to ensure support of the appliance by customer support, if a prob-\r\r\n         lem occurs. Disk space is preallocated when the volume is brought online and, if not used, returned to the aggregate when the volume is brought offline. It is possible to bring a volume online even\r\r\n         when the aggregate has insufficient free space to preallocate to the volume. In this case, no space is preallocated, just as if the none option had been selected. In this situation, the vol options\r\r\n         and vol status command display the actual value of the space-guarantee option, but indicate that it is disabled.")]
        [Alias("Reserve","Guarantee")]
        public string SpaceGuarantee
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "This optionally specifies the amount of space that is reserved on the volume for Snapshot copies. The default setting is 5 percent.")]
        public Nullable<int> SnapReserve
        {
            get;
            set;
        }
        /// <summary>
        /// The pairing rules between this value and SpaceGuarantee described in the help are not
        /// enforced in this class. Both values are copied independently into the request.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "This option changes the amount of space reserved for overwrites of reserved objects (LUNs, files) in a volume. This parameter is not supported on Infinite Volumes. The option is set to 100 by\r\r\n         default with guarantee set to volume or file. A setting of 100 means that 100% of the required reserved space is actually reserved so the objects are fully protected for overwrites. The value is set\r\r\n         to 0 by default with guarantee set to none. The value can be either 0 or 100 when guarantee is set to volume or none. If guarantee is set to file, 100 is the only allowed value. Using a value of 0\r\r\n         indicates that no space will be reserved for overwrites. This returns the extra space to the available space for the volume, decreasing the total amount of space used. However, this does leave the\r\r\n         protected objects in the volume vulnerable to out of space errors. If the percentage is set to 0%, the administrator must monitor the space usage on the volume and take corrective action.")]
        public Nullable<int> FractionalReserve
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{volume_grow|snap_delete} - Primary Space Management Strategy\r\r\n         A flexible volume can be configured to automatically reclaim space in case the volume is about to run out of space, by either increasing the size of the volume using autogrow or deleting Snapshot\r\r\n         copies in the volume using Snapshot autodelete. If this option is set to volume_grow the system will try to first increase the size of volume before deleting Snapshot copies to reclaim space. If the\r\r\n         option is set to snap_delete the system will first automatically delete Snapshot copies and in case of failure to reclaim space will try to grow the volume. This parameter is not supported on Infi-\r\r\n         nite Volumes.")]
        public string SpaceMgmtTryFirst
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "<percent> - Volume Nearly Full Threshold Percent\r\r\n         This optionally specifies the percentage at which the volume is considered nearly full, and above which an EMS warning will be generated. This parameter is not supported on Infinite Volumes. The\r\r\n         default value is 95%. Setting this threshold to 0 disables the volume nearly full space alerts.")]
        public Nullable<int> SpaceNearlyFullThresholdPercent
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Volume Full Threshold Percent\r\r\n         This optionally specifies the percentage at which the volume is considered full, and above which a critical EMS error will be generated. This parameter is not supported on Infinite Volumes. The\r\r\n         default value is 98%. Setting this threshold to 0 disables the volume full space alerts.")]
        public Nullable<int> SpaceFullThresholdPercent
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = " Total Files (for user-visible data)\r\r\n         This optionally specifies the total number of files permitted on the volume. The default setting is 629. This value can be raised but cannot be lowered; the new value must be larger than the current\r\r\n         value.")]
        public Nullable<int> Files
        {
            get;
            set;
        }
        /// <summary>
        /// Declared as SwitchParameter rather than Nullable&lt;bool&gt;. Leaving it out and passing
        /// -FilesysSizeFixed:$false both give false, so the request cannot express "not specified"
        /// for this setting, unlike IndexDirectoryFormat or NvFailEnabled.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Is File System Size Fixed\r\r\n          This option causes the file system to remain the same size and not grow or shrink when a SnapMirrored volume relationship is broken, or when a volume add is performed on it. It is automatically set\r\r\n         to true when a volume becomes a SnapMirrored volume. It stays set to true after the snapmirror break command is issued for the volume. This allows a volume to be SnapMirrored back to the source\r\r\n         without needing to add disks to the source volume. If the volume is a traditional volume and the size is larger than the file system size, setting this option to false forces the file system to grow\r\r\n         to the size of the volume. If the volume is a flexible volume and the volume size is larger than the file system size, setting this option to false forces the volume size to equal the file system\r\r\n         size. The default setting is false.")]
        public SwitchParameter FilesysSizeFixed
        {
            get;
            set;
        }
        /// <summary>
        /// PowerShell checks the value against on, space_optimized and off during binding,
        /// case-insensitively by default, so ProcessRecord only ever sees one of these three or
        /// null. The hyphenated spelling used in the help text is not in the set and fails binding.
        /// </summary>
        [ValidateSet("on", "space_optimized", "off")]
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{off|on|space_optimized} - Extent Option\r\r\n         Setting this option to on or space-optimized enables extents in the volume. This causes application writes to be written in the volume as a write of a larger group of related data blocks called an\r\r\n         extent. Using extents may help workloads that perform many small random writes followed by large sequential reads. However, using extents may increase the amount of disk operations performed on the\r\r\n         controller, so this option should only be used where this trade-off is desired. If the option is set to space-optimized then the reallocation update will not duplicate blocks from Snapshot copies\r\r\n         into the active file system, and will result in conservative space utilization. Using space-optimized may be useful when the volume has Snapshot copies or is a SnapMirror source, when it can reduce\r\r\n         the storage used in the volume and the amount of data that SnapMirror needs to move on the next update. The space-optimized value can result in degraded read performance of Snapshot copies. The\r\r\n         default value is off; extents are not used.")]
        public string ExtentEnabled
        {
            get;
            set;
        }
        /// <summary>
        /// Uses the same three-value set as ExtentEnabled and is checked the same way at binding
        /// time. An omitted value stays null rather than becoming off.
        /// </summary>
        [ValidateSet("on", "space_optimized", "off")]
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{off|on|space_optimized} - Read Reallocation Option\r\r\n         Setting this option to on or space-optimized enables read reallocation in the volume. This results in the optimization of file layout by writing some blocks to a new location on disk. The layout is\r\r\n         updated only after the blocks have been read because of a user read operation, and only when updating their layout will provide better read performance in the future. Using read reallocation may\r\r\n         help workloads that perform a mixture of random writes and large sequential reads. If the option is set to space-optimized then the reallocation update will not duplicate blocks from Snapshot copies\r\r\n         into the active file system, and will result in conservative space utilization. Using space-optimized may be useful when the volume has Snapshot copies or is a SnapMirror source, when it can reduce\r\r\n         the storage used in the volume and the amount of data that snapmirror needs to move on the next update. The space-optimized value can result in degraded read performance of Snapshot copies. The\r\r\n         default value is off.")]
        public string ReadRealloc
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "- External Cache Policy Name\r\r\n          This optionally specifies which WAFL external cache policy to apply to the volume. This parameter is not supported on Infinite Volumes. A WAFL external cache policy defines how the data blocks are\r\r\n         cached for this volume. If an external cache policy is not assigned to this volume, the system uses the external cache policy that is assigned to the containing virtual storage server. If an external cache policy\r\r\n         is not assigned to the containing virtual storage server, the system uses the default cluster-wide policy. The available WAFL external cache policies are:\r\r\n\r\r\n         o   Uncached - Caches nothing.\r\r\n\r\r\n         o   Metadata_Only - Caches indirect blocks and system metafiles.\r\r\n\r\r\n         o   Normal_Data - Caches indrect blocks, system metafiles, and randomly read user data.\r\r\n\r\r\n         o   Random_Write_Data - Caches normal data blocks and any blocks read as a result of random writes.\r\r\n\r\r\n         o   Readahead_Data - Caches normal data blocks and any sequentially read user data blocks.\r\r\n\r\r\n         o   Most_Data - Caches normal data blocks and any blocks read as a result of random writes or sequential reads.\r\r\n\r\r\n         o   Lopri_Data - Caches everything.\r\r\n\r\r\n         o   Default - Current cluster-wide default, which is Normal_Data.")]
        public string ExternalCache
        {
            get;
            set;
        }
        /// <summary>
        /// ValidateRange(1, 7) is checked only when a value is actually bound. A value of 0 or 8
        /// fails binding, while omitting the parameter leaves null. Going by the help text, the
        /// zero-filled prefix is 512 * VmAlignSector bytes, so 3 gives 1536 bytes and the allowed
        /// range spans 512 to 3584 bytes.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "- VmAlignSector\r\r\n         The Virtual Machine alignment 512 byte sector number. All files \r\r\n         created with the suffix specified in the 'vm-align-suffix' \r\r\n         input parameter will have zero-filled <512 * 'vm-align-sector'> \r\r\n         bytes data at the beginning so that it's actual data starts at \r\r\n         a different offset instead of zero. This is done so that the \r\r\n         read & writes to such files are aligned to WAFL's 4k block \r\r\n         boundary. Only for flexible volumes.")]
        [ValidateRange(1, 7)]
        public Nullable<int> VmAlignSector
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "- VmAlignSuffix\r\r\n         The Virtual Machine alignment suffix. The suffix such as '.xyz' \r\r\n         is used to identify the files which needs to be aligned. See \r\r\n         the description for 'VmAlignSector' for more \r\r\n         information on this. Only for flexible volumes.")]
        public string VmAlignSuffix
        {
            get;
            set;
        }
        /// <summary>
        /// Binding accepts only grow, grow_shrink or off, case-insensitively by default. Leaving
        /// the parameter out forwards null, not the off default that the help mentions.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = " {off|grow|grow_shrink} - Autosize Mode\r\r\n           This parameter specifies the autosize mode for the volume. The\r\r\n           allowed values are grow, grow_shrink, and off. If this parameter is\r\r\n           not specified, the default is off. This\r\r\n           parameter is not supported in Infinite Volumes. The various autosize\r\r\n           modes are explained below:\r\r\n\r\r\n           o   off - The volume will not grow or shrink in size in response to\r\r\n               the amount of used space.  This is the default.\r\r\n\r\r\n           o   grow - The volume will automatically grow when used space in the\r\r\n               volume is above the grow threshold.\r\r\n\r\r\n           o   grow_shrink - The volume will grow or shrink in size in response\r\r\n               to the amount of used space.\r\r\n        "), ValidateSet("grow", "grow_shrink", "off")]
        public string AutoSizeMode
        {
            get;
            set;
        }
        /// <summary>
        /// MaxAutosize, AutosizeIncrement and MinAutosize are all plain strings forwarded unparsed.
        /// The percentage-based defaults described in the help are not computed in this class.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "This switch allows the user to specify the maximum size to which a\r\r\n           flexible volume can grow. The default is 120% of the volume size at\r\r\n           creation for a flexible volume, and the greater of the origin vol-\r\r\n           ume's size and the current value of max-autosize for a FlexCache vol-\r\r\n           ume if a size is not specified upon creation. This parameter is not\r\r\n           supported in Infinite Volumes.")]
        public string MaxAutosize
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The size of the volume is increased by the increment size specified\r\r\n           by autosize-increment each time the volume is autogrown. A volume\r\r\n           will not automatically grow if the current size of the volume is\r\r\n           greater than or equal to the maximum size specified by the max-auto-\r\r\n           size. The default is 5% of the volume size at the time autosize was\r\r\n           enabled for the volume. This parameter is not supported in Infinite\r\r\n           Volumes.")]
        public string AutosizeIncrement
        {
            get;
            set;
        }
        /// <summary>
        /// Both this and AutosizeIncrement are forwarded when both are given. There is no check
        /// here that only one of the two is used.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "The increment percent specified with autosize-increment-percent is converted to a fixed increment size in bytes based on the volume size when vol\r\r\n           autosize -increment-percent is issued. The size of the volume is increased by the computed increment size each time the volume is autogrown. A\r\r\n           volume will not automatically grow if the current size of the volume is greater than or equal to the maximum size specified with the max-autosize\r\r\n           parameter. The default is 5% of volume size at the time autosize was enabled for the volume. This parameter is not supported in Infinite Volumes.")]
        public Nullable<int> AutosizeIncrementPercent
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{<integer>[KB|MB|GB|TB|PB]} - Minimum Autosize\r\r\n           This parameter specifies the minimum automatic size the volume will\r\r\n           shrink to. The default value is the volume size at the time when the\r\r\n           grow_shrink autosize mode was enabled for the volume. If the volume\r\r\n           was created with the grow_shrink autosize mode enabled, then the\r\r\n           default minimum size will be equal to the initial volume size. This\r\r\n           parameter is not supported in Infinite Volumes.")]
        public string MinAutosize
        {
            get;
            set;
        }
        /// <summary>
        /// There is no range or ordering check between this and AutosizeShrinkThresholdPercent. A
        /// grow threshold of 40 with a shrink threshold of 60 binds and is sent as given.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Autosize Grow Threshold Percentage\r\r\n           This parameter specifies the used space threshold for the automatic growth of the volume. When the volume used space becomes greater than this threshold, the volume will be grown unless it has\r\r\n           reached the maximum autosize. This parameter is not supported in Infinite Volumes. The default grow/shrink thresholds are 90 and 50. ")]
        public Nullable<int> AutosizeGrowThresholdPercent
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Autosize Shrink Threshold Percentage\r\r\n           This parameter specifies the used space threshold for the automatic shrink of the volume. When the volume used space becomes less than this threshold, the volume will be shrunk unless it has\r\r\n           reached the minimum autosize. This parameter is not supported in Infinite Volumes. The default grow/shrink thresholds are 90 and 50. ")]
        public Nullable<int> AutosizeShrinkThresholdPercent
        {
            get;
            set;
        }
        /// <summary>
        /// Like FilesysSizeFixed, this switch is false both when omitted and when explicitly set to
        /// false. It reaches the request as a plain on/off flag.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "This option specifies whether automatic deletion of Snapshot copies is enabled or disabled. If set to true, automatic deletion of Snapshot copies is enabled. If set to false automatic deletion of\r\r\n        Snapshot copies is disabled.")]
        public SwitchParameter AutoDeleteEnabled
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{try|disrupt|destroy} - Commitment\r\r\n        This option specifies which Snapshot copies can be automatically deleted to reclaim back space. When set to try, the Snapshot copies which are not locked by any application are deleted. When set to\r\r\n        disrupt, the Snapshot copies which are not locked by Data Backing Functionalities (Volume Clones, LUN Clones, File Clones) are deleted. In disrupt mode, Snapshot locked by Data Protection Utilities\r\r\n        like Snapmirror, Volume Move etc can be deleted. If such a locked Snapshot copy is deleted during the data transfer, the transfer is aborted. When set to destroy, Snapshot copies locked by even the\r\r\n        Data Backing Functionalities are deleted.")]
        public string Commitment
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{scheduled|user_created|prefix|none} - Defer Delete\r\r\n        This option specifies which kind of Snapshot copies are deleted in the end. When set to scheduled, scheduled Snapshot copies are deleted in the end. When set to user_created, user Snapshot copies\r\r\n        are deleted in the end. When set to prefix, Snapshot copies matching a certain prefix are deleted in the end. When set to none no defer deletion order is honored.")]
        public string DeferDelete
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{newest_first|oldest_first} - Delete Order. This option specifies if the oldest Snapshot copy or the newest Snapshot copy is deleted first.")]
        public string Deleteorder
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Defer Delete Prefix This option specifies the prefix string for the -defer-delete prefix parameter.")]
        public string DeferDeletePrefix
        {
            get;
            set;
        }
        /// <summary>
        /// No range validation is applied, so values such as -5 or 150 bind and are forwarded as
        /// they are.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "<percent>] - Target Free Space\r\r\n        This option specifies when automatic deletion of Snapshot copies should stop. Depending on the -trigger Snapshot copies are deleted till you reach the target free space percentage.")]
        public Nullable<int> TargetFreeSpace
        {
            get;
            set;
        }
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "{volume|snap_reserve|space_reserve} - Trigger\r\r\n        This option specifies the condition which starts the automatic deletion of Snapshot copies. Setting this option to volume triggers automatic deletion of Snapshot copies when the volume reaches\r\r\n        threshold capacity and the volume's space reserved for Snapshot copies has been exceeded. Setting the option to snap_reserve triggers automatic deletion of Snapshot copies when the space reserved\r\r\n        for Snapshot copies reaches threshold capacity. Setting the option to space_reserve triggers automatic deletion of Snapshot copies when reserved space in the volume reaches threshold capacity and\r\r\n        the volume's space reserved for Snapshot copies has been exceeded.")]
        public string Trigger
        {
            get;
            set;
        }
        /// <summary>
        /// The comma separated list stays a single string. It is not split, deduplicated or checked
        /// against the allowed names here.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, HelpMessage = "Destroy List\r\r\n        This option specifies a comma separated list of data backing functions which are affected if automatic deletion of the Snapshot copy backing that service is triggered. Possible values for this\r\r\n        option are vol_clone, lun_clone, file_clone, sfsr, cifs_share, or none. With the exception of none, all options can be combined as a comma separated list. If you specify vol_clone, the cloned volume\r\r\n        backed by the Snapshot copy is deleted. If you specify lun_clone, and the LUN is in the process of being cloned when autodelete is triggered, the cloning operation is aborted. Any access to this LUN\r\r\n        will result in an error being reported to the client. If you specify file_clone, and the file cloning operation is in progress when autodelete is triggered, the cloning operation is aborted. Any\r\r\n        access to this file will result in an error being reported to the client. If you specify sfsr, and the file restore is in progress when autodelete is triggered, the restore operation is aborted. If\r\r\n        the Snapshot copy is locked either by a lun_clone or file_clone or both, the -destroy-list must be set to lun_clone,file_clone. If the Snapshot copy is locked either by a lun_clone or sfsr operation\r\r\n        or both, the -destroy-list must be set to lun_clone,file_clone. The options file_clone and sfsr are equivalent to each other. If you set -destroy-list to lun_clone,file_clone and the Snapshot copy\r\r\n        is backing a file clone or sfsr operation, both the oprations are aborted. This is also the case when you set -destroy-list to lun_clone,sfsr.")]
        public string DestroyList
        {
            get;
            set;
        }

        /// <summary>
        /// Runs once per invocation, before the first record is processed. The debug line, which
        /// uses the inherited MyCmdletName, appears before the base SdCmdlet's own BeginProcessing
        /// runs.
        /// </summary>
        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing", this.MyCmdletName));
            base.BeginProcessing();
        }

        /// <summary>
        /// Runs once per pipeline record, or once when nothing is piped in. Each record builds its
        /// own request and makes its own service call, so piping ten objects gives ten provisioning
        /// calls and up to ten output objects.
        /// </summary>
        protected override void ProcessRecord()
        {
            
            // The try covers building the request, the service call and result handling. The
            // finally block runs on every path out, including the early return after ShouldProcess
            // and a terminating error.
            try
            {
                // A fresh VolumeSettings is created for every record, so nothing carries over from
                // a previous record's request.
                ProvisionVolumeRequest request = new ProvisionVolumeRequest()
                {
                    VolumeInfo = new VolumeSettings(),
                    Template = TemplateName
                };
                // Each parameter is copied to the VolumeSettings property of the same name, with
                // nulls left as null. No validation happens beyond the binding attributes. A new
                // parameter has no effect on provisioning unless a matching assignment is added to
                // this block.
                request.VolumeInfo.Aggregate = Aggregate;
                request.VolumeInfo.AntivirusOnAccessPolicy = AntivirusOnAccessPolicy;
                // For the two switch parameters, AutoDeleteEnabled and FilesysSizeFixed, an absent
                // switch arrives as false. These are the only two settings where "not given"
                // cannot be distinguished from an explicit value.
                request.VolumeInfo.AutoDeleteEnabled = AutoDeleteEnabled;
                request.VolumeInfo.AutosizeGrowThresholdPercent = AutosizeGrowThresholdPercent;
                request.VolumeInfo.AutosizeIncrement = AutosizeIncrement;
                request.VolumeInfo.AutosizeIncrementPercent = AutosizeIncrementPercent;
                request.VolumeInfo.AutoSizeMode = AutoSizeMode;
                request.VolumeInfo.AutosizeShrinkThresholdPercent = AutosizeShrinkThresholdPercent;
                request.VolumeInfo.Comment = Comment;
                request.VolumeInfo.Commitment = Commitment;
                request.VolumeInfo.DeferDelete = DeferDelete;
                request.VolumeInfo.DeferDeletePrefix = DeferDeletePrefix;
                request.VolumeInfo.Deleteorder = Deleteorder;
                request.VolumeInfo.DestroyList = DestroyList;
                request.VolumeInfo.EnableSnapdiff = EnableSnapdiff;
                request.VolumeInfo.ExportPolicy = ExportPolicy;
                request.VolumeInfo.ExtentEnabled = ExtentEnabled;
                request.VolumeInfo.ExternalCache = ExternalCache;
                request.VolumeInfo.Files = Files;
                request.VolumeInfo.FilesysSizeFixed = FilesysSizeFixed;
                request.VolumeInfo.FlexCacheCachePolicy = FlexCacheCachePolicy;
                request.VolumeInfo.FlexCacheFillPolicy = FlexCacheFillPolicy;
                request.VolumeInfo.FlexCacheOriginVolume = FlexCacheOriginVolume;
                request.VolumeInfo.FractionalReserve = FractionalReserve;
                request.VolumeInfo.GroupId = GroupId;
                request.VolumeInfo.IndexDirectoryFormat = IndexDirectoryFormat;
                request.VolumeInfo.JunctionActive = JunctionActive;
                request.VolumeInfo.JunctionPath = JunctionPath;
                request.VolumeInfo.MaxAutosize = MaxAutosize;
                request.VolumeInfo.MaxDirectorySize = MaxDirectorySize;
                request.VolumeInfo.MinAutosize = MinAutosize;
                request.VolumeInfo.Name = Name;
                request.VolumeInfo.NvFailEnabled = NvFailEnabled;
                request.VolumeInfo.QosPolicyGroup = QosPolicyGroup;
                request.VolumeInfo.ReadRealloc = ReadRealloc;
                request.VolumeInfo.SchedSnapName = SchedSnapName;
                request.VolumeInfo.SecurityStyle = SecurityStyle;
                request.VolumeInfo.Size = Size;
                request.VolumeInfo.SnapReserve = SnapReserve;
                request.VolumeInfo.SnapshotCloneDependency = SnapshotCloneDependency;
                request.VolumeInfo.SnapshotPolicy = SnapshotPolicy;
                request.VolumeInfo.SpaceFullThresholdPercent = SpaceFullThresholdPercent;
                request.VolumeInfo.SpaceGuarantee = SpaceGuarantee;
                request.VolumeInfo.SpaceMgmtTryFirst = SpaceMgmtTryFirst;
                request.VolumeInfo.SpaceNearlyFullThresholdPercent = SpaceNearlyFullThresholdPercent;
                request.VolumeInfo.State = State;
                request.VolumeInfo.StorageSystem = StorageSystem;
                request.VolumeInfo.TargetFreeSpace = TargetFreeSpace;
                request.VolumeInfo.Trigger = Trigger;
                request.VolumeInfo.Type = Type;
                request.VolumeInfo.UnixPermissions = UnixPermissions;
                request.VolumeInfo.UserId = UserId;
                // No parameter feeds this property. It is always set to the empty string, so a
                // caller cannot supply a different context through this cmdlet.
                request.VolumeInfo.VirtualStorageServerContext = string.Empty;
                request.VolumeInfo.VirtualStorageServerRoot = VirtualStorageServerRoot;
                request.VolumeInfo.VmAlignSector = VmAlignSector;
                request.VolumeInfo.VmAlignSuffix = VmAlignSuffix;

                // The check comes after the request is built but before any service call. Under
                // -WhatIf it returns false after printing a what-if line that names Name as the
                // target. With ConfirmImpact.Medium, a prompt appears only when $ConfirmPreference
                // is Medium or lower or -Confirm is given, and declining also returns false.
                if (!ShouldProcess(Name))
                {
                    // This return still passes through the finally block. bOperationSuccess is
                    // unchanged, so the status message reflects its current value, which is true
                    // unless an earlier record failed.
                    return;
                }
                // The message text comes from the resource table and is shown only with -Verbose.
                WriteVerbose(SDResources.NEWSDVOL_CREATINGVO_39);

                // Initialized to null so that both branches below assign the same variable before
                // it is read.
                ProvisionVolumeResponse provisionResponse = null;
                // The inherited mode check is evaluated again for every record, so the choice of
                // in-process call or web service call is made per record.
                if(IsStandaloneMode())
                {
                    WriteDebug("Standalone Mode. The SDW API will be invoked.");
                    // The in-process path calls the provisioning provider obtained from the
                    // factory's static property. No channel is created, so there is nothing to
                    // dispose afterward.
                    provisionResponse = SnapDrive.Pelnetia.ServiceProviders.ServiceProviderFactory.ProvisioningServiceProvider.ProvisionVolume(request);

                }
                else
                {
                    WriteDebug("Webservice Mode. The Webservice API will be invoked");
                    // The channel is built from Host and Port, neither of which is declared in
                    // this class. The using block disposes it right after the call, even when
                    // ProvisionVolume throws, and that exception then reaches the catch block
                    // below.
                    using (SdChannel<SDProvisioningManagementChannel> sdProvisioningMgmtChannel = SdProxyFactory.GetProvisioningManagementProxy(this.Host, Port))
                    {
                        provisionResponse = sdProvisioningMgmtChannel.Proxy.ProvisionVolume(request);
                    }

                }

                // The response and its Result are dereferenced without a null check. If either is
                // null, the resulting NullReferenceException is handled by the catch block and
                // reported as a terminating error. An SDError of 0 is the only value treated as
                // success.
                if (provisionResponse.Result.SDError == 0)
                {
                    // A success with a null Volume writes nothing to the pipeline and raises no
                    // error. The record still counts as successful for the status message.
                    if (provisionResponse.Volume != null)
                    {
                        // Emits the provisioned volume, matching the declared output type
                        // SDStorageVolume, so it can be piped into further commands.
                        WriteObject(provisionResponse.Volume);
                    }
                }
                else
                {
                    // Nothing in this class sets the field back to true. After one failed record,
                    // every later record in the same invocation also reports failure in its
                    // verbose status message.
                    bOperationSuccess = false;
                    // This is a non-terminating error, so the pipeline moves on to the next
                    // record. The error id is the numeric code as text, so an SDError of 5 gives
                    // the id "5". The message comes from the service result, and the category is
                    // InvalidResult.
                    WriteError(new ErrorRecord(new Exception(provisionResponse.Result.Message), provisionResponse.Result.SDError.ToString(), ErrorCategory.InvalidResult, this));                    
                }
                // Reached both after success and after a nonzero SDError. It is skipped when an
                // exception is thrown or when ShouldProcess declines.
                base.ProcessRecord();

            }
            catch (Exception ex)
            {
                bOperationSuccess = false;
                // Catches failures from building the request, creating the channel or making the
                // call. Only the message of the caught exception is carried into the new
                // Exception; its type and stack are not attached. ThrowTerminatingError stops the
                // whole pipeline, so no further records are processed, and the finally block below
                // still runs first.
                ThrowTerminatingError(new ErrorRecord(new Exception(ex.Message), SDResources.NEWSDVOL_CREATIONOF_41, ErrorCategory.InvalidResult, this));
            }
            finally
            {
                // Writes the per-record status using the shared flag's current value, after the
                // success, error, exception or early-return path has finished.
                WriteVerboseOperationStatusMessage(bOperationSuccess);
            }
        }

        /// <summary>
        /// Runs once after all records have been processed. It is not reached when ProcessRecord
        /// has raised a terminating error.
        /// </summary>
        protected override void EndProcessing()
        {
            WriteDebug("new-sdvolume end processing");
            base.EndProcessing();
        }
    }
}
