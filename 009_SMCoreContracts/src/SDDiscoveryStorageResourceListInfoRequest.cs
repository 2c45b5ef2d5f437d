using System;

namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryStorageResourceListInfo", IsWrapped=true)]
    public class SDDiscoveryStorageResourceListInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] StorageResources;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ResourceType> ResourceType;
        
        public SDDiscoveryStorageResourceListInfoRequest() {
        }
        
        public SDDiscoveryStorageResourceListInfoRequest(SDStorageResource[] StorageResources, System.Nullable<ResourceType> ResourceType) {
            this.StorageResources = StorageResources;
            this.ResourceType = ResourceType;
        }
    }
}
