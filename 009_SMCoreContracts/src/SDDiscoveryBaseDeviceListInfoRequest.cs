namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryBaseDeviceListInfo", IsWrapped=true)]
    public class SDDiscoveryBaseDeviceListInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string InitiatorName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public string[] BaseDeviceNames;
        
        public SDDiscoveryBaseDeviceListInfoRequest() {
        }
        
        public SDDiscoveryBaseDeviceListInfoRequest(string InitiatorName, string[] BaseDeviceNames) {
            this.InitiatorName = InitiatorName;
            this.BaseDeviceNames = BaseDeviceNames;
        }
    }
}
