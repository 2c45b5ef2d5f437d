using System.Xml.Serialization;
using System.ServiceModel;



/*
 *          Operation Contract(s): SDDatasetTransferNow
 */

namespace SMCoreContracts
{    
    [MessageContract(WrapperName = "SDDatasetTransferNow", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetTransferNowRequest
    {
        
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [MessageBodyMember(Order=1)]
        public RetentionType RetentionType;
        
        public SDDatasetTransferNowRequest()
        {
        }
        
        public SDDatasetTransferNowRequest(string DatasetName, RetentionType RetentionType)
        {
            this.DatasetName = DatasetName;
            this.RetentionType = RetentionType;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetTransferNowResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetTransferNowResponse
    {
        
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;
        
        public SDDatasetTransferNowResponse()
        {
        }
        
        public SDDatasetTransferNowResponse(SDMessage Message, string JobId)
        {
            this.Message = Message;
            this.JobId = JobId;
        }
    }
}
