using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using SMCoreContracts;
using SMCoreContracts.Virtualization;
using SnapDrive.HostUtilities.DiskDiscovery;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Discovery manager for storage objects that are virtual disks
    /// </summary>
    public class VirtualDiskDiscoveryManager
    {
        /// <summary>
        /// Resolve virtual disk info to determine storage layout 
        /// </summary>
        /// <param name="graph">Contains resource object graph pertinent to the virtual disk </param>
        public static void ResolveVirtualDiskStorageLayout(Dictionary<SDStorageResource, SDStorageObjectGraph>
            graph)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // An empty or null graph is logged and ignored; nothing is thrown to the caller.
                if (graph == null || graph.Count <= 0 || graph.Values == null || graph.Values.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Errror: The resource graph is null/empty");
                    return;
                }

                // find all the virtual disks discovered on this host so far
                IEnumerable<SDStorageResource> virtualDisks = from itrGraph in graph.Values
                                                              where itrGraph.Graph != null &&
                                                                    (itrGraph.Graph.First() != null) &&
                                                                    (itrGraph.Graph.First().VirtualResource != null)
                                                              select itrGraph.Graph.First().VirtualResource;

                //Resolve bios id for vmdks only
                if (virtualDisks == null || virtualDisks.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("No virtual disks found");
                    return;
                }

                //Read bios Id once.
                string biosId = WmiHelper.GetVMWareGuestBIOSUUID();

                //Assign the bios id to each virtual disk
                foreach (SDStorageResource vmdkdisk in virtualDisks)
                {
                    // Virtual resources of other types are skipped without logging.
                    SdVirtualDisk sdVirtualDisk = vmdkdisk as SdVirtualDisk;
                    if (sdVirtualDisk != null)
                    {
                        sdVirtualDisk.VmBiosId = biosId;
                    }
                }
            }
            catch (Exception ex)
            {
                //If the service does NOT have permission to access the server resource, the WMI query fails
                PelnetiaLogger.LogError("Failed to determine storage layout for virtual disks",ex);
                // Any failure, including WMI permission errors, leaves disks untagged or partly
                // tagged rather than failing discovery.
                return;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }   
        }
    }
}
