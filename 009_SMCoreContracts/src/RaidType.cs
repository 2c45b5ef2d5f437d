using System;

namespace SMCoreContracts
{
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum RaidType
    {
        raid_0,
        raid_1,
        raid_0_1,
        raid_1_0,
        raid_4,
        raid_Other
    }
}
