/*
 * Looks up storage snapshots for two request shapes and returns them as response objects. A single
 * discovery request either names a storage system and volume directly or gives a storage resource,
 * which is turned into an indexed resource graph whose first storage system's volumes are queried.
 * A batch request is split by DiscoverSnapshotsHelper into one task input per storage system. Each
 * input runs ProcessSnapshotRequestTask on its own task, and the results and error texts are
 * merged into one response. Exceptions raised inside either public entry point's try block are
 * caught and returned as error messages in the response.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Logging;
using Resources = SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{

    /// <summary>
    /// Has no fields. Data moves only through parameters and return values, apart from the
    /// per-thread request base that each batch task sets for itself.
    /// </summary>
    public static class SnapshotDiscoveryManager
    {
        /// <summary>
        /// Picks a path from the snapshot locator. If both the storage system name and the volume
        /// name are present, the volume is queried directly. Otherwise the request is validated and
        /// the storage resource is mapped to a resource graph. For example, a locator with system
        /// "S" and an empty volume name takes the graph path. Any exception in the try body becomes
        /// an error response rather than reaching the caller.
        /// </summary>
        public static SDDiscoverySnapshotListInfoResponse DiscoverSnapshots(SDDiscoverySnapshotListInfoRequest request)
        {
            SDDiscoverySnapshotListInfoResponse response = null;
            // Declared outside the try so that the finally block can release it. It stays null on
            // the direct path and when building fails, so nothing is released then.
            StorageSystemResourceGraphInfo storageSystemResourceGraph=null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // This exception is caught by the catch below in the same method, so a null
                // request still produces an error response.
                if (request == null)
                {
                    PelnetiaException ex=new PelnetiaException("Invalid input");

                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                SnapshotLocator snapshot = request.Snapshot;

                // The snapshot name is optional and is only logged here. The storage system and
                // volume names are what select the direct path.
                if (snapshot != null && !string.IsNullOrEmpty(snapshot.StorageSystemName) && !string.IsNullOrEmpty(snapshot.StorageVolumeName))
                {
                    PelnetiaLogger.LogTrace(string.Format("Storage system: {0}, Volume: {1}",snapshot.StorageSystemName,snapshot.StorageVolumeName));

                    if (!string.IsNullOrEmpty(snapshot.SnapshotName))
                    {
                        PelnetiaLogger.LogTrace(string.Format("Snapshot specified for enumeration: {0}", snapshot.SnapshotName));               
                    }

                    //get the snapshots provided the storage system info
                    response = GetSnapshotsForStorageSystem(request);
                }
                else
                {
                    //Validate the input to discoversnapshot
                    SnapshotDiscoveryHelper.ValidateRequest(request);

                    //process the request to generate the snap shot
                    storageSystemResourceGraph = ResourceGraphHelper.GetStorageSystemIndexedGraph(new List<SDStorageResource>(){request.StorageResource});
                    response = GetSnapshotsForShares(request, storageSystemResourceGraph);
                }
                
            }
            catch (Exception ex)
            {
                // Handles failures from both paths, including validation errors and errors from
                // building the graph.
                response = SnapshotDiscoveryHelper.GenerateErrorResponse(request, ex);
            }
            finally
            {
                if (storageSystemResourceGraph != null)
                {
                    // Release's return value is stored back into the local. The release only runs
                    // when a graph was actually built.
                    storageSystemResourceGraph=storageSystemResourceGraph.Release();
                }

                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Batch discovery runs in four steps: validate, group the snapshots into one task input
        /// per storage system, run every task at once, then merge their snapshots and error texts.
        /// Any exception, including one raised while waiting for the tasks, is caught and turned
        /// into an error response.
        /// </summary>
        public static SDDiscoverSnapshotsResponse DiscoverSnapshots(SDDiscoverSnapshotsRequest request)
        {
            SDDiscoverSnapshotsResponse response = null;
            
            try
            {
              PelnetiaLogger.LogBeginFunction();

               //Validate the input to discoversnapshot
                if (request==null || request.Snapshots == null ||  request.Snapshots.Count() <= 0)
                {
                    // A null request, a null list and an empty list all raise this. The catch at
                    // the bottom of the method turns it into an error response.
                    PelnetiaException ex = new PelnetiaException(Resources.SDResources.SNAPSHOT_INVALIDSNA_444,Resources.SDResources.SNAPSHOT_PLEASECHEC_445);
                   
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

              //process all request to generate the task
              response = new SDDiscoverSnapshotsResponse();

              // Success values are set before the helper receives the response. The merge step
              // later sets SDError and appends to Message.Message, and joining with a newline
              // relies on Message starting empty.
              response.Message = new SDMessage();
              response.Message.SDError = 0;
              response.Message.Message = string.Empty;
              // Keyed by storage system id, so each storage system gets one task however many
              // snapshots in the request point at it.
              Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> taskMap =DiscoverSnapshotsHelper.CreateDiscoverSnapshotsTaskMap(request, response);

             //Return if there is no input
             if (taskMap == null || taskMap.Count() <= 0)
              {
                   // With nothing to process, the success response goes back with Snapshots left
                   // unset.
                   return response;
               }
               
               // Call discoversnapshot in parallel for each task
               List<Task<SDDiscoverySnapshotListInfoResponse>> taskList = new List<Task<SDDiscoverySnapshotListInfoResponse>>();
               foreach (KeyValuePair<SDStorageSystemId, DiscoverSnapshotsTaskInput> taskKVP in taskMap)
               {
                     DiscoverSnapshotsTaskInput taskInput = taskKVP.Value;
                     // The task is created unstarted, with taskInput as its state object. The
                     // merge step reads the input back from AsyncState to know which storage
                     // system each result belongs to.
                     Task<SDDiscoverySnapshotListInfoResponse> task = new Task<SDDiscoverySnapshotListInfoResponse>(ProcessSnapshotRequestTask,taskInput);
                     
                     taskList.Add(task);

                }
                
                // This only starts the tasks. Each Start call is made once per task, because
                // starting a task twice throws.
                Parallel.ForEach(taskList,task=> task.Start()); 
                
                // Blocks until every task finishes. ProcessSnapshotRequestTask turns exceptions
                // raised inside its try into an error response, so tasks usually finish with a
                // result. A task that does fault makes WaitAll throw an AggregateException, which
                // the catch below handles.
                Task.WaitAll(taskList.ToArray());

                // Snapshots are appended in taskList order, which follows the order in which the
                // dictionary enumerates its entries.
                List<SDStorageSnapshot> snapshotList=ProcessDiscoverSnapShotTaskResult(taskList, response);
                response.Snapshots=snapshotList.ToArray();

                if (taskMap != null)
                {
                    taskMap.Clear();
                }

                if (taskList != null)
                {
                    taskList.Clear();
                }           
               
            }
            catch (Exception ex)
            {
                // Replaces any partly built response, so snapshots already merged are not returned
                // when a later step fails.
                response = SnapshotDiscoveryHelper.GenerateDiscoverSnapshotsErrorResponse(request, ex);
            }
            finally
            {
               PelnetiaLogger.LogEndFunction();
            }

             return response;

        }

        /// <summary>
        /// Queries every volume of the first storage system in the graph. An optional snapshot name
        /// is passed along, the provider's error code is copied, and the results are converted and
        /// marked with their consistency. There is no catch, so exceptions go up to
        /// DiscoverSnapshots.
        /// </summary>
        private static SDDiscoverySnapshotListInfoResponse GetSnapshotsForShares(SDDiscoverySnapshotListInfoRequest request, StorageSystemResourceGraphInfo graph)
        {
            SDDiscoverySnapshotListInfoResponse response = new SDDiscoverySnapshotListInfoResponse();
            GetSnapshotResponse getSnapshotResponse = null;

            response.Message = new SDMessage();
            response.Message.SDError=0;
            
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // An empty graph means the requested resource could not be mapped to any storage
                // system.
                if (graph == null || graph.StorageSystemResourceGraph == null || graph.StorageSystemResourceGraph.Count <= 0)
                {
                    PelnetiaException ex = new PelnetiaException(string.Format(Resources.SDResources.SNAPSHOT_STORAGELAY_447, request.StorageResource.ToString()));

                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                // The graph was built from the single resource in the request. The system name and
                // the volume list are both read from position 0.
                string storageSystem=graph.StorageSystemResourceGraph.Keys.ElementAt(0);
                PelnetiaLogger.LogTrace(string.Format("Storagesystem: {0}",storageSystem));

                IEnumerable<string> volumes=graph.StorageSystemResourceGraph.Values.ElementAt(0).GetStorageVolumeList();

                if (volumes == null || volumes.Count() <= 0)
                {
                    PelnetiaException ex=new PelnetiaException(string.Format(Resources.SDResources.SNAPSHOT_NOSTORAGEV_448, request.StorageResource.ToString()));

                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                // Aggregate without a seed joins the names with commas; for example
                // ["vol1","vol2","vol3"] becomes "vol1,vol2,vol3". The emptiness check above
                // matters here, because Aggregate throws on an empty sequence.
                PelnetiaLogger.LogTrace(string.Format("Snapshots will be enumerated from the following volumes {0}", volumes.Aggregate<string>((vol, volappend) =>  vol + "," + volappend)));

                // Stays empty when the request names no snapshot. The name is passed to the
                // provider either way.
                string snapShotName=string.Empty;
                if (request.Snapshot != null && !string.IsNullOrEmpty(request.Snapshot.SnapshotName))
                {
                    snapShotName=request.Snapshot.SnapshotName;
                    PelnetiaLogger.LogTrace(string.Format("Snapshot: {0}", snapShotName));
                }


                GetSnapshotRequest getSnapshotRequest = new GetSnapshotRequest(storageSystem, volumes, snapShotName,request);
                getSnapshotResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.GetSnapshot(getSnapshotRequest);
                // The error code is copied before the result check, so even a response with no
                // snapshots carries the provider's code.
                response.Message.SDError = getSnapshotResponse.Result.SDError;

                if (getSnapshotResponse.SnapshotResults == null || getSnapshotResponse.SnapshotResults.Count <= 0)
                {
                    PelnetiaLogger.LogError(string.Format("No snapshots found for {0}", request.StorageResource.ToString()));
                    // In this case Snapshots stays unset on the returned response.
                    return response;
                }

                List<SDStorageSnapshot> sdSnapshotList=GenerateResponse(getSnapshotResponse,request);

                // Runs after conversion, because it reads the AccessPoint set on each converted
                // snapshot to find the matching graph entry.
                SetSnapshotConsistencyFlag(graph, sdSnapshotList);
                response.Snapshots = sdSnapshotList.ToArray();

               return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Looks up each snapshot's access point among the file-system entries of the first storage
        /// system in the graph. When the matched entry is a LUN, it asks DiscoverSnapshotsHelper
        /// whether the snapshot is consistent for that LUN path. Exceptions are only logged, so
        /// discovery still succeeds. Snapshots not reached before the exception keep their earlier
        /// Consistent value.
        /// </summary>
        private static void SetSnapshotConsistencyFlag(StorageSystemResourceGraphInfo graph, List<SDStorageSnapshot> sdSnapshotList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                foreach (SDStorageSnapshot sdStorageSnapshot in sdSnapshotList)
                {
                    // Entries whose Snapshot is not an SDSnapshot are left untouched.
                    var sdSnapshot = sdStorageSnapshot.Snapshot as SDSnapshot;

                    if (sdSnapshot != null)
                    {
                        // The access point's resource name goes through AddSlashForMountPointPath
                        // before it is compared with the graph keys' ResourceName.
                        var storageObjGraphList= from fileSystem in graph.StorageSystemResourceGraph.ElementAt(0).Value.ResourceGraph
                                               where fileSystem.Key.ResourceName.Equals(sdSnapshot.AccessPoint.ResourceName.AddSlashForMountPointPath())
                                               select fileSystem;

                        if (storageObjGraphList.Count() > 0)
                        {
                            // Only the first matching entry is used. When that entry is not a LUN,
                            // the flag is left as it was.
                            SDStorageSystemLUN sdStorageSystemLun =  storageObjGraphList.ElementAt(0).Value.GetStorageSystemResource() as SDStorageSystemLUN;

                            if (sdStorageSystemLun != null)
                            {
                                sdSnapshot.Consistent = DiscoverSnapshotsHelper.IsSnapshotConsistent(sdStorageSystemLun.StorageSystemId.Name, sdStorageSystemLun.LunPath,
                                                                                                     sdSnapshot.SnapshotName);
                                
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        
        /// <summary>
        /// Handles a request that names its storage system and volume. The name must resolve
        /// through NetworkResourceIdCache, or the method throws. If StorageSystemManager has no id
        /// for the system, or reports mode "Classic", the whole request is forwarded to the
        /// discovery service on the local machine. Otherwise the snapshot provider is queried for
        /// that one volume.
        /// </summary>
        private static SDDiscoverySnapshotListInfoResponse GetSnapshotsForStorageSystem(SDDiscoverySnapshotListInfoRequest request)
        {
            SDDiscoverySnapshotListInfoResponse response = new SDDiscoverySnapshotListInfoResponse();
            GetSnapshotResponse getSnapshotResponse = null;

            response.Message = new SDMessage();
            response.Message.SDError = 0;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                //request has storage system, name...basically connection info.
                //this is needed specifically to get storage system 
                //information.

                SDNetworkResourceId sdNetworkResourceId = NetworkResourceIdCache.Resolve(request.Snapshot.StorageSystemName);

                // This exception goes up to DiscoverSnapshots, which turns it into an error
                // response.
                if (sdNetworkResourceId == null)
                {
                    PelnetiaException pelnetiaEx=new PelnetiaException(string.Format(Resources.SDResources.SNAPSHOT_NOSTORAGEV_449,request.Snapshot.StorageSystemName));

                    PelnetiaLogger.LogError(pelnetiaEx);
                    throw pelnetiaEx;
                }

                //Delegate to legacy code if storage system is unknown or in classic mode
                if (!String.IsNullOrEmpty(request.Snapshot.StorageSystemName))
                {
                    SDStorageSystemId acl = StorageSystemManager.GetStorageSystemId(request.Snapshot.StorageSystemName);
                    // Both a missing id and a "Classic" mode send the request to the forwarding
                    // path instead of the provider.
                    if (acl == null || acl.Mode == "Classic")
                    {
                        try
                        {
                            // The using block disposes the channel once the call returns or
                            // throws.
                            using (SdChannel<SDDiscovery_v10Channel> caller = SdProxyFactory.GetDiscoveryProxy("localhost", 808, "net.tcp://{0}:{1}/SnapDrive/SDDiscovery/v_10"))
                            {
                                //  Call downlevel Discovery API before calling reworked compnents
                                PelnetiaLogger.LogInfo("Calling legacy API to Discover snapshot list info");
                                response = caller.Proxy.SDDiscoverySnapshotListInfo(request);
                            }
                        }
                        catch (Exception e)
                        {
                            PelnetiaLogger.LogTrace("Catch a Exception when calling legacy API to Discover snapshot list info.");
                            // Uses this class's GenerateErrorResponse. A PelnetiaException becomes
                            // the message itself, and any other exception gets code 102.
                            response = GenerateErrorResponse(request, e);
                        }
                        return response;
                    }
                }
                
                // The single volume from the locator is wrapped in a sequence, because
                // GetSnapshotRequest takes a volume list on both paths.
                IEnumerable<string> volumes = new List<string>() { request.Snapshot.StorageVolumeName };
                
                if (volumes == null || volumes.Count() <= 0)
                {
                    PelnetiaException ex = new PelnetiaException(string.Format(Resources.SDResources.SNAPSHOT_NOSTORAGEV_448, request.Snapshot.StorageSystemName));

                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                string snapShotName = string.Empty;
                if (request.Snapshot != null && !string.IsNullOrEmpty(request.Snapshot.SnapshotName))
                {
                    snapShotName = request.Snapshot.SnapshotName;
                    PelnetiaLogger.LogTrace(string.Format("Snapshot: {0}", snapShotName));
                }

                GetSnapshotRequest getSnapshotRequest = new GetSnapshotRequest(request.Snapshot.StorageSystemName, volumes, snapShotName, request);
                getSnapshotResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.GetSnapshot(getSnapshotRequest);
                // As on the share path, the provider's code is copied even when snapshots come
                // back.
                response.Message.SDError = getSnapshotResponse.Result.SDError;

                if (getSnapshotResponse.SnapshotResults == null || getSnapshotResponse.SnapshotResults.Count <= 0)
                {
                    PelnetiaLogger.LogError(string.Format("No snapshots found for {0}", request.Snapshot.StorageSystemName + ":" + request.Snapshot.StorageVolumeName));
                    return response;
                }

                // request is a list-info request, so this resolves to the overload that stamps
                // request.StorageResource on every snapshot. Consistency flags are not computed on
                // this path.
                List<SDStorageSnapshot> sdSnapshotList = GenerateResponse(getSnapshotResponse, request);
                response.Snapshots = sdSnapshotList.ToArray();

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }



        /// <summary>
        /// For each volume result, every AccessPointMap entry whose value equals the volume adds
        /// its own copy of all that volume's snapshots. For example, {E:→vol1, F:→vol1} with 3
        /// snapshots on vol1 gives 6 entries. When no primary entry matches, the first matching
        /// SecondaryAccessPointMap key is used, or null if none matches.
        /// </summary>
        private static List<SDStorageSnapshot> GenerateResponse(GetSnapshotResponse getSnapshotResponse, DiscoverSnapshotsTaskInput param)
        {
            List<SDStorageSnapshot> snapshotList=new List<SDStorageSnapshot>();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                foreach (GetSnapshotResult snapshotResult in getSnapshotResponse.SnapshotResults)
                {
                    //no snapshots found for this volume
                    if (snapshotResult == null || snapshotResult.Snapshots == null || snapshotResult.Snapshots.Count <= 0)
                    {
                        // Volumes with no snapshots add nothing and do not stop the loop.
                        PelnetiaLogger.LogError(string.Format("No snapshots found for volume: {0}", snapshotResult.Volume));
                        continue;
                    }

                    bool accessPointFound=false;

              
                    if (param != null && param.AccessPointMap != null && param.AccessPointMap.Count() > 0)
                    {
                        foreach (var kvp in param.AccessPointMap)
                        {
                            if (snapshotResult.Volume == kvp.Value)
                            {
                                // There is no break, so every access point mapped to this volume
                                // gets its own entries.
                                AddSnapshotsToList(snapshotResult, kvp.Key, snapshotList);
                                accessPointFound = true;
                            }
                        }
                    }
                    
                    if (!accessPointFound)
                    {
                        SDStorageResource sdStorageResource = null;

                        if (param != null && param.SecondaryAccessPointMap != null && param.SecondaryAccessPointMap.Count() > 0)
                        {
                            foreach (var kvp in param.SecondaryAccessPointMap)
                            {
                                if (snapshotResult.Volume == kvp.Value)
                                {
                                    sdStorageResource = kvp.Key;
                                    // Only the first secondary match is used, unlike the primary
                                    // map.
                                    break;
                                }
                            }
                        }

                        // Runs even when no secondary entry matched. The snapshots are then kept
                        // with a null access point rather than dropped.
                        AddSnapshotsToList(snapshotResult, sdStorageResource, snapshotList);
                    }
                }

               return snapshotList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Builds a new SDSnapshot from each source snapshot before setting its AccessPoint.
        /// Because each entry is a separate object, several access points sharing one volume do not
        /// overwrite each other's AccessPoint.
        /// </summary>
        private static void AddSnapshotsToList(GetSnapshotResult result,SDStorageResource accesspoint,List<SDStorageSnapshot> snapshotList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                foreach (SDSnapshot sds in result.Snapshots)
                {
                    SDStorageSnapshot sdSnapshot = new SDStorageSnapshot();
                    sdSnapshot.Snapshot = new SDSnapshot(sds);
                    sdSnapshot.Snapshot.AccessPoint = accesspoint;

                    sdSnapshot.SnapshotUniqueId = sds.SnapshotInstanceUuid;
                    // Both are nullable values read through Value, which throws
                    // InvalidOperationException when they are empty. AccessTime is reported as the
                    // creation time.
                    sdSnapshot.PercentUsed = (int)sds.PercentageOfUsedBlocks.Value;
                    sdSnapshot.CreationTime = (ulong)sds.AccessTime.Value;

                    snapshotList.Add(sdSnapshot);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Conversion for the single-request paths. The provider's SDSnapshot objects are used
        /// directly, without a copy, and all of them get the request's StorageResource as access
        /// point. Empty volume results are skipped.
        /// </summary>
        private static List<SDStorageSnapshot> GenerateResponse(GetSnapshotResponse getSnapshotResponse, SDDiscoverySnapshotListInfoRequest request)
        {
            List<SDStorageSnapshot> snapshotList = new List<SDStorageSnapshot>();

            foreach (GetSnapshotResult result in getSnapshotResponse.SnapshotResults)
            {
                //no snapshots found for this volume
                if (result == null || result.Snapshots == null || result.Snapshots.Count <= 0)
                {
                    PelnetiaLogger.LogError(string.Format("No snapshots found for volume: {0}", result.Volume));
                    continue;
                }

                foreach (SDSnapshot sds in result.Snapshots)
                {
                    SDStorageSnapshot sdSnapshot = new SDStorageSnapshot();
                    sdSnapshot.Snapshot = sds;
                    sdSnapshot.Snapshot.AccessPoint = request.StorageResource;
                    sdSnapshot.SnapshotUniqueId = sds.SnapshotInstanceUuid;
                    sdSnapshot.PercentUsed = (int)sds.PercentageOfUsedBlocks.Value;
                    sdSnapshot.CreationTime = (ulong)sds.AccessTime.Value;

                    snapshotList.Add(sdSnapshot);
                }
            }

            return snapshotList;
        }

        /// <summary>
        /// Body of each batch task, which receives its DiscoverSnapshotsTaskInput as a state
        /// object. It sets the thread-local request base, queries the provider with deduplicated
        /// volumes, snapshot names and version uuids, and converts the results with the
        /// access-point maps. When primary access points exist, it also sets consistency flags.
        /// Exceptions inside the try yield code 102 and a message naming the storage system.
        /// </summary>
        private static SDDiscoverySnapshotListInfoResponse ProcessSnapshotRequestTask(object input)
        {
            SDDiscoverySnapshotListInfoResponse response = new SDDiscoverySnapshotListInfoResponse();

            DiscoverSnapshotsTaskInput taskInput=input as DiscoverSnapshotsTaskInput;

            GetSnapshotResponse getSnapshotResponse = null;

            response.Message = new SDMessage();
            response.Message.SDError = 0;
            try
            {
                 PelnetiaLogger.LogBeginFunction();

                 if (taskInput == null)
                 {
                     // A missing input gives an empty success response with no snapshots. The
                     // merge step separately skips tasks whose state is not a task input.
                     return response;
                 }

                 // Must come before the provider call. The task runs on a pool thread, which does
                 // not see the calling thread's thread-local values.
                 ThreadLocalStorage.SetSmRequestBase(taskInput.RequestBase);
                    
                 // Duplicates from several resources on one volume are queried once; for example
                 // ["vol1","vol1","vol2"] becomes ["vol1","vol2"].
                 IEnumerable<string> volumeList = taskInput.VolumeNames.Distinct();
                 GetSnapshotRequest req = new GetSnapshotRequest(taskInput.StorageSystem, volumeList, taskInput.SnapshotNames, taskInput.SnapshotVersionUuids,
                                                                 taskInput.RequestBase);
                 
                 getSnapshotResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.GetSnapshot(req);
                 // Copied before the result check, as in the single-request paths.
                 response.Message.SDError = getSnapshotResponse.Result.SDError;

                 if (getSnapshotResponse.SnapshotResults == null || getSnapshotResponse.SnapshotResults.Count <= 0)
                 {
                     PelnetiaLogger.LogError(string.Format("No snapshots found for {0}", req.StorageSystemId.ToString()));
                     return response;
                 }

         
                 List<SDStorageSnapshot> snapshots = GenerateResponse(getSnapshotResponse, taskInput);

                 if (taskInput != null && taskInput.AccessPointMap != null && taskInput.AccessPointMap.Count() > 0)
                 {
                     // The graph is built only from the primary access-point resources. Snapshots
                     // attached to secondary or null access points find no match there and keep
                     // their default flag.
                     StorageSystemResourceGraphInfo storageSystemResourceGraph=ResourceGraphHelper.GetStorageSystemIndexedGraph(taskInput.AccessPointMap.Select(ap=>ap.Key));
                     SetSnapshotConsistencyFlag(storageSystemResourceGraph, snapshots);

                 }
                 response.Snapshots=snapshots.ToArray();

                 return response;
            }
            catch(Exception ex)
            {
                 // A fresh message replaces the earlier one, so any provider code copied above is
                 // overwritten with 102.
                 response.Message = new SDMessage();
                 response.Message.SDError = 102;
                 // A null or empty system name is formatted as an empty string.
                 string storagesystem=taskInput.StorageSystem;
                 if (string.IsNullOrEmpty(storagesystem))
                 {
                     storagesystem = string.Empty;
                 }
                 response.Message.Message = string.Format(Resources.SDResources.GETSDSNA_SNAPHOTENU_5, storagesystem, ex.Message);

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
           
            return response;
          
        }



        /// <summary>
        /// Combines finished task results into one list. A nonzero SDError from any task overwrites
        /// the batch code, so the last failing task's code wins. Error texts are joined with
        /// newlines; for example, failures "A" then "B" give "A", a newline, then "B". Snapshots
        /// are appended in task order.
        /// </summary>
        private static List<SDStorageSnapshot> ProcessDiscoverSnapShotTaskResult(List<Task<SDDiscoverySnapshotListInfoResponse>> taskList, SDDiscoverSnapshotsResponse response)
        {
            List<SDStorageSnapshot> snapShotList=new List<SDStorageSnapshot>();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                foreach(Task<SDDiscoverySnapshotListInfoResponse> t in taskList)
                {
                    DiscoverSnapshotsTaskInput disInput= t.AsyncState as DiscoverSnapshotsTaskInput;
                    if (disInput == null)
                    {
                        PelnetiaLogger.LogTrace("Input for discover snaphot task is null");
                        continue;
                    }

                    string storageSystem=string.Empty;

                    if (!string.IsNullOrEmpty(disInput.StorageSystem))
                    {
                        storageSystem = disInput.StorageSystem;
                    }

                    PelnetiaLogger.LogTrace(string.Format("Snapshots for resource: {0}", storageSystem));

                    // Reading Result on a faulted task throws an AggregateException, which the
                    // caller's catch handles. After WaitAll, IsCompleted is true for every task.
                    SDDiscoverySnapshotListInfoResponse res=t.Result;
                    if (!t.IsCompleted || res == null)
                    {
                        PelnetiaLogger.LogTrace(string.Format(Resources.SDResources.GETSDSNA_NOSNAPSHOT_3, storageSystem));
                        continue;
                    }

                    // Errors are merged even when the same task also returned snapshots, and those
                    // snapshots are still added below.
                    if (res.Message != null && res.Message.SDError != 0)
                    {
                        response.Message.SDError = res.Message.SDError;
                        
                        if (!string.IsNullOrEmpty(response.Message.Message))
                        {
                            response.Message.Message += Environment.NewLine;
                        }

                        response.Message.Message += res.Message.Message;
                    }

                    if (res.Snapshots == null || res.Snapshots.Count() <= 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format(Resources.SDResources.GETSDSNA_NOSNAPSHOT_3, storageSystem));
                        continue;
                    }

                    PelnetiaLogger.LogTrace(string.Format("Snapshots exist for resource: {0}", storageSystem));
                    snapShotList.AddRange(res.Snapshots);

                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return snapShotList;

        }

        /// <summary>
        /// A PelnetiaException is stored directly as the response message, since it can be assigned
        /// to an SDMessage. Any other exception gets code 102 and a description from
        /// GetErrorDescription.
        /// </summary>
        public static SDDiscoverySnapshotListInfoResponse GenerateErrorResponse(SDDiscoverySnapshotListInfoRequest request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDDiscoverySnapshotListInfoResponse response = new SDDiscoverySnapshotListInfoResponse();

                PelnetiaException pelnetiaEx = ex as PelnetiaException;
                if (pelnetiaEx != null)
                {
                    response.Message = pelnetiaEx;
                }
                else
                {
                    response.Message = new SDMessage();
                    response.Message.SDError = 102;
                    response.Message.Message = PelnetiaException.GetErrorDescription(ex, false);
                }

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
