using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Snap Connect strategy interface.
    /// </summary>
    public interface ISnapConnectStrategy
    {
        /// <summary>
        /// Configure the clonning parameters e.g. junction path, lun mapping etc.
        /// </summary>
        /// <param name="cloneInfo">Clone Info</param>
        /// <param name="cloneVolumeInfo">Volume clonning information</param>
        /// <param name="request">Snapcreate request</param>
        void UpdateCloneResource(ResourceCloneInfo cloneInfo, CloneVolumeInfo cloneVolumeInfo,
                                 SDSnapshotConnectRequest1 request);

        /// <summary>
        /// Create clone resource e.g. lun mapping, cifs share etc
        /// </summary>
        /// <param name="storageSystem">Storage Controller</param>
        /// <param name="resource">Cloned resource</param>
        /// <param name="cloneInfo">Resource Clone information</param>
        /// <param name="request">Snapshot Connect Request</param>
        /// <param name="clonedResource">Cloned resource</param>
        /// <returns>Cloned resource with new name.</returns>
        SDMessage CreateResource(string storageSystem, SDStorageResource resource, ResourceCloneInfo cloneInfo,
                                 SDSnapshotConnectRequest1 request,
                                 out SDStorageResource clonedResource);

        /// <summary>
        /// Remove resource e.g. Lun, CIFS share etc.
        /// </summary>
        /// <param name="storageSystem">Storage Controller</param>
        /// <param name="resource">Resource</param>
        /// <param name="ignorePathContainVMPCheck">To skiping the volume mapped to VM checks while deleting the lun</param>
        /// <returns>The Result.</returns>
        SDMessage RemoveResource(string storageSystem, SDStorageResource resource, bool ignorePathContainVMPCheck = false);
    }
}
