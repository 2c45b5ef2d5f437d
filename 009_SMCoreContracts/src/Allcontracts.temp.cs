#pragma warning disable 1591

namespace SMCoreContracts {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    


    [Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class SDSnapshotRestoreRequest1 : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SnapshotRestoreParam1[] SnapshotRestoreParams;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool AbortOnError;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool Shared;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool Reserved;
        
        public SDSnapshotRestoreRequest1() {
        }

        public SDSnapshotRestoreRequest1(SmRequestBase smRequestBase = null) : base(smRequestBase) {}
        
        public SDSnapshotRestoreRequest1(SnapshotRestoreParam1[] SnapshotRestoreParams, bool AbortOnError, bool Shared, bool Reserved) : base() {
            this.SnapshotRestoreParams = SnapshotRestoreParams;
            this.AbortOnError = AbortOnError;
            this.Shared = Shared;
            this.Reserved = Reserved;
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDSnapshotRestoreResponse1 : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string JobId;
        
        public SDSnapshotRestoreResponse1() {
        }
        
        public SDSnapshotRestoreResponse1(SDMessage Message, string JobId) {
            this.Message = Message;
            this.JobId = JobId;
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDSnapshotDisconnectRequest1 : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SDStorageResource[] StorageResources;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool Shared;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public VolumeManagerType VolumeManagerType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public FileSystemType FileSystemType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=4)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool ForceDisconnect;

        [System.ServiceModel.MessageBodyMemberAttribute(Order = 5)]
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public bool? CascadeDelete;
        
        public SDSnapshotDisconnectRequest1() {
        }

        public SDSnapshotDisconnectRequest1(SmRequestBase smRequestBase = null) : base(smRequestBase) { }
        
        public SDSnapshotDisconnectRequest1(SDStorageResource[] StorageResources, bool Shared, VolumeManagerType VolumeManagerType, FileSystemType FileSystemType, bool ForceDisconnect) : base() {
            this.StorageResources = StorageResources;
            this.Shared = Shared;
            this.VolumeManagerType = VolumeManagerType;
            this.FileSystemType = FileSystemType;
            this.ForceDisconnect = ForceDisconnect;
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDSnapshotDisconnectResponse1 : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SDMessage Message;
        
        public SDSnapshotDisconnectResponse1() {
        }
        
        public SDSnapshotDisconnectResponse1(SDMessage Message) {
            this.Message = Message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class SDSnapshot_v1_1Client : System.ServiceModel.ClientBase<SDSnapshot_v1_1>, SDSnapshot_v1_1 {
        
        public SDSnapshot_v1_1Client() {
        }
        
        public SDSnapshot_v1_1Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SDSnapshot_v1_1Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SDSnapshot_v1_1Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SDSnapshot_v1_1Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotCreateResponse SDSnapshot_v1_1.SDSnapshotCreate(SDSnapshotCreateRequest request) {
            return base.Channel.SDSnapshotCreate(request);
        }
        
        public SDMessage SDSnapshotCreate(SnapshotCreateParams SnapshotCreateParams, out SnapshotLocator[] SnapshotsCreated) {
            SDSnapshotCreateRequest inValue = new SDSnapshotCreateRequest();
            inValue.SnapshotCreateParams = SnapshotCreateParams;
            SDSnapshotCreateResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotCreate(inValue);
            SnapshotsCreated = retVal.SnapshotsCreated;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotDeleteResponse SDSnapshot_v1_1.SDSnapshotDelete(SDSnapshotDeleteRequest request) {
            return base.Channel.SDSnapshotDelete(request);
        }
        
        public SDMessage SDSnapshotDelete(SnapshotDeleteParam SnapshotDeleteParams, out bool QueuedForDeletion) {
            SDSnapshotDeleteRequest inValue = new SDSnapshotDeleteRequest();
            inValue.SnapshotDeleteParams = SnapshotDeleteParams;
            SDSnapshotDeleteResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotDelete(inValue);
            QueuedForDeletion = retVal.QueuedForDeletion;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotsDeleteResponse SDSnapshot_v1_1.SDSnapshotsDelete(SDSnapshotsDeleteRequest request) {
            return base.Channel.SDSnapshotsDelete(request);
        }
        
        public SnapshotDeleteResult[] SDSnapshotsDelete(SnapshotDeleteParam[] inParams, bool bAbortOnError, int iConcurrencyLevel) {
            SDSnapshotsDeleteRequest inValue = new SDSnapshotsDeleteRequest();
            inValue.inParams = inParams;
            inValue.bAbortOnError = bAbortOnError;
            inValue.iConcurrencyLevel = iConcurrencyLevel;
            SDSnapshotsDeleteResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotsDelete(inValue);
            return retVal.deleteResults;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotCanCreateFlexCloneResponse SDSnapshot_v1_1.SDSnapshotCanCreateFlexClone(SDSnapshotCanCreateFlexCloneRequest request) {
            return base.Channel.SDSnapshotCanCreateFlexClone(request);
        }
        
        public SDMessage SDSnapshotCanCreateFlexClone(string[] MountPoints, bool AbortOnError, out FlexCloneStatus[] FlexCloneStatus) {
            SDSnapshotCanCreateFlexCloneRequest inValue = new SDSnapshotCanCreateFlexCloneRequest();
            inValue.MountPoints = MountPoints;
            inValue.AbortOnError = AbortOnError;
            SDSnapshotCanCreateFlexCloneResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotCanCreateFlexClone(inValue);
            FlexCloneStatus = retVal.FlexCloneStatus;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotCapabilityInfoResponse SDSnapshot_v1_1.SDSnapshotCapabilityInfo(SDSnapshotCapabilityInfoRequest request) {
            return base.Channel.SDSnapshotCapabilityInfo(request);
        }
        
        public SDMessage SDSnapshotCapabilityInfo(string StorageSystemName, SDStorageResource StorageResource, out StorageSnapshotCapability[] StorageSnapshotCapabilities) {
            SDSnapshotCapabilityInfoRequest inValue = new SDSnapshotCapabilityInfoRequest();
            inValue.StorageSystemName = StorageSystemName;
            inValue.StorageResource = StorageResource;
            SDSnapshotCapabilityInfoResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotCapabilityInfo(inValue);
            StorageSnapshotCapabilities = retVal.StorageSnapshotCapabilities;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotConnectResponse1 SDSnapshot_v1_1.SDSnapshotConnect(SDSnapshotConnectRequest1 request) {
            return base.Channel.SDSnapshotConnect(request);
        }
        
        public SDMessage SDSnapshotConnect(SnapshotConnectParams1 SnapshotConnectParams, out SnapshotLocator ConnectedFromSnapshot, out ConnectedResource1[] ConnectedResources) {
            SDSnapshotConnectRequest1 inValue = new SDSnapshotConnectRequest1();
            inValue.SnapshotConnectParams = SnapshotConnectParams;
            SDSnapshotConnectResponse1 retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotConnect(inValue);
            ConnectedFromSnapshot = retVal.ConnectedFromSnapshot;
            ConnectedResources = retVal.ConnectedResources;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotJobResultResponse SDSnapshot_v1_1.SDSnapshotJobResult(SDSnapshotJobResultRequest request) {
            return base.Channel.SDSnapshotJobResult(request);
        }
        
        public SDMessage SDSnapshotJobResult(string JobId, out JobResult ResultData) {
            SDSnapshotJobResultRequest inValue = new SDSnapshotJobResultRequest();
            inValue.JobId = JobId;
            SDSnapshotJobResultResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotJobResult(inValue);
            ResultData = retVal.ResultData;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotJobStatusResponse SDSnapshot_v1_1.SDSnapshotJobStatus(SDSnapshotJobStatusRequest request) {
            return base.Channel.SDSnapshotJobStatus(request);
        }
        
        public SDMessage SDSnapshotJobStatus(string JobId, out System.Nullable<JobStatus> Status) {
            SDSnapshotJobStatusRequest inValue = new SDSnapshotJobStatusRequest();
            inValue.JobId = JobId;
            SDSnapshotJobStatusResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotJobStatus(inValue);
            Status = retVal.Status;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotRenameResponse SDSnapshot_v1_1.SDSnapshotRename(SDSnapshotRenameRequest request) {
            return base.Channel.SDSnapshotRename(request);
        }
        
        public SDMessage SDSnapshotRename(SnapshotLocator OldSnapshot, string NewSnapshotName) {
            SDSnapshotRenameRequest inValue = new SDSnapshotRenameRequest();
            inValue.OldSnapshot = OldSnapshot;
            inValue.NewSnapshotName = NewSnapshotName;
            SDSnapshotRenameResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotRename(inValue);
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotsRenameResponse SDSnapshot_v1_1.SDSnapshotsRename(SDSnapshotsRenameRequest request) {
            return base.Channel.SDSnapshotsRename(request);
        }
        
        public SnapshotRenameResult[] SDSnapshotsRename(SnapshotRenameParams[] inParams, bool bAbortOnError, int iConcurrencyLevel) {
            SDSnapshotsRenameRequest inValue = new SDSnapshotsRenameRequest();
            inValue.inParams = inParams;
            inValue.bAbortOnError = bAbortOnError;
            inValue.iConcurrencyLevel = iConcurrencyLevel;
            SDSnapshotsRenameResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotsRename(inValue);
            return retVal.renameResults;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotRestoreResponse1 SDSnapshot_v1_1.SDSnapshotRestore(SDSnapshotRestoreRequest1 request) {
            return base.Channel.SDSnapshotRestore(request);
        }
        
        public SDMessage SDSnapshotRestore(SnapshotRestoreParam1[] SnapshotRestoreParams, bool AbortOnError, bool Shared, bool Reserved, out string JobId) {
            SDSnapshotRestoreRequest1 inValue = new SDSnapshotRestoreRequest1();
            inValue.SnapshotRestoreParams = SnapshotRestoreParams;
            inValue.AbortOnError = AbortOnError;
            inValue.Shared = Shared;
            inValue.Reserved = Reserved;
            SDSnapshotRestoreResponse1 retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotRestore(inValue);
            JobId = retVal.JobId;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotDisconnectResponse1 SDSnapshot_v1_1.SDSnapshotDisconnect(SDSnapshotDisconnectRequest1 request) {
            return base.Channel.SDSnapshotDisconnect(request);
        }
        
        public SDMessage SDSnapshotDisconnect(SDStorageResource[] StorageResources, bool Shared, VolumeManagerType VolumeManagerType, FileSystemType FileSystemType, bool ForceDisconnect) {
            SDSnapshotDisconnectRequest1 inValue = new SDSnapshotDisconnectRequest1();
            inValue.StorageResources = StorageResources;
            inValue.Shared = Shared;
            inValue.VolumeManagerType = VolumeManagerType;
            inValue.FileSystemType = FileSystemType;
            inValue.ForceDisconnect = ForceDisconnect;
            SDSnapshotDisconnectResponse1 retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotDisconnect(inValue);
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SDSnapshotSetAttributesResponse SDSnapshot_v1_1.SDSnapshotSetAttributes(SDSnapshotSetAttributesRequest request) {
            return base.Channel.SDSnapshotSetAttributes(request);
        }
        
        public SDMessage SDSnapshotSetAttributes(SnapshotLocator[] Snapshots, string Label, out SDSnapshotSetAttributesResult[] setSnapshotAttributesResults) {
            SDSnapshotSetAttributesRequest inValue = new SDSnapshotSetAttributesRequest();
            inValue.Snapshots = Snapshots;
            inValue.Label = Label;
            SDSnapshotSetAttributesResponse retVal = ((SDSnapshot_v1_1)(this)).SDSnapshotSetAttributes(inValue);
            setSnapshotAttributesResults = retVal.setSnapshotAttributesResults;
            return retVal.Message;
        }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.568")]
    public class SDSnapshotSetAttributesResult {
        private SnapshotLocator snapshotField;

        private SDMessage messageField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SnapshotLocator Snapshot {
            get {
                return this.snapshotField;
            }
            set {
                this.snapshotField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public SDMessage Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    [Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class SDSnapshotSetAttributesRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SnapshotLocator[] Snapshots;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Label;
        
        public SDSnapshotSetAttributesRequest() {
        }
        
        public SDSnapshotSetAttributesRequest(SnapshotLocator[] Snapshots, string Label) {
            this.Snapshots = Snapshots;
            this.Label = Label;
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDSnapshotSetAttributesResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("result")]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public SDSnapshotSetAttributesResult[] setSnapshotAttributesResults;
        
        public SDSnapshotSetAttributesResponse() {
        }
        
        public SDSnapshotSetAttributesResponse(SDMessage Message, SDSnapshotSetAttributesResult[] setSnapshotAttributesResults) {
            this.Message = Message;
            this.setSnapshotAttributesResults = setSnapshotAttributesResults;
        }
    }
    
    [Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class GetAvailableDriveLetterResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string[] AvailableDriveLetters;
        
        public GetAvailableDriveLetterResponse() {
            Message = new SDMessage();
        }
        
        public GetAvailableDriveLetterResponse(SDMessage result) {
            Message = result;
        }
    }
    
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class GetAvailableDriveLetterRequest : SmRequestBase  
    {
        [System.ServiceModel.MessageBodyMemberAttribute()]
        [System.Xml.Serialization.XmlElementAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SmLunType ProvisoningLunType;
        
        public GetAvailableDriveLetterRequest() {
        }
    }
    

    [Serializable]
    [DataContract(Namespace = "")]
    [XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class SDCIFSShare : SDBaseNASFilesystem
    {
        [DataMember(Order = 0)]
        public string[] Acl { get; set; }
        [DataMember(Order = 1)]
        public long? AttributeCacheTtl { get; set; }
        [DataMember(Order = 2)]
        public string CifsServer { get; set; }
        [DataMember(Order = 3)]
        public string VServer { get; set; }
        [DataMember(Order = 4)]
        public string Comment { get; set; }
        [DataMember(Order = 5)]
        public int? DirUmask { get; set; }
        [DataMember(Order = 6)]
        public int? FileUmask { get; set; }
        [DataMember(Order = 7)]
        public string Path { get; set; }
        [DataMember(Order = 8)]
        public string Volume { get; set; }
        [DataMember(Order = 9)]
        public string ShareName { get; set; }
        [DataMember(Order = 10)]
        public string[] ShareProperties { get; set; }
        [DataMember(Order = 11)]
        public string[] SymlinkProperties { get; set; }
        [DataMember(Order = 12)]
        public SMBPathType? UNCPathType { get; set; }
        [DataMember(Order = 13)]
        public bool? IsMountedToDrive { get; set; }
        [DataMember(Order = 14)]
        public string MountedDrive { get; set; }

        public SDCIFSShare()
        {
            ResourceType = ResourceType.SDSMBShare;
            UNCPathType = SMBPathType.SMBShare;
            IsMountedToDrive = false;
            MountedDrive = string.Empty;
        }
        public SDCIFSShare(SDStorageResource storageResource)
        {
            if (storageResource == null)
                return;
            if (ResourceType.SDSMBShare != storageResource.ResourceType)
                return;

            Ranges = storageResource.Ranges;
            ResourceName = storageResource.ResourceName;
            ResourceType = storageResource.ResourceType;
        }
        public SDCIFSShare(SDStorageResource storageResource, bool IsMountedToDrive, string MountedDrive)
            : this(storageResource)
        {
            this.IsMountedToDrive = IsMountedToDrive;
            this.MountedDrive = MountedDrive;
        }
        public SDCIFSShare(SDCIFSShare storageResource)
        {
            if (storageResource == null)
                return;
            if (ResourceType.SDSMBShare != storageResource.ResourceType)
                return;

            Acl = storageResource.Acl;
            AttributeCacheTtl = storageResource.AttributeCacheTtl;
            CifsServer = storageResource.CifsServer;
            Comment = storageResource.Comment;
            DirUmask = storageResource.DirUmask;
            FileUmask = storageResource.FileUmask;
            IsMountedToDrive = storageResource.IsMountedToDrive;
            MountedDrive = storageResource.MountedDrive;
            Path = storageResource.Path;
            Ranges = storageResource.Ranges;
            ResourceName = storageResource.ResourceName;
            ResourceType = storageResource.ResourceType;
            ShareName = storageResource.ShareName;
            ShareProperties = storageResource.ShareProperties;
            SymlinkProperties = storageResource.SymlinkProperties;
            Volume = storageResource.Volume;
            VServer = storageResource.VServer;
            UNCPathType = storageResource.UNCPathType;
        }
        public SDCIFSShare(SDCIFSShare storageResource, bool IsMountedToDrive, string MountedDrive)
            : this(storageResource)
        {
            this.IsMountedToDrive = IsMountedToDrive;
            this.MountedDrive = MountedDrive;
        }
        public SDCIFSShare(CIFSShareSettings settings)
        {
            ResourceType = ResourceType.SDSMBShare;
            UNCPathType = SMBPathType.SMBShare;
            ResourceName = string.Format(@"\\{0}\{1}", settings.CIFSServer, settings.Name);
            AttributeCacheTtl = settings.AttributeCacheTtl;
            CifsServer = settings.CIFSServer;
            Comment = settings.Comment;
            DirUmask = settings.DirUmask;
            FileUmask = settings.FileUmask;
            ShareName = settings.Name;
            Path = settings.Path;
            VServer = settings.StorageSystem;
            if (settings.ShareProperties != null && settings.ShareProperties.Count > 0)
                ShareProperties = settings.ShareProperties.ToArray();
            if (settings.SymlinkProperties != null && settings.SymlinkProperties.Count > 0)
                SymlinkProperties = settings.SymlinkProperties.ToArray();
        }
        public SDCIFSShare(CIFSShareSettings settings, bool IsMountedToDrive, string MountedDrive)
            : this(settings)
        {
            this.IsMountedToDrive = IsMountedToDrive;
            this.MountedDrive = MountedDrive;
        }
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ResourceName))
                return ResourceName;

            if (!string.IsNullOrEmpty(ShareName))
                return ShareName;

            return string.Empty;
        }
    }

    [DataContract]
    [Serializable]
    public class SDStorageConnectionSettingBase   
    {
        private global::System.Management.Automation.PSCredential credentialField ;
        
        [DataMember()]
        private ushort portField ;
        
        [DataMember()]
        private ConnectProtocol protocolField;
        
        [DataMember()]
        private int timeoutField ;

        public global::System.Management.Automation.PSCredential Credential {
            get {
                return this.credentialField;
            }
            set {
                this.credentialField = value;
            }
        }
        
        public ushort Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }
        
        public ConnectProtocol Protocol {
            get {
                return this.protocolField;
            }
            set {
                this.protocolField = value;
            }
        }
        
        public int Timeout {
            get {
                return this.timeoutField;
            }
            set {
                this.timeoutField = value;
            }
        }
    }

    [DataContract]
    [Serializable]
    public class SDStorageConnectionSetting : SDStorageConnectionSettingBase
    {

        [DataMember()]
        private string storageSystemNameField;

        [DataMember()]
        private StorageSystemOSType? storageSystemOSTypeField;

        [DataMember()]
        private string storageSystemOSVersionField;

        [DataMember()]
        private string preferredIpAddressField;

        [DataMember()]
        public string Name {
            get {
                return this.storageSystemNameField;
            }
            set {
                this.storageSystemNameField = value;
            }
        }

        [DataMember()]
        public StorageSystemOSType? StorageSystemOSType
        {
            get
            {
                return this.storageSystemOSTypeField;
            }
            set
            {
                this.storageSystemOSTypeField = value;
            }
        }

        [DataMember()]
        public string StorageSystemOSVersion
        {
            get
            {
                return this.storageSystemOSVersionField;
            }
            set
            {
                this.storageSystemOSVersionField = value;
            }
        }

        [DataMember()]
        public string PreferredIpAddress
        {
            get
            {
                return this.preferredIpAddressField;
            }
            set
            {
                this.preferredIpAddressField = value;
            }
        }


    }
}
