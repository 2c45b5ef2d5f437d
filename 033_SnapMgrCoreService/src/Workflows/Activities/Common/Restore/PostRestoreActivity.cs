using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Common.Restore;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.Common.Restore
{
    /// <summary>
    /// Instantiates appropriate restore strategy and runs the post restore step
    /// </summary>
    public class PostRestoreActivity : SmActivity
    {
        /// <summary>
        /// ContinueOnError lets the workflow go on to later steps when post restore fails.
        /// </summary>
        public PostRestoreActivity()
        {
            this.Name = "Post Restore";
            this.ContinueOnError = true;
        }

        /// <summary>
        /// Executes the post restore
        /// </summary>
        /// <param name="workflowContext"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("PostRestoreActivity Started");
            Result = new SMResult();
            try
            {
                // Get the recovery request
                SmRecoveryRequest recoveryRequest = (SmRecoveryRequest) request;

                // Get the restore strategy from the request
                IRestoreStrategy restoreStrategy =
                    RestoreFactory.GetApplicationRestoreStrategy(recoveryRequest);

                // No strategy exists for this application, so the step fails with -1 and never
                // calls PostRestore.
                if (restoreStrategy == null)
                {
                    Result.Set(-1, "Unable to determine the restore strategy");
                    return Result;
                }

                // Set information required by the strategy
                SmPostRestoreRequest postRestoreRequest = new SmPostRestoreRequest
                {
                    Job = request.Job,
                    HostEx = request.HostEx,
                    RequestID = request.Job.Id,
                    BackupInfo = recoveryRequest.BackupInfo,
                    UserOperationContext = request.UserOperationContext
                };

                // Call the strategy to do the operation

                SmPostRestoreResponse postRestoreResponse = restoreStrategy.PostRestore(workflowContext, recoveryRequest,
                                                                                      postRestoreRequest);

                // IsValidResponse writes any failure into Result, so returning Result here passes
                // on the strategy's error.
                if (RestoreHelper.IsValidResponse(postRestoreResponse, Result) == false)
                {
                    return Result;
                }
            }
            catch (Exception e)
            {
                // Any exception, including a bad cast or a null Job, becomes a failed result
                // instead of propagating.
                Result = e.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("PostRestoreActivity Done");
            }

            return Result;
        }

        /// <summary>
        /// Cancel the operation
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
