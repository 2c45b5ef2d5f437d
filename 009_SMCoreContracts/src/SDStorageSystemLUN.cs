using System;


using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Encapsulates a LUN on a storage system
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "")]
    [XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDStorageSystemLUN : SDStorageResource, ISDStorageSystemResource
    {
        [DataMember(Order = 0)]
        public SDStorageSystemId StorageSystemId { get; set; }

        [DataMember(Order = 1)]
        public SDStorageVolume Volume { get; set; }

        /// <summary>
        /// LUN path representation on the storage system
        /// </summary>
        [DataMember(Order = 2)]
        public string LunPath { get; set; }

        /// <summary>
        /// Size of the lun
        /// </summary>
        [DataMember(Order = 3)]
        public ulong? Size { get; set; }

        /// <summary>
        /// Lun serial number
        /// </summary>
        [DataMember(Order = 4)]
        public string SerialNumber { get; set; }

        [DataMember(Order = 5)]
        public string Uuid { get; set; }

        [DataMember(Order = 6)]
        public string IgroupName { get; set; }

        /// <summary>
        /// Represents the default constructor of storage system lun
        /// </summary>
        public SDStorageSystemLUN()
        {
            // A default LUN is typed as a LUN path resource.
            this.ResourceType = ResourceType.SDStorageLunPath;
        }

        /// <summary>
        /// Represents the parameterized constructor of storage system lun
        /// </summary>
        /// <param name="storageResource">Instance of SDStorageResource containing raw lun information</param>
        public SDStorageSystemLUN(SDStorageResource storageResource)
        {
            // A null source yields an object whose ResourceType is left at its default, not
            // SDStorageLunPath.
            if (storageResource == null)
            {
                return;
            }

            // Rejects any resource type other than a LUN path, so a LUN is never built from
            // mismatched data.
            if (storageResource.ResourceType != ResourceType.SDStorageLunPath)
            {
                throw new PelnetiaException(
                        String.Format("Expected resource type : {0}, actual resource type : {1}",
                            ResourceType.SDStorageLunPath.ToString(),
                            storageResource.ResourceType.ToString()));
            }

            // Copies only name, type and ranges; storage system, volume, path, size, serial
            // number, UUID and igroup stay unset.
            this.ResourceName = storageResource.ResourceName;
            this.ResourceType = storageResource.ResourceType;
            this.Ranges = storageResource.Ranges;
        }

    }
}
