using System;

namespace SMCoreContracts {
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDDiscoverySnapshotListInfoRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDStorageResource StorageResource;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SnapshotLocator Snapshot;
        
        public SDDiscoverySnapshotListInfoRequest() {
        }
        
        public SDDiscoverySnapshotListInfoRequest(SDStorageResource StorageResource, SnapshotLocator Snapshot) {
            this.StorageResource = StorageResource;
            this.Snapshot = Snapshot;
        }
    }
}
