/*
 * Wraps a MountCloneResponse, which is created empty in the constructor so callers can fill it
 * without a null check.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmMountResponse : SmResponse
    {
        public SmMountResponse()
        {
            MountResponse = new MountCloneResponse();
        }

        [DataMember(Order = 0)]
        public MountCloneResponse MountResponse { get; set; }
    }
}
