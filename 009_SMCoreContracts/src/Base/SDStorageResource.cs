using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Base of the host and storage resources: a SnapManager object with its resource kind, its
    /// name (path), and the block ranges it covers.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    [KnownType(typeof(SDFilesystem))]
    [KnownType(typeof(SDStorageVolume))]
    [KnownType(typeof(SDStorageSystemLUN))]
    [KnownType(typeof(SDStorageSystemDirectory))]
    [KnownType(typeof(SDNASDir))]
    [KnownType(typeof(SDBaseNASFilesystem))]
    [KnownType(typeof(SDBaseSANFilesystem))]
    [KnownType(typeof(SDCIFSShare))]
    [KnownType(typeof(SDNFSMountPoint))]
    [KnownType(typeof(SDSANMountPoint))]
    [KnownType(typeof(SMCoreContracts.Virtualization.SdVirtualDisk))]
    [XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    [XmlInclude(typeof(SDFilesystem))]
    [XmlInclude(typeof(SDStorageVolume))]
    [XmlInclude(typeof(SDStorageSystemLUN))]
    [XmlInclude(typeof(SDStorageSystemDirectory))]
    [XmlInclude(typeof(SDNASDir))]
    [XmlInclude(typeof(SDBaseNASFilesystem))]
    [XmlInclude(typeof(SDBaseSANFilesystem))]
    [XmlInclude(typeof(SDCIFSShare))]
    [XmlInclude(typeof(SDNFSMountPoint))]
    [XmlInclude(typeof(SDSANMountPoint))]
    [XmlInclude(typeof(SMCoreContracts.Virtualization.SdVirtualDisk))]
    public class SDStorageResource : SmObject
    {
        [DataMember(Order = 0)]
        public ResourceType ResourceType { get; set; }

        [DataMember(Order = 1)]
        public string ResourceName { get; set; }

        [DataMember(Order = 2)]
        public List<Range> Ranges { get; set; }

        /// <summary>
        /// Two resources are the same when both are given and their type and name match.
        /// </summary>
        public static bool CompareResources(SDStorageResource first, SDStorageResource second)
        {
            if (first == null || second == null)
            {
                return false;
            }
            return first.ResourceType == second.ResourceType &&
                string.Equals(first.ResourceName, second.ResourceName);
        }
    }
}
