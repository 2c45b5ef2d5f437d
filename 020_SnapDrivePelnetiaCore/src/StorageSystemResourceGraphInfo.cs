/*
 * Indexes storage object graphs by storage system and answers volume lookups over that index.
 * Callers fill it with AddGraph, which files each resource graph under the lowercased storage
 * system name. They then read it through GetStorageVolumes for all volumes, GetStorageVolume for
 * the volume behind one host resource, or IsValid and GetStorageSystemVolume for the first entry.
 * The static GetStorageLayoutForAccessPoints gets an index from SnapshotDiscoveryHelper and writes
 * storage system and volume names back into snapshot locators. All state is the one public,
 * settable dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public class StorageSystemResourceGraphInfo
    {
        public StorageSystemResourceGraphInfo()
        {
            StorageSystemResourceGraph = new Dictionary<string, ResourceGraphInfo>();
        }

        /// <summary>
        /// AddGraph looks up and adds only lowercased keys, so a mixed-case key set here directly
        /// is not found by AddGraph, which then adds a second, lowercased entry.
        /// </summary>
        public Dictionary<string, ResourceGraphInfo> StorageSystemResourceGraph { get; set; }

        /// <summary>
        /// Creates the per-system entry on first use, so "FilerA" and "filera" share one entry. A
        /// null storageSystem throws from ToLower.
        /// </summary>
        public void AddGraph(string storageSystem, SDStorageResource resource,
                             SDStorageObjectGraph resourceGraph)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                ResourceGraphInfo resourceGraphInfo = null;

                bool result = StorageSystemResourceGraph.TryGetValue(storageSystem.ToLower(), out resourceGraphInfo);
                if (!result || resourceGraphInfo == null)
                {
                    resourceGraphInfo = new ResourceGraphInfo();
                    StorageSystemResourceGraph.Add(storageSystem.ToLower(), resourceGraphInfo);
                }

                resourceGraphInfo.AddResourceGraph(resource, resourceGraph);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Wraps every storage system's volume list in SDStorageVolume objects tagged with the
        /// storage system key. A null or empty index is logged as an error and yields an empty
        /// list. An exception is logged and returns the volumes gathered so far instead of being
        /// rethrown.
        /// </summary>
        public List<SDStorageVolume> GetStorageVolumes()
        {
            List<SDStorageVolume> sdStorageVolumeList = new List<SDStorageVolume>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if(StorageSystemResourceGraph == null || StorageSystemResourceGraph.Count() <= 0)
                {
                    PelnetiaLogger.LogError("StorageSystemResourceGraph is null/empty");
                    return sdStorageVolumeList;
                }

                foreach (KeyValuePair<string, ResourceGraphInfo> pair in StorageSystemResourceGraph)
                {
                    string storageSystem = pair.Key;
                    if (pair.Value != null && pair.Value.ResourceGraph != null)
                    {
                        var volList = pair.Value.GetStorageVolumeList();
                        if (volList != null && volList.Count() > 0)
                        {
                            foreach(var vol in volList){
                                // Each entry from GetStorageVolumeList is passed with the storage
                                // system key; String.Empty and "unknown" fill the last two
                                // constructor arguments.
                                var sdVol = new SDStorageVolume(vol, storageSystem, String.Empty, "unknown");
                                sdStorageVolumeList.Add(sdVol); 
                            }
                        }
                       
                    }
                }

                return sdStorageVolumeList;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("An error occured in StorageSystemResourceGraphInfo::GetStorageVolumes",ex);
                return sdStorageVolumeList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Builds one index for all access points at once, then writes the matched volume's Vserver
        /// and Name into each locator in place. Throws PelnetiaException, naming the first
        /// locator's resource, when discovery returns no index or an empty one.
        /// </summary>
        public static void GetStorageLayoutForAccessPoints(SnapshotLocator[] snapLocators)
        {
            PelnetiaLogger.LogBeginFunction();

            try
            {
                var accessPoints = (from snap in snapLocators
                                    select snap.AccessPoint).ToArray();

                StorageSystemResourceGraphInfo info =
                    SnapshotDiscoveryHelper.GetStorageSystemIndexedGraph(accessPoints, false);
                
                if (info == null || info.StorageSystemResourceGraph == null ||
                    info.StorageSystemResourceGraph.Count <= 0)
                {
                    var ex =
                        new PelnetiaException(string.Format(SDResources.SNAPSHOT_STORAGELAY_447,
                                                       snapLocators[0].AccessPoint.ResourceName));

                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                // A locator whose access point matches no host resource keeps its earlier storage
                // system and volume names.
                foreach (SnapshotLocator snapLocator in snapLocators)
                {
                    var volume = info.GetStorageVolume(snapLocator.AccessPoint);
                    if (volume != null)
                    {
                        snapLocator.StorageSystemName = volume.Vserver;
                        snapLocator.StorageVolumeName = volume.Name;
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns the first volume of the first storage system, in enumeration order, that holds a
        /// matching host resource, or null when none does. Names compare case-insensitively after
        /// trailing backslashes are trimmed, and types must be equal, so "D:\" matches "d:" of the
        /// same type.
        /// </summary>
        public SDStorageVolume GetStorageVolume(SDStorageResource resource)
        {
            foreach (KeyValuePair<string, ResourceGraphInfo> pair in StorageSystemResourceGraph)
            {
                var list = pair.Value.GetHostReesources();
                var resourceList = from storageResource in list
                                   let modifiedResourceName = storageResource.ResourceName.TrimEnd('\\')
                                   where
                                       String.Compare(modifiedResourceName, resource.ResourceName.TrimEnd('\\'), true)
                                       == 0
                                       && storageResource.ResourceType == resource.ResourceType
                                   select storageResource;

                // A matched system with no volumes throws PelnetiaException rather than returning
                // null.
                if (resourceList.Count() > 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("found resource match for Storagesystem: {0}", pair.Key));
                    IEnumerable<SDStorageVolume> volumeList = pair.Value.GetStorageVolumes();
                    if (volumeList == null || volumeList.Count() <= 0)
                    {
                        //Should not come here.
                        var ex =
                            new PelnetiaException(string.Format(SDResources.SNAPSHOT_NOSTORAGEV_448, resource.ResourceName));
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    SDStorageVolume volume = volumeList.First();
                    return volume;
                }
            }

            //No volume found, return null
            return null;
        }

        /// <summary>
        /// Validates by throwing, not by return value. A null or empty index, or a first entry with
        /// an empty key or null value, raises PelnetiaException; later entries are not checked.
        /// </summary>
        public void IsValid()
        {
            if (StorageSystemResourceGraph == null || StorageSystemResourceGraph.Count() <= 0 ||
                string.IsNullOrEmpty(StorageSystemResourceGraph.First().Key)
                || StorageSystemResourceGraph.First().Value == null)
            {
                PelnetiaLogger.LogError(SDResources.REPLICAT_STORAGELAY_421);
                throw new PelnetiaException(SDResources.REPLICAT_STORAGELAY_421);
            }
        }

        /// <summary>
        /// Follows the first storage system entry and its first resource graph to the storage
        /// system resource's volume. On an empty index or empty ResourceGraph, ElementAt throws
        /// ArgumentOutOfRangeException; calling IsValid first turns the empty-index case into
        /// PelnetiaException.
        /// </summary>
        public SDStorageVolume GetStorageSystemVolume()
        {
            string storageSystem = StorageSystemResourceGraph.Keys.ElementAt(0);

            PelnetiaLogger.LogTrace(string.Format("Storage System: {0}", storageSystem));

            KeyValuePair<string, ResourceGraphInfo> result = StorageSystemResourceGraph.ElementAt(0);
            if (result.Value == null || result.Value.ResourceGraph == null)
            {
                PelnetiaLogger.LogError(SDResources.STORAGE_SYSTEM_RESOURCE_GRAPH_INVALID);
                throw new PelnetiaException(SDResources.STORAGE_SYSTEM_RESOURCE_GRAPH_INVALID);
            }

            KeyValuePair<SDStorageResource, SDStorageObjectGraph> resourceGraph =
                result.Value.ResourceGraph.ElementAt(0);
            if (resourceGraph.Value == null)
            {
                //Should not come here.
                PelnetiaLogger.LogError(SDResources.RESOURCE_GRAPH_INVALID);
                throw new PelnetiaException(SDResources.RESOURCE_GRAPH_INVALID);
            }

            // The Volume found here is returned as is, without a null check of its own.
            ISDStorageSystemResource privResource = resourceGraph.Value.GetStorageSystemResource();
            if (privResource == null)
            {
                PelnetiaLogger.LogError(SDResources.STORAGE_RESOURCE_INVALID);
                throw new PelnetiaException(SDResources.STORAGE_RESOURCE_INVALID);
            }

            return privResource.Volume;
        }
    }
}
