/*
 * Lists what a configuration applies to, from None (0) through Cluster (5), as a data contract in
 * the empty namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmConfigurationType
    {
        /// <summary>
        /// Each EnumMember Value repeats its member name, so renaming a member leaves its wire
        /// string unchanged.
        /// </summary>
        [EnumMemberAttribute(Value = "None")]
        None,
        [EnumMemberAttribute(Value = "ProtectionGroup")]
        ProtectionGroup,
        [EnumMemberAttribute(Value = "VSC")]
        VSC,
        [EnumMemberAttribute(Value = "Clone")]
        Clone,
        [EnumMemberAttribute(Value = "Host")]
        Host,
        [EnumMemberAttribute(Value = "Cluster")]
        Cluster,
    }
}
