/*
 * Describes the location, disk type and storage footprint of a virtual machine's configuration,
 * with the same shape as SnapShotAttributes.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;
    using SMCoreContracts;

    [Serializable]
    [DataContract]
    public class VMConfigurationAttributes
    {
        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public VirtualDiskType Type { get; set; }

        [DataMember]
        public SDStorageFootprint StorageFootPrint { get; set; }

    }
}
