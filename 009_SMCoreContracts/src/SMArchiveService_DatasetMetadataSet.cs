using System.Xml.Serialization;
using System.ServiceModel;



/*
 *         Operation Contract(s): SDDatasetMetadataSet
 */

namespace SMCoreContracts
{
    [MessageContract(WrapperName = "SDDatasetMetadataSet", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetMetadataSetRequest
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public Metadata[] DatasetMetadata;
        
        public SDDatasetMetadataSetRequest()
        {
        }
        
        public SDDatasetMetadataSetRequest(string DatasetName, Metadata[] DatasetMetadata)
        {
            this.DatasetName = DatasetName;
            this.DatasetMetadata = DatasetMetadata;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetMetadataSetResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetMetadataSetResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetMetadataSetResponse()
        {
        }
        
        public SDDatasetMetadataSetResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
}
