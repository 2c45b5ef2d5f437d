using System;
using System.Collections.Generic;


using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Encapsulates a directory on a storage system
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "")]
    [XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDStorageSystemDirectory :SDStorageResource, ISDStorageSystemResource
    {
        [DataMember(Order = 0)]
        public SDStorageSystemId StorageSystemId { get; set; }

        [DataMember(Order = 1)]
        public SDStorageVolume Volume { get; set; }

        [DataMember(Order = 2)]
        public string LogicalPath { get; set; }

        /// <summary>
        /// Physical path of the directory
        /// </summary>
        [DataMember(Order = 3)]
        public string PhysicalPath { get; set; }

        /// <summary>
        /// Represents the relative physical path of the resource
        /// </summary>
        [DataMember(Order = 4)]
        public string RelativePhysicalPath { get; set; }

        /// <summary>
        /// Represents the nearest junction path for the given directory level resource
        /// </summary>
        [DataMember(Order = 5)]
        public string JunctionPath { get; set; }
        
        [DataMember(Order = 6)]
        public List<string> NestJunctionPath { get; set; }

        /// <summary>
        /// Underlying volumes list
        /// </summary>
        [DataMember(Order = 7)]
        public List<string> NestVolumes { get; set; }

        [DataMember(Order = 8)]
        public List<string> NestJunctionParentVolume { get; set; }

        /// <summary>
        /// Represents the leaf-level volume residing underneath the directory
        /// </summary>
        [DataMember(Order = 9)]
        public string LeafVolume { get; set; }

        /// <summary>
        /// Represents list of files present in the storage system directory
        /// </summary>
        [DataMember(Order = 10)]
        public List<SmPath> Files { get; set; }

        /// <summary>
        /// Represents the default constructor of storage system directory
        /// </summary>
        public SDStorageSystemDirectory()
        {
            this.ResourceType = ResourceType.SDStorageDir;
        }

        /// <summary>
        /// Represents the parameterized constructor of storage system directory
        /// </summary>
        /// <param name="storageResource">Instance of SDStorageResource containing raw information</param>
        public SDStorageSystemDirectory(SDStorageResource storageResource)
        {
            // A null source yields an object whose ResourceType is left at its default, not
            // SDStorageDir.
            if ( storageResource == null)
            {
                return;
            }

            // Rejects resources of any other type so a directory is never built from non-directory
            // data.
            if ( storageResource.ResourceType != ResourceType.SDStorageDir )
            {
                throw new PelnetiaException(
                        String.Format("Expected resource type : {0}, actual resource type : {1}",
                            ResourceType.SDStorageDir.ToString(), 
                            storageResource.ResourceType.ToString()));
            }

            // Copies only name, type and ranges; storage system, volume, paths and files stay
            // unset.
            this.ResourceName = storageResource.ResourceName;
            this.ResourceType = storageResource.ResourceType;
            this.Ranges = storageResource.Ranges;
        }
    }
}
