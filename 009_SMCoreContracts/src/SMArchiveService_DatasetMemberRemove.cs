using System.Xml.Serialization;
using System.ServiceModel;



/*
 *     Operation Contract(s): SDDatasetMemberRemove
 */

namespace SMCoreContracts
{    
    [MessageContract(WrapperName = "SDDatasetMemberRemove", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetMemberRemoveRequest
    {
        
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [MessageBodyMember(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] DatasetAccessPoints;
        
        [MessageBodyMember(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public FileSystemType? FileSystemType;
        
        [MessageBodyMember(Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string VolumeManagerType;
        
        public SDDatasetMemberRemoveRequest()
        {
        }
        
        public SDDatasetMemberRemoveRequest(string DatasetName, SDStorageResource[] DatasetAccessPoints, SMCoreContracts.FileSystemType? FileSystemType, string VolumeManagerType)
        {
            this.DatasetName = DatasetName;
            this.DatasetAccessPoints = DatasetAccessPoints;
            this.FileSystemType = FileSystemType;
            this.VolumeManagerType = VolumeManagerType;
        }
    }
    
    [MessageContract(WrapperName = "SDDatasetMemberRemoveResponse", IsWrapped = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDDatasetMemberRemoveResponse
    {
        [MessageBodyMember(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetMemberRemoveResponse()
        {
        }
        
        public SDDatasetMemberRemoveResponse(SDMessage Message)
        {
            this.Message = Message;
        }
    }
}
