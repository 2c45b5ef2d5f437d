/*
 * Tracks a SnapMirror update as a child job of the caller's job and sets that job's final status
 * from a background task. Monitor creates the child job through the job manager REST service,
 * records its start time and stores it on the request. It then starts a task that polls every 60
 * seconds until a pass over the relationships yields an outcome. Completion is judged either by
 * finding the named snapshot on the destination or, when no snapshot is named, from the
 * relationship's lag time and state. MarkSnapmirrorAsFailed creates the same kind of child job and
 * marks it failed after a 60-second delay. Both public methods log and swallow their own
 * exceptions, so callers never see a failure from them.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SnapMgrCoreService
{
    public class SnapMirrorCompletionMonitor
    {
        /// <summary>
        /// The polling task reads request.Job.StartTime and request.Job.Id, so both are set before
        /// Task.Run. The task is not awaited, and Monitor returns right after starting it.
        /// </summary>
        public void Monitor(SDSnapmirrorUpdateRequest request, SmJob job)
        {
            try
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Adding SnapMirror operation to be monitored.");
                SmJob monitorJob = StartJob(request, job);
                if (monitorJob != null)
                {
                    monitorJob.StartTime = DateTime.Now;
                    request.Job = monitorJob;
                    Task.Run(() => { WaitForSnapmirrorTask(request); });
                }
                else
                {
                    // This throw is caught by the catch below in the same method, so a missing job
                    // only produces an error log entry.
                    throw new InvalidOperationException("SnapMirror monitor job did not start.");
                }
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Could not add a SnapMirror operation to be monitored.  {0}", e);
            }
        }

        /// <summary>
        /// Unlike Monitor, this method ignores a null job from StartJob silently, and the job is
        /// neither stored on the request nor given a start time.
        /// </summary>
        public void MarkSnapmirrorAsFailed(SDSnapmirrorUpdateRequest request, SmJob job)
        {
            try
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Marking SnapMirror operation as failed.");
                SmJob monitorJob = StartJob(request, job);
                if (monitorJob != null)
                {
                    Task.Run(() =>
                    {
                        // The failed status is posted only after this 60-second wait on a
                        // background thread, so the child job's final status is set about a minute
                        // after this method returns.
                        Task.Delay(TimeSpan.FromMilliseconds(60000)).Wait();
                        SetJobStatus(monitorJob.Id, SmJobStatus.Failed, "SnapMirror update failed to start.  Please see job task details for more information.");
                    });
                }
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Could not mark SnapMirror operation as failed. {0}", e);
            }
        }

        /// <summary>
        /// success is tri-state: null means keep polling, while true or false ends the loop after
        /// the current pass over all relationships. Within a pass each relationship can overwrite
        /// the value, so the outcome is whatever the last relationship to set it wrote; a
        /// relationship that sets nothing leaves an earlier value in place.
        /// </summary>
        private void WaitForSnapmirrorTask(SDSnapmirrorUpdateRequest operation)
        {
            bool? success = null;
            string errorMessage = string.Empty;
            try
            {
                while (!success.HasValue)
                {
                    // The first check happens only after a full 60-second wait, and each later
                    // pass waits again.
                    Task.Delay(TimeSpan.FromMilliseconds(60000)).Wait();

                    foreach (SnapMirrorRelationship relationship in operation.SnapMirrorRelationships)
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, "Checking SnapMirror status on storage system '{0}' for snapshot '{1}' .", relationship.SourceStorageLocation, operation.SourceSnapshotName);
                        try
                        {
                            // With no snapshot name there is nothing to look for on the
                            // destination, so completion is judged from the relationship status
                            // instead.
                            if (string.IsNullOrEmpty(operation.SourceSnapshotName))
                            {
                                // Wait for SnapMirror to finish based on estimated lag time.
                                var status = GetSnapMirrorRelationshipStatus(relationship);

                                if (status.LagSpecified)
                                {
                                    LogUtility.WriteLog(eLogLevel.Verbose, "Checking lag time.");
                                    // Lag is given in seconds. For example, a lag of 300 gives
                                    // five minutes, so the transfer counts as done once more than
                                    // five minutes have passed since Monitor set StartTime.
                                    TimeSpan lagTime = new TimeSpan(0, 0, status.Lag);

                                    // SnapMirror's reported lag time is based on the amount of changes and
                                    // volume, aggregate, and network utilization.  However, we need to check
                                    // the elapsed time of the task in order to validate that the changes have been flushed out.
                                    // Workaround: Summation of lag time and startTime (to check elaspsed time)
                                    if (DateTime.Now - operation.Job.StartTime.Value > lagTime)
                                    {
                                        LogUtility.WriteLog(eLogLevel.Verbose, "Lag time indicates SnapMirror transfer has finished.");
                                        success = true;                                        
                                    }
                                    else
                                    {
                                        LogUtility.WriteLog(eLogLevel.Verbose, "Lag time indicates SnapMirror is still transfering, checking status.");
                                        // Even before the lag has elapsed, a relationship that is
                                        // snapmirrored and Idle counts as finished.
                                        if (status.SnapMirrorState == SnapMirrorState.snapmirrored && status.SnapMirrorStatus == SnapMirrorStatus.Idle)
                                        {
                                            LogUtility.WriteLog(eLogLevel.Verbose, "SnapMirror status is Idle and Snapmirrored.");
                                            success = true;
                                        }
                                    }
                                }
                                else
                                {
                                    LogUtility.WriteLog(eLogLevel.Verbose, "Lag time not specified, checking SnapMirror status.");

                                    // Without a lag time, check for SnapMirror state and status.
                                    if (status.SnapMirrorState == SnapMirrorState.snapmirrored && status.SnapMirrorStatus == SnapMirrorStatus.Idle)
                                    {
                                        LogUtility.WriteLog(eLogLevel.Verbose, "SnapMirror status is Idle and Snapmirrored.");
                                        success = true;
                                    }
                                }
                            }
                            else if (CheckSnapshot(relationship.DestinationStorageLocation, operation.SourceSnapshotName))
                            {
                                LogUtility.WriteLog(eLogLevel.Verbose, "Found snapshot on destination.");
                                success = true;
                            }
                            else
                            {
                                // The snapshot is not yet present here. Any status other than
                                // Transfering is taken as a finished transfer that missed the
                                // snapshot, which is a failure; while the status is Transfering,
                                // success stays null and polling continues.
                                var status = GetSnapMirrorRelationshipStatus(relationship);
                                if (status.SnapMirrorStatus != SnapMirrorStatus.Transfering)
                                {
                                    LogUtility.WriteLog(eLogLevel.Verbose, "SnapMirror transfer has completed but snapshot was not found on destination.");
                                    success = false;
                                    errorMessage = "Transfer completed but snapshot was not found on the destination.";
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure for one relationship sets false, but the foreach goes on,
                            // so a later relationship in the same pass can still set true.
                            LogUtility.WriteLog(eLogLevel.Error, "Error retrieving SnapMirror status.  {0}", e);
                            success = false;
                            errorMessage = string.Format("Error retrieving SnapMirror status.  {0}", e);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Could not monitor snapmirror progress.  {0}", ex);
                success = false;
                errorMessage = string.Format("Could not monitor snapmirror progress.  {0}", ex);
            }
            finally
            {
                // A null outcome at this point is reported as a failure with a generic message, so
                // a final status is always posted for the monitor job.
                if (!success.HasValue)
                {
                    success = false;
                    errorMessage = "Unknown error";
                }

                // A Completed outcome passes string.Empty, which SetJobStatus leaves off the
                // request.
                SetJobStatus(operation.Job.Id,
                             success.Value ? SmJobStatus.Completed : SmJobStatus.Failed,
                             errorMessage);
            }
        }

        /// <summary>
        /// The job name lists each relationship's ToString text separated by commas, and the whole
        /// request is binary-serialized into JobData. parent must not be null because its Id is
        /// read. The returned Job can be null, and both callers check for that.
        /// </summary>
        private SmJob StartJob(SDSnapmirrorUpdateRequest request, SmJob parent)
        {
            CreateJobRequest jobRequest = new CreateJobRequest();
            jobRequest.JobName = string.Format("SnapMirror update: {0}", string.Join<SnapMirrorRelationship>(", ", request.SnapMirrorRelationships));
            jobRequest.JobType = JobType.Replication;
            jobRequest.JobData = SmSerializer.SerializeBinaryToByteArr(request);
            jobRequest.ParentJobID = parent.Id;
            jobRequest.UserOperationContext = request.UserOperationContext;
            CreateJobResponse response = SmsRestHelper.Post<CreateJobRequest, CreateJobResponse>(jobRequest, "JobManagerService.svc", "CreateJob", true);
            return response.Job;
        }

        /// <summary>
        /// Every update sets EndTime to now and PercentageCompleted to 100, whether the status is
        /// Completed or Failed.
        /// </summary>
        private void SetJobStatus(long jobId, SmJobStatus status, string errorMessage)
        {
            var jobStatusRequest = new SmUpdateJobStatusRequest
            {
                JobId = jobId,
                Status = status,
                EndTime = DateTime.Now,
                PercentageCompleted = 100
            };

            if (!string.IsNullOrEmpty(errorMessage))
            {
                jobStatusRequest.ErrorMessage = errorMessage;
            }

            jobStatusRequest.Post();
        }

        /// <summary>
        /// Returns true as soon as any result holds at least one snapshot, without comparing
        /// snapshot names itself. A null response or a nonzero SDError throws, and no results or
        /// only empty results give false.
        /// </summary>
        private bool CheckSnapshot(StorageVolume volume, string snapshotName)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Checking for snapshot '{0}' on storage volume '{1}'.", snapshotName, volume);
            GetSnapshotRequest request = new GetSnapshotRequest(volume.StorageSystemName, new string[] { volume.StorageVolumeName }, snapshotName, null);

            GetSnapshotResponse response = SnapDrive.Pelnetia.Core.Storage.StorageServiceProviderFactory.SnapshotMgmtServiceProvider.GetSnapshot(request);

            if (response == null)
                throw new InvalidOperationException("Get snapshot failed: Unknown failure");

            if (response.Result != null && response.Result.SDError != 0)
            {
                throw new Exception(response.Result.Message);
            }

            if (response.SnapshotResults != null && response.SnapshotResults.Count > 0)
            {
                foreach (GetSnapshotResult result in response.SnapshotResults)
                {
                    if (result.Snapshots != null && result.Snapshots.Count > 0)
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, "Snapshots {0} found.", string.Join(", ", result.Snapshots.Select(s => s.SnapshotName)));
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Converts the relationship's reported lag from seconds to a TimeSpan; for example, 90
        /// gives one minute thirty seconds. A missing relationship or an unset lag throws instead
        /// of returning a default.
        /// </summary>
        private TimeSpan GetSnapMirrorLagTime(SnapMirrorRelationship relationship)
        {
            var lagTime = GetSnapMirrorRelationshipStatus(relationship);
            if (lagTime == null)
            {
                throw new Exception("Get snapmirror status failed.  Relationship not found.");
            }

            if (!lagTime.LagSpecified)
            {
                throw new Exception("Get snapmirror status failed.  Lag time not found.");
            }

            return new TimeSpan(0, 0, lagTime.Lag);
        }

        /// <summary>
        /// The status query names only the source volume. The first volume entry of the response is
        /// taken, and its relationship list is searched with Equals for the given relationship, so
        /// the result is null when nothing matches. A null response or a nonzero SDError throws.
        /// </summary>
        private SnapMirrorRelationshipStatus GetSnapMirrorRelationshipStatus(SnapMirrorRelationship relationship)
        {
            SDSnapmirrorGetStatusRequest request = new SDSnapmirrorGetStatusRequest();
            request.StorageVolumes = new StorageVolume[] { relationship.SourceStorageLocation };

            SDSnapmirrorGetStatusResponse response = SnapDrive.Pelnetia.Core.ReplicationManager.SDSnapmirrorGetStatus(request);

            if (response == null)
                throw new InvalidOperationException("Get snapmirror status failed: Unknown failure");

            if (response.Message != null && response.Message.SDError != 0)
            {
                throw new Exception(response.Message.Message);
            }

            StorageSystemVolumeSnapMirrorStatus storageVolStatus = response.StorageVolumeSnapMirrorStatus[0];
            return storageVolStatus.SnapMirrorRelationshipStatus.Where(s => s.SnapMirrorRelationship.Equals(relationship)).FirstOrDefault();
        }
    }
}
