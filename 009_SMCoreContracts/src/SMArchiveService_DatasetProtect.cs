using System.Xml.Serialization;
using System.ServiceModel;



/*
 *      Operation Contract(s): SDDatasetProtect
 */

namespace SMCoreContracts
{    
    [MessageContract(WrapperName = "SDDatasetProtect", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetProtectRequest
    {
        
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [MessageBodyMember(Order=1)]
        public bool Protect;
        
        public SDDatasetProtectRequest()
        {
        }
        
        public SDDatasetProtectRequest(string DatasetName, bool Protect)
        {
            this.DatasetName = DatasetName;
            this.Protect = Protect;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetProtectResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetProtectResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetProtectResponse()
        {
        }
        
        public SDDatasetProtectResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
}
