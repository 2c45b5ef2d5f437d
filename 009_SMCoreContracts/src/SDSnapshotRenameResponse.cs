#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotRenameResponse", IsWrapped=true)]
    public class SDSnapshotRenameResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDSnapshotRenameResponse()
        {
        }
        
        public SDSnapshotRenameResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
}
