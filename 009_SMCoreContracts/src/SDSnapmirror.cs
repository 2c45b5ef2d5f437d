namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDSnapmirrorBreak", IsWrapped=true)]
    public partial class SDSnapmirrorBreakRequest
    {
        [MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationship[] SnapmirrorRelationships;
        
        [MessageBodyMemberAttribute(Order=1)]
        public bool bAbortOnError;
        
        [MessageBodyMemberAttribute(Order=2)]
        public uint iConcurrencyLevel;
        
        public SDSnapmirrorBreakRequest()
        {
        }
        
        public SDSnapmirrorBreakRequest(SnapMirrorRelationship[] SnapmirrorRelationships, bool bAbortOnError, uint iConcurrencyLevel)
        {
            this.SnapmirrorRelationships = SnapmirrorRelationships;
            this.bAbortOnError = bAbortOnError;
            this.iConcurrencyLevel = iConcurrencyLevel;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDSnapmirrorBreakResponse", IsWrapped=true)]
    public partial class SDSnapmirrorBreakResponse
    {
        [MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationshipStatus[] SnapmirrorRelationshipStatus;
        
        public SDSnapmirrorBreakResponse()
        {
        }
        
        public SDSnapmirrorBreakResponse(SDMessage Message, SnapMirrorRelationshipStatus[] SnapmirrorRelationshipStatus)
        {
            this.Message = Message;
            this.SnapmirrorRelationshipStatus = SnapmirrorRelationshipStatus;
        }
    }
    
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DataContractAttribute(Namespace="")]
    public partial class SDSnapmirrorGetStatusRequest : SmRequestBase
    {
        [DataMemberAttribute(Order=0)]
        [MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public StorageVolume[] StorageVolumes;
        
        public SDSnapmirrorGetStatusRequest()
        {
        }
        
        public SDSnapmirrorGetStatusRequest(SmRequestBase smRequestBase) : 
                base(smRequestBase)
        {
        }
        
        public SDSnapmirrorGetStatusRequest(StorageVolume[] StorageVolumes)
        {
            this.StorageVolumes = StorageVolumes;
        }
    }
    
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [DataContractAttribute(Namespace="")]
    public partial class SDSnapmirrorGetStatusResponse : SmResponseBase
    {
        [DataMemberAttribute(Order=0)]
        [MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [DataMemberAttribute(Order=0)]
        [MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public StorageSystemVolumeSnapMirrorStatus[] StorageVolumeSnapMirrorStatus;
        
        public SDSnapmirrorGetStatusResponse()
        {
        }
        
        public SDSnapmirrorGetStatusResponse(SDMessage Message, StorageSystemVolumeSnapMirrorStatus[] StorageVolumeSnapMirrorStatus)
        {
            this.Message = Message;
            this.StorageVolumeSnapMirrorStatus = StorageVolumeSnapMirrorStatus;
        }
    }
}
