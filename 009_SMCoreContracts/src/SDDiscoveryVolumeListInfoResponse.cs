namespace SMCoreContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDiscoveryVolumeListInfoResponse", IsWrapped=true)]
    public class SDDiscoveryVolumeListInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDHostVolume[] hostVolumes;
        
        public SDDiscoveryVolumeListInfoResponse() {
        }
        
        public SDDiscoveryVolumeListInfoResponse(SDMessage Message, SDHostVolume[] hostVolumes) {
            this.Message = Message;
            this.hostVolumes = hostVolumes;
        }
    }
}
