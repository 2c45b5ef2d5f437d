namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryInitiatorTargetListInfo", IsWrapped=true)]
    public class SDDiscoveryInitiatorTargetListInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string InitiatorName;
        
        public SDDiscoveryInitiatorTargetListInfoRequest() {
        }
        
        public SDDiscoveryInitiatorTargetListInfoRequest(string InitiatorName) {
            this.InitiatorName = InitiatorName;
        }
    }
}
