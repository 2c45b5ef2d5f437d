namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryFileSystemListInfoResponse", IsWrapped=true)]
    public class SDDiscoveryFileSystemListInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDFileSystem[] FileSystems;
        
        public SDDiscoveryFileSystemListInfoResponse() {
        }
        
        public SDDiscoveryFileSystemListInfoResponse(SDMessage Message, SDFileSystem[] FileSystems) {
            this.Message = Message;
            this.FileSystems = FileSystems;
        }
    }
}
