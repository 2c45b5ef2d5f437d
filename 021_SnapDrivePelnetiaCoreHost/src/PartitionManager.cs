/*
 * Carries out disk and partition work on a host, or on each cluster node, through the Windows
 * Storage Management WMI namespace. It finds a disk by serial number or by disk ObjectId with a
 * WMI query, invokes the provider's disk, partition and volume methods (Initialize,
 * CreatePartition, AddAccessPath, RemoveAccessPath, GetSupportedSize, Resize, Format), and treats
 * a ReturnValue of zero as success. Before changing access paths, AddPartitionAccessPath and
 * ConnectDisk call ClearDiskReadOnlyAndOfflineFlags, which makes the disk writable and online and
 * returns the disk ObjectId used to query its partitions. When a disk has several partitions, the
 * last one the query returns is the one acted on. The retry count and sleep interval read in the
 * constructor bound the retry loops for adding an access path and for formatting a volume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement;
using WindowsStorageManagement = SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement;
using System.Management.Automation;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// Partition and disk operations carried out over the Windows Storage Management WMI provider.
    /// Failures come back as an PelnetiaException or as SDError 102 on the response, depending on the
    /// method.
    /// </summary>
    public class PartitionManager : IPartitionManagementStrategy 
    {
        /// <summary>
        /// Upper bound on attempts in the retry loops: the counter starts at 1 and the loop
        /// continues while ++retryCount &lt;= maxRetry, so a value of 3 allows attempts 1, 2 and 3.
        /// Because the loops are do/while, a value of 0 or 1 still gives exactly one attempt.
        /// </summary>
        private long maxRetry;
        /// <summary>
        /// Passed to Thread.Sleep after every failed attempt in the retry loops, so it is a delay
        /// in milliseconds. The sleep also happens after the last failed attempt.
        /// </summary>
        private int retrySleepInterval;
      
        /// <summary>
        /// Both retry settings are read once here and kept in the fields for every later call on
        /// this instance.
        /// </summary>
        public PartitionManager()
        {
            this.maxRetry = ConfigManager.GetConfigSettingMaxRetryDiskExist();
            this.retrySleepInterval = ConfigManager.GetConfigSettingDiskRetryInterval();
        }

        #region IPartitionManagement Members

        /// <summary>
        /// Looks up the disk by LUN serial number, requires exactly one match, invokes Initialize
        /// with the requested partition style, then re-reads the disk into response.Disk. Every
        /// exception, including the specific PelnetiaExceptions thrown inside, is wrapped in a new
        /// PelnetiaException with the generic message, so the specific text ends up as the inner
        /// exception.
        /// </summary>
        public InitializeDiskResponse Initialize(InitializeDiskRequest request)
        {
            InitializeDiskResponse response = new InitializeDiskResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The same searcher runs its query twice: once to find and initialize the disk and
                // once afterwards to read it again for the response.
                using (ManagementObjectSearcher diskManagementObjectSearcher = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(request.Host), String.Format(WindowsStorageManagement.WmiQueriesSm.disk_get_serialnumber, request.Lun.SerialNumber)))
                {
                    if (diskManagementObjectSearcher == null)
                    {
                        PelnetiaException ex = new PelnetiaException("Error: Failed to get disk information, no searcher for initialize");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    using (ManagementObjectCollection diskCollection = diskManagementObjectSearcher.Get())
                    {
                        // Count != 1 rejects both a missing disk and several disks that match the
                        // same serial, so Initialize is only ever invoked on a single unambiguous
                        // disk.
                        if (diskCollection == null || diskCollection.Count != 1)
                        {
                            PelnetiaException ex = new PelnetiaException("Error: Failed to get disk information, initialize, count is not 1");
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                        // ManagementObjectCollection has no indexer, so the single instance is
                        // taken out by copying it into a one-element array.
                        ManagementObject[] diskInstanceArray = new ManagementObject[1];
                        diskCollection.CopyTo(diskInstanceArray, 0);

                        // GetMethodParameters returns the input-parameter object for the WMI
                        // method; only PartitionStyle is filled in, mapped from the request value
                        // by PartitionHelper.
                        ManagementBaseObject parameters = diskInstanceArray[0].GetMethodParameters("Initialize");
                        parameters["PartitionStyle"] = PartitionHelper.GetPartitionStyle(request.PartitionStyle);


                        // A timeout of TimeSpan.MaxValue lets the call wait for the provider to
                        // finish without a practical limit.
                        InvokeMethodOptions methodOptions = new InvokeMethodOptions(null, TimeSpan.MaxValue);
                        ManagementBaseObject result = diskInstanceArray[0].InvokeMethod("Initialize", parameters, methodOptions);
                        // The WMI methods report their outcome in ReturnValue; any non-zero code
                        // is turned into an exception that carries the code.
                        if (result == null || (uint)result["ReturnValue"] != 0)
                        {
                            PelnetiaException ex = new PelnetiaException(string.Format("Failed to initialize disk. [Error Code: {0}]", (uint)result["ReturnValue"]));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                        // Get() reloads the instance's properties, so the mapped disk reflects the
                        // state after initialization rather than the values captured by the query.
                        diskInstanceArray[0].Get();
                        response.Disk = StorageManagementHelper.GetDisk(diskInstanceArray[0]);
                    }

                    // The second query re-reads the disk and overwrites response.Disk; here only
                    // an empty result is rejected, and if several instances come back, the first
                    // is used.
                    using (ManagementObjectCollection diskCollection = diskManagementObjectSearcher.Get())
                    {
                        if (diskCollection == null || diskCollection.Count <= 0)
                        {
                            PelnetiaException ex = new PelnetiaException("Error: Failed to get disk information");
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }

                        ManagementObject[] diskInstanceArray = new ManagementObject[1];
                        diskCollection.CopyTo(diskInstanceArray, 0);
                        response.Disk = StorageManagementHelper.GetDisk(diskInstanceArray[0]);
                    }
                    return response;
                }
            }
            catch (Exception ex)
            {
                // The specific errors above are logged once where they are thrown and once more
                // here inside the wrapper.
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to initialize disk", ex);
                PelnetiaLogger.LogError(pelnetiaException);
                throw pelnetiaException;
            }
            finally
            {
                // Runs on every exit path, including thrown exceptions, so the end-of-function log
                // always pairs with the begin log.
                PelnetiaLogger.LogEndFunction();
            }
        }
        
        /// <summary>
        /// Finds the disk by request.Disk.SerialNumber, requires exactly one match and calls
        /// CreatePartition with UseMaximumSize. It then reads the CreatedPartition output to record
        /// the first access path as VolumeGuid and, when a drive letter is given, binds the new
        /// partition, maps it into the response and adds the letter as an access path. Unlike
        /// Initialize, PelnetiaExceptions pass through unchanged and only other exceptions are
        /// wrapped.
        /// </summary>
        public CreatePartitionResponse CreatePartition(CreatePartionRequest request)
        {
            CreatePartitionResponse response = new CreatePartitionResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Options for binding the created partition later: no context, no practical
                // timeout, and the third argument asks for amended qualifiers.
                ObjectGetOptions objectGetOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                // result and methodOptions are declared outside the using blocks because the
                // second phase reads CreatedPartition from result and reuses methodOptions for
                // AddAccessPath after the searcher is disposed.
                ManagementBaseObject result = null;
                InvokeMethodOptions methodOptions = null;
                using (ManagementObjectSearcher diskManagementObjectSearcher = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(request.Host), string.Format(WindowsStorageManagement.WmiQueriesSm.disk_get_serialnumber, request.Disk.SerialNumber)))
                {
                    if (diskManagementObjectSearcher == null)
                    {
                        PelnetiaException ex = new PelnetiaException("Error: Failed to get disk information, partition");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    using (ManagementObjectCollection diskCollection = diskManagementObjectSearcher.Get())
                    {
                        if (diskCollection == null || diskCollection.Count != 1)
                        {
                            PelnetiaException ex = new PelnetiaException("Error: Failed to get disk information partition search");
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                        ManagementObject[] diskInstanceArray = new ManagementObject[1];
                        diskCollection.CopyTo(diskInstanceArray, 0);
                        ManagementBaseObject parameters = diskInstanceArray[0].GetMethodParameters("CreatePartition");
                        parameters["UseMaximumSize"] = request.UseMaximumSize;
                        methodOptions = new InvokeMethodOptions(null, TimeSpan.MaxValue);
                        result = diskInstanceArray[0].InvokeMethod("CreatePartition", parameters, methodOptions);
                        if (result == null || (uint)result["ReturnValue"] != 0)
                        {
                            PelnetiaException ex = new PelnetiaException(string.Format("Failed to create partition [ Error Code: {0}]", (uint)result["ReturnValue"]));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                    }
                }
                try
                {
                    // CreatedPartition is an embedded ManagementBaseObject, which has no
                    // InvokeMethod; its __RELPATH is used below to bind a live ManagementObject
                    // for the partition.
                    ManagementBaseObject createdPartition = result["CreatedPartition"] as ManagementBaseObject;

                    string createdPartitionObjectID = createdPartition.Properties["__RELPATH"].Value as string;
                    string[] accessPaths = createdPartition.Properties["AccessPaths"].Value as string[];
                    // The first AccessPaths entry is stored as the volume GUID; if the created
                    // partition reports no paths, VolumeGuid is left unset and the call still
                    // succeeds.
                    if (accessPaths != null && accessPaths.Count() > 0) response.VolumeGuid = accessPaths[0];
                    // With a null or empty drive letter, no access path is added and
                    // response.Partition is not set at all.
                    if (!String.IsNullOrEmpty(request.DriveLetter))
                    {
                        ManagementObject partitionWmiObject = new ManagementObject(WmiHelper.ScopeStorageManagement(request.Host), createdPartitionObjectID, objectGetOptions);
                        // The partition is mapped before AddAccessPath runs, so its AccessPaths
                        // lack the new letter until it is appended by hand further down.
                        response.Partition = StorageManagementHelper.GetPartition(partitionWmiObject);
                        ManagementBaseObject pAccessPath = partitionWmiObject.GetMethodParameters("AddAccessPath");
                        pAccessPath["AccessPath"] = request.DriveLetter;
                        ManagementBaseObject addAccessPathResult = partitionWmiObject.InvokeMethod("AddAccessPath", pAccessPath, methodOptions);
                        if (addAccessPathResult == null || (uint)addAccessPathResult["ReturnValue"] != 0)
                        {
                            // When the call returns no object at all, the message reports error
                            // code 0.
                            PelnetiaException ex = new PelnetiaException(string.Format("Failed to add access path during create partition. [Error Code: {0}]", addAccessPathResult == null ? 0 : (uint)addAccessPathResult["ReturnValue"]));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }

                        if (response.Partition != null && response.Partition.AccessPaths != null)
                        {
                            // Keeps the returned partition in step with the access path just added
                            // on the host.
                            response.Partition.AccessPaths.Add(request.DriveLetter);
                        }
                    }
                    result.Dispose();
                }
                catch (PelnetiaException nex)
                {
                    // Lets this method's own messages pass out without being wrapped by the
                    // generic handler below; the outer handler passes them through as well.
                    throw nex;
                }
                catch (Exception ex)
                {
                    // Any other failure in this phase gets the access-path message, even when it
                    // happens before AddAccessPath, for example while reading CreatedPartition.
                    PelnetiaException pelnetiaException = new PelnetiaException("Failed to add access path to partition during create partition", ex);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }
                return response;
            }
            catch (PelnetiaException nex)
            {
                // PelnetiaExceptions from the disk lookup and CreatePartition phase reach the
                // caller unchanged.
                throw nex;
            }
            catch (Exception ex)
            {
                // Only non-Pelnetia exceptions, such as WMI or COM errors, are wrapped here with
                // the generic create-partition message.
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to create partition", ex);
                PelnetiaLogger.LogError(pelnetiaException);
                throw pelnetiaException;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public SetDiskAttributesResponse SetDiskAttributes(SetDiskAttributesRequest request)
        {
            throw new NotImplementedException();
        }

        public OnlineDiskResponse OnlineDisk(OnlineDiskRequest request)
        {
            throw new NotImplementedException();
        }

        public OfflineDiskResponse OfflineDisk(OfflineDiskRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Validates the input, clears the disk's read-only and offline flags, takes the last
        /// partition of the disk and removes its first access path that is not a volume GUID path.
        /// It then adds the requested path, retrying up to maxRetry times. Nothing is thrown to the
        /// caller: every failure, including exceptions from helpers, becomes SDError 102 with a
        /// message, and success leaves SDError at 0.
        /// </summary>
        public AddPartitionAccessPathResponse AddPartitionAccessPath(AddPartitionAccessPathRequest request)
        {
            AddPartitionAccessPathResponse response = new AddPartitionAccessPathResponse();
            // SDError starts at 0 and is changed to 102 only on a failure path, so the success
            // paths do not need to set it.
            response.Result.SDError = 0;
            ObjectGetOptions objectGetOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
            InvokeMethodOptions methodOptions = new InvokeMethodOptions(null, TimeSpan.MaxValue);
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A null request, or an empty host, serial number or access path, returns 102
                // before any WMI call is made.
                if (request == null || String.IsNullOrEmpty(request.Host) || String.IsNullOrEmpty(request.DiskSerialNumber) || String.IsNullOrEmpty(request.AccessPath))
                {
                    response.Result.SDError = 102;
                    response.Result.Message = "Invalid input specified for adding access path";
                    return response;
                }

                // Besides returning the disk ObjectId for the partition query, this call leaves
                // the disk writable and online before its partitions are changed.
                string diskId = ClearDiskReadOnlyAndOfflineFlags(request.Host, request.DiskSerialNumber);

                using (ManagementObjectSearcher partitionManagementObjectSearcher = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(request.Host), WmiQueriesSm.partition_get_diskid_query(diskId)))
                {
                    if (partitionManagementObjectSearcher == null)
                    {
                        PelnetiaException ex = new PelnetiaException("Error: Failed to get partition information");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }
                    using (ManagementObjectCollection partitionCollection = partitionManagementObjectSearcher.Get())
                    {
                        if (partitionCollection == null || partitionCollection.Count <= 0)
                        {
                            PelnetiaException ex = new PelnetiaException("Error: Failed to get partition information from disk");
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                        // All matching partitions are copied out, but only the last one is used.
                        ManagementObject[] partitionObjectArray = new ManagementObject[partitionCollection.Count];
                        partitionCollection.CopyTo(partitionObjectArray, 0);
                        string oldAccessPath = String.Empty;

                        // Index Count - 1 selects the last element; with three partitions
                        // returned, index 2 is used, in whatever order the query returns them.
                        ManagementBaseObject partitionResult = partitionObjectArray[partitionCollection.Count - 1];
                        // The relative path taken from the search result is used below to bind a
                        // fresh instance with objectGetOptions.
                        string partitionWmiObject = (partitionResult.Properties["__RELPATH"].Value as string);

                        string[] accessPaths = partitionResult.Properties["AccessPaths"].Value as string[];
                        if (accessPaths != null && accessPaths.Count() > 0)
                        {
                            // Picks the first path that PathUtils does not recognise as a volume
                            // GUID path, such as a drive letter or a folder; volume GUID paths are
                            // never removed here. If every path is a volume GUID path, the result
                            // is null and the removal below is skipped.
                            oldAccessPath = (from accessPath in accessPaths
                                             select accessPath).Where(accessPath => !PathUtils.IsVolumeGuid(accessPath)).FirstOrDefault();
                            PelnetiaLogger.LogTrace(String.Format("Remove access Path: {0}", (string.IsNullOrEmpty(oldAccessPath) ? String.Empty : oldAccessPath)));
                        }
                        ManagementObject partitionInstance = new ManagementObject(WmiHelper.ScopeStorageManagement(request.Host), partitionWmiObject, objectGetOptions);

                        // Only one existing non-GUID path is removed, and if the removal fails,
                        // the failure is logged and the add still runs.
                        if (!String.IsNullOrEmpty(oldAccessPath))
                        {
                            ManagementBaseObject pAccessPath = partitionInstance.GetMethodParameters("RemoveAccessPath");
                            pAccessPath["AccessPath"] = oldAccessPath;
                            PelnetiaLogger.LogTrace("Removing access path");
                            ManagementBaseObject result = partitionInstance.InvokeMethod("RemoveAccessPath", pAccessPath, methodOptions);
                            if (result == null || (uint)result["ReturnValue"] != 0)
                            {
                                PelnetiaLogger.LogError(string.Format("Failed to remove access path to partition. [Error Code: {0}]..Proceeding on", (uint)result["ReturnValue"]));
                            }
                        }
                        // The validation above already requires a non-empty AccessPath, so this
                        // branch is always taken.
                        if (!String.IsNullOrEmpty(request.AccessPath))
                        {
                            // Attempt counter for the retry loop. With maxRetry 3 and every
                            // attempt failing, AddAccessPath is tried with counts 1, 2 and 3, each
                            // followed by a sleep, and the loop ends when the count reaches 4. A
                            // success leaves the loop at once through break.
                            short retryCount = 1;
                            bool accessPathAdded = false;
                            do
                            {
                                ManagementBaseObject pAccessPath = partitionInstance.GetMethodParameters("AddAccessPath");
                                pAccessPath["AccessPath"] = request.AccessPath;
                                PelnetiaLogger.LogTrace("Adding access path");
                                ManagementBaseObject result = partitionInstance.InvokeMethod("AddAccessPath", pAccessPath, methodOptions);
                                if (result != null && (uint)result["ReturnValue"] == 0)
                                {
                                    accessPathAdded = true;
                                    break;
                                }

                                PelnetiaException ex = new PelnetiaException(string.Format("Failed to add access path while adding a partition access path [Error Code: {0}]", (uint)result["ReturnValue"]));
                                // Each failed attempt is only traced, not thrown, so the loop can
                                // try again after the sleep.
                                PelnetiaLogger.LogTrace(ex);
                                Thread.Sleep(this.retrySleepInterval);
                            }
                            while (++retryCount <= this.maxRetry);
                            // When every attempt fails, the result is reported as SDError 102; the
                            // old access path removed earlier is not added back.
                            if (!accessPathAdded)
                            {
                                response.Result.SDError = 102;
                                response.Result.Message = "Failed to add access path to the partition.";
                            }
                        }
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                // Any exception, including PelnetiaExceptions from
                // ClearDiskReadOnlyAndOfflineFlags or from the partition checks, becomes SDError
                // 102 with its message appended, so callers have to inspect Result.
                response.Result.SDError = 102;
                response.Result.Message = String.Format("Failed to add access path to the partition. Details: {0}", ex.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Return codes of the disk WMI methods; ClearDiskReadOnlyAndOfflineFlags compares against
        /// ManagedByCluster so that a disk whose attributes the cluster controls does not fail the
        /// call.
        /// </summary>
        private enum MsftDiskErrorCode : int
        {
            Success = 0,
            NotSupported = 1,
            UnspecifiedError = 2,
            Timeout = 3,
            Failed = 4,
            InvalidParameter = 5,
            NotEnoughFreeSpace = 40000,
            DiskAlreadyInitialized = 41001,
            ManagedByCluster = 41018
        }

        /// <summary>
        /// Runs the same work on every node in request.Nodes in parallel. Each node clears the disk
        /// flags, takes the last partition, removes an old non-GUID path unless it contains
        /// "clusterstorage", and adds request.AccessPath while tolerating some error codes. The
        /// first node to get there fills response.Partition and response.Disk. Per-node exceptions
        /// are logged and swallowed inside the lambda, so one failing node does not stop the
        /// others, and the overall outcome is judged only by whether response.Disk ended up set.
        /// </summary>
        public ConnectDiskResponse ConnectDisk(ConnectDiskRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ConnectDiskResponse response = new ConnectDiskResponse();
                PelnetiaLogger.LogTrace(String.Format("request.Nodes: {0}, request.Host: {1}, current node: {2}", request.Nodes.Count(), request.Host, Environment.MachineName));
                // The nodes run concurrently and share the single response object, so every
                // read-then-write of its Partition and Disk is done under lock(response).
                Parallel.ForEach(request.Nodes, (node) =>
                {
                    try
                    {
                        PelnetiaLogger.LogTrace(String.Format("Node: {0}", node));
                        // The flags are cleared, and the disk ObjectId is read, on this node, and
                        // the partition query below runs against this node's WMI scope.
                        string diskId = ClearDiskReadOnlyAndOfflineFlags(node, request.DiskSerialNumber);
                        ObjectGetOptions objectGetOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                        using (ManagementObjectSearcher partitionManagementObjectSearcher = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(node), WindowsStorageManagement.WmiQueriesSm.partition_get_diskid_query(diskId)))
                        {
                            if (partitionManagementObjectSearcher == null)
                            {
                                PelnetiaException ex = new PelnetiaException(String.Format("Error: Failed to get disk information on node: {0}", node));
                                PelnetiaLogger.LogError(ex);
                                throw ex;
                            }
                            using (ManagementObjectCollection partitionCollection = partitionManagementObjectSearcher.Get())
                            {
                                if (partitionCollection == null || partitionCollection.Count <= 0)
                                {
                                    PelnetiaException ex = new PelnetiaException(String.Format("Error: Failed to get partition information from disk on node {0}", node));
                                    PelnetiaLogger.LogError(ex);
                                    throw ex;
                                }
                                ManagementObject[] partitionObjectArray = new ManagementObject[partitionCollection.Count];
                                partitionCollection.CopyTo(partitionObjectArray, 0);
                                InvokeMethodOptions methodOptions = new InvokeMethodOptions(null, TimeSpan.MaxValue);
                                try
                                {
                                    string oldAccessPath = String.Empty;

                                    // As in AddPartitionAccessPath, the last partition returned by
                                    // the query is the one changed.
                                    ManagementBaseObject partitionResult = partitionObjectArray[partitionCollection.Count - 1];
                                    string partitionWmiObject = (partitionResult.Properties["__RELPATH"].Value as string);

                                    string[] accessPaths = partitionResult.Properties["AccessPaths"].Value as string[];
                                    if (accessPaths != null && accessPaths.Count() > 0)
                                    {
                                       // The volume GUID path is only used for the trace below; it
                                       // plays no part in what is removed or added.
                                       string volumeGuidPath = (from accessPath in accessPaths
                                                                select accessPath).Where(accessPath => PathUtils.IsVolumeGuid(accessPath)).FirstOrDefault();

                                      PelnetiaLogger.LogTrace(String.Format("Node: {0} - Volume Guid: {1}", node, string.IsNullOrEmpty(volumeGuidPath) ? String.Empty : volumeGuidPath));

                                      oldAccessPath = (from accessPath in accessPaths
                                                       select accessPath).Where(accessPath => !PathUtils.IsVolumeGuid(accessPath)).FirstOrDefault();
                                      PelnetiaLogger.LogTrace(String.Format("Node: {0} - Remove access Path: {1}", node, (string.IsNullOrEmpty(oldAccessPath) ? String.Empty : oldAccessPath)));
                                    }
                                    ManagementObject partitionInstance = new ManagementObject(WmiHelper.ScopeStorageManagement(node), partitionWmiObject, objectGetOptions);
                                    // The partition is mapped before its access paths change, so
                                    // the new path is appended to this copy by hand further down.
                                    var partition = StorageManagementHelper.GetPartition(partitionInstance);

                                    // Remove the existing access path unless it is a cluster storage path
                                    if (!String.IsNullOrEmpty(oldAccessPath) && !StringExtension.CaseInsensitiveContains(oldAccessPath, "clusterstorage"))
                                    {
                                        ManagementBaseObject pAccessPath = partitionInstance.GetMethodParameters("RemoveAccessPath");
                                        pAccessPath["AccessPath"] = oldAccessPath;
                                        PelnetiaLogger.LogTrace(String.Format("Node: {0} - Removing access path: {1}", node, oldAccessPath));
                                        // A failed removal is only logged; the node goes on to add
                                        // the new path.
                                        ManagementBaseObject result = partitionInstance.InvokeMethod("RemoveAccessPath", pAccessPath, methodOptions);
                                        if (result == null || (uint)result["ReturnValue"] != 0)
                                        {
                                            PelnetiaLogger.LogError(string.Format("Failed to remove access path to partition. [Error Code: {0}]..Proceeding on", (uint)result["ReturnValue"]));
                                        }
                                    }
                                    if (!String.IsNullOrEmpty(request.AccessPath))
                                    {
                                        ManagementBaseObject pAccessPath = partitionInstance.GetMethodParameters("AddAccessPath");
                                        pAccessPath["AccessPath"] = request.AccessPath;
                                        PelnetiaLogger.LogTrace(String.Format("Node: {0} - Adding access path: {1}", node, request.AccessPath));
                                        ManagementBaseObject result = partitionInstance.InvokeMethod("AddAccessPath", pAccessPath, methodOptions);
                                        uint returnValue = (uint)result["ReturnValue"];
                                        // Two failures are tolerated and only logged: any code
                                        // when the requested path contains "clusterstorage", and
                                        // WmiHelper.InvalidParameterError for any path. Any other
                                        // code throws; the node's outer handler then logs it, and
                                        // this node sets neither Partition nor Disk.
                                        if (result == null || returnValue != 0)
                                        {
                                            // This might happen if the disk is a Cluster Shared Volume disk and the access path added is the local CSV directory
                                            if (request.AccessPath.CaseInsensitiveContains("clusterstorage"))
                                            {
                                                PelnetiaLogger.LogInfo(String.Format("Ignoring error during connect disk for cluster storage on node: {0} [Error Code: {1}]", node, returnValue));
                                            }
                                            else if (returnValue == WmiHelper.InvalidParameterError)
                                            {
                                                PelnetiaLogger.LogInfo(String.Format("Ignoring Invalid parameter error during connect disk on node : {0}", node));
                                            }
                                            else
                                            {
                                                PelnetiaException ex = new PelnetiaException(string.Format("Failed to add access path while connecting disk on node {0}. [Error Code: {1}]", node, returnValue));
                                                PelnetiaLogger.LogError(ex);
                                                throw ex;
                                            }
                                        }
                                        // The path is appended to the mapped partition even when
                                        // the add failed but was tolerated above.
                                        if (partition != null && partition.AccessPaths != null)
                                        {
                                            partition.AccessPaths.Add(request.AccessPath);
                                            PelnetiaLogger.LogTrace(String.Format("{0} is added to pPartition.AccessPaths on node {1}", request.AccessPath, node));
                                        }

                                        // The check and the assignment happen under the lock, so
                                        // exactly one node's partition is kept; which node that is
                                        // depends on thread scheduling.
                                        lock (response)
                                        {
                                            if (response.Partition == null)
                                            {
                                                response.Partition = partition;
                                                PelnetiaLogger.LogTrace(String.Format("response.Partition is set on node {0}", node));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        PelnetiaLogger.LogTrace("No access path specified for connecting the disk");
                                    }

                                    // Picks the node whose disk is reported. For a
                                    // "clusterstorage" path, it is the node whose lowercased name
                                    // is contained, ignoring case, in this machine's name; for
                                    // example, node "NODE1" and machine "Node1" match. Otherwise,
                                    // it is the node equal to request.Host, ignoring case.
                                    if (StringExtension.CaseInsensitiveContains(request.AccessPath, "clusterstorage")
                                        && StringExtension.CaseInsensitiveContains(Environment.MachineName, node.ToLower()))
                                    {
                                        // The disk is fetched again after the access path changes,
                                        // so the mapped disk reflects them.
                                        ManagementObject diskManagementInstance = DiskManager.GetDiskManagementObject(node, request.DiskSerialNumber);
                                        // The response.Disk shall be updated for the CSV partition on the local node only
                                        lock (response)
                                        {
                                            // Set response.Disk before dispose
                                            if (response.Disk == null)
                                            {
                                                response.Disk = StorageManagementHelper.GetDisk(diskManagementInstance); 
                                                PelnetiaLogger.LogTrace(String.Format("response.Disk is set for csv on node {0}", node));
                                            }
                                        }
                                        diskManagementInstance.Dispose();
                                    }
                                    else if (request.Host.ToLower() == node.ToLower())
                                    {
                                        // Same pattern as the CSV branch: fetch the disk, map it
                                        // under the lock if no node has done so yet, then dispose
                                        // it.
                                        ManagementObject diskManagementInstance = DiskManager.GetDiskManagementObject(node, request.DiskSerialNumber);
                                        // The response.Disk shall be updated for the non CSV partition on the request owner
                                        lock (response)
                                        {
                                            // Set response.Disk before dispose
                                            if (response.Disk == null)
                                            {
                                                response.Disk = StorageManagementHelper.GetDisk(diskManagementInstance);
                                                PelnetiaLogger.LogTrace(String.Format("response.Disk is set on node {0}", node));
                                            }
                                        }
                                        diskManagementInstance.Dispose();
                                    }
                                    else
                                    {
                                        PelnetiaLogger.LogTrace(string.Format("Not setting response.Disk on node({0}) as the target host is {1}.", node, request.Host));
                                    }

                                    // The using statements with empty bodies dispose every
                                    // partition instance that was copied out of the query.
                                    foreach (ManagementObject partitionObject in partitionObjectArray)
                                    {
                                        using (partitionObject)
                                        { }
                                    }
                                    // Reads response.Disk outside the lock, for tracing only;
                                    // another node may set it at any moment.
                                    if (response.Disk != null && !string.IsNullOrEmpty(response.Disk.FriendlyName))
                                    {
                                        PelnetiaLogger.LogTrace(String.Format("Node: {0} - Disk.FriendlyName: {1}", node, response.Disk.FriendlyName));
                                    }
                                }
                                catch (PelnetiaException ex)
                                {
                                    PelnetiaLogger.LogError(ex.Message);
                                    // Node-specific PelnetiaExceptions are rethrown as they are;
                                    // the handler at the end of the lambda still catches them.
                                    throw ex;
                                }
                                catch (Exception ex)
                                {
                                    // Other exceptions are wrapped with the node name so that the
                                    // log shows which node failed.
                                    PelnetiaException pelnetiaEx = new PelnetiaException(String.Format("Failed to connect disk from snapshot on node: {0}.", node), ex);
                                    PelnetiaLogger.LogError(pelnetiaEx);
                                    throw pelnetiaEx;
                                }
                            }
                        }
                        PelnetiaLogger.LogTrace(String.Format("Connect disk completes on node: {0}", node));
                    }
                    catch (Exception ex)
                    {
                        // Every per-node failure ends here and is not rethrown, so
                        // Parallel.ForEach completes without an AggregateException from node
                        // failures.
                        PelnetiaLogger.LogError(string.Format("Failed to connect disk on node: {0}. Error: {1}", node, ex.Message), ex);
                    }
                });
                // No disk was set, for example because every node failed, or, for a non-CSV path,
                // because the request host failed; response.Partition may still be set by another
                // node.
                if (response.Disk == null)
                {
                    response.Result.SDError = 102;
                    response.Result.Message = "No disk is found on all nodes.";
                }
                return response;
            }
            catch (PelnetiaException ex)
            {
                // Only exceptions raised outside the per-node lambda reach these handlers, for
                // example while building the opening trace from request.Nodes.
                throw ex;
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to connect disk", ex);
                PelnetiaLogger.LogError(pelnetiaEx);
                throw pelnetiaEx;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Queries the partitions of the disk given by request.Disk.ObjectId on the host, takes the
        /// last one, asks it for its supported size range, rejects a size outside that range and
        /// then invokes Resize. Errors are not thrown: they are caught and stored in
        /// response.Result with SDError 102.
        /// </summary>
        public ResizeDiskResponse ResizeDisk(ResizeDiskRequest request)
        {
            ResizeDiskResponse response = new ResizeDiskResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response.Result.SDError = 0;
                PelnetiaLogger.LogTrace(String.Format("ResizeDisk: DiskId = '{0}'", request.Disk.ObjectId));

                using (ManagementObjectSearcher diskManagementObjectSearcher = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(request.Host), WindowsStorageManagement.WmiQueriesSm.partition_get_diskid_query(request.Disk.ObjectId)))
                {
                    if (diskManagementObjectSearcher == null)
                    {
                        PelnetiaException ex = new PelnetiaException("Error: Failed to get partition from wmi query.");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    using (ManagementObjectCollection diskCollection = diskManagementObjectSearcher.Get())
                    {
                        if (diskCollection == null || diskCollection.Count <= 0)
                        {
                            PelnetiaException ex = new PelnetiaException("Error: Disk has no partition!");
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }

                        ManagementObject[] diskInstanceArray = new ManagementObject[diskCollection.Count];
                        diskCollection.CopyTo(diskInstanceArray, 0);
                        ManagementBaseObject diskResult = diskInstanceArray[(diskCollection.Count - 1)];
                        string partitionWmiObject = (diskResult.Properties["__RELPATH"].Value as string);

                        // Binds a live partition instance by its relative path with default
                        // options, so GetSupportedSize and Resize can be invoked on it.
                        ManagementObject partitionObject = new ManagementObject(WmiHelper.ScopeStorageManagement(request.Host), partitionWmiObject, null);

                        // Get supported size
                        ManagementBaseObject supportedSize = partitionObject.InvokeMethod("GetSupportedSize", null, null);
                        // Both the supported-size query and Resize are called with null options,
                        // so they use the default invoke options rather than the unbounded timeout
                        // used elsewhere.
                        if (supportedSize == null ||
                            (uint)supportedSize["ReturnValue"] != 0)
                        {
                            PelnetiaException ex = new PelnetiaException(string.Format("Failed to invoke GetSupportedSize [ Error Code: {0}]", (uint)supportedSize["ReturnValue"]));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                        // The range is read from the output parameters. For example, with SizeMin
                        // 1048576 and SizeMax 10737418240, a request of 5368709120 passes, while 0
                        // or 20000000000 fails the check below.
                        UInt64 sizeMax = Convert.ToUInt64(supportedSize["SizeMax"]);
                        UInt64 sizeMin = Convert.ToUInt64(supportedSize["SizeMin"]);
                        PelnetiaLogger.LogTrace(String.Format("ResizeDisk: sizeMin = '{0}', sizeMax = '{1}'", sizeMin, sizeMax));

                        // Check validity of the new size
                        if (request.Size > sizeMax ||
                            request.Size < sizeMin)
                        {
                            // Both ends of the range are allowed; only sizes strictly below
                            // SizeMin or strictly above SizeMax are rejected.
                            PelnetiaException ex = new PelnetiaException(String.Format("Invalid size specified for disk resize '{0}', valid size range is between '{1}' and '{2}'",
                                                                              request.Size, sizeMin, sizeMax));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }

                        // Resize the disk
                        ManagementBaseObject resizeParameters = partitionObject.GetMethodParameters("Resize");
                        // The requested size is passed to Resize exactly as given, with no
                        // rounding.
                        resizeParameters["Size"] = request.Size;
                        ManagementBaseObject result = partitionObject.InvokeMethod("Resize", resizeParameters, null);
                        PelnetiaLogger.LogTrace(String.Format("partitionObject.InvokeMethod 'Resize'"));

                        if (result == null || (uint)result["ReturnValue"] != 0)
                        {
                            PelnetiaException ex = new PelnetiaException(String.Format("Failed to invoke Resize. [Error Code: {0}]", (uint)result["ReturnValue"]));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }

                        // Disposes every partition instance copied out of the query, once the
                        // resize has succeeded.
                        foreach (ManagementObject diskObject in diskInstanceArray)
                        {
                            using (diskObject)
                            { }
                        }
                    }
                }
            }
            catch (PelnetiaException ex)
            {
                // The caught exception itself becomes Result, so the caller receives its message
                // and SDError 102 on the same object.
                response.Result = ex;
                response.Result.SDError = 102;
                PelnetiaLogger.LogTrace(String.Format("ResizeDisk: caught PelnetiaException '{0}'", response.Result.ToString()));
            }
            catch (Exception ex)
            {
                // Other exceptions are wrapped first, so Result always holds a PelnetiaException
                // whose SDError can be set.
                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to resize LUN", ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
                PelnetiaLogger.LogTrace(String.Format("ResizeDisk: caught Exception '{0}'", response.Result.ToString()));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            // Returned on every path; SDError 0 means the resize succeeded.
            return response;
        }

        /// <summary>
        /// Uses the same lookup as ResizeDisk, the last partition of the disk found by ObjectId,
        /// but only reports SizeMax and SizeMin as maxSize and minSize. Errors are reported the
        /// same way, with SDError 102 on Result. ResizeDisk queries the range again itself rather
        /// than using these values.
        /// </summary>
        public GetSupportedSizeResponse GetSupportedSize(GetSupportedSizeRequest request)
        {
            GetSupportedSizeResponse response = new GetSupportedSizeResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response.Result.SDError = 0;
                PelnetiaLogger.LogTrace(String.Format("GetSupportedSize: DiskId = '{0}'", request.Disk.ObjectId));

                using (ManagementObjectSearcher diskManagementObjectSearcher = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(request.Host), WindowsStorageManagement.WmiQueriesSm.partition_get_diskid_query(request.Disk.ObjectId)))
                {
                    if (diskManagementObjectSearcher == null)
                    {
                        PelnetiaException ex = new PelnetiaException("Error: Failed to get partition from wmi query.");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    using (ManagementObjectCollection diskCollection = diskManagementObjectSearcher.Get())
                    {
                        if (diskCollection == null || diskCollection.Count <= 0)
                        {
                            PelnetiaException ex = new PelnetiaException("Error: Disk has no partition!");
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }

                        ManagementObject[] diskInstanceArray = new ManagementObject[diskCollection.Count];
                        diskCollection.CopyTo(diskInstanceArray, 0);
                        ManagementBaseObject diskResult = diskInstanceArray[(diskCollection.Count - 1)];
                        string partitionWmiObject = (diskResult.Properties["__RELPATH"].Value as string);

                        ManagementObject partitionObject = new ManagementObject(WmiHelper.ScopeStorageManagement(request.Host), partitionWmiObject, null);

                        // Get supported size
                        ManagementBaseObject supportedSize = partitionObject.InvokeMethod("GetSupportedSize", null, null);
                        if (supportedSize == null ||
                            (uint)supportedSize["ReturnValue"] != 0)
                        {
                            PelnetiaException ex = new PelnetiaException(string.Format("Failed to invoke GetSupportedSize [ Error Code: {0}]", (uint)supportedSize["ReturnValue"]));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                        // The values are converted to UInt64 and copied into the response exactly
                        // as the provider returned them.
                        response.maxSize = Convert.ToUInt64(supportedSize["SizeMax"]);
                        response.minSize = Convert.ToUInt64(supportedSize["SizeMin"]);
                        PelnetiaLogger.LogTrace(String.Format("GetSupportedSize: maxSize = '{0}', minSize = '{1}'", response.maxSize, response.minSize));

                        foreach (ManagementObject diskObject in diskInstanceArray)
                        {
                            using (diskObject)
                            { }
                        }
                    }
                }
            }
            catch (PelnetiaException ex)
            {
                response.Result = ex;
                response.Result.SDError = 102;
                PelnetiaLogger.LogTrace(String.Format("GetSupportedSize: caught PelnetiaException '{0}'", response.Result.ToString()));
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to GetSupportedSize", ex);
                response.Result = pelnetiaEx;
                response.Result.SDError = 102;
                PelnetiaLogger.LogTrace(String.Format("GetSupportedSize: caught Exception '{0}'", response.Result.ToString()));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Fetches the disk by LUN serial number and hands it to CreateWindowsDiskOnLun, which
        /// initializes, partitions, formats and mounts it. The disk instance is disposed when that
        /// returns or throws, and any failure is wrapped in the generic file-system message.
        /// </summary>
        public CreateWindowsFileSystemResponse CreateWindowsFileSystem(CreateWindowsFileSystemRequest request)
        {
            CreateWindowsFileSystemResponse response = new CreateWindowsFileSystemResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                using (ManagementObject diskManagementInstance = DiskManager.GetDiskManagementObject(request.Host, request.Lun.SerialNumber))
                {
                    if (diskManagementInstance == null)
                    {
                        PelnetiaException ex = new PelnetiaException(String.Format("Error: Failed to get disk information [{0}]", request.Lun.SerialNumber));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }
                    CreateWindowsDiskOnLun(request, response, diskManagementInstance);
                }
                return response;
            }
            catch (Exception ex)
            {
                PelnetiaException pelnetiaEx = new PelnetiaException("Failed to create windows file system", ex);
                PelnetiaLogger.LogError(pelnetiaEx);
                throw pelnetiaEx; 
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Runs the steps in a fixed order, each depending on the one before: map the disk;
        /// initialize it through the cmdlet strategy; refresh it; create a partition on it; derive
        /// the volume from the partition's first access path; format the volume with retries; bind
        /// the partition; and, when a drive letter is given, mount it through the WMI strategy. A
        /// failure at any step throws, and the later steps do not run.
        /// </summary>
        private void CreateWindowsDiskOnLun(CreateWindowsFileSystemRequest request, CreateWindowsFileSystemResponse response, ManagementObject diskManagementInstance)
        {
            ManagementBaseObject parameters = null;
            ManagementBaseObject result = null;
            // methodOptions stays null, so CreatePartition and Format here use the default invoke
            // options rather than the unbounded timeout used by the other methods.
            InvokeMethodOptions methodOptions = null;
            response.Disk = StorageManagementHelper.GetDisk(diskManagementInstance);

            //Initialize disk

            PelnetiaLogger.LogTrace("Initializing disk...");
            // Initialization goes through the strategy for the cmdlet method, selected by disk
            // number, instead of invoking Initialize on the WMI instance as Initialize above does.
            IDiskManagementStrategy diskManagementStrategy = DiskManagementStrategyManager.GetStrategy(DiskManagementMethod.cmdlet);
            InitializeStorageDiskRequest initializeStorageDiskRequest = new InitializeStorageDiskRequest();
            // The disk number comes from the mapped disk; a null Number becomes 0, while a Number
            // of 3 is passed as 3.
            initializeStorageDiskRequest.diskNumber = (uint)(response.Disk.Number == null ? 0 : response.Disk.Number);
            PelnetiaLogger.LogTrace(string.Format("disk number: {0}", initializeStorageDiskRequest.diskNumber));
            initializeStorageDiskRequest.host = request.Host;
            initializeStorageDiskRequest.partitionStyle = request.PartitionStyle;
            diskManagementStrategy.InitializeDisk(initializeStorageDiskRequest);
            // Reloads the instance after initialization, so the mapped disk and the
            // CreatePartition call below work on the current state.
            diskManagementInstance.Get();
            response.Disk = StorageManagementHelper.GetDisk(diskManagementInstance);

            //Create new partition on the disk

            PelnetiaLogger.LogTrace("Creating partition...");
            parameters = diskManagementInstance.GetMethodParameters("CreatePartition");
            parameters["UseMaximumSize"] = request.UseMaximumSize;
            // CreatePartition is invoked on the same disk instance that was refreshed above.
            result = diskManagementInstance.InvokeMethod("CreatePartition", parameters, methodOptions);
            if (result == null || (uint)result["ReturnValue"] != 0)
            {
                PelnetiaException ex = new PelnetiaException(string.Format("Failed to create partition [ Error Code: {0}]", (uint)result["ReturnValue"]));
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            ManagementBaseObject createdPartition = result["CreatedPartition"] as ManagementBaseObject;

            string createdPartitionObjectID = createdPartition.Properties["__RELPATH"].Value as string;
            string[] accessPaths = createdPartition.Properties["AccessPaths"].Value as string[];
            // Unlike in CreatePartition, a missing access path is an error here, because the
            // volume object path is built from it.
            if (accessPaths != null && accessPaths.Count() > 0)
            {
                response.VolumeGuid = accessPaths[0];
                PelnetiaLogger.LogTrace(string.Format("Volume Guid {0}", response.VolumeGuid));
            }
            else
            {
                PelnetiaException ex = new PelnetiaException("Error: Could not find volume guid");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            // Builds the volume's WMI object path from the volume GUID path, for binding in the
            // format loop.
            string volumeObjectId = WindowsStorageManagement.WmiQueriesSm.volume_get_objectid(response.VolumeGuid);


            // Format disk

            ObjectGetOptions objectGetOptions = new ObjectGetOptions(null, System.TimeSpan.MaxValue, true);
            // Format retry counter, working as in AddPartitionAccessPath: with maxRetry 3, up to
            // three Format attempts are made, with a sleep after each failure. Each attempt binds
            // the volume object anew from volumeObjectId.
            short retryCount = 1;
            ManagementObject volumeWmiObject;
            do
            {
                volumeWmiObject = new ManagementObject(WmiHelper.ScopeStorageManagement(request.Host), volumeObjectId, objectGetOptions);
                parameters = volumeWmiObject.GetMethodParameters("Format");

                // Configure format parameters

                parameters["FileSystemLabel"] = request.FileSystemLabel;
                parameters["FileSystem"] = request.FileSystem;
                parameters["Full"] = request.Full;
                parameters["Compress"] = request.Compress;
                // AllocationUnitSize is set only for a positive cluster size; otherwise the
                // parameter is left as GetMethodParameters returned it.
                if (request.ClusterSize.HasValue && request.ClusterSize.HasValue && request.ClusterSize.Value > 0)
                    parameters["AllocationUnitSize"] = request.ClusterSize;

                // Format drive

                result = volumeWmiObject.InvokeMethod("Format", parameters, methodOptions);
                if (result == null || (uint)result["ReturnValue"] != 0)
                {
                    if (result == null)
                    {
                        PelnetiaLogger.LogTrace("Format failed, sleep 1s and retry format...");
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("Format failed with error '{0}', sleep 1s and retry format...", (uint)result["ReturnValue"]));
                    }
                    Thread.Sleep(this.retrySleepInterval);                    
                }
                else
                {
                    // Volume is assigned only here, on a successful format, so the null check
                    // after the loop is what detects that every attempt failed.
                    response.Volume = StorageManagementHelper.GetVolume(volumeWmiObject);
                    break;
                }
            }
            while (++retryCount <= this.maxRetry);

            if (response.Volume == null)
            {
                PelnetiaLogger.LogTrace("Format failed even after retrying.");
                PelnetiaException ex = null;
                // The error reported is the one from the last attempt.
                if (result == null)
                {
                    ex = new PelnetiaException("Failed to format volume.");
                }
                else
                {
                    ex = new PelnetiaException(string.Format("Failed to format volume. [Error Code: {0}]", (uint)result["ReturnValue"]));
                }

                PelnetiaLogger.LogError(ex);
                throw ex;
            }

            // The created partition is bound only after the format, by the relative path saved
            // from the CreatePartition output.
            ManagementObject partitionWmiObject = new ManagementObject(WmiHelper.ScopeStorageManagement(request.Host), createdPartitionObjectID, objectGetOptions);
            response.Partition = StorageManagementHelper.GetPartition(partitionWmiObject);

            // The partition was mapped before the mount below, so the drive letter is added to the
            // returned copy by hand.
            if (response.Partition != null && response.Partition.AccessPaths != null)
            {
                // Add the drive letter
                response.Partition.AccessPaths.Add(request.DriveLetter);
            }

            // Mount storage disk if drive letter parameter is not empty

            if (!String.IsNullOrEmpty(request.DriveLetter))
            {
                PelnetiaLogger.LogTrace(string.Format("mounting disk '{0}'...",request.DriveLetter));
                // The mount uses the WMI strategy, whereas initialization used the cmdlet
                // strategy; the strategy is chosen separately for each step.
                diskManagementStrategy = DiskManagementStrategyManager.GetStrategy(DiskManagementMethod.wmi);
                MountStorageDiskRequest mountStorageDiskRequest = new MountStorageDiskRequest();
                mountStorageDiskRequest.partition = partitionWmiObject;
                mountStorageDiskRequest.mountPoint = request.DriveLetter;
                diskManagementStrategy.MountDisk(mountStorageDiskRequest);
            }
            

        }

        /// <summary>
        /// Fetches the disk by serial number, clears IsReadOnly with SetAttributes, and brings an
        /// offline disk online and then waits the configured interval. For both changes, the
        /// cluster-managed return code is tolerated. Returns the disk's ObjectId, which callers
        /// pass to the partition query. The flags are read once from the fetched instance and are
        /// not read again after the changes.
        /// </summary>
        private string ClearDiskReadOnlyAndOfflineFlags(string host, string diskSerialNumber)
        {
            string diskId = String.Empty;
            InvokeMethodOptions methodOptions = new InvokeMethodOptions(null, TimeSpan.MaxValue);
            using (ManagementObject diskManagementInstance = DiskManager.GetDiskManagementObject(host, diskSerialNumber))
            {
                if (diskManagementInstance == null)
                {
                    PelnetiaException ex = new PelnetiaException(String.Format("Error: Failed to get disk information [{0}]", diskSerialNumber));
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                // The read-only flag is cleared first, before the offline check.
                if ((bool)diskManagementInstance.Properties["IsReadOnly"].Value)
                {
                    PelnetiaLogger.LogTrace("Disk is readonly");
                    ManagementBaseObject parameters = diskManagementInstance.GetMethodParameters("SetAttributes");
                    parameters["IsReadOnly"] = false;
                    PelnetiaLogger.LogTrace("Setting IsReadOnly");
                    ManagementBaseObject result = diskManagementInstance.InvokeMethod("SetAttributes", parameters, methodOptions);
                    if (result == null || (uint)result["ReturnValue"] != 0)
                    {
                        // A missing result counts as code 0, which is not the cluster code, so
                        // that case throws.
                        uint resultReturnValue = result == null ? 0 : (uint)result["ReturnValue"];
                        // check Returned value 41018, which indicates that the disk attribute is being managed by the cluster.
                        if (resultReturnValue != (uint)MsftDiskErrorCode.ManagedByCluster)
                        {
                            PelnetiaException ex = new PelnetiaException(string.Format("Failed to set IsReadOnly=false [ Error Code: {0}]", (uint)result["ReturnValue"]));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                    }
                }
                if ((bool)diskManagementInstance.Properties["IsOffline"].Value)
                {
                    PelnetiaLogger.LogTrace("Disk is offline");
                    ManagementBaseObject parameters = diskManagementInstance.GetMethodParameters("Online");
                    PelnetiaLogger.LogTrace("Setting Online");
                    // Online is invoked without input parameters.
                    ManagementBaseObject result = diskManagementInstance.InvokeMethod("Online", null, methodOptions);
                    uint resultReturnValue = 0;
                    // The assignment inside the condition captures the code for the cluster check;
                    // when result is null, the code stays 0 and the call fails.
                    if (result == null || (resultReturnValue = (uint)result["ReturnValue"]) != 0)
                    {
                        // check Returned value 41018, which indicates that the disk attribute is being managed by the cluster.
                        if (resultReturnValue != (uint)MsftDiskErrorCode.ManagedByCluster)
                        {
                            PelnetiaException ex = new PelnetiaException(string.Format("Failed to online disk [ Error Code: {0}]", (uint)result["ReturnValue"]));
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }
                    }

                    // Wait for the disk to come online
                    Thread.Sleep(ConfigManager.GetConfigSettingOnlineDiskInterval());
                }
                // ObjectId is read from the same instance fetched at the start; callers use it to
                // find this disk's partitions.
                diskId = diskManagementInstance.Properties["ObjectId"].Value as string;
                PelnetiaLogger.LogTrace(String.Format("DiskId: {0}", diskId));
            }
            return diskId;
        }
        #endregion
    }
}
