/*
 * Tears down the FlexClone volumes named in a snapshot disconnect request, optionally together
 * with their parent clones. InitializeSnapDisconnectInfo must run first: it walks the resource
 * graph, records every clone volume per storage system in CloneVolumeMappingInfo, creates the
 * response message the later steps write to and, under cascade delete, gathers parent volume names
 * per storage system. RemoveClones then runs dismount, offline and remove passes in that order,
 * each pass acting only on volumes whose flags the previous pass set. Failures inside the passes
 * are appended to the shared response message instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Class to handle snapshot disconnect flex clone strategy.
    /// </summary>
    public class SnapshotDisconnectFlexCloneStrategy :
                                SnapshotDisconnectCloneStrategy
    {
        /// <summary>
        /// default constructor of the class.
        /// </summary>
        public SnapshotDisconnectFlexCloneStrategy()
        {
            // Graph and Request are not assigned here, and the parent-volume dictionary is not
            // created.
            CloneVolumeMappingInfo = new StorageSystemVolumeMappingInfo();
            response = new SDSnapshotDisconnectResponse1();
        }
        /// <summary>
        /// Overloaded constructor of the class.
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="request"></param>
        public SnapshotDisconnectFlexCloneStrategy(StorageSystemResourceGraphInfo graph,
                                                   SDSnapshotDisconnectRequest1 request)
        {
            Graph = graph;
            Request = request;
            CloneVolumeMappingInfo = new StorageSystemVolumeMappingInfo();
            response = new SDSnapshotDisconnectResponse1();
            // The parent dictionary exists only under cascade delete. AddParentsToFlexClone and
            // CascadeDeleteParentClones are reached only when CascadeDelete is true, so they rely
            // on it being present.
            if (Request.CascadeDelete != null && Request.CascadeDelete.Value)
            {
                StorageSystemParentVolumes = new Dictionary<SDStorageSystemId, List<String>>();
            }
        }
        /// <summary>
        /// Initializes the snap disconnect info.
        /// </summary>
        public override void InitializeSnapDisconnectInfo()
        {
            try {
                PelnetiaLogger.LogBeginFunction();
                // The removal passes append text to response.Message.Message, so this message must
                // exist before RemoveClones runs. That is why this method has to come first.
                response.Message = new SDMessage();
                response.Message.SDError = 0;
                // A missing or empty graph only logs an error and returns. No volumes are mapped,
                // so RemoveClones later finds nothing to process.
                if (Graph == null || Graph.StorageSystemResourceGraph == null ||
                    Graph.StorageSystemResourceGraph.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Error: Invalid resource graph");
                    return;
                }
                foreach (KeyValuePair<String, ResourceGraphInfo> storageObj in
                                                                    Graph.StorageSystemResourceGraph)
                {
                    // A single VolumeMappingInfo gathers the clones of every resource under this
                    // storage-system key. It is stored only after all of them pass the check.
                    VolumeMappingInfo vmInfo = new VolumeMappingInfo();

                    foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> graphInfo in
                                                                                storageObj.Value.ResourceGraph)
                    {
                        // Graph entries that have no storage system resource, or that have no
                        // volumes, are skipped without error.
                        ISDStorageSystemResource storageResource = graphInfo.Value.GetStorageSystemResource();
                        if (storageResource == null)
                        {
                            continue;
                        }
                        IEnumerable<SDStorageVolume> lstVolume = graphInfo.Value.GetStorageVolumes();
                        if (lstVolume == null || lstVolume.Count() == 0)
                        {
                            continue;
                        }
                        // Distinct drops repeated volumes, using SDStorageVolume equality, so the
                        // same volume is not examined and added twice for one resource.
                        foreach (SDStorageVolume volume in lstVolume.Distinct())
                        {
                            // A volume is accepted only when IsFlexClone is set and true. A null
                            // or false flag falls through to the exception below.
                            if (volume.IsFlexClone != null)
                            {
                                if (volume.IsFlexClone.Value)
                                {
                                    // The RemoveVolumeInfo wrapper is what later carries the
                                    // VolumeDismounted and VolumeState flags set by the dismount
                                    // and offline passes.
                                    vmInfo.AddResource(new RemoveVolumeInfo(volume), graphInfo.Value.HostResource);
                                    if (Request.CascadeDelete == null || !Request.CascadeDelete.Value)
                                        continue;
                                    // Parent names are collected only under cascade delete. A null
                                    // parent list leaves nothing to add for this clone.
                                    List<string> parentList = volume.GetCloneVolumeParentList(this.Request);
                                    if(parentList == null)
                                        continue;
                                    AddParentsToFlexClone(storageResource.StorageSystemId, parentList);
                                    continue;
                                }                    
                            }
                            // Any non-clone volume aborts initialization with PelnetiaException.
                            // Maps for earlier storage-system keys remain stored, but the current
                            // key's map is never added because the add below is not reached.
                            String message = string.Format(SDResources.SNAPDISCON_NOT_FLEXCLON,
                                                               volume.ResourceName, 
                                                               graphInfo.Value.HostResource.ResourceName);
                            PelnetiaException ex = new PelnetiaException(message);
                            PelnetiaLogger.LogError(message);
                            throw ex;                           
                        }
                    }
                    CloneVolumeMappingInfo.StorageSystemVolumeMap.Add(storageObj.Key, vmInfo);
                }

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Removes clones.
        /// </summary>
        public override void RemoveClones()
        {
            // The order matters. A volume whose dismount fails is never flagged, so it is not
            // taken offline. A volume that is not offline is not removed.
            PelnetiaLogger.LogTrace("Unmount Flexclones Volumes");
            DismountFlexClonesVolumes();

            PelnetiaLogger.LogTrace("Make the Flexclones Volumes Offline");
            MakeFlexClonesVolumesOffline();

            PelnetiaLogger.LogTrace("Remove the Flexclones Volumes");
            RemoveFlexClonesVolumes();
            // Parents are handled only after the clones themselves have gone through removal.
            if (Request.CascadeDelete != null && Request.CascadeDelete.Value)
            {
                PelnetiaLogger.LogTrace("Cascade Delete set, Remove the Flexclones parents");
                CascadeDeleteParentClones();
            }
        }

        /// <summary>
        /// Dismounts the flex clones volumes.
        /// </summary>
        private void DismountFlexClonesVolumes()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var storageSystems = CloneVolumeMappingInfo.StorageSystemVolumeMap.Keys;
                // Storage systems are processed in parallel, and within each one the volumes are
                // also processed in parallel.
                Action<string> onPerVserver = delegate(string storageSystem)
                {
                    PelnetiaLogger.LogTrace(String.Format("Storage System:  {0}", storageSystem));
                    VolumeMappingInfo volumeMapInfo = null;
                    // The key comes from the same map's Keys, so a miss only logs and skips that
                    // storage system.
                    bool tryGet = CloneVolumeMappingInfo.StorageSystemVolumeMap.TryGetValue(storageSystem,
                                                                                out volumeMapInfo);
                    if (!tryGet || volumeMapInfo == null)
                    {
                        PelnetiaLogger.LogError("VolumeMappingInfo does not exist for vserver");
                        return;
                    }
                    Parallel.ForEach(volumeMapInfo.VolumeMap, delegate(KeyValuePair<RemoveVolumeInfo,
                                                                                   List<SDStorageResource>> volumeResource)
                    {
                        PelnetiaLogger.LogTrace(String.Format("Dismounting volume: {0}", volumeResource.Key.Volume));
                        DismountVolumeRequest dismountVolumeRequest = new DismountVolumeRequest();
                        dismountVolumeRequest.StorageSystem = storageSystem;
                        dismountVolumeRequest.Name = volumeResource.Key.Volume;
                        DismountVolumeResponse dismountResponse =
                                 StorageServiceProviderFactory.VolumeManagementServiceProvider.DismountVolume(dismountVolumeRequest);
                        // Either a null response or a non-zero SDError counts as failure. The
                        // error text is appended and VolumeDismounted stays unset, so the later
                        // passes leave this volume alone.
                        if (dismountResponse == null || dismountResponse.Result.SDError != 0)
                        {
                            PelnetiaLogger.LogError(String.Format(
                                       SDResources.SNAPDISCON_VOLDISMNT_FAILD, dismountVolumeRequest.Name));
                            response.Message.Message += String.Format(SDResources.SNAPDISCON_VOLDISMNT_FAILD,
                                                               dismountVolumeRequest.Name);
                            return;
                        }
                        response.Message.Message += dismountResponse.Result.Message;
                        // The offline pass reads this flag.
                        volumeResource.Key.VolumeDismounted = true;
                    }
                    );
                };
                Parallel.ForEach(storageSystems, onPerVserver);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Set Flexclones volumes OFFLINE
        /// </summary>
        private void MakeFlexClonesVolumesOffline()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var storageSystems = CloneVolumeMappingInfo.StorageSystemVolumeMap.Keys;
                Action<string> onPerVserver = delegate(string storageSystem)
                {
                    PelnetiaLogger.LogTrace(String.Format("Storage System:  {0}", storageSystem));
                    VolumeMappingInfo volumeMapInfo = null;
                    bool tryGet = CloneVolumeMappingInfo.StorageSystemVolumeMap.TryGetValue(storageSystem,
                                                                                out volumeMapInfo);
                    if (!tryGet || volumeMapInfo == null)
                    {
                        PelnetiaLogger.LogError("VolumeMappingInfo does not exist for vserver");
                        return;
                    }
                    Parallel.ForEach(volumeMapInfo.VolumeMap, delegate(KeyValuePair<RemoveVolumeInfo,
                                                                                   List<SDStorageResource>> volumeResource)
                    {
                        // VolumeDismounted is a nullable flag, and only an explicit true lets the
                        // volume be taken offline.
                        if (volumeResource.Key.VolumeDismounted != null && volumeResource.Key.VolumeDismounted.Value)
                        {
                            PelnetiaLogger.LogTrace(String.Format("Making volume offline: {0}", volumeResource.Key.Volume));
                            SetVolumeStateRequest request = new SetVolumeStateRequest();
                            request.StorageSystem = storageSystem;
                            request.Name = volumeResource.Key.Volume;
                            request.VolumeState = VolumeState.offline;

                            // This local named response hides the field, which is why the shared
                            // disconnect response is reached through this.response below.
                            SetVolumeStateResponse response =
                                     StorageServiceProviderFactory.VolumeManagementServiceProvider.SetVolumeState(request);
                            if (response == null || response.Result.SDError != 0)
                            {
                                PelnetiaLogger.LogError(String.Format(
                                           SDResources.SNAPDISCON_VOLOFF_FAILD, request.Name));
                                this.response.Message.Message += String.Format(SDResources.SNAPDISCON_VOLOFF_FAILD,
                                                                   request.Name);
                                return;
                            }
                            this.response.Message.Message += response.Result.Message;
                            // Recording the offline state here is what lets
                            // RemoveFlexClonesVolumes pick the volume up.
                            volumeResource.Key.VolumeState = VolumeState.offline;
                        }
                    });
                };
                Parallel.ForEach(storageSystems, onPerVserver);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Remove Flexclones volumes
        /// </summary>
        private void RemoveFlexClonesVolumes()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var storageSystems = CloneVolumeMappingInfo.StorageSystemVolumeMap.Keys;
                Action<string> onPerVserver = delegate(string storageSystem)
                {
                    PelnetiaLogger.LogTrace(String.Format("Storage System:  {0}", storageSystem));
                    VolumeMappingInfo volumeMapInfo = null;
                    bool tryGet = CloneVolumeMappingInfo.StorageSystemVolumeMap.TryGetValue(storageSystem,
                                                                                out volumeMapInfo);
                    if (!tryGet || volumeMapInfo == null)
                    {
                        PelnetiaLogger.LogError("VolumeMappingInfo does not exist for vserver");
                        return;
                    }
                    Parallel.ForEach(volumeMapInfo.VolumeMap, delegate(KeyValuePair<RemoveVolumeInfo,
                                                                                   List<SDStorageResource>> volumeResource)
                    {
                        // Only the presence of VolumeDismounted is tested here. In the preceding
                        // passes, the offline state is recorded only after a successful dismount.
                        if (volumeResource.Key.VolumeDismounted != null
                                && volumeResource.Key.VolumeState == VolumeState.offline)
                        {
                            PelnetiaLogger.LogTrace(String.Format("Removing volume: {0}", volumeResource.Key.Volume));
                            SDGetRemoveVolumeRequest request = new SDGetRemoveVolumeRequest();
                            request.StorageSystem = storageSystem;
                            request.Name = volumeResource.Key.Volume;

                            SDGetRemoveVolumeResponse response =
                                     StorageServiceProviderFactory.VolumeManagementServiceProvider.RemoveVolume(request);
                            if (response == null || response.Result.SDError != 0)
                            {
                                PelnetiaLogger.LogError(String.Format(
                                           SDResources.SNAPDISCON_VOLREM_FAILD, request.Name));
                                this.response.Message.Message += String.Format(SDResources.SNAPDISCON_VOLREM_FAILD,
                                                                   request.Name);
                                // Returning ends work for this volume only. The other volumes in
                                // the parallel loop continue.
                                return;
                            }
                            this.response.Message.Message += response.Result.Message;
                        }
                    }
                    );

                };
                Parallel.ForEach(storageSystems, onPerVserver);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Deletes the clone parents.
        /// </summary>
        private void CascadeDeleteParentClones()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Unlike the clone passes, storage systems are handled one after another.
                foreach (KeyValuePair<SDStorageSystemId, List<String>> keyValue in StorageSystemParentVolumes)
                {
                    GetVolumesRequest getVolumeRequest = new GetVolumesRequest();
                    getVolumeRequest.Volumes = keyValue.Value;
                    getVolumeRequest.StorageSystemId = keyValue.Key.Name;
                    // A single GetVolumes call per storage system asks for all the parent names
                    // collected for it. The list may contain a name more than once, because
                    // AddParentsToFlexClone appends without removing duplicates.
                    GetVolumesResponse getVolumeResponse = StorageServiceProviderFactory.VolumeManagementServiceProvider.GetVolumes(getVolumeRequest);
                    // A null response aborts the cascade delete with an exception. By contrast,
                    // individual null or failed results are simply skipped.
                    if (getVolumeResponse == null)
                    {
                        throw new PelnetiaException(
                            SnapDrive.Resources.SDResources.CIFSSHAR_FAILEDTOGE_365);
                    }
                    foreach (GetVolumeResult result in getVolumeResponse.GetVolumesResult)
                    {
                        if (result == null || result.SDError != 0)
                        {
                            continue;
                        }
                        // Parents that are not FlexClones, or whose flag is unknown, are never
                        // removed. Only clone parents are deleted.
                        if (result.Volume.IsFlexClone == null || (result.Volume.IsFlexClone != null && !result.Volume.IsFlexClone.Value))
                        {
                            continue;
                        }

                        // A parent is removed only if it is already offline. This method never
                        // takes a volume offline itself, so online parents are left in place.
                        if (result.Volume.VolumeState != null && result.Volume.VolumeState.Value == VolumeState.offline)
                        {
                            PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information,
                                                2, 172, new string[] { result.Volume.Name, keyValue.Key.Name });
                            PelnetiaLogger.LogTrace(String.Format("Cascade delete Removing clone: {0}", result.Volume.Name));
                            SDGetRemoveVolumeRequest request = new SDGetRemoveVolumeRequest();
                            request.StorageSystem = keyValue.Key.Name;
                            request.Name = result.Volume.Name;

                            SDGetRemoveVolumeResponse response =
                                     StorageServiceProviderFactory.VolumeManagementServiceProvider.RemoveVolume(request);
                            if (response == null || response.Result.SDError != 0)
                            {
                                PelnetiaLogger.LogError(String.Format(
                                           SDResources.SNAPDISCON_VOLREM_FAILD, request.Name));
                                this.response.Message.Message += String.Format(SDResources.SNAPDISCON_VOLREM_FAILD,
                                                                   request.Name);
                                // Using continue rather than return means one failed removal does
                                // not stop the remaining parents from being processed.
                                continue;
                            }
                            this.response.Message.Message += string.Format(SDResources.REMOVESDPARENTCLONE, result.Volume.Name);
                        }
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// add parents of flex clone
        /// </summary>
        /// <param name="storageSystem"></param>
        /// <param name="parents"></param>
        private void AddParentsToFlexClone(SDStorageSystemId storageSystem, List<string> parents)
        {
            // Merges parent names per storage system. When the system is new, the caller's list
            // object itself is stored, and later calls append into it. For example, clone parents
            // [p1] for system A store that list, and a second clone with [p2] makes it [p1, p2].
            List<String> volumeParents = null;
            if (StorageSystemParentVolumes.TryGetValue(storageSystem, out volumeParents))
            {
                // A key present with a null value gets a fresh list, so AddRange has a target.
                if (volumeParents == null)
                {
                    volumeParents = new List<string>();
                    StorageSystemParentVolumes[storageSystem] = volumeParents;
                }
                volumeParents.AddRange(parents);
                return ;
            }
            StorageSystemParentVolumes.Add(storageSystem, parents);
        }
    }
}
