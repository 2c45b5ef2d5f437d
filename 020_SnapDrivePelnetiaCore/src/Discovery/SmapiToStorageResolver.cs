/*
 * Builds storage object graphs, keyed by host resource, from the host file systems that the host
 * discovery manager reports. The instance override resolves a given set of host resources on the
 * local machine. The static method resolves every file system of a named host and can filter them
 * by a list of storage systems. It sends ONTAP graphs and Flashray graphs to separate maps, then
 * tries to fill in LUN UUIDs for the ONTAP LUNs with one LUN-info query per filer. Failures are
 * logged rather than thrown, so callers may get an empty or partial map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Discovery
{
    /// <summary>
    /// StorageResolver implementation that uses the host discovery manager and HostDiscoveryHelper;
    /// StorageResolverFactory returns it unless the local machine is reported as WS2008R2.
    /// </summary>
    public class SmapiToStorageResolver : StorageResolver
    {
        /// <summary>
        /// Returns an empty or partial map instead of throwing: an PelnetiaException stops the loop and
        /// whatever was added before it is still returned.
        /// </summary>
        public override Dictionary<SDStorageResource, SDStorageObjectGraph> GetResourceObjectGraphsForHostResources(IEnumerable<SDStorageResource> hostResources)
        {
            PelnetiaLogger.LogBeginFunction();
            Dictionary<SDStorageResource, SDStorageObjectGraph> ResourceObjectGraphs = new Dictionary<SDStorageResource, SDStorageObjectGraph>();
            try
            {

                // Each resource name is reduced to its volume path name; the query is deferred, so
                // it runs only when GetHostFileSystem enumerates it.
                var hostResourcePathNames = from resource in hostResources
                                            select PathUtils.GetVolumePathName(resource.ResourceName);

                var hostFileSystems = HostServiceProviderFactory.HostDiscoveryManager.GetHostFileSystem( Environment.MachineName, hostResourcePathNames);
                // A null or empty result throws, and the catch below turns that into an empty map.
                if (hostFileSystems == null || hostFileSystems.Count() <= 0)
                {
                    throw new PelnetiaException(SDResources.ENUM_DISKS_FAILED);
                }

                foreach (HostFileSystem hostFileSystem in hostFileSystems)
                {
                    var graph = HostDiscoveryHelper.GetStorageGraph(hostFileSystem, true);

                    if (graph != null)
                    {
                        // When two file systems map to the same host resource, the first graph is
                        // kept and later ones are only traced.
                        if (!ResourceObjectGraphs.ContainsKey(graph.HostResource))
                        {
                            ResourceObjectGraphs.Add(graph.HostResource, graph);
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(String.Format("HostResource{0} already exists in graph", graph.HostResource.ResourceName), null, null);
                        }
                    }
                }
            }
            catch (PelnetiaException ex)
            {
                PelnetiaLogger.LogError(String.Format("Failed to get resource object graphs for host resources using SMAPI. Error code: {0}. Details: {1} ", ex.ErrorCode, ex.Message), null, null);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return ResourceObjectGraphs;
        }

        /// <summary>
        /// Both out parameters are set before the try, so on any failure callers still get an empty
        /// Flashray map and DataOntap. storageSystemOSType becomes Flashray as soon as one Flashray
        /// graph is added, even if ONTAP graphs are also returned.
        /// </summary>
        public static Dictionary<SDStorageResource, SDStorageObjectGraph> GetResourceObjectGraphs(string hostName, IEnumerable<SDStorageSystemId> storageSystems, out StorageSystemOSType storageSystemOSType, out Dictionary<SDStorageResource, SDStorageObjectGraph> flashrayResourceObjectGraphs)
        {
            PelnetiaLogger.LogBeginFunction();
            Dictionary<SDStorageResource, SDStorageObjectGraph> actgraph = new Dictionary<SDStorageResource, SDStorageObjectGraph>();
            flashrayResourceObjectGraphs = new Dictionary<SDStorageResource, SDStorageObjectGraph>();
            storageSystemOSType = StorageSystemOSType.DataOntap;

            try
            {
                var hostFileSystems = HostServiceProviderFactory.HostDiscoveryManager.GetHostFileSystem( hostName );

                if (hostFileSystems == null || hostFileSystems.Count() <= 0)
                {
                    throw new PelnetiaException(SDResources.ENUM_DISKS_FAILED);
                }

                foreach (HostFileSystem fileSystem in hostFileSystems)
                {
                    // Filtering the disks based on the input storage system objects
                    SDStorageSystemId sdStorageSystemId = null;

                    // Virtual disks of type SDVirtualDisk skip the storage-system filter entirely;
                    // sdStorageSystemId stays null for them, so they fall into the ONTAP branch
                    // below.
                    if (!(fileSystem.VirtualDisk != null && fileSystem.VirtualDisk.ResourceType == ResourceType.SDVirtualDisk))
                    {
                        // A null or empty storageSystems list means no filtering, and every file
                        // system continues with a null sdStorageSystemId.
                        if (storageSystems != null && storageSystems.Count() > 0) // Inside filtering if condition
                        {
                            if (fileSystem.LunInfo == null)
                            {
                                PelnetiaLogger.LogTrace(String.Format("skip {0}.", fileSystem.Partition.DiskNumber), null, null);
                                continue;
                            }

                            if (String.IsNullOrEmpty(fileSystem.LunInfo.FilerName))
                            {
                                PelnetiaLogger.LogTrace("fileSystem.LunInfo.FilerName is empty", null, null);
                                continue;
                            }

                            PelnetiaLogger.LogTrace(String.Format("LunPath: {0} - " + "FilerName: {1}", fileSystem.LunInfo.LunPath, fileSystem.LunInfo.FilerName), null, null);

                            // The filer name is turned into a storage system id. A file system is
                            // dropped when that id is unknown or not in the requested list, for
                            // example a LUN on filer B when only filer A was passed.
                            sdStorageSystemId = StorageSystemManager.GetStorageSystemId(fileSystem.LunInfo.FilerName);

                            if ((sdStorageSystemId == null) || (!storageSystems.Contains(sdStorageSystemId)))
                            {
                                PelnetiaLogger.LogTrace(String.Format("{0} is not registered.", fileSystem.LunInfo.FilerName), null, null);
                                continue;
                            }
                        }
                    }

                    var resourceObjectGraph = HostDiscoveryHelper.GetStorageGraph(fileSystem, false);

                    if (resourceObjectGraph == null)
                    {
                        PelnetiaLogger.LogError("The storage graph retrieved is null", null, null);
                        continue;
                    }

                    // A registered storage system with no OS type is dropped without any log
                    // entry.
                    if (sdStorageSystemId != null
                        && (sdStorageSystemId.StorageSystemOSType == null))
                    {
                        continue;
                    }

                    // A null id (no filter, or a virtual disk) is treated as ONTAP.
                    if ( sdStorageSystemId == null || sdStorageSystemId.StorageSystemOSType == StorageSystemOSType.DataOntap)
                    {
                        // A second check: the graph's own storage system must also be in the
                        // requested list, unless the graph has no storage system resource or no
                        // filter was given. Repeated host resources are skipped silently.
                        if ((resourceObjectGraph.GetStorageSystemResource() == null ||
                                 storageSystems == null || storageSystems.Count() <= 0 || storageSystems.Contains(StorageSystemManager.GetStorageSystemId(resourceObjectGraph.GetStorageSystem()))) 
                                && !actgraph.ContainsKey(resourceObjectGraph.HostResource))
                        {
                            actgraph.Add(resourceObjectGraph.HostResource, resourceObjectGraph);
                        }
                    }
                    else if (sdStorageSystemId.StorageSystemOSType == StorageSystemOSType.Flashray)
                    {
                        storageSystemOSType = StorageSystemOSType.Flashray;

                        // As in the ONTAP branch, the key check keeps a repeated host resource
                        // from throwing; the first graph wins.
                        if (!flashrayResourceObjectGraphs.ContainsKey(resourceObjectGraph.HostResource))
                        {
                            flashrayResourceObjectGraphs.Add(resourceObjectGraph.HostResource, resourceObjectGraph);
                        }
                    }
                    else
                    {
                        // Any OS type other than DataOntap and Flashray is traced and its graph
                        // discarded.
                        PelnetiaLogger.LogTrace(String.Format("The OS type of {0} is not supported", fileSystem.LunInfo.FilerName), null, null);
                    }
                }

                #region 2.1RC UUID Logic
                // This inner try makes UUID lookup best effort: an exception here is only a
                // warning, and actgraph is returned with whatever Uuid values were already set.
                try
                {
                    {{
                        // Only ONTAP graphs in actgraph are searched; Flashray graphs never get a
                        // UUID here.
                        var sdLuns = from storageRes in actgraph.Values
                                     select storageRes.GetStorageSystemResource() into resource
                                     where resource is SDStorageSystemLUN
                                     select resource;
               
                        //  Get unique storage system filers

                        var storageSystemFilers = (from fileSystem in hostFileSystems
                                                   where fileSystem.LunInfo != null && fileSystem.LunInfo.FilerName != null
                                                   select fileSystem.LunInfo.FilerName).Distinct();

                        // Filer names come from all host file systems, including ones filtered out
                        // above. Filers with no matching LUN in actgraph are skipped before any
                        // remote call.
                        foreach (var sid in storageSystemFilers)
                        {
                            var storageSystemLuns = from sdLun in sdLuns select sdLun;
                            var sdStorageSystemLunsforFiler = from lun in storageSystemLuns where lun.StorageSystemId.Name.Equals(sid, StringComparison.OrdinalIgnoreCase) select lun;
                            if (sdStorageSystemLunsforFiler.Count() <= 0)
                            {
                                PelnetiaLogger.LogTrace(String.Format("UUID match : no resources matching storage system {0}", sid), null, null);
                                continue;
                            }
                            else
                            {
                                PelnetiaLogger.LogTrace(String.Format("UUID match : matching LUNs for storage system {0}", sid), null, null);
                            }

                            GetLunInfoRequest request = new GetLunInfoRequest();

                            request.StorageSystem = sid;

                            // One LUN-info call per filer that has at least one matching LUN.
                            GetLunInfoResponse response = StorageServiceProviderFactory.GetLunManagementManager( sid).GetLunInfo(request);
                            
                            foreach (SDStorageSystemLUN sdLun in sdStorageSystemLunsforFiler)
                            {
                                // A LUN without a path cannot be matched and keeps its current
                                // Uuid.
                                if (string.IsNullOrEmpty(sdLun.LunPath))
                                    continue;

                                // The path comparison is exact and case-sensitive. The first
                                // matching entry's uuid is written onto the LUN object returned by
                                // the graph.
                                var matchingLuns = from uuid in response.LunInfoList 
                                                   where uuid.LunPath.Equals(sdLun.LunPath) 
                                                   select uuid;
                                
                                if(matchingLuns.Count() <= 0)
                                {
                                    PelnetiaLogger.LogTrace(string.Format("UUID match : no lun found for lunPath {0}", sdLun.LunPath), null, null);
                                    continue;
                                }
                                sdLun.Uuid = matchingLuns.First().uuid;
                            }
                        }
                    }}
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogWarning(String.Format("Failed to get Lun info , continuing {0}", ex.Message), null, null);
                }
                #endregion 2.1RC UUID Logic
            }
            catch (PelnetiaException dnaException)
            {
                // This also catches the ENUM_DISKS_FAILED thrown above. Both catches log the error
                // and fall through to return the ONTAP map as filled so far.
                PelnetiaLogger.LogError(String.Format("Failed to get resource object graphs using SMAPI. Error code: {0}. Details: {1} ", dnaException.ErrorCode, dnaException.Message), null, null);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(String.Format("GetResourceObjectGraphs caught exception. Details: {0}", ex.Message), null, null);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return actgraph;
        }

        public override void ResolveVirtualDiskStorageLayout(Dictionary<SDStorageResource, SDStorageObjectGraph> graph)
        {
            // Delegates entirely to VirtualDiskDiscoveryManager, which receives the same graph
            // map.
            VirtualDiskDiscoveryManager.ResolveVirtualDiskStorageLayout(graph);
        }
    }
}
