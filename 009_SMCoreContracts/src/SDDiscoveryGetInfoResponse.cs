namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryGetInfoResponse", IsWrapped=true)]
    public class SDDiscoveryGetInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDHost Host;
        
        public SDDiscoveryGetInfoResponse() {
        }
        
        public SDDiscoveryGetInfoResponse(SDMessage Message, SDHost Host) {
            this.Message = Message;
            this.Host = Host;
        }
    }
}
