/*
 * Full description of one host disk and its LUN. It is the payload of the delete-disk request and
 * the element type of the disk listing response, and it extends SmProvisionBase with identity,
 * size, mount, LUN, cluster and initiator-mapping settings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;


namespace SnapMgrContracts
{
    [DataContract()]
    public class SmDiskInfo : SmProvisionBase
    {
        /// <summary>
        /// The lists start empty and automatic group management starts on, so a new object can be
        /// filled in without null checks. The DataContractSerializer does not run constructors, so
        /// after deserialization any member missing from the message stays null or false instead of
        /// taking these defaults.
        /// </summary>
        public SmDiskInfo()
        {
            FcInitiators = new List<SmFCPInitiator>();
            MsInitiators = new List<SmIScsiInitiator>();
            Igroups = new List<SmIgroup>();
            IsAutoGroupManage = true;
        }
        [DataMember]
        public string DiskId { get; set; }

        [DataMember]
        public string LunName { get; set; }

        [DataMember]
        public string MountPoint { get; set; }

        [DataMember]
        public string Path { get; set; }

        /// <summary>
        /// Size, AllocationSize and AllocationUnit are plain strings; nothing in this class parses
        /// or checks them.
        /// </summary>
        [DataMember]
        public string Size { get; set; }

        [DataMember]
        public SmDiskSizeUnitType UnitType { get; set; }

        [DataMember]
        public bool ThinDisk { get; set; }

        [DataMember]
        public bool SharedDisk { get; set; }

        [DataMember]
        public bool ClusteredSharedVolume { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public SmLunType LunType { get; set; }

        [DataMember]
        public SmDiskParamOption DiskParamOption { get; set; }

        [DataMember]
        public string VolumeMount { get; set; }

        /// <summary>
        /// This flag sits beside both the FcInitiators and MsInitiators lists; the class does not
        /// tie which list is filled to its value.
        /// </summary>
        [DataMember]
        public bool UseFcInitiator { get; set; }

        [DataMember]
        public List<SmFCPInitiator> FcInitiators { get; set; }
        
        [DataMember]
        public List<SmIScsiInitiator> MsInitiators { get; set; }

        [DataMember]
        public List<SmIgroup> Igroups { get; set; }

        [DataMember]
        public bool IsAutoGroupManage { get; set; }

        [DataMember]
        public bool Shrink { get; set; }

        [DataMember]
        public string AllocationSize { get; set; }

        [DataMember]
        public string AllocationUnit { get; set; }
        [DataMember]
        public string ClusterResourceGroup { get; set; }
        [DataMember]
        public string ClusterResourceName { get; set; }
        [DataMember]
        public string ClusterResourceOwnerNode { get; set; }
        [DataMember]
        public string HostResourceType { get; set; }
    }
}
