#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class SDSnapshot_v10Client : System.ServiceModel.ClientBase<SMCoreContracts.SDSnapshot_v10>, SMCoreContracts.SDSnapshot_v10
    {
        
        public SDSnapshot_v10Client()
        {
        }
        
        public SDSnapshot_v10Client(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public SDSnapshot_v10Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public SDSnapshot_v10Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public SDSnapshot_v10Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotCreateResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotCreate(SDSnapshotCreateRequest request)
        {
            return base.Channel.SDSnapshotCreate(request);
        }
        
        public SDMessage SDSnapshotCreate(SnapshotCreateParams SnapshotCreateParams, out SnapshotLocator[] SnapshotsCreated)
        {
            SDSnapshotCreateRequest inValue = new SDSnapshotCreateRequest();
            inValue.SnapshotCreateParams = SnapshotCreateParams;
            SDSnapshotCreateResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotCreate(inValue);
            SnapshotsCreated = retVal.SnapshotsCreated;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotDeleteResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotDelete(SDSnapshotDeleteRequest request)
        {
            return base.Channel.SDSnapshotDelete(request);
        }
        
        public SDMessage SDSnapshotDelete(SnapshotDeleteParam SnapshotDeleteParams, out bool QueuedForDeletion)
        {
            SDSnapshotDeleteRequest inValue = new SDSnapshotDeleteRequest();
            inValue.SnapshotDeleteParams = SnapshotDeleteParams;
            SDSnapshotDeleteResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotDelete(inValue);
            QueuedForDeletion = retVal.QueuedForDeletion;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotCanCreateFlexCloneResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotCanCreateFlexClone(SDSnapshotCanCreateFlexCloneRequest request)
        {
            return base.Channel.SDSnapshotCanCreateFlexClone(request);
        }
        
        public SDMessage SDSnapshotCanCreateFlexClone(string[] MountPoints, bool AbortOnError, out FlexCloneStatus[] FlexCloneStatus)
        {
            SDSnapshotCanCreateFlexCloneRequest inValue = new SDSnapshotCanCreateFlexCloneRequest();
            inValue.MountPoints = MountPoints;
            inValue.AbortOnError = AbortOnError;
            SDSnapshotCanCreateFlexCloneResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotCanCreateFlexClone(inValue);
            FlexCloneStatus = retVal.FlexCloneStatus;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotCapabilityInfoResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotCapabilityInfo(SDSnapshotCapabilityInfoRequest request)
        {
            return base.Channel.SDSnapshotCapabilityInfo(request);
        }
        
        public SDMessage SDSnapshotCapabilityInfo(string StorageSystemName, SDStorageResource StorageResource, out StorageSnapshotCapability[] StorageSnapshotCapabilities)
        {
            SDSnapshotCapabilityInfoRequest inValue = new SDSnapshotCapabilityInfoRequest();
            inValue.StorageSystemName = StorageSystemName;
            inValue.StorageResource = StorageResource;
            SDSnapshotCapabilityInfoResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotCapabilityInfo(inValue);
            StorageSnapshotCapabilities = retVal.StorageSnapshotCapabilities;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotConnectResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotConnect(SDSnapshotConnectRequest request)
        {
            return base.Channel.SDSnapshotConnect(request);
        }
        
        public SDMessage SDSnapshotConnect(SnapshotConnectParams SnapshotConnectParams, out SnapshotLocator ConnectedFromSnapshot, out ConnectedResource[] ConnectedResources)
        {
            SDSnapshotConnectRequest inValue = new SDSnapshotConnectRequest();
            inValue.SnapshotConnectParams = SnapshotConnectParams;
            SDSnapshotConnectResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotConnect(inValue);
            ConnectedFromSnapshot = retVal.ConnectedFromSnapshot;
            ConnectedResources = retVal.ConnectedResources;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotJobResultResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotJobResult(SDSnapshotJobResultRequest request)
        {
            return base.Channel.SDSnapshotJobResult(request);
        }
        
        public SDMessage SDSnapshotJobResult(string JobId, out JobResult ResultData)
        {
            SDSnapshotJobResultRequest inValue = new SDSnapshotJobResultRequest();
            inValue.JobId = JobId;
            SDSnapshotJobResultResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotJobResult(inValue);
            ResultData = retVal.ResultData;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotJobStatusResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotJobStatus(SDSnapshotJobStatusRequest request)
        {
            return base.Channel.SDSnapshotJobStatus(request);
        }
        
        public SDMessage SDSnapshotJobStatus(string JobId, out System.Nullable<SMCoreContracts.JobStatus> Status)
        {
            SDSnapshotJobStatusRequest inValue = new SDSnapshotJobStatusRequest();
            inValue.JobId = JobId;
            SDSnapshotJobStatusResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotJobStatus(inValue);
            Status = retVal.Status;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotRenameResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotRename(SDSnapshotRenameRequest request)
        {
            return base.Channel.SDSnapshotRename(request);
        }
        
        public SDMessage SDSnapshotRename(SnapshotLocator OldSnapshot, string NewSnapshotName)
        {
            SDSnapshotRenameRequest inValue = new SDSnapshotRenameRequest();
            inValue.OldSnapshot = OldSnapshot;
            inValue.NewSnapshotName = NewSnapshotName;
            SDSnapshotRenameResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotRename(inValue);
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotRestoreResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotRestore(SDSnapshotRestoreRequest request)
        {
            return base.Channel.SDSnapshotRestore(request);
        }
        
        public SDMessage SDSnapshotRestore(SnapshotRestoreParam[] SnapshotRestoreParams, bool AbortOnError, bool Shared, bool Reserved, out string JobId)
        {
            SDSnapshotRestoreRequest inValue = new SDSnapshotRestoreRequest();
            inValue.SnapshotRestoreParams = SnapshotRestoreParams;
            inValue.AbortOnError = AbortOnError;
            inValue.Shared = Shared;
            inValue.Reserved = Reserved;
            SDSnapshotRestoreResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotRestore(inValue);
            JobId = retVal.JobId;
            return retVal.Message;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SDSnapshotDisconnectResponse SMCoreContracts.SDSnapshot_v10.SDSnapshotDisconnect(SDSnapshotDisconnectRequest request)
        {
            return base.Channel.SDSnapshotDisconnect(request);
        }
        
        public SDMessage SDSnapshotDisconnect(SDStorageResource StorageResource, bool ForceDisconnect)
        {
            SDSnapshotDisconnectRequest inValue = new SDSnapshotDisconnectRequest();
            inValue.StorageResource = StorageResource;
            inValue.ForceDisconnect = ForceDisconnect;
            SDSnapshotDisconnectResponse retVal = ((SMCoreContracts.SDSnapshot_v10)(this)).SDSnapshotDisconnect(inValue);
            return retVal.Message;
        }
    }
}
