using System.Xml.Serialization;
using System.ServiceModel;



/*
 *  Operation Contract(s): SDDatasetProtectionPolicySet
 */

namespace SMCoreContracts
{
    [MessageContract(WrapperName = "SDDatasetProtectionPolicySet", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetProtectionPolicySetRequest
    {
        
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PolicyName;
        
        public SDDatasetProtectionPolicySetRequest()
        {
        }
        
        public SDDatasetProtectionPolicySetRequest(string DatasetName, string PolicyName)
        {
            this.DatasetName = DatasetName;
            this.PolicyName = PolicyName;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetProtectionPolicySetResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetProtectionPolicySetResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetProtectionPolicySetResponse()
        {
        }
        
        public SDDatasetProtectionPolicySetResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
}
