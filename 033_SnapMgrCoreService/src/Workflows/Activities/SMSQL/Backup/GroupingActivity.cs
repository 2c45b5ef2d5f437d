/*
 * Splits the discovered SQL resources into groups through SmDiscoverResourcesSearcher, using the
 * "DatabasePerGroup" size, and runs a per-group activity chain once for each group. Before each
 * run it writes the group's backup name, selectable and non-selectable resources, job task and
 * last-iteration flag into the shared workflow context, which inner activities such as
 * QuiesceActivity and GetBackupMetadataActivity read. A group with only non-selectable resources
 * replaces the chain with a single registration step; because the chain is built once before the
 * loop, that replacement also applies to every later group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SnapMgrCoreService.Workflows.Activities.Common;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    public class GroupingActivity : SmActivity
    {
        public GroupingActivity()
        {
            Name = "Grouping Resources";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("GroupingActivity Started");

            Result = new SMResult();
            try
            {
                var parentTask = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);
                var databasePerGroup = workflowContext.Get<Int32>("DatabasePerGroup");

                var discovery = workflowContext.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");
                
                // The SnapCenter database id reaches the searcher only outside the repository
                // workflow and only when the request context carries the key; otherwise it stays
                // empty.
                string snapCenterDbId = string.Empty;
                if (!workflowContext.GetValueOrDefault("IsSnapCenterRepositoryWorkflow", false))
                    if (request.Context.Context.Data.Exists(x => x.Key == "SnapCenter Database ID"))
                        snapCenterDbId = request.Context["SnapCenter Database ID"].Value;

                // Only the first discovered resource entry's operation results are grouped; First
                // throws if discovery returned no resources.
                var groupingHelper = new SmDiscoverResourcesSearcher(discovery.Resources.First().OperationResults, databasePerGroup, snapCenterDbId);

                var isLogBackup = workflowContext.Get<bool>("IsLogBackup");

                var createBackupRequest = (SmCreateBackupRequest)request;
                InitializeActivities(createBackupRequest, isLogBackup);

                int iteration = 0;
                while (groupingHelper.Next())
                {
                    if (!groupingHelper.SelectableResources.Any() && groupingHelper.NonSelectableResources.Any())
                    {
                        // overwrite operations
                        Activities.Clear();
                        Activities.Add(new RegisterNonSelectableResourcesActivity());
                        // Set only when the very first group has nothing selectable; iteration is
                        // still 0 here because it is incremented in the task check below.
                        if (iteration == 0)
                            workflowContext.Set("NoSelectableResources", true);
                    }

                    // Log backups and a lone full-backup group reuse the parent task; other groups
                    // each get a sub-task such as "Grouping Resources 2". The increment sits after
                    // the short-circuited log check, so iteration counts only full-backup groups:
                    // 1 for the first, 2 for the second.
                    SmJobTask task;
                    // subtask does not support nesting so we reuse the task from the Full/Log backups in the last iteration
                    if (workflowContext.Get<bool>("IsLogBackup") || (iteration++ == 0 && !groupingHelper.HasNext()))
                        task = parentTask;
                    else
                    {
                        task = UpdateJobStatusHelper.CreateSubTask(parentTask, string.Format("{0} {1}", base.Name, iteration), 0, default(SmJobStatus), UpdateStatusMode.UpdateSync);
                        LogUtility.WriteLog("GroupingActivity - Executing " + task.Name);
                    }
                    workflowContext.Set(SmJobWorkflow.Task, task);

                    // Log backups keep the request's name; full-backup groups get a suffix, e.g.
                    // "Nightly" becomes "Nightly_1", then "Nightly_2".
                    var backupName = isLogBackup ? createBackupRequest.BackupName :                                 
                                 string.Format("{0}_{1}", createBackupRequest.BackupName, iteration);
                    workflowContext.Set("BackupName", backupName);
                    workflowContext.Set("GroupedResources", groupingHelper.SelectableResources);
                    workflowContext.Set("FailedResources", groupingHelper.NonSelectableResources);
                    // In a full-and-log run ("MultiIterationBackup" present) the flag equals
                    // IsLogBackup, so PrepareBackupActivity's loop repeats after the full pass and
                    // stops after the log pass; otherwise it is true only for the final group.
                    workflowContext.Set("IsLastIteration", 
                        workflowContext.Contains("MultiIterationBackup") ? 
                        workflowContext.Get<bool>("IsLogBackup") : 
                        !groupingHelper.HasNext());

                    var workflow = new SmJobActivity(base.Activities, null);
                    var groupResult = workflow.Execute(workflowContext, request);
                    // A failed group does not stop the loop; its message is passed to
                    // Result.Update with code 109 and the next group still runs.
                    if (groupResult.Failed())
                    {
                        Result.Update(groupResult._message, 109);
                    }
                }
            }
            catch (Exception ex)
            {
                // Group Activity Exception
                Result = ex.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("GroupingActivity Done");
            }

            return Result;
        }

        /// <summary>
        /// Rebuilds the chain from the SQL policy. Live DBCC verification can be added before
        /// quiesce, after metadata, or both, per IsLiveDBCCEnabled with true and false. A log
        /// backup takes a snapshot only when the policy's CreateLogFolderSnapshot is set, and
        /// replication is added only when a snapshot is taken.
        /// </summary>
        private void InitializeActivities(SmCreateBackupRequest request, bool logBackup)
        {
            Activities.Clear();

            // First throws if the policy has no SmSqlPolicy.
            var sqlPolicy = (SmSqlPolicy) request.Policy.AppPolicies.OfType<SmSqlPolicy>().First();
            if (SqlLiveDbVerifyActivity.IsLiveDBCCEnabled(sqlPolicy, true))
                Activities.Add(new SqlLiveDbVerifyActivity()); //VERIFY

            Activities.Add(new RunPreScriptsActivity());
            Activities.Add(new QuiesceActivity());

            bool createSnapshot = logBackup ? sqlPolicy.CreateLogFolderSnapshot: true;
            if (createSnapshot)
            {
                Activities.Add(new SnapMgrCoreService.Workflows.Common.Backup.SnapshotActivity());
            }

            Activities.Add(new UnquiesceActivity());
            Activities.Add(new GetBackupMetadataActivity());

            if (SqlLiveDbVerifyActivity.IsLiveDBCCEnabled(sqlPolicy, false))
                Activities.Add(new SqlLiveDbVerifyActivity()); //VERIFY

            if (createSnapshot && ReplicationActivity.IsReplicationEnabled(request.Policy))
            {
                Activities.Add(new SnapMgrCoreService.Workflows.Activities.Common.ReplicationActivity());
            }

            Activities.Add(new SnapMgrCoreService.Workflows.Common.Backup.RegisterMetadataActivity());

            if (SqlUtmRetention.IsUtmRetentionEnabled(sqlPolicy))
                Activities.Add(new SqlUtmRetention());

            Activities.Add(new RunPostScriptsActivity());
        }

    }
}
