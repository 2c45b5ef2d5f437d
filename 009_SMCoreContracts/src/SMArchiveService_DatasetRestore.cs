using System.Xml.Serialization;
using System.ServiceModel;



/*
 *       Operation Contract(s): SDDatasetRestore
 */

namespace SMCoreContracts
{
    [MessageContract(WrapperName = "SDDatasetRestore", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetRestoreRequest
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [MessageBodyMember(Order=1)]
        public int BackupVersion;
        
        [MessageBodyMember(Order=2)]
        public int BackupId;
        
        [MessageBodyMember(Order=3)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SnapshotLocator[] PrimarySnapshots;
        
        [MessageBodyMember(Order=4)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public AccessPointSpecification[] AccessPoints;
        
        public SDDatasetRestoreRequest()
        {
        }
        
        public SDDatasetRestoreRequest(string DatasetName, int BackupVersion, int BackupId, SnapshotLocator[] PrimarySnapshots, AccessPointSpecification[] AccessPoints)
        {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.BackupId = BackupId;
            this.PrimarySnapshots = PrimarySnapshots;
            this.AccessPoints = AccessPoints;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetRestoreResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetRestoreResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;
        
        public SDDatasetRestoreResponse()
        {
        }
        
        public SDDatasetRestoreResponse(SDMessage Message, string JobId)
        {
            this.Message = Message;
            this.JobId = JobId;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetRestoreNewPath", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetRestoreNewPathRequest
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [MessageBodyMember(Order=1)]
        public int BackupVersion;
        
        [MessageBodyMember(Order=2)]
        public int BackupId;
        
        [MessageBodyMember(Order=3)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public RestoreNewPathParam[] RestoreNewPathParams;
        
        public SDDatasetRestoreNewPathRequest()
        {
        }
        
        public SDDatasetRestoreNewPathRequest(string DatasetName, int BackupVersion, int BackupId, RestoreNewPathParam[] RestoreNewPathParams)
        {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.BackupId = BackupId;
            this.RestoreNewPathParams = RestoreNewPathParams;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetRestoreNewPathResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetRestoreNewPathResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;
        
        public SDDatasetRestoreNewPathResponse()
        {
        }
        
        public SDDatasetRestoreNewPathResponse(SDMessage Message, string JobId)
        {
            this.Message = Message;
            this.JobId = JobId;
        }
    }
}
