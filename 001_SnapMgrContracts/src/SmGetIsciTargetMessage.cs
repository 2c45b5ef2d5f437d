/*
 * Asks for the iSCSI targets of the storage system named in StorageName. The response constructor
 * starts IscsiTargetInfos as an empty list, ready for SmIscsiTargetInfo entries and never null
 * after construction.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;


namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetIsciTargetRequest : SmRequest
    {
        [DataMember]
        public string StorageName { get; set; }
    }

    [DataContract()]
    public class SmGetIsciTargetResponse : SmResponse
    {
        public SmGetIsciTargetResponse()
        {
            IscsiTargetInfos = new List<SmIscsiTargetInfo>();
        }
        [DataMember]
        public List<SmIscsiTargetInfo> IscsiTargetInfos { get; set; }
    }
}
