/*
 * Each public operation validates its request and then works through several services: LUN
 * management for the storage system named in the request or found behind the mount path, host disk
 * rescans, partition strategies and cluster helpers. Check turns a nonzero SDError from any step
 * into an exception, so one catch handles every failure. Fail gathers per-item failures into a
 * single response message. The item loop stops at the first failure only when AbortOnError is set,
 * and create, connect and disconnect still return the items that finished. Mount paths are
 * resolved to a file system and LUN pair through GetFootprint before expand, resize and removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Host.FileSystemManagement;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Provisions LUN backed disks of this host (or its cluster): creates or connects the LUN,
    /// maps it through the host's igroup, brings the disk up with its file system at the mount
    /// path, and takes all of that down again; also grows a disk with its LUN. Every call returns
    /// its outcome in the response message (0, or 102 and the reason).
    /// </summary>
    public static class DiskProvisioningManager
    {
        /// <summary>
        /// The SDError code Fail writes for every failure in this class. Check treats any nonzero
        /// code returned by a step as a failure.
        /// </summary>
        private const int Failure = 102;

        /// <summary>
        /// The plain create path: for each item, a new LUN, its mapping and a new NTFS file system.
        /// </summary>
        public static SDProvisionCreateStorageResponse SDProvisionCreateStorage(SDProvisionCreateStorageRequest request)
        {
            return SDProvisionCreateStorage(request, DiskOperationContext.CreateDisk);
        }

        /// <summary>
        /// For CreateDisk the LUN is made and gets a new file system; in the other contexts (a
        /// clone to mount) the LUN exists and its file system is mounted.
        /// </summary>
        public static SDProvisionCreateStorageResponse SDProvisionCreateStorage(SDProvisionCreateStorageRequest request, DiskOperationContext context)
        {
            var response = new SDProvisionCreateStorageResponse();
            response.Message = new SDMessage();
            // Filled only with items that finished. After a partial failure the caller gets these
            // alongside the failure message.
            var created = new List<CreatedStorage>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                HostDetails host;
                // Resolves the target host (a single host or a cluster with its nodes) used by
                // every item. A throw here skips all items and leaves CreatedStorage empty.
                DiskProvisioningHelper.PreProcessandValidateCreateRequest(request, context, out host);
                foreach (StorageCreateParams param in request.StorageCreateParams)
                {
                    try
                    {
                        created.Add(CreateStorage(param, context, host));
                    }
                    catch (Exception ex)
                    {
                        Fail(response.Message, ex);
                        // Without AbortOnError the remaining items are still tried, and their
                        // errors are appended to the same message.
                        if (request.AbortOnError)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fail(response.Message, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            response.CreatedStorage = created.ToArray();
            return response;
        }

        /// <summary>
        /// Takes the disk of each file system off the host, removes its LUN mappings and deletes
        /// the LUN.
        /// </summary>
        public static SDProvisionDeleteStorageResponse SDProvisionDeleteStorage(SDProvisionDeleteStorageRequest request)
        {
            var response = new SDProvisionDeleteStorageResponse();
            response.Message = new SDMessage();
            // Passes deleteLun true. Only the message is returned; the list of removed items is
            // dropped.
            RemoveStorage(request.StorageDisconnectParams, request.AbortOnError, response.Message, true);
            return response;
        }

        /// <summary>
        /// Takes the disk of each file system off the host and removes its LUN mappings; the LUN
        /// stays.
        /// </summary>
        public static SDProvisionDisconnectStorageResponse SDProvisionDisconnectStorage(SDProvisionDisconnectStorageRequest request)
        {
            var response = new SDProvisionDisconnectStorageResponse();
            response.Message = new SDMessage();
            try
            {
                DiskProvisioningHelper.ValidateDisconnectRequest(request);
                // The list holds only the file systems that were fully removed; the errors for the
                // rest are in response.Message.
                response.DisconnectedStorage = RemoveStorage(request.StorageDisconnectParams, request.AbortOnError, response.Message, false).ToArray();
            }
            catch (Exception ex)
            {
                Fail(response.Message, ex);
            }
            return response;
        }

        /// <summary>
        /// Maps existing LUNs (or LUNs in snapshots) to this host and mounts their file systems.
        /// </summary>
        public static SDProvisionConnectStorageResponse SDProvisionConnectStorage(SDProvisionConnectStorageRequest request)
        {
            var response = new SDProvisionConnectStorageResponse();
            response.Message = new SDMessage();
            var connected = new List<ConnectedStorage>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                DiskProvisioningHelper.ValidateConnectRequest(request);
                foreach (StorageConnectParams param in request.StorageConnectParams)
                {
                    try
                    {
                        // With JustConnect the LUN is mapped and the host rescanned, but the disk
                        // is not mounted.
                        connected.Add(ConnectStorage(param, request.JustConnect));
                    }
                    catch (Exception ex)
                    {
                        Fail(response.Message, ex);
                        if (request.AbortOnError)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fail(response.Message, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            response.ConnectedStorage = connected.ToArray();
            return response;
        }

        /// <summary>
        /// Grows the LUN behind the mount path by the requested size, then the partition on it.
        /// </summary>
        public static SDProvisionExpandStorageResponse SDProvisionExpandStorage(SDProvisionExpandStorageRequest request)
        {
            var response = new SDProvisionExpandStorageResponse();
            response.Message = new SDMessage();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                StorageExpandParams param = request.StorageExpandParams;
                // A zero ExpandSize is rejected, so every call that passes this check asks for
                // growth.
                if (param == null || string.IsNullOrEmpty(param.MountPath) || param.ExpandSize == 0)
                {
                    throw new PelnetiaException("Invalid input specified for expanding storage");
                }
                SDFilesystem fileSystem;
                SDStorageSystemLUN lun;
                GetFootprint(param.MountPath, out fileSystem, out lun);
                // The new size is the current LUN size plus the increment, with a missing size
                // counting as 0. For example, a LUN of size 100 with ExpandSize 50 is resized to
                // 150.
                ulong newSize = (lun.Size ?? 0) + param.ExpandSize;
                string storageSystem = lun.StorageSystemId.Identity;

                var resize = StorageServiceProviderFactory.GetLunManagementManager(storageSystem).ResizeLUN(
                    new ResizeLunRequest { StorageSystem = storageSystem, Path = lun.LunPath, NewSize = newSize });
                // The order matters. The host sees the larger disk only after the LUN resize and
                // the rescan that follows, and only then does GetSupportedSize report the new
                // maximum.
                Check(resize.Result);

                // Expansion works on the local machine only, even for a file system marked shared.
                string host = Environment.MachineName;
                DiskManager.Rescan(host);
                Disk disk;
                StorageManagementHelper.GetDiskByDiskSerialNumber(host, fileSystem.DiskSerialNumber, out disk);
                IPartitionManagementStrategy partitions = PartitionManagementStrategyManager.GetStrategy(host);
                GetSupportedSizeResponse supported = partitions.GetSupportedSize(new GetSupportedSizeRequest { Disk = disk, Host = host });
                Check(supported.Result);
                // The partition is grown to the largest size the strategy supports, not to
                // newSize. The file system size reported back can therefore differ from the LUN
                // size.
                Check(partitions.ResizeDisk(new ResizeDiskRequest { Disk = disk, Host = host, Size = supported.maxSize }).Result);

                response.ExpandedStorage = new ConnectedStorage
                {
                    LunInformation = new LunInformation { StorageSystemName = storageSystem, LunName = lun.LunPath, LunSize = newSize, LunSizeSpecified = true },
                    HostFileSystem = ToFileSystem(param.MountPath, fileSystem.Shared == true, supported.maxSize)
                };
            }
            catch (Exception ex)
            {
                Fail(response.Message, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Tells how far the LUN behind the mount path can grow: its current size and LUN
        /// information, with the room its volume leaves.
        /// </summary>
        public static SDProvisionCanExpandStorageResponse SDProvisionCanExpandStorage(SDProvisionCanExpandStorageRequest request)
        {
            var response = new SDProvisionCanExpandStorageResponse();
            response.Message = new SDMessage();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                StorageExpandInfo info = request.StorageExpandInfo;
                // Only the first mount path is examined.
                if (info == null || info.FileSystemInfo == null || info.FileSystemInfo.MountPaths == null || info.FileSystemInfo.MountPaths.Length == 0)
                {
                    throw new PelnetiaException("Invalid input specified for checking whether storage can be expanded");
                }
                SDFilesystem fileSystem;
                SDStorageSystemLUN lun;
                GetFootprint(info.FileSystemInfo.MountPaths[0], out fileSystem, out lun);
                string storageSystem = lun.StorageSystemId.Identity;
                var maxSize = StorageServiceProviderFactory.GetLunManagementManager(storageSystem).GetLUNMaxSize(
                    new GetLUNMaxSizeRequest { StorageSystem = storageSystem, Path = lun.LunPath });
                Check(maxSize.Result);

                info.Shared = fileSystem.Shared == true;
                info.SharedSpecified = true;
                info.CurrentSize = lun.Size ?? 0;
                // LunSize here carries the largest size the LUN can reach, clamped to 0 when the
                // storage reports a negative value; CurrentSize holds the present size.
                info.LunInfo = new LunInformation
                {
                    StorageSystemName = storageSystem,
                    LunName = lun.LunPath,
                    LunSize = (ulong)Math.Max(maxSize.SizeWithSnapshotReserve, 0),
                    LunSizeSpecified = true
                };
                response.StorageExpandInfo = info;
                // Room is judged on SizeWithSnapshotReserve, and a maximum equal to or below the
                // current size counts as no room. SDError is then set to Failure while
                // StorageExpandInfo is still returned filled in.
                if (maxSize.SizeWithSnapshotReserve <= (long)info.CurrentSize)
                {
                    response.Message.SDError = Failure;
                    response.Message.Message = string.Format("The volume of LUN {0} has no room to expand it", lun.LunPath);
                }
            }
            catch (Exception ex)
            {
                Fail(response.Message, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// The smallest and largest size the partition at the mount path can be given.
        /// </summary>
        public static SDProvisionGetResizeDiskLimitResponse SDProvisionGetResizeDiskLimit(SDProvisionGetResizeDiskLimitRequest request)
        {
            var response = new SDProvisionGetResizeDiskLimitResponse();
            response.Message = new SDMessage();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDFilesystem fileSystem;
                SDStorageSystemLUN lun;
                GetFootprint(request.MountPath, out fileSystem, out lun);
                // With ResourceOwnerNode set, the disk is looked up on the cluster node that owns
                // the resource. Otherwise, or when no owner node is recorded, it is looked up on
                // this machine.
                string host = request.ResourceOwnerNode && !string.IsNullOrEmpty(fileSystem.ClusterResourceOwnerNode)
                    ? fileSystem.ClusterResourceOwnerNode
                    : Environment.MachineName;
                Disk disk;
                StorageManagementHelper.GetDiskByDiskSerialNumber(host, fileSystem.DiskSerialNumber, out disk);
                GetSupportedSizeResponse supported = PartitionManagementStrategyManager.GetStrategy(host)
                    .GetSupportedSize(new GetSupportedSizeRequest { Disk = disk, Host = host });
                Check(supported.Result);
                response.MinSize = supported.minSize;
                response.MaxSize = supported.maxSize;
            }
            catch (Exception ex)
            {
                Fail(response.Message, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Provisions one item. For CreateDisk it first creates the LUN. It then sets up the igroup
        /// and port set, maps the LUN, optionally maps it as a raw device, rescans, and formats or
        /// mounts the disk, adding it to the cluster when shared. Only the first LunInfo entry and
        /// the first mount path are used.
        /// </summary>
        private static CreatedStorage CreateStorage(StorageCreateParams param, DiskOperationContext context, HostDetails host)
        {
            // The igroup, port set and mapping steps report their failures in a response message.
            var response = new SDProvisionCreateStorageResponse();
            response.Message = new SDMessage();
            LunInformation lunInfo = param.LunInfo[0];
            string storageSystem = lunInfo.StorageSystemName;
            LunManagement lunManagement = StorageServiceProviderFactory.GetLunManagementManager(storageSystem);
            string mountPath = param.FileSystemInfo != null && param.FileSystemInfo.MountPaths != null && param.FileSystemInfo.MountPaths.Length > 0
                ? param.FileSystemInfo.MountPaths[0]
                : null;

            // Records that this call made the LUN, so the catch below removes only a LUN it
            // created and never an existing LUN that is being connected.
            bool lunCreated = false;
            if (context == DiskOperationContext.CreateDisk)
            {
                var createLun = lunManagement.CreateLUN(new CreateLunRequest
                {
                    StorageSystem = storageSystem,
                    Path = lunInfo.LunName,
                    Size = lunInfo.LunSize.ToString(),
                    OsType = DiskProvisioningHelper.IdentifyLunOSType(param),
                    Unreserved = !param.SpaceReserve
                });
                // A CreateLUN failure throws before the try block, so no cleanup runs for a LUN
                // that was never made.
                Check(createLun.Result);
                lunCreated = true;
            }

            try
            {
                string iGroup;
                string currentPortSet;
                DiskProvisioningHelper.ProcessIgroupAndInitiators(param, context, response, host, out iGroup, out currentPortSet);
                // These helpers write errors into response.Message instead of throwing. Checking
                // after each one stops later steps from running on a failed igroup or port set.
                Check(response.Message);
                DiskProvisioningHelper.ProcessPortSet(param, context, response, host, iGroup, currentPortSet);
                Check(response.Message);

                var mapping = lunManagement.CreateLUNMapping(new CreateLunMappingRequest { StorageSystem = storageSystem, Path = lunInfo.LunName, Igroup = iGroup });
                Check(mapping.Result);
                Lun lun = mapping.LunInfo;

                // A cluster maps and connects on all of its nodes. A lone host uses only the
                // target host, as does a cluster whose Nodes list is null.
                List<string> nodes = host.IsCluster && host.Nodes != null ? host.Nodes : new List<string> { host.TargetHost };
                if (param.RawDeviceMapping == true)
                {
                    IDiskProvisioningStrategy rdm = new VMWareRDMProvisioningStrategy();
                    rdm.MapVirtualDisk(nodes, param, lun, response);
                    Check(response.Message);
                }
                // The rescan after mapping makes the new LUN show up as a host disk before
                // partitioning.
                DiskManager.Rescan(host);

                IPartitionManagementStrategy partitions = PartitionManagementStrategyManager.GetStrategy(host.TargetHost);
                // The size reported back is the requested LUN size, not the size of the formatted
                // volume.
                ulong size = lunInfo.LunSize;
                if (context == DiskOperationContext.CreateDisk)
                {
                    // Formats NTFS at the maximum size. The partition style defaults to GPT unless
                    // the request specifies one, and a drive letter is assigned only when a mount
                    // path was given.
                    var fileSystem = partitions.CreateWindowsFileSystem(new CreateWindowsFileSystemRequest
                    {
                        Host = host.TargetHost,
                        Lun = lun,
                        PartitionStyle = param.HostVolumeInfo != null && param.HostVolumeInfo.VolumeType != null && param.HostVolumeInfo.VolumeType.PartitionSpecified
                            ? param.HostVolumeInfo.VolumeType.Partition
                            : PartitionStyle.GPT,
                        UseMaximumSize = true,
                        DriveLetter = mountPath,
                        AssignDriveLetter = !string.IsNullOrEmpty(mountPath),
                        FileSystem = "NTFS",
                        FileSystemLabel = param.FileSystemInfo != null ? param.FileSystemInfo.Label : null,
                        ClusterSize = param.FileSystemInfo != null ? param.FileSystemInfo.AllocationUnitSize : null
                    });
                    Check(fileSystem.Result);
                }
                else
                {
                    // For any other context the LUN already holds a file system. The disk is found
                    // by the LUN serial number and mounted at the path.
                    var connect = partitions.ConnectDisk(new ConnectDiskRequest(host.TargetHost, lun.SerialNumber, mountPath, host.IsCluster, nodes));
                    Check(connect.Result);
                }

                // Cluster registration needs both a shared disk and a clustered host; a shared
                // disk on a single host is left as it is.
                if (param.SharedDisk && host.IsCluster)
                {
                    AddToCluster(host, lun.SerialNumber, param);
                }
                return new CreatedStorage { HostFileSystem = ToFileSystem(mountPath, param.SharedDisk, size) };
            }
            catch
            {
                // Cleanup removes the mapping and then the LUN. If either cleanup call throws,
                // that exception propagates in place of the original one.
                if (lunCreated)
                {
                    PelnetiaLogger.LogTrace(string.Format("Removing LUN {0} after the failed provisioning", lunInfo.LunName));
                    DiskProvisioningHelper.DeleteLunMapping(lunInfo.LunName, storageSystem);
                    lunManagement.DeleteLUN(new DeleteLunRequest { StorageSystem = storageSystem, Path = lunInfo.LunName });
                }
                // Rethrows so the caller records the failure for this item.
                throw;
            }
        }

        /// <summary>
        /// Maps one existing LUN, or the LUN inside a named snapshot, to this machine and mounts it
        /// unless justConnect is set.
        /// </summary>
        private static ConnectedStorage ConnectStorage(StorageConnectParams param, bool justConnect)
        {
            string storageSystem = param.StorageSystemName;
            LunManagement lunManagement = StorageServiceProviderFactory.GetLunManagementManager(storageSystem);
            string lunPath = param.LunPath;
            // With FromSnapshot and a snapshot name, the path is rewritten to the LUN's path
            // inside that snapshot, and every later step maps and reports that path. FromSnapshot
            // without a name uses the live LUN path.
            if (param.FromSnapshot && !string.IsNullOrEmpty(param.SnapshotName))
            {
                string pathInSnapshot = string.Empty;
                PathUtils.MakeDOTPathInSnapshot(param.LunPath, false, param.SnapshotName, ref pathInSnapshot);
                lunPath = pathInSnapshot;
            }

            string host = Environment.MachineName;
            string iGroup = param.iGroupNames != null && param.iGroupNames.Length > 0 ? param.iGroupNames[0] : null;
            // An already mapped LUN skips mapping and needs no igroup. Otherwise the first igroup
            // name is used, and a missing one is an error.
            if (!param.AlreadyMapped)
            {
                if (string.IsNullOrEmpty(iGroup))
                {
                    throw new PelnetiaException(string.Format("No igroup is given to map LUN {0}", lunPath));
                }
                Check(lunManagement.CreateLUNMapping(new CreateLunMappingRequest { StorageSystem = storageSystem, Path = lunPath, Igroup = iGroup }).Result);
            }

            // LUN details are read after mapping to get the serial number that identifies the host
            // disk and the size that is reported back.
            var lunResponse = lunManagement.GetLunInfo(new GetLunInfoRequest { StorageSystem = storageSystem, Path = lunPath });
            Check(lunResponse.Result);
            Lun lun = lunResponse.LunInfo;

            DiskManager.Rescan(host);
            string mountPath = param.FileSystemParams != null && param.FileSystemParams.MountPaths != null && param.FileSystemParams.MountPaths.Length > 0
                ? param.FileSystemParams.MountPaths[0]
                : null;
            // The connect always targets this machine alone, with no cluster nodes.
            if (!justConnect)
            {
                var connect = PartitionManagementStrategyManager.GetStrategy(host).ConnectDisk(new ConnectDiskRequest(host, lun.SerialNumber, mountPath, false, new List<string> { host }));
                Check(connect.Result);
            }

            return new ConnectedStorage
            {
                LunInformation = new LunInformation { StorageSystemName = storageSystem, LunName = lunPath, LunSize = lun.Size, LunSizeSpecified = true },
                HostFileSystem = ToFileSystem(mountPath, param.SharedDisk, lun.Size),
                message = new SDMessage()
            };
        }

        /// <summary>
        /// For each file system: dismounts its volume and takes it off the host, removes it from
        /// the cluster when shared, removes the mappings of its LUN and, when asked, the LUN.
        /// </summary>
        private static List<ConnectedStorage> RemoveStorage(StorageDisconnectParams[] parameters, bool abortOnError, SDMessage message, bool deleteLun)
        {
            var removed = new List<ConnectedStorage>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Empty input fails the whole call: Fail marks the message and an empty list is
                // returned.
                if (parameters == null || parameters.Length == 0)
                {
                    throw new PelnetiaException("Invalid input specified for removing storage");
                }
                foreach (StorageDisconnectParams param in parameters)
                {
                    try
                    {
                        SDFilesystem fileSystem;
                        SDStorageSystemLUN lun;
                        GetFootprint(param.FileSystemName, out fileSystem, out lun);
                        string storageSystem = lun.StorageSystemId.Identity;

                        // Only a shared CSV disk is taken out of the cluster shared volumes here;
                        // a shared disk that is not a CSV goes straight to dismount.
                        if (fileSystem.Shared == true && !string.IsNullOrEmpty(fileSystem.ClusterResourceName))
                        {
                            var cluster = new ClusterWrapper();
                            if (fileSystem.CSVDisk == true)
                            {
                                cluster.RemoveStorageResourceFromCSV(fileSystem.ClusterResourceName, null);
                            }
                        }

                        // The order is dismount, then unmap, then delete, so the host releases the
                        // disk before the LUN goes away. A failed dismount stops this item before
                        // any change to storage.
                        SDMessage dismount = FileSystemManager.DismountVolumeAndUninstallDevice(fileSystem);
                        Check(dismount);
                        DiskProvisioningHelper.DeleteLunMapping(lun.LunPath, storageSystem);
                        if (deleteLun)
                        {
                            Check(StorageServiceProviderFactory.GetLunManagementManager(storageSystem)
                                .DeleteLUN(new DeleteLunRequest { StorageSystem = storageSystem, Path = lun.LunPath }).Result);
                        }
                        // LunSizeSpecified follows whether the LUN size was known; a missing size
                        // is reported as 0.
                        removed.Add(new ConnectedStorage
                        {
                            LunInformation = new LunInformation { StorageSystemName = storageSystem, LunName = lun.LunPath, LunSize = lun.Size ?? 0, LunSizeSpecified = lun.Size.HasValue },
                            HostFileSystem = ToFileSystem(param.FileSystemName, fileSystem.Shared == true, lun.Size ?? 0),
                            message = new SDMessage()
                        });
                    }
                    catch (Exception ex)
                    {
                        Fail(message, ex);
                        if (abortOnError)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fail(message, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return removed;
        }

        /// <summary>
        /// The host file system at the path and the LUN behind it.
        /// </summary>
        private static void GetFootprint(string path, out SDFilesystem fileSystem, out SDStorageSystemLUN lun)
        {
            // The path gives a storage resource, its resource graph gives the first footprint, and
            // that footprint pairs the host file system with its LUN.
            SDStorageResource resource = PathUtils.GetStorageResourceFromPath(path);
            if (resource == null)
            {
                throw new PelnetiaException(string.Format("No file system is mounted at {0}", path));
            }
            SDStorageObjectGraph graph = ResourceGraphHelper.GetResourceGraphInfo(new List<SDStorageResource> { resource }, false)
                .ResourceGraph.Values.FirstOrDefault();
            SDStorageFootprint footprint = graph == null || graph.Graph == null ? null : graph.Graph.FirstOrDefault();
            fileSystem = footprint == null ? null : footprint.HostResource as SDFilesystem;
            lun = footprint == null ? null : footprint.StorageSystemResource as SDStorageSystemLUN;
            // Any gap in the chain, including a LUN without a storage system, ends in one error.
            // Callers can then use both outputs and StorageSystemId without null checks.
            if (fileSystem == null || lun == null || lun.StorageSystemId == null)
            {
                throw new PelnetiaException(string.Format("{0} is not on a LUN of a connected storage system", path));
            }
        }

        /// <summary>
        /// Finds the disk by serial number on the target host, adds it as a cluster disk in the
        /// requested resource group, and then adds it to the cluster shared volumes when asked.
        /// </summary>
        private static void AddToCluster(HostDetails host, string diskSerialNumber, StorageCreateParams param)
        {
            Disk disk;
            StorageManagementHelper.GetDiskByDiskSerialNumber(host.TargetHost, diskSerialNumber, out disk);
            var added = ClusterResourceStrategyManager.GetStrategy(host.TargetHost).AddClusterDisk(new AddClusterDiskRequest
            {
                Disk = disk,
                Host = host.TargetHost,
                ResourceGroup = param.ClusterGroupInfo != null ? param.ClusterGroupInfo.ClusterResourceGroupName : null
            });
            // Placement in the cluster shared volumes needs the path that the cluster disk step
            // returned; without a path it is skipped without error.
            if (param.ClusteredSharedVolume && added != null && !string.IsNullOrEmpty(added.Path))
            {
                if (!new ClusterWrapper().AddStorageResourceToClusteredSharedVolume(added.Path, host.ClusterName))
                {
                    throw new PelnetiaException(string.Format("Failed to add {0} to the cluster shared volumes", added.Path));
                }
            }
        }

        /// <summary>
        /// Builds the reported file system. An empty mount path gives an empty MountPaths array,
        /// and bIsPathOnCSV is true when the path contains the CSV path format in any case.
        /// </summary>
        private static SDFileSystem ToFileSystem(string mountPath, bool clustered, ulong size)
        {
            return new SDFileSystem
            {
                Name = mountPath,
                MountPaths = string.IsNullOrEmpty(mountPath) ? new string[0] : new[] { mountPath },
                Clustered = clustered,
                TotalSize = size,
                bIsPathOnCSV = !string.IsNullOrEmpty(mountPath) && mountPath.IndexOf(PathUtils.GetCsvPathFormat(), StringComparison.OrdinalIgnoreCase) >= 0,
                bIsPathOnCSVSpecified = true
            };
        }

        private static void Check(SDMessage result)
        {
            // A null message counts as success.
            if (result != null && result.SDError != 0)
            {
                throw new PelnetiaException(result.Message);
            }
        }

        private static void Fail(SDMessage message, Exception ex)
        {
            PelnetiaLogger.LogError(ex.Message, ex);
            message.SDError = Failure;
            // Messages accumulate: each failure is appended on a new line after the earlier ones,
            // so several failed items all show in one response.
            message.Message = string.IsNullOrEmpty(message.Message) ? ex.Message : message.Message + Environment.NewLine + ex.Message;
        }
    }
}
