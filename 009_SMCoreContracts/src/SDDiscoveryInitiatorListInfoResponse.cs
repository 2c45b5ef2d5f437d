namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryInitiatorListInfoResponse", IsWrapped=true)]
    public class SDDiscoveryInitiatorListInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public HostInitiatorPorts[] initiators;
        
        public SDDiscoveryInitiatorListInfoResponse() {
        }
        
        public SDDiscoveryInitiatorListInfoResponse(SDMessage Message, HostInitiatorPorts[] initiators) {
            this.Message = Message;
            this.initiators = initiators;
        }
    }
}
