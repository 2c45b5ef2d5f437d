/*
 * Base class for snapshot disconnect strategies. Execute runs InitializeSnapDisconnectInfo,
 * RemoveResource and RemoveClones in that order and returns the shared response field.
 * RemoveResource reads CloneVolumeMappingInfo and response without null checks, so a subclass must
 * set both during initialization. That map goes from storage system name to per-volume lists of
 * storage resources. RemoveResource walks the map in nested parallel loops and asks the request's
 * snap-connect strategy to remove each resource, writing any failure into response under a lock.
 * Graph, Request and StorageSystemParentVolumes are state shared with subclasses.
 */
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SnapDrive.Pelnetia.Core
{
    public abstract class SnapshotDisconnectCloneStrategy
    {
        /// <summary>
        /// The object Execute returns; parallel removal threads lock on it while writing failures
        /// into its Message.
        /// </summary>
        public SDSnapshotDisconnectResponse1 response;
        public Dictionary<SDStorageSystemId, List<string>> StorageSystemParentVolumes;

        public StorageSystemResourceGraphInfo Graph { get; set; }
        public SDSnapshotDisconnectRequest1 Request { get; set; }

        /// <summary>
        /// The top-level map is keyed by storage system name; each value groups that system's
        /// resources by volume.
        /// </summary>
        public class StorageSystemVolumeMappingInfo
        {
            /// <summary>
            /// Structure for Vserver-OSSV volume storage system.
            /// The map has the below struct
            /// VolumeMappingInfo.   VServername
            ///                   -> OSSV-volume-name 
            ///                            -> list of storage resources to be removed
            /// </summary>
            public Dictionary<string, VolumeMappingInfo> StorageSystemVolumeMap { get; set; }

            /// <summary>
            /// constructor
            /// </summary>
            public StorageSystemVolumeMappingInfo()
            {
                StorageSystemVolumeMap = new Dictionary<string, VolumeMappingInfo>(); ;
            }
        }

        public StorageSystemVolumeMappingInfo CloneVolumeMappingInfo { get; set; }

        /// <summary>
        /// Equality uses the volume name only; VolumeState and VolumeDismounted play no part in it.
        /// </summary>
        public class RemoveVolumeInfo : IEquatable<RemoveVolumeInfo>
        {
            public string Volume { get; set; }
            public VolumeState? VolumeState { get; set; }
            public bool? VolumeDismounted { get; set; }

            /// <summary>
            /// Only the name is copied; the state and dismount flags start out null.
            /// </summary>
            public RemoveVolumeInfo (SDStorageVolume storageVolume)
            {
                Volume = storageVolume.Name;
            }

            public bool Equals (RemoveVolumeInfo remoteValueInfo)
            {
                return this.Volume == remoteValueInfo.Volume;
            }
        }

        public class VolumeMappingInfo
        {
            /// <summary>
            /// Structure for OSSV volume.
            /// The map has the below struct
            /// OSSV-volume-name 
            ///              -> list of storage resources to be removed
            /// </summary>
            public ConcurrentDictionary<RemoveVolumeInfo, List<SDStorageResource>> VolumeMap { get; set; }

            /// <summary>
            /// constructor
            /// </summary>
            public VolumeMappingInfo()
            {
                VolumeMap = new ConcurrentDictionary<RemoveVolumeInfo, List<SDStorageResource>>();
            }

            /// <summary>
            /// Creates an empty list the first time a volume key is seen, then appends; adding the
            /// same resource twice leaves two entries.
            /// </summary>
            public void AddResource(RemoveVolumeInfo volume, SDStorageResource sdStorageResource)
            {
                if(VolumeMap.ContainsKey(volume) == false)
                {
                    VolumeMap.TryAdd(volume, new List<SDStorageResource>());
                }
                
                VolumeMap[volume].Add(sdStorageResource);
            }
        }

        /// <summary>
        /// Because Parallel.ForEach returns only after all iterations finish, RemoveClones starts
        /// only after every resource removal has run. Exceptions from any step propagate to the
        /// caller.
        /// </summary>
        public SDSnapshotDisconnectResponse1 Execute()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Discover at disconnect context
                PelnetiaLogger.LogTrace("Initializing Snap disconnect info");
                InitializeSnapDisconnectInfo();

                PelnetiaLogger.LogTrace("Remove resources");
                RemoveResource();

                // Clean up all clone related stuffs
                PelnetiaLogger.LogTrace("Remove clones");
                RemoveClones();

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public abstract void InitializeSnapDisconnectInfo();

        public abstract void RemoveClones();

        private void RemoveResource()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var storageSystems = this.CloneVolumeMappingInfo.StorageSystemVolumeMap.Keys;
                Parallel.ForEach(storageSystems, storageSystem =>
                {
                    PelnetiaLogger.LogTrace(string.Format("Storage System:  {0}", storageSystem));
                    VolumeMappingInfo volumeInfo = null;
                    // A missing or null entry for one storage system is logged and skipped; the
                    // others are still processed.
                    var res = this.CloneVolumeMappingInfo.StorageSystemVolumeMap.TryGetValue(storageSystem, out volumeInfo);
                    if (res == false || volumeInfo == null)
                    {
                        PelnetiaLogger.LogError("VolumeMappingInfo does not exist for vserver");
                        return;
                    }

                    Parallel.ForEach(volumeInfo.VolumeMap.Values, listresource =>
                    {
                        Parallel.ForEach(listresource, resource =>
                        {
                            PelnetiaLogger.LogTrace("Invoking strategy::removeresource ");
                            // Every resource is removed through the strategy chosen for this
                            // request, with the request's ForceDisconnect flag.
                            var message = SnapConnectStrategyManager.GetSnapConnectStrategy(Request).RemoveResource(storageSystem, resource, Request.ForceDisconnect);
                            // A null reply, or any code other than success, counts as a failure,
                            // and that failure does not stop the remaining removals.
                            if (message == null || message.SDError != (int)OperationStatusConstants.SDDEVICEMGMNT_SUCCESS)
                            {
                                string errormsg = SnapDrive.Resources.SDResources.SNAPDISCON_FAILD;
                                
                                // The message wording depends on the type of the request's first
                                // resource, not on the resource that failed.
                                if (this.Request.StorageResources[0].ResourceType == ResourceType.SDStorageLunPath)
                                {
                                    errormsg = SnapDrive.Resources.SDResources.DELETE_MOUNTPT_FAILED;
                                }

                                PelnetiaLogger.LogError(string.Format(errormsg, resource.ResourceName));
                                // Several iterations may fail at once. SDError ends up holding the
                                // code of whichever failure wrote last, while failure texts are
                                // appended in the order they finish.
                                lock (response)
                                {
                                    // When message is null there is no error code to copy, so
                                    // the general failure code -1 is set.
                                    response.Message.SDError = message != null ? message.SDError : -1;
                                    response.Message.Message += string.Format(errormsg, resource.ResourceName);
                                }
                            }
                            PelnetiaLogger.LogTrace("Invoking strategy::removeresource - complete");
                        });
                    });
                });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
