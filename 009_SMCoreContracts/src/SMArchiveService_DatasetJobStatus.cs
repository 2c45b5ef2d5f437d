using System.Xml.Serialization;
using System.ServiceModel;



/*
 *            Operation Contract(s): SDDatasetJobStatus
 */

namespace SMCoreContracts
{
    [MessageContract(WrapperName = "SDDatasetJobStatus", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetJobStatusRequest
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;
        
        public SDDatasetJobStatusRequest()
        {
        }
        
        public SDDatasetJobStatusRequest(string JobId)
        {
            this.JobId = JobId;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetJobStatusResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetJobStatusResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public JobStatus? Status;
        
        public SDDatasetJobStatusResponse()
        {
        }
        
        public SDDatasetJobStatusResponse(SDMessage Message, JobStatus? Status)
        {
            this.Message = Message;
            this.Status = Status;
        }
    }
}
