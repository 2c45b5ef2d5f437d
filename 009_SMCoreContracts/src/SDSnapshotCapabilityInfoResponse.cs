#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotCapabilityInfoResponse", IsWrapped=true)]
    public class SDSnapshotCapabilityInfoResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public StorageSnapshotCapability[] StorageSnapshotCapabilities;
        
        public SDSnapshotCapabilityInfoResponse()
        {
        }
        
        public SDSnapshotCapabilityInfoResponse(SDMessage Message, StorageSnapshotCapability[] StorageSnapshotCapabilities)
        {
            this.Message = Message;
            this.StorageSnapshotCapabilities = StorageSnapshotCapabilities;
        }
    }
}
