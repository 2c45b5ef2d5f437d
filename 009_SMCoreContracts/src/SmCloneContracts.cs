/*
 * Enums for clone settings: which clone configuration applies, and whether a clone is primary or
 * secondary. Both are data contracts in the empty namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmCloneConfigurationType
    {
        /// <summary>
        /// Serialized as the string with a space, so the wire name differs from the member name.
        /// </summary>
        [EnumMemberAttribute(Value = "Clone Lifecycle")]
        CloneLifecycle,
        [EnumMemberAttribute(Value = "Clone")]
        Clone,
        [EnumMemberAttribute(Value = "None")]
        None,
    }

    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmCloneType
    {
        [EnumMemberAttribute()]
        Primary,
        [EnumMemberAttribute()]
        Secondary,
    }
}
