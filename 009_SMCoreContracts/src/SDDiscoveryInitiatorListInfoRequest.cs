namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryInitiatorListInfo", IsWrapped=true)]
    public class SDDiscoveryInitiatorListInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string InitiatorName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool GetInitiatorsFromClusterNodes;
        
        public SDDiscoveryInitiatorListInfoRequest() {
        }
        
        public SDDiscoveryInitiatorListInfoRequest(string InitiatorName, bool GetInitiatorsFromClusterNodes) {
            this.InitiatorName = InitiatorName;
            this.GetInitiatorsFromClusterNodes = GetInitiatorsFromClusterNodes;
        }
    }
}
