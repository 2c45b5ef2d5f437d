/*
 * A property bag describing one disk as the host sees it: identity, geometry, state, cluster
 * ownership, SCSI address and virtual-machine mapping. Nearly every numeric and boolean property
 * is nullable, so a value that was never filled in stays null instead of reading as zero or false.
 * It has no behavior of its own; ConnectDiskResponse, InitializeDiskResponse and HostFileSystem
 * carry it.
 */
using System;


namespace SMCoreContracts
{
    public class Disk
    {

        public string ObjectId
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }


        public string Location
        {
            get;
            set;
        }

        public string FriendlyName
        {
            get;
            set;
        }

        public string UniqueId
        {
            get;
            set;
        }

        /// <summary>
        /// Held as a raw numeric code. This class gives its values no names, and the same holds for
        /// the other ushort status and type properties below.
        /// </summary>
        public ushort? UniqueIdFormat
        {
            get;
            set;
        }

        public uint? Number
        {
            get;
            set;
        }

        public string SerialNumber
        {
            get;
            set;
        }

        public string FirmwareVersion
        {
            get;
            set;
        }

        public string Manufacturer
        {
            get;
            set;
        }

        public string Model
        {
            get;
            set;
        }

        /// <summary>
        /// Size, AllocatedSize and LargestFreeExtent are unsigned 64-bit, so none can be negative;
        /// no relation among them is enforced here.
        /// </summary>
        public ulong? Size
        {
            get;
            set;
        }

        public ulong? AllocatedSize
        {
            get;
            set;
        }

        public uint? LogicalSectorSize
        {
            get;
            set;
        }

        public uint? PhysicalSectorSize
        {
            get;
            set;
        }

        public ulong? LargestFreeExtent
        {
            get;
            set;
        }

        public uint? NumberOfPartitions
        {
            get;
            set;
        }

        public ushort? ProvisioningType
        {
            get;
            set;
        }

        public ushort? OperationalStatus
        {
            get;
            set;
        }

        public ushort? HealthStatus
        {
            get;
            set;
        }

        public ushort? BusType
        {
            get;
            set;
        }

        public ushort? PartitionStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Signature and Guid are separate properties, and nothing here keeps them consistent with
        /// PartitionStyle.
        /// </summary>
        public uint? Signature
        {
            get;
            set;
        }

        public string Guid
        {
            get;
            set;
        }


        /// <summary>
        /// IsOffline and OfflineReason are set independently; the class does not require a reason
        /// when the disk is offline.
        /// </summary>
        public bool? IsOffline
        {
            get;
            set;
        }

        public ushort? OfflineReason
        {
            get;
            set;
        }

        public bool? IsReadOnly
        {
            get;
            set;
        }

        public bool? IsSystem
        {
            get;
            set;
        }

        public bool? IsClustered
        {
            get;
            set;
        }

        public bool? IsBoot
        {
            get;
            set;
        }

        public bool? BootFromDisk
        {
            get;
            set;
        }

        public string ClusterResourceName
        {
            get;
            set;
        }

        public string ClusterResourceOwnerGroup
        {
            get;
            set;
        }

        public string ClusterResourceOwnerNode
        {
            get;
            set;
        }

        /// <summary>
        /// PortNumber, BusNumber, TargetID and Lun hold the SCSI address as signed nullable ints.
        /// VDInfo stores the same four parts as non-nullable UInt16.
        /// </summary>
        public int? PortNumber
        {
            get;
            set;
        }

        public int? BusNumber
        {
            get;
            set;
        }

        public int? TargetID
        {
            get;
            set;
        }

        public int? Lun
        {
            get;
            set;
        }

        /// <summary>
        /// DataStoreName, RdmFileName and IsRawDeviceMapping match VDInfo fields by name; nothing
        /// here ties IsRawDeviceMapping to a file name being present.
        /// </summary>
        public string DataStoreName
        {
            get;
            set;
        }

        public string RdmFileName
        {
            get;
            set;
        }

        public bool? IsRawDeviceMapping
        {
            get;
            set;
        }
    }
}
