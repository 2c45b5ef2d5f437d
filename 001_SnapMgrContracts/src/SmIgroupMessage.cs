/*
 * Request and response pairs for creating, listing, renaming and deleting igroups on a storage
 * system. The create, rename and delete requests name the StorageSystem and carry an SmIgroup.
 * Every constructor in this file that has an Igroup property creates it up front, so callers set
 * Name, NewName or Initiators directly without allocating. Listing takes only the storage system,
 * and the delete response carries nothing beyond SmResponse.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract()]
    public class SmCreateIGroupRequest : SmRequest
    {
        public SmCreateIGroupRequest()
        {
            Igroup = new SmIgroup();
        }        
        [DataMember()]
        public string StorageSystem { get; set; }
        [DataMember()]
        public SmIgroup Igroup { get; set; }
    }
    [DataContract]
    public class SmCreateIGroupResponse : SmResponse
    {
        public SmCreateIGroupResponse()
        {
            Igroup = new SmIgroup();
        }
        [DataMember]
        public SmIgroup Igroup { get; set; }
    }

    [DataContract()]
    public class SmGetIgroupRequest : SmRequest
    {
        [DataMember]
        public string StorageSystem { get; set; }
    }

    [DataContract()]
    public class SmGetIgroupResponse : SmResponse
    {
        public SmGetIgroupResponse()
        {
            // Starts empty, so a response built for a storage system with no igroups has an empty
            // list rather than null.
            Igroups = new List<SmIgroup>();
        }
        [DataMember]
        public List<SmIgroup> Igroups { get; set; }
    }

    [DataContract()]
    public class SmRenameIGroupRequest : SmRequest
    {
        public SmRenameIGroupRequest()
        {
            Igroup = new SmIgroup();
        }    
        [DataMember()]
        public string StorageSystem { get; set; }
        [DataMember()]
        public SmIgroup Igroup { get; set; }
    }
    [DataContract]
    public class SmRenameIGroupResponse : SmResponse
    {
        public SmRenameIGroupResponse()
        {
            Igroup = new SmIgroup();
        }
        [DataMember]
        public SmIgroup Igroup { get; set; }
    }
    [DataContract()]
    public class SmDeleteIGroupRequest : SmRequest
    {
        public SmDeleteIGroupRequest()
        {
            Igroup = new SmIgroup();
        }
        [DataMember()]
        public string StorageSystem { get; set; }
        [DataMember()]
        public SmIgroup Igroup { get; set; }
    }
    [DataContract]
    public class SmDeleteIGroupResponse : SmResponse
    {
        public SmDeleteIGroupResponse()
        {
        }
    }
}
