/*
 * Describes where a virtual machine's snapshot data lives, its disk type and its storage
 * footprint, all as settable members.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;
    using SMCoreContracts;

    [Serializable]
    [DataContract]
    public class SnapShotAttributes
    {
        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public VirtualDiskType Type { get; set; }

        [DataMember]
        public SDStorageFootprint StorageFootPrint { get; set; }
    }
}
