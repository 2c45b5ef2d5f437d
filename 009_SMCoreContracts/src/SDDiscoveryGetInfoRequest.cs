namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryGetInfo", IsWrapped=true)]
    public class SDDiscoveryGetInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        public bool Verbose;
        
        public SDDiscoveryGetInfoRequest() {
        }
        
        public SDDiscoveryGetInfoRequest(bool Verbose) {
            this.Verbose = Verbose;
        }
    }
}
