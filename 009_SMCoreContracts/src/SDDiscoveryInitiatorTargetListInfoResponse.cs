namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryInitiatorTargetListInfoResponse", IsWrapped=true)]
    public class SDDiscoveryInitiatorTargetListInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDTargetPort[] TargetPorts;
        
        public SDDiscoveryInitiatorTargetListInfoResponse() {
        }
        
        public SDDiscoveryInitiatorTargetListInfoResponse(SDMessage Message, SDTargetPort[] TargetPorts) {
            this.Message = Message;
            this.TargetPorts = TargetPorts;
        }
    }
}
