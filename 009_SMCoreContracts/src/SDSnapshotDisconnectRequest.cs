#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotDisconnect", IsWrapped=true)]
    public class SDSnapshotDisconnectRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDStorageResource StorageResource;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public bool ForceDisconnect;
        
        public SDSnapshotDisconnectRequest()
        {
        }
        
        public SDSnapshotDisconnectRequest(SDStorageResource StorageResource, bool ForceDisconnect)
        {
            this.StorageResource = StorageResource;
            this.ForceDisconnect = ForceDisconnect;
        }
    }
}
