/*
 * Runs the SQL plug-in's post-restore cleanup as one workflow activity by sending the current
 * job's id to the SqlRecoveryService PostRestoreCleanup operation on the local host. Any exception
 * from the call is turned into the activity's Result instead of being thrown. The service's
 * response is not inspected, so a call that returns normally leaves a new, empty SMResult.
 */
using System;
using SMCoreContracts;
using SnapMgrHelper;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;

namespace SnapMgrCoreService.Workflows.Activities
{
      public class PostRestoreCleanupActivity : SmActivity
        {


            public PostRestoreCleanupActivity()
            {
                Name = "Post Restore Cleanup";
                ContinueOnError = true;
            }
        
            public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
            {
                LogUtility.WriteLog("PostRestoreCleanupActivity Begin");
                Result = new SMResult();
                try
                {
                    SmPostRestoreCleanupRequest restoreCleanupRequest = new SmPostRestoreCleanupRequest();
                    // Only the job id is copied from the incoming request; nothing else about the
                    // restore is sent.
                    restoreCleanupRequest.Job.Id = request.Job.Id;

                    RestAdapter.InvokeUrl<SmPostRestoreCleanupRequest, SmPostRestoreCleanupResponse>(restoreCleanupRequest,
                                         SmPluginCode.SMSQL,
                                         "SqlRecoveryService",
                                         "PostRestoreCleanup",
                                         "http",
                                         "localhost",
                                         false,
                                         true);

                }
                catch (Exception e)
                {
                    Result = SmExceptionHandler.ToResult(e, "Execute");
                }
                finally
                {
                    LogUtility.WriteLog("PostRestoreCleanupActivity Done");
                }
                return Result;
            }

            public override SMResult Cancel(SmRequest request)
            {
                // Cancellation is not offered; calling Cancel always throws.
                throw new NotSupportedException();
            }
    }
}
