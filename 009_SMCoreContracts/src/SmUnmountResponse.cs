/*
 * Wraps a DismountCloneResponse, which is created empty in the constructor so callers can fill it
 * without a null check.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUnmountResponse : SmResponse
    {
        public SmUnmountResponse()
        {
            UnmountResponse = new DismountCloneResponse();
        }
        
        [DataMember(Order = 0)]
        public DismountCloneResponse UnmountResponse { get; set; }
    }
}
