/*
 * Renames one snapshot across several storage volumes and returns a list of results, one per
 * resource. RenameSnapshot validates the request, then picks one of two paths from the first
 * entry. Entries that name a storage system and volume are grouped by storage system. Entries that
 * name access points are resolved through a resource graph into storage systems and volumes. Both
 * paths send one rename request per storage system in parallel, gather the replies in a concurrent
 * dictionary keyed by storage system, and turn them into SnapshotRenameResult items, after which
 * RenameSnapshot logs one summary event built from those items.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Resources;
using SMEventLog = SnapDrive.Pelnetia.Common.Logging.PelnetiaLogger;

namespace SnapDrive.Pelnetia.Core
{
    public static class RenameSnapshotHelper
    {
        /// <summary>
        /// The old and new snapshot names for the whole request come from the first entry only; the
        /// log events and both processing paths read them from inParams[0]. Any exception from
        /// validation or from the storage-system-name path is caught below and turned into one
        /// error result per request entry.
        /// </summary>
        public static SDSnapshotsRenameResponse RenameSnapshot(SDSnapshotsRenameRequest request)
        {
            // Starts empty and is replaced by the chosen path's response or by an error response,
            // so the finally block always has a response whose renameResults it can summarize.
            var defaultResponse = new SDSnapshotsRenameResponse();
            
            try
            {
                SMEventLog.LogBeginFunction();
                // Validation runs before the begin event is logged, so a request that fails
                // validation goes straight to the catch block without that event.
                ValidateRequest(request);

                SMEventLog.LogEvent(EventLogEntryType.Information, 5L, 108L,
                                        request.inParams[0].OldSnapshot.SnapshotName, request.inParams[0].NewSnapshotName);
                // The path is chosen from the first entry alone, the same test ValidateRequest
                // used, so the entries were validated against the rules the chosen path relies on.
                if (HasStorageSystemNameAndVolume(request))
                    defaultResponse = ProcessRenameSnapshotRequestStorageSystemName(request);
                else
                    defaultResponse = ProcessRenameSnapshotRequestAccessPoint(request);
            }
            catch (Exception ex)
            {
                SMEventLog.LogError("RenameSnapshot failed with exception", ex);
                defaultResponse = GenerateErrorResponse(request, ex);
            }
            finally
            {
                // The summary starts as success and turns to failure as soon as any result carries
                // a nonzero SDError; results with code 0 add nothing to the three strings below.
                bool result = true;
                string error = string.Empty;
                string errorIDs = string.Empty;
                string errorParams = string.Empty;

                // Check if all AP's report success.
                foreach (var response in defaultResponse.renameResults)
                {
                    // Worked example: one failed result with SDError 104, message "m" and storage
                    // system "s1", then one with SDError 102, an empty message and an access point
                    // named "ap", give error "104,102,", errorIDs "104-m;102-message is empty;"
                    // and errorParams "s1,ap,".
                    if (response.Message.SDError != 0)
                    {
                        result = false;
                        error += response.Message.SDError.ToString() + ",";
                        errorIDs += response.Message.SDError.ToString() + "-";
                        if (!string.IsNullOrEmpty(response.Message.Message))
                        {
                            errorIDs += response.Message.Message + ";";
                        }
                        else
                        {
                            errorIDs += "message is empty;";
                        }
                        // A failed result with no Snapshot adds to error and errorIDs but adds
                        // nothing to errorParams.
                        if(response.Snapshot != null)
                        {
                            // The storage system name is preferred; when it is empty the access
                            // point's resource name is used, and when neither exists a bare comma
                            // still takes a slot for that result.
                            if (string.IsNullOrEmpty(response.Snapshot.StorageSystemName))
                            {
                                if (response.Snapshot.AccessPoint != null && response.Snapshot.AccessPoint.ResourceName != null)
                                {
                                    errorParams += response.Snapshot.AccessPoint.ResourceName + ",";
                                }
                                else
                                    errorParams += ",";
                            }
                            else
                            {
                                 errorParams += response.Snapshot.StorageSystemName + ",";
                            }
                        }
                    }
                }

                if (result)
                {
                    SMEventLog.LogEvent(EventLogEntryType.Information, 5L, 109L,
                                        request.inParams[0].OldSnapshot.SnapshotName, request.inParams[0].NewSnapshotName);
                }
                else
                {
                    // The failure event carries the three joined strings built above, in the order
                    // errorParams, error, errorIDs, after the two snapshot names.
                    SMEventLog.LogEvent(EventLogEntryType.Error, 5L, 3221488149L, request.inParams[0].OldSnapshot.SnapshotName,
                                    request.inParams[0].NewSnapshotName, errorParams, error, errorIDs);
                }
                SMEventLog.LogEndFunction();
            }
            // Returned only after the finally block has written the summary event and the
            // end-of-function entry.
            return defaultResponse;
        }

        /// <summary>
        /// Builds the resource graph for the given access points and splits it by storage system.
        /// An error layout state stops the whole operation with an exception that names the
        /// resource reported by GetResourceLayOutState, so no partial mapping is returned. The
        /// caller in this file catches that exception and turns it into an error result for every
        /// entry.
        /// </summary>
        private static StorageSystemResourceGraphInfo GetStorageSystemIndexedGraph(IEnumerable<SDStorageResource> storageResources)
        {
            try
            {
                SMEventLog.LogBeginFunction();
                ResourceGraphInfo graphInfo = ResourceGraphHelper.GetResourceGraphInfo(storageResources, false);

                string resourceName = string.Empty;
                // resourceName is filled only through the out parameter and is used here only to
                // complete the exception message.
                ResourceLayOutState resourceLayOutState = graphInfo.GetResourceLayOutState(out resourceName);

                // Fail operation for all resources in request, if we get invalid resource graph/storage footprint
                if (resourceLayOutState == ResourceLayOutState.error)
                {
                    PelnetiaException pelnetiaException = new PelnetiaException(SDResources.RENAMESN_RENAMEBACK_400 + resourceName, SDResources.RENAMESN_RESOLUTION_401);
                    SMEventLog.LogError(pelnetiaException.Message);
                    throw pelnetiaException;
                }

                // get storage system to resource graph mapping
                var indexedGraphInfo = ResourceGraphHelper.GetResourceGraphInfoPerStorageSystem(graphInfo);
                // The mapping is keyed by storage system name, and each value holds the resource
                // graphs of the resources on that system; the access-point path uses both the key
                // and the per-resource graphs.
                return indexedGraphInfo;
            }
            finally
            {
                SMEventLog.LogEndFunction();
            }
        }

        /// <summary>
        /// Checks the shape of the request and throws PelnetiaException at the first problem found.
        /// A null request, null inParams or an empty inParams is rejected before the mode check.
        /// After that, the same first-entry test that RenameSnapshot uses picks storage-system-name
        /// or access-point validation.
        /// </summary>
        public static void ValidateRequest(SDSnapshotsRenameRequest request)
        {
            try
            {
                SMEventLog.LogBeginFunction();
                if (request == null || request.inParams == null || request.inParams.Count() <= 0)
                {
                    PelnetiaException e = new PelnetiaException((SDResources.RENAMESN_ERRORINVAL_402), SDResources.BACKUPHE_PLEASECHEC_339);
                    SMEventLog.LogError(e);
                    throw e;
                }

                // if the request contains StorageSystemName, this means the request is not expected to contain any access points
                if (HasStorageSystemNameAndVolume(request))
                    ValidateRequestStorageSystemName(request);
                else
                    ValidateRequestAccessPoint(request);
            }
            finally
            {
                SMEventLog.LogEndFunction();
            }
        }

        /// <summary>
        /// Builds a response with one result per request entry, in request order. Each result
        /// carries that entry's OldSnapshot and the same error message. For example, three entries
        /// and a TimeoutException give three results, each with SDError 102 and the exception's
        /// description.
        /// </summary>
        public static SDSnapshotsRenameResponse GenerateErrorResponse(SDSnapshotsRenameRequest request, Exception ex)
        {
            try
            {
                SMEventLog.LogBeginFunction();
                var defaultResponse = new SDSnapshotsRenameResponse();
                var defaultIdentifierInfoList = new List<SnapshotRenameResult>();
                foreach (var renameInParam in request.inParams)
                {
                    var identifyInfo = new SnapshotRenameResult();
                    identifyInfo.Snapshot = renameInParam.OldSnapshot;
                    // An PelnetiaException carries its own code and message through the cast to
                    // SDMessage. Any other exception becomes the generic SDError 102, together
                    // with its description.
                    PelnetiaException pelnetiaEx = ex as PelnetiaException;
                    if (pelnetiaEx != null)
                    {
                        identifyInfo.Message = (SDMessage)pelnetiaEx;
                    }
                    else
                    {
                        identifyInfo.Message = new SDMessage();

                        identifyInfo.Message.SDError = 102;
                        identifyInfo.Message.Message = PelnetiaException.GetErrorDescription(ex, false);
                        SMEventLog.LogError(String.Format("SDError: {0}; Message: {1}", identifyInfo.Message.SDError, identifyInfo.Message.Message));
                    }

                    defaultIdentifierInfoList.Add(identifyInfo);
                }
                defaultResponse.renameResults = defaultIdentifierInfoList.ToArray();
                return defaultResponse;
            }
            finally
            {
                SMEventLog.LogEndFunction();
            }
        }

        /// <summary>
        /// Validates in two passes. The first pass requires every entry to have a snapshot name and
        /// either a storage volume name or an access point, and throws at the first entry lacking
        /// them. The second pass asks each access point whether it is valid for rename and aborts
        /// the whole request at the first one that is not.
        /// </summary>
        private static void ValidateRequestAccessPoint(SDSnapshotsRenameRequest request)
        {
            try
            {
                SMEventLog.LogBeginFunction();
                foreach (var renameInParam in request.inParams)
                {
              		PelnetiaException ex;
                    if (string.IsNullOrEmpty(renameInParam.OldSnapshot.SnapshotName) ||
	                	(string.IsNullOrEmpty(renameInParam.OldSnapshot.StorageVolumeName) && renameInParam.OldSnapshot.AccessPoint == null)
	                	)
                    {
                        ex = new PelnetiaException(SDResources.REMOVEBA_ERRORINVAL_396, SDResources.BACKUPHE_PLEASECHEC_339);
                        SMEventLog.LogError(ex.ToString());
                        throw ex;
                    }
                }

                // Enumerating resource names for debugging purpose only
                StringBuilder sb = new StringBuilder("Resource specified for rename: ");
                sb.Append(Environment.NewLine);
                foreach (var renameParam in request.inParams)
                {
                    // The access point is taken from each entry in turn, and IsValidForRename
                    // alone decides whether that entry is accepted.
                    SDStorageResource ap = renameParam.OldSnapshot.AccessPoint;
                    if (!ap.IsValidForRename())
                    {
                        sb.Append("Invalid Resource").Append(Environment.NewLine);
                        PelnetiaException ex = new PelnetiaException((SDResources.RENAMESN_ERRORINVAL_403), SDResources.RENAMESN_PLEASECHEC_404);
                        SMEventLog.LogError(ex.ToString());
                        throw ex;
                    }

                    sb.Append(ap.ToString()).Append(Environment.NewLine);

                    // The trace is written once per accepted access point and the builder is never
                    // reset, so each trace repeats the earlier lines and the last trace lists
                    // every resource.
                    SMEventLog.LogTrace(sb.ToString());
                }
            }
            finally
            {
                SMEventLog.LogEndFunction();
            }
        }

        /// <summary>
        /// Every entry must name a snapshot, a storage volume and a storage system. One entry
        /// missing any of the three rejects the whole request before anything is renamed.
        /// </summary>
        private static void ValidateRequestStorageSystemName(SDSnapshotsRenameRequest request)
        {
            try
            {
                SMEventLog.LogBeginFunction();
                foreach (var renameInParam in request.inParams)
                {
            		PelnetiaException ex;
                    if (string.IsNullOrEmpty(renameInParam.OldSnapshot.SnapshotName) ||
	                    string.IsNullOrEmpty(renameInParam.OldSnapshot.StorageVolumeName) ||
	                    string.IsNullOrEmpty(renameInParam.OldSnapshot.StorageSystemName))
                    {
                        ex = new PelnetiaException(SDResources.RENAMESN_ERRORINVAL_405, SDResources.BACKUPHE_PLEASECHEC_339);
                        SMEventLog.LogError(ex.ToString());
                        throw ex;
                    }
                }
            }
            finally
            {
                SMEventLog.LogEndFunction();
            }
        }

        /// <summary>
        /// Access-point path. Collects the access points, maps them to storage systems through the
        /// resource graph, and renames per storage system in parallel. It then emits one result per
        /// resource in the graph by finding that resource's volume in its storage system's reply.
        /// Any exception not handled inside becomes an error result for every request entry.
        /// </summary>
        private static SDSnapshotsRenameResponse ProcessRenameSnapshotRequestAccessPoint(SDSnapshotsRenameRequest request)
        {
            var defaultResponse = new SDSnapshotsRenameResponse();

            var defaultIdentifierInfoList = new List<SnapshotRenameResult>();

            try
            {
                SMEventLog.LogBeginFunction();
                List<SDStorageResource> accessPoints = new List<SDStorageResource>();
                foreach (var renameParams in request.inParams)
                {
                    // Entries without an access point are left out here, so the graph covers only
                    // entries that named one.
                    if (renameParams != null && renameParams.OldSnapshot.AccessPoint != null)
                    {
                        accessPoints.Add(renameParams.OldSnapshot.AccessPoint);
                    }
                }

                // Every storage system receives the same old and new names, taken from the first
                // entry.
                string newSnapshotName = request.inParams[0].NewSnapshotName;
                string currentSnapshotName = request.inParams[0].OldSnapshot.SnapshotName;
                ConcurrentDictionary<string, RenameSnapshotResponse> results = new ConcurrentDictionary<string, RenameSnapshotResponse>();
                // get storage system to resource graph mapping
                StorageSystemResourceGraphInfo indexedGraphInfo = null;
                // If the graph cannot be built, every entry of the request fails, and the method
                // returns early with the same error for each.
                try
                {
                    indexedGraphInfo = GetStorageSystemIndexedGraph(accessPoints);
                }
                catch (Exception ex)
                {
                    SMEventLog.LogError(string.Format("RenameSnapshot: Failed to get storage footprint for all resources in the request: {0}", request.ToString()), ex);
                    defaultResponse = GenerateErrorResponse(request, ex);
                    return defaultResponse;
                }

                if (indexedGraphInfo == null)
                {
                    SMEventLog.LogError(string.Format("RenameSnapshot: Invalid storage footprint object for all resources in the request: {0}", request.ToString()));
                    defaultResponse = GenerateErrorResponse(request, new NullReferenceException("indexedGraphInfo"));
                    return defaultResponse;
                }
                // Each storage system is handled as its own parallel iteration with its own
                // service provider and request, and the concurrent dictionary makes the writes
                // from different threads safe. Parallel.ForEach returns only after every iteration
                // ends, so the loop below sees all replies. An exception thrown in an iteration
                // surfaces as an AggregateException and is caught by the outer catch.
                Parallel.ForEach(indexedGraphInfo.StorageSystemResourceGraph, kvp =>
                {
                    SMEventLog.LogTrace(string.Format("RenameSnapshot: Processing volumes from storage system : {0}", kvp.Key));
                    var volList = kvp.Value.GetStorageVolumeList();
                    RenameSnapshotRequest req = new RenameSnapshotRequest(volList, currentSnapshotName, newSnapshotName, kvp.Key);
                    var snapshotManagementServiceProvider = new SnapDrive.Pelnetia.Core.Storage.SnapshotManagementServiceProvider();
                    var result = snapshotManagementServiceProvider.RenameSnapshot(req);
                    results[kvp.Key] = result;

                    SMEventLog.LogTrace(string.Format("RenameSnapshot: Key = '{0}', Response = {1}", kvp.Key, result));
                });
                
                // Results are produced per resource in the graph, not per request entry, so their
                // number can differ from the number of entries.
                foreach (var storageSystemToResourceGraph in indexedGraphInfo.StorageSystemResourceGraph)
                {
                    foreach (var resourceGraph in storageSystemToResourceGraph.Value.ResourceGraph)
                    {
                        var renameResult = new SnapshotRenameResult();
                        renameResult.Message = new SDMessage();
                        renameResult.Snapshot = new SnapshotLocator();
                        renameResult.Snapshot.AccessPoint = resourceGraph.Key;

                        SMEventLog.LogTrace(string.Format("RenameSnapshot: storageSystemToResourceGraph.Key = '{0}'", storageSystemToResourceGraph.Key));
                        // Error 104 comes from four cases: an empty storage-system key, a resource
                        // graph with no nodes, no storage system resource in the graph, or any
                        // exception while finding the reply. Only a found reply yields success or
                        // the reply's own error.
                        if (!string.IsNullOrEmpty(storageSystemToResourceGraph.Key))
                        {
                            SMEventLog.LogTrace(string.Format("RenameSnapshot: resourcegraph.Value.Graph.Count() = '{0}'", resourceGraph.Value.Graph.Count()));
                            if (resourceGraph.Value.Graph.Count() != 0)
                            {
                                //
                                // Exchange tab only has the Storage Volume property in the response but
                                // With other FP backend it contains the name of the storage system as well.
                                //
                                var storageSystemResource = resourceGraph.Value.GetStorageSystemResource();
                                SMEventLog.LogTrace(string.Format("RenameSnapshot: storageSystemResource = '{0}'", storageSystemResource));
                                //
                                // Fix exception when the Storage System resource is null.
                                //
                                if (storageSystemResource != null)
                                {
                                    //
                                    // If the resource graph representing our resource does not resolve to a proper StorageSystem resource (a case  observed
                                    // where the resource resides on a volume that is removed after destroying a diskgroup in a 2008 clustered system)
                                    //
                                    try
                                    {
                                        RenameSnapshotResult internalResult = null;
                                        SMEventLog.LogTrace(string.Format("RenameSnapshot: storageSystemResource.Volume.Name = '{0}'", storageSystemResource.Volume.Name));
                                        // Since the key for 'results' is the storage system, and the resource we are trying to rename resides on a Volume. We have to find our resource.
                                        internalResult = results[storageSystemToResourceGraph.Key].SnapshotResults.Single(
                                            snapshotResult =>
                                            0 == string.Compare(snapshotResult.StorageVolume, storageSystemResource.Volume.Name, false));

                                        // A reply counts as failed when it has a nonzero code or
                                        // any message at all, so a message with code 0 is still
                                        // copied into the result, with SDError 0.
                                        if (internalResult.SDError != 0 || (!string.IsNullOrEmpty(internalResult.Message)))
                                        {
                                            renameResult.Message.SDError = internalResult.SDError;
                                            renameResult.Message.Message = internalResult.Message;
                                            SMEventLog.LogTrace(string.Format("RenameSnapshot: internalResult.Message = '{0}', internalResult.SDError = '{1}'", internalResult.Message, internalResult.SDError));
                                        }
                                        else
                                        {
                                            // On success the locator is filled from the reply,
                                            // while the AccessPoint set above is kept alongside
                                            // the new names.
                                            renameResult.Snapshot.SnapshotName = internalResult.Snapshot;
                                            renameResult.Snapshot.StorageSystemName = internalResult.StorageSystem;
                                            renameResult.Snapshot.StorageVolumeName = internalResult.StorageVolume;
                                            renameResult.Snapshot.VersionUuid = internalResult.VersionUuid;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        SMEventLog.LogError(string.Format("Failed to get volume information for resource : {0}", resourceGraph.Key.ToString()), ex);
                                        renameResult.Message.SDError = 104;
                                        renameResult.Message.Message =
                                            string.Format(SDResources.RENAMESN_INVALIDSTO_407, resourceGraph.Key.ToString());
                                    }
                                }
                                else
                                {
                                    renameResult.Message.SDError = 104;
                                    renameResult.Message.Message =
                                        string.Format(SDResources.RENAMESN_INVALIDSTO_407, resourceGraph.Key.ToString());
                                    SMEventLog.LogError(renameResult.Message.Message);
                                }
                            }
                            else
                            {
                                renameResult.Message.SDError = 104;
                                renameResult.Message.Message =
                                    string.Format(SDResources.RENAMESN_INVALIDSTO_408, resourceGraph.Key.ToString());
                                SMEventLog.LogError(renameResult.Message.Message);
                            }
                        }
                        else
                        {
                            // The message is formatted once with the resource name and then used
                            // as it is, so braces in the resource name are kept as text.
                            var errorMessage = string.Format(SDResources.RENAMESN_FAILEDTOGE_409, resourceGraph.Key.ToString());

                            SMEventLog.LogError(errorMessage);
                            renameResult.Message.SDError = 104;
                            renameResult.Message.Message = errorMessage;
                        }
                        // Each resource in the graph gets exactly one result, whichever branch
                        // ran.
                        defaultIdentifierInfoList.Add(renameResult);
                    }
                }
                defaultResponse.renameResults = defaultIdentifierInfoList.ToArray();
            }
            catch (Exception ex)
            {
                SMEventLog.LogError("RenameSnapshot failed with exception", ex);
                defaultResponse = GenerateErrorResponse(request, ex);
            }
            finally
            {
                SMEventLog.LogEndFunction();
            }

            return defaultResponse;
        }

        /// <summary>
        /// Storage-system-name path. It refuses the whole request if any named storage system is
        /// unknown or in Classic mode, so in that case no rename starts on any system. It then
        /// renames per storage system in parallel and flattens the replies. It has no catch, so
        /// exceptions, including the AggregateException from Parallel.ForEach, reach
        /// RenameSnapshot's catch.
        /// </summary>
        private static SDSnapshotsRenameResponse ProcessRenameSnapshotRequestStorageSystemName(SDSnapshotsRenameRequest request)
        {
            var defaultResponse = new SDSnapshotsRenameResponse();
            var defaultIdentifierInfoList = new List<SnapshotRenameResult>();

            try 
            {
                SMEventLog.LogBeginFunction();
                Dictionary<string, List<string>> storageSystemVolumeMap = BuildStorageSystemVolumeMap(request.inParams);

                // Every storage system in the map is checked for an unknown or Classic mode
                // before any rename starts.
                foreach (var storageSystemName in storageSystemVolumeMap.Keys)
                {
                    // The lookup uses the lowercased key from the map, not the name exactly as
                    // written in the request.
                    var storageResId = Storage.StorageSystemManager.GetStorageSystemId(storageSystemName);

                    // Block rename-snap for unknown or classic mode storage systems
                    if (storageResId == null || storageResId.Mode == "Classic")
                    {
                        PelnetiaException ex = new PelnetiaException((SDResources.COMMONUT_NOTIMPLEME_314), SDResources.BACKUPHE_PLEASECHEC_339);
                        SMEventLog.LogError(ex.ToString());
                        throw ex;
                    }
                }

                string newSnapshotName = request.inParams[0].NewSnapshotName;
                string currentSnapshotName = request.inParams[0].OldSnapshot.SnapshotName;
                ConcurrentDictionary<string, RenameSnapshotResponse> results = new ConcurrentDictionary<string, RenameSnapshotResponse>();
                // Each storage system gets one request listing all of its volumes, so a system
                // named by three entries is contacted once, with three volumes.
                Parallel.ForEach(storageSystemVolumeMap, kvp =>
                    {
                        SMEventLog.LogTrace(string.Format("RenameSnapshot: Processing volumes from storage system : {0}", kvp.Key));
                        var volList = kvp.Value;
                        RenameSnapshotRequest req = new RenameSnapshotRequest(volList, currentSnapshotName, newSnapshotName, kvp.Key);
                        var snapshotManagementServiceProvider = new SnapDrive.Pelnetia.Core.Storage.SnapshotManagementServiceProvider();
                        var result = snapshotManagementServiceProvider.RenameSnapshot(req);
                        results[kvp.Key] = result;

                        SMEventLog.LogTrace(string.Format("RenameSnapshot: Key = '{0}', Response = {1}", kvp.Key, result));
                    }); 

                 // Runs only after Parallel.ForEach has finished, so results holds every storage
                 // system's reply.
                 ProcessRenameSnapshotStorageSystemNameResults(results, defaultIdentifierInfoList);
                 defaultResponse.renameResults = defaultIdentifierInfoList.ToArray();
                 storageSystemVolumeMap.Clear();
            }
            finally
            {
                SMEventLog.LogEndFunction();
            }

            return defaultResponse;
        }

        // if the request contains StorageSystemName, this means the request is not expected to contain any access points
        private static bool HasStorageSystemNameAndVolume(SDSnapshotsRenameRequest request)
        {
            try
            {
                SMEventLog.LogBeginFunction();
                // Returns false on null or empty input instead of throwing, which leaves
                // ValidateRequest's own check to report those cases.
                if (request == null || request.inParams == null || request.inParams.Count() <= 0)
                {
                    return false;
                }

                // Only the first entry is checked. A first entry with a storage system name but no
                // volume name selects the access-point path.
                if ( !string.IsNullOrEmpty(request.inParams[0].OldSnapshot.StorageSystemName)
                    && !string.IsNullOrEmpty(request.inParams[0].OldSnapshot.StorageVolumeName) )
                {
                    return true;
                }
            }
            finally
            {
                SMEventLog.LogEndFunction();
            }
            return false;
        }

        /// <summary>
        /// Groups storage volume names by storage system and lowercases the keys, so names that
        /// differ only in case share one entry. For example, (SysA, vol1), (sysa, vol2) and (SysB,
        /// vol3) give {"sysa": [vol1, vol2], "sysb": [vol3]}. Entries missing a system or volume
        /// name are skipped, a repeated volume is added again, and null input gives an empty map.
        /// </summary>
        private static Dictionary<string, List<string>> BuildStorageSystemVolumeMap(SnapshotRenameParams[] inParams)
        {
            Dictionary<string, List<string>> storageSystemVolumeMap = new Dictionary<string, List<string>>();

            try
            {
                SMEventLog.LogBeginFunction();
                if (inParams == null)
                {
                    return storageSystemVolumeMap;
                }
                foreach (var param in inParams)
                {
                    if(param == null || param.OldSnapshot == null || string.IsNullOrEmpty(param.OldSnapshot.StorageSystemName) || string.IsNullOrEmpty(param.OldSnapshot.StorageVolumeName))
                    {
                        continue;
                    }

                    var storageSystemKey = param.OldSnapshot.StorageSystemName.ToLower();
                    if (storageSystemVolumeMap.ContainsKey(storageSystemKey))
                    {
                        var volList = storageSystemVolumeMap[storageSystemKey];
                        if(volList != null)
                        {
                            volList.Add(param.OldSnapshot.StorageVolumeName);
                        }
                    }
                    else
                    {
                        List<string> volList = new List<string>();
                        volList.Add(param.OldSnapshot.StorageVolumeName);
                        storageSystemVolumeMap[storageSystemKey] = volList;
                    }
                }
                
            } 
            finally 
            {
                SMEventLog.LogEndFunction();
            }
            return storageSystemVolumeMap;
        }

        /// <summary>
        /// Flattens the per-storage-system replies into one result per reply item and appends them
        /// to finalResults. If either argument is null, nothing is added, and a null reply for a
        /// storage system is skipped. The order follows the concurrent dictionary's enumeration,
        /// not the request order.
        /// </summary>
        private static void ProcessRenameSnapshotStorageSystemNameResults(ConcurrentDictionary<string, RenameSnapshotResponse> results, List<SnapshotRenameResult> finalResults)
        {
            try
            {
                SMEventLog.LogBeginFunction();
                if (results == null || finalResults == null)
                {
                    return;
                }

                foreach (var key in results)
                {
                    if (key.Value != null)
                    {
                        foreach (var res in key.Value.SnapshotResults)
                        { 
                            var result = new SnapshotRenameResult();
                            result.Message = new SDMessage();
                            result.Snapshot = new SnapshotLocator();
                            // Before the reply item is examined, the locator holds the lowercased
                            // map key and an empty volume name. A failed item keeps these values,
                            // while a successful one overwrites them with the item's own storage
                            // system and volume.
                            result.Snapshot.StorageSystemName = key.Key;
                            result.Snapshot.StorageVolumeName = ""; // we don't get volume from Repository API

                            SMEventLog.LogTrace(string.Format("RenameSnapshot: storageSystem Name = '{0}'", key.Key.ToString()));
                            // Uses the same failure rule as the access-point path: a nonzero code
                            // or any message, with the code and message copied as they are.
                            if (res.SDError != 0 || (!string.IsNullOrEmpty(res.Message)))
                            {
                                result.Message.SDError = res.SDError;
                                result.Message.Message = res.Message;
                                SMEventLog.LogTrace(string.Format("RenameSnapshot: internalResult.Message = '{0}', internalResult.SDError = '{1}'", res.Message, res.SDError));
                            }
                            else
                            {
                                result.Message.SDError = 0;
                                result.Message.Message = "";
                                result.Snapshot.SnapshotName = res.Snapshot;
                                result.Snapshot.StorageSystemName = res.StorageSystem;
                                result.Snapshot.StorageVolumeName = res.StorageVolume;
                                result.Snapshot.VersionUuid = res.VersionUuid;
                                SMEventLog.LogTrace(string.Format("RenameSnapshot: New snapshot = '{0}', StorageSystem = '{1}', Volume = '{2}', VersionUuid = '{3}'",
                                    res.Snapshot, res.StorageSystem, res.StorageVolume, res.VersionUuid));
                            }
                            finalResults.Add(result);
                        }
                    }
                }
            }
            finally
            {
                SMEventLog.LogEndFunction();
            }
        }
    }
}
