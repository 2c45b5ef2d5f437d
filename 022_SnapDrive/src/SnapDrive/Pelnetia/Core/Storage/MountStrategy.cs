/*
 * Declares storage-type-independent clone and mount operations, from mapping clone resources to a
 * StorageSystemCloneMappingInfo through cloning, mounting, dismounting and deleting.
 */
namespace SnapDrive.Pelnetia.Core.Storage
{
    using SMCoreContracts;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    /// <summary>
    /// Defines mount operations that transcend storage types.
    /// </summary>
    public interface MountStrategy
    {
        StorageSystemCloneMappingInfo SortVolumeToResources(List<CloneResource> cloneResource);
        CreateCloneResourcesResponse CloneResources(CreateCloneResourcesRequest cloneMountResourcesRequest);
        void MountResource(MountResourceRequest mountResourceRequest);
        DeleteCloneResourcesResponse DeleteCloneResources(DeleteCloneResourcesRequest deleteCloneResourcesRequest);
        /// <summary>
        /// Unlike MountResource, returns its outcome as an SDMessage.
        /// </summary>
        SDMessage DismountResource(DismountResourceRequest dismountResourceRequest);
        /// <summary>
        /// Mount results arrive in a thread-safe ConcurrentBag, paired with the originating request
        /// and storage system.
        /// </summary>
        void PostMountActivity(ConcurrentBag<MountResult> MountResults, MountCloneRequest Request, SDStorageSystemId StorageSystemId);
    }
}
