using System;

namespace SMCoreContracts
{
    [Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    public enum ProtectionStatus
    {
        @protected,
        uninitialized,
        protection_suspended,
        protection_failure,
        lag_warning,
        lag_error,
    }
}
