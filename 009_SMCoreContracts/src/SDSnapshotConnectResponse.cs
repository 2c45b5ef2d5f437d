#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotConnectResponse", IsWrapped=true)]
    public class SDSnapshotConnectResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SnapshotLocator ConnectedFromSnapshot;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public ConnectedResource[] ConnectedResources;
        
        public SDSnapshotConnectResponse()
        {
        }
        
        public SDSnapshotConnectResponse(SDMessage Message, SnapshotLocator ConnectedFromSnapshot, ConnectedResource[] ConnectedResources)
        {
            this.Message = Message;
            this.ConnectedFromSnapshot = ConnectedFromSnapshot;
            this.ConnectedResources = ConnectedResources;
        }
    }
}
