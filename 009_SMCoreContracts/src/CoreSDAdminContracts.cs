namespace SMCoreContracts
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    [ServiceContract]
    public interface SDAluaManagement
    {
        [OperationContract]
        RepairSdAluaPathsResponse RepairSdAluaPaths(RepairSdAluaPathsRequest request);

        [OperationContract]
        GetSdAluaPathsResponse GetSdAluaPaths(GetSdAluaPathsRequest request);

        [OperationContract]
        SetSdAluaPathsResponse SetSdAluaPaths(SetSdAluaPathsRequest request);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SDBaseDeviceProtocol
    {
        iscsi,

        fcp,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SDClusterGroupState
    {
        
        Online,
        
        Offline,

        Pending,
        
        Failed,

        Unknown,
    }
	
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SDClusterResourceAttributesState
    {
        
        Online,
        
        Offline,

        Pendng,
        
        Failed,

        Unknown,
    }   
}
