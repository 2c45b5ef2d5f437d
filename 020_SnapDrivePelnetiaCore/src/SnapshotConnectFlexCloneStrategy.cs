/*
 * Creates FlexClone volumes from a snapshot for a connect request, builds the LUN or NFS resources
 * on those clones, and removes clones left by resources that failed. All three phases share
 * CloneMappingInfo.StorageSystemCloneMap, which is keyed by storage system. Each entry holds a
 * VolumeMappingInfo, with a volume map and per-volume clone results, and a CloneMap of
 * per-resource clone info. CreateClone stores one response per volume in VolumeCloneResults.
 * CreateResources reads those results through IsFlexCloneSuccessFul and stores a Result and
 * NewResource for each resource. RemoveFailedCloneVolumes then uses both to delete clone volumes
 * and mount folders belonging to failed resources, so each phase depends on what the previous one
 * wrote.
 */
using SMCoreContracts;
using System;
using System.Linq;
using System.Threading.Tasks;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;
using System.IO;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.HostUtilities;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Pelnetia.Core;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// This class handles the FlexClone creation and the resource creation
    /// </summary>
    public class SnapshotConnectFlexCloneStrategy : SnapshotConnectCloneStrategy
    {
        /// <summary>
        /// The map starts empty, and CreateClone and CreateResources only iterate entries placed in
        /// it, so with no entries they create nothing.
        /// </summary>
        public SnapshotConnectFlexCloneStrategy()
        {
            CloneMappingInfo = new StorageSystemCloneMappingInfo();
        }

        /// <summary>
        /// Request supplies the clone options and is set on every worker thread. Graph is read in
        /// this class by RemoveFailedCloneVolumes, which returns early when it is missing or empty.
        /// </summary>
        public SnapshotConnectFlexCloneStrategy(StorageSystemResourceGraphInfo graph, SDSnapshotConnectRequest1 request)
        {
            Graph = graph;
            Request = request;
            CloneMappingInfo = new StorageSystemCloneMappingInfo();
        }

        /// <summary>
        /// 1> Get the list of volumes from the graph based on storage System supported
        /// 2> For each volume, create flexclone
        /// 3> collect the results before return
        /// </summary>
        public override void CreateClone()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                string snapshotToClone = Request.SnapshotConnectParams.SnapshotToConnect[0].SnapshotName;
                bool useSnaprestoreLicense = false;
                // IgnoreCloneLicense takes effect only when IgnoreCloneLicenseSpecified is also
                // set, so a true value without that flag still sends false in every clone request.
                if (Request.SnapshotConnectParams.IgnoreCloneLicenseSpecified && Request.SnapshotConnectParams.IgnoreCloneLicense)
                {
                    useSnaprestoreLicense = true;
                    PelnetiaLogger.LogTrace("UseSnaprestoreLicense = true");
                }
                else
                {
                    PelnetiaLogger.LogTrace("UseSnaprestoreLicense = false");
                }

                // The setting is read once before the loops, so every clone request in this call
                // uses the same value.
                bool inheritSpaceReservation = ConfigManager.GetInheritSpaceGuarantee();

                // Storage systems are cloned concurrently, and so are the volumes within each one.
                // A missing or null map entry is logged and only that branch returns, leaving the
                // others running.
                Parallel.ForEach(CloneMappingInfo.StorageSystemCloneMap.Keys, storageSystem =>
                    {
                        CloneMappingInfo cloneInfoPerVserver = null;
                        var isSuccess = CloneMappingInfo.StorageSystemCloneMap.TryGetValue(storageSystem, out cloneInfoPerVserver);
                        if (!isSuccess || cloneInfoPerVserver == null)
                        {
                            PelnetiaLogger.LogError("CreateFlexCloneVolumes-CloneMappingInfo does not exist");
                            return;
                        }

                        Parallel.ForEach(cloneInfoPerVserver.VolumeMappingInfo.VolumeMap.Keys, volume =>
                        {
                            // Thread-local state does not flow into Parallel.ForEach worker
                            // threads, so the request is set again on whichever thread handles
                            // each volume, for any code called from here that reads it.
                            ThreadLocalStorage.SetSmRequestBase(Request);

                            CloneVolumeInfo cloneVolumeInfo = null;
                            var isVolumeFound = cloneInfoPerVserver.VolumeMappingInfo.VolumeMap.TryGetValue(volume, out cloneVolumeInfo);
                            if (!isVolumeFound || cloneVolumeInfo == null)
                            {
                                PelnetiaLogger.LogError("CreateFlexCloneVolumes-VolMappingInfo does not exist");
                                return;
                            }

                            PelnetiaLogger.LogTrace("Creating flex clone");

                            // All clone arguments come from the prepared CloneVolumeInfo: the
                            // clone name, parent volume, snapshot, target vserver and junction
                            // path, plus the license choice made above.
                            var createVolumeCloneRequest = new CreateVolumeCloneRequest
                                                                   (
                                                                     cloneVolumeInfo.CloneVolume,
                                                                     cloneVolumeInfo.Volume,
                                                                     cloneVolumeInfo.Snapshot,
                                                                     cloneVolumeInfo.CloneVserver,
                                                                     cloneVolumeInfo.CloneVolumeJunctionPath,
                                                                     useSnaprestoreLicense
                                                                   );
                            // Space reserve is sent as "none" unless the config asks to inherit
                            // the space guarantee, in which case it is sent as an empty string.
                            createVolumeCloneRequest.SpaceReserve = "none";

                            if (inheritSpaceReservation)
                            {
                                PelnetiaLogger.LogTrace("inheritSpaceGuarantee=true from config file");

                                createVolumeCloneRequest.SpaceReserve = string.Empty;
                            }

                            PelnetiaLogger.LogTrace(createVolumeCloneRequest.ToString());

                            var volCloneResponse = StorageServiceProviderFactory.VolumeManagementServiceProvider.CreateVolumeClone(createVolumeCloneRequest);
                            // A null response, a missing result or a non-success code is only
                            // logged here; nothing throws and the other volumes carry on.
                            if (volCloneResponse == null || volCloneResponse.Result == null || volCloneResponse.Result.SDError != (int)SDResultCode.SD_SUCCESS)
                            {
                                PelnetiaLogger.LogError(string.Format("Failed to provision flex clone: {0}", createVolumeCloneRequest));

                                if (volCloneResponse != null && volCloneResponse.Result != null && !string.IsNullOrEmpty(volCloneResponse.Result.Message))
                                {
                                    PelnetiaLogger.LogError(volCloneResponse.Result.Message);
                                }
                            }

                            // The response is stored even when null or failed, so the later
                            // IsFlexCloneSuccessFul checks in CreateResources and
                            // RemoveFailedCloneVolumes see this volume's outcome.
                            cloneInfoPerVserver.VolumeMappingInfo.VolumeCloneResults[volume] = volCloneResponse;
                        });
                    });

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This function will create the fileSpecs (LUN or NFS file) based on the clone volume info passed by the Flexclone or SIS 
        /// strategy.
        /// </summary>
        public override void CreateResources()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Runs over the same two-level structure as CreateClone, but once per resource in
                // CloneMap rather than per volume, so several resources on one cloned volume are
                // handled in parallel.
                Parallel.ForEach(CloneMappingInfo.StorageSystemCloneMap.Keys, storageSystem =>
                {
                    PelnetiaLogger.LogTrace(string.Format("Storage System:  {0}", storageSystem));
                    CloneMappingInfo cloneInfoPerStorageSystem = null;
                    var isSuccess = CloneMappingInfo.StorageSystemCloneMap.TryGetValue(storageSystem, out cloneInfoPerStorageSystem);
                    if (!isSuccess || cloneInfoPerStorageSystem == null)
                    {
                        PelnetiaLogger.LogError("CloneMappingInfo does not exist for vserver");
                        return;
                    }
                    Parallel.ForEach(cloneInfoPerStorageSystem.CloneMap.Keys, resource =>
                    {
                        ThreadLocalStorage.SetSmRequestBase(Request);

                        SDStorageResource newStorageResource = null;
                        ResourceCloneInfo resourceCloneInfo = null;
                        PelnetiaLogger.LogTrace(string.Format("Resource:  {0}", resource));
                        var isCloneInfoFound = cloneInfoPerStorageSystem.CloneMap.TryGetValue(resource, out resourceCloneInfo);

                        if (!isCloneInfoFound || resourceCloneInfo == null)
                        {
                            PelnetiaLogger.LogError("CloneInfo does not exist for resource");
                            return;
                        }

                        string volumeName = resourceCloneInfo.StorageResource.Volume.Name;
                        PelnetiaLogger.LogTrace(string.Format("Volume: {0}", volumeName));
                        CreateVolumeCloneResponse volCloneResponse = null;

                        // Looks up the clone outcome of the resource's parent volume, so every
                        // resource on a volume whose clone failed gets the same error below.
                        var isCloneSuccessful = cloneInfoPerStorageSystem.VolumeMappingInfo.IsFlexCloneSuccessFul(volumeName, out volCloneResponse);
                        if (!isCloneSuccessful)
                        {
                            PelnetiaLogger.LogError(string.Format("Flexclone not successful: {0}", volumeName));

                            //Mark the resourceCloneInfo as error as flexclone creation is not successful.
                            resourceCloneInfo.Result = new SDMessage();
                            // The error code marks the resource as failed for
                            // RemoveFailedCloneVolumes. The message names the volume and is
                            // followed by the storage error text when the clone response carried
                            // one.
                            resourceCloneInfo.Result.SDError = (int)SDResultCode.SD_SNAPCONNECT_ERR_VOLCLONE;
                            resourceCloneInfo.Result.Message = string.Format(SDResources.VOLCLONE_VOL_FAILED, volumeName);
                            if (volCloneResponse != null && volCloneResponse.Result != null &&
                                !string.IsNullOrEmpty(volCloneResponse.Result.Message))
                            {
                                resourceCloneInfo.Result.Message += Environment.NewLine + volCloneResponse.Result.Message;
                            }
                            PelnetiaLogger.LogError(resourceCloneInfo.Result.Message);
                            return;
                        }

                        PelnetiaLogger.LogTrace("Invoking strategy::createresource ");

                        // SnapConnectStrategyManager picks the concrete LUN or NFS strategy from
                        // the request on each call, and the message it returns becomes the
                        // resource's Result whatever the outcome.
                        var response = SnapConnectStrategyManager.GetSnapConnectStrategy(Request).CreateResource(storageSystem, resource, resourceCloneInfo, Request, out newStorageResource);
                        resourceCloneInfo.Result = response;
                        // NewResource is assigned only for a successful result with a non-null
                        // resource; otherwise it is left unchanged.
                        if (resourceCloneInfo.Result != null && resourceCloneInfo.Result.SDError == (int)SDResultCode.SD_SUCCESS && newStorageResource != null)
                        {
                            resourceCloneInfo.NewResource = newStorageResource;
                        }
                        PelnetiaLogger.LogTrace("Invoking strategy::createresource - complete");
                    });
                }); // parallel.foreach.
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// In some cases (eg, mount point already exists), the flexclone operation may be successful 
        /// but the mount may failed. In this case, all the successful cloned flexclone volumes should be removed.
        /// </summary>
        public override void RemoveFailedCloneVolumes()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Returns before any cleanup when the graph is missing or empty, even if the clone
                // map holds entries.
                if (Graph == null || Graph.StorageSystemResourceGraph == null || Graph.StorageSystemResourceGraph.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Error: Invalid resource graph");
                    return;
                }

                foreach (var cloneMappingInfo in CloneMappingInfo.StorageSystemCloneMap)
                {
                    PelnetiaLogger.LogTrace(string.Format("Storage system: {0}", cloneMappingInfo.Key));

                    var volumeMappingInfo = cloneMappingInfo.Value.VolumeMappingInfo;
                    // The filter is lazy, so it is re-evaluated on each Any call below; it stays
                    // consistent because no Result changes inside this loop.
                    var succesfulResources = cloneMappingInfo.Value.CloneMap.Values.Where(resourceCloneInfo => resourceCloneInfo.Result != null && resourceCloneInfo.Result.SDError == (int)SDResultCode.SD_SUCCESS);

                    foreach (var resourceCloneInfo in cloneMappingInfo.Value.CloneMap)
                    {
                        // Resources that succeeded keep both their clone and their mount point.
                        if (resourceCloneInfo.Value.Result != null && resourceCloneInfo.Value.Result.SDError == (int)SDResultCode.SD_SUCCESS)
                        {
                            continue;
                        }

                        var volume = resourceCloneInfo.Value.StorageResource.Volume.Name;
                        var svmId = resourceCloneInfo.Value.StorageResource.StorageSystemId;
                        CreateVolumeCloneResponse response = null;

                        // If the parent volume's clone was never created, there is no clone volume
                        // to remove, so the resource is skipped.
                        if (!volumeMappingInfo.IsFlexCloneSuccessFul(volume, out response) || response == null)
                        {
                            continue;
                        }

                        // If CloneMap contains a successful FlexClone on the same volume (for a different mount point) then don't remove FlexClone.
                        if (succesfulResources.Any(resourceCloneInfo1 => resourceCloneInfo1.StorageResource.Volume.Name.Equals(volume) && resourceCloneInfo1.StorageResource.StorageSystemId.Equals(svmId)))
                        {
                            PelnetiaLogger.LogTrace(string.Format("Not to remove flexclone of {0}", volume));
                            //now remove the just created mount point folder.
                            if (resourceCloneInfo.Value.NewResource != null && !string.IsNullOrEmpty(resourceCloneInfo.Value.NewResource.ResourceName) &&
                                resourceCloneInfo.Value.NewResource.ResourceName.Length > 3 && Directory.Exists(resourceCloneInfo.Value.NewResource.ResourceName))
                            {
                                try
                                {
                                    Directory.Delete(resourceCloneInfo.Value.NewResource.ResourceName);
                                }
                                catch (Exception e)
                                {
                                    var errorMessage = string.Format(SDResources.DELETE_MOUNTPT_FAILED, resourceCloneInfo.Value.NewResource.ResourceName);
                                    PelnetiaLogger.LogError(errorMessage, e);
                                }
                            }

                            continue;
                        }

                        // Without a VolumeMap entry the clone volume name is not available, so
                        // nothing is removed for this resource.
                        CloneVolumeInfo cloneVolumeInfo = null;

                        if (!volumeMappingInfo.VolumeMap.TryGetValue(volume, out cloneVolumeInfo) || cloneVolumeInfo == null)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Volume map info on {0} is not found.", volume));
                            continue;
                        }

                        // When two failed resources share a volume, removal is attempted once for
                        // each of them. RemoveFlexCloneVolume only logs the outcome of each step
                        // and does not throw.
                        RemoveFlexCloneVolume(cloneMappingInfo.Key, cloneVolumeInfo.CloneVolume);

                        if (resourceCloneInfo.Value.NewResource != null && !string.IsNullOrEmpty(resourceCloneInfo.Value.NewResource.ResourceName))
                        {
                            // This uses the same three-character floor as above, checked with
                            // PathUtils.IsDirectory. This delete has no inner catch, so an error
                            // here ends the whole cleanup and is logged by the outer catch.
                            if (resourceCloneInfo.Value.NewResource.ResourceName.Length <= 3 || !PathUtils.IsDirectory(resourceCloneInfo.Value.NewResource.ResourceName))
                            {
                                continue;
                            }

                            Directory.Delete(resourceCloneInfo.Value.NewResource.ResourceName);
                            PelnetiaLogger.LogTrace(string.Format("\'{0}\' is deleted.", resourceCloneInfo.Value.NewResource.ResourceName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the loops is logged at trace level and swallowed, leaving the
                // remaining storage systems and resources unprocessed.
                PelnetiaLogger.LogTrace(ex.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Dismount volume, set volume offline, and remove it. This function is used to handle the case 
        /// that the volume is flex cloned but the mount fails, then the clone volume is useless and should 
        /// be removed.
        /// </summary>
        /// <param name="storageSystem"></param>
        /// <param name="cloneVolume"></param>
        private void RemoveFlexCloneVolume(string storageSystem, string cloneVolume)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Empty names return before any storage call is made.
                if (string.IsNullOrEmpty(storageSystem) || string.IsNullOrEmpty(cloneVolume))
                {
                    PelnetiaLogger.LogError("Error: Invalid storageSystem or cloneVolume name");
                    return;
                }

                var request = new DismountVolumeRequest();
                request.StorageSystem = storageSystem;
                request.Name = cloneVolume;
                // Dismount, offline and remove run in that order. Each later step runs even if an
                // earlier one failed, and the outcomes are only logged.
                var response = StorageServiceProviderFactory.VolumeManagementServiceProvider.DismountVolume(request);

                if (response == null || response.Result == null)
                {
                    PelnetiaLogger.LogTrace(string.Format(SDResources.SNAPDISCON_VOLDISMNT_FAILD, request.Name));
                }
                else if (response.Result.SDError != (int)SDResultCode.SD_SUCCESS)
                {
                    PelnetiaLogger.LogTrace(string.Format("Failed to dismount {0}. Error: {1}", request.Name, response.Result.Message));
                }
                else
                {
                    PelnetiaLogger.LogTrace(string.Format("\'{0}\' is dismounted successfully.", request.Name));
                }

                var volumeStateRequest = new SetVolumeStateRequest();
                volumeStateRequest.StorageSystem = storageSystem;
                volumeStateRequest.Name = cloneVolume;
                volumeStateRequest.VolumeState = VolumeState.offline;
                var volumeStateResponse = StorageServiceProviderFactory.VolumeManagementServiceProvider.SetVolumeState(volumeStateRequest);

                // Unlike the other two steps, a null offline response is logged as an error rather
                // than at trace level.
                if (volumeStateResponse == null || volumeStateResponse.Result == null)
                {
                    PelnetiaLogger.LogError(string.Format(SDResources.SNAPDISCON_VOLOFF_FAILD, volumeStateRequest.Name));
                }
                else if (volumeStateResponse.Result.SDError != (int)SDResultCode.SD_SUCCESS)
                {
                    PelnetiaLogger.LogTrace(string.Format("Failed to offline {0}. Error: {1}", volumeStateRequest.Name, volumeStateResponse.Result.Message));
                }
                else
                {
                    PelnetiaLogger.LogTrace(string.Format("\'{0}\' is offlined successfully.", request.Name));
                }

                var removeVolumeRequest = new SDGetRemoveVolumeRequest();
                removeVolumeRequest.StorageSystem = storageSystem;
                removeVolumeRequest.Name = cloneVolume;
                var removeVolumeResponse = StorageServiceProviderFactory.VolumeManagementServiceProvider.RemoveVolume(removeVolumeRequest);

                if (removeVolumeResponse == null || removeVolumeResponse.Result == null)
                {
                    PelnetiaLogger.LogTrace(string.Format(SDResources.SNAPDISCON_VOLREM_FAILD, removeVolumeRequest.Name));
                }
                else if (removeVolumeResponse.Result.SDError != (int)SDResultCode.SD_SUCCESS)
                {
                    PelnetiaLogger.LogTrace(string.Format("Failed to remove {0}. Error: {1}", volumeStateRequest.Name, removeVolumeResponse.Result.Message));
                }
                else
                {
                    PelnetiaLogger.LogTrace(string.Format("\'{0}\' is removed successfully.", removeVolumeRequest.Name));
                }
            }
            catch (Exception ex)
            {
                // An exception from any provider call skips the remaining steps and is only
                // logged, so the caller goes on to its next resource.
                PelnetiaLogger.LogTrace(string.Format("Catch an exception: {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
