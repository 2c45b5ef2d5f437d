/*
 * A virtual resource for one disk of a machine, carrying its disk attributes, CSVAttributes,
 * storage footprint, controller and a boot-disk flag.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class VirtualDisk : SDVirtualResource
    {
        [DataMember]
        public VirtualDiskAttributes VirtualDiskAttributes { get; set; }

        [DataMember]
        public CSVAttributes CSVAttributes { get; set; }

        [DataMember]
        public SDStorageFootprint StorageFootPrint { get; set; }

        [DataMember]
        public ControllerAttributes ControllerAttributes { get; set; }

        [DataMember]
        public bool BootDisk { get; set; }

        public override string ToString()
        {
            // Returns the text of the disk's full path only when attributes exist and Name is
            // non-empty. Otherwise it returns an empty string, even if a path is set.
            if (this.VirtualDiskAttributes != null && !string.IsNullOrEmpty(Name))
                return this.VirtualDiskAttributes.ToString();
            else
                return string.Empty;

        }

    }
}
