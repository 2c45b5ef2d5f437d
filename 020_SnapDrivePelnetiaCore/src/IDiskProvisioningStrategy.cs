using System.Collections.Generic;

using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Maps and unmaps LUNs to host nodes and rescans them for provisioning.
    /// </summary>
    public interface IDiskProvisioningStrategy
    {
        /// <summary>
        /// Map the lun to the specified VM.
        /// </summary>
        /// <param name="nodes">The nodes</param>
        /// <param name="param">The storage creation parameter</param>
        /// <param name="lun">The LUN may be discovered lun</param>
        /// <param name="response">The storage creation response. Record any error.</param>
        void MapVirtualDisk(List<string> nodes, StorageCreateParams param, LunBaseType lun, SDProvisionCreateStorageResponse response);

        /// <summary>
        /// Remove map from lun on child and parent
        /// </summary>
        /// <param name="nodes">The nodes</param>
        /// <param name="fileSystem">The file system mapped to the lun and should be removed from mapping tables</param>
        /// <param name="lunPath">The lunpath to find the the LUN.</param>
        /// <param name="storageSystem">The storage controller name</param>
        void DeleteVirtualDisk(List<string> nodes, SDFilesystem fileSystem, string lunPath, string storageSystem);

        /// <summary>
        /// Rescan the specified host.
        /// </summary>
        /// <param name="nodes">Host nodes</param>
        void RescanHypervisor(List<string> nodes);
    }
}
