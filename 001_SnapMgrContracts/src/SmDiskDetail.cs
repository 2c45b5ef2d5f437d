/*
 * Describes how a disk is presented from a storage system: its label, igroup, port set, resource
 * group and partition style, plus the host initiators involved. The constructor creates
 * InitiatorInfos as an empty list so callers can add to it at once.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract()]
    public class SmDiskDetail
    {
        public SmDiskDetail()
        {
            InitiatorInfos = new List<SmHostInitiatorInfo>();
           
        }
        [DataMember()]
        public string StorageSystem { get; set; }
        [DataMember()]
        public string FileSystemLabel { get; set; }
        [DataMember()]
        public string Igroup { get; set; }
        [DataMember()]
        public string PortSet { get; set; }
        [DataMember()]
        public bool AutoPickPortSet { get; set; }
        [DataMember()]
        public string ResourceGroup { get; set; }
        [DataMember()]
        public SmPartitionStyle PartitionStyle { get; set; }      
        [DataMember()]
        public List<SmHostInitiatorInfo> InitiatorInfos { get; set; }
    }
}
