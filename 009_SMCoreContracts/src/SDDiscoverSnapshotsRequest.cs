using System;

namespace SMCoreContracts {
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDDiscoverSnapshotsRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SnapshotLocator[] Snapshots;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool? IsGetAllSnapshots;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool? IsGetSecondarySnapshots;
        
        public SDDiscoverSnapshotsRequest() {
        }
        
        public SDDiscoverSnapshotsRequest(SnapshotLocator[] Snapshots, bool? IsGetAllSnapshots, bool? IsGetSecondarySnapshots) {
            this.Snapshots = Snapshots;
            this.IsGetAllSnapshots = IsGetAllSnapshots;
            this.IsGetSecondarySnapshots = IsGetSecondarySnapshots;
        }
    }
}
