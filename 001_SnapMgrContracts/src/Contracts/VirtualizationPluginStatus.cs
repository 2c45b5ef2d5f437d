/*
 * Three virtualization plugin states, serialized as data-contract enum members under the empty XML
 * namespace.
 */
using System.Runtime.Serialization;
using System;

namespace SnapMgrContracts.Contracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public enum VirtualizationPluginStatus
    {
        [EnumMember]
        NotApplicable,
        [EnumMember]
        Configured,
        [EnumMember]
        NotConfigured
    }
}
