namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryBaseDeviceListInfoResponse", IsWrapped=true)]
    public class SDDiscoveryBaseDeviceListInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDBaseDevice[] BaseDevices;
        
        public SDDiscoveryBaseDeviceListInfoResponse() {
        }
        
        public SDDiscoveryBaseDeviceListInfoResponse(SDMessage Message, SDBaseDevice[] BaseDevices) {
            this.Message = Message;
            this.BaseDevices = BaseDevices;
        }
    }
}
