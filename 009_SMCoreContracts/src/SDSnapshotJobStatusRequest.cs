#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotJobStatus", IsWrapped=true)]
    public class SDSnapshotJobStatusRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;
        
        public SDSnapshotJobStatusRequest()
        {
        }
        
        public SDSnapshotJobStatusRequest(string JobId)
        {
            this.JobId = JobId;
        }
    }
}
