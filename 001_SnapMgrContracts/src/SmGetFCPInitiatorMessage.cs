/*
 * Lists the Fibre Channel initiators. The request has no fields of its own, and the response
 * starts with an empty FCPInitiators list ready to be filled.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract()]
    public class SmGetFCPInitiatorRequest : SmRequest
    {

    }

    [DataContract()]
    public class SmGetFCPInitiatorResponse : SmResponse
    {
        public SmGetFCPInitiatorResponse()
        {
            FCPInitiators = new List<SmFCPInitiator>();
        }
        [DataMember]
        public List<SmFCPInitiator> FCPInitiators { get; set; }
    }
}
