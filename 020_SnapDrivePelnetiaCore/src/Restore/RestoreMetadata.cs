using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.HostUtilities;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// The resources of one SAN restore request, each checked against its storage footprint and
    /// sorted by how it is restored: on another cluster node, from the primary or the secondary,
    /// a single file or a whole LUN.
    /// </summary>
    public class RestoreMetadata
    {
        private readonly List<SANRestoreResource> resources = new List<SANRestoreResource>();

        /// <summary>
        /// Builds a restore resource for each resource of the request (paired with the snapshot
        /// of the same index), checks its footprint, its kind of restore and, for a LUN, that the
        /// snapshot holds it consistently. The LUN signature of a primary LUN restore is read
        /// before the restore, so that it can be put back afterwards.
        /// </summary>
        public void SortAndValidateResources(SDSnapshotRestoreRequest1 request)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                List<SDStorageResource> storageResources = request.SnapshotRestoreParams
                    .Where(p => p != null && p.StorageResources != null)
                    .SelectMany(p => p.StorageResources).ToList();
                IEnumerable<SDStorageObjectGraph> graphs = ResourceGraphHelper.GetResourceGraphInfo(storageResources, false).ResourceGraph.Values;

                foreach (SnapshotRestoreParam1 param in request.SnapshotRestoreParams)
                {
                    for (int i = 0; i < param.StorageResources.Length; i++)
                    {
                        SANRestoreResource resource = new SANRestoreResource();
                        resource.Resource = param.StorageResources[i];
                        resource.SnapLocator = param.Snapshots[i];
                        resource.ResourceName = resource.Resource.ResourceName;
                        resource.MountPath = PathUtils.GetVolumePathName(resource.ResourceName);

                        resource.ValidateResource(graphs);
                        resource.CheckForFileLevelRestore(param);
                        resource.CheckForSecondaryRestore();
                        if (!resource.IsFileLevelRestore)
                        {
                            resource.CheckForSnapshotConsistency(param);
                            if (!resource.IsSecondaryRestore && IsLocal(resource))
                            {
                                resource.SignatureOld = StorageServiceProviderFactory.GetLunManagementManager(resource.storageSystemLUN.StorageSystemId.Name)
                                    .GetLUNSignature(new GetLunSignatureRequest(resource.storageSystemLUN.StorageSystemId.Name, resource.FilerDiskPath));
                            }
                        }
                        resources.Add(resource);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public List<string> GetDistinctStorageSystems()
        {
            return resources.Select(r => r.StorageSystem).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// Cluster disks owned by another node; their restore is sent to that node.
        /// </summary>
        public IEnumerable<SANRestoreResource> GetRemoteResources()
        {
            return resources.Where(r => !IsLocal(r)).ToList();
        }

        /// <summary>
        /// Local cluster disks, which are put into maintenance during the restore.
        /// </summary>
        public List<SANRestoreResource> GetCSVRestoreResources()
        {
            return Local().Where(r => r.IsShared || r.IsCSV).ToList();
        }

        /// <summary>
        /// Local volumes that are locked and dismounted for the restore, each volume once.
        /// </summary>
        public List<SANRestoreResource> GetDismountResources()
        {
            return Local().Where(r => r.IsDismountVolume())
                .GroupBy(r => r.sdFileSystem.Volume, StringComparer.OrdinalIgnoreCase)
                .Select(g => g.First()).ToList();
        }

        public List<SANRestoreResource> GetPriFLRRestoreResources()
        {
            return Local().Where(r => !r.IsSecondaryRestore && r.IsFileLevelRestore).ToList();
        }

        public List<SANRestoreResource> GetPriLUNRestoreResources()
        {
            return Local().Where(r => !r.IsSecondaryRestore && !r.IsFileLevelRestore).ToList();
        }

        public List<SANRestoreResource> GetSecFLRRestoreResources()
        {
            return Local().Where(r => r.IsSecondaryRestore && r.IsFileLevelRestore).ToList();
        }

        public List<SANRestoreResource> GetSecLUNRestoreResources()
        {
            return Local().Where(r => r.IsSecondaryRestore && !r.IsFileLevelRestore).ToList();
        }

        /// <summary>
        /// LUNs whose signature was read before the restore.
        /// </summary>
        public List<SANRestoreResource> GetLUNSigRestoreResources()
        {
            return Local().Where(r => r.SignatureOld != null).ToList();
        }

        /// <summary>
        /// Closes the volume handles still held from the dismount.
        /// </summary>
        public void CloseVolumeHandles()
        {
            foreach (SANRestoreResource resource in resources)
            {
                if (resource.hVolume != new IntPtr(-1) && resource.hVolume != IntPtr.Zero)
                {
                    DllImports.CloseHandle(resource.hVolume);
                    resource.hVolume = new IntPtr(-1);
                }
            }
        }

        private IEnumerable<SANRestoreResource> Local()
        {
            return resources.Where(IsLocal);
        }

        private static bool IsLocal(SANRestoreResource resource)
        {
            string owner = resource.ClusterResourceOwnerNode;
            if (string.IsNullOrEmpty(owner))
            {
                return true;
            }
            string ownerHost = owner.Split('.')[0];
            return string.Equals(ownerHost, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
