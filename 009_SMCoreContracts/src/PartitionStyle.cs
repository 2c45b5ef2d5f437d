using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable()]
    [DataContract(Namespace = "")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    public enum PartitionStyle
    {
        [EnumMember]
        MBR,
        [EnumMember]
        GPT,
        [EnumMember]
        RAW,
        [EnumMember]
        UNKNOWN
    }
}
