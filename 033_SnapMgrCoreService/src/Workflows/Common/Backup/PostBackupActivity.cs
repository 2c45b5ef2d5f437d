/*
 * Sends a post-backup request carrying only the job id to the SQL plugin's SqlProtectionService
 * PostBackup call, as the counterpart of PreBackupActivity. The step's result changes only when
 * something throws, in which case ToResult builds it from the exception. The begin and done lines
 * are logged around the call.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;

namespace SnapMgrCoreService.Workflows.Common.Backup
{
    /// <summary>
    /// This is unquiesce/thaw activity
    /// </summary>
    public class PostBackupActivity : SmActivity
    {
        public PostBackupActivity()
            : base()
        {
            Name = "Finalizing Backup";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("PostBackupActivity Begin");

            Result = new SMResult();
            try
            {
                SmPostBackupRequest postRequest = new SmPostBackupRequest();
                // request.Job must be non-null. A null job throws here, and the catch turns that
                // into the result.
                postRequest.Job.Id = request.Job.Id;
                var smPostBackupResponse = SnapMgrHelper.RestAdapter.InvokeUrl<SmPostBackupRequest, SmPostBackupResponse>
                (
                    postRequest, SmPluginCode.SMSQL,
                    "SqlProtectionService", "PostBackup"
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
                LogUtility.WriteLog("PostBackupActivity Done");
            }
            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
