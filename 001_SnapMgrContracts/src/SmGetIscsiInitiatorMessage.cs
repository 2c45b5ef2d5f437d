/*
 * Lists iSCSI initiators. The request carries nothing beyond the SmRequest base, and the response
 * constructor creates an empty IScsiInitiators list before any entries are added.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;


namespace SnapMgrContracts
{
    [DataContract()]
    public class SmGetIsciInitiatorRequest : SmRequest
    {
       
    }
    [DataContract()]
    public class SmGetIsciInitiatorResponse : SmResponse
    {
        public SmGetIsciInitiatorResponse()
        {
            IScsiInitiators = new List<SmIScsiInitiator>();
        }
        [DataMember]
        public List<SmIScsiInitiator> IScsiInitiators { get; set; }
    }
}
