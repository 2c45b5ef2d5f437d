#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotDeleteResponse", IsWrapped=true)]
    public class SDSnapshotDeleteResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public bool QueuedForDeletion;
        
        public SDSnapshotDeleteResponse()
        {
        }
        
        public SDSnapshotDeleteResponse(SDMessage Message, bool QueuedForDeletion)
        {
            this.Message = Message;
            this.QueuedForDeletion = QueuedForDeletion;
        }
    }
}
