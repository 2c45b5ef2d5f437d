namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryFileSystemListInfo", IsWrapped=true)]
    public class SDDiscoveryFileSystemListInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public string[] FileSystemNames;
        
        public SDDiscoveryFileSystemListInfoRequest() {
        }
        
        public SDDiscoveryFileSystemListInfoRequest(string[] FileSystemNames) {
            this.FileSystemNames = FileSystemNames;
        }
    }
}
