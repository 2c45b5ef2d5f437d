/*
 * Replicates a freshly created backup's snapshots to their SnapMirror and SnapVault destinations,
 * as one step of a create-backup workflow. CanExecute runs the step only when the request's backup
 * policy asks for a mirror or vault update. Execute reads the backup metadata from the workflow
 * context and groups every snapshot's storage resources by storage system and volume. For each
 * group it queries SnapMirror status, resolves the snapshot UUID and updates the data_protection
 * and vault relationships through the private helpers, which retry each update. Afterwards it
 * marks each backup component as secondary from the collected UUIDs.
 */
namespace SnapMgrCoreService.Workflows.Activities.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Pelnetia.ServiceProviders;
    using SMCoreContracts;
    using SnapMgrContracts;
    using SnapMgrContracts.Workflow;
    using SnapMgrCoreService.Workflows.Common;
    using SnapMgrHelper;
    using SnapManagerJobs;

    /// <summary>
    ///     ReplicationActivity.
    /// </summary>
    public class ReplicationActivity : SmActivity
    {
        /// <summary>
        ///     Constructer.
        /// </summary>

        public ReplicationActivity()
        {
            Name = "Replicating to Secondary";
            ContinueOnError = true;
        }

        /// <summary>
        ///     CanExecute
        /// </summary>

        public override bool CanExecute(SmWorkflowContext workflow, SmRequest request)
        {
            // first we will decide to perform this activty based on the policy associated with backup operation.
            var smSnapshotRequest = request as SmCreateBackupRequest;
            // Any request that is not a create-backup request is rejected, so the step never runs
            // for other operations.
            if (smSnapshotRequest == null)
            {
                return false;
            }
            // The policy on the request, not any context value, decides whether replication
            // happens.
            return IsReplicationEnabled(smSnapshotRequest.Policy);
        }

        public static bool IsReplicationEnabled(SmPolicy policy)
        {
            var backupPolicy = policy as SmBackupPolicy;
            LogUtility.WriteLog(eLogLevel.Verbose, string.Format("ReplicationActivity - UpdateSnapMirror ({0}), UpdateSnapVault ({1})", backupPolicy.ApplySnapMirrorUpdate.GetValueOrDefault(), backupPolicy.ApplySnapvaultUpdate));
            // True when either flag is set; a null ApplySnapMirrorUpdate counts as false through
            // GetValueOrDefault.
            return backupPolicy.ApplySnapMirrorUpdate.GetValueOrDefault() || backupPolicy.ApplySnapvaultUpdate;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("ReplicationActivity Started");
            //based on the createbackup request input parameters we will be deciding to perform snapmirror/snapvault operations
            Result = new SMResult();
            try
            {
                var smSnapshotRequest = request as SmCreateBackupRequest;
                if (smSnapshotRequest == null)
                {
                    Result.Set(-1, "Invalid request type, must be a create backup request.");
                    return Result;
                }

                // A backup name stored in the context under "BackupName" wins over the name on the
                // request. This name is used for the UUID lookup, the vault label and the vault
                // update.
                var backupName = workflowContext.Contains("BackupName") ? workflowContext.Get<string>("BackupName") : smSnapshotRequest.BackupName;
                // The metadata must already be in the context under "GET_METADATA"; without it the
                // step ends with -1 before any replication.
                var backupInfo = workflowContext.Get<SmBackupInfo>("GET_METADATA");
                if (backupInfo == null)
                {
                    Result.Set(-1, "Unable to find BackupMetadata from the context.");
                    return Result;
                }

                // The primary backup is listed first, followed by the co-backups, so their
                // snapshots are handled together.
                var backups = new List<SmBackup> { backupInfo.PrimaryBackup };
                backups.AddRange(backupInfo.CoBackups);

                //retrive all the storage resources from co/primary backups
                var storageGroupings = from backup in backups
                                       from backupComponent in backup.BackupComponents
                                       from smSnapshot in backupComponent.SmSnapshots
                                       from storageResource in smSnapshot.SnapshotLocator.StorageFootprint.StorageSystemResources
                                       group new { storageResource, smSnapshot.SnapshotLocator }
                                           by new { StorageVolume = storageResource.GetStorageVolume(), StorageName = storageResource.GetStorageSystem() }
                                       into storageGroup
                                       select storageGroup;

                // The job task is only used to post the "no destination" subtasks below.
                var job = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);
                // Each group is one storage system and volume pair, so status, UUID and updates
                // are requested once per volume even when several snapshots live on it. A failing
                // group is recorded in Result and the loop goes on to the next one.
                foreach (var storageGroup in storageGroupings)
                {
                    LogUtility.WriteLog(eLogLevel.Verbose, string.Format("ReplicationActivity - Storage : {0}, Volume : {1}, Snapshot : {2}", storageGroup.Key.StorageName, storageGroup.Key.StorageVolume, backupName));

                    var snapshotLocatorInfo = new SmSnapshotLocatorInfo
                    {
                        Storage = storageGroup.Key.StorageName,
                        Volume = storageGroup.Key.StorageVolume
                    };
                    // The locator info for this storage and volume is added to every snapshot
                    // locator in the group before any storage call. A group that later fails or is
                    // skipped therefore keeps an entry without a VersionUuid, which the
                    // IsSecondary check at the end reads.
                    storageGroup.ForEach(item => item.SnapshotLocator.SnapshotInfos.Add(snapshotLocatorInfo));

                    SDSnapmirrorGetStatusResponse snapmirrorStatus;

                    var result = ReplicationHelper.GetSnapmirrorStatus(storageGroup.Key.StorageName, storageGroup.Key.StorageVolume, request, out snapmirrorStatus);
                    if (result.Failed())
                    {
                        Result.Update(result._message, -1);
                        continue;
                    }

                    // A null or empty status list is not an error: a Completed subtask is posted
                    // and the group is skipped with no UUID lookup.
                    if (snapmirrorStatus.StorageVolumeSnapMirrorStatus == null || !snapmirrorStatus.StorageVolumeSnapMirrorStatus.Any())
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, "No SnapMirror destination(s) found.");

                        SmUpdateJobStatusHelper.CreateSubTask(job,
                                 string.Format("No SnapMirror destination found for {0} : {1}", 
                                               storageGroup.Key.StorageName, 
                                               storageGroup.Key.StorageVolume), SmJobStatus.Completed).Post();
                        continue;
                    }

                    // Get the snapshot uuid for replication
                    //
                    string versionUuid;
                    // The UUID is looked up by the backup name on this storage and volume; a
                    // failure skips the mirror and vault updates for the group.
                    result = StorageHelper.GetSnapshotUUID(storageGroup.Key.StorageName, storageGroup.Key.StorageVolume, backupName, (smSnapshotRequest), out versionUuid);

                    if (result.Failed())
                    {
                        Result.Update(result._message, -1);
                        continue;
                    }
                    // Update the version UUID
                    //
                    snapshotLocatorInfo.VersionUuid = versionUuid;

                    var backupPolicy = smSnapshotRequest.Policy as SmBackupPolicy;

                    // Support for snapmirror SAL call
                    //
                    if (backupPolicy.ApplySnapMirrorUpdate.GetValueOrDefault())
                    {
                        // Only relationships of type "data_protection" get the mirror update, and
                        // no source snapshot name is passed for them.
                        var snapmirrorRelationships = ReplicationHelper.FilterSnapmirrorRelationships(snapmirrorStatus, "data_protection");
                        if (snapmirrorRelationships.Count > 0)
                        {
                            // A null retry count becomes 0, which still allows one attempt in
                            // SalUpdateSnapMirror.
                            result = UpdateSnapMirror(snapmirrorRelationships, backupPolicy.MirrorVaultUpdateRetryCount.GetValueOrDefault(), smSnapshotRequest);

                            if (result.Failed())
                            {
                                Result.Update(result._message, -1);
                            }

                            // HasMirror is set whenever matching relationships exist, even if the
                            // update above failed.
                            snapshotLocatorInfo.HasMirror = true;
                        }
                    }

                    // Support for snapvault SAL call
                    //
                    if (backupPolicy.ApplySnapvaultUpdate)
                    {
                        // Vault updates use only relationships of type "vault".
                        var snapmirrorRelationships = ReplicationHelper.FilterSnapmirrorRelationships(snapmirrorStatus, "vault");
                        if (snapmirrorRelationships.Count == 0)
                        {
                            // With no vault relationship the rest of this group is skipped; the
                            // mirror update above has already run.
                            continue;
                        }

                        // The label is set on the named snapshot before the vault update, and only
                        // when the policy gives a non-empty label.
                        if (!string.IsNullOrEmpty(backupPolicy.SnapVaultLabel))
                        {
                            result = SetSnapshotLabel(storageGroup.Key.StorageName, storageGroup.Key.StorageVolume, backupName, backupPolicy.SnapVaultLabel, smSnapshotRequest);
                            if (result.Failed())
                            {
                                Result.Update(result._message, -1);
                            }
                        }

                        // Unlike the mirror update, the backup name is passed as the source
                        // snapshot name.
                        result = UpdateSnapMirror(snapmirrorRelationships, backupPolicy.MirrorVaultUpdateRetryCount.GetValueOrDefault(), smSnapshotRequest, backupName);
                        if (result.Failed())
                        {
                            Result.Update(result._message, -1);
                        }

                        // As with HasMirror, HasArchive reflects that vault relationships exist,
                        // not that the update worked.
                        snapshotLocatorInfo.HasArchive = true;
                    }
                }

                // A component is secondary only when every snapshot info on every snapshot locator
                // has a non-empty VersionUuid. One skipped or failed volume clears the flag. A
                // component with no snapshots is marked secondary, because All is true on an empty
                // sequence.
                backups.ForEach(backup =>
                                backup.BackupComponents.ForEach(
                                    component =>
                                    component.IsSecondary =
                                    component.SmSnapshots.All(
                                        snapshot =>
                                        snapshot.SnapshotLocator.SnapshotInfos.All(
                                            snapshotInfo => !string.IsNullOrEmpty(snapshotInfo.VersionUuid)))));
            } 
            catch (Exception e)
            {
                // Any exception replaces the whole result, including failures already recorded for
                // earlier groups.
                Result = e.ToResult("Execute");
            }

            finally
            {
                LogUtility.WriteLog("ReplicationActivity End");
            }

            return Result;
        }

        #region Private methods

        /// <summary>
        /// Sets a label on one snapshot, found by storage system, volume and snapshot name, through
        /// the snapshot management provider.
        /// </summary>
        private SMResult SetSnapshotLabel(string storageName, string volumeName, string snapshotName, string label, SmRequest request)
        {
            LogUtility.WriteLog(string.Format("ReplicationActivity - SnapVaultLabel : {0}", label));
            var result = new SMResult();
            var snapshotLocator = new SnapshotLocator
            {
                StorageSystemName = storageName,
                StorageVolumeName = volumeName,
                SnapshotName = snapshotName
            };
            var snapshotMgmtServiceProvider = new SnapshotManagementServiceProvider();
            var setSnapshotLabelRequest = new SetSnapshotLabelRequest
            {
                Label = label,
                SnapLocator = snapshotLocator,
                UserOperationContext = request.UserOperationContext
            };
            // The request's job is copied only when one is present.
            if ((request != null) && (request.Job != null))
            {
                setSnapshotLabelRequest.Job = request.Job;
            }
            var setSnapshotLabelResponse = snapshotMgmtServiceProvider.SetSnapshotLabel(setSnapshotLabelRequest);
            // Failure is reported only when the response carries a message with a non-zero
            // SDError. A null response or a missing message yields the default SMResult.
            if ((setSnapshotLabelResponse != null) &&
                (setSnapshotLabelResponse.SnapshotSetAttributesResult != null) &&
                (setSnapshotLabelResponse.SnapshotSetAttributesResult.Message != null) &&
                (setSnapshotLabelResponse.SnapshotSetAttributesResult.Message.SDError != 0))
            {
                var message = string.Format("ReplicationActivity - SetSnapshotLabel failed : {0}, {1}",
                                            setSnapshotLabelResponse.SnapshotSetAttributesResult.Message.SDError,
                                            setSnapshotLabelResponse.SnapshotSetAttributesResult.Message.Message);
                result.Set(-1, message);
            }
            return result;
        }

        /// <summary>
        /// Sends an update for one relationship and retries failed sends. The loop condition n++
        /// &lt; retryCount gives retryCount + 1 attempts. For retryCount 2, n is 0, 1 and 2 when
        /// the condition is checked, so it stops after the third failure.
        /// </summary>
        private SMResult SalUpdateSnapMirror(SnapMirrorRelationship snapmirrorRelationship, int retryCount, SmRequest request,
                                             string snapshotName = "")
        {
            var n = 0;
            var result = new SMResult();
            do
            {
                LogUtility.WriteLog(string.Format("ReplicationActivity - UpdateSnapMirror : {0}{1}", Environment.NewLine, SmSerializer.Serialize(snapmirrorRelationship, false)));
                var updateRequest = new SDSnapmirrorUpdateRequest
                {
                    SourceSnapshotName = snapshotName,
                    UserOperationContext = request.UserOperationContext,
                    SnapMirrorRelationships = new[] { snapmirrorRelationship }
                };
                // The job is attached only when the request has one. It is also passed to the
                // completion monitor below.
                if ((request != null) && (request.Job != null))
                {
                    updateRequest.Job = request.Job;
                }
                var snapRemoteServiceProvider = new SDSnapRemoteServiceProvider();
                var snapmirrorUpdateResponse = snapRemoteServiceProvider.SDSnapmirrorUpdate(updateRequest);
                // A non-zero SDError records the failure, and continue jumps to the loop condition
                // to retry. Only the last failure message is kept.
                if ((snapmirrorUpdateResponse.Message != null) && (snapmirrorUpdateResponse.Message.SDError != 0))
                {
                    var message = string.Format("ReplicationActivity - Failed with SDError ({0}) - {1}", snapmirrorUpdateResponse.Message.SDError,
                                                snapmirrorUpdateResponse.Message.Message);
                    result.Set(-1, message);
                    continue;
                }
                // After a send is accepted, the completion monitor is called with the same request
                // before the method reports success.
                ReplicationHelper.SnapMirrorCompletionMonitor.Monitor(updateRequest, request.Job);
                LogUtility.WriteLog("ReplicationActivity - UpdateSnapMirror completed sucessfully");
                // Success returns a fresh result, so failures from earlier attempts are dropped.
                return new SMResult();
            } while (n++ < retryCount);
            return result;
        }

        /// <summary>
        /// Updates every relationship in the list, even after one fails, and combines their
        /// failures into one result.
        /// </summary>
        private SMResult UpdateSnapMirror(List<SnapMirrorRelationship> snapmirrorRelationships, int retryCount,
                                          SmRequest request, string snapshotName = "")
        {
            var result = new SMResult();
            foreach (var snapmirrorRelationship in snapmirrorRelationships)
            {
                var salResult = SalUpdateSnapMirror(snapmirrorRelationship, retryCount, request, snapshotName);
                if (salResult.Failed())
                {
                    // The error code is set to -1 directly before Update is called.
                    result._errorCode = -1;
                    // When the failed result has no message, a default text is set first.
                    if (string.IsNullOrEmpty(salResult._message))
                    {
                        result._message = "UpdateSnapMirror Failed. ";
                    }
                    result.Update(salResult._message, -1);

                    // Mark snapmirror as failed
                    //
                    var updateRequest = new SDSnapmirrorUpdateRequest
                    {
                        SourceSnapshotName = snapshotName,
                        UserOperationContext = request.UserOperationContext,
                        SnapMirrorRelationships = new[] { snapmirrorRelationship }
                    };

                    // The failed relationship is passed to MarkSnapmirrorAsFailed in a new request
                    // built with the same snapshot name and user context. The job is handed over
                    // separately, not inside this request.
                    ReplicationHelper.SnapMirrorCompletionMonitor.MarkSnapmirrorAsFailed(updateRequest, request.Job);
                }
            }
            return result;
        }
        #endregion
    }
}
