namespace SMCoreContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// A NFS Client MountPoint
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    [System.Xml.Serialization.XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDNFSMountPoint : SDBaseNASFilesystem
    {
        /// <summary>
        /// Empty link lists let code-built mount points be appended to directly; deserialization
        /// skips this constructor, so absent lists arrive null.
        /// </summary>
        public SDNFSMountPoint()
        {
            FileSymbolicLinks = new List<SDSymbolicLink>();
            DirectorySymbolicLinks = new List<SDSymbolicLink>();
        }
        /// <summary>
        /// These Order values follow the inherited MountOptions and MountPath, which are written
        /// first. HasMountEntry has three states: true, false and unset. Uid and Gid below are
        /// non-nullable, so an unset value reads as 0.
        /// </summary>
        [DataMember(Order = 0)]
        public bool? HasMountEntry { get; set; }

        [DataMember(Order = 1)]
        public string FSType { get; set; }

        /// <summary>
        /// Gets or sets the System UID
        /// </summary>
        [DataMember(Order = 2)]
        public long Uid { get; set; }

        /// <summary>
        /// Gets or sets the System GID
        /// </summary>
        [DataMember(Order = 3)]
        public long Gid { get; set; }

        /// <summary>
        /// Gets or sets the System Permission (eg 7755)
        /// </summary>
        [DataMember(Order = 4)]
        public string Permission { get; set; }

        /// <summary>
        /// Gets or sets the Filesystem Storage Exported Path
        /// </summary>
        [DataMember(Order = 5)]
        public string StorageExportPath { get; set; }

        /// <summary>
        /// Gets or sets storageDelta Extended Options
        /// </summary>
        [DataMember(Order = 6)]
        public string ExtendedOptions { get; set; }

        /// <summary>
        /// Gets or sets list of SymbolicLinks to be created relative to this Mount point
        /// </summary>
        [DataMember(Order = 7)]
        public List<SDSymbolicLink> FileSymbolicLinks { get; set; }

        /// <summary>
        /// Gets or sets list DirectorySymbolicLinks to be linked relative to this Mount point
        /// </summary>
        [DataMember(Order = 8)]
        public List<SDSymbolicLink> DirectorySymbolicLinks { get; set; }

    }
}
