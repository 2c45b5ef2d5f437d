namespace SMCoreContracts {
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using System.Diagnostics;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetMemberAdd", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetMemberAddRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] DatasetAccessPoints;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<FileSystemType> FileSystemType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string VolumeManagerType;
        
        public SDDatasetMemberAddRequest() {
        }
        
        public SDDatasetMemberAddRequest(string DatasetName, SDStorageResource[] DatasetAccessPoints, System.Nullable<FileSystemType> FileSystemType, string VolumeManagerType) {
            this.DatasetName = DatasetName;
            this.DatasetAccessPoints = DatasetAccessPoints;
            this.FileSystemType = FileSystemType;
            this.VolumeManagerType = VolumeManagerType;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetMemberAddResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetMemberAddResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetMemberAddResponse() {
        }
        
        public SDDatasetMemberAddResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupAdd", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupAddRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int BackupVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SnapshotLocator[] SnapshotList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        public string NodeNameOrId;
        
        public SDDatasetBackupAddRequest() {
        }
        
        public SDDatasetBackupAddRequest(string DatasetName, int BackupVersion, SnapshotLocator[] SnapshotList, string NodeNameOrId) {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.SnapshotList = SnapshotList;
            this.NodeNameOrId = NodeNameOrId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupAddResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupAddResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetBackupAddResponse() {
        }
        
        public SDDatasetBackupAddResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupRetentionChange", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupRetentionChangeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int BackupVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public int BackupId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        public string NodeNameOrId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=4)]
        public RetentionType RetentionType;
        
        public SDDatasetBackupRetentionChangeRequest() {
        }
        
        public SDDatasetBackupRetentionChangeRequest(string DatasetName, int BackupVersion, int BackupId, string NodeNameOrId, RetentionType RetentionType) {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.BackupId = BackupId;
            this.NodeNameOrId = NodeNameOrId;
            this.RetentionType = RetentionType;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupRetentionChangeResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupRetentionChangeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetBackupRetentionChangeResponse() {
        }
        
        public SDDatasetBackupRetentionChangeResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupSnapshotCreate", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupSnapshotCreateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int BackupVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public string NodeNameOrId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SnapshotLocator[] SnapshotList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=4)]
        public bool StandAlone;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<FileSystemType> FileSystemType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string VolumeManagerType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=7)]
        public bool RequireConsistencyGroup;
        
        public SDDatasetBackupSnapshotCreateRequest() {
        }
        
        public SDDatasetBackupSnapshotCreateRequest(string DatasetName, int BackupVersion, string NodeNameOrId, SnapshotLocator[] SnapshotList, bool StandAlone, System.Nullable<FileSystemType> FileSystemType, string VolumeManagerType, bool RequireConsistencyGroup) {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.NodeNameOrId = NodeNameOrId;
            this.SnapshotList = SnapshotList;
            this.StandAlone = StandAlone;
            this.FileSystemType = FileSystemType;
            this.VolumeManagerType = VolumeManagerType;
            this.RequireConsistencyGroup = RequireConsistencyGroup;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupSnapshotCreateResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupSnapshotCreateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetBackupSnapshotCreateResponse() {
        }
        
        public SDDatasetBackupSnapshotCreateResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupDelete", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupDeleteRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int BackupVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public int BackupId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        public WhatToDelete WhatToDelete;
        
        public SDDatasetBackupDeleteRequest() {
        }
        
        public SDDatasetBackupDeleteRequest(string DatasetName, int BackupVersion, int BackupId, WhatToDelete WhatToDelete) {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.BackupId = BackupId;
            this.WhatToDelete = WhatToDelete;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupDeleteResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupDeleteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetBackupDeleteResponse() {
        }
        
        public SDDatasetBackupDeleteResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupEnd", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupEndRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int BackupVersion;
        
        public SDDatasetBackupEndRequest() {
        }
        
        public SDDatasetBackupEndRequest(string DatasetName, int BackupVersion) {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupEndResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupEndResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetBackupEndResponse() {
        }
        
        public SDDatasetBackupEndResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupStart", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupStartRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string BackupDescription;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public RetentionType RetentionType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        public bool ForPropagation;
        
        public SDDatasetBackupStartRequest() {
        }
        
        public SDDatasetBackupStartRequest(string DatasetName, string BackupDescription, RetentionType RetentionType, bool ForPropagation) {
            this.DatasetName = DatasetName;
            this.BackupDescription = BackupDescription;
            this.RetentionType = RetentionType;
            this.ForPropagation = ForPropagation;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupStartResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupStartResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int BackupVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string JobId;
        
        public SDDatasetBackupStartResponse() {
        }
        
        public SDDatasetBackupStartResponse(SDMessage Message, int BackupVersion, string JobId) {
            this.Message = Message;
            this.BackupVersion = BackupVersion;
            this.JobId = JobId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupStatus", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupStatusRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("BackupVersion")]
        public System.Nullable<int>[] BackupVersionList;
        
        public SDDatasetBackupStatusRequest() {
        }
        
        public SDDatasetBackupStatusRequest(string DatasetName, System.Nullable<int>[] BackupVersionList) {
            this.DatasetName = DatasetName;
            this.BackupVersionList = BackupVersionList;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetBackupStatusResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetBackupStatusResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public TransferStatus[] BackupTransferStatus;
        
        public SDDatasetBackupStatusResponse() {
        }
        
        public SDDatasetBackupStatusResponse(SDMessage Message, TransferStatus[] BackupTransferStatus) {
            this.Message = Message;
            this.BackupTransferStatus = BackupTransferStatus;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetConformanceInitiate", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetConformanceInitiateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        public SDDatasetConformanceInitiateRequest() {
        }
        
        public SDDatasetConformanceInitiateRequest(string DatasetName) {
            this.DatasetName = DatasetName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetConformanceInitiateResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetConformanceInitiateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetConformanceInitiateResponse() {
        }
        
        public SDDatasetConformanceInitiateResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetCreate", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetCreateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetDescription;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ApplicationName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ApplicationServerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ApplicationVersion;
        
        public SDDatasetCreateRequest() {
        }
        
        public SDDatasetCreateRequest(string DatasetName, string DatasetDescription, string ApplicationName, string ApplicationServerName, string ApplicationVersion) {
            this.DatasetName = DatasetName;
            this.DatasetDescription = DatasetDescription;
            this.ApplicationName = ApplicationName;
            this.ApplicationServerName = ApplicationServerName;
            this.ApplicationVersion = ApplicationVersion;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetCreateResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetCreateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetCreateResponse() {
        }
        
        public SDDatasetCreateResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetDelete", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetDeleteRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        public SDDatasetDeleteRequest() {
        }
        
        public SDDatasetDeleteRequest(string DatasetName) {
            this.DatasetName = DatasetName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetDeleteResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetDeleteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetDeleteResponse() {
        }
        
        public SDDatasetDeleteResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetVSSBackupEnd", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetVSSBackupEndRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatasetName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public int BackupVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public SDStorageResource[] AccessPointList;
        
        public SDDatasetVSSBackupEndRequest() {
        }
        
        public SDDatasetVSSBackupEndRequest(string DatasetName, int BackupVersion, SDStorageResource[] AccessPointList) {
            this.DatasetName = DatasetName;
            this.BackupVersion = BackupVersion;
            this.AccessPointList = AccessPointList;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDDatasetVSSBackupEndResponse", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class SDDatasetVSSBackupEndResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDDatasetVSSBackupEndResponse() {
        }
        
        public SDDatasetVSSBackupEndResponse(SDMessage Message) {
            this.Message = Message;
        }
    }
}
