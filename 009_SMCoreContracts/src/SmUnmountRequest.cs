/*
 * Wraps a DismountCloneRequest, which is created in the constructor so callers can fill it without
 * a null check.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUnmountRequest : SmRequest
    {
        public SmUnmountRequest()
        {
            UnmountRequest = new DismountCloneRequest();
        }

        [DataMember(Order = 0)]
        public DismountCloneRequest UnmountRequest { get; set; }
    }
}
