namespace SMCoreContracts {
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="SDSnapmirrorRelease")]
    public class SDSnapmirrorReleaseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationship[] SnapMirrorRelationships;
        
        public SDSnapmirrorReleaseRequest() {
        }
        
        public SDSnapmirrorReleaseRequest(SnapMirrorRelationship[] SnapMirrorRelationships) {
            this.SnapMirrorRelationships = SnapMirrorRelationships;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="SDSnapmirrorReleaseResponse")]
    public class SDSnapmirrorReleaseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationshipStatus[] SnapMirrorRelationshipStatus;
        
        public SDSnapmirrorReleaseResponse() {
        }
        
        public SDSnapmirrorReleaseResponse(SDMessage Message, SnapMirrorRelationshipStatus[] SnapMirrorRelationshipStatus) {
            this.Message = Message;
            this.SnapMirrorRelationshipStatus = SnapMirrorRelationshipStatus;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="SDSnapmirrorResync")]
    public class SDSnapmirrorResyncRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationship[] SnapMirrorRelationships;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int nThrottle;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public uint iCallbackFrequency;
        
        public SDSnapmirrorResyncRequest() {
        }
        
        public SDSnapmirrorResyncRequest(SnapMirrorRelationship[] SnapMirrorRelationships, int nThrottle, uint iCallbackFrequency) {
            this.SnapMirrorRelationships = SnapMirrorRelationships;
            this.nThrottle = nThrottle;
            this.iCallbackFrequency = iCallbackFrequency;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="SDSnapmirrorResyncResponse")]
    public class SDSnapmirrorResyncResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationshipStatus[] SnapMirrorRelationshipStatus;
        
        public SDSnapmirrorResyncResponse() {
        }
        
        public SDSnapmirrorResyncResponse(SDMessage Message, SnapMirrorRelationshipStatus[] SnapMirrorRelationshipStatus) {
            this.Message = Message;
            this.SnapMirrorRelationshipStatus = SnapMirrorRelationshipStatus;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDSnapmirrorUpdateRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationship[] SnapMirrorRelationships;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int MaxTransferRate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DestinationSnapshotName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SourceSnapshotName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=4)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public SDStorageResource SDStorageResource;
        
        public SDSnapmirrorUpdateRequest() {
        }
        
        public SDSnapmirrorUpdateRequest(SnapMirrorRelationship[] SnapMirrorRelationships, int MaxTransferRate, string DestinationSnapshotName, string SourceSnapshotName, SDStorageResource SDStorageResource) {
            this.SnapMirrorRelationships = SnapMirrorRelationships;
            this.MaxTransferRate = MaxTransferRate;
            this.DestinationSnapshotName = DestinationSnapshotName;
            this.SourceSnapshotName = SourceSnapshotName;
            this.SDStorageResource = SDStorageResource;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDSnapmirrorUpdateResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationshipStatus[] SnapMirrorRelationshipStatus;
        
        public SDSnapmirrorUpdateResponse() {
        }
        
        public SDSnapmirrorUpdateResponse(SDMessage Message, SnapMirrorRelationshipStatus[] SnapMirrorRelationshipStatus) {
            this.Message = Message;
            this.SnapMirrorRelationshipStatus = SnapMirrorRelationshipStatus;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDRetentionPolicyRuleSetRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationship[] SnapMirrorRelationships;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=true)]
        public RetentionPolicyRule[] RetentionPolicyRules;
        
        public SDRetentionPolicyRuleSetRequest() {
        }
        
        public SDRetentionPolicyRuleSetRequest(SnapMirrorRelationship[] SnapMirrorRelationships, RetentionPolicyRule[] RetentionPolicyRules) {
            this.SnapMirrorRelationships = SnapMirrorRelationships;
            this.RetentionPolicyRules = RetentionPolicyRules;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDRetentionPolicyRuleSetResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SetRetentionPolicyRuleResult[] SetRetentionPolicyRuleResults;
        
        public SDRetentionPolicyRuleSetResponse() {
        }
        
        public SDRetentionPolicyRuleSetResponse(SDMessage Message, SetRetentionPolicyRuleResult[] SetRetentionPolicyRuleResults) {
            this.Message = Message;
            this.SetRetentionPolicyRuleResults = SetRetentionPolicyRuleResults;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDRetentionPolicyRuleRemoveRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationship[] SnapMirrorRelationships;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=true)]
        public RetentionPolicyRule[] RetentionPolicyRules;
        
        public SDRetentionPolicyRuleRemoveRequest() {
        }
        
        public SDRetentionPolicyRuleRemoveRequest(SnapMirrorRelationship[] SnapMirrorRelationships, RetentionPolicyRule[] RetentionPolicyRules) {
            this.SnapMirrorRelationships = SnapMirrorRelationships;
            this.RetentionPolicyRules = RetentionPolicyRules;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDRetentionPolicyRuleRemoveResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public RemoveRetentionPolicyRuleResult[] RemoveRetentionPolicyRuleResults;
        
        public SDRetentionPolicyRuleRemoveResponse() {
        }
        
        public SDRetentionPolicyRuleRemoveResponse(SDMessage Message, RemoveRetentionPolicyRuleResult[] RemoveRetentionPolicyRuleResults) {
            this.Message = Message;
            this.RemoveRetentionPolicyRuleResults = RemoveRetentionPolicyRuleResults;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDRetentionPolicyRuleGetRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationship[] SnapMirrorRelationships;
        
        public SDRetentionPolicyRuleGetRequest() {
        }
        
        public SDRetentionPolicyRuleGetRequest(SnapMirrorRelationship[] SnapMirrorRelationships) {
            this.SnapMirrorRelationships = SnapMirrorRelationships;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDRetentionPolicyRuleGetResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public RelationshipRetentionPolicyRuleInfo[] RelationshipRetentionPolicyRuleInfo;
        
        public SDRetentionPolicyRuleGetResponse() {
        }
        
        public SDRetentionPolicyRuleGetResponse(SDMessage Message, RelationshipRetentionPolicyRuleInfo[] RelationshipRetentionPolicyRuleInfo) {
            this.Message = Message;
            this.RelationshipRetentionPolicyRuleInfo = RelationshipRetentionPolicyRuleInfo;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDSnapshotCreateRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SnapshotCreateParams SnapshotCreateParams;
        
        public SDSnapshotCreateRequest() {
        }
        
        public SDSnapshotCreateRequest(SnapshotCreateParams SnapshotCreateParams) {
            this.SnapshotCreateParams = SnapshotCreateParams;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDSnapshotCreateResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapshotLocator[] SnapshotsCreated;
        
        public SDSnapshotCreateResponse() {
        }
        
        public SDSnapshotCreateResponse(SDMessage Message, SnapshotLocator[] SnapshotsCreated) {
            this.Message = Message;
            this.SnapshotsCreated = SnapshotsCreated;
        }
    }
}
