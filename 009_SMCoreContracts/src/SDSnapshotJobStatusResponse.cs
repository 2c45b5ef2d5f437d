#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotJobStatusResponse", IsWrapped=true)]
    public class SDSnapshotJobStatusResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SMCoreContracts.JobStatus> Status;
        
        public SDSnapshotJobStatusResponse()
        {
        }
        
        public SDSnapshotJobStatusResponse(SDMessage Message, System.Nullable<SMCoreContracts.JobStatus> Status)
        {
            this.Message = Message;
            this.Status = Status;
        }
    }
}
