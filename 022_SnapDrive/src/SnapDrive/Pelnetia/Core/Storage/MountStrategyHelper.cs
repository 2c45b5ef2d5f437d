using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Chooses the mount strategy of a set of clone resources and makes or removes the FlexClone
    /// volumes that a mount strategy works on.
    /// </summary>
    public static class MountStrategyHelper
    {
        private static readonly MountStrategy nfsMountStrategy = new NFSMountStrategy();

        /// <summary>
        /// Storage volumes (exported over NFS) are mounted by the NFS strategy, which also dismounts
        /// the clones that Dismount-SdClone names as snapshot resources (SDStorageSnapshot,
        /// RemoteSnapshot); a set holding none of these has no mount strategy (null).
        /// </summary>
        public static MountStrategy GetMountStrategy(List<CloneResource> cloneResources)
        {
            if (cloneResources != null && cloneResources.Any(r => r != null && IsNfsResource(r.Resource)))
            {
                return nfsMountStrategy;
            }
            return null;
        }

        /// <summary>
        /// The resource types the NFS strategy takes: a storage volume, or a clone named as a
        /// snapshot resource.
        /// </summary>
        internal static bool IsNfsResource(SDStorageResource resource)
        {
            return resource != null && (resource.ResourceType == ResourceType.SDStorageVolume
                || resource.ResourceType == ResourceType.SDStorageSnapshot || resource.ResourceType == ResourceType.RemoteSnapshot);
        }

        /// <summary>
        /// Clones the parent volume from the snapshot, under a junction next to the parent's.
        /// </summary>
        public static CreateVolumeCloneResponse CreateFlexClone(CreateCloneResourcesRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                string suffix = CloneVolumeInfo.GetClonePostfix();
                CreateVolumeCloneRequest cloneRequest = new CreateVolumeCloneRequest();
                cloneRequest.UserOperationContext = request.UserOperationContext;
                cloneRequest.Job = request.Job;
                cloneRequest.StorageSystem = request.StorageSystemId;
                cloneRequest.ParentVolumeName = request.ParentVolume.Name;
                cloneRequest.ParentSnapshotName = request.SnapshotName;
                cloneRequest.CloneVolumeName = request.ParentVolume.Name + suffix;
                cloneRequest.JunctionPath = string.IsNullOrEmpty(request.ParentVolume.JunctionPath)
                    ? "/" + suffix
                    : request.ParentVolume.JunctionPath + suffix;
                cloneRequest.JunctionActive = true;
                cloneRequest.SpaceReserve = "none";
                PelnetiaLogger.LogTrace(string.Format("Creating flex clone {0} of {1}", cloneRequest.CloneVolumeName, cloneRequest.ParentVolumeName));
                return StorageServiceProviderFactory.VolumeManagementServiceProvider.CreateVolumeClone(cloneRequest);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Dismounts, offlines and removes the volume; each step is tried even when the one
        /// before failed, and the result of the removal is returned.
        /// </summary>
        public static DeleteVolumeResponse DeleteVolume(DeleteVolumeRequest request)
        {
            DeleteVolumeResponse response = new DeleteVolumeResponse(request);
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var volumeManagement = StorageServiceProviderFactory.VolumeManagementServiceProvider;

                var dismountRequest = new DismountVolumeRequest();
                dismountRequest.UserOperationContext = request.UserOperationContext;
                dismountRequest.StorageSystem = request.StorageSystemId;
                dismountRequest.Name = request.VolumeName;
                var dismountResponse = volumeManagement.DismountVolume(dismountRequest);
                if (dismountResponse == null || dismountResponse.Result == null || dismountResponse.Result.SDError != 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("Failed to dismount {0}", request.VolumeName));
                }

                var stateRequest = new SetVolumeStateRequest();
                stateRequest.UserOperationContext = request.UserOperationContext;
                stateRequest.StorageSystem = request.StorageSystemId;
                stateRequest.Name = request.VolumeName;
                stateRequest.VolumeState = VolumeState.offline;
                var stateResponse = volumeManagement.SetVolumeState(stateRequest);
                if (stateResponse == null || stateResponse.Result == null || stateResponse.Result.SDError != 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("Failed to offline {0}", request.VolumeName));
                }

                var removeRequest = new SDGetRemoveVolumeRequest();
                removeRequest.UserOperationContext = request.UserOperationContext;
                removeRequest.StorageSystem = request.StorageSystemId;
                removeRequest.Name = request.VolumeName;
                var removeResponse = volumeManagement.RemoveVolume(removeRequest);
                if (removeResponse == null || removeResponse.Result == null)
                {
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format("Failed to remove volume {0}", request.VolumeName);
                }
                else
                {
                    response.Result = removeResponse.Result;
                }
            }
            catch (Exception ex)
            {
                response.Result.SDError = 102;
                response.Result.Message = ex.Message;
                PelnetiaLogger.LogError(ex.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
    }
}
