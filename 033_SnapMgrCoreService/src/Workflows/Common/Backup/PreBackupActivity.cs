/*
 * Sends a pre-backup request carrying only the job id to the SQL plugin's SqlProtectionService
 * PreBackup call, as the counterpart of PostBackupActivity. The step's result changes only when
 * something throws, in which case ToResult builds it from the exception.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;

namespace SnapMgrCoreService.Workflows.Common.Backup
{
    public class PreBackupActivity : SmActivity
    {
        public PreBackupActivity()
            : base()
        {
            Name = "Preparing for Backup";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("PreBackupActivity Begin");

            Result = new SMResult();
            try
            {
                SmPreBackupRequest preRequest = new SmPreBackupRequest();
                // request.Job must be non-null. A null job throws here, and the catch turns that
                // into the result.
                preRequest.Job.Id = request.Job.Id;
                var smPreBackupResponse = SnapMgrHelper.RestAdapter.InvokeUrl<SmPreBackupRequest, SmPreBackupResponse>
                (
                    preRequest, SmPluginCode.SMSQL,
                    "SqlProtectionService", "PreBackup"
                );
            }
            catch (Exception ex)
            {
                // The exception replaces the fresh Result with one built by ToResult, which is
                // tagged with the method name.
                Result = ex.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("PreBackupActivity Done");
            }
            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
