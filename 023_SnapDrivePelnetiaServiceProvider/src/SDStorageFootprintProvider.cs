/*
 * Answers storage queries from the host side in four ways: resolving given host resources to
 * storage object graphs, listing active SMB shares and SAN file systems (optionally with licensing
 * and mirror data), passing file-system listing to the CIFS service provider, and finding a LUN by
 * serial number across controllers. Each public handler first stores its request with
 * ThreadLocalStorage.SetSmRequestBase. The discovery tasks and the LUN lookup lambda set it again
 * on their own threads. For SDGetActiveStorages, SnapMirror retrieval runs in a task alongside the
 * SMB and SAN discovery tasks, and the results are merged only after all of them finish. Apart
 * from SDGetFileSystems, failures are caught and returned in the response's Result (SDError and
 * Message) rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SMCoreContracts;
using SMCoreContracts.Storage;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Discovery;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using System.Collections;
using SnapDrive.Pelnetia.Core.CifsShareFootprintHelper;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    using Resources = SnapDrive.Resources.SDResources;

    /// <summary>
    /// Request handlers for storage footprint, active storage, file-system and LUN queries. The
    /// only state the class holds is the two relationship-type constants. Each call works on the
    /// request it is given plus thread-local and static managers.
    /// </summary>
    public class SDStorageFootprintProvider : SDStorageResolution
    {
        #region PROPERTIES

        /// <summary>
        /// Matched exactly against SnapMirrorInfo.RelationshipType in UpdateVolumeMirrorInfo.
        /// MIRROR selects mirror relationships and VAULT selects vault relationships, and both are
        /// taken from the same SnapMirrorList.
        /// </summary>
        private const string MIRROR = "data_protection";
        private const string VAULT = "vault";

        #endregion

        #region FUNCTIONS

        /// <summary>
        /// Resolves all host resources in one converter call and then builds one result per host
        /// resource, in request order. A resource that fails gets an error result and also sets the
        /// overall Result, so a partly failed request still returns its successful entries.
        /// </summary>
        public SDGetStorageResponse SDGetStorage(SDGetStorageRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SDGetStorageResponse sdGetStorageResponse = null;
            ResourceGraphInfo sdsrgInfo = new ResourceGraphInfo();

            try
            {
                // These three checks throw inside the try. The catch below turns them into a
                // response with error 101 and the request text in the message, so callers never
                // receive these exceptions.
                if (request == null)
                {
                    throw new ArgumentNullException(Resources.SDSTORAG_SDGETSTORA_507);
                }

                if (request.HostResources == null)
                {
                    throw new ArgumentNullException(Resources.SDSTORAG_SDGETSTORA_508);
                }

                if (request.HostResources.Count() == 0)
                {
                    throw new ArgumentNullException(Resources.SDSTORAG_SDGETSTORA_509);
                }

                PelnetiaLogger.LogTrace(string.Format("SDGetStorageRequest : {0}", request.ToString()));

                // Stores the request on this thread so the storage helpers called below can read
                // it.
                ThreadLocalStorage.SetSmRequestBase(request);

                // The host resources are resolved together in one call, and the resulting graph is
                // then queried per resource in the loop below.
                sdsrgInfo.ResourceGraph = HostToStorageConverter.GetStorageFootprint(request.HostResources, true, request.GetFlexCloneLevel);

                if (sdsrgInfo == null)
                {
                    throw new PelnetiaException(Resources.SDSTORAG_HOSTTOSTOR_510);
                }

                sdGetStorageResponse = new SDGetStorageResponse();

                // This is to preserve the response order w.r.t the request.
                // Response object has a collection of results and each of these is per request.hostresource.
                foreach (SDStorageResource hostResource in request.HostResources)
                {
                    // A null graph means the converter produced nothing for this host resource;
                    // that case is reported with code -1 below.
                    SDStorageObjectGraph storageObjectGraph = sdsrgInfo.GetStorageObjectGraph(hostResource, false);

                    if (storageObjectGraph != null)
                    {
                        // Success needs both an empty message and code 0. A graph with code 0 but
                        // a non-empty message still goes to the error branch.
                        if (string.IsNullOrEmpty(storageObjectGraph.ErrorMessage) && storageObjectGraph.ErrorCode == 0)
                        {
                            sdGetStorageResponse.AddResult(new SDGetStorageResult(hostResource, storageObjectGraph));
                        }
                        else
                        {
                            sdGetStorageResponse.AddResult(new SDGetStorageResult(hostResource, storageObjectGraph.ErrorMessage, storageObjectGraph.ErrorCode));
                            // The overall Result is overwritten on every failure, so if resources
                            // 2 and 4 fail it ends up holding resource 4's error while the
                            // per-resource results keep both. Successful resources never touch
                            // Result.
                            SetErrorInResponseObject(sdGetStorageResponse, storageObjectGraph.ErrorMessage, storageObjectGraph.ErrorCode);
                        }
                    }
                    else
                    {
                        // The per-resource entry and the overall Result use two different resource
                        // texts, both with code -1.
                        sdGetStorageResponse.AddResult(new SDGetStorageResult(hostResource, Resources.SDSTORAG_FAILEDTOGE_511, -1));
                        SetErrorInResponseObject(sdGetStorageResponse, Resources.SDSTORAG_FAILEDTOGE_512, -1);
                    }
                }
                PelnetiaLogger.LogTrace(string.Format("SDGetStorageResponse : {0}", sdGetStorageResponse.ToString()));
            }
            catch (Exception ex)
            {
                // The response is null if the exception came before it was created. It is partly
                // filled if the exception came during the loop; the results already added are kept
                // and Result is overwritten with code 101.
                if (null == sdGetStorageResponse)
                {
                    sdGetStorageResponse = new SDGetStorageResponse();
                }
                PelnetiaLogger.LogError("SDGetStorage failed", ex);
                string errorMessage = string.Format(Resources.SDSTORAG_FAILEDTOPR_513,
                    request != null ? request.ToString() : "null", ex.Message);

                // Populate the sdMessage with proper error
                SetErrorInResponseObject(sdGetStorageResponse, errorMessage, 101);

                // The finally block still runs after this return, so the graph info is released on
                // the failure path too.
                return sdGetStorageResponse;
            }
            finally
            {
                // sdsrgInfo is created before the try, so it is never null here. The value Release
                // returns replaces it.
                sdsrgInfo = sdsrgInfo.Release();

                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return sdGetStorageResponse;
        }

        /// <summary>
        /// Runs SMB and SAN discovery as separate tasks, optionally alongside a SnapMirror query.
        /// It then either narrows the results to unmanaged disks or adds licensing and mirror
        /// flags. Exceptions become a Result with a nonzero SDError.
        /// </summary>
        public SDGetActiveStoragesResponse SDGetActiveStorages(SDGetActiveStoragesRequest request)
        {
            SDGetActiveStoragesResponse response = null;

            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (request == null)
                {
                    throw new ArgumentNullException(Resources.GETACTIVESTORAGES_REQUEST_NULL);
                }

                PelnetiaLogger.LogTrace(string.Format("{0}", request.ToString()));
                ThreadLocalStorage.SetSmRequestBase(request);

                // Read from the request only inside the SMB branch. The SAN task is given the same
                // variable, so it is false there whenever SMB is excluded.
                bool excludeStorageFootprint = false;

                List<String> volNames;
                List<Task<IEnumerable<SDStorageObjectGraph>>> taskQueue = new List<Task<IEnumerable<SDStorageObjectGraph>>>();

                GetActiveStoragesInputData taskInputData = null;
                Task<IEnumerable<SDStorageObjectGraph>> task = null;

                Task<StorageSystemSnapMirrorInfoList> snapMirrorInfoTask = null;

                // The mirror query is started before discovery so that the two overlap. It is
                // collected after the discovery tasks finish.
                if (request.GetMirrorInfo != null && request.GetMirrorInfo.Value == true)
                {
                    snapMirrorInfoTask = new Task<StorageSystemSnapMirrorInfoList>(() => GetSnapMirrorInfo());
                    snapMirrorInfoTask.Start();
                }

                // Fills volNames, which both discovery tasks receive in their input data.
                SDStorageFootprintProviderHelper.SortStorageSystems(request, out volNames);

                bool getFlexCloneLevel = false;
                if (request.GetFlexCloneLevel != null)
                {
                    getFlexCloneLevel = request.GetFlexCloneLevel.Value;
                }

                // A null exclusion flag counts as false, so a resource type is discovered unless
                // its Exclude flag is explicitly true. The same rule is used for ExcludeSAN below.
                if (request.ExcludeSMB == null || request.ExcludeSMB == false)
                {
                    if (request.ExcludeStorageFootprint != null)
                    {
                        excludeStorageFootprint = request.ExcludeStorageFootprint.Value;
                    }

                    taskInputData = new GetActiveStoragesInputData(volNames, ResourceType.SDSMBShare,
                        excludeStorageFootprint, request);
                    taskInputData.GetFlexCloneLevel = getFlexCloneLevel;

                    // Uses the state overload of the Task constructor, so GetActiveStorages
                    // receives taskInputData as an object. The task is not started until the queue
                    // is complete.
                    task = new Task<IEnumerable<SDStorageObjectGraph>>(GetActiveStorages, taskInputData);
                    taskQueue.Add(task);
                }

                if (request.ExcludeSAN  == null || request.ExcludeSAN == false)
                {
                    taskInputData = new GetActiveStoragesInputData(volNames, ResourceType.SDFileSystem,
                        excludeStorageFootprint, request);
                    taskInputData.GetFlexCloneLevel = getFlexCloneLevel;
                    // SAN discovery defaults to the local machine when the request names no host.
                    taskInputData.HostName = string.IsNullOrEmpty(request.HostName) ? Environment.MachineName : request.HostName;

                    task = new Task<IEnumerable<SDStorageObjectGraph>>(GetActiveStorages, taskInputData);
                    taskQueue.Add(task);
                }
                // Starts every queued task and then blocks until all of them finish. If both SMB
                // and SAN are excluded, the queue is empty and WaitAll returns at once.
                Parallel.ForEach(taskQueue, task1 => task1.Start());
                Task.WaitAll(taskQueue.ToArray());


                StorageSystemSnapMirrorInfoList snapMirrorInfoList = null;

                if (snapMirrorInfoTask != null)
                {
                    // GetSnapMirrorInfo catches its own exceptions and returns null. A null
                    // snapMirrorInfoList therefore means either that no data came back or that the
                    // query failed.
                    snapMirrorInfoTask.Wait();

                    try
                    {
                        snapMirrorInfoList = snapMirrorInfoTask.Result;
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogError("Could not get result for getsnapmirror task", ex);
                    }
                }

                // The unmanaged-disk path builds a new response that holds only the unmanaged
                // disks. Licensing and mirror details are not gathered on this path, a
                // non-empty result has its status set to OK explicitly, and an empty one keeps
                // the status of the discovery.
                if (request.GetUnmanagedDisks != null && request.GetUnmanagedDisks.Value == true
                     && (request.ExcludeSAN == null || request.ExcludeSAN == false))
                {
                    // Builds a full response from the finished tasks first; DiscoveryHelper then
                    // picks the unmanaged disks out of its graphs. The condition above also
                    // requires SAN not to be excluded, so the SAN task is in the queue.
                    SDGetActiveStoragesResponse unmgeresponse = SDStorageFootprintProviderHelper.GenerateActiveStoragesResponse(taskQueue);
                    IEnumerable<SDStorageObjectGraph> unmgeDisks = DiscoveryHelper.GetUnmanagedDisks(unmgeresponse.StorageObjectGraphs);
                    if (unmgeDisks != null && unmgeDisks.Count() > 0)
                    {
                        response = new SDGetActiveStoragesResponse(null);
                        response.Result = new SDMessage();
                        response.Result.SDError = (int)PelnetiaErrorCodes.SDHPF_S_OK;
                        response.Result.Message = String.Empty;
                        response.AddGraphs(unmgeDisks);
                    }
                    else
                    {
                        response = new SDGetActiveStoragesResponse(null);
                        response.Result = unmgeresponse.Result;
                    }
                }
                else
                {
                    response = SDStorageFootprintProviderHelper.GenerateActiveStoragesResponse(taskQueue);

                    // License data is fetched only when it is requested and there is at least one
                    // graph. The storage systems are reduced to unique IDs before the lookup.
                    if (request.GetLicensingInfo != null && request.GetLicensingInfo.Value && response.StorageObjectGraphs != null &&
                        response.StorageObjectGraphs.Count() > 0)
                    {
                        IEnumerable<SDStorageSystemId> storageSystemIds =
                            SDStorageFootprintProviderHelper.GetUniqueStorageSystems(response.StorageObjectGraphs);
                        StorageLicenseInfo storageLicenseInfo = LicenseManager.GetLicenseInfo(storageSystemIds);
                        response.StorageLicenseInfoResponse = storageLicenseInfo;
                    }

                    // When mirror info is requested, the flags are set to true or false, and a
                    // null list leaves them unchanged. Otherwise every volume's flags are cleared
                    // to null.
                    if (request.GetMirrorInfo != null && request.GetMirrorInfo.Value == true)
                    {
                        UpdateVolumeMirrorInfo(response.StorageObjectGraphs, snapMirrorInfoList);
                    }
                    else
                    {
                        ResetVolumeMirrorInfo(response.StorageObjectGraphs);
                    }
                }

                PelnetiaLogger.LogTrace(string.Format("{0}", response.ToString()));
            }
            catch (PelnetiaException pelnetiaEx)
            {
                if (null == response)
                {
                    response = new SDGetActiveStoragesResponse(null);
                }
                if (null == response.Result)
                {
                    response.Result = new SMCoreContracts.SDMessage();
                }
                // A PelnetiaException carrying code 0 is reported as 102, so the Result never
                // shows success on this path.
                if (pelnetiaEx.ErrorCode != 0)
                {
                    response.Result.SDError = pelnetiaEx.ErrorCode;
                }
                else
                {
                    response.Result.SDError = 102; // Explicitly set error code to identify failed use case
                }
                response.Result.Message = string.Format(Resources.GETACTIVESTORAGES_PROCESS_FAILED, request != null ? request.ToString() : "null", pelnetiaEx.Message);

                // The message that is returned puts the generic failure text and the exception
                // message on separate lines.
                response.Result.Message = Resources.SDSTORAG_FAILEDTOGE_511 + Environment.NewLine + pelnetiaEx.Message;
                PelnetiaLogger.LogError("Catch PelnetiaException in SDGetActiveStorages().");
            }
            catch (Exception ex)
            {
                if (null == response)
                {
                    response = new SDGetActiveStoragesResponse(null);
                }
                if (null == response.Result)
                {
                    response.Result = new SMCoreContracts.SDMessage();
                }
                // Any exception other than PelnetiaException is always reported as 102.
                response.Result.SDError = 102; // Explicitly set error code to identify failed use case
                response.Result.Message = string.Format(Resources.GETACTIVESTORAGES_PROCESS_FAILED, request != null ? request.ToString() : "null", ex.Message);

                PelnetiaLogger.LogError("Catch Exception in SDGetActiveStorages().");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// Passes the request straight to the CIFS server provider. There is no catch, so its
        /// exceptions reach the caller, and unlike the other handlers the finally block does not
        /// end job logging.
        /// </summary>
        public SDGetActiveStorageFileSystemsResponse SDGetFileSystems(SDGetActiveStorageFileSystemsRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                ThreadLocalStorage.SetSmRequestBase(request);
                return StorageServiceProviderFactory.CIFSServerMgmtServiceProvider.GetFileSystems(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Creates Result if it is missing and then overwrites both fields. The last call made for
        /// a response therefore decides what its Result holds.
        /// </summary>
        private void SetErrorInResponseObject(SDGetStorageResponse response, string errorMessage, int errorCode)
        {
            if (response.Result == null)
            {
                response.Result = new SDMessage();
            }
            response.Result.SDError = errorCode;
            response.Result.Message = errorMessage;
        }

        /// <summary>
        /// Runs in its own task started by SDGetActiveStorages. Any exception is logged and turned
        /// into a null return, so the exception does not surface when the task's Result is read.
        /// </summary>
        private StorageSystemSnapMirrorInfoList GetSnapMirrorInfo()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                StorageSystemSnapMirrorInfoList snapMirrorInfoList = SnapMirrorHelper.GetStorageSystemSnapMirrorInfoList();

                return snapMirrorInfoList;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Exception while getting snap mirror info", ex);
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Sets the four mirror and vault flags on each volume whose storage system has SnapMirror
        /// data. Volumes on systems without a valid ID or without mirror data keep the values they
        /// already had.
        /// </summary>
        private void UpdateVolumeMirrorInfo(IEnumerable<SDStorageObjectGraph> storageObjectGraphs, StorageSystemSnapMirrorInfoList snapMirrorInfoList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Don't proceed if no storage objects found
                if (snapMirrorInfoList == null || storageObjectGraphs == null || storageObjectGraphs.Count() <= 0)
                {
                    return;
                }

                // Get unique storage systems
                IEnumerable<string> storageSystems = storageObjectGraphs.Select(graph => graph.GetStorageSystem()).Distinct();

                // Don't proceed if no storage systems found
                if (storageSystems.Count() <= 0)
                {
                    return;
                }

                foreach (string storageSystemName in storageSystems)
                {
                    if (string.IsNullOrEmpty(storageSystemName))
                    {
                        continue;
                    }

                    // A name that does not resolve to a valid ID is logged and skipped, and its
                    // volumes are left untouched.
                    SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystemName);
                    if (null == storageSystemId || storageSystemId.IsValid == false)
                    {
                        PelnetiaLogger.LogError(string.Format("Error: The credentials for storage system is not configured {0}",
                            storageSystemName));
                        continue;
                    }

                    // Get snapmirrorinfo corresponding to storagesystem
                    StorageSystemSnapMirrorInfo singleSnapMirrorInfo = null;
                    StorageSystemSnapMirrorInfo snapVaultMirrorInfo = null;
                    // Only the first out value, singleSnapMirrorInfo, is read below. Both the
                    // mirror and the vault relationships are filtered from its SnapMirrorList.
                    snapMirrorInfoList.GetSnapMirrorsForVserver(storageSystemName, out singleSnapMirrorInfo, out snapVaultMirrorInfo);

                    // Proceed if getsnapmirror & getsnapvault corresponding to controllers are found
                    if (singleSnapMirrorInfo != null && singleSnapMirrorInfo.SnapMirrorList != null)
                    {
                        // Select the SnapMirror entities corresponding to storageSystem
                        IEnumerable<SnapMirrorInfo> mirrors = from mirror in singleSnapMirrorInfo.SnapMirrorList
                                                              where mirror.RelationshipType == MIRROR
                                                              select mirror;

                        IEnumerable<SnapMirrorInfo> vaultmirrors = from mirror in singleSnapMirrorInfo.SnapMirrorList
                                                                   where mirror.RelationshipType == VAULT
                                                                   select mirror;
                        // Prepare the mirror source & destination information
                        List<string> mirrorSources = mirrors.Select(mirror => mirror.SourceVolume).ToList();
                        List<string> mirrorDestinations = mirrors.Select(mirror => mirror.DestinationVolume).ToList();

                        List<string> vaultmirrorSources = vaultmirrors.Select(mirror => mirror.SourceVolume).ToList();
                        List<string> vaultmirrorDestinations = vaultmirrors.Select(mirror => mirror.DestinationVolume).ToList();

                        // Select the storageobjects corresponding to storageSystems to process
                        IEnumerable<SDStorageObjectGraph> selectedStorageObjectGraphs =
                            storageObjectGraphs.Select(graph => graph)
                            .Where(graph => graph.GetStorageSystemResource() != null &&
                                            graph.GetStorageSystemResource().StorageSystemId == storageSystemId);

                        // Update volume protection information to server objects
                        foreach (SDStorageObjectGraph currentObjectGraph in selectedStorageObjectGraphs)
                        {
                            var currentResource = currentObjectGraph.GetStorageSystemResource();

                            if (currentResource == null)
                            {
                                continue;
                            }

                            SDStorageVolume storageVolume = currentResource.Volume;

                            if (storageVolume == null || string.IsNullOrEmpty(storageVolume.Name))
                            {
                                continue;
                            }

                            // Each flag is an exact, case-sensitive name match. With mirrorSources
                            // ["vol1"] and mirrorDestinations ["vol9"], volume vol1 gets
                            // SnapMirrorSource true and SnapMirrorDest false, while a volume named
                            // VOL1 gets false for both.
                            storageVolume.SnapMirrorSource = mirrorSources.Contains(storageVolume.Name);
                            storageVolume.SnapMirrorDest = mirrorDestinations.Contains(storageVolume.Name);

                            storageVolume.SnapVaultPrimary = vaultmirrorSources.Contains(storageVolume.Name);
                            storageVolume.SnapVaultSecondary = vaultmirrorDestinations.Contains(storageVolume.Name);
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("No mirror found for source storage system: {0}", storageSystemName));
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Reset the volume mirror information to default.
        /// </summary>
        /// <param name="storageObjectGraphs"></param>
        private void ResetVolumeMirrorInfo(IEnumerable<SDStorageObjectGraph> storageObjectGraphs)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if(storageObjectGraphs == null)
                {
                    return;
                }

                foreach (SDStorageObjectGraph currentObjectGraph in storageObjectGraphs)
                {
                    var currentResource = currentObjectGraph.GetStorageSystemResource();

                    if (currentResource == null)
                    {
                        continue;
                    }

                    SDStorageVolume storageVolume = currentResource.Volume;

                    if (storageVolume == null)
                    {
                        continue;
                    }

                    // Null is distinct from the false that UpdateVolumeMirrorInfo writes for a
                    // volume it has checked.
                    storageVolume.SnapMirrorSource = null;
                    storageVolume.SnapMirrorDest = null;

                    storageVolume.SnapVaultPrimary = null;
                    storageVolume.SnapVaultSecondary = null;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This method would be the root method for getting active storages. This delegate is used to populate the FS ,Skipif disktype raw flags.
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        private IEnumerable<SDStorageObjectGraph> GetActiveStorages(object inputData)
        {
            IEnumerable<SDStorageObjectGraph> graphs = null;
            List<SDStorageSystemId> storageSystemList = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (inputData == null)
                {
                    PelnetiaLogger.LogTrace("Error: Getting active storages task input data is null.");
                    return graphs;
                }
                // The input always comes from the Task state built in SDGetActiveStorages. If the
                // cast yields null, the next line throws, which the generic catch logs.
                GetActiveStoragesInputData taskInputData = inputData as GetActiveStoragesInputData;
                ThreadLocalStorage.SetSmRequestBase(taskInputData.RequestBase);
                // Called inside each task, so the SMB and SAN tasks each initialize the converter
                // on their own thread.
                HostToStorageConverter.Initialize();
                // An empty or missing list means all supported storage systems are used. Otherwise
                // each given name is turned into an ID and duplicates are removed; the else-if
                // condition is the exact complement, so one branch is always taken.
                if (taskInputData.SupportedStorageSystemList == null
                    || taskInputData.SupportedStorageSystemList.Count() <= 0)
                {
                    storageSystemList = StorageSystemManager.SupportedStorageSystems.ToList();
                }
                else if (taskInputData.SupportedStorageSystemList != null
                    && taskInputData.SupportedStorageSystemList.Count() > 0)
                {
                    storageSystemList =
                        (from name in taskInputData.SupportedStorageSystemList
                         select StorageSystemManager.GetStorageSystemId(name)).Distinct().ToList();
                }

                // This scenario arises only when software is naive about storage systems being used and is relying on us to do so.
                // For managed mode, this will not arise.
                if (storageSystemList != null && storageSystemList.Count() > 0
                    && (from storageSystemsId in storageSystemList
                        where storageSystemsId.IsValid == false
                        select storageSystemsId).Count() > 0)
                {
                    // A single invalid ID stops the whole task. The PelnetiaException is caught
                    // below, so this resource type returns null graphs rather than partial
                    // results.
                    PelnetiaLogger.LogError("Error: Invalid storage system information configured.");
                    throw new PelnetiaException(Resources.STORAGE_SYSTEM_EMPTY_NAME);
                }
                bool getFlexCloneLevel = false;
                if (taskInputData.GetFlexCloneLevel != null)
                {
                    getFlexCloneLevel = taskInputData.GetFlexCloneLevel.Value;
                }
                // Look for C-Mode filers first if any and get CIFS shares
                if (taskInputData.ResourceType == ResourceType.SDSMBShare)
                {
                    // SMB shares are fetched only from systems whose OS type is DataOntap. If
                    // there are none, the task returns null.
                    var cModeStorageSystemList = from storageSystemsId in storageSystemList
                                                 where storageSystemsId.StorageSystemOSType == StorageSystemOSType.DataOntap
                                                 select storageSystemsId;

                    if (cModeStorageSystemList != null && cModeStorageSystemList.Count() > 0)
                    {
                        PelnetiaLogger.LogTrace("Getting Cifs shares ...");
                        Dictionary<SDStorageResource, SDStorageObjectGraph> resources =
                            CifsShareToStorageConverter.GetResources(cModeStorageSystemList, taskInputData.ExcludeFootprint, getFlexCloneLevel);

                        if (resources != null)
                        {
                            // A lazy projection over the dictionary values; the Count in the trace
                            // below enumerates it once.
                            graphs =
                            from resObject in resources
                            select resObject.Value;

                            PelnetiaLogger.LogTrace(string.Format("Total cifs shares = {0}", graphs.Count()));
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace("There is no resources returned.");
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("There is no C-mode filer registered or specified. Skip getting Cifs shares.");
                    }
                }
                else if (taskInputData.ResourceType == ResourceType.SDFileSystem)
                {
                    // SAN discovery uses the full storageSystemList, not only the DataOntap
                    // systems.
                    PelnetiaLogger.LogTrace(string.Format("Getting LUNs on host {0} ...", taskInputData.HostName));
                    Dictionary<SDStorageResource, SDStorageObjectGraph> resources =
                        HostFileSystemToStorageResolver.GetResources(taskInputData.HostName, storageSystemList, true, getFlexCloneLevel);

                    if (resources != null)
                    {
                        graphs =
                        from resObject in resources
                        select resObject.Value;

                        PelnetiaLogger.LogTrace(string.Format("Total LUNs = {0}", graphs.Count()));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("There is no resources returned.");
                    }
                }
            }
            catch (PelnetiaException pelnetiaEx)
            {
                // Both catch blocks only log and fall through to return graphs. Graphs is still
                // null unless the failure happened after the assignment.
                PelnetiaLogger.LogError(string.Format("Getting active storages task catches PelnetiaException. Details: {0}", pelnetiaEx.Message));
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("Getting active storages task catches Exception. Details: {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return graphs;
        }

        /// <summary>
        /// Asks every authorized controller in parallel for a LUN with the given serial number and
        /// keeps the first match found. Invalid input gives 101, no authorized systems gives 100,
        /// and an unexpected failure gives 102.
        /// </summary>
        public SDGetLunInfoResponse GetLunInfo(SDGetLunInfoRequest request)
        {
            SDGetLunInfoResponse response = new SDGetLunInfoResponse();

            try
            {
                ThreadLocalStorage.SetSmRequestBase(request);
                PelnetiaLogger.LogBeginFunction();

                // Starts as success; the checks below overwrite it on failure.
                response.Result.SDError = (int)PelnetiaErrorCodes.SDHPF_S_OK;
                // A null or empty serial number is rejected before any controller is contacted.
                if (string.IsNullOrEmpty(request.SerialNumber))
                {
                    response.Result.SDError = 101;
                    response.Result.Message = "Error: Invalid input specified for retrieving LUN information";
                    PelnetiaLogger.LogError(response.Result.Message);
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Serial Number {0}", request.SerialNumber));

                // Collect all the authorized storage systems for respective operation context
                IEnumerable<SDStorageSystemId> authorizedStorageSystems = null;
                if (request.UserOperationContext != null && !string.IsNullOrEmpty(request.UserOperationContext.Name))
                {
                    // With an operation context, only systems whose OperationContext matches its
                    // name case-insensitively are kept, so systems with an empty context are
                    // dropped. The Where is lazy and is evaluated again by Count and by the loop.
                    authorizedStorageSystems = StorageSystemManager.StorageSystems.Where(itr => !string.IsNullOrEmpty(itr.OperationContext)
                                && string.Equals(itr.OperationContext, request.UserOperationContext.Name, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    authorizedStorageSystems = StorageSystemManager.StorageSystems;
                }


                if (authorizedStorageSystems == null || authorizedStorageSystems.Count() <= 0)
                {
                    response.Result.Message = "Error: No storage systems authorized for the user";
                    // Code 100 separates "nothing to search" from the invalid-input case (101).
                    response.Result.SDError = 100;
                    PelnetiaLogger.LogError(response.Result.Message);
                    return response;
                }

                Lun lun = null;
                SDStorageSystemId foundController = null;
                var lunlock = new Object();

                Parallel.ForEach(authorizedStorageSystems, (storageSystem, loopState) =>
                {
                    try
                    {
                        // Parallel.ForEach may run this body on other threads, so the request is
                        // stored again for each one.
                        ThreadLocalStorage.SetSmRequestBase(request);

                        GetLunInfoRequest lunInfoRequest = new GetLunInfoRequest();
                        lunInfoRequest.SerialNumber = request.SerialNumber;
                        lunInfoRequest.StorageSystem = storageSystem.Identity;
                        PelnetiaLogger.LogTrace(string.Format("Looking up LUN {0} on controller {1}", lunInfoRequest.SerialNumber, lunInfoRequest.StorageSystem));

                        GetLunInfoResponse lunInfoResponse = StorageServiceProviderFactory.GetLunManagementManager(storageSystem.Identity).GetLunInfo(lunInfoRequest);
                        // A controller counts as a match only when it returns a Result with
                        // SDError 0 and non-null LunInfo.
                        if (lunInfoResponse != null && lunInfoResponse.Result != null && lunInfoResponse.Result.SDError == 0 && lunInfoResponse.LunInfo != null)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Lun: {0} found in controller: {1}", request.SerialNumber, storageSystem.Identity));
                            // The lock keeps lun and foundController paired. Stop prevents new
                            // iterations from starting, but iterations already running still
                            // finish, and a later match that also takes the lock replaces the
                            // pair.
                            lock (lunlock)
                            {
                                lun = lunInfoResponse.LunInfo;
                                foundController = storageSystem;
                                loopState.Stop();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing controller is logged and the search goes on with the others.
                        PelnetiaLogger.LogError(string.Format("An error occured while looking up LUN on controller {0}", storageSystem.Identity));
                        PelnetiaLogger.LogError(ex);
                    }
                });

                // When no controller reports the LUN, lun stays null and Result keeps the OK code
                // set above. What LunInfo then holds depends on GetSDStorageSystemLUN, and the
                // controller ID is attached only when it is non-null.
                response.LunInfo = LunManagementHelper.GetSDStorageSystemLUN(lun);
                if (response.LunInfo != null)
                {
                    response.LunInfo.StorageSystemId = foundController;
                }
                return response;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to determine LUN based on the serial number");
                PelnetiaLogger.LogError(ex);
                // Any failure outside the per-controller lambda, including validation or
                // enumeration errors, is reported as 102 with a fixed message.
                response.Result.SDError = 102;
                response.Result.Message = string.Format("Failed to determine LUN based on the serial number");
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion
    }
}
