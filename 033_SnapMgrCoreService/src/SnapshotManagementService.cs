/*
 * Implements several snapshot and discovery contracts, only some of which do work. Mount, create,
 * get, remove, dismount, rename and single-file restore run in-process through
 * StorageServiceProviderFactory.SnapshotMgmtServiceProvider. Snapshot discovery and label setting
 * each build a new provider per call. These methods return the provider's response, or, on an
 * exception, the default response built beforehand with the error recorded in it. Snapshot connect
 * and disconnect are forwarded over a net.tcp channel to a local endpoint and let exceptions
 * propagate. Every other member throws NotSupportedException.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapManager.Log;
using SnapMgrContracts;
using SnapMgrHelper;
using System;

namespace SnapMgrCoreService
{
    public class SnapshotManagementService:SmServiceProvider, ISmSnapshotManagementService, SDSnapshotManagement, SDDiscovery_v10, SDSnapshot_v1_1
    {


        /// <summary>
        /// Mounts a snapshot through the shared provider. The pre-built response is what the catch
        /// blocks fill, because a throwing provider never assigns its own response.
        /// </summary>
        public MountCloneResponse MountSnapshot(MountCloneRequest request) 
        {
            MountCloneResponse response = new MountCloneResponse();
            try
            {
                response = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.MountSnapshot(request);
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                // SDError is filled only for PelnetiaException. Other exceptions leave it at the value
                // the constructor gave, and only Message is set.
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }
            return response;
        }

        /// <summary>
        /// Creates a snapshot in-process. A failure is reported only through Result, so callers
        /// must check Result rather than expect an exception.
        /// </summary>
        public CreateSnapshotResponse CreateSnapshot(CreateSnapshotRequest request)
        {
            CreateSnapshotResponse response = new CreateSnapshotResponse();
            try
            {
                response = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateSnapshot(request);
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }
            return response;
        }

        /// <summary>
        /// Queries snapshots through the same shared provider. On failure the default response
        /// comes back with no snapshot data, only the error in Result.
        /// </summary>
        public GetSnapshotResponse GetSnapshot(GetSnapshotRequest request)
        {
            GetSnapshotResponse response = new GetSnapshotResponse();
            try
            {
                response = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.GetSnapshot(request);
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }
            return response;
        }

        public RemoveSnapshotResponse RemoveSnapshot(RemoveSnapshotRequest request)
        {
            RemoveSnapshotResponse response = new RemoveSnapshotResponse();
            try
            {
                // The provider's response is returned directly. Failures are reported in
                // Result.Message, plus SDError for PelnetiaException.
                response = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.RemoveSnapshot(request);
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }
            return response;            
        }

        /// <summary>
        /// Dismounts a previously mounted snapshot. Handling mirrors MountSnapshot, with SDError
        /// filled only from a PelnetiaException's ErrorCode.
        /// </summary>
        public DismountCloneResponse DismountSnapshot(DismountCloneRequest request)
        {
            DismountCloneResponse response = new DismountCloneResponse();
            try
            {
                response = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.DismountSnapshot(request);
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }
            return response;
        }

        /// <summary>
        /// Renames a snapshot in-process; errors are folded into Result the same way as for
        /// creation and removal.
        /// </summary>
        public RenameSnapshotResponse RenameSnapshot(RenameSnapshotRequest request)
        {
            RenameSnapshotResponse response = new RenameSnapshotResponse();
            try
            {
                response = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.RenameSnapshot(request);
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }
            return response;
        }

        /// <summary>
        /// Restores a single file from a snapshot through the shared provider; a failed restore is
        /// reported in Result, not thrown.
        /// </summary>
        public SingleFileSnapshotRestoreResponse SingleFileSnapshotRestore(SingleFileSnapshotRestoreRequest request)
        {
            SingleFileSnapshotRestoreResponse response = new SingleFileSnapshotRestoreResponse();
            try
            {
                response = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.SingleFileSnapshotRestore(request);
            }
            catch (PelnetiaException pelnetia)
            {
                response.Result.Message = pelnetia.Message;
                response.Result.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                return response;
            }
            return response;
        }

        /// <summary>
        /// Unlike the methods above, errors land in the response's Message member. A new
        /// SDDiscoveryServiceProvider is also created for each call instead of using a shared one.
        /// </summary>
        public SDDiscoverSnapshotsResponse SDDiscoverSnapshots(SDDiscoverSnapshotsRequest request)
        {
            SDDiscoverSnapshotsResponse response = new SDDiscoverSnapshotsResponse();
            try
            {
                SDDiscoveryServiceProvider sdDiscoveryProvider = new SDDiscoveryServiceProvider();
                response = sdDiscoveryProvider.SDDiscoverSnapshots(request);
            }
            catch (PelnetiaException pelnetia)
            {
                response.Message.Message = pelnetia.Message;
                response.Message.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Message.Message = ex.Message;
                return response;
            }
            return response;
        }

        /// <summary>
        /// Clone creation, directory cloning and snapshot restore are not implemented here; calling
        /// any of them throws NotSupportedException.
        /// </summary>
        public CreateCloneResponse CreateClone(CreateCloneRequest request)
        {
            throw new NotSupportedException();
        }

        public CreateCloneDirectoryResponse CreateCloneDirectory(CreateCloneDirectoryRequest request)
        {
            throw new NotSupportedException();
        }

        public RestoreSnapshotResponse RestoreSnapshot(RestoreSnapshotRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets a snapshot label through a new SnapshotManagementServiceProvider. Here the error
        /// slot holds an exception object rather than separate text and code fields.
        /// </summary>
        public SetSnapshotLabelResponse SetSnapshotLabel(SetSnapshotLabelRequest request)
        {

            SetSnapshotLabelResponse response = new SetSnapshotLabelResponse();

            try
            {
                SnapshotManagementServiceProvider snapshotProvider = new SnapshotManagementServiceProvider();
                response = snapshotProvider.SetSnapshotLabel(request);   
            }
            catch (PelnetiaException pelnetia)
            {
                // The caught PelnetiaException itself is stored, so its message and error code
                // travel together to the caller.
                response.SnapshotSetAttributesResult.Message = pelnetia;
                return response;
            }
            catch (Exception ex)
            {
                // Other exceptions are wrapped in a new PelnetiaException built from the message
                // alone, so the original exception type and stack trace are not kept.
                response.SnapshotSetAttributesResult.Message = new PelnetiaException(ex.Message);
                return response;
            }
            return response;
        }

        /// <summary>
        /// This method and the discovery list methods below are contract members this class does
        /// not implement; each throws NotSupportedException.
        /// </summary>
        public GetVserverInfoResponse GetStorageVirtualMachineInfo(GetVserverInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoveryBaseDeviceListInfoResponse SDDiscoveryBaseDeviceListInfo(SDDiscoveryBaseDeviceListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoveryDiskGroupListInfoResponse SDDiscoveryDiskGroupListInfo(SDDiscoveryDiskGroupListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoveryFileSystemListInfoResponse SDDiscoveryFileSystemListInfo(SDDiscoveryFileSystemListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoveryGetInfoResponse SDDiscoveryGetInfo(SDDiscoveryGetInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoveryInitiatorListInfoResponse SDDiscoveryInitiatorListInfo(SDDiscoveryInitiatorListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoveryInitiatorTargetListInfoResponse SDDiscoveryInitiatorTargetListInfo(SDDiscoveryInitiatorTargetListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoverySnapshotListInfoResponse SDDiscoverySnapshotListInfo(SDDiscoverySnapshotListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoveryStorageResourceListInfoResponse SDDiscoveryStorageResourceListInfo(SDDiscoveryStorageResourceListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoveryVolumeListInfoResponse SDDiscoveryVolumeListInfo(SDDiscoveryVolumeListInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotCanCreateFlexCloneResponse SDSnapshotCanCreateFlexClone(SDSnapshotCanCreateFlexCloneRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotCapabilityInfoResponse SDSnapshotCapabilityInfo(SDSnapshotCapabilityInfoRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Forwarded to the snapshot endpoint on localhost port 808, using a net.tcp address
        /// template whose two placeholders sit where a URI's host and port go. Any exception from
        /// opening the channel or from the call reaches the caller.
        /// </summary>
        public SDSnapshotConnectResponse1 SDSnapshotConnect(SDSnapshotConnectRequest1 request)
        {
            using (SdChannel<SDSnapshot_v1_1Channel> proxy = SdProxyFactory.GetSnapshotProxy("localhost", 808, "net.tcp://{0}:{1}/SnapDrive/Snapshot"))
            {
                // Written only after the channel has been obtained, so a failure inside
                // GetSnapshotProxy leaves no entry from this line.
                LogUtility.WriteLog("Enter GetSnapshotProxy");
                return proxy.Proxy.SDSnapshotConnect(request);    
            }
        }

        /// <summary>
        /// Snapshot create and delete through this contract are not implemented and throw
        /// NotSupportedException.
        /// </summary>
        public SDSnapshotCreateResponse SDSnapshotCreate(SDSnapshotCreateRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotDeleteResponse SDSnapshotDelete(SDSnapshotDeleteRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes the same remote path as SDSnapshotConnect; the channel is disposed when the using
        /// block exits, whether the call returns or throws.
        /// </summary>
        public SDSnapshotDisconnectResponse1 SDSnapshotDisconnect(SDSnapshotDisconnectRequest1 request)
        {
            using (SdChannel<SDSnapshot_v1_1Channel> proxy = SdProxyFactory.GetSnapshotProxy("localhost", 808, "net.tcp://{0}:{1}/SnapDrive/Snapshot"))
            {
                LogUtility.WriteLog("Enter GetSnapshotProxy");
                return proxy.Proxy.SDSnapshotDisconnect(request);
            }
        }

        /// <summary>
        /// The job status, job result, rename, restore, attribute and batch operations of this
        /// contract are unsupported and throw.
        /// </summary>
        public SDSnapshotJobResultResponse SDSnapshotJobResult(SDSnapshotJobResultRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotJobStatusResponse SDSnapshotJobStatus(SDSnapshotJobStatusRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotRenameResponse SDSnapshotRename(SDSnapshotRenameRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotRestoreResponse1 SDSnapshotRestore(SDSnapshotRestoreRequest1 request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotSetAttributesResponse SDSnapshotSetAttributes(SDSnapshotSetAttributesRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotsDeleteResponse SDSnapshotsDelete(SDSnapshotsDeleteRequest request)
        {
            throw new NotSupportedException();
        }

        public SDSnapshotsRenameResponse SDSnapshotsRename(SDSnapshotsRenameRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Also unsupported, like the partition list query that follows.
        /// </summary>
        public GetFileInfoResponse GetFileInfo(GetFileInfoRequest request)
        {
            throw new NotSupportedException();
        }

        public SDDiscoveryPartitionListInfoResponse SDDiscoveryPartitionListInfo(SDDiscoveryPartitionListInfoRequest request)
        {
            throw new NotSupportedException();
        }
    }
}
