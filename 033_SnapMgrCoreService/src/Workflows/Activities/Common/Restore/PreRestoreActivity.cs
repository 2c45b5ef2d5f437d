/*
 * Runs the pre-restore step of a restore workflow. It casts the request to SmRecoveryRequest and
 * asks RestoreFactory for the application's restore strategy. It then builds an
 * SmPreRestoreRequest from the job, host, backup info, user context and a new restore context that
 * carries the recovery configuration, and passes it to the strategy's PreRestore. Every outcome,
 * including exceptions, is reported through the activity's Result rather than thrown.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Common.Restore;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.Common.Restore
{
    /// <summary>
    /// Instantiates appropriate restore strategy and runs the pre restore step
    /// </summary>
    public class PreRestoreActivity : SmActivity
    {
        public PreRestoreActivity()
        {
            this.Name = "Pre Restore";
            // ContinueOnError is set to true on this activity.
            this.ContinueOnError = true;
        }

        /// <summary>
        /// Executes the pre restore
        /// </summary>
        /// <param name="workflowContext"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("PreRestoreActivity Started");
            Result = new SMResult();
            try
            {
                // Get the recovery request
                SmRecoveryRequest recoveryRequest = (SmRecoveryRequest) request;

                // Get the restore strategy from the request
                IRestoreStrategy restoreStrategy =
                    RestoreFactory.GetApplicationRestoreStrategy(recoveryRequest);

                // A null strategy produces a result with code -1; the finally block still logs
                // completion.
                if (restoreStrategy == null)
                {
                    Result.Set(-1, "Unable to determine the restore strategy");
                    return Result;
                }

                // Set information required by the strategy
                SmPreRestoreRequest preRestoreRequest = new SmPreRestoreRequest
                {
                    Job = request.Job,
                    HostEx = request.HostEx,
                    RequestID = request.Job.Id,
                    BackupInfo = recoveryRequest.BackupInfo,
                    UserOperationContext = request.UserOperationContext,
                    RestoreContext = new SmRestoreContext()
                    {
                        Configuration = recoveryRequest.Configuration
                    }   
                };

                // Call the strategy to do the operation

                SmPreRestoreResponse preRestoreResponse = restoreStrategy.PreRestore(workflowContext, recoveryRequest,
                                                                                      preRestoreRequest);

                // RestoreHelper.IsValidResponse receives Result together with the strategy
                // response, so the helper can write the outcome into it. Both branches return the
                // same Result.
                if (RestoreHelper.IsValidResponse(preRestoreResponse, Result) == false)
                {
                    return Result;
                }
            }
            catch (Exception e)
            {
                // A request that is not an SmRecoveryRequest fails the cast and ends up here. So
                // does any exception from the factory or the strategy, and Result is replaced by
                // the converted exception.
                Result = e.ToResult("Execute");
            }
            finally
            {
                // Runs on every exit, including the early returns inside the try.
                LogUtility.WriteLog("PreRestoreActivity Done");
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
