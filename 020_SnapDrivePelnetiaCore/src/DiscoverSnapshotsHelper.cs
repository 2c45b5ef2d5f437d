/*
 * Builds per-storage-system inputs for snapshot discovery tasks from a discovery request, and can
 * extend them with SnapMirror destination volumes. Problems are reported by appending to the
 * response message instead of throwing. The public entry point first builds a primary map by
 * resolving each requested snapshot to a storage system and volume, either from a resource graph
 * built once for all access points or from explicit names. One name-to-id dictionary is threaded
 * through every step as a lookup cache. When secondary discovery is requested, the primary volumes
 * are sent in one mirror status query, and each valid relationship's destination becomes a
 * secondary entry carrying the source system's snapshot names and versions; that map is then
 * merged into the primary map or returned in its place. A separate public method reads a LUN
 * attribute inside a snapshot to decide whether the snapshot is consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Storage;
using SMCoreContracts;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public static class DiscoverSnapshotsHelper
    {
        /// <summary>
        /// Returns the task map keyed by storage system id, or null only when an exception reaches
        /// this level. Failures for single snapshots or mirror relationships do not stop the rest;
        /// they set SDError on response.Message and append one line each, so response.Message must
        /// be non-null on entry.
        /// </summary>
        public static Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> CreateDiscoverSnapshotsTaskMap(SDDiscoverSnapshotsRequest request, SDDiscoverSnapshotsResponse response)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // Name-to-id cache shared by the primary and secondary passes, so each storage
                // system name is resolved through StorageSystemManager at most once per call. It
                // uses the default case-sensitive string comparer, so "FilerA" and "filera" are
                // cached as separate keys.
                var storageSystemIdMap = new Dictionary<string, SDStorageSystemId>();
                // primary list - first pass, we need this for the list of access points we need for
                // secondary check
                var primaryTaskMap = CreatePrimaryDiscoverSnapshotsTaskMap(request, response, storageSystemIdMap);
                // Secondary discovery runs only when IsGetSecondarySnapshots is explicitly true;
                // null counts as false.
                if (IsDiscoverSecondarySnapshots(request))
                {
                    Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> secondaryTaskMap = null;
                    // The out map is assigned before any other work in the callee, so
                    // secondaryTaskMap is non-null here even when the status query fails.
                    var sdMessage = CreateSecondarySnapshotsTaskMap(primaryTaskMap, storageSystemIdMap, out secondaryTaskMap);
                    // A secondary error is copied only when it has both a nonzero code and text;
                    // its code replaces any code already set by the primary pass, while the text
                    // is appended on a new line.
                    if (null != sdMessage && sdMessage.SDError != 0 && !string.IsNullOrEmpty(sdMessage.Message))
                    {
                        response.Message.SDError = sdMessage.SDError;
                        if (!string.IsNullOrEmpty(response.Message.Message))
                            response.Message.Message += Environment.NewLine;
                        response.Message.Message += sdMessage.Message;
                    }

                    // Merging is the default: only an explicit IsGetAllSnapshots of false switches
                    // to secondary-only results.
                    if (IsDiscoverAllSnapshots(request))
                    {
                        // Merges in place, so the primary map returned below already holds the
                        // secondary entries.
                        MergeDiscoverSnapshotsTaskMap(primaryTaskMap, secondaryTaskMap);
                    }
                    else
                    {
                        // Secondary-only mode drops the primary entries; the secondary entries
                        // already carry the snapshot names and versions they need from the primary
                        // pass.
                        primaryTaskMap.Clear();
                        return secondaryTaskMap;
                    }
                }
                return primaryTaskMap;

            }
            catch (Exception ex)
            {
                // Same code 102 and the same two-line message layout as the per-snapshot failures,
                // so the caller sees one error style whichever step failed.
                response.Message.SDError = 102;
                if (!string.IsNullOrEmpty(response.Message.Message))
                    response.Message.Message += Environment.NewLine;
                response.Message.Message += string.Format("{0}{1}{2}", SDResources.SNAPSHOT_INVALIDSNA_444, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Resolves each requested snapshot to a storage system id and volume and groups them by
        /// storage system. Snapshots that fail are skipped with an error line appended to the
        /// response, so the returned map may hold fewer snapshots than the request and may be
        /// empty.
        /// </summary>
        private static Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> CreatePrimaryDiscoverSnapshotsTaskMap(SDDiscoverSnapshotsRequest request, SDDiscoverSnapshotsResponse response, Dictionary<string, SDStorageSystemId> storageSystemIdMap)
        {
            PelnetiaLogger.LogBeginFunction();
            var map = new Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput>();
            StorageSystemResourceGraphInfo indexedGraphInfo = null;
            try
            {
                // Deferred query that is enumerated more than once, by Count here and again inside
                // StorageGraphFromAccesspoints.
                var accessPoints = request.Snapshots.Where(snapshot => snapshot.AccessPoint != null).Select(snapshot => snapshot.AccessPoint);
                if (null != accessPoints && accessPoints.Count() > 0)
                {
                    // One graph for all distinct access points avoids one graph query per
                    // snapshot; it stays null when no snapshot has an access point.
                    indexedGraphInfo = StorageGraphFromAccesspoints(accessPoints);
                }
            }
            catch (Exception ex)
            {
                // A graph failure is recorded once and the loop still runs, so snapshots given by
                // explicit names are still processed.
                response.Message.SDError = 102;
                if (!string.IsNullOrEmpty(response.Message.Message))
                    response.Message.Message += Environment.NewLine;
                response.Message.Message += string.Format("{0}{1}{2}", SDResources.SNAPSHOT_INVALIDSNA_444, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));
            }
            foreach (var snap in request.Snapshots)
            {
                try
                {
                    string storageSystemName;
                    List<string> volumeNames;
                    SDStorageSystemId key;
                    string volumeName;
                    if (snap.AccessPoint != null)
                    {
                        // Access-point snapshots are skipped without another error when the graph
                        // could not be built, since that failure was already reported above.
                        if (indexedGraphInfo == null)
                        {
                            continue;
                        }
                        // Throws when no graph entry has a resource matching the access point
                        // path; the per-snapshot catch below turns that into an error line.
                        StorageNameVolumeFromGraph(indexedGraphInfo, snap.AccessPoint, out storageSystemName, out volumeNames);
                        key = StorageSystemIdFromName(storageSystemName, storageSystemIdMap);
                        // Only the first volume backing the access point is recorded, even when
                        // the graph lists several.
                        volumeName = volumeNames.FirstOrDefault();
                        UpdateDiscoverSnapshotsTaskMap(map, key, storageSystemName, volumeName, snap.AccessPoint,
                            snap.SnapshotName, snap.VersionUuid);
                    }
                    else if (!string.IsNullOrEmpty(snap.StorageSystemName) && !string.IsNullOrEmpty(snap.StorageVolumeName))
                    {
                        // Without an access point, both the storage system and volume names are
                        // required and are used exactly as given.
                        key = StorageSystemIdFromName(snap.StorageSystemName, storageSystemIdMap);
                        UpdateDiscoverSnapshotsTaskMap(map, key, snap.StorageSystemName, snap.StorageVolumeName, snap.AccessPoint,
                            snap.SnapshotName, snap.VersionUuid);
                    }
                    else
                    {
                        // A snapshot with neither an access point nor both names cannot be placed
                        // on any storage system, so it is rejected through the same per-snapshot
                        // catch.
                        var pelnetiaException = new PelnetiaException(SDResources.SNAPSHOT_ERRORTHESN_272);
                        PelnetiaLogger.LogError(pelnetiaException.Message);
                        throw pelnetiaException;
                    }
                }
                catch (Exception ex)
                {
                    // Each failed snapshot adds its own line, separated by newlines, and the loop
                    // moves on to the next snapshot.
                    response.Message.SDError = 102;
                    if (!string.IsNullOrEmpty(response.Message.Message))
                        response.Message.Message += Environment.NewLine;
                    response.Message.Message += string.Format("{0}{1}{2}", SDResources.SNAPSHOT_INVALIDSNA_444, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));
                }
                finally
                {
                    PelnetiaLogger.LogEndFunction();
                }
            }
            return map;
        }

        /// <summary>
        /// Queries SnapMirror status for every primary volume and fills secondaryTaskMap with
        /// destinations that are not already primary volumes. Returns code 0 with empty text on
        /// success, including when there is nothing to query; otherwise the last error code and the
        /// collected messages.
        /// </summary>
        private static SDMessage CreateSecondarySnapshotsTaskMap(Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> primaryTaskMap, Dictionary<string, SDStorageSystemId> storageSystemIdMap, out Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> secondaryTaskMap)
        {
            PelnetiaLogger.LogBeginFunction();
            secondaryTaskMap = new Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput>();
            var statusMsg = new SDMessage();
            statusMsg.SDError = 0;
            statusMsg.Message = string.Empty;

            try
            {
                var req = new SDSnapmirrorGetStatusRequest();
                // We want all the mirrors...
                var storageVolumes = CreateStorageVolumeResourcesFromMap(primaryTaskMap);
                // Nothing to query leaves the secondary map empty and reports success.
                if (null == storageVolumes || storageVolumes.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("No storage-volume list, cannot look for secondary storage!");
                    PelnetiaLogger.LogEndFunction();
                    return statusMsg;
                }
                req.StorageVolumes = storageVolumes.ToArray();
                // A single status call covers all primary volumes.
                var response = ReplicationManager.SDSnapmirrorGetStatus(req);
                // A successful call with a null status list falls to the else branch, where a zero
                // code leaves the message empty, so the result is success with no secondary
                // entries.
                if (0 == response.Message.SDError && null != response.StorageVolumeSnapMirrorStatus)
                {
                    foreach (var srcMirrorRelations in response.StorageVolumeSnapMirrorStatus)
                    {
                        if (null == srcMirrorRelations || null == srcMirrorRelations.SnapMirrorRelationshipStatus)
                            continue;

                        foreach (var mirror in srcMirrorRelations.SnapMirrorRelationshipStatus)
                        {
                            // Skipping invalid entries here lets ProcessSnapMirrorRelationship
                            // read the relationship's source and destination locations without
                            // re-checking them.
                            if (!mirror.IsValid())
                            {
                                PelnetiaLogger.LogTrace("Invalid mirror status!");
                                continue;
                            }

                            // A failure on one relationship does not stop the others; its code
                            // overwrites the previous one and its text is appended directly.
                            var msg = ProcessSnapMirrorRelationship(primaryTaskMap, secondaryTaskMap, storageSystemIdMap, mirror);
                            if (null != msg && msg.SDError != 0 && !string.IsNullOrEmpty(msg.Message))
                            {
                                statusMsg.SDError = msg.SDError;
                                statusMsg.Message += msg.Message;
                            }
                        }
                    }
                }
                else
                {
                    // The error code and message text are taken from a failed status call.
                    statusMsg.SDError = response.Message.SDError;
                    // Falls back to the generic relationship-enumeration text when the failed call
                    // returns a code without a message.
                    if (0 != statusMsg.SDError)
                        statusMsg.Message = string.IsNullOrEmpty(response.Message.Message) ? SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED : response.Message.Message;
                }

                req.StorageVolumes = null;
                storageVolumes.Clear();
            }
            catch (Exception ex)
            {
                // Text from an unexpected exception is appended after any relationship errors
                // already collected, and the code becomes 102.
                statusMsg.SDError = 102;
                var msg = string.Format("{0}{1}{2}", SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));
                statusMsg.Message += msg;
                PelnetiaLogger.LogError(statusMsg.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return statusMsg;
        }

        /// <summary>
        /// Adds one relationship's destination to the secondary map with the source's access point
        /// and snapshot lists. Exceptions, such as an unresolvable destination system name, become
        /// a 102 message for the caller to collect.
        /// </summary>
        private static SDMessage ProcessSnapMirrorRelationship(Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> primaryTaskMap, Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> secondaryTaskMap, Dictionary<string, SDStorageSystemId> storageSystemIdMap, SnapMirrorRelationshipStatus mirror)
        // We know the mirror status is valid from the caller, so ignore it here...
        {
            PelnetiaLogger.LogBeginFunction();
            var statusMsg = new SDMessage();
            statusMsg.SDError = 0;
            statusMsg.Message = string.Empty;

            try
            {
                // Throws when the destination name is empty or resolves to no valid id; the catch
                // below reports it.
                var destStorageSystemId = StorageSystemIdFromName(mirror.SnapMirrorRelationship.DestinationStorageLocation.StorageSystemName, storageSystemIdMap);
                // A destination volume that is itself in the primary request is already being
                // searched, so listing it again as secondary would duplicate it.
                if (IsExcludeSecondaryStorageSystem(primaryTaskMap, destStorageSystemId, mirror.SnapMirrorRelationship.DestinationStorageLocation.StorageVolumeName))
                {
                    PelnetiaLogger.LogTrace(string.Format("Excluding dest storage system {0} Volume {1} since it is in primary task map!", mirror.SnapMirrorRelationship.DestinationStorageLocation.StorageSystemName, mirror.SnapMirrorRelationship.DestinationStorageLocation.StorageVolumeName));
                    return statusMsg; // No error...
                }

                SDStorageResource secondarySourceAccessPoint = null;
                List<string> snapshotNames = null, snapshotVersions = null;
                // The found flag is only logged: when the source is not in the primary map, the
                // destination is still added with a null access point and null snapshot lists.
                var foundSource = GetSourceStorageSystemSearchInfo(primaryTaskMap, storageSystemIdMap, mirror.SnapMirrorRelationship.SourceStorageLocation.StorageSystemName, mirror.SnapMirrorRelationship.SourceStorageLocation.StorageVolumeName,
                                                accessPoint: out secondarySourceAccessPoint, snapshotNames: out snapshotNames, snapshotVersions: out snapshotVersions);
                if (foundSource)
                {
                    PelnetiaLogger.LogTrace(string.Format("Found source storage system {0} snapshot search info!", mirror.SnapMirrorRelationship.SourceStorageLocation.StorageSystemName));
                }
                else
                {
                    PelnetiaLogger.LogTrace(string.Format("Could not find source storage system {0} snapshot search info!", mirror.SnapMirrorRelationship.SourceStorageLocation.StorageSystemName));
                }

                // Example: the primary map holds system A, volume v1 with snapshots ["s1"] and
                // access point P mapped to v1; a mirror from A:v1 to B:v1m creates entry B with
                // volume v1m, secondary access point P and snapshot names ["s1"].
                UpdateDiscoverSnapshotsSecondaryTaskMap(secondaryTaskMap, destStorageSystemId, mirror.SnapMirrorRelationship.DestinationStorageLocation.StorageSystemName,
                            mirror.SnapMirrorRelationship.DestinationStorageLocation.StorageVolumeName, secondarySourceAccessPoint, snapshotNames,
                            snapshotVersions);
            }
            catch (Exception ex)
            {
                statusMsg.SDError = 102;
                statusMsg.Message = string.Format("{0}{1}{2}", SDResources.ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));

                PelnetiaLogger.LogError(statusMsg.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return statusMsg;
        }

        /// <summary>
        /// True only when the key has a non-null entry whose volume list contains the given volume.
        /// A destination on a primary system but a different volume is not excluded and later
        /// shares that system's key during the merge.
        /// </summary>
        private static bool IsExcludeSecondaryStorageSystem(Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> map, SDStorageSystemId StorageSystemIdKey, string volumeName)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (map.ContainsKey(StorageSystemIdKey))
                {
                    var taskInput = map[StorageSystemIdKey];
                    if (null == taskInput)
                        return false;

                    if (taskInput.VolumeNames.Contains(volumeName))
                        return true;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return false;
        }

        /// <summary>
        /// Finds the search data for a mirror source in the primary map. Returns true whenever the
        /// source system has a non-null entry, even if no access point maps to the given volume;
        /// accessPoint then stays null. The snapshot lists belong to the whole storage system
        /// entry, not just that volume. A name that StorageSystemIdFromName cannot resolve throws
        /// rather than returning false.
        /// </summary>
        private static bool GetSourceStorageSystemSearchInfo(Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> map, Dictionary<string, SDStorageSystemId> storageSystemIdMap, string storageSystemName, string volume, out SDStorageResource accessPoint, out List<string> snapshotNames, out List<string> snapshotVersions)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                accessPoint = null;
                snapshotNames = null;
                snapshotVersions = null;

                // The out values are set first, so every false return leaves all three null.
                if (null == map || string.IsNullOrEmpty(storageSystemName) || string.IsNullOrEmpty(volume))
                {
                    return false;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                var key = StorageSystemIdFromName(storageSystemName, storageSystemIdMap);
                if (null == key || !key.IsValid)
                {
                    var msg = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, storageSystemName);
                    PelnetiaLogger.LogError(msg);
                    return false;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", key.Identity));

                if (map.ContainsKey(key))
                {
                    var taskInput = map[key];
                    if (null == taskInput)
                        return false;

                    snapshotNames = taskInput.SnapshotNames;
                    snapshotVersions = taskInput.SnapshotVersionUuids;
                    if (null != taskInput.AccessPointMap && taskInput.AccessPointMap.Count() > 0)
                    {
                        foreach (var apInfo in taskInput.AccessPointMap)
                        {
                            // AccessPointMap maps access point to volume name; the first access
                            // point whose volume matches exactly (ordinal ==) is used.
                            if (volume == apInfo.Value)
                            {
                                accessPoint = apInfo.Key;
                                break;
                            }
                        }
                    }
                    return true;
                }
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Builds one indexed storage graph for a set of access points; duplicates are removed
        /// first using the resource type's equality.
        /// </summary>
        private static StorageSystemResourceGraphInfo StorageGraphFromAccesspoints(IEnumerable<SDStorageResource> accessPoints)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                StorageSystemResourceGraphInfo graphInfo = null;
                // Empty input returns null without error; callers treat a null graph as nothing to
                // resolve.
                if (null == accessPoints || accessPoints.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("Cannot get storage graph, no accesspoints!");
                    return graphInfo;
                }
                var distinctAccessPoints = accessPoints.Distinct();
                graphInfo = ResourceGraphHelper.GetStorageSystemIndexedGraph(distinctAccessPoints);
                // Non-empty input that yields an empty graph is a failure, unlike empty input.
                if (null == graphInfo || null == graphInfo.StorageSystemResourceGraph || graphInfo.StorageSystemResourceGraph.Count <= 0)
                {
                    var pelnetiaException = new PelnetiaException(SDResources.RESOURCE_FAILEDTODE_424);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }
                return graphInfo;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Finds the storage system and volumes behind an access point by searching each storage
        /// system's resource graph for a resource whose name is the same NTFS path. The first
        /// matching system wins. Throws when the access point or graph is null, or when no entry
        /// matches or yields volumes.
        /// </summary>
        private static void StorageNameVolumeFromGraph(StorageSystemResourceGraphInfo indexedGraphInfo, SDStorageResource accessPoint, out string storageSystemName, out List<string> volumeNames)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                storageSystemName = string.Empty;
                volumeNames = new List<string>();

                if (null == accessPoint)
                {
                    // There is no resource name to report for a null access point, so "?" fills
                    // the message slot.
                    var resourceName = "?";
                    var pelnetiaException = new PelnetiaException(string.Format(SDResources.SNAPSHOT_STORAGELAY_447, resourceName));
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                if (null == indexedGraphInfo || null == indexedGraphInfo.StorageSystemResourceGraph)
                {
                    var pelnetiaException = new PelnetiaException(SDResources.RESOURCE_FAILEDTODE_424);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                foreach (var graphEntry in indexedGraphInfo.StorageSystemResourceGraph)
                {
                    var name = graphEntry.Key;
                    var graphInfo = graphEntry.Value;
                    // Malformed graph entries are skipped rather than failing the whole search.
                    if (null == graphInfo || null == graphInfo.ResourceGraph || null == graphInfo.ResourceGraph.Keys)
                        continue;

                    var objectGraph = from info in graphInfo.ResourceGraph
                                      select info;

                    // Matching uses PathUtils.IsSameNtfsPath, not string equality, so path
                    // spellings that function treats as the same still match.
                    var objGraph = from info in objectGraph
                                   where PathUtils.IsSameNtfsPath(info.Key.ResourceName, accessPoint.ResourceName)
                                   select info.Value;


                    if (null == objGraph || objGraph.Count() <= 0)
                        continue;

                    // There should be 1...
                    var volumes = objGraph.FirstOrDefault().GetStorageVolumes();
                    // Only the first matching resource's volumes are read; an entry whose volumes
                    // are null is passed over and the search continues with the next storage
                    // system.
                    if (null == volumes)
                        continue;

                    var result = from item in volumes
                                 select item.Name;

                    volumeNames = result.ToList<string>();
                    // The storage system name is the graph's key for the matching entry.
                    storageSystemName = name;
                    break;
                }

                // No matching entry leaves the name empty, so the access point's text goes into
                // the error and the caller records it for that snapshot.
                if (string.IsNullOrEmpty(storageSystemName) || null == volumeNames || volumeNames.Count() <= 0)
                {
                    var pelnetiaException = new PelnetiaException(string.Format(SDResources.SNAPSHOT_NOSTORAGEV_448, (accessPoint).ToString()));
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Unlike StorageNameVolumeFromGraph, builds its own graph for the single access point and
        /// takes the first storage system entry without matching paths. Throws on a null access
        /// point, an empty graph or an empty volume list.
        /// </summary>
        private static void StorageNameVolumeFromAccesspoint(SDStorageResource accessPoint, out string storageSystemName, out List<string> volumeNames)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                storageSystemName = string.Empty;
                volumeNames = new List<string>();

                if (null == accessPoint)
                {
                    var resourceName = "?";
                    var pelnetiaException = new PelnetiaException(string.Format(SDResources.SNAPSHOT_STORAGELAY_447, resourceName));
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                StorageSystemResourceGraphInfo indexedGraphInfo = null;
                indexedGraphInfo = ResourceGraphHelper.GetStorageSystemIndexedGraph(new List<SDStorageResource> { accessPoint });
                if (null == indexedGraphInfo || null == indexedGraphInfo.StorageSystemResourceGraph || indexedGraphInfo.StorageSystemResourceGraph.Count <= 0)
                {
                    var pelnetiaException = new PelnetiaException(string.Format(SDResources.SNAPSHOT_STORAGELAY_447, (accessPoint).ToString()));
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                // Only the first storage system entry in the graph is used.
                storageSystemName = indexedGraphInfo.StorageSystemResourceGraph.Keys.ElementAt(0);
                PelnetiaLogger.LogTrace(string.Format("Storagesystem: {0}", storageSystemName));

                var taskInfo = indexedGraphInfo.StorageSystemResourceGraph.Values.ElementAt(0);
                var volumes = taskInfo.GetStorageVolumeList();
                if (null == volumes || volumes.Count() <= 0)
                {
                    var pelnetiaException = new PelnetiaException(string.Format(SDResources.SNAPSHOT_NOSTORAGEV_448, (accessPoint.ToString())));
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }
                volumeNames = volumes.ToList<string>();
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Resolves a storage system name to its id, reading and filling the shared cache. Throws
        /// on an empty name or when the manager returns no valid id, so the return value is never
        /// null.
        /// </summary>
        private static SDStorageSystemId StorageSystemIdFromName(string storageSystemName, Dictionary<string, SDStorageSystemId> storageSystemIdMap)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (string.IsNullOrEmpty(storageSystemName))
                {
                    var resourceName = "?";
                    var pelnetiaException = new PelnetiaException(string.Format(SDResources.CIFSSERV_ERRORTHECR_227, resourceName));
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                if (storageSystemIdMap.ContainsKey(storageSystemName))
                {
                    // Cache...
                    var id = storageSystemIdMap[storageSystemName];
                    return id;
                }

                // The manager is queried with the lower-cased name while the cache keeps the name
                // as given: "FilerA" looks up "filera" and is cached under "FilerA".
                var storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystemName.ToLower());
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    var pelnetiaException = new PelnetiaException(string.Format(SDResources.CIFSSERV_ERRORTHECR_227, storageSystemName));
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                // Cache...
                storageSystemIdMap[storageSystemName] = storageSystemId;
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));
                return storageSystemId;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Adds a mirror destination volume to the secondary map. The snapshot name and version
        /// lists are set only when the entry is created, so when two sources mirror to volumes on
        /// the same destination system, the entry keeps the first source's lists and only gains the
        /// later volume and access point.
        /// </summary>
        private static void UpdateDiscoverSnapshotsSecondaryTaskMap(Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> map, SDStorageSystemId key,
                                                                    string storageSystemName, string volumeName, SDStorageResource secondaryAccessPoint,
                                                                    List<string> snapshotNames, List<string> snapshotVersionUuids)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // A null key is only traced and the call returns without changing the map.
                if (key == null)
                {
                    PelnetiaLogger.LogTrace("ERROR: UpdateDiscoverSnapshotsSecondaryTaskMap - invalid key.");
                    return;
                }

                if (map.ContainsKey(key))
                {
                    var input = map[key];
                    if (null != input)
                    {
                        input.AddVolume(volumeName);
                        input.AddSecondaryAccessPoint(secondaryAccessPoint, volumeName);
                    }
                }
                else
                {
                    // A new entry takes the request base stored for the current thread, so the
                    // entry reflects the request the calling thread is handling.
                    var request = ThreadLocalStorage.GetSmRequestBase();
                    var taskInput = new DiscoverSnapshotsTaskInput(storageSystemName, snapshotNames, snapshotVersionUuids, request);
                    taskInput.AddVolume(volumeName);
                    taskInput.AddSecondaryAccessPoint(secondaryAccessPoint, volumeName);
                    map[key] = taskInput;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Adds one primary snapshot to its storage system's entry, creating the entry on first
        /// use. An existing entry gains the volume, snapshot name and version; the access point is
        /// recorded against the volume only when the snapshot supplied one.
        /// </summary>
        private static void UpdateDiscoverSnapshotsTaskMap(Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> map, SDStorageSystemId key,
                                                            string storageSystemName, string volumeName, SDStorageResource accessPoint, string snapshotName,
                                                            string snapshotVersionUuid)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // A null key is only traced and the snapshot is dropped from the map.
                if (key == null)
                {
                    PelnetiaLogger.LogTrace("ERROR: UpdateDiscoverSnapshotsTaskMap - invalid key.");
                    return;
                }

                if (map.ContainsKey(key))
                {
                    var input = map[key];
                    if (null != input)
                    {
                        input.AddVolume(volumeName);
                        input.AddSnapShotName(snapshotName);
                        input.AddSnapshotVersion(snapshotVersionUuid);
                        if (null != accessPoint)
                        {
                            input.AddAccessPoint(accessPoint, volumeName);
                        }
                    }
                }
                else
                {
                    var request = ThreadLocalStorage.GetSmRequestBase();
                    // The first snapshot for a storage system seeds the entry's name and version
                    // through the constructor; later snapshots for that system are appended in the
                    // branch above.
                    var taskInput = new DiscoverSnapshotsTaskInput(storageSystemName, snapshotName, snapshotVersionUuid, request);
                    taskInput.AddVolume(volumeName);
                    if (null != accessPoint)
                    {
                        taskInput.AddAccessPoint(accessPoint, volumeName);
                    }

                    map[key] = taskInput;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Null request, or a null or false flag, all mean primary-only discovery.
        /// </summary>
        private static bool IsDiscoverSecondarySnapshots(SDDiscoverSnapshotsRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (null == request)
                    return false;

                return ((request.IsGetSecondarySnapshots.HasValue) && request.IsGetSecondarySnapshots.Value);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns false only when secondary discovery is on and IsGetAllSnapshots is explicitly
        /// false; a null flag means merge. With secondary off, it returns true, but the caller only
        /// asks after secondary discovery is confirmed.
        /// </summary>
        private static bool IsDiscoverAllSnapshots(SDDiscoverSnapshotsRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (null == request)
                    return false;

                if (IsDiscoverSecondarySnapshots(request))
                {
                    if (request.IsGetAllSnapshots.HasValue && !request.IsGetAllSnapshots.Value)
                    {
                        return false;
                    }
                }

                return true;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Adds the secondary entries into the primary map in place. For a key present in both, the
        /// primary entry gains the secondary volumes and secondary access points while keeping its
        /// own snapshot lists; other secondary entries are added as the same objects.
        /// </summary>
        private static void MergeDiscoverSnapshotsTaskMap(Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> primaryTaskMap, Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> secondaryTaskMap)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null map or an empty secondary map leaves the primary map unchanged.
                if (null == primaryTaskMap || null == secondaryTaskMap || secondaryTaskMap.Count() <= 0)
                    return;

                foreach (var secondary in secondaryTaskMap)
                {
                    if (primaryTaskMap.ContainsKey(secondary.Key))
                    {
                        var primaryTaskInput = primaryTaskMap[secondary.Key];
                        if (null != primaryTaskInput && null != secondary.Value)
                        {
                            primaryTaskInput.AddVolumes(secondary.Value.VolumeNames);
                            primaryTaskInput.SetSecondaryAccessPoint(secondary.Value.SecondaryAccessPointMap);
                        }
                    }
                    else
                        primaryTaskMap.Add(secondary.Key, secondary.Value);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Flattens the task map into one StorageVolume per system and volume pair for the mirror
        /// status query. Invalid entries are logged and skipped, so the list can be empty but never
        /// null.
        /// </summary>
        private static List<StorageVolume> CreateStorageVolumeResourcesFromMap(Dictionary<SDStorageSystemId, DiscoverSnapshotsTaskInput> map)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var storageVolumes = new List<StorageVolume>();
                foreach (var keyValue in map)
                {
                    var value = keyValue.Value;
                    if (null == value || string.IsNullOrEmpty(value.StorageSystem) || null == value.VolumeNames || value.VolumeNames.Count() <= 0)
                    {
                        PelnetiaLogger.LogError("ERROR: Invalid DiscoverSnapshotTaskInput, skipping search for secondary mirror storage system.");
                        continue;
                    }

                    foreach (var volume in value.VolumeNames)
                    {
                        var storageVolume = new StorageVolume();
                        storageVolume.StorageSystemName = value.StorageSystem;
                        storageVolume.StorageVolumeName = volume;
                        storageVolumes.Add(storageVolume);
                    }
                }
                return storageVolumes;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Decides whether a snapshot is consistent by reading the consistency attribute of the LUN
        /// as it exists inside that snapshot. Returns true only when the call succeeds and both the
        /// attribute name and value match the constants exactly. A PelnetiaException is logged and
        /// rethrown; any other exception is logged and gives false.
        /// </summary>
        public static bool IsSnapshotConsistent(string storageSystem, string lunPath, string snapName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // first get the "FSConsistent" attribute and value of the LUN
                GetLunAttributeRequest getLunAttributeRequest = new GetLunAttributeRequest();
                getLunAttributeRequest.StorageSystem = storageSystem;
                string lunPathInSnapshot = string.Empty;
                // Converts the active LUN path into its path inside the named snapshot, written to
                // lunPathInSnapshot through the ref argument.
                PathUtils.MakeDOTPathInSnapshot(lunPath, false, snapName, ref lunPathInSnapshot);
                getLunAttributeRequest.Path = lunPathInSnapshot;  // get attribute from the snapshot, not from the active LUN!
                getLunAttributeRequest.Name = Constants.APP_CONSISTENT_ATTRIBUTE_NAME;

                var proxy = new LUNManagementServiceProvider();
                GetLunAttributeResponse getLunAttributeResponse = proxy.GetLUNAttribute(getLunAttributeRequest);

                // A missing response, missing result or non-success code is only traced and
                // treated as not consistent.
                if (null == getLunAttributeResponse || (null == getLunAttributeResponse.Result) || (getLunAttributeResponse.Result.SDError != SMErr.Success))
                {
                    PelnetiaLogger.LogTrace(string.Format("Fail to get attribute {0}", Constants.APP_CONSISTENT_ATTRIBUTE_NAME));
                }
                else
                {
                    // Use attribute name and value to check if a snapshot if consistent
                    if (!String.IsNullOrEmpty(getLunAttributeResponse.Name) && (0 == getLunAttributeResponse.Name.CompareTo(Constants.APP_CONSISTENT_ATTRIBUTE_NAME)) &&
                        (!String.IsNullOrEmpty(getLunAttributeResponse.Value)) && (0 == getLunAttributeResponse.Value.CompareTo(Constants.APP_CONSISTENT_ATTRIBUTE_VALUE)))
                    {
                        // Both CompareTo checks must return 0; an empty name or value fails before
                        // comparing.
                        return true;   // The snapshot is consisent
                    }
                }
            }
            catch (PelnetiaException pelnetiaEx)
            {
                // Only this exception type reaches the caller, after being logged.
                PelnetiaLogger.LogError(string.Format("Catch an PelnetiaException in GetSnapShotType: {0}", pelnetiaEx.Message));
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged and reported as not consistent rather than thrown.
                PelnetiaLogger.LogError(string.Format("Catch an exception in GetSnapShotType: {0}", ex.Message));
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            // Reached when the attribute could not be read or does not carry the consistent name
            // and value.
            return false;
        }
    }
}
