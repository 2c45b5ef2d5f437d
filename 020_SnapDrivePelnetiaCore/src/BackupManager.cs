/*
 * Runs a snapshot backup across one or more storage systems and records the outcome in the event
 * log. Backup validates the request and splits its resources into a graph per storage system. It
 * then starts one task per system in parallel. Each task runs the resource type's strategy
 * preparation, optionally notifies VSS, and then either clones each LUN or snapshots the system's
 * volumes, running the strategy post-processing even when that step failed. The task results are
 * merged into one response, SnapMirror updates follow when requested, and a success or failure
 * event is written in a finally block. SDCreateSnapshot1 is the VSS entry point that wraps Backup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.Win32;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Host.FileSystemManagement;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public static class BackupManager
    {
        /// <summary>
        /// Event log source and event IDs passed to PelnetiaLogger.LogEvent: one for the start of a
        /// backup, one for success, one for general failure, and one for the failure chosen when
        /// the error text reports that no more snapshots are available.
        /// </summary>
        private const long GeneralEventSource = 5L;
        private const long BackupOperationStartedEventId = 104L;
        private const long BackupOperationSuccessEventId = 105L;
        private const long BackupOperationFailedEventId = 0xC0040012L;
        private const long BackupOperationSnapMaxDirReachedEventId = 0xC0040013L;

        public static event OnVLDSnapOpProgress SnapProgress;

        public static event OnVLDSnapReady SnapReady;

        /// <summary>
        /// Entry point for a snapshot backup; vssBackup and vssBackupInfo are set only by the VSS
        /// path. Any exception, from validation through the mirror update, is turned into an error
        /// response by the catch below, so callers get a response object rather than an exception.
        /// </summary>
        public static SDSnapshotCreateResponse Backup(SDSnapshotCreateRequest request, bool vssBackup = false, VssBackupInfo vssBackupInfo = null)
        {
            SDSnapshotCreateResponse sdSnapshotCreateResponse = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Validation runs before the start event is logged, so a rejected request writes
                // only the outcome event from the finally block.
                BackupHelpers.ValidateRequest(request);

                // Adding entry to EventLog for the ongoing snapshot operation
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, GeneralEventSource,
                    BackupOperationStartedEventId, request.SnapshotCreateParams.SnapshotName);

                // Throws when the storage layout is incomplete and DeleteAllOnOneFailure does not
                // allow continuing; the catch below turns that into the error response.
                StorageSystemResourceGraphInfo storageSystemResourceGraph = GetStorageSystemIndexedGraph(request);

                sdSnapshotCreateResponse = BackupResources(request, storageSystemResourceGraph, vssBackup, vssBackupInfo);

                // Mirror updates run only after every storage-system task has finished, and only
                // when UpdateSnapmirror is both specified and true. They run whatever errors the
                // merged response holds. An exception here replaces the backup response with an
                // error response.
                if ((request.SnapshotCreateParams != null) &&
                    (request.SnapshotCreateParams.UpdateSnapmirrorSpecified) &&
                    (request.SnapshotCreateParams.UpdateSnapmirror))
                {
                    PelnetiaLogger.LogTrace("Update Mirror = true. Invoking update mirrors for the resource graph", null, null);
                    ReplicationHelper.UpdateMirrorsForResourceGraph(storageSystemResourceGraph, request.SnapshotCreateParams.SnapshotName);
                    PelnetiaLogger.LogTrace("Update mirros-Done", null, null);
                }

            }
            catch (Exception exception)
            {
                // This error response is what the finally block inspects to choose the outcome
                // event.
                sdSnapshotCreateResponse = BackupHelpers.GenerateErrorResponse(request, exception);
            }
            finally
            {
                // Adding entry to EventLog for the outcome of the snapshot operation
                SnapshotCreateParams logParams = (request != null) ? request.SnapshotCreateParams : null;
                string logSnapshotName = (logParams != null) ? logParams.SnapshotName : String.Empty;
                string logResourceName = (logParams != null && logParams.StorageResources != null && logParams.StorageResources.Length > 0 && logParams.StorageResources[0] != null)
                    ? logParams.StorageResources[0].ResourceName : String.Empty;
                // SDError 0 means success. Any other value picks one of the two failure events by
                // searching the message text, so changing that wording changes which event ID is
                // written.
                if (sdSnapshotCreateResponse.Message.SDError == 0)
                {
                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, GeneralEventSource,
                        BackupOperationSuccessEventId, logSnapshotName,
                        logResourceName);
                }
                else if (sdSnapshotCreateResponse.Message.Message.Contains("No more snapshots available"))
                {
                    PelnetiaLogger.LogEvent(EventLogEntryType.Error, GeneralEventSource,
                        BackupOperationSnapMaxDirReachedEventId,
                        logResourceName,
                        logSnapshotName,
                        sdSnapshotCreateResponse.Message.SDError.ToString(),
                        sdSnapshotCreateResponse.Message.Message);
                }
                else
                {
                    PelnetiaLogger.LogEvent(EventLogEntryType.Error, GeneralEventSource, BackupOperationFailedEventId,
                        logResourceName,
                        logSnapshotName,
                        sdSnapshotCreateResponse.Message.SDError.ToString(),
                        sdSnapshotCreateResponse.Message.Message);
                }

                PelnetiaLogger.LogEndFunction();
            }

            return sdSnapshotCreateResponse;
        }

        /// <summary>
        /// Builds the resource graph for the requested resources and regroups it by storage system.
        /// When the layout is in error or only partly known, the backup goes ahead only if
        /// DeleteAllOnOneFailure is specified and false. For example, a partial layout with the
        /// flag unspecified, or set to true, throws a PelnetiaException carrying the layout failure
        /// text.
        /// </summary>
        private static StorageSystemResourceGraphInfo GetStorageSystemIndexedGraph(SDSnapshotCreateRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                ResourceGraphInfo fullResourceGraph = ResourceGraphHelper.GetResourceGraphInfo(request.SnapshotCreateParams.StorageResources, false);

                string failureMessage = String.Empty;
                ResourceLayOutState resourceLayoutState = fullResourceGraph.GetResourceLayOutState(out failureMessage);
                if (resourceLayoutState == ResourceLayOutState.error || resourceLayoutState == ResourceLayOutState.partial)
                {
                    if ((request.SnapshotCreateParams.DeleteAllOnOneFailureSpecified)
                            && (!request.SnapshotCreateParams.DeleteAllOnOneFailure))
                    {
                        failureMessage = String.Format("Storage layout could not be determined for some of the resources."
                            + Environment.NewLine + "The backup will be attempted as 'DeleteAllOnOneFailure' flag is indicated as false."
                            + " {0}", failureMessage);
                        PelnetiaLogger.LogError(failureMessage, null, null);
                    }
                    else
                    {
                        PelnetiaException exception = new PelnetiaException(SDResources.BACKUPHE_BACKUPOPER_348 + Environment.NewLine + failureMessage, SDResources.BACKUPMA_PLEASEMAKE_349);
                        PelnetiaLogger.LogError(exception.Message, null, null);
                        throw exception;
                    }
                }

                // The keys of the returned map are used as storage system IDs by BackupResources.
                StorageSystemResourceGraphInfo storageSystemResourceGraph = ResourceGraphHelper.GetResourceGraphInfoPerStorageSystem(fullResourceGraph);

                return storageSystemResourceGraph;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Creates one task per storage system in the graph, each with its own BackupTaskInputData.
        /// It starts them together and blocks until all finish before merging their responses. With
        /// three storage systems, three tasks run BackupStorageSystemResources at once, and
        /// GenerateResponse receives all three completed tasks.
        /// </summary>
        private static SDSnapshotCreateResponse BackupResources(SDSnapshotCreateRequest request, StorageSystemResourceGraphInfo graph, bool vssBackup = false, VssBackupInfo vssBackupInfo = null)
        {
            SDSnapshotCreateResponse sdSnapshotCreateResponse = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                List<Task<SDSnapshotCreateResponse>> tasks = new List<Task<SDSnapshotCreateResponse>>();

                ResourceType resourceType = BackupHelpers.GetResourceType(request);
                IBackupStrategy backupStrategy = BackupStrategyManager.GetBackupStrategy(resourceType);

                foreach (var kvp in graph.StorageSystemResourceGraph)
                {
                    string key = kvp.Key;
                    ResourceGraphInfo value = kvp.Value;

                    BackupTaskInputData taskInput = new BackupTaskInputData(key, request, value, vssBackup, vssBackupInfo);
                    PelnetiaLogger.LogTrace(String.Format("taskInput.VssBackup = '{0}'", taskInput.VssBackup));
                    // The clone decision depends only on the snapshot name, so every storage
                    // system in one request gets the same value.
                    if (VssRequesterInfoContext.CanSupportCloneFromAFS(request.SnapshotCreateParams.SnapshotName))
                    {
                        taskInput.CloneFromAFS = true;
                    }
                    else
                    {
                        taskInput.CloneFromAFS = false;
                    }                    
                    PelnetiaLogger.LogTrace(String.Format("taskInput.CloneFromAFS = '{0}'", taskInput.CloneFromAFS));
                    // Tasks are created unstarted, so the whole list exists before any work
                    // begins.
                    Task<SDSnapshotCreateResponse> t =
                        new Task<SDSnapshotCreateResponse>(BackupStorageSystemResources, taskInput);

                    tasks.Add(t);
                }

                // Each task must be started explicitly because it was built with the Task
                // constructor. WaitAll then blocks; if any task threw, it raises an
                // AggregateException that leaves this method and is turned into an error response
                // by Backup.
                System.Threading.Tasks.Parallel.ForEach(tasks, task =>
                {
                    task.Start();
                });

                Task.WaitAll(tasks.ToArray());

                sdSnapshotCreateResponse = BackupHelpers.GenerateResponse(graph, tasks);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return sdSnapshotCreateResponse;
        }

        /// <summary>
        /// Task body for one storage system. Failures in preparation, the VSS notification, cloning
        /// or snapshot creation are caught and kept as a message. Post-processing therefore still
        /// runs, and the response for this storage system carries the error instead of the task
        /// faulting.
        /// </summary>
        private static SDSnapshotCreateResponse BackupStorageSystemResources(object taskInput)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                BackupTaskInputData taskData = taskInput as BackupTaskInputData;
                PelnetiaLogger.LogTrace(String.Format("taskData.VssBackup = '{0}', taskData.CloneFromAFS = '{1}'", taskData.VssBackup, taskData.CloneFromAFS));
                // The strategy is resolved again from the request's resource type; the same shared
                // instances from BackupStrategyManager serve all concurrent tasks.
                IBackupStrategy backupStrategy = BackupStrategyManager.GetBackupStrategy(BackupHelpers.GetResourceType(taskData.Request));
                CreateSnapshotResponse csr = new CreateSnapshotResponse();

                string message = String.Empty;

                try
                {
                    if (backupStrategy.PreBackupProcessingNeeded)
                    {
                        // Perform SAN and File System specific activities here
                        backupStrategy.PrepareforBackup(taskData);
                    }

                    // For VSS backups, the snapshot-ready callback runs after preparation and
                    // before any clone or snapshot is taken. It uses the VSS context and input
                    // stored in VssBackupInfo by SDCreateSnapshot1.
                    if (taskData.VssBackup)
                    {
                        PelnetiaLogger.LogTrace("Invoking VssBackupHelper.OnVLDSnapReady..");
                        VssBackupHelper.OnVLDSnapReady(taskData.VssBackupInfo.Context,
                                                       taskData.VssBackupInfo.SnapInput,
                                                       taskData.Request.SnapshotCreateParams.SnapshotName,
                                                       Environment.MachineName);
                    }

                    // Cloning replaces the volume snapshot only for VSS backups where cloning is
                    // allowed for this snapshot name and the backup type is not SMSnapFull. Every
                    // other case takes one snapshot of all of this storage system's volumes.
                    if (taskData.VssBackup &&
                        taskData.CloneFromAFS &&
                        (taskData.VssBackupInfo.BackupType != VssBackupType.SMSnapFull))
                    {
                        PelnetiaLogger.LogTrace("Invoking SnapshotMgmtServiceProvider.CreateClone..");
                        List<CreateSnapshotResult> createCloneResult = new List<CreateSnapshotResult>();

                        // Iterates the resources in the request and skips those that are not in
                        // this task's storage system graph.
                        SDStorageResource[] storageResources = taskData.Request.SnapshotCreateParams.StorageResources;
                        foreach (SDStorageResource storageResource in storageResources)
                        {
                            // Default footprint, used if the resource's graph lists no footprints.
                            SDStorageFootprint resourceStorageFootprint = new SDStorageFootprint(storageResource, null);
                            SDStorageObjectGraph storageObjectGraph = taskData.ResourceGraph.GetStorageObjectGraph(storageResource, false);
                            if (storageObjectGraph == null)
                            {
                                continue;
                            }
                            if (storageObjectGraph != null)
                            {
                                // Only the first footprint of the graph is used.
                                foreach (SDStorageFootprint sdFootPrint in storageObjectGraph.Graph)
                                {
                                    resourceStorageFootprint = sdFootPrint;
                                    break;
                                }
                            }

                            string snapshotName = taskData.Request.SnapshotCreateParams.SnapshotName;
                            string snapManagerStorageSystemId = taskData.StorageSystemId;
                            // The footprint's storage resource is treated as a LUN; its path
                            // yields both the volume name and the LUN name that the clone request
                            // needs.
                            string sourceLunPath = (resourceStorageFootprint.StorageSystemResource as SDStorageSystemLUN).LunPath;
                            string volumeName = PathUtils.GetVolumeNameFromLunPath(sourceLunPath);
                            string sourcePath = PathUtils.GetLunNameFromLunPath(sourceLunPath);
                            PelnetiaLogger.LogTrace(String.Format("sourcePath = '{0}'", sourcePath));
                            // The clone is named after the source LUN and the snapshot, e.g.
                            // source 'lun1' with snapshot 'daily' gives 'lun1.vss.daily'.
                            string destPath = String.Format("{0}.vss.{1}", sourcePath, snapshotName);
                            PelnetiaLogger.LogTrace(String.Format("destPath = '{0}'", destPath));
                            CreateCloneRequest createCloneRequest = new CreateCloneRequest(volumeName, sourcePath, destPath, snapshotName, snapManagerStorageSystemId);
                            // One clone is created per resource. A result with SDError 0 is
                            // recorded only after the call returns; an exception stops the loop
                            // and skips the success values set below.
                            StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateClone(createCloneRequest);
                            CreateSnapshotResult result = new CreateSnapshotResult(volumeName, snapshotName);
                            result.SDError = 0;
                            createCloneResult.Add(result);
                        }

                        csr.Result.SDError = 0;
                        csr.Result.Message = string.Format(SDResources.CREATESN_THESNAPSHO_243, taskData.StorageSystemId);
                        csr.SnapshotResults = createCloneResult;
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("Invoking createsnapshot on SnapshotMgmtServiceProvider..");
                        csr = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateSnapshot(taskData.GetCreateSnapshotRequest());
                    }
                }
                catch (Exception exception)
                {
                    // Only the message is kept. csr stays as created above, or as returned before
                    // the failure, and GenerateResponse combines it with this message.
                    PelnetiaLogger.LogTrace(String.Format("caught exception '{0}'", exception.Message));
                    message = exception.Message;
                }

                // Runs after both success and failure, so the LUN attribute set during preparation
                // is turned off again even when the snapshot step fails.
                if (backupStrategy.PostBackupProcessingNeeded)
                {
                    // Perform SAN and File System specific activities here
                    backupStrategy.PostProcessforBackup(taskData);
                }

                PelnetiaLogger.LogTrace("Generating response");
                var response = BackupHelpers.GenerateResponse(taskData, csr, message);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// VSS entry point: converts the request, captures the current WCF OperationContext
        /// together with the drive input and backup type into VssBackupInfo, and runs Backup in VSS
        /// mode. Validation or conversion failures are logged and returned as a response built from
        /// the exception.
        /// </summary>
        public static SDCreateSnapshot1Response SDCreateSnapshot1(SDCreateSnapshot1Request request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                request.Validate();

                SDSnapshotCreateRequest sdSnapshotReq = request.GetSDSnapshotCreateRequest();
                VssBackupInfo vssBackupInfo = new VssBackupInfo(request.DriveInput, OperationContext.Current, request.BackupType);

                SDSnapshotCreateResponse sdSnapshotCreateResponse = Backup(sdSnapshotReq, vssBackup: true, vssBackupInfo: vssBackupInfo);
                SDCreateSnapshot1Response sdCreateSnapshotResponse = new SDCreateSnapshot1Response(sdSnapshotCreateResponse);

                return sdCreateSnapshotResponse;
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError("An error occured while creating snapshots for VSS backup", exception);
                var response = new SDCreateSnapshot1Response(exception);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
