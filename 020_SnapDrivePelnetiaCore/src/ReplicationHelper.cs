/*
 * Runs SnapMirror updates for storage volumes and turns their outcomes into
 * SDSnapmirrorUpdateResponse objects. A request is first checked by ValidateRequest.
 * UpdateMirrorsForResourceGraph then starts one task per volume. Each volume goes through
 * UpdateMirrorsForVolume, which looks up the matching relationships and hands them to
 * UpdateMirrors, where one task per relationship calls the SnapMirror management provider.
 * GenerateResponse folds those task results into a single response, and GenerateErrorResponse
 * builds a response from an exception. The state and status helpers map storage-side strings and
 * SnapMirrorInfo records onto the contract enums and status objects.
 */
using System.Text;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SnapDrive.Pelnetia.Core
{
    public class ReplicationHelper
    {
        public const string SNAPMIR_UPDATE_SNAPNAME_PREFIX = "@snapmir@";

        /// <summary>
        /// Validates the incoming SnapmirrorUpdate request and returns appropriate errors.
        /// </summary>
        /// <param name="request">SnapmirrorUpdate request</param>
        public static void ValidateRequest(SDSnapmirrorUpdateRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // if snapmirror relationships ignore the storage resources and take snapmirror relationships
                if (request != null && request.SnapMirrorRelationships != null && request.SnapMirrorRelationships.Length > 0)
                {
                    // Only the first relationship is inspected. If it has both a source and a
                    // destination location, validation succeeds at once and the storage resource
                    // is never looked at.
                    var relationship = request.SnapMirrorRelationships.First();
                    if (relationship != null && relationship.DestinationStorageLocation != null && relationship.SourceStorageLocation != null)
                        return;

                    // Reached when relationships were supplied but the first is null or lacks a
                    // location, so the request is rejected without falling back to the storage
                    // resource.
                    PelnetiaException ex 
                        = new PelnetiaException(SDResources.REPLICAT_ERRORINVAL_410, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(ex.ToString(), null);
                    throw ex;
                }

                // Without relationships, the request must carry a storage resource that reports
                // itself valid for backup; a null request also ends here.
                if (request == null || request.SDStorageResource == null || !request.SDStorageResource.IsValidForBackup())
                {
                    PelnetiaException ex 
                        = new PelnetiaException(SDResources.REPLICAT_ERRORINVAL_410, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(ex.ToString(), null);
                    throw ex;
                }

                // Builds the trace text listing the resource being updated; it is only logged,
                // never returned.
                StringBuilder sb = new StringBuilder("Resources specified for SnapMirror update: ");
                sb.Append(Environment.NewLine);

                if (!request.SDStorageResource.IsValidForBackup())
                {
                    sb.Append("Invalid Resource").Append(Environment.NewLine);

                    PelnetiaException ex = new PelnetiaException(SDResources.REPLICAT_ERRORINVAL_411,
                                                       SDResources.REPLICAT_PLEASECHEC_412);
                    PelnetiaLogger.LogCriticalError(
                        "Please check the input. Only Snapmirror update in the context of CIFS shares is supported.");
                    throw ex;
                }

                sb.Append(request.SDStorageResource.ToString()).Append(Environment.NewLine);

                PelnetiaLogger.LogTrace(sb.ToString());
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static void UpdateMirrorsForResourceGraph(StorageSystemResourceGraphInfo graphInfo, string snapshot = "")
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The graph supplies the volumes whose mirrors are to be updated.
                List<SDStorageVolume> volumes = graphInfo.GetStorageVolumes();
                // An empty or missing volume list is logged as an error but returns normally, so
                // the caller sees no exception and nothing is updated.
                if (volumes == null || volumes.Count() <= 0)
                {
                    PelnetiaLogger.LogError("volumes is null/empty");
                    return;
                }
                var taskList = new List<Task<SDSnapmirrorUpdateResponse>>();
                foreach (var volume in volumes)
                {
                    // Each task is created unstarted and receives its volume and the snapshot name
                    // as its state object; the delegate unpacks them again.
                    var task = new Task<SDSnapmirrorUpdateResponse>(UpdateSnapMirrorForVolumeTask,
                                                                    new UpdateSnapMirrorForVolumeTask(volume, snapshot));
                    taskList.Add(task);
                }

                // Each volume runs as its own task, and the per-volume delegate turns every
                // exception into an error response. Because of that, WaitAll here only sees
                // failures from starting the tasks, so the per-volume responses are checked
                // afterwards and the first failing one is thrown.
                Parallel.ForEach(taskList, task=> { task.Start(); });
                Task.WaitAll(taskList.ToArray());
                // WaitAll has already returned, so reading Result does not block. Only the first
                // response with a nonzero SDError is used, and its message becomes the exception
                // text; messages from other failed volumes are only in the log.
                var failed = taskList.Select(t => t.Result).FirstOrDefault(r => r != null && r.Message != null && r.Message.SDError != 0);
                if (failed != null)
                    throw new PelnetiaException(failed.Message.Message);
            }
            catch (Exception ex)
            {
                // Every failure, including the one thrown just above, is logged here and then
                // rethrown unchanged to the caller.
                PelnetiaLogger.LogError("An error occured while updating storage volumes", ex);
                throw;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        private static SDSnapmirrorUpdateResponse UpdateSnapMirrorForVolumeTask(Object input)
        {
            // The default response is prepared before the try block so the catch can fill in an
            // error code on it. On success it is replaced by the response from
            // UpdateMirrorsForVolume.
            SDSnapmirrorUpdateResponse result = new SDSnapmirrorUpdateResponse();
            result.Message = new SMCoreContracts.SDMessage();
            result.Message.SDError = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null input, or one of another type, gives a null here; the next line then
                // throws, and the catch returns that as an error response.
                UpdateSnapMirrorForVolumeTask updateTask = input as UpdateSnapMirrorForVolumeTask;

                result = UpdateMirrorsForVolume(updateTask.Volume.Vserver, updateTask.Volume.Name,
                                                updateTask.Snapshot);
                return result;
            }
            catch (Exception ex)
            {
                // The task never throws. Any failure becomes SDError 102 with the resource text
                // followed by the exception description, which UpdateMirrorsForResourceGraph then
                // detects by the nonzero code.
                result.Message.SDError = 102;
                result.Message.Message = SDResources.REPLICAT_ANERROROCC_413 + Environment.NewLine +
                                         PelnetiaException.GetErrorDescription(ex);
                PelnetiaLogger.LogError("An error occured while updating snapmirror relationship", ex);
                return result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// bSourceVolume is passed through to GetSnapMirrorInfo to choose which relationships match
        /// the given storage system and volume. sourceSnapshot defaults to an empty string and is
        /// forwarded to each per-relationship request.
        /// </summary>
        public static SDSnapmirrorUpdateResponse UpdateMirrorsForVolume(string storageSystem, string volume,
                                                                        string sourceSnapshot = "", bool bSourceVolume=true)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDSnapmirrorUpdateResponse result = null;

                PelnetiaLogger.LogTrace(String.Format("storage system: {0}, volume: {1}", storageSystem, volume));

                // Fetches the relationships known across the registered storage systems; the
                // result is then narrowed to the given volume.
                StorageSystemSnapMirrorInfoList snapMirrorInfoList =
                    SnapMirrorHelper.GetStorageSystemSnapMirrorInfoList();

                // No relationships at all is treated as an error. The message says the destination
                // vserver may not be registered, because relationships are only known for
                // registered systems.
                if (
                    snapMirrorInfoList == null || snapMirrorInfoList.StorageSystemSnapMirrorList == null ||
                    snapMirrorInfoList.StorageSystemSnapMirrorList.Count() <= 0)
                {
                    PelnetiaLogger.LogError(
                        "No Snapshot relationships found in the registered storage systems. Please make sure that the destination vserver is registered");
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(SDResources.REPLICAT_NOSNAPSHOT_414);
                    sb.AppendLine(SDResources.REPLICAT_NOSNAPSHOTVSERVER_416);
                    throw new PelnetiaException(sb.ToString());
                }

                // Narrows the full list to the relationships of this storage system and volume; an
                // empty result is also an error, with the names formatted into the message.
                StorageSystemSnapMirrorInfoList mirrorsToUpdate = snapMirrorInfoList.GetSnapMirrorInfo(storageSystem, volume, bSourceVolume);
                if (
                    mirrorsToUpdate == null || mirrorsToUpdate.StorageSystemSnapMirrorList == null ||
                    mirrorsToUpdate.StorageSystemSnapMirrorList.Count() <= 0)
                {
                    PelnetiaLogger.LogError(
                        "No Snapshot relationships for the volume. Please make sure that the destination vserver is registered");
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(string.Format(SDResources.REPLICAT_NOSNAPSHOT_415, storageSystem, volume));
                    sb.AppendLine(SDResources.REPLICAT_NOSNAPSHOTVSERVER_416);
                    throw new PelnetiaException(sb.ToString());
                }

                PelnetiaLogger.LogTrace("Invoking update mirrors");
                result = UpdateMirrors(mirrorsToUpdate, sourceSnapshot);
                PelnetiaLogger.LogTrace("Invoking update mirrors-Done");
                return result;
            }
            catch (PelnetiaException pelnetiaEx)
            {
                // PelnetiaExceptions, including the two thrown above, are rethrown as they are.
                // Any other exception is wrapped with a generic resource message and logged before
                // it is thrown.
                throw pelnetiaEx;
            }
            catch (Exception ex)
            {
                var pelnetiaException = new PelnetiaException(SDResources.REPLICAT_ANERROROCC_416, ex);
                PelnetiaLogger.LogError(pelnetiaException);
                throw pelnetiaException;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        private static SDSnapmirrorUpdateResponse UpdateMirrors(StorageSystemSnapMirrorInfoList mirrorsToUpdate, string sourceSnapshot = "")
        {
            SDSnapmirrorUpdateResponse result = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The caller's request context is read here, on the calling thread, and stored in
                // every task request. The tasks then carry it with them instead of reading it on
                // their own threads.
                SmRequestBase request = ThreadLocalStorage.GetSmRequestBase();

                List<Task<UpdateMirrorTaskResult>> updateMirrorTaskList = new List<Task<UpdateMirrorTaskResult>>();

                PelnetiaLogger.LogTrace(String.Format("StorageSystemSnapMirrorList: {0}, sourceSnapshot: {1}",
                                                 mirrorsToUpdate.StorageSystemSnapMirrorList.Count, sourceSnapshot));

                // Creates one task for every relationship of every storage system in the list. For
                // example, two systems with three and one relationships give four tasks.
                foreach (var mirrorList in mirrorsToUpdate.StorageSystemSnapMirrorList)
                {
                    foreach (var mirrorInfo in mirrorList.SnapMirrorList)
                    {
                        var taskRequest = new UpdateMirrorTaskRequest(mirrorList.StorageSystemId, mirrorInfo,
                                                                      sourceSnapshot, request);
                        PelnetiaLogger.LogTrace(
                            String.Format("StorageSystemId: {0}, Destination: {1}, Source: {2}",
                                          mirrorList.StorageSystemId.Name, mirrorInfo.Destination, mirrorInfo.Source));

                        var task = new Task<UpdateMirrorTaskResult>(UpdateSnapMirrorTask, taskRequest);

                        updateMirrorTaskList.Add(task);
                    }
                }

                // Starts all prepared tasks; WaitAll then blocks until every one has finished.
                Parallel.ForEach(updateMirrorTaskList, task =>
                {
                    task.Start();
                });
                
                // UpdateSnapMirrorTask does not catch exceptions, so a failing provider call makes
                // WaitAll throw an AggregateException. UpdateMirrors does not catch it, and the
                // generic catch in UpdateMirrorsForVolume wraps it.
                Task.WaitAll(updateMirrorTaskList.ToArray());
                result = GenerateResponse(updateMirrorTaskList);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return result;
        }

        /// <summary>
        /// Task delegate to connect to vserver and update snapmirror
        /// </summary>
        /// <param name="taskInput">UpdateMirrorTaskRequest</param>
        /// <returns>UpdateMirrorTaskResult</returns>
        private static UpdateMirrorTaskResult UpdateSnapMirrorTask(Object taskInput)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The task request converts itself into the provider's update request, combining
                // the storage system, the relationship, the source snapshot and the caller's
                // context.
                UpdateMirrorTaskRequest taskRequest = taskInput as UpdateMirrorTaskRequest;

                UpdateSnapMirrorResponse updateSnapMirrorResponse =
                    StorageServiceProviderFactory.SnapMirrorManagementServiceProvider.UpdateSnapMirror(taskRequest.GetUpdateRequest());

                
                PelnetiaLogger.LogTrace("Generating response");

                // Wraps the provider response; GenerateResponse later reads its Result message and
                // its Mirror status from this object.
                UpdateMirrorTaskResult taskResult = new UpdateMirrorTaskResult(updateSnapMirrorResponse);
                    

                return taskResult;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Called after all tasks have finished. It starts from a success response with SDError 0
        /// and an empty message, then adds one line of text for each task that reports a message.
        /// </summary>
        public static SDSnapmirrorUpdateResponse GenerateResponse(List<Task<UpdateMirrorTaskResult>> updateMirrorTaskList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // lets get the statuses
                SDSnapmirrorUpdateResponse result = new SDSnapmirrorUpdateResponse();
                result.Message = new SMCoreContracts.SDMessage();
                result.Message.SDError = 0;
                result.Message.Message = string.Empty;
                List<SnapMirrorRelationshipStatus> statusList = new List<SnapMirrorRelationshipStatus>();

                foreach (Task<UpdateMirrorTaskResult> task in updateMirrorTaskList)
                {
                    UpdateMirrorTaskResult taskResult = task.Result;
                    // A task with no result, or whose result has no message object, sets SDError
                    // 102 and adds a generic line for that relationship.
                    if (!task.IsCompleted || taskResult == null || taskResult.Result == null)
                    {
                        result.Message.SDError = 102;
                        result.Message.Message += string.Format(SDResources.REPLICAT_UPDATESNAP_417) + Environment.NewLine;
                    }
                    else
                    {
                        // The SDError of a failed relationship is copied into the combined
                        // response. When several fail, the last failing task in list order decides
                        // the final code.
                        if (taskResult.Result.SDError != 0)
                        {
                            PelnetiaLogger.LogError("Error: Update SnapMirror operation failed");
                            result.Message.SDError = taskResult.Result.SDError;
                        }

                        if (taskResult != null && taskResult.Result != null && !string.IsNullOrEmpty(taskResult.Result.Message))
                        {
                            // Messages are appended in task order, one per line, whether the
                            // relationship succeeded or failed.
                            result.Message.Message += taskResult.Result.Message + Environment.NewLine;
                        }

                        // Statuses are collected only from tasks with a usable result, so the
                        // returned array can be shorter than the task list.
                        if (taskResult != null && taskResult.Mirror != null)
                        {
                            statusList.Add(taskResult.Mirror);
                        }
                    }
                }

                // On any error, the collected lines get one of two resource headers in front and a
                // hint appended at the end. Example: one task fails with SDError 5 and message
                // "m". The response then has SDError 5, and its text is a header, a new line, "m",
                // two new lines, and the hint.
                if (result.Message.SDError != 0)
                {
                    // The header is chosen by whether the response already holds relationship
                    // statuses at this point; the collected list is assigned only after this
                    // block.
                    if (result.SnapMirrorRelationshipStatus == null || result.SnapMirrorRelationshipStatus.Length <= 0)
                    {
                        result.Message.Message = SDResources.REPLICAT_SNAPMIRROR_418 + Environment.NewLine +
                                                 result.Message.Message + Environment.NewLine;
                    }
                    else
                    {
                        result.Message.Message = SDResources.REPLICAT_SNAPMIRROR_419 + Environment.NewLine +
                                                 result.Message.Message + Environment.NewLine;
                    }

                    result.Message.Message += SDResources.BACKUPHE_PLEASECHEC_345;
                }
                // The status array is set on both success and failure, so callers get the
                // per-relationship details either way.
                result.SnapMirrorRelationshipStatus = statusList.ToArray();
                return result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static SDSnapmirrorUpdateResponse GenerateErrorResponse(Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SDSnapmirrorUpdateResponse result = new SDSnapmirrorUpdateResponse();
                // An PelnetiaException keeps its own code and message through the explicit SDMessage
                // conversion. Any other exception is reported as SDError -1. Both cases get the
                // check-logs hint appended.
                SMCoreContracts.PelnetiaException pelnetiaException = ex as PelnetiaException;
                // The explicit conversion operator builds the SDMessage from the PelnetiaException
                // itself.
                if (pelnetiaException != null)
                {
                    result.Message = (SDMessage)pelnetiaException;
                }
                else
                {
                    result.Message = new SMCoreContracts.SDMessage();
                    result.Message.SDError = -1;
                    result.Message.Message = SDResources.REPLICAT_SNAPMIRROR_420 + Environment.NewLine + PelnetiaException.GetErrorDescription(ex);
                }
                // The hint is appended after either branch, separated by a new line.
                result.Message.Message += Environment.NewLine + SDResources.CHECK_LOGS;
                return result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

        }

        /// <summary>
        /// Get the snapmirror state
        /// </summary>
        public static SnapMirrorState GetSnapMirrorState(string state)
        {
            // Each comparison below ignores case, and each is checked in turn. A string that
            // matches none of them, and also null or empty, leaves the value at unknown. Example:
            // "Broken-Off" gives brokenoff, while "broken_off" gives unknown.
            SMCoreContracts.SnapMirrorState mirState = SnapMirrorState.unknown;

            if (string.IsNullOrEmpty(state))
                mirState = SnapMirrorState.unknown;

            if (string.Compare(state, "uninitialized", true) == 0)
                mirState = SnapMirrorState.uninitialized;

            if (string.Compare(state, "snapmirrored", true) == 0)
                mirState = SnapMirrorState.snapmirrored;

            if (string.Compare(state, "broken-off", true) == 0)
                mirState = SnapMirrorState.brokenoff;

            if (string.Compare(state, "quiesced", true) == 0)
                mirState = SnapMirrorState.quiesced;

            if (string.Compare(state, "source", true) == 0)
                mirState = SnapMirrorState.source;

            return mirState;
        }

        /// <summary>
        /// Get the snapmirror status
        /// </summary>
        public static SnapMirrorStatus GetSnapMirrorStatus(string state)
        {
            // The same pattern as GetSnapMirrorState, applied to the transfer status.
            // "transferring" maps to Transfering, "quiesced" maps to SNAPMIRRORSTATUS_QUIESCED,
            // and anything unrecognized, null or empty stays Unknown.
            SMCoreContracts.SnapMirrorStatus snapMirroStatus = SnapMirrorStatus.Unknown;

            if (string.IsNullOrEmpty(state))
                snapMirroStatus = SnapMirrorStatus.Unknown;

            if (string.Compare(state, "idle", true) == 0)
                snapMirroStatus = SnapMirrorStatus.Idle;

            if (string.Compare(state, "transferring", true) == 0)
                snapMirroStatus = SnapMirrorStatus.Transfering;

            if (string.Compare(state, "checking", true) == 0)
                snapMirroStatus = SnapMirrorStatus.Checking;

            if (string.Compare(state, "quiescing", true) == 0)
                snapMirroStatus = SnapMirrorStatus.Quiescing;

            if (string.Compare(state, "quiesced", true) == 0)
                snapMirroStatus = SnapMirrorStatus.SNAPMIRRORSTATUS_QUIESCED;

            return snapMirroStatus;
        }

        /// <summary>
        /// Get the snapmirror relationship status
        /// </summary>
        /// <param name="mirrorInfo">Object containing the snapmirror information</param>
        /// <returns>SnapMirrorRelationshipStatus</returns>
        public static SnapMirrorRelationshipStatus GetSnapMirrorRelationshipStatus(SnapMirrorInfo mirrorInfo)
        {
            // A null record gives null, not an empty status; the array overload relies on this and
            // skips such entries.
            if (mirrorInfo == null)
                return null;

            SnapMirrorRelationshipStatus status = new SnapMirrorRelationshipStatus();
            // The exported snapshot becomes the base snapshot name, and the message starts as
            // success, because this only describes an existing relationship.
            status.BaseSnapshotName = mirrorInfo.ExportedSnapshot;
            status.Message = new SDMessage();
            status.Message.SDError = 0;
            status.SnapMirrorRelationship = new SnapMirrorRelationship();
            status.SnapMirrorRelationship.SourceStorageLocation = new StorageVolume();
            status.SnapMirrorRelationship.SourceStorageLocation.StorageSystemName = mirrorInfo.SourceVserver;
            status.SnapMirrorRelationship.SourceStorageLocation.StorageVolumeName = mirrorInfo.SourceVolume;
            status.SnapMirrorRelationship.DestinationStorageLocation = new StorageVolume();
            status.SnapMirrorRelationship.DestinationStorageLocation.StorageSystemName = mirrorInfo.DestinationVserver;
            status.SnapMirrorRelationship.DestinationStorageLocation.StorageVolumeName = mirrorInfo.DestinationVolume;
            status.SnapMirrorPolicyName = mirrorInfo.Policy;
            // The mirror state and relationship status strings go through the helpers above, so
            // values the helpers do not recognize arrive as the unknown members.
            status.SnapMirrorState = GetSnapMirrorState(mirrorInfo.MirrorState);
            status.SnapMirrorStatus = GetSnapMirrorStatus(mirrorInfo.RelationshipStatus);
            // Lag defaults to 0. LagSpecified is set only when the record carries a lag, so a real
            // lag of 0 can be told apart from a missing one.
            status.Lag = 0;
            if (mirrorInfo.Lag != null)
            {
                status.Lag = (int)mirrorInfo.Lag;
                status.LagSpecified = true;
            }
            status.SnapMirrorRelationshipType = mirrorInfo.RelationshipType;

            return status;
        }

        /// <summary>
        /// Get the snapmirror relationship status
        /// </summary>
        /// <param name="mirrorInfoList">Objects containing the snapmirror information</param>
        /// <returns>SnapMirrorRelationshipStatus</returns>
        public static SnapMirrorRelationshipStatus[] GetSnapMirrorRelationshipStatus(IEnumerable<SnapMirrorInfo> mirrorInfoList)
        {
            // Null or empty input returns null rather than an empty array, so callers must check
            // for null.
            if(mirrorInfoList == null || mirrorInfoList.Count() <= 0)
                return null;

            List<SnapMirrorRelationshipStatus> statusList = new List<SnapMirrorRelationshipStatus>();

            foreach (var mirrorInfo in mirrorInfoList)
            {
                // Null entries in the input are dropped, so the returned array can be shorter than
                // the input sequence.
                SnapMirrorRelationshipStatus status = GetSnapMirrorRelationshipStatus(mirrorInfo);
                if(status != null)
                    statusList.Add(status);
            }

            return statusList.ToArray();
        }
    }
}
