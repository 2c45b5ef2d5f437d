/*
 * Records a failed backup. It reads the failed activity from the workflow context under JobFailed.
 * Unless that activity was marked to continue on error, it builds backup info from the activity's
 * failed result and registers it through RegisterMetadataActivity.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Common.Backup;
using SnapMgrHelper;
namespace SnapMgrCoreService.Workflows.Activities.VSC.Backup
{
    public class BackupCleanupActivity : SmActivity
    {
        public BackupCleanupActivity()
        {
            Name = "Registering backup failure";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("BackupCleanupActivity Started");
            Result = new SMResult();

            try
            {
                ISmActivity failedActivity = workflowContext.Get<ISmActivity>(WorkflowKeys.JobFailed);

                // A continue-on-error activity counts as a warning, so nothing is registered and
                // the new empty result is returned.
                if (failedActivity.ContinueOnError)
                {
                    LogUtility.WriteLog(eLogLevel.Info, string.Format("Skipping clean-up for activity ({0}) failed with warning ({1}).", failedActivity.Name, failedActivity.Result._message));

                    return Result;
                }

                // The request is treated as a backup-creation request, and the failed activity's
                // result is folded into the backup info.
                SmBackupInfo backupInfo = (request as SmCreateBackupRequest).GenerateBackupInfo(failedActivity.Result);

                // The info is placed under the GetMetadata key for the metadata activity that runs
                // next.
                workflowContext[WorkflowKeys.GetMetadata] = backupInfo;

                RegisterMetadataActivity activity = new RegisterMetadataActivity();
                // The registration's result becomes this activity's result.
                Result = activity.Execute(workflowContext, request);
            }
            catch (Exception ex)
            {
                Result = ex.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("BackupCleanupActivity Done");
            }

            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
