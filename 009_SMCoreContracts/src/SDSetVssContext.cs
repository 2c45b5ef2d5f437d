/*
 * Carries the requests and responses that set and reset a VSS context. The set request names the
 * context by a Guid held as a string and carries a VssRequester. The reset request has no data,
 * and both responses wrap an SDMessage that starts with SDError 0 by default.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class SDSetVssContextRequest
    {
        [DataMember]
        public string Guid { get; set; }
        
        [DataMember]
        public VssRequester Requester { get; set; }

        public SDSetVssContextRequest()
        {
            Guid = null;
        }
        /// <summary>
        /// Requester is not set by either constructor and stays null until assigned.
        /// </summary>
        public SDSetVssContextRequest(string guid )
        {
            Guid = guid;
        }
    }

    [Serializable]
    [DataContract]
    public class SDSetVssContextResponse
    {
        [DataMember]
        public SDMessage Message { get; set; }

        public SDSetVssContextResponse()
        {
            Message = new SDMessage();
            Message.SDError = 0; //No Error
        }
        public SDSetVssContextResponse(SDMessage message)
        {
            Message = message;
        }
    }


    [Serializable]
    [DataContract]
    public class SDResetVssContextRequest
    {
        /// <summary>
        /// Has no members, so sending this type is the whole request.
        /// </summary>
        public SDResetVssContextRequest()
        {
        }
    }

    [Serializable]
    [DataContract]
    public class SDResetVssContextResponse
    {
        [DataMember]
        public SDMessage Message { get; set; }

        public SDResetVssContextResponse()
        {
            Message = new SDMessage();
            Message.SDError = 0; //No Error
        }
        public SDResetVssContextResponse(SDMessage message)
        {
            Message = message;
        }
    }

}
