/*
 * Maps CIFS shares to the storage-side volumes and directories behind them, producing one
 * SDStorageObjectGraph per share. Convert starts from host resources: in parallel, it resolves
 * each share's CIFS server to a storage system and groups the shares' graphs by system in a
 * CifsShareStorageFootprintBatchRequest. GetResources instead asks each listed storage system for
 * all of its shares. Both then run two phases per system: a share-footprint call that records each
 * share's path and volume name, then one volume query that fills in logical, physical, relative
 * and junction paths. The graph objects are shared between the batch maps and the returned
 * dictionary, so later phases update results in place, and most per-share failures end up as
 * ErrorCode and ErrorMessage rather than exceptions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Core.Storage;
using Resources=SnapDrive.Resources;
namespace SnapDrive.Pelnetia.Core.CifsShareFootprintHelper
{
    /// <summary>
    /// Implements IHostToStorageConverter for CIFS shares; its only instance state is the lock used
    /// while grouping shares by storage system during Convert.
    /// </summary>
    public class CifsShareToStorageConverter : IHostToStorageConverter
    {
        /// <summary>
        /// Converts the specified host resources to StorageObjectGraphs
        /// </summary>
        public Dictionary<SDStorageResource, SDStorageObjectGraph> Convert(IEnumerable<SDStorageResource> hostResources, bool getDetailedInfo = false, bool getFlexCloneLevel = false)
        {
            PelnetiaLogger.LogBeginFunction();
            // One batch request carries all shared state for this call: the per-storage-system
            // share graphs and the share-to-volume-name maps that every later step reads and
            // fills.
            var batchInputRequest = new CifsShareStorageFootprintBatchRequest();
            batchInputRequest.GetFlexCloneLevel = getFlexCloneLevel;
            // Concurrent because the Parallel.ForEach below writes it from several threads at
            // once.
            var resourceObjectGraphs = new ConcurrentDictionary<SDStorageResource, SDStorageObjectGraph>();
            SDStorageSystemId targetStorageSystemId = null;

            try
            {
                // Phase one resolves each resource to its storage system in parallel; the graph
                // created here is the same instance registered in the batch request, so the later
                // phases complete it in place.
                Parallel.ForEach(hostResources, hostResource =>
                {
                    var resultObjectGraph = new SDStorageObjectGraph(hostResource);
                    try
                    {
                            GatherStorageSystemInfoForCifsShares(hostResource, resultObjectGraph, batchInputRequest);
                        
                    }
                    catch (Exception exp)
                    {
                        // A failure for one resource, such as a missing CIFS server name or an
                        // unknown storage system, is contained here so the other resources carry
                        // on.
                        var message = string.Format(Resources.SDResources.CIFSSHAR_FAILEDTOGE_361, hostResource.ResourceName, hostResource.ResourceType);
                        PelnetiaLogger.LogError(message, exp);

                        // The failed graph still gets one footprint with a null storage resource;
                        // the failures are thrown before the graph is registered in the batch
                        // maps, so later phases do not see it.
                        resultObjectGraph.AddEdge(new SDStorageFootprint(hostResource, null));
                        resultObjectGraph.ErrorCode = 104;
                        resultObjectGraph.ErrorMessage = message;
                    }

                    // If hostResources holds the same resource twice, only one of its graphs ends
                    // up in the result.
                    if (!resourceObjectGraphs.ContainsKey(hostResource))
                    {
                        resourceObjectGraphs[hostResource] = resultObjectGraph;
                    }
                });

               
                    // Phase two starts only once every parallel iteration above has completed,
                    // because Parallel.ForEach returns after all iterations finish; it queries
                    // each storage system and fills in the graphs gathered above.
                    BuildCifsSharesToStorageSystemPathsMap(targetStorageSystemId, batchInputRequest);
               

                // The copy is built before the finally block runs its Release calls.
                return resourceObjectGraphs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
            finally
            {
                // Runs whether gathering succeeded or threw, after the returned dictionary has
                // been built.
                batchInputRequest.StorageSystemToCifsShareMappings.Release();
                batchInputRequest.ShareToVolumesMappings.Release();

                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Starts from storage systems instead of host resources and returns the graphs keyed by
        /// the share objects the storage service returned. With excludeStorageFootprint set, the
        /// volume query is skipped, so each graph only holds a directory named after the share's
        /// path.
        /// </summary>
        public static Dictionary<SDStorageResource, SDStorageObjectGraph> GetResources(IEnumerable<SDStorageSystemId> storageSystems, bool excludeStorageFootprint = false, bool getFlexCloneLevel = false)
        {
            PelnetiaLogger.LogBeginFunction();
            var batchInputRequest = new CifsShareStorageFootprintBatchRequest();

            try
            {
                 batchInputRequest.GetFlexCloneLevel = getFlexCloneLevel;
                 // Fills StorageSystemToCifsShareMappings for every system that answered with at
                 // least one usable share; systems that failed are only logged there and are
                 // skipped below.
                 BuildCifsSharesToStorageSystemPathsMap(storageSystems, batchInputRequest, excludeStorageFootprint);
                 var dictResources = new Dictionary<SDStorageResource, SDStorageObjectGraph>();

                 foreach (SDStorageSystemId storageSystem in storageSystems)
                 {
                     ConcurrentDictionary<SDStorageResource, SDStorageObjectGraph> mappings = null;
                     
                     // TryGetValue leaves mappings null on a miss, and the null check also covers
                     // a key stored with a null value.
                     if (!batchInputRequest.StorageSystemToCifsShareMappings.TryGetValue(storageSystem, out mappings) || mappings == null)
                     {
                         PelnetiaLogger.LogTrace(string.Format("Convert: skipping storage system {0} since it is not found in StorageSystemToCifsShareMappings map.", storageSystem.Identity));
                         continue;
                     }

                     foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> kvp in mappings)
                     {
                         // Systems are processed in the order given, so a share that appears under
                         // two systems keeps the graph from the first one.
                         if (!dictResources.ContainsKey(kvp.Key))
                         {
                             dictResources.Add(kvp.Key, kvp.Value);
                         }
                     }

                     // Released only after its entries have been copied into dictResources.
                     mappings.Release();
                 }
                return dictResources;
            }

            finally
            {
                batchInputRequest.StorageSystemToCifsShareMappings.Release();
                batchInputRequest.ShareToVolumesMappings.Release();
                PelnetiaLogger.LogEndFunction();
            }
        }

     
        /// <summary>
        /// Gathers cifs share details from corresponding storage system
        /// </summary>
        void GatherCifsShareDetails(SDStorageSystemId targetStorageSystemId, CifsShareStorageFootprintBatchRequest batchInputRequest)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // One footprint call per storage system, carrying the distinct names of the shares
                // grouped under it. The cast holds because GatherStorageSystemInfoForCifsShares
                // only registers SDCIFSShare keys, and two input shares with the same name produce
                // a single name in the request.
                var request = new GetCIFSShareStorageFootPrintRequest(batchInputRequest.StorageSystemToCifsShareMappings[targetStorageSystemId].Keys.Select(id => (id as SDCIFSShare).ShareName).Distinct(), targetStorageSystemId.Identity);
                GetCIFSShareStorageFootPrintResponse result = StorageServiceProviderFactory.CIFSServerMgmtServiceProvider.GetCIFSShareFootPrint(request);
                // A null response fails the whole storage system; the caller's catch then marks
                // that system's still-empty graphs as failed.
                if (result == null)
                {
                    throw new PelnetiaException(Resources.SDResources.CIFSSHAR_FAILEDTOGE_362);
                }

                foreach (var kvp in batchInputRequest.StorageSystemToCifsShareMappings[targetStorageSystemId])
                {
                    var storageFootprint = kvp.Value;

                    GetCIFSShareStorageFootPrintResult singleResult = null;
                    try
                    {
                        // Share names are matched case-insensitively; First throws when no result
                        // matches, which is caught here so only that share is marked failed below.
                        singleResult = result.StorageFootPrintResults.First(result1 => string.Compare(result1.CIFSShare.ShareName, (kvp.Key as SDCIFSShare).ShareName, true) == 0);
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogWarning(string.Format("Failed to get volume for cifs share : {0}",kvp.Key.ToString()), e);
                    }
                    // Only an entry with SDError 0 is used; a missing or failed entry leaves the
                    // share with ErrorCode 104, which makes GatherVolumeInformation skip it.
                    if (singleResult != null && singleResult.SDError == 0)
                    {
                        // The directory is first named after the share's path on the storage
                        // system; GatherVolumeInformation later rewrites its name and fills its
                        // path fields.
                        var cifsvolumeUnit = new SDStorageSystemDirectory();
                        cifsvolumeUnit.ResourceName = singleResult.CIFSShare.Path;
                        // Updates the caller's share object in place with the details the storage
                        // system returned.
                        CopyCifsShareDetails(kvp.Key as SDCIFSShare, singleResult.CIFSShare);
                        // On a miss, TryGetValue sets shareToVolumeMap to null, so the inner check
                        // always creates the map; each parallel iteration handles a different
                        // storage system key, so no other thread creates this entry.
                        if (!batchInputRequest.ShareToVolumesMappings.TryGetValue(targetStorageSystemId, out var shareToVolumeMap))
                        {
                            if (shareToVolumeMap == null)
                            {
                                shareToVolumeMap = new ConcurrentDictionary<SDStorageResource, string>();
                                batchInputRequest.ShareToVolumesMappings[targetStorageSystemId] = shareToVolumeMap;
                            }

                        }
                        // The volume name recorded here decides which volume
                        // GatherVolumeInformation looks up for the share; the map only exists once
                        // a share succeeded, which BuildCifsSharesToStorageSystemPathsMap checks
                        // before the volume phase.
                        shareToVolumeMap[kvp.Key] = singleResult.CIFSShare.Volume;
                        // This must be the graph's first edge, since GatherVolumeInformation reads
                        // Graph.ElementAt(0) as the share's directory.
                        storageFootprint.AddEdge(new SDStorageFootprint(storageFootprint.HostResource, cifsvolumeUnit));
                    }
                    else
                    {
                        storageFootprint.ErrorCode = 104;
                        storageFootprint.ErrorMessage = string.Format(Resources.SDResources.CIFSSHAR_FAILEDTOGE_363, kvp.Key.ToString());
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gathers all cifs share details from corresponding storage system dynamically
        /// </summary>
        static void GatherAllCifsShareDetails(SDStorageSystemId targetStorageSystemId, CifsShareStorageFootprintBatchRequest batchInputRequest)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // The request carries only the storage system identity and no share names; every
                // returned result is then treated as a share of that system.
                var request = new GetCIFSShareStorageFootPrintRequest();
                request.StorageSystemId = targetStorageSystemId.Identity;
                
                var result = StorageServiceProviderFactory.CIFSServerMgmtServiceProvider.GetCIFSShareFootPrint(request);
                // Unlike GatherCifsShareDetails, a null result list is rejected here too, because
                // the loop below enumerates it directly.
                if (result == null || result.StorageFootPrintResults == null)
                {
                    throw new PelnetiaException(Resources.SDResources.CIFSSHAR_FAILEDTOGE_362);
                }

                foreach (var output in result.StorageFootPrintResults)
                {
                    if (output.SDError == 0)
                    {
                        var cifsvolumeUnit = new SDStorageSystemDirectory();
                        cifsvolumeUnit.ResourceName = output.CIFSShare.Path;
                        // A miss leaves shareToVolumeMap null, so the map is created on the first
                        // successful share; the static caller handles one system at a time.
                        if (!batchInputRequest.ShareToVolumesMappings.TryGetValue(targetStorageSystemId, out var shareToVolumeMap))
                        {
                            if (shareToVolumeMap == null)
                            {
                                shareToVolumeMap = new ConcurrentDictionary<SDStorageResource, string>();
                                batchInputRequest.ShareToVolumesMappings[targetStorageSystemId] = shareToVolumeMap;
                            }
                        }

                        // Keys are the share objects from the response; a repeated share that
                        // compares equal keeps its first volume name.
                        if (!shareToVolumeMap.ContainsKey(output.CIFSShare))
                        {
                            shareToVolumeMap[output.CIFSShare] = output.CIFSShare.Volume;
                        }
                     
                        // The storage-to-share map is also created lazily, so a system with no
                        // successful share never gets an entry and GetResources skips it.
                        if (!batchInputRequest.StorageSystemToCifsShareMappings.TryGetValue(targetStorageSystemId, out var storageToShareMap))
                        {
                            if (storageToShareMap == null)
                            {
                                storageToShareMap = new ConcurrentDictionary<SDStorageResource, SDStorageObjectGraph>();
                                batchInputRequest.StorageSystemToCifsShareMappings[targetStorageSystemId] = storageToShareMap;
                            }
                        }

                    if (!storageToShareMap.ContainsKey(output.CIFSShare))
                        {
                            // Each graph starts with one edge to the share's directory, the shape
                            // GatherVolumeInformation expects at Graph.ElementAt(0).
                            var objectGraph = new SDStorageObjectGraph(output.CIFSShare);
                            objectGraph.AddEdge(new SDStorageFootprint(objectGraph.HostResource, cifsvolumeUnit));
                            storageToShareMap[output.CIFSShare] = objectGraph;
                        }
                    }
                    else if (output.CIFSShare != null && !string.IsNullOrEmpty(output.CIFSShare.Path))
                    {
                        PelnetiaLogger.LogTrace(string.Format("Failed to get volume for cifs share : {0}", output.CIFSShare.Path));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("There is an error when getting volume for cifs share");
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Overwrites the descriptive fields of share with the storage system's values but keeps
        /// CifsServer, ShareName, Volume and VServer when share already has them, so values the
        /// caller supplied win; a null on either side changes nothing.
        /// </summary>
        void CopyCifsShareDetails(SDCIFSShare share, SDCIFSShare copyFromShare)
        {
            if (share == null || copyFromShare == null)
                return;

            share.Acl = copyFromShare.Acl;
            share.AttributeCacheTtl = copyFromShare.AttributeCacheTtl;

            if (string.IsNullOrEmpty(share.CifsServer))
            {
                share.CifsServer = copyFromShare.CifsServer;
            }
            share.Comment = copyFromShare.Comment;
            share.DirUmask = copyFromShare.DirUmask;
            share.FileUmask = copyFromShare.FileUmask;
            share.Path = copyFromShare.Path;
            if (string.IsNullOrEmpty(share.ShareName))
            {
                share.ShareName = copyFromShare.ShareName;
            }
            share.ShareProperties = copyFromShare.ShareProperties;
            share.SymlinkProperties = copyFromShare.SymlinkProperties;
            if (string.IsNullOrEmpty(share.Volume))
            {
                share.Volume = copyFromShare.Volume;
            }
            if (string.IsNullOrEmpty(share.VServer))
            {
                share.VServer = copyFromShare.VServer;
            }
        }
        

        /// <summary>
        /// Completes the directory footprints of one storage system's shares with a single
        /// GetVolumes call for all their distinct volume names. It needs both the share graphs and
        /// the share-to-volume-name map filled by a footprint phase first; a missing entry in
        /// either map makes it return without changes.
        /// </summary>
        static void GatherVolumeInformation(SDStorageSystemId targetStorageSystemId, CifsShareStorageFootprintBatchRequest batchInputRequest)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (targetStorageSystemId == null)
                {
                    throw new ArgumentNullException(Resources.SDResources.CIFSSHAR_TARGETSTOR_364);
                }
                ConcurrentDictionary<SDStorageResource, SDStorageObjectGraph> storageToShareMappings = null;
                // A system with no share graphs is skipped rather than treated as an error, while
                // a key mapped to null is rejected below.
                if (batchInputRequest.StorageSystemToCifsShareMappings == null || !batchInputRequest.StorageSystemToCifsShareMappings.TryGetValue(targetStorageSystemId, out storageToShareMappings))
                {
                    PelnetiaLogger.LogTrace(string.Format("GatherVolumeInformation: skipping storage system {0} since targetStorageSystemId not found in StorageSystemToCifsShareMappings map.", targetStorageSystemId.Identity));
                    return;
                }
                if (storageToShareMappings == null)
                {
                    throw new ArgumentNullException(Resources.SDResources.CIFSSHAR_STORAGETOSHARE);
                }
                PelnetiaLogger.LogTrace(string.Format("storageToShareMappings.Count = {0}", storageToShareMappings.Count));

                // No volume names means no share of this system succeeded in the footprint call,
                // so there is nothing to query.
                if (!batchInputRequest.ShareToVolumesMappings.ContainsKey(targetStorageSystemId) || batchInputRequest.ShareToVolumesMappings[targetStorageSystemId].Count == 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("GatherVolumeInformation: skipping storage system {0} as there are no Cifs shares to process.", targetStorageSystemId.Identity));
                    return;
                }

                PelnetiaLogger.LogTrace(string.Format("batchInputRequest.ShareToVolumesMappings[targetStorageSystemId].Count = {0}", batchInputRequest.ShareToVolumesMappings[targetStorageSystemId].Count));
                
                // Distinct so shares on the same volume share one lookup; for example, three
                // shares on vol1 and one on vol2 request only vol1 and vol2.
                var request = new GetVolumesRequest(targetStorageSystemId.Identity, batchInputRequest.ShareToVolumesMappings[targetStorageSystemId].Values.Select(vol => vol).Distinct());
                // The batch request's GetFlexCloneLevel is nullable; unset is treated as false.
                request.GetFlexCloneLevel = batchInputRequest.GetFlexCloneLevel ?? false;
                // Aggregate throws on an empty sequence, hence the count check before building the
                // trace text.
                if (request.Volumes != null && request.Volumes.Count() > 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("Volumes: {0}", request.Volumes.Aggregate((vol, volappend) => vol + "," + volappend)));
                }
                GetVolumesResponse response = StorageServiceProviderFactory.VolumeManagementServiceProvider.GetVolumes(request);
                if (response == null)
                {
                    throw new PelnetiaException(Resources.SDResources.CIFSSHAR_FAILEDTOGE_365);
                }
                PelnetiaLogger.LogTrace(string.Format("storageToShareMappings.Count = {0}", storageToShareMappings.Count));

                // Each share is handled in its own try, so one bad share is only logged and the
                // rest still get their volume details.
                foreach (var kvp in storageToShareMappings)
                {
                    try
                    {
                        var storageFootprint = kvp.Value;
                        // Graphs already carrying an error, such as shares whose footprint lookup
                        // failed, have no directory edge to complete.
                        if (storageFootprint == null || storageFootprint.ErrorCode != 0)
                        {
                            PelnetiaLogger.LogTrace(string.Format("GatherVolumeInformation: skipping host resource: {0} because it doesn't contain storage system volume information.", kvp.Key.ToString()));
                            continue;
                        }

                        var volumeNameForCifsShare = string.Empty;
                        if (!batchInputRequest.ShareToVolumesMappings[targetStorageSystemId].TryGetValue(kvp.Key, out volumeNameForCifsShare))
                        {
                            PelnetiaLogger.LogTrace(string.Format("GatherVolumeInformation: skipping host resource '{0}' because share not found in ShareToVolumesMappings map.", kvp.Key.ToString()));
                            continue;
                        }

                        if (string.IsNullOrEmpty(volumeNameForCifsShare))
                        {
                            PelnetiaLogger.LogTrace(string.Format("GatherVolumeInformation: skipping host resource '{0}' because volumeNameForCifsShare is null/empty.", kvp.Key.ToString()));
                            continue;
                        }
                        GetVolumeResult volume = null;
                        try
                        {
                            // Volume names use a case-sensitive, culture-sensitive comparison,
                            // unlike the case-insensitive share name match; First throws when
                            // nothing matches, which is caught and leaves volume null so the share
                            // is marked failed below.
                            volume = response.GetVolumesResult.First(result => 0 == string.Compare(result.Volume.Name, volumeNameForCifsShare));
                        }
                        catch (Exception e)
                        {
                            PelnetiaLogger.LogWarning(string.Format("Failed to get volume details for storage system volume: {0} - {1}.\n", volumeNameForCifsShare, kvp.Key.ToString()), e);
                        }
                        var leafVolumeName = string.Empty;
                        if (volume != null && volume.SDError == 0)
                        {                            
                            // The first edge holds the directory added by the footprint phase; an
                            // empty graph makes ElementAt throw, which the per-share catch logs.
                            var cifsFootPrint = storageFootprint.Graph.ElementAt(0);
                            var cifsShareInfo = cifsFootPrint.StorageSystemResource as SDStorageSystemDirectory;
                            if (cifsShareInfo == null)
                            {
                                throw new PelnetiaException(string.Format(Resources.SDResources.CIFSSHAR_INVALIDOBJ_366, cifsFootPrint.StorageSystemResource?.GetType(), cifsFootPrint.StorageSystemResource));
                            }

                            var hostPath = CifsShareUtils.GetDirectoryPath(cifsFootPrint.HostResource.ResourceName).ToLower();
                            leafVolumeName = volume.Volume.Name;
                            if(!string.IsNullOrEmpty(volume.Volume.JunctionPath))
                            {
                                if(volume.Volume.JunctionPath.EndsWith("/"))
                                {
                                    PelnetiaLogger.LogTrace(string.Format("Getting nest junction path under {0}", string.Format("{0}*", volume.Volume.JunctionPath)));
                                }
                                else
                                {
                                    PelnetiaLogger.LogTrace(string.Format("Getting nest junction path under {0}", string.Format("{0}/*", volume.Volume.JunctionPath)));
                                }
                            }

                            // Here the directory name is still the share's path as reported by the
                            // storage system, for example /vol1/dir/sub.
                            string physicalPathFromHost = cifsShareInfo.ResourceName;
                            PelnetiaLogger.LogTrace(string.Format("PhysicalPath: {0}", physicalPathFromHost));

                            string relativePhysicalPath = string.Empty;
                            PelnetiaLogger.LogTrace(string.Format("JunctionPath: {0}", volume.Volume.JunctionPath));
                            // Strips the volume's junction path from the share path. With share
                            // path /vol1/dir/sub, junction / keeps /vol1/dir/sub and junction
                            // /vol1 gives dir/sub. A share path equal to the junction gives /, and
                            // a junction that is only a text prefix, such as /vol, keeps the full
                            // path.
                            if (volume.Volume.JunctionPath == "/")
                            {
                                relativePhysicalPath = physicalPathFromHost;
                            }
                            else if (volume.Volume.JunctionPath == physicalPathFromHost)
                            {
                                relativePhysicalPath = "/";
                            }
                            else if (physicalPathFromHost.StartsWith(volume.Volume.JunctionPath + "/"))
                            {
                                relativePhysicalPath = physicalPathFromHost.Substring((volume.Volume.JunctionPath + "/").Length);
                            }
                            else
                            {
                                relativePhysicalPath = physicalPathFromHost;
                            }
                            
                            PelnetiaLogger.LogTrace(string.Format("FullPath: {0}", volume.Volume.FullPath));
                            // The logical path is the volume's FullPath, with a trailing / only
                            // when the share sits at the junction; for a FullPath F, relative path
                            // / gives F/ while dir/sub gives F alone.
                            string logicalFolderPath = volume.Volume.FullPath + (relativePhysicalPath == "/" ? relativePhysicalPath : "");

                            // These writes land on the directory object held by the returned
                            // graph, so the result of Convert or GetResources sees them.
                            cifsShareInfo.ResourceName = logicalFolderPath;
                            cifsShareInfo.Volume = volume.Volume;
                            cifsShareInfo.StorageSystemId = targetStorageSystemId;
                            cifsShareInfo.LogicalPath = logicalFolderPath;
                            cifsShareInfo.RelativePhysicalPath = relativePhysicalPath;
                            // Joins the volume's vserver and the share path; for example, vs1 and
                            // /vol1/dir give vs1:/vol1/dir.
                            cifsShareInfo.PhysicalPath = volume.Volume.Vserver + ":" + physicalPathFromHost;
                            cifsShareInfo.JunctionPath = volume.Volume.JunctionPath;
                            cifsShareInfo.LeafVolume = leafVolumeName;
                            PelnetiaLogger.LogTrace(string.Format("LogicalPath : {0}", logicalFolderPath));
                            PelnetiaLogger.LogTrace(string.Format("PhysicalPath: {0}", cifsShareInfo.PhysicalPath));
                            PelnetiaLogger.LogTrace(string.Format("RelativePhysicalPath : {0}", relativePhysicalPath));
                            PelnetiaLogger.LogTrace(string.Format("JunctionPath: {0}", cifsShareInfo.JunctionPath));
                            PelnetiaLogger.LogTrace(string.Format("leafVolume: {0}", cifsShareInfo.LeafVolume));
                            PelnetiaLogger.LogTrace(string.Format("Cifs Share storage footprint details : {0}", cifsShareInfo.ToString()));
                        }
                        else
                        {
                            // A missing or failed volume marks only this share as failed; its
                            // directory keeps the values from the footprint phase.
                            storageFootprint.ErrorCode = 104;
                            storageFootprint.ErrorMessage = string.Format(Resources.SDResources.CIFSSHAR_FAILEDTOGE_367, kvp.Key.ToString());
                        }
                    }
                    catch (Exception exp)
                    {
                        // Exceptions here are only logged and do not change the share's ErrorCode.
                        PelnetiaLogger.LogWarning(string.Format("GatherVolumeInformation: caught exception for host resource '{0}'", kvp.Key.ToString()), exp);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();             
            }
        }

        /// <summary>
        /// Builds the paths mappings from corresponding storage system.
        /// </summary>
        void BuildCifsSharesToStorageSystemPathsMap(SDStorageSystemId targetStorageSystemId, CifsShareStorageFootprintBatchRequest batchInputRequest)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // Nothing to do when no share resolved to a storage system, for example when every
                // input resource failed or was unsupported.
                if (batchInputRequest == null || batchInputRequest.StorageSystemToCifsShareMappings.Count == 0)
                {
                    PelnetiaLogger.LogError("Empty batch input for BuildCifsSharesToStorageSystemPathsMap");
                    return;
                }

                // Storage systems run in parallel, and each iteration touches only its own
                // system's entries; within an iteration, the footprint call must come before the
                // volume lookup because the lookup needs the recorded volume names.
                Parallel.ForEach(batchInputRequest.StorageSystemToCifsShareMappings, (mappings) =>
                {
                    try
                    {
                        PelnetiaLogger.LogTrace(string.Format("Processing Cifs shares from storage system : {0}", mappings.Key.Identity));

                        GatherCifsShareDetails(mappings.Key, batchInputRequest);

                        // The share-to-volume map only exists if at least one share of this system
                        // succeeded in the footprint call.
                        if (batchInputRequest.ShareToVolumesMappings.TryGetValue(mappings.Key, out var shareToVolumeMap) && shareToVolumeMap != null)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Getting volume information for Cifs shares from storage system : {0}", mappings.Key.Identity));
                            GatherVolumeInformation(mappings.Key, batchInputRequest);
                            shareToVolumeMap.Release();
                        }
                        else
                        {
                            PelnetiaLogger.LogError(string.Format("No qualifying cifs share from storage system {0} was found. Skipped detailed volume information gathering.", mappings.Key.Identity));
                        }
                    }
                    catch (Exception exp)
                    {
                        PelnetiaLogger.LogWarning(string.Format("BuildCifsSharesToStorageSystemPathsMap: caught exception for vserver '{0}'", mappings.Key.Identity), exp);
                        // After a system-wide failure, shares that still have no error and no
                        // edges are marked failed so they do not come back as empty successes;
                        // shares already holding an edge or an error keep their state.
                        foreach (var shareGraph in mappings.Value)
                        {
                            if (shareGraph.Value != null && shareGraph.Value.ErrorCode == 0 && shareGraph.Value.StorageGraph.Count == 0)
                            {
                                shareGraph.Value.ErrorCode = 104;
                                shareGraph.Value.ErrorMessage = string.Format(Resources.SDResources.CIFSSHAR_FAILEDTOGE_363, shareGraph.Key.ToString());
                            }
                        }
                    }

                    // Runs after success or a caught failure, once this system's graphs are final.
                    mappings.Value.Release();
                });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Runs the same two phases as the instance overload, but one system after another, with
        /// the share list coming from GatherAllCifsShareDetails; excludeStorageFootprint can skip
        /// the volume lookup. A failure for one system is only logged, leaving that system absent
        /// from the maps or only partly filled.
        /// </summary>
        static void BuildCifsSharesToStorageSystemPathsMap(IEnumerable<SDStorageSystemId> StorageSystemIds, CifsShareStorageFootprintBatchRequest batchInputRequest, bool excludeStorageFootprint = false)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // A null or empty list only logs and returns, leaving the batch maps empty, so
                // GetResources returns an empty dictionary.
                if (StorageSystemIds == null || StorageSystemIds.Count() == 0)
                {
                    PelnetiaLogger.LogError("Empty batch input for BuildCifsSharesToStorageSystemPathsMap");
                    return;
                }

                foreach(SDStorageSystemId id in StorageSystemIds)
                {
                    try
                    {
                        PelnetiaLogger.LogTrace(string.Format("Processing Cifs shares from storage system : {0}", id.Identity));

                        GatherAllCifsShareDetails(id, batchInputRequest);
                                  

                        // The map exists only if GatherAllCifsShareDetails found at least one
                        // share without an error.
                        if(batchInputRequest != null && batchInputRequest.ShareToVolumesMappings.TryGetValue(id, out var shareToVolumeMap) && shareToVolumeMap != null)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Getting volume information for Cifs shares from storage system : {0}", id.Identity));
                            if(!excludeStorageFootprint)
                            {
                                GatherVolumeInformation(id, batchInputRequest);
                            }
                            else
                            {
                                PelnetiaLogger.LogTrace("Excluding storage footprint is specified.");
                            }
                            // Released whether or not the volume lookup ran.
                            shareToVolumeMap.Release();
                        }
                        else
                        {
                            PelnetiaLogger.LogError(string.Format("No qualifying cifs share from storage system {0} was found. Skipped detailed volume information gathering.", id.Identity));
                        }
                    }
                    catch (Exception exp)
                    {
                        PelnetiaLogger.LogWarning(string.Format("BuildCifsSharesToStorageSystemPathsMap: caught exception for vserver '{0}'", id.Identity), exp);
                    }
                }

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Validates the specified hostResource and tries to gather a StorageObjectGraph representing the host resource.
        /// </summary>
        void GatherStorageSystemInfoForCifsShares(SDStorageResource inputHostResource, SDStorageObjectGraph objectGraph, CifsShareStorageFootprintBatchRequest batchInputRequest)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                SDStorageResource hostResource = inputHostResource;
                // A resource typed as an SMB share that is not already an SDCIFSShare is looked up
                // by name; the resolved share object, not the input, becomes the key in the batch
                // map, while Convert keys its result by the input.
                if (inputHostResource.ResourceType == ResourceType.SDSMBShare && !(inputHostResource is SDCIFSShare))
                {
                    hostResource = CifsShareUtils.GetCifsShare(hostResource.ResourceName, false);
                }
                // Only SDCIFSShare objects are grouped by storage system; other types get
                // ErrorCode 101 below and take no part in the later phases.
                if (hostResource != null && hostResource is SDCIFSShare)
                {
                    PelnetiaLogger.LogTrace("hostResource is type of SDCIFSShare.");
                    SDCIFSShare cifsShare = hostResource as SDCIFSShare;
                    var serverName = cifsShare.CifsServer;
                    // Without a server name the storage system cannot be found; the exception
                    // reaches Convert's catch, which marks the resource with ErrorCode 104.
                    if (string.IsNullOrEmpty(serverName))
                    {
                        throw new PelnetiaException(string.Format(Resources.SDResources.CIFSSHAR_CIFSSERVER_368, cifsShare.ShareName));
                    }
                    // The server name is turned into a network resource id, then into the storage
                    // system hosting that CIFS server, through NetworkResourceIdCache and
                    // CifsServerCache.
                    SDNetworkResourceId cifsServerId = NetworkResourceIdCache.Resolve(serverName);
                        var cifsServer = new SDCifsServerId(cifsServerId);
                        var storageSystem = CifsServerCache.GetStorageSystem(cifsServer);

                        if (null == storageSystem)
                        {
                            throw new PelnetiaException(string.Format(Resources.SDResources.CIFSSHAR_FAILEDTOGE_369, cifsServer.ToString()));
                        }

                        // Several parallel iterations of Convert can reach the same storage system
                        // at once; the lock stops two of them from each creating an inner map,
                        // with one overwriting the other's and dropping a share.
                        lock (shareToObjectGraphMapLock)
                        {
                            if (!batchInputRequest.StorageSystemToCifsShareMappings.TryGetValue(storageSystem, out var shareToStorageMap))
                            {
                                if (shareToStorageMap == null)
                                {
                                    shareToStorageMap = new ConcurrentDictionary<SDStorageResource, SDStorageObjectGraph>();
                                    batchInputRequest.StorageSystemToCifsShareMappings[storageSystem] = shareToStorageMap;
                                }
                            }

                            // Stores the caller's graph instance, so every later update to it
                            // shows up in Convert's result.
                            shareToStorageMap[cifsShare] = objectGraph;
                        }

                }
                else
                {
                    // NOT SUPPORTED RESOURCE TYPE!!!
                    string message = string.Format(Resources.SDResources.CIFSSHAR_IGNORINGRE_370, hostResource.ResourceName, hostResource.ResourceType);
                    PelnetiaLogger.LogWarning(message);

                    // The graph gets a footprint with a null storage resource and is not added to
                    // the batch maps, so the later phases ignore it.
                    objectGraph.AddEdge(new SDStorageFootprint(hostResource, null));
                    objectGraph.ErrorCode = 101;
                    objectGraph.ErrorMessage = message;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        // Used to ensure thread safety while adding new keys to the mapping
        readonly object shareToObjectGraphMapLock = new object();


    }
}
