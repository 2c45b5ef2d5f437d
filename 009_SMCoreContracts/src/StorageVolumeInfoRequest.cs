namespace SMCoreContracts
{
    using System.Diagnostics;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDGetVolumeList", IsWrapped=true)]
    public partial class GetVolumeListRequest
    {
        [MessageBodyMemberAttribute(Order=0)]
        public string StorageSystemName;
        
        [MessageBodyMemberAttribute(Order=1)]
        public bool OnlineOnly;
        
        public GetVolumeListRequest()
        {
        }
        
        public GetVolumeListRequest(string StorageSystemName, bool OnlineOnly)
        {
            this.StorageSystemName = StorageSystemName;
            this.OnlineOnly = OnlineOnly;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDGetVolumeListInfoResponse", IsWrapped=true)]
    public partial class GetVolumeListResponse
    {
        [MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public StorageVolumeInfo1[] VolumeInfoList;
        
        public GetVolumeListResponse()
        {
        }
        
        public GetVolumeListResponse(SDMessage Message, StorageVolumeInfo1[] VolumeInfoList)
        {
            this.Message = Message;
            this.VolumeInfoList = VolumeInfoList;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDGetAggregateList", IsWrapped=true)]
    public partial class GetAggregateListRequest
    {
        [MessageBodyMemberAttribute(Order=0)]
        public string StorageSystemName;
        
        public GetAggregateListRequest()
        {
        }
        
        public GetAggregateListRequest(string StorageSystemName)
        {
            this.StorageSystemName = StorageSystemName;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDGeAggregateListInfoResponse", IsWrapped=true)]
    public partial class GetAggregateListResponse
    {
        [MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("StorageSystemAggregateInfo", IsNullable=false)]
        public AggregateInfo[] AggregateInfoList;
        
        public GetAggregateListResponse()
        {
        }
        
        public GetAggregateListResponse(SDMessage Message, AggregateInfo[] AggregateInfoList)
        {
            this.Message = Message;
            this.AggregateInfoList = AggregateInfoList;
        }
    }
}
