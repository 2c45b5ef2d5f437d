using System;

namespace SMCoreContracts
{
    [Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    public enum InitiatorType
    {
        iscsi,
        fcp
    }
}
