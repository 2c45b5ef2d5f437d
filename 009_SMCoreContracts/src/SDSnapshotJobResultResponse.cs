#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotJobResultResponse", IsWrapped=true)]
    public class SDSnapshotJobResultResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public JobResult ResultData;
        
        public SDSnapshotJobResultResponse()
        {
        }
        
        public SDSnapshotJobResultResponse(SDMessage Message, JobResult ResultData)
        {
            this.Message = Message;
            this.ResultData = ResultData;
        }
    }
}
