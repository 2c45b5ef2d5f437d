using System;

namespace SMCoreContracts {
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDDiscoverSnapshotsResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageSnapshot[] Snapshots;
        
        public SDDiscoverSnapshotsResponse() {
        }
        
        public SDDiscoverSnapshotsResponse(SDMessage Message, SDStorageSnapshot[] Snapshots) {
            this.Message = Message;
            this.Snapshots = Snapshots;
        }
    }
}
