/*
 * Fills in full volume details for every LUN found in the given resource object graphs by querying
 * the storage service once per vserver. The graphs are flattened to footprints, cut down to LUNs,
 * reduced to one LUN per vserver and volume name, and grouped by vserver. Each vserver group is
 * sent as one GetVolumes request, run in parallel, and the results go into a shared bag. After all
 * requests finish, a sequential pass gives each LUN its matching fetched volume. Errors are logged
 * and swallowed, so the method never throws to its caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Discovery
{
    /// <summary>
    /// Resolver class to get the storage footprint Details of the volume objects
    /// </summary>
    public class DataOntapStorageFootprintResolver : IStorageFootprintResolver
    {
        /// <summary>
        /// Sets the storage information to the volumes.
        /// </summary>
        /// <param name="resourceObjectGraphs">Reference to the Resource and object graph dictionary</param>
        public void SetStorageDetailInfo(Dictionary<SDStorageResource, SDStorageObjectGraph> resourceObjectGraphs, bool getFlexCloneLevel = false)
        {
            // Paired with LogEndFunction in the finally block, so every exit path logs the end of
            // the call.
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // The PelnetiaException thrown here is caught at the bottom of this method and
                // only logged, so a null argument ends the call quietly.
                if ((resourceObjectGraphs == null) || (resourceObjectGraphs.Count() < 0))
                {
                    PelnetiaLogger.LogError("No Resource Object Graphs!");
                    throw new PelnetiaException("No Resource Object Graphs!");
                }

                // get the all the storage footprints for this resource(disks)
                var sdStorageFootprintList = (from x in resourceObjectGraphs
                                              from storageFootPrint in x.Value.Graph
                                              select storageFootPrint);

                if ((sdStorageFootprintList == null) || (sdStorageFootprintList.Count() < 0))
                {
                    PelnetiaLogger.LogError("Failed to get the storage footprint list for the disks");
                    throw new PelnetiaException("Failed to get the storage footprint list for the disks");
                }
                // These queries are deferred LINQ, so each Count() enumerates all graphs again.
                PelnetiaLogger.LogTrace(string.Format("sdStorageFootprintList.Count = {0}", sdStorageFootprintList.Count()));

                // get the all system luns
                var sdStorageSystemLUNList = from fileSystem in sdStorageFootprintList.Select(fileSystem => fileSystem.StorageSystemResource as SDStorageSystemLUN) where fileSystem != null select fileSystem;

                // Footprints whose StorageSystemResource is not an SDStorageSystemLUN become null
                // in the as-cast and are filtered out, so only LUNs reach the volume lookup.
                if ((sdStorageSystemLUNList == null) || (sdStorageSystemLUNList.Count() < 0))
                {
                    PelnetiaLogger.LogError("Failed to get the LUN objects");
                    throw new PelnetiaException("Failed to get the LUN objects");
                }
                PelnetiaLogger.LogTrace(string.Format("sdStorageSystemLUNList.Count = {0}", sdStorageSystemLUNList.Count()));

                // group all the system luns by volume
                var sdStorageSystemLUNListByVol = from volumeName in
                                                    from lun in sdStorageSystemLUNList where lun != null select lun
                                                  group volumeName by new { volumeName.Volume.Vserver, volumeName.Volume.Name } into g
                                                  select g.FirstOrDefault();
                // Anonymous-type keys compare by value, so LUNs on the same vserver and volume
                // collapse into one representative. For example, l1 and l2 on vs1/volA plus l3 on
                // vs2/volA give two entries.
                if ((sdStorageSystemLUNListByVol == null) || (sdStorageSystemLUNListByVol.Count() < 0))
                {
                    PelnetiaLogger.LogError("Failed to get the LUN objects grouped by volume");
                    throw new PelnetiaException("Failed to get the LUN objects grouped by volume");
                }
                PelnetiaLogger.LogTrace(string.Format("sdStorageSystemLUNListByVol.Count = {0}", sdStorageSystemLUNListByVol.Count()));

                // Continuing the example, this yields vs1 → [volA] and vs2 → [volA], so each
                // request carries all volume names of one vserver.
                var volList = from lun in sdStorageSystemLUNListByVol.Select(lun => lun.Volume) group lun by lun.Vserver;
                // Materialised so Parallel.ForEach iterates a fixed list instead of re-running the
                // query chain.
                var volumeGroups = volList.ToList();

                if ((volumeGroups == null) || (volumeGroups.Count() < 0))
                {
                    PelnetiaLogger.LogError("Failed to get volumes grouped by vserver");
                    throw new PelnetiaException("Failed to get volumes grouped by vserver");
                }
                PelnetiaLogger.LogTrace(string.Format("volList.Count = {0}", volumeGroups.Count()));

                // Written from parallel bodies, so it needs a thread-safe collection; a plain List
                // would not be.
                ConcurrentBag<SDStorageVolume> volumeInfo = new ConcurrentBag<SDStorageVolume>();
                // Returns only when all groups are done, so the matching loop sees every result;
                // an exception in any body surfaces as an AggregateException, which the general
                // catch logs, and the matching loop is skipped.
                System.Threading.Tasks.Parallel.ForEach(volumeGroups, volume =>
                {
                    GetVolumesRequest request = new GetVolumesRequest(volume.Key, volume.Select(vol => vol.Name).ToList());
                    request.GetFlexCloneLevel = getFlexCloneLevel;
                    GetVolumesResponse getVolumesResponse = StorageServiceProviderFactory.VolumeManagementServiceProvider.GetVolumes(request);
                    // A failed or empty response is only logged; processing continues with the
                    // other vservers.
                    if (getVolumesResponse == null || getVolumesResponse.Result.SDError != SDError.Success ||
                        getVolumesResponse.GetVolumesResult == null || getVolumesResponse.GetVolumesResult.Count() <= 0)
                    {
                        PelnetiaLogger.LogError(SDResources.CIFSSHAR_FAILEDTOGE_365);
                    }

                    // Any results that came back are still added even when the reported error is
                    // not Success.
                    if (getVolumesResponse != null && getVolumesResponse.GetVolumesResult != null)
                    {
                        getVolumesResponse.GetVolumesResult.ForEach(volResult =>
                        {
                            volumeInfo.Add(volResult.Volume);
                        });
                    }
                });

                // Walks every LUN, not just the representatives, so all LUNs on one volume receive
                // the same fetched volume object.
                foreach (SDStorageSystemLUN sdStorageSystemLUN in sdStorageSystemLUNList)
                {
                    // Matching is by vserver and volume name, so same-named volumes on different
                    // vservers keep their own details.
                    var value = from vol in volumeInfo where vol.Name == sdStorageSystemLUN.Volume.Name && Equals(vol.Vserver, sdStorageSystemLUN.Volume.Vserver) select vol;

                    // With no match, the LUN keeps its original Volume; with several, the first in
                    // the bag wins.
                    if (value != null && value.Count() >= 1)
                    {
                        // The LUN objects are the ones referenced from the caller's graphs, so
                        // this assignment updates the caller's dictionary in place.
                        sdStorageSystemLUN.Volume = value.First<SDStorageVolume>();
                    }
                }
            }
            catch (PelnetiaException e)
            {
                // Not rethrown, so the caller cannot tell a partial update from a full one.
                PelnetiaLogger.LogError(string.Format("SetStorageDetailInfo caught PELNETIA exception. Error code: {0}. Details: {1} ",
                    e.ErrorCode, e.Message));
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("SetStorageDetailInfo caught exception. Details: {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
