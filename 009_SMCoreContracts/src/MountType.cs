/*
 * Lists mount kinds for data-contract serialization, each pinned by an explicit Value to its own
 * name in the empty namespace.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable()]
    [DataContract(Namespace = "")]
    public enum MountType
    {
        [EnumMember(Value = "SAN")]
        SAN,
        [EnumMember(Value = "NFS")]
        NFS,
        [EnumMember(Value = "CIFS")]
        CIFS,
        [EnumMember(Value = "LUN")]
        LUN,
        [EnumMember(Value = "HOSTINFO")]
        HOSTINFO
    }
}
