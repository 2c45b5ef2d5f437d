#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotRestore", IsWrapped=true)]
    public class SDSnapshotRestoreRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapshotRestoreParam[] SnapshotRestoreParams;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public bool AbortOnError;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public bool Shared;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        public bool Reserved;
        
        public SDSnapshotRestoreRequest()
        {
        }
        
        public SDSnapshotRestoreRequest(SnapshotRestoreParam[] SnapshotRestoreParams, bool AbortOnError, bool Shared, bool Reserved)
        {
            this.SnapshotRestoreParams = SnapshotRestoreParams;
            this.AbortOnError = AbortOnError;
            this.Shared = Shared;
            this.Reserved = Reserved;
        }
    }
}
