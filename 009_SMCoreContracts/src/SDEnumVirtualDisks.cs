/*
 * Carries a request to list virtual disks, with HiddenVols defaulting to false, and a response
 * that holds an SDMessage and a list of VDInfo.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class SDEnumVirtualDisksRequest
    {
        [DataMember]
        public bool HiddenVols { get; set; }

        public SDEnumVirtualDisksRequest()
        {
            HiddenVols = false;
        }
        public SDEnumVirtualDisksRequest(bool hiddenVols)
        {
            HiddenVols = hiddenVols;
        }
    }


    [Serializable]
    [DataContract]
    public class SDEnumVirtualDisksResponse
    {
        [DataMember]
        public SDMessage Message { get; set; }

        /// <summary>
        /// No constructor creates this list, so it is null until filled, and a caller must check
        /// for null before iterating over it.
        /// </summary>
        [DataMember]
        public List<VDInfo> Disks { get; set; }

        public SDEnumVirtualDisksResponse()
        {
            Message = new SDMessage();
            Message.SDError = 0; //No Error
        }
        public SDEnumVirtualDisksResponse(SDMessage message)
        {
            Message = message;
        }
    }

}
