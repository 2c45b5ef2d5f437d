/*
 * Builds a map from host resources to storage object graphs out of the disks that DiskService
 * enumerates on this host. GetResourceObjectGraphsForHostResources keeps only disks whose string
 * form matches the volume path of a requested resource name. The static GetResourceObjectGraphs
 * takes every enumerated disk. Both turn each disk into a graph through
 * HostDiscoveryHelper.GetStorageGraph, key it by the graph's HostResource and keep the first graph
 * when a key repeats. Both log and swallow exceptions and return whatever was collected before the
 * failure. ResolveVirtualDiskStorageLayout passes a finished map on to
 * VirtualDiskDiscoveryManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.HostUtilities.DiskDiscovery;
using SnapDrive.Pelnetia.Common.Logging;
using System.Management;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Discovery
{
    public class VdsToStorageResolver : StorageResolver
    {
        /// <summary>
        /// Gets the resource object graphs for host resources.
        /// </summary>
        /// <param name="hostResources">The host resources.</param>
        /// <returns>a. Returns <see cref="System.Collections.Generic.Dictionary{SMCoreContracts.SDStorageResource, SMCoreContracts.SDStorageObjectGraph}"/></returns>
        public override Dictionary<SDStorageResource, SDStorageObjectGraph> GetResourceObjectGraphsForHostResources(IEnumerable<SDStorageResource> hostResources)
        {
            PelnetiaLogger.LogBeginFunction();
            Dictionary<SDStorageResource, SDStorageObjectGraph> result = new Dictionary<SDStorageResource, SDStorageObjectGraph>();

            try
            {
                // Enumerable's Select checks its source at once, so a null hostResources throws
                // here. The generic catch logs it, and the caller gets the empty dictionary.
                IEnumerable<string> resourceNames = from resource in hostResources select resource.ResourceName;

                DiskService diskDiscoveryModule = new DiskService();
                IEnumerable<DiskResource> diskEnum = diskDiscoveryModule.GetAllDiskInfo();

                // A null enumeration is treated as a failure. The PelnetiaException thrown here is
                // caught below, so the caller sees an empty dictionary, not an exception.
                if (diskEnum == null)
                {
                    PelnetiaLogger.LogError("Failed to enumerate disks");
                    throw new PelnetiaException(SDResources.ENUM_DISKS_FAILED);
                }
                PelnetiaLogger.LogTrace(string.Format("diskEnum.Count is {0}", diskEnum.Count()));

                //Return blank dictionary when VD is non existent
                //Host service requirement; when VD does not exists.
                if (diskEnum.Count() == 0)
                {
                    return result;
                }

                List<DiskResource> disks = new List<DiskResource>();
                foreach(string myResource in resourceNames)
                {
                    // Maps the resource name to a volume path, which is then compared with each
                    // disk's ToString() value.
                    string mountPoint = PathUtils.GetVolumePathName(myResource);

                    var volInResource = (from disk in diskEnum
                                        select disk).Where(disk => PathUtils.IsEqualBackSlashSensitive(disk.ToString(), mountPoint));
                    // Only the first matching disk is kept. If two resource names resolve to the
                    // same volume, that disk is added twice and its second graph is dropped by the
                    // ContainsKey check below.
                    if(volInResource!=null && volInResource.Count()>0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("{0} is added to disk list.", volInResource.First()));
                        disks.Add(volInResource.First());
                    }
                    else
                    {
                        // An unmatched resource is skipped with only a trace entry, so the result
                        // can hold fewer entries than hostResources.
                        PelnetiaLogger.LogTrace(string.Format("Could not find {0} in DiskResource list.", mountPoint));
                    }
                }
                PelnetiaLogger.LogTrace(string.Format("disks.Count is {0}", disks.Count()));

                foreach (DiskResource disk in disks)
                {
                    // A null graph means the disk produced nothing usable, and it is skipped.
                    SDStorageObjectGraph objectGraph = HostDiscoveryHelper.GetStorageGraph(disk);
                    if (objectGraph != null)
                    {
                        // The key is the graph's own HostResource, not the requested resource
                        // name. The dictionary uses the default comparer, so duplicate detection
                        // rests on SDStorageResource equality.
                        if (!result.ContainsKey(objectGraph.HostResource))
                        {
                            result.Add(objectGraph.HostResource, objectGraph);
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(string.Format("HostResource{0} already exists in graph", objectGraph.HostResource.ResourceName));
                        }


                    }

                }

            }
            catch (PelnetiaException e)
            {
                // Errors are logged, not rethrown. The dictionary still holds every graph added
                // before the failure.
                PelnetiaLogger.LogError(string.Format("GetResourceObjectGraphsForHostResources caught exception. Error code: {0}. Details: {1} ", e.ErrorCode, e.Message));
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(string.Format("GetResourceObjectGraphsForHostResources caught exception. Details: {0}", e.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

      
            return result;
        }

        /// <summary>
        /// Static variant that graphs every disk on the host, with no filtering by resource. Both
        /// out parameters are set before the try, so they are assigned on every path:
        /// storageSystemOSType is always DataOntap and flashrayResourceObjectGraphs is returned
        /// empty.
        /// </summary>
        public static Dictionary<SDStorageResource, SDStorageObjectGraph> GetResourceObjectGraphs(string hostName, IEnumerable<SDStorageSystemId> storageSystems, out StorageSystemOSType storageSystemOSType, out Dictionary<SDStorageResource, SDStorageObjectGraph> flashrayResourceObjectGraphs)
        {
            PelnetiaLogger.LogBeginFunction();
            Dictionary<SDStorageResource, SDStorageObjectGraph> result = new Dictionary<SDStorageResource, SDStorageObjectGraph>();
            flashrayResourceObjectGraphs = new Dictionary<SDStorageResource, SDStorageObjectGraph>();

            storageSystemOSType = StorageSystemOSType.DataOntap;

            try
            {
                DiskService diskDiscoveryModule = new DiskService();
                IEnumerable<DiskResource> diskEnum = diskDiscoveryModule.GetAllDiskInfo();

                if (diskEnum == null)
                {
                    // Unlike the instance method, this path logs nothing before it throws; the
                    // catch below logs the error code and message.
                    throw new PelnetiaException(SDResources.ENUM_DISKS_FAILED);
                }

                //Return blank dictionary when VD is non existent
                //Host service requirement; when VD does not exists.
                if (diskEnum.Count() == 0)
                {
                    return result;
                }

                // Every enumerated disk is graphed. When two graphs share a HostResource key, the
                // first one is kept.
                foreach (DiskResource disk in diskEnum)
                {
	                SDStorageObjectGraph objectGraph = HostDiscoveryHelper.GetStorageGraph(disk);
                    if (objectGraph != null)
                    {
                        if (!result.ContainsKey(objectGraph.HostResource))
                        {
                            result.Add(objectGraph.HostResource, objectGraph);
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(string.Format("HostResource{0} already exists in graph", objectGraph.HostResource.ResourceName));
                        }
                    }
                }
            }
            catch (PelnetiaException e)
            {
                PelnetiaLogger.LogError(string.Format("GetResourceObjectGraphs caught exception. Error code: {0}. Details: {1} ", e.ErrorCode, e.Message));
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(string.Format("GetResourceObjectGraphs caught exception. Details: {0}", e.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        /// <summary>
        /// Resolve vds virtual disk info to determine storage layout
        /// </summary>
        /// <param name="graph">Contains resource object graph pertinent to the virtual disk </param>
        public override void ResolveVirtualDiskStorageLayout(Dictionary<SDStorageResource, SDStorageObjectGraph> graph)
        {
            // VirtualDiskDiscoveryManager changes graph in place. It stamps the guest BIOS UUID
            // onto every SdVirtualDisk found as the VirtualResource of a graph's first entry.
            VirtualDiskDiscoveryManager.ResolveVirtualDiskStorageLayout(graph);
        }
    }
}
