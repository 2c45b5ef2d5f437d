#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotConnect", IsWrapped=true)]
    public class SDSnapshotConnectRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SnapshotConnectParams SnapshotConnectParams;
        
        public SDSnapshotConnectRequest()
        {
        }
        
        public SDSnapshotConnectRequest(SnapshotConnectParams SnapshotConnectParams)
        {
            this.SnapshotConnectParams = SnapshotConnectParams;
        }
    }
}
