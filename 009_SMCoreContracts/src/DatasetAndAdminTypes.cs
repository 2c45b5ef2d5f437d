namespace SMCoreContracts {
    using System.Xml.Serialization;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System;
    
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class RestoreNewPathResult1 : JobResult {
        
        private StorageResourceMapping1[] connectedResourcesField;
        
        [XmlArrayItemAttribute()]
        [XmlArrayAttribute(Order=0)]
        public StorageResourceMapping1[] ConnectedResources {
            get {
                return this.connectedResourcesField;
            }
            set {
                this.connectedResourcesField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class RestoreNewPathResult : JobResult {
        
        private StorageResourceMapping[] connectedResourcesField;
        
        [XmlArrayItemAttribute(IsNullable=false)]
        [XmlArray(Order=0)]
        public StorageResourceMapping[] ConnectedResources {
            get {
                return this.connectedResourcesField;
            }
            set {
                this.connectedResourcesField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class StorageResourceMapping {
        
        private SDStorageResource originalStorageResourceField;
        
        private SDStorageResource newStorageResourceField;
        
        private bool sharedField;
        
        private bool sharedFieldSpecified;
        
        [XmlElementAttribute(IsNullable=true, Order=0)]
        public SDStorageResource OriginalStorageResource {
            get {
                return this.originalStorageResourceField;
            }
            set {
                this.originalStorageResourceField = value;
            }
        }
        
        [XmlElementAttribute(IsNullable=true, Order=1)]
        public SDStorageResource NewStorageResource {
            get {
                return this.newStorageResourceField;
            }
            set {
                this.newStorageResourceField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public bool Shared {
            get {
                return this.sharedField;
            }
            set {
                this.sharedField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool SharedSpecified {
            get {
                return this.sharedFieldSpecified;
            }
            set {
                this.sharedFieldSpecified = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class RestoreNewPathParam {
        
        private SnapshotLocator primarySnapshotField;
        
        private StorageResourceMapping[] storageResourceMappingsField;
        
        private RestoreNewPathParamNewStoragePath newStoragePathField;
        
        [XmlElementAttribute(IsNullable=true, Order=0)]
        public SnapshotLocator PrimarySnapshot {
            get {
                return this.primarySnapshotField;
            }
            set {
                this.primarySnapshotField = value;
            }
        }
        
        [XmlArrayItemAttribute(IsNullable=false)]
        [XmlArrayAttribute(Order=1)]
        public StorageResourceMapping[] StorageResourceMappings {
            get {
                return this.storageResourceMappingsField;
            }
            set {
                this.storageResourceMappingsField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public RestoreNewPathParamNewStoragePath NewStoragePath {
            get {
                return this.newStoragePathField;
            }
            set {
                this.newStoragePathField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true)]
    public class RestoreNewPathParamNewStoragePath {
        
        private string storageSystemNameField;
        
        private string storageVolumeNameField;
        
        [XmlElementAttribute(IsNullable=true, Order=0)]
        public string StorageSystemName {
            get {
                return this.storageSystemNameField;
            }
            set {
                this.storageSystemNameField = value;
            }
        }
        
        [XmlElementAttribute(IsNullable=true, Order=1)]
        public string StorageVolumeName {
            get {
                return this.storageVolumeNameField;
            }
            set {
                this.storageVolumeNameField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class AccessPointSpecification {
        
        private SDStorageResource accessPointField;
        
        private bool sharedField;
        
        private bool sharedFieldSpecified;
        
        [XmlElementAttribute(IsNullable=true, Order=0)]
        public SDStorageResource AccessPoint {
            get {
                return this.accessPointField;
            }
            set {
                this.accessPointField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public bool Shared {
            get {
                return this.sharedField;
            }
            set {
                this.sharedField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool SharedSpecified {
            get {
                return this.sharedFieldSpecified;
            }
            set {
                this.sharedFieldSpecified = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class DatasetMemberInfo {
        
        private SDStorageResource[] datasetAccessPointsField;
        
        [XmlArrayItemAttribute()]
        [XmlArrayAttribute(Order=0)]
        public SDStorageResource[] DatasetAccessPoints {
            get {
                return this.datasetAccessPointsField;
            }
            set {
                this.datasetAccessPointsField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class BackupVersionInfo {
        
        private int backupVersionField;
        
        private BackupIdInfo[] backupIdsField;
        
        private TransferStatus backupTransferStatusField;
        
        private bool backupTransferStatusFieldSpecified;
        
        private bool forPropagationField;
        
        private bool forPropagationFieldSpecified;
        
        private string backupDescriptionField;
        
        private RetentionType retentionTypeField;
        
        [XmlElementAttribute(Order=0)]
        public int BackupVersion {
            get {
                return this.backupVersionField;
            }
            set {
                this.backupVersionField = value;
            }
        }
        
        [XmlArrayItemAttribute(IsNullable=false)]
        [XmlArrayAttribute(Order=1)]
        public BackupIdInfo[] BackupIds {
            get {
                return this.backupIdsField;
            }
            set {
                this.backupIdsField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public TransferStatus BackupTransferStatus {
            get {
                return this.backupTransferStatusField;
            }
            set {
                this.backupTransferStatusField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool BackupTransferStatusSpecified {
            get {
                return this.backupTransferStatusFieldSpecified;
            }
            set {
                this.backupTransferStatusFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Order=3)]
        public bool ForPropagation {
            get {
                return this.forPropagationField;
            }
            set {
                this.forPropagationField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool ForPropagationSpecified {
            get {
                return this.forPropagationFieldSpecified;
            }
            set {
                this.forPropagationFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Order=4)]
        public string BackupDescription {
            get {
                return this.backupDescriptionField;
            }
            set {
                this.backupDescriptionField = value;
            }
        }
        
        [XmlElementAttribute(Order=5)]
        public RetentionType RetentionType {
            get {
                return this.retentionTypeField;
            }
            set {
                this.retentionTypeField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class BackupInfo {
        
        private int backupVersionField;
        
        private int backupIdField;
        
        private string nodeNameField;
        
        private int nodeIdField;
        
        private bool nodeIdFieldSpecified;
        
        private RetentionType retentionTypeField;
        
        [XmlElementAttribute(Order=0)]
        public int BackupVersion {
            get {
                return this.backupVersionField;
            }
            set {
                this.backupVersionField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public int BackupId {
            get {
                return this.backupIdField;
            }
            set {
                this.backupIdField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public string NodeName {
            get {
                return this.nodeNameField;
            }
            set {
                this.nodeNameField = value;
            }
        }
        
        [XmlElementAttribute(Order=3)]
        public int NodeId {
            get {
                return this.nodeIdField;
            }
            set {
                this.nodeIdField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool NodeIdSpecified {
            get {
                return this.nodeIdFieldSpecified;
            }
            set {
                this.nodeIdFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Order=4)]
        public RetentionType RetentionType {
            get {
                return this.retentionTypeField;
            }
            set {
                this.retentionTypeField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class RetentionInfo {
        
        private RetentionType retentionTypeField;
        
        private int countField;
        
        private int durationField;
        
        [XmlElementAttribute(Order=0)]
        public RetentionType RetentionType {
            get {
                return this.retentionTypeField;
            }
            set {
                this.retentionTypeField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public int Duration {
            get {
                return this.durationField;
            }
            set {
                this.durationField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class PolicyConnectionInfo {
        
        private string fromNodeNameField;
        
        private int fromNodeIdField;
        
        private string toNodeNameField;
        
        private int toNodeIdField;
        
        private ConnectionType connectionTypeField;
        
        [XmlElementAttribute(Order=0)]
        public string FromNodeName {
            get {
                return this.fromNodeNameField;
            }
            set {
                this.fromNodeNameField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public int FromNodeId {
            get {
                return this.fromNodeIdField;
            }
            set {
                this.fromNodeIdField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public string ToNodeName {
            get {
                return this.toNodeNameField;
            }
            set {
                this.toNodeNameField = value;
            }
        }
        
        [XmlElementAttribute(Order=3)]
        public int ToNodeId {
            get {
                return this.toNodeIdField;
            }
            set {
                this.toNodeIdField = value;
            }
        }
        
        [XmlElementAttribute(Order=4)]
        public ConnectionType ConnectionType {
            get {
                return this.connectionTypeField;
            }
            set {
                this.connectionTypeField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class DatasetPolicyInfo {
        
        private string policyNameField;
        
        private string descriptionField;
        
        private PolicyConnectionInfo[] policyConnectionsField;
        
        private PolicyNodeInfo[] policyNodesField;
        
        private bool isNDLRCompatibleField;
        
        private bool isNDLRCompatibleFieldSpecified;
        
        private bool isModifiableField;
        
        private bool isModifiableFieldSpecified;
        
        [XmlElementAttribute(Order=0)]
        public string PolicyName {
            get {
                return this.policyNameField;
            }
            set {
                this.policyNameField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [XmlArrayItemAttribute(IsNullable=false)]
        [XmlArrayAttribute(Order=2)]
        public PolicyConnectionInfo[] PolicyConnections {
            get {
                return this.policyConnectionsField;
            }
            set {
                this.policyConnectionsField = value;
            }
        }
        
        [XmlArrayItemAttribute(IsNullable=false)]
        [XmlArrayAttribute(Order=3)]
        public PolicyNodeInfo[] PolicyNodes {
            get {
                return this.policyNodesField;
            }
            set {
                this.policyNodesField = value;
            }
        }
        
        [XmlElementAttribute(Order=4)]
        public bool IsNDLRCompatible {
            get {
                return this.isNDLRCompatibleField;
            }
            set {
                this.isNDLRCompatibleField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool IsNDLRCompatibleSpecified {
            get {
                return this.isNDLRCompatibleFieldSpecified;
            }
            set {
                this.isNDLRCompatibleFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Order=5)]
        public bool IsModifiable {
            get {
                return this.isModifiableField;
            }
            set {
                this.isModifiableField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool IsModifiableSpecified {
            get {
                return this.isModifiableFieldSpecified;
            }
            set {
                this.isModifiableFieldSpecified = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class PolicyNodeInfo {
        
        private string nodeNameField;
        
        private int nodeIdField;
        
        [XmlElementAttribute(Order=0)]
        public string NodeName {
            get {
                return this.nodeNameField;
            }
            set {
                this.nodeNameField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public int NodeId {
            get {
                return this.nodeIdField;
            }
            set {
                this.nodeIdField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class DatasetInfo {
        
        private ConformanceStatus conformanceStatusField;
        
        private ProtectionStatus protectionStatusField;
        
        private bool protectionStatusFieldSpecified;
        
        private bool applicationDataField;
        
        private bool dpIgnoredField;
        
        private bool dpSuspendedField;
        
        private bool protectedField;
        
        private int memberCountField;
        
        private SDMessage messageField;
        
        [XmlElementAttribute(Order=0)]
        public ConformanceStatus ConformanceStatus {
            get {
                return this.conformanceStatusField;
            }
            set {
                this.conformanceStatusField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public ProtectionStatus ProtectionStatus {
            get {
                return this.protectionStatusField;
            }
            set {
                this.protectionStatusField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool ProtectionStatusSpecified {
            get {
                return this.protectionStatusFieldSpecified;
            }
            set {
                this.protectionStatusFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public bool ApplicationData {
            get {
                return this.applicationDataField;
            }
            set {
                this.applicationDataField = value;
            }
        }
        
        [XmlElementAttribute(Order=3)]
        public bool DpIgnored {
            get {
                return this.dpIgnoredField;
            }
            set {
                this.dpIgnoredField = value;
            }
        }
        
        [XmlElementAttribute(Order=4)]
        public bool DpSuspended {
            get {
                return this.dpSuspendedField;
            }
            set {
                this.dpSuspendedField = value;
            }
        }
        
        [XmlElementAttribute(Order=5)]
        public bool Protected {
            get {
                return this.protectedField;
            }
            set {
                this.protectedField = value;
            }
        }
        
        [XmlElementAttribute(Order=6)]
        public int MemberCount {
            get {
                return this.memberCountField;
            }
            set {
                this.memberCountField = value;
            }
        }
        
        [XmlElementAttribute(Order=7)]
        public SDMessage Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class BackupMetadata {
        
        private int backupIdField;
        
        private bool backupIdFieldSpecified;
        
        private Metadata[] metadataField;
        
        [XmlElementAttribute(Order=0)]
        public int BackupId {
            get {
                return this.backupIdField;
            }
            set {
                this.backupIdField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool BackupIdSpecified {
            get {
                return this.backupIdFieldSpecified;
            }
            set {
                this.backupIdFieldSpecified = value;
            }
        }
        
        [XmlArrayAttribute(Order=1)]
        public Metadata[] Metadata {
            get {
                return this.metadataField;
            }
            set {
                this.metadataField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class Metadata {
        
        private string fieldNameField;
        
        private string fieldValueField;
        
        [XmlElementAttribute(Order=0)]
        public string FieldName {
            get {
                return this.fieldNameField;
            }
            set {
                this.fieldNameField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string FieldValue {
            get {
                return this.fieldValueField;
            }
            set {
                this.fieldValueField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class BackupLocationInfo {
        
        private int backupIdField;
        
        private SnapshotLocator primarySnapshotLocatorField;
        
        private SnapshotLocator secondarySnapshotLocatorField;
        
        private PolicyNodeInfo secondaryNodeInfoField;
        
        [XmlElementAttribute(Order=0)]
        public int BackupId {
            get {
                return this.backupIdField;
            }
            set {
                this.backupIdField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public SnapshotLocator PrimarySnapshotLocator {
            get {
                return this.primarySnapshotLocatorField;
            }
            set {
                this.primarySnapshotLocatorField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public SnapshotLocator SecondarySnapshotLocator {
            get {
                return this.secondarySnapshotLocatorField;
            }
            set {
                this.secondarySnapshotLocatorField = value;
            }
        }
        
        [XmlElementAttribute(Order=3)]
        public PolicyNodeInfo SecondaryNodeInfo {
            get {
                return this.secondaryNodeInfoField;
            }
            set {
                this.secondaryNodeInfoField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class SplitJobResult {
        
        private string resourceNameField;
        
        private int percentCompleteField;
        
        private bool statusField;
        
        private SDMessage messageField;
        
        [XmlElementAttribute(Order=0)]
        public string ResourceName {
            get {
                return this.resourceNameField;
            }
            set {
                this.resourceNameField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public int PercentComplete {
            get {
                return this.percentCompleteField;
            }
            set {
                this.percentCompleteField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public bool Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [XmlElementAttribute(Order=3, IsNullable=true)]
        public SDMessage Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class WebServiceInfo {
        
        private string serviceNameField;
        
        private InterfaceInfo[] interfacesField;
        
        [XmlElementAttribute(Order=0)]
        public string ServiceName {
            get {
                return this.serviceNameField;
            }
            set {
                this.serviceNameField = value;
            }
        }
        
        [XmlArrayAttribute(Order=1)]
        public InterfaceInfo[] Interfaces {
            get {
                return this.interfacesField;
            }
            set {
                this.interfacesField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class StorageSystemIdentity {
        
        private string storageSystemNameField;
        
        private string iPAddressField;
        
        [XmlElementAttribute(IsNullable=true, Order=0)]
        public string StorageSystemName {
            get {
                return this.storageSystemNameField;
            }
            set {
                this.storageSystemNameField = value;
            }
        }
        
        [XmlElementAttribute(IsNullable=true, Order=1)]
        public string IPAddress {
            get {
                return this.iPAddressField;
            }
            set {
                this.iPAddressField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class StorageSystemCredential {
        
        private string systemNameField;
        
        private string ipAddressField;
        
        private string userNameField;
        
        private string passwordField;
        
        private bool encryptedField;
        
        private StorageSystemCredentialSystemType systemTypeField;
        
        [XmlElementAttribute(Order=0)]
        public string SystemName {
            get {
                return this.systemNameField;
            }
            set {
                this.systemNameField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string IpAddress {
            get {
                return this.ipAddressField;
            }
            set {
                this.ipAddressField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        [XmlElementAttribute(Order=3)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [XmlElementAttribute(Order=4)]
        public bool Encrypted {
            get {
                return this.encryptedField;
            }
            set {
                this.encryptedField = value;
            }
        }
        
        [XmlElementAttribute(Order=5)]
        public StorageSystemCredentialSystemType SystemType {
            get {
                return this.systemTypeField;
            }
            set {
                this.systemTypeField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class AutosupportMessage {
        
        private string eventSourceField;
        
        private string appVersionField;
        
        private string categoryField;
        
        private string eventDescField;
        
        private int eventIDField;
        
        private bool messageGeneratedField;
        
        private uint logLevelField;
        
        [XmlElementAttribute(Order=0)]
        public string EventSource {
            get {
                return this.eventSourceField;
            }
            set {
                this.eventSourceField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string AppVersion {
            get {
                return this.appVersionField;
            }
            set {
                this.appVersionField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public string Category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        [XmlElementAttribute(Order=3)]
        public string EventDesc {
            get {
                return this.eventDescField;
            }
            set {
                this.eventDescField = value;
            }
        }
        
        [XmlElementAttribute(Order=4)]
        public int EventID {
            get {
                return this.eventIDField;
            }
            set {
                this.eventIDField = value;
            }
        }
        
        [XmlElementAttribute(Order=5)]
        public bool MessageGenerated {
            get {
                return this.messageGeneratedField;
            }
            set {
                this.messageGeneratedField = value;
            }
        }
        
        [XmlElementAttribute(Order=6)]
        public uint LogLevel {
            get {
                return this.logLevelField;
            }
            set {
                this.logLevelField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class APIProxyResponse {
        
        private string errnoField;
        
        private string reasonField;
        
        private string responsesField;
        
        private string statusField;
        
        [XmlElementAttribute(Order=0, DataType="integer")]
        public string Errno {
            get {
                return this.errnoField;
            }
            set {
                this.errnoField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string Reason {
            get {
                return this.reasonField;
            }
            set {
                this.reasonField = value;
            }
        }
        
        [XmlElementAttribute(Order=2)]
        public string Responses {
            get {
                return this.responsesField;
            }
            set {
                this.responsesField = value;
            }
        }
        
        [XmlElementAttribute(Order=3)]
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class APIProxyRequest {
        
        private string nameField;
        
        private string argsField;
        
        [XmlElementAttribute(Order=0)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [XmlElementAttribute(Order=1)]
        public string Args {
            get {
                return this.argsField;
            }
            set {
                this.argsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="SDAdminGetWebServicesInfo", IsWrapped=true)]
    public class SDAdminGetWebServicesInfoRequest {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="SDAdminGetWebServicesInfoResponse", IsWrapped=true)]
    public class SDAdminGetWebServicesInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [XmlElementAttribute(IsNullable=true)]
        public VersionInfo SnapDriveVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [XmlArrayAttribute(IsNullable=true)]
        [XmlArrayItemAttribute("WebServicesInfo")]
        public WebServiceInfo[] WebServicesInfo;
        
        public SDAdminGetWebServicesInfoResponse() {
        }
        
        public SDAdminGetWebServicesInfoResponse(VersionInfo SnapDriveVersion, WebServiceInfo[] WebServicesInfo) {
            this.SnapDriveVersion = SnapDriveVersion;
            this.WebServicesInfo = WebServicesInfo;
        }
    }
}
