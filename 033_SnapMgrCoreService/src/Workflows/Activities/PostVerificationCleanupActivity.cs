/*
 * Workflow step that asks the SQL plugin's protection service to run post-verification cleanup for
 * the current job. A failed call becomes a -1 result instead of an exception.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using System;

namespace SnapMgrCoreService.Workflows.Activities
{
    /// <summary>
    /// Post Verification Cleanup Activity
    /// </summary>
    public class PostVerificationCleanupActivity : SmActivity
    {
        public PostVerificationCleanupActivity()
        {
            Name = "Post Verification Cleanup";
            // Marked continue-on-error, so a failure here counts as a warning.
            // BackupCleanupActivity skips failure registration for activities flagged this way.
            ContinueOnError = true;
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="workflowContext"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMCoreContracts.SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("[Verification] PostVerificationCleanupActivity Begin");
            Result = new SMResult();

            try
            {
                var postVerificationCleanupRequest = new SmPostVerificationCleanupRequest();
                // Only the job id is copied from the workflow request into the cleanup request.
                postVerificationCleanupRequest.Job.Id = request.Job.Id;
                // The plugin's response is discarded, so only an exception marks this activity as
                // failed.
                RestAdapter.InvokeUrl<SmPostVerificationCleanupRequest, SmPostVerificationCleanupResponse>(postVerificationCleanupRequest, SmPluginCode.SMSQL, SMIDs.SqlProtectionService, "PostVerification");
            }
            catch (Exception ex)
            {
                Result.Set(-1, ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("[Verification] PostVerificationCleanupActivity Done");
            }

            return Result;
        }

        /// <summary>
        /// Cancel
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMCoreContracts.SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
