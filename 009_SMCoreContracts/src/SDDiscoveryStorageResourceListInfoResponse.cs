namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryStorageResourceListInfoResponse", IsWrapped=true)]
    public class SDDiscoveryStorageResourceListInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResourceInfo[] StorageResourcesInfo;
        
        public SDDiscoveryStorageResourceListInfoResponse() {
        }
        
        public SDDiscoveryStorageResourceListInfoResponse(SDMessage Message, SDStorageResourceInfo[] StorageResourcesInfo) {
            this.Message = Message;
            this.StorageResourcesInfo = StorageResourcesInfo;
        }
    }
}
