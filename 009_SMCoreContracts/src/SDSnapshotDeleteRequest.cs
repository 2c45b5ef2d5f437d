#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotDelete", IsWrapped=true)]
    public class SDSnapshotDeleteRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SnapshotDeleteParam SnapshotDeleteParams;
        
        public SDSnapshotDeleteRequest()
        {
        }
        
        public SDSnapshotDeleteRequest(SnapshotDeleteParam SnapshotDeleteParams)
        {
            this.SnapshotDeleteParams = SnapshotDeleteParams;
        }
    }
}
