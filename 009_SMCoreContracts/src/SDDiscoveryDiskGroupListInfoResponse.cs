namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryDiskGroupListInfoResponse", IsWrapped=true)]
    public class SDDiscoveryDiskGroupListInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDDiskGroup[] DiskGroups;
        
        public SDDiscoveryDiskGroupListInfoResponse() {
        }
        
        public SDDiscoveryDiskGroupListInfoResponse(SDMessage Message, SDDiskGroup[] DiskGroups) {
            this.Message = Message;
            this.DiskGroups = DiskGroups;
        }
    }
}
