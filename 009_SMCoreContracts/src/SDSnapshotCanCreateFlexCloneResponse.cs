#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotCanCreateFlexCloneResponse", IsWrapped=true)]
    public class SDSnapshotCanCreateFlexCloneResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public FlexCloneStatus[] FlexCloneStatus;
        
        public SDSnapshotCanCreateFlexCloneResponse()
        {
        }
        
        public SDSnapshotCanCreateFlexCloneResponse(SDMessage Message, FlexCloneStatus[] FlexCloneStatus)
        {
            this.Message = Message;
            this.FlexCloneStatus = FlexCloneStatus;
        }
    }
}
