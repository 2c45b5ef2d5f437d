using System.Xml.Serialization;
using System.ServiceModel;



/*
 *        Operation Contract(s): SDDatasetJobResult
 */

namespace SMCoreContracts
{
    [MessageContract(WrapperName = "SDDatasetJobResult", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetJobResultRequest
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;
        
        public SDDatasetJobResultRequest()
        {
        }
        
        public SDDatasetJobResultRequest(string JobId)
        {
            this.JobId = JobId;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetJobResultResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetJobResultResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public JobResult ResultData;
        
        public SDDatasetJobResultResponse()
        {
        }
        
        public SDDatasetJobResultResponse(SDMessage Message, JobResult ResultData)
        {
            this.Message = Message;
            this.ResultData = ResultData;
        }
    }
}
