namespace SMCoreContracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Xml;
    using System.Xml.Serialization;

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    public enum shelfStateEnum
    {
        OK,
        MISSING,
        UNINIT,
        INITFAIL,
        ZOMBIE,
        INITIALIZING
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    public enum shelfModuleStateEnum
    {
        SESMODULESTATEOK,
        SESMODULESTATEFAIL
    }

    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    public enum simuOption
    {
        gen,

        load
    }
}
