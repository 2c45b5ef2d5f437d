#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotDisconnectResponse", IsWrapped=true)]
    public class SDSnapshotDisconnectResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDSnapshotDisconnectResponse()
        {
        }
        
        public SDSnapshotDisconnectResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
}
