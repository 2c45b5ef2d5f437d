/*
 * Discovers a Windows host's storage layout through WMI and turns it into HostFileSystem records.
 * GetHostFileSystem starts three unstarted tasks for disks, partitions and volumes, waits for all
 * of them, has HostDiscoveryHelper join the lists, and then adds SCSI LUN data, storage system
 * versions and VMware virtual disk markers to each record. On a cluster, the object overloads for
 * partitions and volumes fan out over the cluster nodes. Partitions of nodes other than the local
 * machine come through a discovery service proxy. Volume and partition methods log their errors
 * and return what they collected, while the disk, CSV and top-level methods wrap failures in
 * PelnetiaException. The remaining public methods resolve one disk, volume or partition, or a set
 * of access paths.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Threading.Tasks;
using SMCoreContracts;
using SMCoreContracts.Virtualization;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.HostUtilities.Scsi;
using SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement;
using WindowsStorageManagement = SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement;
using SnapDrive.Proxy;
using SnapDrive.Resources;
using VirtualizationAPI;

namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// Declares no fields, so each call builds its own searchers and lists. The cluster fan-outs
    /// call back into this same instance from several threads at once, and the shared state they
    /// reach is held by static helpers such as SdHostInfo and StorageSystemVersionCache.
    /// </summary>
    public class HostDiscoveryManager:HostDiscovery
    {
        /// <summary>
        /// Builds the file system records for a host by collecting disks, partitions and volumes in
        /// parallel, joining them, and then adding SCSI LUN details per record. Any failure outside
        /// the per-record loop is rethrown as PelnetiaException.
        /// </summary>
        public List<HostFileSystem> GetHostFileSystem(string host)
        {
            PelnetiaLogger.LogBeginFunction();

            // Stays null until the join below. The returned list is the same object that the
            // enrichment loop changes in place.
            List<HostFileSystem> hostFileSystemList = null;
            try
            {
                List<SDFilesystem> sdFilesystemList = new List<SDFilesystem>();
                List<Task> taskList = new List<Task>();
                // The method group binds to the GetDisks(object) overload because this Task<T>
                // constructor takes a Func<object, T> plus a state object, and host is passed as
                // that state. The other two tasks bind to object overloads in the same way.
                Task<List<Disk>> getDisksTask = new Task<List<Disk>>(GetDisks, host);
                Task<List<Partition>> getPartitionsTask = new Task<List<Partition>>(GetPartitions, host);
                Task<List<HostVolume>> getWindowsVolumeTask = new Task<List<HostVolume>>(GetWindowsVolumes, host);
                taskList.Add(getDisksTask);
                taskList.Add(getPartitionsTask);
                taskList.Add(getWindowsVolumeTask);

                PelnetiaLogger.LogTrace("GetHostFileSystem: Starting discovery task threads..");
                // Parallel.ForEach only issues the three Start calls. The work itself runs on
                // thread-pool threads, so disks, partitions and volumes are collected
                // concurrently.
                Parallel.ForEach(taskList, (task) =>
                {
                    task.Start();
                });

                PelnetiaLogger.LogTrace("GetHostFileSystem: Waiting for completion..");
                // WaitAll blocks until all three tasks end. If any task faulted, it throws an
                // AggregateException, which the outer catch wraps as PelnetiaException. GetDisks
                // rethrows its failures, but the partition and volume methods catch their own
                // errors and return null or partial lists, so those results still reach the join.
                Task.WaitAll(taskList.ToArray());
                PelnetiaLogger.LogTrace("GetHostFileSystem: Task threads completed");

                List<Disk> disks = null;
                List<Partition> partitions = null;
                List<HostVolume> hostVolumes = null;

                // Once WaitAll has returned normally, every task has finished, so reading Result
                // here does not block.
                if (getDisksTask.IsCompleted)
                {
                    disks = getDisksTask.Result;
                    PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: Found {0} disks", disks != null ? disks.Count : 0));
                }
                else
                {
                    PelnetiaLogger.LogError("GetHostFileSystem: GetDisks task failed");
                }

                if (getPartitionsTask.IsCompleted)
                {
                    partitions = getPartitionsTask.Result;
                    PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: Found {0} partitions", partitions != null ? partitions.Count : 0));
                }
                else
                {
                    PelnetiaLogger.LogError("GetHostFileSystem: GetPartitions task failed");
                }

                if (getWindowsVolumeTask.IsCompleted)
                {
                    hostVolumes = getWindowsVolumeTask.Result;
                    PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: Found {0} hostVolumes", hostVolumes != null ? hostVolumes.Count : 0));
                }
                else
                {
                    PelnetiaLogger.LogError("GetHostFileSystem: GetWindowsVolumes task failed");
                }

                // Either the partition list or the volume list can be null at this point, because
                // the task methods return null after some failures.
                hostFileSystemList = HostDiscoveryHelper.GetHostFileSystemList(hostVolumes, disks, partitions);

                PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: Found {0} fileSystems", hostFileSystemList != null ? hostFileSystemList.Count : 0));

                // Each record is enriched in place. If the join returned null, this foreach throws
                // and the outer catch turns that into PelnetiaException.
                foreach (var fileSystem in hostFileSystemList)
                {

                    try
                    {
                        // A record that lacks a volume, partition or disk is not removed. It stays
                        // in the returned list without LUN, SCSI address or virtual disk data.
                        if (fileSystem == null || fileSystem.HostVolume == null || fileSystem.Partition == null || fileSystem.Disk == null)
                        {
                            PelnetiaLogger.LogError("GetHostFileSystem: Filesystem object is invalid..continuing");
                            continue;
                        }

                        // Builds the Win32 device path from the disk number. For example,
                        // Disk.Number 3 gives \\.\PHYSICALDRIVE3, which both SCSI calls below use.
                        string diskPath = String.Format("\\\\.\\PHYSICALDRIVE{0}", fileSystem.Disk.Number);

                        PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: -> Sending Scsi inquiry {0},{1}", diskPath, fileSystem.HostVolume.ObjectId));
                        //scsiGetLunInfo can return the normal disks info too....
                        fileSystem.LunInfo = ScsiService.scsiGetLunInfo(diskPath);

                        // The size is taken from Disk.Size, with 0 used when Disk.Size has no
                        // value.
                        if (fileSystem.LunInfo != null)
                        {
                            if (!String.IsNullOrEmpty(fileSystem.LunInfo.LunPath))
                            {
                                PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: fileSystem.LunInfo.LunPath = '{0}'", fileSystem.LunInfo.LunPath));
                            }

                            if (!String.IsNullOrEmpty(fileSystem.LunInfo.FilerName))
                            {
                                // A null from the version cache leaves both ONTAPI version fields
                                // unset. The lookup only happens when the inquiry reported a filer
                                // name.
                                var storageSystemVersion = StorageSystemVersionCache.GetStorageSystemVersion(fileSystem.LunInfo.FilerName);
                                if (storageSystemVersion != null)
                                {
                                    fileSystem.LunInfo.OntapiMajorVersion = storageSystemVersion.MajorVersion;
                                    fileSystem.LunInfo.OntapiMinorVersion = storageSystemVersion.MinorVersion;
                                }
                            }

                            //This might not be the correct size since the disk size might have been overwritten in GetDisk() with the volume mount point size.
                            fileSystem.LunInfo.Size = (ulong)(fileSystem.Disk.Size.HasValue ? fileSystem.Disk.Size.Value : 0);
                            PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: fileSystem.LunInfo.Size = '{0}'", fileSystem.LunInfo.Size));
                        }

                        // The SCSI address is queried for every valid record, whether or not it is
                        // a filer LUN. If this call throws, the address fields and the virtual
                        // disk marker are skipped for this record.
                        ScsiAddress diskScsiInfo = ScsiService.scsiGetAddress(diskPath);

                        // Copies the four address parts onto the Disk as int values. The path id
                        // is stored as the bus number.
                        fileSystem.Disk.PortNumber = (int)diskScsiInfo.PortNumber;
                        fileSystem.Disk.BusNumber = (int)diskScsiInfo.PathId; // BusNumber == PathId per http://www.pctools.com/guide/drivers/#id=262&action=more-information
                        fileSystem.Disk.TargetID = (int)diskScsiInfo.TargetId;
                        fileSystem.Disk.Lun = (int)diskScsiInfo.Lun;

                        // A VMware virtual disk is only considered when the disk is not a filer
                        // LUN, meaning there is no LunInfo or no filer name.
                        if ((fileSystem.LunInfo == null) || (String.IsNullOrEmpty(fileSystem.LunInfo.FilerName)))
                        {
                            // The manufacturer check ignores case, so "VMware" and "VMWARE" both
                            // match.
                            if (!String.IsNullOrEmpty(fileSystem.Disk.Manufacturer) && fileSystem.Disk.Manufacturer.CaseInsensitiveContains("vmware"))
                            {
                                fileSystem.VirtualDisk = new SdVirtualDisk();
                                fileSystem.VirtualDisk.ResourceType = ResourceType.Disk;
                                // The disk serial number serves as both the id and the name of the
                                // virtual disk resource.
                                fileSystem.VirtualDisk.DiskId = fileSystem.Disk.SerialNumber;
                                fileSystem.VirtualDisk.ResourceName = fileSystem.Disk.SerialNumber;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // This per-record catch keeps one failing inquiry from stopping the loop.
                        // Fields set on the record before the failure stay set.
                        PelnetiaLogger.LogError("GetHostFileSystem: Scsi inquiry failed", exception);
                    }
                    catch
                    {
                        PelnetiaLogger.LogError("GetHostFileSystem: Scsi inquiry failed-Unknown error");
                    }
                }
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError("GetHostFileSystem exception", exception);
                // Wraps any failure from task setup, waiting, the join or a null list. Per-record
                // SCSI errors never reach this catch.
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // Runs after the finally block, so this trace line comes after the end-of-function log
            // entry.
            PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: Return '{0}' fileSystems", hostFileSystemList != null ? hostFileSystemList.Count : 0));
            return hostFileSystemList;
        }




        /// <summary>
        /// Exists so the method can be used as a Task state callback. A state object that is not a
        /// string reaches the string overload as null.
        /// </summary>
        public List<Disk> GetDisks(object host)
        {
            return GetDisks(host as string);
        }
        /// <summary>
        /// Contains locally resides node details
        /// This method returns arraylist of Disks for the local system
        /// which is retrived from  WMI
        /// </summary>
        /// <returns></returns>
        public List<Disk> GetDisks(string host)
        {

            try
            {
                PelnetiaLogger.LogBeginFunction();
                PelnetiaLogger.LogTrace(String.Format("GetDisks on {0}", host));
                List<Disk> disks = new List<Disk>();
                // Disks come from the storage management WMI scope of the given host. Both a null
                // searcher and an empty result count as failure, so a host that reports zero disks
                // makes this method throw.
                ManagementObjectSearcher diskWmiSearchResults = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(host),
                                                      WindowsStorageManagement.WmiQueriesSm.disk_get_all);
                if (diskWmiSearchResults == null)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get disks");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                ManagementObjectCollection qCollection = diskWmiSearchResults.Get();
                if (qCollection == null || qCollection.Count <= 0)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get disks");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                // Objects that StorageManagementHelper cannot convert are logged and skipped, so
                // the returned list can be shorter than the WMI result.
                foreach (ManagementObject managementObject in qCollection)
                {
                    Disk diskResult = StorageManagementHelper.GetDisk(managementObject);
                    if (diskResult == null)
                    {
                        PelnetiaLogger.LogError("Error: Disk information is null");
                        continue;
                    }

                    disks.Add(diskResult);
                }

                PelnetiaLogger.LogTrace(String.Format("GetDisks: Added {0} disks", disks.Count));
                #region Cluster Info
                // Cluster resource attributes are added only when ClusterHelper reports that the
                // host belongs to a cluster. UpdateClusterResourceAttributes logs its own errors
                // and does not throw.
                ClusterHelper clusterHelper = new ClusterHelper(host);
                if (clusterHelper.IsClusterSystem(host))
                    UpdateClusterResourceAttributes(host, disks);
                #endregion

                

                // GetHostInfo takes no host argument, so the VMware attribute step depends on the
                // local machine's host information, whatever host was queried.
                HostInfo hostInfo = GetHostInfo();
                // Both conditions must hold: the host type must be physical and the hypervisor
                // type must be esx.
                if ((hostInfo.HostType == HostType.physical) && (hostInfo.HypervisorType == HyperVisorType.esx))
                    UpdateVmWareAttributes(host, disks);


                return disks;
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped here, including the PelnetiaExceptions thrown above.
                // In GetHostFileSystem, this faults the disk task.
                PelnetiaLogger.LogError(String.Format("An error occured in GetDisks(). reason = {0}", ex.Message));
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Contains locally resides node details
        /// This method returns arraylist of windows volumes for the local system
        /// which is retrived from  managemnt scope in WMI
        /// </summary>
        /// <returns></returns>
        public List<HostVolume> GetWindowsVolumes(object host)
        {
            PelnetiaLogger.LogBeginFunction();
            ConcurrentQueue<HostVolume> results = new ConcurrentQueue<HostVolume>();
            List<HostVolume> windowsVolumes = null;
            try
            {
                // This ClusterHelper is built without the host, unlike the one in
                // GetPartitions(object), so cluster membership and the node list come from the
                // local machine.
                ClusterHelper clusterHelper = new ClusterHelper();
                string clusterName = string.Empty;
                List<string> clusterNodes = new List<string>();
                bool isClusterSystem = clusterHelper.IsClusterSystem(out clusterName, out clusterNodes);
                if (isClusterSystem && clusterNodes != null && clusterNodes.Count > 0)
                {
                    // Queries each node in parallel through the string overload. The results go
                    // into a ConcurrentQueue because several threads add to it at once, so the
                    // final order does not follow the node order.
                    Parallel.ForEach(clusterNodes, (node) =>
                    {
                        foreach (HostVolume volume in GetWindowsVolumes(node))
                            results.Enqueue(volume);
                    }
                    );

                    windowsVolumes = results.ToList();
                }
                else
                {
                    // Without a node list, only the requested host is queried.
                    windowsVolumes = GetWindowsVolumes(host as string);
                }

                // CSV volumes are queried once against the requested host, not per node. They are
                // appended even when the node list was empty.
                if (isClusterSystem)
                {
                    // GetCSVVolumes throws PelnetiaException on failure. The catch below then logs
                    // it, and the node volumes already collected are returned without any CSV
                    // entries.
                    List<HostVolume> volumes = GetCSVVolumes(host as string);
                    if (volumes != null)
                        windowsVolumes.AddRange(volumes);
                }

                PelnetiaLogger.LogTrace(String.Format("GetWindowsVolumes: Added {0} volumes", windowsVolumes.Count));
            }

            catch (Exception ex)
            {
                // Errors are logged and not rethrown. If the failure happened before
                // windowsVolumes was assigned, the method returns null.
                PelnetiaLogger.LogError(String.Format("An error occured in GetWindowsVolumes(). reason = {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return windowsVolumes;
        }

        /// <summary>
        /// Gets the LocalReparsePoint property of the CSV volumes from WMI. This property is required to construct the reparse point.
        /// </summary>
        /// <returns></returns>
        public void ApplyCSVReparsePoints(string host, ref List<HostVolume> volumes)
        {
            PelnetiaLogger.LogBeginFunction();

            try
            {
                Dictionary<string, string> csvVolumeGuidToReparsePointMap = new Dictionary<string, string>();
                // Reads each cluster shared volume's name and volume name from the cluster WMI
                // scope of the host.
                ManagementObjectSearcher csvSearchResults = WmiHelper.GetSearcher(WmiHelper.ScopeCluster(host),
                                                      "SELECT Name, VolumeName FROM MSCluster_ClusterSharedVolume");
                // A null searcher or an empty result throws. GetCSVVolumes only calls this method
                // after finding at least one CSV volume.
                if (csvSearchResults == null)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get CSVs");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                ManagementObjectCollection qCollection = csvSearchResults.Get();
                if (qCollection == null || qCollection.Count <= 0)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get CSVs");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                foreach (ManagementObject csvItem in qCollection)
                {

                    // VolumeName is matched against volume ObjectIds below, and Name becomes the
                    // reparse point.
                    string volumeGuid = Convert.ToString(csvItem["VolumeName"]);
                    string csvVolumeReparsePoint = Convert.ToString(csvItem["Name"]);

                    // Keys are lowercased so that the match on volume ObjectId ignores case. A
                    // repeated VolumeName makes Add throw, which is wrapped as PelnetiaException.
                    csvVolumeGuidToReparsePointMap.Add(volumeGuid.ToLower(), csvVolumeReparsePoint);


                }
                // Volumes whose lowercased ObjectId is a key are marked IsCSV and given the mapped
                // reparse point. Other volumes are left unchanged. For example, a VolumeName of
                // "ABC" is stored as "abc" and matches a volume whose ObjectId is "Abc".
                if (qCollection.Count > 0)
                {
                    foreach (var volume in volumes)
                    {
                        if (csvVolumeGuidToReparsePointMap.ContainsKey(volume.ObjectId.ToLower()))
                        {

                            volume.IsCSV = true;

                            volume.CSVReparsePoint = csvVolumeGuidToReparsePointMap[volume.ObjectId.ToLower()];

                            PelnetiaLogger.LogTrace(String.Format("ApplyCSVReparsePoints: volume.CSVReparsePoint = '{0}', volume.ObjectId = '{1}'",
                                                          volume.CSVReparsePoint, volume.ObjectId));

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(String.Format("An error occured in ApplyCSVReparsePoints(). reason = {0}", ex.Message));
                // Rethrows every failure, including a repeated VolumeName or the empty-result
                // exception, as PelnetiaException.
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Contains locally resides node details
        /// This method returns arraylist of clustered shared volumes for the local system
        /// </summary>
        /// <returns></returns>
        public List<HostVolume> GetCSVVolumes(string host)
        {
            PelnetiaLogger.LogBeginFunction();
            List<HostVolume> windowsVolumes = new List<HostVolume>();
            try
            {
                // Uses a different storage management query from the one in
                // GetWindowsVolumes(string), so the two lists hold separate sets of volumes.
                ManagementObjectSearcher mountDirectorySearchResults = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(host),
                                                     WindowsStorageManagement.WmiQueriesSm.volume_get_CSVFS);
                if (mountDirectorySearchResults == null)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get CSV volumes");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                ManagementObjectCollection qCollection = mountDirectorySearchResults.Get();
                if (qCollection == null || qCollection.Count < 0)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get CSV volumes");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }


                // Volumes that cannot be converted are logged and skipped.
                foreach (ManagementObject managementObject in qCollection)
                {
                    HostVolume voluemResult = StorageManagementHelper.GetVolume(managementObject);
                    if (voluemResult == null)
                    {
                        PelnetiaLogger.LogError("Error: Volume information retrieved is null");
                        continue;
                    }

                    PelnetiaLogger.LogTrace(String.Format("GetCSVVolumes: Add CSV Volume '{0}'", voluemResult.ObjectId));

                    windowsVolumes.Add(voluemResult);
                }

                // Reparse points are applied only when CSV volumes were found. With no results, an
                // empty list comes back and the cluster scope is never queried.
                if (qCollection.Count > 0)
                {
                    ApplyCSVReparsePoints(host, ref windowsVolumes);
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(String.Format("An error occured in GetCSVVolumes(). reason = {0}", ex.Message));
                // Unlike GetWindowsVolumes(string), this method rethrows, so its caller has to
                // handle the failure.
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return windowsVolumes;
        }

        /// <summary>
        /// Contains locally resides node details
        /// This method returns arraylist of windows volumes for the local system
        /// which is retrived from  managemnt scope in WMI
        /// </summary>
        /// <returns></returns>
        public List<HostVolume> GetWindowsVolumes(string host)
        {
            PelnetiaLogger.LogBeginFunction();
            PelnetiaLogger.LogTrace(String.Format("GetWindowsVolumes on {0}", host));
            List<HostVolume> windowsVolumes = new List<HostVolume>();
            try
            {
                // Queries the given host's storage management scope. A null searcher or zero
                // volumes raises an exception that the catch below absorbs.
                ManagementObjectSearcher mountDirectorySearchResults = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(host),
                                                     WindowsStorageManagement.WmiQueriesSm.volume_get_NTFS);
                if (mountDirectorySearchResults == null)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get Windows volumes");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                ManagementObjectCollection qCollection = mountDirectorySearchResults.Get();
                if (qCollection == null || qCollection.Count <= 0)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get Windows volumes");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }


                foreach (ManagementObject managementObject in qCollection)
                {
                    // Volumes that cannot be converted are logged and skipped, so the list may be
                    // shorter than the WMI result.
                    HostVolume voluemResult = StorageManagementHelper.GetVolume(managementObject);
                    if (voluemResult == null)
                    {
                        PelnetiaLogger.LogError("Error: Volume information retrieved is null");
                        continue;
                    }
                    windowsVolumes.Add(voluemResult);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller gets the list built so far, which may be
                // empty or partial but is never null.
                PelnetiaLogger.LogError(String.Format("An error occured in GetWindowsVolumes(). reason = {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return windowsVolumes;
        }

        /// <summary>
        /// Contains locally resides node details
        /// This method returns arraylist of partitions for the local system
        /// which is retrived from  managemnt scope in WMI
        /// </summary>
        /// <returns></returns>
        public List<Partition> GetPartitions(object host)
        {
            PelnetiaLogger.LogBeginFunction();
            ConcurrentQueue<Partition> results = new ConcurrentQueue<Partition>();
            List<Partition> partitions = null;

            try
            {
                // Unlike the volume fan-out, this ClusterHelper is given the host, so cluster
                // membership and the node list are resolved for that host.
                ClusterHelper clusterHelper = new ClusterHelper(host as string);
                string clusterName = string.Empty;
                List<string> clusterNodes = new List<string>();
                bool isClusterSystem = clusterHelper.IsClusterSystem(out clusterName, out clusterNodes);
                if (isClusterSystem && clusterNodes != null && clusterNodes.Count > 0)
                {
                    // Each node goes through GetPartitions(string). That method reads the local
                    // machine over WMI and routes any other node to the discovery service. Results
                    // are gathered in a ConcurrentQueue because they are added in parallel.
                    Parallel.ForEach(clusterNodes, (node) =>
                    {
                        foreach (Partition partition in GetPartitions(node))
                            results.Enqueue(partition);
                    }
                    );

                    partitions = results.ToList();
                }
                else
                {
                    // Without a node list, only the requested host is queried.
                    partitions = GetPartitions(host as string);
                }

                PelnetiaLogger.LogTrace(String.Format("GetPartitions: Added {0} partitions", (partitions != null ? partitions.Count : 0)));
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown. If the parallel loop itself failed,
                // partitions stays null and null is returned.
                PelnetiaLogger.LogError(String.Format("An error occured in GetPartitions(). reason = {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return partitions;
        }

        /// <summary>
        /// Contains locally resides node details
        /// This method returns arraylist of partitions for the local system
        /// which is retrived from  managemnt scope in WMI
        /// </summary>
        /// <returns></returns>
        public List<Partition> GetPartitions(string host)
        {
            PelnetiaLogger.LogBeginFunction();
            List<Partition> partitions = new List<Partition>();
            PelnetiaLogger.LogTrace(String.Format("GetPartitions on {0}", host));
            try
            {
                // The comparison ignores case, so "node1" and "NODE1" both take the local WMI
                // path. Any other form of the name, such as a fully qualified one, takes the
                // remote route.
                if (host.ToUpper() == Environment.MachineName.ToUpper())
                {
                    // The using blocks dispose of the searcher and the collection even when an
                    // exception is thrown inside them.
                    using (ManagementObjectSearcher partitionWmiSearchResults = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(host),
                                      WindowsStorageManagement.WmiQueriesSm.partition_get_all))
                    {
                        if (partitionWmiSearchResults == null)
                        {
                            PelnetiaException exception = new PelnetiaException("Error: Failed to get partitions");
                            PelnetiaLogger.LogError(exception);
                            throw exception;
                        }
                        using (ManagementObjectCollection qCollection = partitionWmiSearchResults.Get())
                        {

                            // Zero partitions counts as a failure. The exception is caught below,
                            // so the method returns an empty list.
                            if (qCollection == null || qCollection.Count <= 0)
                            {
                                PelnetiaException exception = new PelnetiaException("Error: Failed to get partitions");
                                PelnetiaLogger.LogError(exception);
                                throw exception;
                            }

                            foreach (ManagementObject managementObject in qCollection)
                            {
                                Partition partition = StorageManagementHelper.GetPartition(managementObject);
                                if (partition == null)
                                {
                                    PelnetiaLogger.LogError("Error: Partition information retrieved is null");
                                    continue;
                                }

                                // This branch only chooses which trace line to write. The first
                                // access path is logged when one exists.
                                if (partition.AccessPaths != null && partition.AccessPaths.Count > 0)
                                {
                                    PelnetiaLogger.LogTrace(String.Format("GetPartitions: Add partition '{0}'=>'{1}'", partition.Guid, partition.AccessPaths[0]));
                                }
                                else
                                {
                                    PelnetiaLogger.LogTrace(String.Format("GetPartitions: Add partition '{0}'", partition.Guid));
                                }

                                partitions.Add(partition);
                            }
                        }
                    }
                }
                else
                {
                    PelnetiaLogger.LogError(String.Format("Remote get partition call for host {0}", host));

                    // A null or empty result from the owner node leaves the list empty.
                    List<Partition> result = RouteGetPartitionCallToOwnerNode(host);
                    if(result != null && result.Count > 0)
                        partitions.AddRange(result);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged only. The method returns the list built so far, which is
                // never null.
                PelnetiaLogger.LogError(String.Format("An error occured in GetPartitions(). reason = {0}", ex.Message));
            }
            finally
            {
                // Logged in the finally block, so the count is reported even after a failure and
                // reflects any partial list.
                PelnetiaLogger.LogTrace(String.Format("GetPartitions: Added {0} partitions", partitions.Count));
                PelnetiaLogger.LogEndFunction();
            }
            return partitions;
        }
        /// <summary>
        /// A method that routs the GetPartitions() call to the cluster shared resoruce owner node
        /// </summary>
        /// <param name="hostName"></param>
        /// <returns></returns>
        public static List<Partition> RouteGetPartitionCallToOwnerNode(string hostName)
        {
            PelnetiaLogger.LogBeginFunction();
            SDDiscoveryPartitionListInfoResponse sdDiscoveryPartitionListInfoResponse = new SDDiscoveryPartitionListInfoResponse();
            try
            {
                // The request names the target node and identifies the calling machine as the
                // client.
                SDDiscoveryPartitionListInfoRequest sdDiscoveryPartitionListInfoRequest = new SDDiscoveryPartitionListInfoRequest()
                {
                    HostName = hostName, // Owner Node Name
                    ClientName = Environment.MachineName
                };
                PelnetiaLogger.LogTrace(String.Format("Routing the GetPartition call to the resource owner node '{0}' ...", hostName));
                // The proxy is disposed when the using block ends, on both the success and failure
                // returns.
                using (SDDiscovery_v10Proxy sdDiscoveryPartitionListInfoProxy = SdProxyFactory.GetSdDiscoveryProxy(hostName, 808))
                {
                    sdDiscoveryPartitionListInfoResponse = sdDiscoveryPartitionListInfoProxy.SDDiscoveryPartitionListInfo(sdDiscoveryPartitionListInfoRequest);
                    // The call counts as failed if there is no response, no message, a nonzero
                    // SDError or no partition array. In all of these cases null is returned.
                    if (sdDiscoveryPartitionListInfoResponse == null || sdDiscoveryPartitionListInfoResponse.Message == null ||
                        sdDiscoveryPartitionListInfoResponse.Message.SDError != 0 || sdDiscoveryPartitionListInfoResponse.partitions == null)
                    {
                        PelnetiaLogger.LogError(String.Format("Failed to get partition information on cluster owner node {0}.", hostName));
                        return null;
                    }
                    PelnetiaLogger.LogTrace(String.Format("GetPartition completed successfully on the owner node '{0}'", hostName));
                    // Copies the response's partitions into a new List for the caller.
                    return sdDiscoveryPartitionListInfoResponse.partitions.ToList();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the proxy or the call ends in a null return.
                // GetPartitions(string) treats null the same way as an empty result.
                PelnetiaLogger.LogError(String.Format("Failed to get partition information on cluster owner node {0}.", hostName));
                sdDiscoveryPartitionListInfoResponse.Message.Message += ex.Message;
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public List<HostFileSystem> GetHostFileSystem(string host, IEnumerable<string> accessPaths)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                List<HostFileSystem> accesspathHostFileSystemList = new List<HostFileSystem>();
                // Runs the full discovery, including SCSI enrichment of every file system, on each
                // call, even when only a few paths are requested.
                List<HostFileSystem> hostFileSystemList = GetHostFileSystem(host);
                if (hostFileSystemList == null || hostFileSystemList.Count() <= 0)
                {
                    // There is no catch block, so this exception and any from
                    // GetHostFileSystem(host) reach the caller. The finally block still logs the
                    // function end.
                    throw new PelnetiaException(SDResources.ENUM_DISKS_FAILED);
                }
                PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: HostFileSystem AccessPaths:"));
                // Only writes each record's access paths to the trace log before matching.
                foreach (var hfs in hostFileSystemList)
                {
                    if (hfs.Partition != null && hfs.Partition.AccessPaths != null)
                        PelnetiaLogger.LogTrace(String.Join(", ", hfs.Partition.AccessPaths));
                }
                foreach (var accessPath in accessPaths)
                {
                    PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: accessPath '{0}'", accessPath));

                    // Each requested path is matched both as given and in the form
                    // PathUtils.AddSlashForMountPointPath returns. Both comparisons ignore case.
                    string accessPathBackSlash = PathUtils.AddSlashForMountPointPath(accessPath);

                    // The query is deferred, so it is evaluated once for Count() and again for
                    // First().
                    var fileSystemList = from fileSystem in hostFileSystemList
                                         where ((fileSystem.Partition != null && fileSystem.Partition.AccessPaths != null &&
                                                (fileSystem.Partition.AccessPaths.Contains(accessPath, StringComparer.OrdinalIgnoreCase) || fileSystem.Partition.AccessPaths.Contains(accessPathBackSlash, StringComparer.OrdinalIgnoreCase))))
                                         select fileSystem;

                    // Only the first matching record is added for each path. Paths that do not
                    // match are logged and skipped. The result follows the order of accessPaths
                    // and can be shorter than it; for example, if only one of two requested paths
                    // is found, one record is returned.
                    if (fileSystemList != null && fileSystemList.Count() > 0)
                    {
                        accesspathHostFileSystemList.Add(fileSystemList.First());
                        PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: Add the host file system with accessPath of '{0}'", accessPath));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: accessPath '{0}' is not found in fileSystemList", accessPath));
                    }
                }

                PelnetiaLogger.LogTrace(String.Format("GetHostFileSystem: Return '{0}' fileSystems", accesspathHostFileSystemList.Count));
                return accesspathHostFileSystemList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public HostFileSystem GetHostFileSystem(string host, string accessPath)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // GetPartitionForAccessPath throws when no partition matches, so that case reaches
                // the caller as an exception. There is no catch in this method.
                Partition partition = GetPartitionForAccessPath(host, accessPath);
                if (partition == null)
                {
                    PelnetiaLogger.LogError("Failed to get partition for the access path");
                    return null;
                }

                // Starts with only the partition. The disk and volume are filled in by separate
                // WMI lookups below.
                HostFileSystem fileSystem = new HostFileSystem(null, partition, null);

                // GetDisk returns null on any failure, so Disk may be null in the returned record.
                fileSystem.Disk = GetDisk(host, partition.DiskId);

                // The volume is looked up by the partition's drive letter. GetHostVolume also
                // returns null on failure.
                fileSystem.HostVolume = GetHostVolume(host, partition.DriveLetter.ToString());

                // Uses the partition's disk number to build the device path. Unlike the full
                // discovery, this method sets no SCSI address, storage system version or virtual
                // disk marker.
                string diskPath = String.Format("\\\\.\\PHYSICALDRIVE{0}", partition.DiskNumber);
                PelnetiaLogger.LogTrace(String.Format("Sending SCSI inquiry: {0} ", diskPath));

                //scsiGetLunInfo can return the normal disks info too....
                try
                {
                    // An inquiry failure is logged, and the record is still returned without
                    // LunInfo.
                    fileSystem.LunInfo = ScsiService.scsiGetLunInfo(diskPath);
                }
                catch (Exception exception)
                {
                    PelnetiaLogger.LogError("Scsi inquiry failed", exception);
                }
                catch
                {
                    PelnetiaLogger.LogError("Scsi inquiry failed-Unknown error");
                }

                return fileSystem;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public Partition GetPartitionForAccessPath(string host, string accessPath)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Calls GetPartitions(string) directly, so only this host is read, locally or
                // routed to it, with no cluster fan-out.
                List<Partition> partitionList = GetPartitions(host);
                // Throws when no partitions are found, unlike the list overload below, which
                // returns an empty list in that case.
                if (partitionList == null || partitionList.Count <= 0)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Partitions information retrieved is null/empty");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                // Only the slash form returned by PathUtils.AddSlashForMountPointPath is compared,
                // using default string equality, so case matters. This differs from the list
                // overload of GetHostFileSystem, which also tries the path as given and ignores
                // case.
                string accessPathBackSlash = PathUtils.AddSlashForMountPointPath(accessPath);
                var partitions = from partition in partitionList
                                 where
                                     partition.AccessPaths != null &&
                                     partition.AccessPaths.Contains(accessPathBackSlash)
                                 select partition;
                // Throws when no partition has that path. Otherwise the first match is returned.
                if (partitions == null || partitions.Count() <= 0)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get Partitions information");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                return partitions.First();
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public List<Partition> GetPartitionForAccessPath(string host, IEnumerable<string> accessPathList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                List<Partition> partitionListWithAccessPath = new List<Partition>();
                // As in the single-path overload, partitions come from this host only.
                List<Partition> partitionList = GetPartitions(host);
                if (partitionList == null || partitionList.Count <= 0)
                {
                    // An empty discovery result gives an empty list, not an exception.
                    PelnetiaLogger.LogError("Error: Partitions information retrieved is null/empty");
                    return partitionListWithAccessPath;
                }
                // Matches each partition's drive letter, in its string form, exactly against the
                // entries. Entries are compared whole, not as access paths.
                var partitions = from partition in partitionList
                                 where accessPathList.Contains(partition.DriveLetter.ToString())
                                 select partition;

                if (partitions != null || partitions.Count() > 0)
                {
                    partitionListWithAccessPath.AddRange(partitions);
                }

                return partitionListWithAccessPath;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public Disk GetDisk(string host, string diskId)
        {
            Disk disk = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The WMI query is built from diskId, so the disk is looked up by id rather than
                // by number.
                String query = WindowsStorageManagement.WmiQueriesSm.disk_get_diskid_query(diskId);
                ManagementObjectSearcher diskWMISearchResults = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(host), query);
                if (diskWMISearchResults == null)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get disk information");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                ManagementObjectCollection qCollection = diskWMISearchResults.Get();
                if (qCollection == null || qCollection.Count <= 0)
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get disk information");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                // Copies the first result into a one-element array and converts only that object.
                ManagementObject[] pManagementObjectList = new ManagementObject[1];
                qCollection.CopyTo(pManagementObjectList, 0);
                disk = StorageManagementHelper.GetDisk(pManagementObjectList[0]);

                return disk;
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError(exception);
                // Every failure is logged and null is returned, including the exceptions thrown
                // above for a missing searcher or an empty result.
                return disk;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public HostVolume GetHostVolume(string host, string driveLetter)
        {
            HostVolume hostVolume = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Inserts the drive letter into the query format string before running the query.
                ManagementObjectSearcher volumeWMISearchResults =
                    WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(host),
                                          String.Format(WindowsStorageManagement.WmiQueriesSm.volume_get_driveletter, driveLetter));
                if (volumeWMISearchResults == null)
                {
                    PelnetiaException exception = new PelnetiaException("Failed to get volume information");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                ManagementObjectCollection qCollection = volumeWMISearchResults.Get();
                if (qCollection == null || qCollection.Count <= 0)
                {
                    PelnetiaException exception = new PelnetiaException("Failed to get volume information");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                // Only the first matching volume is converted.
                ManagementObject[] pManagementObjectList = new ManagementObject[1];
                qCollection.CopyTo(pManagementObjectList, 0);

                hostVolume = StorageManagementHelper.GetVolume(pManagementObjectList[0]);

                return hostVolume;
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError(exception);
                // Any failure is logged and returns null instead of throwing.
                return hostVolume;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public void UpdateClusterResourceAttributes(string host, List<Disk> disks)
        {
            PelnetiaLogger.LogBeginFunction();

            try
            {
                Dictionary<string, Disk> diskDictionary = new Dictionary<string, Disk>();

                // Builds a lookup that matches WMI disks with cluster resources. GPT disks are
                // keyed by their GUID, and other disks by their signature as a string. If two
                // disks share a key, the later one replaces the earlier.
                foreach (Disk disk in disks)
                {
                    // PartitionStyle.Value throws if the disk has no partition style. The catch
                    // below then ends the update for all disks, not just that one.
                    if (disk.PartitionStyle.Value == (int)PartitionStyle.GPT)
                    {
                        if (!diskDictionary.Keys.Contains(disk.Guid, StringComparer.OrdinalIgnoreCase))
                            diskDictionary.Add(disk.Guid, disk);
                        else
                        {
                            diskDictionary[disk.Guid] = disk;
                            PelnetiaLogger.LogTrace(String.Format("UpdateClusterResourceAttributes: diskDictionary replace duplicate disk guid with key '{0}'", disk.Guid));
                        }
                    }
                    else
                    {
                        if (!diskDictionary.Keys.Contains(disk.Signature.ToString(), StringComparer.OrdinalIgnoreCase))
                            diskDictionary.Add(disk.Signature.ToString(), disk);
                        else
                        {
                            diskDictionary[disk.Signature.ToString()] = disk;
                            PelnetiaLogger.LogTrace(String.Format("UpdateClusterResourceAttributes: diskDictionary replace duplicate disk signature with key '{0}'", disk.Signature.ToString()));
                        }
                    }
                }

                PelnetiaLogger.LogTrace(String.Format("UpdateClusterResourceAttributes: disks.Count ='{0}'", disks.Count));

                // Reads every Physical Disk resource from the host's cluster WMI scope, with its
                // name, owner group, owner node and private properties.
                ManagementObjectSearcher _wmiSearchResults =
                           WmiHelper.GetSearcher(WmiHelper.ScopeCluster(host),
                                                 String.Format("Select Name, OwnerGroup, OwnerNode, PrivateProperties from MSCluster_Resource where type = '{0}'", "Physical Disk"));
                if (_wmiSearchResults == null)
                {
                    PelnetiaException exception = new PelnetiaException("Failed to get cluster resource information in ManagementObjectSearcher");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                ManagementObjectCollection qCollection = _wmiSearchResults.Get();
                // A null searcher or an empty result throws. The catch below absorbs it, so no
                // disk is marked as clustered.
                if (qCollection == null || qCollection.Count <= 0)
                {
                    PelnetiaException exception = new PelnetiaException("Failed to get cluster resource information in ManagementObjectSearcher.Get()");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                PelnetiaLogger.LogTrace(String.Format("UpdateClusterResourceAttributes: searchResults.Count ='{0}'", qCollection.Count));

                foreach (ManagementObject managementObject in qCollection)
                {
                    // PrivateProperties is an embedded WMI object that holds the disk's identity.
                    ManagementBaseObject privateProperties = (ManagementBaseObject)managementObject.Properties["PrivateProperties"].Value;
                    object diskGuidObj = privateProperties["DiskIdGuid"];
                    string diskGuid = diskGuidObj.ToString();
                    // If the resource has no GUID, the MBR signature is used as a decimal string.
                    // For example, a DiskSignature of 305419896 becomes "305419896", which matches
                    // a disk whose Signature prints the same way.
                    if (String.IsNullOrEmpty(diskGuid))
                    {
                        //It could be an MBR disk
                        uint mbrDiskSignature = Convert.ToUInt32(privateProperties["DiskSignature"]);
                        diskGuid = mbrDiskSignature.ToString();
                    }

                    // This lookup uses the dictionary's default comparer, so the GUID text must
                    // match the disk key exactly, including case.
                    if (diskDictionary.ContainsKey(diskGuid))
                    {
                        Disk disk = diskDictionary[diskGuid];
                        disk.IsClustered = true;
                        // Each value is trimmed before it is stored. A matched disk is flagged as
                        // clustered and records its resource name, owner group and owner node.
                        disk.ClusterResourceName = Convert.ToString(managementObject["Name"]).Trim();
                        disk.ClusterResourceOwnerGroup = Convert.ToString(managementObject["OwnerGroup"]).Trim();
                        disk.ClusterResourceOwnerNode = Convert.ToString(managementObject["OwnerNode"]).Trim();

                        PelnetiaLogger.LogTrace(String.Format("UpdateClusterResourceAttributes: Name = '{0}', OwnerGroup ='{1}', OwnerNode = '{2}'",
                                                      disk.ClusterResourceName, disk.ClusterResourceOwnerGroup, disk.ClusterResourceOwnerNode));
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are logged only. Disks updated before the failure keep their cluster
                // attributes.
                PelnetiaLogger.LogError(string.Format("UpdateClusterResourceAttributes: exception caught"), exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        protected void UpdateVmWareAttributes(string host, List<Disk> disks)
        {
            PelnetiaLogger.LogBeginFunction();

            try
            {
                foreach (Disk disk in disks)
                {
                    try
                    {
                        string dataStoreName = null;
                        string rdmFileName = null;
                        // The disk serial number is what identifies the disk to the ESX host for
                        // the datastore lookup.
                        string diskSerialNumber = disk.SerialNumber;

                        // The ESX host comes from static SdHostInfo state. When it is absent, each
                        // disk in turn logs and throws the no-server message.
                        if (SdHostInfo.EsxHost != null)
                        {
                            VIR_API_STATUS status = SdHostInfo.EsxHost.GetVmfsDataStoreName(diskSerialNumber, out dataStoreName, out rdmFileName);
                            if (status == VIR_API_STATUS.eSuccess)
                            {
                                disk.DataStoreName = dataStoreName;
                                disk.RdmFileName = rdmFileName;
                                // On success, the disk is marked as a raw device mapping along
                                // with its datastore and RDM file names.
                                disk.IsRawDeviceMapping = true;
                                PelnetiaLogger.LogTrace(String.Format("Succesfully got DataStoreName '{0}' and RdmFileName '{1}' for disk '{2}'.", disk.DataStoreName, disk.RdmFileName, diskSerialNumber));
                            }
                            else
                            {
                                string message = String.Format("Failed to get vmfs datastore name for disk '{0}'.", diskSerialNumber);
                                PelnetiaLogger.LogTrace(message);
                                // Thrown into the per-disk catch below, so a failure for one disk
                                // does not stop the others.
                                throw new PelnetiaException(message);
                            }
                        }
                        else
                        {
                            string message = "no virtual server!";
                            PelnetiaLogger.LogError(message);
                            throw new PelnetiaException(message);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Per-disk failures are logged at trace level, and the loop moves on to
                        // the next disk.
                        PelnetiaLogger.LogTrace(String.Format("Get VMFS Datastore failed for disk '{0}' - exception. reason = {1}",
                            disk.SerialNumber, exception.Message));
                    }
                    catch
                    {
                        PelnetiaLogger.LogError(String.Format("Get VMFS Datastore failed for disk '{0}' - unknown error.",
                            disk.SerialNumber));
                    }
                }
            }
            catch (Exception exception)
            {
                // Only failures outside the per-disk try, such as enumerating a null list, get
                // here and are rethrown wrapped.
                PelnetiaLogger.LogError(string.Format("exception caught"), exception);
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public HostInfo GetHostInfo()
        {
            PelnetiaLogger.LogBeginFunction();

            try
            {
                // Returns the host information that SdHostInfo reports, with no host argument
                // involved.
                return SdHostInfo.GetInfo();
            }
            catch (PelnetiaException ex)
            {
                // PelnetiaException passes through without wrapping. Other exceptions have each inner
                // message logged and are then wrapped.
                throw ex;
            }
            catch (Exception exception)
            {
                // Logs the whole chain of inner exceptions, one trace line each. For example, an
                // exception with two nested inner exceptions gives three lines.
                PelnetiaLogger.LogTrace(String.Format("Catch an exception in GetHostInfo(): {0}", exception.Message));
                Exception innerEx = exception.InnerException;
                while (innerEx != null)
                {
                    PelnetiaLogger.LogTrace(String.Format("Catch an exception in GetHostInfo(): {0}", innerEx.Message));
                    innerEx = innerEx.InnerException;
                }
                // Keeps the original exception as the inner exception of the PelnetiaException
                // that is thrown.
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to discover host information", exception);
                throw pelnetiaException;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
