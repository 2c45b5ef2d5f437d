#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotJobResult", IsWrapped=true)]
    public class SDSnapshotJobResultRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;
        
        public SDSnapshotJobResultRequest()
        {
        }
        
        public SDSnapshotJobResultRequest(string JobId)
        {
            this.JobId = JobId;
        }
    }
}
