namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryDiskGroupListInfo", IsWrapped=true)]
    public class SDDiscoveryDiskGroupListInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Verbose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public string[] DiskGroupNames;
        
        public SDDiscoveryDiskGroupListInfoRequest() {
        }
        
        public SDDiscoveryDiskGroupListInfoRequest(bool Verbose, string[] DiskGroupNames) {
            this.Verbose = Verbose;
            this.DiskGroupNames = DiskGroupNames;
        }
    }
}
