namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryVolumeListInfo", IsWrapped=true)]
    public class SDDiscoveryVolumeListInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public string[] StorageResources;
        
        public SDDiscoveryVolumeListInfoRequest() {
        }
        
        public SDDiscoveryVolumeListInfoRequest(string[] StorageResources) {
            this.StorageResources = StorageResources;
        }
    }
}
