/*
 * Top-level SQL backup activity: runs discovery, two license checks and GroupingActivity as one
 * chain, once for a plain full or log backup and twice when the policy asks for full-and-log. The
 * "MultiIterationBackup" context key drives the second pass: the first pass sets it with a "Full
 * Backup" sub-task, and on the next loop its presence switches the settings to a log backup with a
 * "Log Backup" sub-task and an int.MaxValue group size. GroupingActivity sets IsLastIteration,
 * which decides whether the loop repeats.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    /// <summary>
    /// This is the main/master activity for backup workflow. This activity is responsible for:
    /// 1. Discovering the database/instance resources that are registered
    /// 2. Grouping of resources basis 'MaxDbConcurrentBackup'
    /// 3. Quiesce and UnQuiesce
    /// 4. Taking snapshot of the respective volume
    /// 5. Registring backup metadata
    /// </summary>
    public class PrepareBackupActivity : SmActivity
    {
        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public PrepareBackupActivity()
        {
            Name = "Creating SQL Backup";
            ContinueOnError = true;

            Activities.Add(new DiscoverSqlResourcesActivity());
            Activities.Add(new SdwLicenseActivity());
            Activities.Add(new SmsqlLicenseActivity());
            Activities.Add(new GroupingActivity());
        }
        #endregion Constructor

        #region Overrides of SmActivity
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("PrepareBackupActivity Started");
            Result = new SMResult();
            SmJobTask currentParentTask;
            UpdateStatusMode subTaskUpdateMode;

            try
            {
                currentParentTask = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);
                subTaskUpdateMode = SmJobActivity.GetUpdateJobStatusMode(workflowContext);

                do
                {
                    // The key exists only after a full-and-log first pass, so this branch reruns
                    // the same chain as the log pass.
                    if (workflowContext.Contains("MultiIterationBackup"))
                    {
                        // log sql iteration
                        workflowContext.Set("MultiIterationBackup", SmSqlBackupType.LogBackup);
                        workflowContext.Set("IsLogBackup", true);
                        request.Context["IsLogBackup", SnapMgrContracts.Types._bool] = true.ToString();
                        workflowContext.Set(SmJobWorkflow.Task, UpdateJobStatusHelper.CreateSubTask(currentParentTask, "Log Backup", 0, default(SmJobStatus), subTaskUpdateMode));
                        workflowContext.Set("DatabasePerGroup", int.MaxValue);
                    }
                    else
                    {
                        // The cast below throws for a non-create request, and First throws if the
                        // policy has no SmSqlPolicy; both end in the catch.
                        request.PluginCode = SmPluginCode.SMSQL;
                        var createBackupRequest = (SmCreateBackupRequest)request;
                        var sqlPolicy = (SmSqlPolicy) createBackupRequest.Policy.AppPolicies.OfType<SmSqlPolicy>().First();
                        
                        // check for full database iteration
                        if( sqlPolicy.SmSqlBackupType == SmSqlBackupType.FullBackupAndLogBackup)
                        {
                            // Marks the start of a full-and-log run; IsLogBackup stays false for
                            // this pass because the type is not LogBackup.
                            workflowContext.Set("MultiIterationBackup", SmSqlBackupType.FullBackup);
                            workflowContext.Set(SmJobWorkflow.Task, UpdateJobStatusHelper.CreateSubTask(currentParentTask, "Full Backup", 0, default(SmJobStatus), subTaskUpdateMode));
                        }

                        // Get the user chosen backup level, SmSqlBackupType.BackupDatabase/SmSqlBackupType.BackupLog
                        var isLogBackup = sqlPolicy.SmSqlBackupType == SmSqlBackupType.LogBackup;
                        workflowContext.Set("IsLogBackup", isLogBackup);
                        // The flag is written both to the workflow context and, as "True" or
                        // "False", to the request context.
                        request.Context["IsLogBackup", SnapMgrContracts.Types._bool] = isLogBackup.ToString();

                        // database per group
                        workflowContext.Set("DatabasePerGroup", isLogBackup ? int.MaxValue : GetDatabasesPerGroupOrDefault(sqlPolicy));
                    }

                    SmJobActivity activity = new SmJobActivity(Activities, null);
                    // A failed chain result ends the loop even when IsLastIteration is false, so a
                    // failed full pass skips the log pass.
                    Result = activity.Execute(workflowContext, request);

                    if (Result.Failed()) break;

                } while (!workflowContext.Get<bool>("IsLastIteration"));


            }
            catch (Exception ex)
            {
                // Group Activity Exception
                Result = ex.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("PrepareBackupActivity End");
            }

            return Result;
        }
        #endregion Overrides of SmActivity

        /// <summary>
        /// Gives the default batch size when the policy has none.
        /// </summary>
        private int GetDatabasesPerGroupOrDefault(SmSqlPolicy sqlPolicy)
        {
            // A policy without MaxDbConcurrentBackup uses the default constant; any set value,
            // including 0, is returned as is.
            if (sqlPolicy.MaxDbConcurrentBackup == null)
                return ApplicationTypeConstants.DEFAULT_DATABASES_PER_GROUP;
            return sqlPolicy.MaxDbConcurrentBackup.Value;
        }
    }
}
