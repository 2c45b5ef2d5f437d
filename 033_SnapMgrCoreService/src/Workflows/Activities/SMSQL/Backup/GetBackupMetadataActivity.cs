/*
 * Builds the metadata record for one backup group after the snapshot step. It asks the local SQL
 * plugin's GetMetadata endpoint for the primary backup, stamps it with job, time, type, name,
 * policy and protection group from the create-backup request, and appends components for resources
 * that could not be selected. When the context holds "IsVirtualized", a second backup from the
 * hypervisor service is added as a co-backup. Execute then attaches snapshot entries to each
 * database component, using the "GroupedResources" and "BackupName" context entries written by
 * GroupingActivity, and stores the whole record under "GET_METADATA".
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;


namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    public class GetBackupMetadataActivity : SmActivity
    {
        public GetBackupMetadataActivity()
        {
            Name = "Get Backup Metadata";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("GetBackupMetadataActivity Started");

            Result = new SMResult();
            try
            {
                SMResult smResult = new SMResult();
                // A failed plugin result is recorded in this activity's result but does not stop
                // the method: the returned backup, possibly the empty placeholder from
                // GetPluginMetadata, still gets storage details and is stored in the context.
                var backupInfo = GenerateBackupMetadata(workflowContext, request, out smResult);
                if (smResult.Failed())
                    Result.Set(-1, smResult._message);
                SetStorageDetailsToBackupComponents(backupInfo.PrimaryBackup,workflowContext);
                // Runs even when the plugin result failed; an exception anywhere above skips it,
                // leaving any earlier value under this key in place.
                workflowContext.Set("GET_METADATA", backupInfo);
            }
            catch (Exception ex)
            {
                Result = ex.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("GetBackupMetadataActivity Done");
            }

            return Result;
        }

        /// <summary>
        /// Builds a GetMetadata request and calls the SQL plugin over HTTP on localhost. With
        /// forceLastIteration true, the job is left null and IsLastIteration is sent as "True";
        /// otherwise the job id and the context's IsLastIteration flag are sent. The response is
        /// never null: a null response or a missing backup is replaced with an empty one whose
        /// result is set to -1, so callers can read Result and Backup without checks.
        /// </summary>
        public SmGetMetadataResponse GetPluginMetadata(SmWorkflowContext context, SmRequest request, bool forceLastIteration = false)
        {
            var metaRequest = new SmGetMetadataRequest()
            {
                Job = forceLastIteration ? null : new SmJob() { Id = request.Job.Id },
                UserOperationContext = request.UserOperationContext
            };
            metaRequest.Context["IsLastIteration", SnapMgrContracts.Types._bool] = forceLastIteration ? forceLastIteration.ToString() : context.Get<bool>("IsLastIteration").ToString();
            // The name is sent only when the context already holds one, such as the per-group name
            // GroupingActivity sets; otherwise the plugin gets no backup name.
            if (context.Contains("BackupName"))
            {
                metaRequest.Context["BackupName", SnapMgrContracts.Types._str] = context.Get<string>("BackupName");
            }

            var pluginResponse = RestAdapter.InvokeUrl<SmGetMetadataRequest, SmGetMetadataResponse>(metaRequest, SmPluginCode.SMSQL, "SqlProtectionService", "GetMetadata", "http", "localhost", false, true);
            if (pluginResponse == null)
            {
                pluginResponse = new SmGetMetadataResponse();
                pluginResponse.Result.Set(-1, "Invalid backup metadata response.");
            }
            // Checked separately from the null response, so a response that arrived without a
            // backup still gets an empty SmBackup and a -1 result.
            if (pluginResponse.Backup == null)
            {
                pluginResponse.Backup = new SmBackup();
                pluginResponse.Result.Set(-1, "Invalid backup in backup metadata response.");
            }

            return pluginResponse;
        }

        /// <summary>
        /// Gets the virtualization plugin metadata.
        /// </summary>
        /// <param name="workflowContext">The workflow context.</param>
        /// <param name="request">The request.</param>
        /// <returns>SmGetMetadataResponse.</returns>
        private SmGetMetadataResponse GetVirtualizationPluginMetadata(SmWorkflowContext workflowContext, SmRequest request)
        {
            // The app objects come from the context's "IsVirtualized" entry, the host name from
            // the SMSServerURL app setting and the host id from the request; RequestID is 0 when
            // the request has no job. Unlike GetPluginMetadata, a null response is returned as is
            // and handled by the caller.
            var metaRequest = new SmGetMetadataRequest
            {
                UserOperationContext = request.UserOperationContext,
                RequestID = request.Job == null ? 0 : request.Job.Id,
                AppObjects = workflowContext.Get<List<SmObject>>("IsVirtualized"),
                HostEx =
                {
                    HostName = ConfigurationManager.AppSettings["SMSServerURL"],
                    HostId = request.HostEx.HostId
                }
            };

            var pluginResponse = SmsRestHelper.Post<SmGetMetadataRequest, SmGetMetadataResponse>(metaRequest, "HypervisorService.svc", "GetBackupMetadata", false);
            return pluginResponse;
        }

        private SmBackupInfo GenerateBackupMetadata(SmWorkflowContext workflowContext, SmRequest request, out SMResult result)
        {
            var backupInfo = new SmBackupInfo();

            // The cast throws InvalidCastException for any other request type, and Execute's catch
            // turns that into a failed result.
            var createBackupRequest = (SmCreateBackupRequest)request;

            #region SQL/Plugin Backup
            var pluginResponse = GetPluginMetadata(workflowContext, request);
           
            result = pluginResponse.Result;
            backupInfo.PrimaryBackup = pluginResponse.Backup;
            // These fields overwrite whatever backup the plugin returned, including the empty
            // placeholder on failure; the time is the local server time when this activity runs.
            backupInfo.PrimaryBackup.JobId = request.Job.Id;
            backupInfo.PrimaryBackup.BackupTime = DateTime.Now;
            backupInfo.PrimaryBackup.BackupType = workflowContext.Get<bool>("IsLogBackup") ? "Log Backup" : "Full Backup";
            backupInfo.PrimaryBackup.BackupName = createBackupRequest.BackupName;
            backupInfo.PrimaryBackup.PolicyName = createBackupRequest.Policy.Name;
            backupInfo.PrimaryBackup.ProtectionGroupName = createBackupRequest.ProtectionGroup.Name;

            // Resources that GroupingActivity placed in the non-selectable list become extra
            // components carrying their own failure result, so the backup records them next to the
            // databases the plugin reported.
            var failedResources = workflowContext.Get<List<SmObjectOperationResult>>("FailedResources");
            if (failedResources.Any())
            {
                backupInfo.PrimaryBackup.BackupComponents.AddRange(
                    failedResources.Select(resource => new SmBackupComponentInfo()
                    {
                        Result = resource.Result,
                        ComponentObject = resource.Target
                    }));
            }
            #endregion SQL/Plugin Backup

            // Only the presence of the "IsVirtualized" key decides this, not its value; without it
            // the method ends with just the primary backup.
            if (!workflowContext.Contains("IsVirtualized")) return backupInfo;

            #region SQLPlugin Backup
            var pluginVirtualizationResponse = GetVirtualizationPluginMetadata(workflowContext, request);
            // A missing virtualization response marks the out result failed but still returns the
            // primary backup, so Execute continues with it.
            if (pluginVirtualizationResponse == null || pluginVirtualizationResponse.Backup == null)
            {
                result.Set(-1, "Invalid virtualization backup metadata.");
                return backupInfo;
            }

            var coBackup = pluginVirtualizationResponse.Backup;
            coBackup.BackupTime = DateTime.Now;
            coBackup.JobId = createBackupRequest.Job.Id;
            coBackup.BackupName = createBackupRequest.BackupName;
            coBackup.PolicyName = createBackupRequest.Policy.Name;
            coBackup.ProtectionGroupName = createBackupRequest.ProtectionGroup.Name;

            backupInfo.CoBackups.Add(coBackup);
            #endregion SQLPlugin Backup

            return backupInfo;
        }
        /// <summary>
        /// Sets storage details to backup components
        /// </summary>
        /// <param name="backup">The backup object</param>
        /// <param name="workflowContext">The workflowContext object</param>
        private void SetStorageDetailsToBackupComponents(SmBackup backup, SmWorkflowContext workflowContext)
        {
            //Fetch discovered instance to look for database
            var discoveredResources = workflowContext.Get<List<SmObjectOperationResult>>("GroupedResources");
            // A look up dictionary to get the information for each database
            var indexedResources = discoveredResources.ToDictionary(item => item.Target.Id, item => item);

            // ToDictionary above throws ArgumentException if two grouped resources share a target
            // id, which Execute's catch reports as a failure. The snapshot name is the per-group
            // BackupName, e.g. "Nightly_2" for the second full-backup group.
            string snapshotName = workflowContext.Get<string>("BackupName");

            // Each component is skipped if it is null, if its object is not an SmSqlDb (logged),
            // or if its id is not among the grouped resources (logged); only matching databases
            // get snapshot entries.
            backup.BackupComponents.ForEach(backupComponent =>
                {
                    if (backupComponent == null)
                        return;

                    var backupDatabase = backupComponent.ComponentObject as SmSqlDb;
                    if (backupDatabase == null)
                    {
                        LogUtility.WriteLog("Invalid backup component type - " + backupComponent.ComponentObject.GetType().Name);
                        return;
                    }

                    SmObjectOperationResult requestDatabase;
                    if (!indexedResources.TryGetValue(backupDatabase.Id, out requestDatabase))
                    {
                        LogUtility.WriteLog(
                            "GetBackupMetadataActivity Unable to find database - " + backupDatabase.Id);
                        return;
                    }

                    // The component's result is replaced by the result the grouped resource
                    // gathered earlier in the chain, such as the quiesce result merged by
                    // QuiesceActivity.
                    backupComponent.Result = requestDatabase.Result;

                    // Storage groups are read from the grouped resource's database, and each one
                    // becomes one snapshot entry holding its files and storage footprint; e.g. a
                    // database whose files lie in two storage groups yields two entries.
                    var database = (SmSqlDb) requestDatabase.Target;
                    database.AppFileStorageGroups.ForEach(appFileStorageGroup =>
                                                          {
                                                              var smSnapshot = new SmSnapshotInfo();
                                                              smSnapshot.AppFiles = appFileStorageGroup.Files;
                                                              smSnapshot.SnapshotLocator.SnapshotName = snapshotName;
                                                              smSnapshot.SnapshotLocator.StorageFootprint = appFileStorageGroup.StorageFootPrint;
                                                              backupComponent.SmSnapshots.Add(smSnapshot);});
                    // The list emptied here is the one on the component's own object, after the
                    // groups read just above have been copied into snapshot entries.
                    backupDatabase.AppFileStorageGroups.Clear();
                });
        }
    }
}
