namespace SMCoreContracts {

    /// <summary>
    /// Host volume to create on the new storage.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class HostVolumeParams {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public VolumeType VolumeType { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class VolumeType {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public PartitionStyle Partition { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartitionSpecified { get; set; }
    }

    /// <summary>
    /// A LUN to create or connect: storage system, LUN path, size in bytes and space reservation.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class LunInformation {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string StorageSystemName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string LunName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ulong LunSize { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LunSizeSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool SpaceReserved { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpaceReservedSpecified { get; set; }
    }

    /// <summary>
    /// Cluster resource group that takes the new disk.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class ClusterGroupInfo {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ClusterResourceGroupName { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class DiskGroup {
    }

    /// <summary>
    /// Storage made by a create request: the host file system on it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class CreatedStorage {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SDFileSystem HostFileSystem { get; set; }
    }

    /// <summary>
    /// Storage to disconnect or delete, named by its host file system (mount path).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class StorageDisconnectParams {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FileSystemName { get; set; }
    }

    /// <summary>
    /// Storage to expand, named by its mount path; ExpandSize in bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class StorageExpandParams {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string MountPath { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ulong ExpandSize { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpandSizeSpecified { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class ConfigurationParam {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SDBaseDevice {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SDHost {
    }

    /// <summary>
    /// A product (storage system) and its licensed features.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SDProductInfo {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ProductName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Licenses", Order=1)]
        public SDLicenseInfo[] Licenses { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SDClusterResourceAttributes {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class BackupIdInfo {
    }

    /// <summary>
    /// A licensed feature of a storage system.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SDLicenseInfo {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FeatureName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string FeatureDescription { get; set; }
    }
}
