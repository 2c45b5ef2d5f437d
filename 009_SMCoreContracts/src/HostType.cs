/*
 * Lists host kinds for data-contract serialization; each member is sent under its own name.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public enum HostType
    {
        [EnumMember]
        physical,
        [EnumMember]
        guest,
        [EnumMember]
        unknown
    }
}
