#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDSnapshotsDeleteResponse : SmResponseBase
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SnapshotDeleteResult[] deleteResults;
        
        public SDSnapshotsDeleteResponse()
        {
        }
        
        public SDSnapshotsDeleteResponse(SnapshotDeleteResult[] deleteResults)
        {
            this.deleteResults = deleteResults;
        }
    }
}
