using System.Xml.Serialization;
using System.ServiceModel;



/*
 *        Operation Contract(s): SDDatasetVSSBackupPrepare
 */

namespace SMCoreContracts
{
    [MessageContract(WrapperName = "SDDatasetVSSBackupPrepare", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetVSSBackupPrepareRequest
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [MessageBodyMember(Order=1)]
        public int BackupVersion;
        
        [MessageBodyMember(Order=2)]
        public string NodeNameOrId;
        
        [MessageBodyMember(Order=3)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] AccessPointList;
        
        public SDDatasetVSSBackupPrepareRequest()
        {
        }
        
        public SDDatasetVSSBackupPrepareRequest(string DatasetName, int BackupVersion, string NodeNameOrId, SDStorageResource[] AccessPointList)
        {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.NodeNameOrId = NodeNameOrId;
            this.AccessPointList = AccessPointList;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetVSSBackupPrepareResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetVSSBackupPrepareResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetVSSBackupPrepareResponse()
        {
        }
        
        public SDDatasetVSSBackupPrepareResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
}
