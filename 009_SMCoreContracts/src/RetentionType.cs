using System;

namespace SMCoreContracts
{
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum RetentionType
    {
        hourly,
        daily,
        weekly,
        monthly,
        unlimited,
    }
}
