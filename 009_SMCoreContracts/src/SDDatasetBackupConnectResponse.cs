using System.Xml.Serialization;
using System.ServiceModel;



/*
 *    Operation Contract(s): SDDatasetBackupConnect
 */

namespace SMCoreContracts
{
    [MessageContract(WrapperName = "SDDatasetBackupConnectResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetBackupConnectResponse
    {
        
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public StorageResourceMapping[] ConnectedStorageResources;
        
        public SDDatasetBackupConnectResponse()
        {
        }
        
        public SDDatasetBackupConnectResponse(SDMessage Message, StorageResourceMapping[] ConnectedStorageResources)
        {
            this.Message = Message;
            this.ConnectedStorageResources = ConnectedStorageResources;
        }
    }
}
