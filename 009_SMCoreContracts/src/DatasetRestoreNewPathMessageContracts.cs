using System.ServiceModel;

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName = "SDDatasetRestoreNewPath", IsWrapped = true)]
    public class SDDatasetRestoreNewPathRequest1
    {
        
        [MessageBodyMember(Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string DatasetName;
        
        [MessageBodyMember(Order = 1)]
        public int BackupVersion;
        
        [MessageBodyMember(Order = 2)]
        public int BackupId;
        
        [MessageBodyMember(Order = 3)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable = true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public RestoreNewPathParam1[] RestoreNewPathParams;
        
        public SDDatasetRestoreNewPathRequest1()
        {
        }
        
        public SDDatasetRestoreNewPathRequest1(string DatasetName, int BackupVersion, int BackupId, RestoreNewPathParam1[] RestoreNewPathParams)
        {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.BackupId = BackupId;
            this.RestoreNewPathParams = RestoreNewPathParams;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [MessageContract(WrapperName = "SDDatasetRestoreNewPathResponse", IsWrapped = true)]
    public class SDDatasetRestoreNewPathResponse1
    {
        
        [MessageBodyMember(Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public SDMessage Message;
        
        [MessageBodyMember(Order = 1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string JobId;
        
        public SDDatasetRestoreNewPathResponse1()
        {
        }
        
        public SDDatasetRestoreNewPathResponse1(SDMessage Message, string JobId)
        {
            this.Message = Message;
            this.JobId = JobId;
        }
    }
}
