/*
 * Asks for iSCSI sessions by target name. The response constructor starts IscsiSessionInfos as an
 * empty list, so a newly built response has a list to fill instead of null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;


namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetIsciSessionRequest : SmRequest
    { 
        [DataMember]
        public string TargetName { get; set; }
    }

    [DataContract]
    public class SmGetIsciSessionResponse : SmResponse
    {
        public SmGetIsciSessionResponse()
        {
            IscsiSessionInfos = new List<SmIscsiSessionInfo>();
        }
        [DataMember]
        public List<SmIscsiSessionInfo> IscsiSessionInfos { get; set; }
    }
}
