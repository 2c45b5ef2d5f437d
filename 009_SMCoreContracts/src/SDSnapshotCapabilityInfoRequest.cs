#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotCapabilityInfo", IsWrapped=true)]
    public class SDSnapshotCapabilityInfoRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StorageSystemName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDStorageResource StorageResource;
        
        public SDSnapshotCapabilityInfoRequest()
        {
        }
        
        public SDSnapshotCapabilityInfoRequest(string StorageSystemName, SDStorageResource StorageResource)
        {
            this.StorageSystemName = StorageSystemName;
            this.StorageResource = StorageResource;
        }
    }
}
