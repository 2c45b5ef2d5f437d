/*
 * Gives a host's reachability and plugin state, numbered 0 to 6; eHostStatusUnknown is 0, so a
 * status never assigned reads as unknown.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmHostStatus
    {
        [EnumMemberAttribute()]
        eHostStatusUnknown,
        [EnumMemberAttribute()]
        eHostDown,
        [EnumMemberAttribute()]
        eHostUp,
        [EnumMemberAttribute()]
        eHostInstallingPlugin,
        [EnumMemberAttribute()]
        eHostPluginUpgradeNeeded,
        [EnumMemberAttribute()]
        eHostPluginIncompatible,
        [EnumMemberAttribute()]
        eHostUnInstallingPlugin
    }
}
