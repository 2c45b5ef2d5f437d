namespace SMCoreContracts
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base class for SAN FS /Disk.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    [XmlInclude(typeof(SMCoreContracts.SDSANMountPoint))]
    [KnownType(typeof(SMCoreContracts.SDSANMountPoint))]
    [XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDBaseSANFilesystem : SDStorageResource
    {
        /// <summary>
        /// Gets or sets MountOptions specific to the host type
        /// </summary>
        [DataMember(Order = 0)]
        public string MountOptions { get; set; }

        /// <summary>
        /// Gets or sets the Mount Path
        /// </summary>
        [DataMember(Order = 1)]
        public List<SmMountPath> MountPaths { get; set; }

        /// <summary>
        /// Gets or Set File System type
        /// </summary>
        [DataMember(Order = 2)]
        public FileSystemType FileSystemtype { get; set; }

        /// <summary>
        /// Gets or Sets System or Boot disk
        /// </summary>
        [DataMember(Order = 3)]
        public bool? BootOrSystemDisk { get; set; }

        /// <summary>
        /// Gets or Sets Value indicating if its part of a cluster or not
        /// </summary>
        [DataMember(Order = 4)]
        public bool? Clustered { get; set; }

        /// <summary>
        /// Gets or Sets Value device type(Partition\Native)
        /// only in UNIX
        /// </summary>
        [DataMember(Order = 5)]
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or Sets Value device path
        /// eg:/dev/sdd or /dev/mpath/mpath3
        /// only in UNIX
        /// </summary>
        [DataMember(Order = 6)]
        public string DevicePath { get; set; }

        /// <summary>
        /// Gets or Sets Value indicating if this is a Shared Resource - eg clustered LUN mounted in both Cluster-Node1 and Cluster-Node2
        /// only in UNIX
        /// </summary>
        [DataMember(Order = 7)]
        public bool IsShared { get; set; }

        /// <summary>
        /// Gets or Sets DeviceUUID of the Storage Device eg reported by UNIX blkid
        /// </summary>
        [DataMember(Order = 8)]
        public string DeviceUUID { get; set; }

        /// <summary>
        /// Gets or Sets HostVolumeGroupName for establishing relation Host Volume Groups via VolumeGroup.Properties
        /// </summary>
        [DataMember(Order = 9)]
        public string HostVolumeGroupName { get; set; }

        /// <summary>
        /// Gets or Sets HostVolumeGroupType for establishing relation Host Volume Groups via VolumeGroup.Properties
        /// </summary>
        [DataMember(Order = 10)]
        public string HostVolumeGroupType { get; set; }

        /// <summary>
        /// Gets or Sets HostVolumeGroupVersion for establishing relation Host Volume Groups via VolumeGroup.Properties
        /// </summary>
        [DataMember(Order = 11)]
        public string HostVolumeGroupVersion { get; set; }

        /// <summary>
        /// Gets or Sets HostVolumeGroupUUID for establishing relation Host Volume Groups via VolumeGroup.Properties
        /// </summary>
        [DataMember(Order = 12)]
        public string HostVolumeGroupUUID { get; set; }
    }
}
