/*
 * Answers two kinds of snapmirror requests, each as a static method that turns any exception into
 * an error response and always ends with LogEndFunction and then EndJobLogging. A status query
 * sorts the requested volumes into cluster-mode and classic groups, builds one unstarted task per
 * non-empty group, starts them together, waits for all of them and merges their results into one
 * response. An update validates the request and lets the chosen replication strategy prepare if it
 * asks to. It then resolves a single storage system and volume, from the first relationship or
 * from the resource graph, and passes them to ReplicationHelper.UpdateMirrorsForVolume.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using System.Threading.Tasks;

using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public class ReplicationManager
    {
        #region Public Interface

        /// <summary>
        /// This function is used to retreive snapmirror status information.
        /// </summary>
        /// <param name="request">Pouplated Request</param>
        /// <returns>SDResponse</returns>
        public static SDSnapmirrorGetStatusResponse SDSnapmirrorGetStatus(SDSnapmirrorGetStatusRequest request)
        {
            // These success defaults are always replaced, either by the merged response from the
            // tasks or by the error response from the catch block.
            SDSnapmirrorGetStatusResponse response = new SDSnapmirrorGetStatusResponse();
            response.Message = new SDMessage();
            response.Message.SDError = SDWellKnownErrorCode.ERROR_SUCCESS;            

            try
            {
                PelnetiaLogger.LogBeginFunction();

                //Validate Get Mirror Request
                GetSnapMirrorStatusHelper.ValidateRequest(request);

                // The storage system manager must be initialized here, before the loop below looks
                // up storage system ids and checks their mode.
                StorageSystemManager.Initialize();

                List<StorageVolume> cModeVolumes = new List<StorageVolume>();
                List<StorageVolume> nonCMode = new List<StorageVolume>();

                List<Task<ConcurrentBag<SDSnapmirrorGetStatusResponse>>> tasks = new List<Task<ConcurrentBag<SDSnapmirrorGetStatusResponse>>>();
                Task<ConcurrentBag<SDSnapmirrorGetStatusResponse>> task = null;

                //Initialize Task Input
                if (request != null && request.StorageVolumes != null && request.StorageVolumes.Length > 0)
                {
                    //Filter volume basaed 7/8 mode
                    Array.ForEach(request.StorageVolumes, volume =>
                    {
                        // Volumes with no storage system name land in neither list, so they are
                        // never queried. For example, three volumes (one unnamed, one on a
                        // cluster-mode system, one on a classic system) give two tasks with one
                        // volume each.
                        if (!string.IsNullOrEmpty(volume.StorageSystemName))
                        {
                            // Lets check Storage mode here
                            SDStorageSystemId storageSystemid = StorageSystemManager.GetStorageSystemId(volume.StorageSystemName);

                            // A storage system whose id cannot be resolved is treated as classic,
                            // not cluster-mode.
                            if (storageSystemid == null || !StorageSystemManager.IsStorageSystemCMode(storageSystemid)) //7/8
                            {
                                nonCMode.Add(volume);
                            }
                            else
                            {
                                cModeVolumes.Add(volume);
                            }
                        }
                    });

                    // If every volume was unnamed, both lists are empty and no task is built, so
                    // WaitAll returns at once and GenerateResponse receives an empty task list.
                    if (cModeVolumes.Count() > 0)
                    {
                        // Each group's input starts from the full request, and its volume array is
                        // then overwritten so that the task sees only that group's volumes.
                        GetMirrorInputData input = new GetMirrorInputData(request);
                        input.storageVolumes = cModeVolumes.ToArray();

                        input.Mode = "Cluster";

                        // The Task constructor does not start the task, so nothing runs until
                        // Start is called in the parallel loop.
                        task = new Task<ConcurrentBag<SDSnapmirrorGetStatusResponse>>(GetSnapMirrorStatusHelper.GetSnapMirrors, input);
                        tasks.Add(task);
                    }

                    if (nonCMode.Count() > 0)
                    {
                        GetMirrorInputData input = new GetMirrorInputData(request);
                        input.storageVolumes = nonCMode.ToArray();

                        input.Mode = "Classic";

                        task = new Task<ConcurrentBag<SDSnapmirrorGetStatusResponse>>(GetSnapMirrorStatusHelper.GetSnapMirrors, input);
                        tasks.Add(task);
                    }                   
                }
                else
                {
                    // When no volumes are listed, a single cluster-mode task runs, and its input
                    // keeps whatever the request itself carries.
                    GetMirrorInputData input = new GetMirrorInputData(request);
                    input.Mode = "Cluster";

                    task = new Task<ConcurrentBag<SDSnapmirrorGetStatusResponse>>(GetSnapMirrorStatusHelper.GetSnapMirrors, input);
                    tasks.Add(task);
                }

                //Execute
                Parallel.ForEach(tasks, task1 =>
                {
                    // Each task runs GetSnapMirrors on its own input, so the cluster and classic
                    // queries can run at the same time.
                    task1.Start();
                });               

                //Wait for completion
                Task.WaitAll(tasks.ToArray());

                //Get consolidated response
                response = GetSnapMirrorStatusHelper.GenerateResponse(tasks);
            }
            catch (Exception ex)
            {
                // If either task faults, Task.WaitAll throws an AggregateException, and the whole
                // response becomes an error, discarding any result the other task produced.
                response = GetSnapMirrorStatusHelper.GenerateErrorResponse(ex);
            }
            finally
            {
                // This runs on both success and failure; the function end is logged before the job
                // log is closed.
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// This function is used to initiate update process for one or more Mirror volumes and wait for update to complete successfully.
        /// </summary>
        /// <param name="request">Pouplated Request</param>
        /// <returns>SDResponse</returns>
        public static SDSnapmirrorUpdateResponse SDSnapmirrorUpdate(SDSnapmirrorUpdateRequest request)
        {
            SDSnapmirrorUpdateResponse response = new SDSnapmirrorUpdateResponse();
            response.Message = new SDMessage();
            response.Message.SDError = SDWellKnownErrorCode.ERROR_SUCCESS;
            string storageSystemName = string.Empty;
            string storageVolName = string.Empty;

            string snapshotname = string.Empty;
            // This flag stays true unless the first relationship names a destination location, and
            // it is passed on to UpdateMirrorsForVolume.
            bool isMixedDestination = true; //InitialValue

            try
            {
                PelnetiaLogger.LogBeginFunction();

                //Print request
                if (request != null && request.SnapMirrorRelationships != null)
                {
                    foreach (SnapMirrorRelationship relationship in request.SnapMirrorRelationships)
                    {
                        // Relationships are traced before validation, so even a request that fails
                        // validation leaves them in the log.
                        PelnetiaLogger.LogTrace(string.Format("snapMirrorRelationship: '{0}'", relationship.ToString()));
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("request.SnapMirrorRelationships is null");
                }

                //Validate Snapmirrorupdate request
                ReplicationHelper.ValidateRequest(request);

                // An empty destination name falls back to the source name; for example, a
                // destination of "" with a source of "snapA" gives "snapA". The result is used
                // only in event log entries.
                snapshotname = string.IsNullOrEmpty(request.DestinationSnapshotName) ? request.SourceSnapshotName : request.DestinationSnapshotName;
                
                // Event 112 marks the start of the update; the finally block logs event 113 for
                // the same names when the update succeeds.
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, 8L, 112L,
                    request.SourceSnapshotName , snapshotname);

                // The strategy depends on the request, and PrepareForReplication runs only when
                // the strategy says pre-processing is needed.
                IReplicationStrategy strategy = ReplicationStrategyManager.GetReplicationStrategy(request); //7/CDOT/Sync

                //Pre Replication processing to update and re-configure SnapManager or User application Qtrees.
                //To prepare for Synchronous replication support
                if (strategy.PreReplicationProcessingNeeded)
                {
                    strategy.PrepareForReplication(request);
                }

                // Only the first relationship decides the system and volume to update; any further
                // relationships are only logged.
                if(request.SnapMirrorRelationships != null && request.SnapMirrorRelationships.Length > 0)
                {
                    // A destination location is preferred over the source. If both are null, the
                    // names stay empty and isMixedDestination stays true.
                    SnapMirrorRelationship relationship = request.SnapMirrorRelationships.First();

                    if (relationship.DestinationStorageLocation != null)
                    {
                        storageVolName =  relationship.DestinationStorageLocation.StorageVolumeName;
                        storageSystemName = relationship.DestinationStorageLocation.StorageSystemName;

                        isMixedDestination = false;
                    }
                    else if (relationship.DestinationStorageLocation == null && relationship.SourceStorageLocation != null)
                    {
                        storageVolName = relationship.SourceStorageLocation.StorageVolumeName;
                        storageSystemName = relationship.SourceStorageLocation.StorageSystemName;
                    }
                    
                }
                else
                {
                    //Renders Graph
                    StorageSystemResourceGraphInfo graphInfo = ResourceGraphHelper.GetStorageSystemIndexedGraph(new List<SDStorageResource>() { request.SDStorageResource });

                    //Eitther Failure
                    if (graphInfo == null || graphInfo.StorageSystemResourceGraph == null || graphInfo.StorageSystemResourceGraph.Count() <= 0 ||
                        (String.IsNullOrEmpty(graphInfo.StorageSystemResourceGraph.ElementAt(0).Key) || graphInfo.StorageSystemResourceGraph.ElementAt(0).Value == null))
                    {
                        // This is thrown when the graph is missing or empty, or when its first
                        // entry has an empty storage system name or no value; only that first
                        // storage system is ever used.
                        throw new PelnetiaException(SDResources.REPLICAT_STORAGELAY_421);
                    }
                    
                    //Initialize SSName & Avoid multiple storage systems for backup
                    storageSystemName = graphInfo.StorageSystemResourceGraph.ElementAt(0).Key;
                    
                    //Get Storage Volumes - Disable Mix bag
                    IEnumerable<string> storageVolumes = graphInfo.StorageSystemResourceGraph.ElementAt(0).Value.GetStorageVolumeList();

                    // The first storage system must list at least one volume with a non-empty
                    // name.
                    if (storageVolumes == null || storageVolumes.Count() <= 0 || String.IsNullOrEmpty(storageVolumes.ElementAt(0)))
                    {
                        throw new PelnetiaException(SDResources.REPLICAT_STORAGEVOL_422);
                    }
                    // Only the first volume is updated, even when the storage system holds
                    // several.
                    storageVolName = storageVolumes.ElementAt(0);
                }

                PelnetiaLogger.LogTrace(string.Format("Updating mirrors for storage system: {0}, volume: {1}", storageSystemName, storageVolName));

                //Invoke mirror update
                response = ReplicationHelper.UpdateMirrorsForVolume(storageSystemName, storageVolName, request.SourceSnapshotName, isMixedDestination);

                PelnetiaLogger.LogTrace("Invoking of update mirrors - done");               
            }
            catch (Exception ex)
            {
                // The error response replaces any partial result, and the finally block reads its
                // Message to pick the event to log.
                response = ReplicationHelper.GenerateErrorResponse(ex);
            }
            finally
            {
                // The request may be null here if validation threw, so the source name falls back
                // to an empty string.
                string sourceSnapshotName = request != null ? request.SourceSnapshotName : string.Empty;

                // An SDError of zero means success. A failure whose message contains "another
                // transfer is in progress" (matched case-insensitively through ToLower) is logged
                // as a warning instead of an error, with the same event id and arguments.
                if (response.Message.SDError == 0)
                {
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, 8L, 113L,
                        sourceSnapshotName, snapshotname);
                }
                else if (response.Message.Message.ToLower().Contains("another transfer is in progress"))
                {
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Warning, 8L, 3221488151L,
                       sourceSnapshotName, storageSystemName, storageVolName, response.Message.SDError.ToString(), response.Message.Message);
                }
                else
                {
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Error, 8L, 3221488151L,
                       sourceSnapshotName, storageSystemName, storageVolName, response.Message.SDError.ToString(), response.Message.Message);
                }

                // As in the status query, the job log closes on every path, after the function end
                // is logged.
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        #endregion
    }
}
