namespace SMCoreContracts
{
    using System.Diagnostics;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDDeleteStorageVolume", IsWrapped=true)]
    public partial class DeleteStorageVolumeRequest
    {
        [MessageBodyMemberAttribute(Order=0)]
        public string StorageSystemName;
        
        [MessageBodyMemberAttribute(Order=2)]
        public bool ForceDelete;

        [MessageBodyMemberAttribute(Order=1)]
        public string VolumeName;
        
        public DeleteStorageVolumeRequest()
        {
        }
        
        public DeleteStorageVolumeRequest(string StorageSystemName, string VolumeName, bool ForceDelete)
        {
            this.StorageSystemName = StorageSystemName;
            this.VolumeName = VolumeName;
            this.ForceDelete = ForceDelete;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDDeleteStorageVolumeResponse", IsWrapped=true)]
    public partial class DeleteStorageVolumeResponse
    {
        [MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public DeleteStorageVolumeResponse()
        {
        }
        
        public DeleteStorageVolumeResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDRenameStorageVolume", IsWrapped=true)]
    public partial class RenameStorageVolumeRequest
    {
        [MessageBodyMemberAttribute(Order=0)]
        public string StorageSystemName;
        
        [MessageBodyMemberAttribute(Order=1)]
        public string NewVolumeName;

        [MessageBodyMemberAttribute(Order=2)]
        public string OldVolumeName;
        
        public RenameStorageVolumeRequest()
        {
        }
        
        public RenameStorageVolumeRequest(string StorageSystemName, string NewVolumeName, string OldVolumeName)
        {
            this.StorageSystemName = StorageSystemName;
            this.NewVolumeName = NewVolumeName;
            this.OldVolumeName = OldVolumeName;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDRenameStorageVolumeResponse", IsWrapped=true)]
    public partial class RenameStorageVolumeResponse
    {
        [MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public RenameStorageVolumeResponse()
        {
        }
        
        public RenameStorageVolumeResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
}
