/*
 * Describes a SAN mount point, adding mount-entry, ownership, permission, option and symbolic-link
 * data to the inherited SAN filesystem fields.
 */
namespace SMCoreContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "")]
    [System.Xml.Serialization.XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDSANMountPoint : SDBaseSANFilesystem
    {
        /// <summary>
        /// Order restarts at 0 without clashing, because DataContractSerializer writes every
        /// base-class member before derived ones.
        /// </summary>
        [DataMember(Order = 0)]
        public bool? HasMountEntry { get; set; }

        [DataMember(Order = 1)]
        public long Uid { get; set; }

        [DataMember(Order = 2)]
        public long Gid { get; set; }

        [DataMember(Order = 3)]
        public string Permission { get; set; }

        [DataMember(Order = 4)]
        public string ExtendedOptions { get; set; }

        /// <summary>
        /// Unlike SDNFSMountPoint, no constructor creates these lists, so both stay null until
        /// assigned.
        /// </summary>
        [DataMember(Order = 5)]
        public List<SDSymbolicLink> FileSymbolicLinks { get; set; }

        /// <summary>
        /// Gets or sets list DirectorySymbolicLinks to be linked relative to this Mount point
        /// </summary>
        [DataMember(Order = 6)]
        public List<SDSymbolicLink> DirectorySymbolicLinks { get; set; }
    }
}
