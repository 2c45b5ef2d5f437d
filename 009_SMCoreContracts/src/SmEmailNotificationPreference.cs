/*
 * Sets when notification email is sent; Always is 0, so a preference that is never assigned reads
 * as Always.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmEmailNotificationPreference
    {
        [EnumMemberAttribute()]
        Always,
        [EnumMemberAttribute()]
        OnError,
        [EnumMemberAttribute()]
        OnErrorOrWarning,
        [EnumMemberAttribute()]
        Never
    }
}
