using System.Xml.Serialization;
using System.ServiceModel;



/*
 *     Operation Contract(s): SDDatasetBackupMetadataSet
 */

namespace SMCoreContracts
{
    [MessageContract(WrapperName = "SDDatasetBackupMetadataSet", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetBackupMetadataSetRequest
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? BackupVersion;
        
        [MessageBodyMember(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? BackupId;
        
        [MessageBodyMember(Order=3)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public Metadata[] BackupMetadata;
        
        public SDDatasetBackupMetadataSetRequest()
        {
        }
        
        public SDDatasetBackupMetadataSetRequest(string DatasetName, int? BackupVersion, int? BackupId, Metadata[] BackupMetadata)
        {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.BackupId = BackupId;
            this.BackupMetadata = BackupMetadata;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetBackupMetadataSetResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetBackupMetadataSetResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetBackupMetadataSetResponse()
        {
        }
        
        public SDDatasetBackupMetadataSetResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
}
