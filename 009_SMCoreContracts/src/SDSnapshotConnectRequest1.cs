#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDSnapshotConnectRequest1 : SmRequestBase
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SnapshotConnectParams1 SnapshotConnectParams;
        
        public SDSnapshotConnectRequest1()
        {
        }
        
        public SDSnapshotConnectRequest1(SmRequestBase smRequestBase = null) : 
                base(smRequestBase)
        {
        }
        
        public SDSnapshotConnectRequest1(SnapshotConnectParams1 SnapshotConnectParams)
        {
            this.SnapshotConnectParams = SnapshotConnectParams;
        }
    }
}
