/*
 * Describes a virtual disk as a storage resource, identified by a BIOS id and a disk id, together
 * with its SCSI controller and storage layout. The constructor sets ResourceType to SDVirtualDisk.
 * The XmlType attribute sets its XmlSerializer namespace separately from the empty DataContract
 * namespace.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;
    using System.Text;

    [Serializable]
    [DataContract(Namespace = "")]
    [System.Xml.Serialization.XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SdVirtualDisk : SDStorageResource
    {
        public SdVirtualDisk()
        {
            ResourceType = ResourceType.SDVirtualDisk;
        }

        /// <summary>
        /// The Order values fix the sequence of these members in serialized output; they come after
        /// the members inherited from SDStorageResource.
        /// </summary>
        [DataMember(Order = 0)]
        public string VmBiosId { get; set; }

        [DataMember(Order = 1)]
        public string DiskId { get; set; }

        [DataMember(Order = 2)]
        public ControllerAttributes ScsiControllerAttributes { get; set; }

        [DataMember(Order = 3)]
        public SDStorageFootprint StorageLayout { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(VmBiosId))
            {
                sb.AppendFormat("VMWare VM BIOS Id {0}", VmBiosId);
            }

            // The two parts are joined with no separator: VmBiosId "A1" and DiskId "7" give
            // "VMWare VM BIOS Id A1Disk Id 7". If both are empty, the result is an empty string.
            if (!string.IsNullOrEmpty(DiskId))
            {
                sb.AppendFormat("Disk Id {0}", DiskId);
            }

            return sb.ToString();
        }
    }
}
