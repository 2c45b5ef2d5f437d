namespace SMCoreContracts
{
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Base class for NAS Filesystems that are statically exported eg NFS Export and CIFS Share.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    [XmlInclude(typeof(SMCoreContracts.SDNFSMountPoint))]
    [XmlInclude(typeof(SMCoreContracts.SDCIFSShare))]
    [KnownType(typeof(SMCoreContracts.SDNFSMountPoint))]
    [KnownType(typeof(SMCoreContracts.SDCIFSShare))]
    [XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDBaseNASFilesystem : SDStorageResource
    {
        /// <summary>
        /// Gets or sets the Mount Options
        /// </summary>
        [DataMember(Order = 0)]
        public string MountOptions { get; set; }

        /// <summary>
        /// Gets or sets the Mount Path
        /// </summary>
        [DataMember(Order = 1)]
        public string MountPath { get; set; }
    }
}
