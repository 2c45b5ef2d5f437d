#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotRename", IsWrapped=true)]
    public class SDSnapshotRenameRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SnapshotLocator OldSnapshot;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string NewSnapshotName;
        
        public SDSnapshotRenameRequest()
        {
        }
        
        public SDSnapshotRenameRequest(SnapshotLocator OldSnapshot, string NewSnapshotName)
        {
            this.OldSnapshot = OldSnapshot;
            this.NewSnapshotName = NewSnapshotName;
        }
    }
}
