/*
 * Wraps one IP address string as a serializable data contract member.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class FilerIPAddress
    {
        [DataMember]
        public string szIPAddress;
    }
}
