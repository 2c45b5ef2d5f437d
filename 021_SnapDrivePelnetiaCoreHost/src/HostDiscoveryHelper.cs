using System;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.HostUtilities;
using SnapDrive.HostUtilities.DiskDiscovery;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Host
{
	public class HostDiscoveryHelper
	{
		/// <summary>
		/// Get the full list of host fileSystems from the given lists of volumes,
		/// disks, and partitions. Each HostFileSystem contains a set of related 
		/// HostVolume, Partition and Disk objects.
		/// </summary>
		/// <param name="volumes">List of HostVolumes.</param>
		/// <param name="disks">List of Disks.</param>
		/// <param name="partitions">List of Partitions.</param>
		/// <returns>List of HostFileSystem objects.</returns>
		public static List<HostFileSystem> GetHostFileSystemList(List<HostVolume> volumes,
																 List<Disk> disks, 
																 List<Partition> partitions)
		{
			PelnetiaLogger.LogBeginFunction();
			List<HostFileSystem> fileSystems = new List<HostFileSystem>();

			try
			{
				foreach (HostVolume volume in volumes)
				{
					// Volumes with no matching partition or disk are skipped, so the result can be
					// shorter than the input list. Any failure aborts the whole list and is
					// rethrown as PelnetiaException.
					HostFileSystem fileSystem = GetHostFileSystem(volume, disks, partitions);

					if (fileSystem != null)
					{
						fileSystems.Add(fileSystem);
						PelnetiaLogger.LogTrace(String.Format("GetHostFileSystemList: Add fileSystem '{0}'", fileSystem.HostVolume.ObjectId));
					}
					else
					{
						PelnetiaLogger.LogTrace(String.Format("GetHostFileSystemList: no filesystem for {0}", volume.ObjectId));
					}
				}
			}
			catch (Exception e)
			{
				PelnetiaLogger.LogError("GetHostFileSystemList exception", e);
				throw new PelnetiaException(e);
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}

			PelnetiaLogger.LogTrace(String.Format("GetHostFileSystemList: Return {0} fileSystems", fileSystems.Count));

			return fileSystems;
		}

		/// <summary>
		/// Retrieves a particular HostFileSystem for a given volume (htpp://msdn.microsoft.com/en-us/library/windows/desktop/aa363212%28v=vs.85%29.aspx).
		/// </summary>
		/// <param name="volume">volume guid from the device (http://msdn.microsoft.com/en-us/library/windows/desktop/aa363216%28v=vs.85%29.aspx).</param>
		/// <param name="disks">List of Disks.</param>
		/// <param name="partitions">List of Partitions.</param>
		/// <returns>returns the host filesystem if found; null otherwise.</returns>
		public static HostFileSystem GetHostFileSystem(HostVolume volume,
													   List<Disk> disks,
													   List<Partition> partitions)
		{
			PelnetiaLogger.LogBeginFunction();
			HostFileSystem hostFileSystem = null;

			try
			{
				PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: volume.ObjectId = '{0}'", volume.ObjectId));

				// For each volume, search partition with matching access path
				Partition partition = GetPartitionForVolume(volume, partitions);
				
				// A file system is built only when both a partition and its disk are found.
				// Otherwise null is returned.
				if (partition != null)
				{
					PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: partition.DiskId = '{0}', partition.Server = '{1}'", partition.DiskId, partition.Server));

					// For each partition,search disk with matching diskid
					Disk disk = GetDiskForPartition(partition, disks);

					if (disk != null)
					{
						PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: disk.ObjectId = '{0}'", disk.ObjectId));
						hostFileSystem = new HostFileSystem(volume, partition, disk);

						if (partition.AccessPaths != null && partition.AccessPaths.Count > 0)
						{
							PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: fileSystem = (VolumeGuid='{0}', AccessPaths='{1}', DiskID='{2}')", hostFileSystem.HostVolume.ObjectId, String.Join(",", partition.AccessPaths), disk.ObjectId));
						}
						else
						{
							PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: fileSystem = (VolumeGuid='{0}', PartitionGuid='{1}', DiskID='{2}'), Note: Partition has no access path",
								hostFileSystem.HostVolume.ObjectId, partition.Guid, disk.ObjectId));
						}
					}
				}
			}
			catch (Exception e)
			{
				PelnetiaLogger.LogError("GetHostFileSystem exception", e);
				throw new PelnetiaException(e);
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}

			return hostFileSystem;
		}

		/// <summary>
		/// Get partition for volume from the given partition list
		/// </summary>
		/// <param name="volume"></param>
		/// <param name="partitions"></param>
		/// <returns></returns>
		public static Partition GetPartitionForVolume(
			HostVolume volume,
			List<Partition> partitions) 
		{
			PelnetiaLogger.LogBeginFunction();

			try
			{
				// An empty ObjectId is rejected because it is the key matched against access
				// paths. Null or invalid input returns null instead of throwing.
				if (volume == null ||
					String.IsNullOrEmpty(volume.ObjectId) ||
					partitions == null)
				{
					PelnetiaLogger.LogError("Error: Invalid input specified for GetPartitionForVolume");
					return null;
				}

				// Each partition can contains multiple mount points. 
				// Find the partition that contains the specified volume in its mount points
				var result = from partition in partitions
							 where partition.AccessPaths != null && partition.AccessPaths.Contains(volume.ObjectId)
							 select partition;

				// Note that it is possible for a single volume to be present in multiple partitions 
				if (result != null && result.Count() > 0)
				{
					Partition partitionWithAccessPath = result.First();
					if (partitionWithAccessPath.AccessPaths != null)
					{
						PelnetiaLogger.LogTrace(String.Format("GetPartitionForVolume: partition accesspaths = '{0}', server = '{1}'",
							String.Join(",", partitionWithAccessPath.AccessPaths), partitionWithAccessPath.Server));

						// Multiple entries of this type, each containing the Partition Management service's service ID (Section 6.5.5) and 
						// the path to the partition object in the Virtual Disk Service hardware providers' name space. 
						// (Note: Here gets the provider ID might be the partitionWithAccessPath.Id. 
						// http://msdn.microsoft.com/en-us/library/windows/desktop/dd388417(v=VS.85).aspx)
						if (partitionWithAccessPath.Server.ToLower().Equals(System.Environment.MachineName.ToLower()))
						{
							PelnetiaLogger.LogTrace(String.Format("GetPartitionForVolume: return local partition of '{0}'", partitionWithAccessPath.AccessPaths[0]));
							return partitionWithAccessPath;
						}
					}

					// In the case of multiple nodes mounting the same LUN (e.g. CSV), the other nodes in the cluster will
					// each have a HostPartition entry. If the server is remote and the remote server has a HostPartition 
					// with the same GUID, then we have found the right partition. 
					var partitionMatchingRemoteDisk = from partition in partitions
						where partition.Guid.ToUpper().Equals(partitionWithAccessPath.Guid.ToUpper()) && 
							  partition.Server.ToLower().Equals(System.Environment.MachineName.ToLower())
						select partition;

					if (partitionMatchingRemoteDisk != null && partitionMatchingRemoteDisk.Count() > 0)
					{
						// The local partition shares the GUID of the partition that carries the
						// access path but has none of its own, so it receives a copy of those
						// paths and is returned as the local partition for this volume.
						if (partitionMatchingRemoteDisk.First().AccessPaths == null || partitionMatchingRemoteDisk.First().AccessPaths.Count <= 0)
						{
							PelnetiaLogger.LogTrace(String.Format("GetPartitionForVolume: update partition accesspaths"));
							partitionMatchingRemoteDisk.First().AccessPaths = new List<string>(partitionWithAccessPath.AccessPaths);
							PelnetiaLogger.LogTrace(String.Format("GetPartitionForVolume: return local partition of '{0}'", partitionMatchingRemoteDisk.First().AccessPaths[0]));
							return partitionMatchingRemoteDisk.First();
						}

						// If the drive letter is mapped to the shared CSV volume, all local partitions that match
						// the csv patition's guid will be the same. Doesn't matter which one is returned.
						Boolean isSharedCsvDisk = DllImports.ClusterIsPathOnSharedVolume(partitionMatchingRemoteDisk.First().AccessPaths[0]);
						if (isSharedCsvDisk)
						{
							PelnetiaLogger.LogTrace(String.Format("GetPartitionForVolume: return local partition of csv '{0}'", partitionMatchingRemoteDisk.First().AccessPaths[0]));
							return partitionMatchingRemoteDisk.First();
						}

						// When the drive letter is mapped to a remote non shared partition, (The same remote 
						// partition as result.First())contine to return it.
						PelnetiaLogger.LogTrace(String.Format("GetPartitionForVolume: return remote partition of remote disk '{0}'", partitionWithAccessPath.AccessPaths[0]));
						// The local partition has its own paths but is not on a shared volume, so
						// the remote partition that first matched the volume is returned instead
						// of the local one.
						return result.First();
					}
				}

				PelnetiaLogger.LogTrace(String.Format("GetPartitionForVolume: return null since cannnot find partition for volume '{0}'", volume.ObjectId));
			}
			catch (Exception e)
			{
				PelnetiaLogger.LogError("GetPartitionForVolume exception", e);
				throw new PelnetiaException(e);
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}

			return null;
		}

		/// <summary>
		/// Get disk for partition from the given disk list
		/// </summary>
		/// <param name="partition">The partition to match</param>
		/// <param name="disks">List of disks</param>
		/// <returns>matching disk if found; null otherwise</returns>
		public static Disk GetDiskForPartition(Partition partition, List<Disk> disks)
		{
			PelnetiaLogger.LogBeginFunction();

			PelnetiaLogger.LogTrace(String.Format("partition.DiskId: {0}", partition != null ? partition.DiskId : null));
			
			try
			{
				// The disk is matched by exact, case-sensitive equality of disk ObjectId and
				// partition DiskId. If several disks match, the first one wins.
				if (partition == null ||
					String.IsNullOrEmpty(partition.DiskId) ||
					disks == null)
				{
					PelnetiaLogger.LogError("Error: Invalid input specified for GetDiskForPartition");
					return null;
				}

				var result = from disk in disks
							 where (disk.ObjectId == partition.DiskId)
							 select disk;

				if (result != null && result.Count() > 0)
				{
					return result.First();
				}

				PelnetiaLogger.LogError(String.Format("Error: Could not find disk for partition [DiskId: {0}]", partition.DiskId));

				return null;
			}
			catch (Exception e)
			{
				PelnetiaLogger.LogError("GetDiskForPartition exception", e);
				throw new PelnetiaException(e);
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}

		/// <summary>
		/// This method builds a storage graph with host dataset based on HostFileSystem
		/// </summary>
		/// <param name="fileSystem"> host filesystem </param>
		/// <returns> storage footprint </returns>
		public static SDStorageObjectGraph GetStorageGraph(HostFileSystem fileSystem, Boolean getLunUUID = false)
		{
			PelnetiaLogger.LogBeginFunction();
			SDStorageObjectGraph graph = null;

			try
			{
				if (fileSystem == null ||
					fileSystem.Disk == null ||
					fileSystem.HostVolume == null ||
					fileSystem.Partition == null)
				{
					PelnetiaLogger.LogError("Error: Invalid input specified for GetStorageGraph");
					return null;
				}
				// Retrieve SDFilesystem and get storage system LUN based on the fileSystem
				SDFilesystem localHostResource = GetSdFileSystem(fileSystem);
				SDStorageSystemLUN localStorageResource = GetLun(fileSystem, getLunUUID);

				// Build a storage graph with SDFilesystem,SDStorageSystemLUN
				graph = new SDStorageObjectGraph(localHostResource);

				SDStorageFootprint footprint = new SDStorageFootprint(localHostResource,
							localStorageResource);

				graph.AddEdge(footprint);				
				
				if (footprint.HostResource != null)
				{
					PelnetiaLogger.LogTrace(String.Format("GetStorageGraph: graph.AddEdge( HostResource: {0})", footprint.HostResource.ResourceName));
				}
				else
				{
					PelnetiaLogger.LogTrace("GetStorageGraph: HostResource is null");
				}
				if (footprint.StorageSystemResource != null)
				{
					PelnetiaLogger.LogTrace(String.Format("GetStorageGraph: graph.AddEdge( StorageSystemResource {0})", footprint.StorageSystemResource.ResourceName));
				}
				else
				{
					PelnetiaLogger.LogTrace("GetStorageGraph: StorageSystemResource is null");
				}
				// VirtualResource is assigned after the edge has already been added to the graph,
				// so it relies on the footprint being the same instance the graph holds.
				footprint.VirtualResource = fileSystem.VirtualDisk;
			}
			catch (Exception e)
			{
				// Unlike the other helpers, this overload swallows exceptions, including
				// PelnetiaException from GetSdFileSystem and GetLun, and returns null or a partly built
				// graph.
				PelnetiaLogger.LogError("GetStorageGraph exception", e);
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}

			return graph;
		}

		/// <summary>
		/// Fill Storage System LUN content based on fileSystem.LunInfo
		/// </summary>
		/// <param name="fileSystem">HostFilesystem</param>
		/// <returns>SDStorageSystemLUN</returns>
		private static SDStorageSystemLUN GetLun(HostFileSystem fileSystem, Boolean getLunUuid)
		{
			PelnetiaLogger.LogBeginFunction();
			SDStorageSystemLUN storageLun = null;

			try
			{
				if (fileSystem == null ||
					fileSystem.LunInfo == null ||
					String.IsNullOrEmpty(fileSystem.LunInfo.FilerName))
				{
					PelnetiaLogger.LogError("Invalid input specified for GetLun");
					return null;
				}

				storageLun = new SDStorageSystemLUN();
				storageLun.LunPath = fileSystem.LunInfo.LunPath;
				// ResourceName takes the form filer:lunpath, for example a filer "f1" with path
				// "/vol/v1/lun1" gives "f1:/vol/v1/lun1".
				storageLun.ResourceName = fileSystem.LunInfo.FilerName + ":" + storageLun.LunPath;
				storageLun.Size = fileSystem.LunInfo.Size;

				storageLun.Volume = new SDStorageVolume();
				storageLun.Volume.Vserver = fileSystem.LunInfo.FilerName;
				storageLun.Volume.Name = storageLun.Volume.ResourceName = PathUtils.GetVolumeNameFromLunPath(fileSystem.LunInfo.LunPath);
                storageLun.StorageSystemId = StorageSystemManager.GetStorageSystemId(fileSystem.LunInfo.FilerName);
                // This cast assumes LunInfo derives from LunBaseType; any other type throws
                // InvalidCastException, which is rethrown as PelnetiaException.
                storageLun.IgroupName = ((LunBaseType)fileSystem.LunInfo).IGroupName;
                // Fetching the UUID requires a call to the storage system, so it is made only on
                // request. A failure here fails the whole LUN lookup.
                if(getLunUuid)
                {
                    var request = new GetLunInfoRequest();
                                           request.StorageSystem = fileSystem.LunInfo.FilerName;
                                           request.Path = fileSystem.LunInfo.LunPath;

                    var response = StorageServiceProviderFactory.GetLunManagementManager(((LunBaseType) fileSystem.LunInfo).FilerName).GetLunInfo(request);

                    storageLun.Uuid = response.LunInfo.uuid;
                }
			}
			catch (Exception e)
			{
				PelnetiaLogger.LogError("GetLun exception", e);
				throw new PelnetiaException(e);
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}

			return storageLun;
		}

		/// <summary>
		/// Fill Storage System SDFilesystem content based on host filesystem
		/// </summary>
		/// <param name="fileSystem">HostFilesystem</param>
		/// <returns>SDFilesystem</returns>
		public static SDFilesystem GetSdFileSystem(HostFileSystem fileSystem)
		{
			PelnetiaLogger.LogBeginFunction();
			SDFilesystem sdFileSystem = null;

			try
			{
				// BeginFunction is logged twice, but EndFunction only once.
				PelnetiaLogger.LogBeginFunction();
				sdFileSystem = new SDFilesystem();
				// No null checks are made here; a missing HostVolume, Disk or Partition throws,
				// and the error is rethrown as PelnetiaException.
				sdFileSystem.Volume = fileSystem.HostVolume.ObjectId;

				#region Disk Resource
				sdFileSystem.DiskSerialNumber = fileSystem.Disk.SerialNumber;
				sdFileSystem.PortNumber = fileSystem.Disk.PortNumber;

                sdFileSystem.BusNumber = fileSystem.Disk.BusNumber;
                sdFileSystem.TargetID = fileSystem.Disk.TargetID;
				sdFileSystem.Lun = fileSystem.Disk.Lun;
				sdFileSystem.DiskID = (Int32)fileSystem.Disk.Number;
				sdFileSystem.GaldaLorDisk = fileSystem.LunInfo == null ? false : true;
				sdFileSystem.BootOrSystemDisk = fileSystem.Disk.IsBoot;
				sdFileSystem.VolumeHasRWSFiles = false;
				sdFileSystem.VolumeHasMountPoints = true;
				sdFileSystem.HasNTFS = true;

				// ResourceName precedence, lowest to highest: the volume ObjectId, then the first
				// access path, then the CSV reparse point.
				sdFileSystem.ResourceName = sdFileSystem.Volume;
				sdFileSystem.Mount = new String[1];
				if (fileSystem.Partition.AccessPaths != null && fileSystem.Partition.AccessPaths.Count > 0)
				{
					sdFileSystem.Mount[0] = fileSystem.Partition.AccessPaths[0];
					sdFileSystem.ResourceName = sdFileSystem.Mount[0];
				}
				if (fileSystem.HostVolume.IsCSV != null) sdFileSystem.CSVDisk = fileSystem.HostVolume.IsCSV;
				else sdFileSystem.CSVDisk = false;
				if (sdFileSystem.CSVDisk == true)
				{
					sdFileSystem.CSVReparsePoint = fileSystem.HostVolume.CSVReparsePoint;
					sdFileSystem.ResourceName = sdFileSystem.CSVReparsePoint;
				}

				sdFileSystem.Shared = fileSystem.Disk.IsClustered;
				sdFileSystem.ClusterResourceName = fileSystem.Disk.ClusterResourceName;
				sdFileSystem.ClusterResourceOwnerGroup = fileSystem.Disk.ClusterResourceOwnerGroup;
				sdFileSystem.ClusterResourceOwnerNode = fileSystem.Disk.ClusterResourceOwnerNode;
				sdFileSystem.Snapshot = false;
				sdFileSystem.HyperVPassthrough = false;
				sdFileSystem.IsVMDKBased = false;

				// Set Vmware fields for FCP
				sdFileSystem.DataStoreName = fileSystem.Disk.DataStoreName;
				sdFileSystem.RdmFileName = fileSystem.Disk.RdmFileName;
				sdFileSystem.IsRawDeviceMapping = fileSystem.Disk.IsRawDeviceMapping;

				sdFileSystem.ResourceType = ResourceType.SDStorageLunPath;
				// The reparse point is copied back after slash normalization so that it stays
				// identical to ResourceName on CSV disks.
				sdFileSystem.ResourceName = PathUtils.AddSlashForMountPointPath(sdFileSystem.ResourceName);

				if (sdFileSystem.CSVDisk.Value == true)
				{
					sdFileSystem.CSVReparsePoint = sdFileSystem.ResourceName;
				}
				#endregion

				#region Partition Resource
				// A GPT type takes precedence over MBR. When neither is present, PartitionType is
				// left unset.
				if (fileSystem.Partition != null)
				{
					if (String.IsNullOrEmpty(fileSystem.Partition.GptType) == false)
					{
						sdFileSystem.PartitionType = PartitionStyle.GPT;
					}
					else if (fileSystem.Partition.MbrType != null)
					{
						sdFileSystem.PartitionType = PartitionStyle.MBR;
					}
				}
				#endregion

				sdFileSystem.DiskInstanceName = fileSystem.Disk.ObjectId;
			}
			catch (Exception e)
			{
				PelnetiaLogger.LogError("GetSdFileSystem exception", e);
				throw new PelnetiaException(e);
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}

			return sdFileSystem;
		}		

        /// <summary>
        /// This method builds the storage graph for restore operation.
        /// In restore case, the backup config file will contain the LUN size of the snapshot, 
        /// which is different from the LUN size of the original one to restore. 
        /// So HostFileSystem.LunInfo is not available in restore case
        /// </summary>
        /// <param name="diskResource"></param>
        /// <returns>SDStorageObjectGraph</returns>
        public static SDStorageObjectGraph GetStorageGraph(DiskResource diskResource)
        {
            PelnetiaLogger.LogBeginFunction();
            SDStorageObjectGraph storageGraph = null;

            try
            {
                if (diskResource == null)
                {
                    PelnetiaLogger.LogError("Error: Invalid input specified for GetStorageGraph");
                    return null;
                }

                // host resource:
                SDFilesystem hostResource = VdsSupportUtils.GetSanStorageFootprintHostResource(diskResource);

                // storage system resource:
                String storageSystemMode = StorageSystemManager.GetStorageSystemMode(diskResource.ControllerName);
                SDStorageSystemLUN backingStorageResource = VdsSupportUtils.GetSanStorageFootprintStorageSystemResource(diskResource, storageSystemMode);

                // get major and minor ontapi version of storage system
                StorageSystemVersion storageSystemVersion;
                // Without a controller name, no ONTAPI version is set on the storage system id.
                if (!String.IsNullOrEmpty(diskResource.ControllerName))
                {
                    storageSystemVersion = StorageSystemVersionCache.GetStorageSystemVersion(diskResource.ControllerName);
                    backingStorageResource.StorageSystemId.OntapiMajorVersion = storageSystemVersion.MajorVersion;
                    backingStorageResource.StorageSystemId.OntapiMinorVersion = storageSystemVersion.MinorVersion;
                }

                // create footprint:
                SDStorageFootprint footprint = new SDStorageFootprint(hostResource, backingStorageResource);

                footprint.VirtualResource = diskResource.VirtualDisk;

                // return graph:
                storageGraph = new SDStorageObjectGraph(hostResource);
                storageGraph.AddEdge(footprint);
                if (footprint.HostResource != null)
                {
                    PelnetiaLogger.LogTrace(String.Format("graph.AddEdge( HostResource: {0})", footprint.HostResource.ResourceName));
                }
                else
                {
                    PelnetiaLogger.LogTrace("HostResource is null");
                }
                if (footprint.StorageSystemResource != null)
                {
                    PelnetiaLogger.LogTrace(String.Format("graph.AddEdge( StorageSystemResource {0})", footprint.StorageSystemResource.ResourceName));
                }
                else
                {
                    PelnetiaLogger.LogTrace("StorageSystemResource is null");
                }
                
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed here; callers receive null or a graph built
                // only up to the failure point.
                PelnetiaLogger.LogError("GetStorageGraph exception", e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return storageGraph;
        }
    }
}
