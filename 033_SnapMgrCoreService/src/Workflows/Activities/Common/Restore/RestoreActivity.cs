/*
 * Runs the main restore step of a restore workflow. It resolves the application restore strategy
 * for the SmRecoveryRequest and builds an SmRestoreRequest from the job, host and backup. It
 * registers a synchronous host-plugin interaction for the job and then calls the strategy's
 * Restore. When the final Result is null or failed, it marks file-system restore as failed in the
 * shared workflow context.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Common;
using SnapMgrCoreService.Workflows.Common.Restore;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.Common.Restore
{
    /// <summary>
    /// Instantiates appropriate restore strategy and restores the backup
    /// </summary>
    public class RestoreActivity : SmActivity
    {
        public RestoreActivity()
        {
            this.Name = "Restore";
            this.ContinueOnError = true;
        }

        /// <summary>
        /// Executes the restore
        /// </summary>
        /// <param name="workflowContext"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("RestoreActivity Started");
            Result = new SMResult();
            try
            {
                // Get the recovery request
                SmRecoveryRequest recoveryRequest = (SmRecoveryRequest)request;

                // Get the restore strategy from the request
                IRestoreStrategy restoreStrategy =
                    RestoreFactory.GetApplicationRestoreStrategy(recoveryRequest);

                // Without a strategy the result is set to -1 and returned, and the finally block
                // below still runs.
                if (restoreStrategy == null)
                {
                    Result.Set(-1, "Unable to determine the restore strategy");
                    return Result;
                }

                // Set information required by the strategy
                SmRestoreRequest restoreRequest = new SmRestoreRequest
                {
                    Job = request.Job,
                    HostEx = request.HostEx,
                    RequestID = request.Job.Id,
                    BackupInfo = recoveryRequest.BackupInfo,
                    UserOperationContext = request.UserOperationContext
                };

                // Uses the first entry of HostPluginInfos for the plugin code. A missing or empty
                // list throws here, before Restore is called, and the exception is turned into
                // Result.
                UpdateJobStatusHelper.RegisterHostPluginInteraction(request, request.HostEx.HostPluginInfos[0].PluginCode, UpdateStatusMode.UpdateSync);
                // Call the strategy to do the operation

                SmRestoreResponse restoreResponse = restoreStrategy.Restore(workflowContext, recoveryRequest,
                                                                                      restoreRequest);

                if (RestoreHelper.IsValidResponse(restoreResponse, Result) == false)
                {
                    return Result;
                }
            }
            catch (Exception e)
            {
                // Invalid casts, plugin lookup failures and strategy exceptions all become the
                // activity result.
                Result = e.ToResult("Execute");
            }
            finally
            {
                // Runs on every exit path, including the early returns. Any run that ends with a
                // null or failed Result sets the file-system-restore-failed flag on the workflow
                // context.
                if (Result ==null || Result.Failed())
                {
                    SmWorkflowContextExtension.SetFileSystemRestoreFailed(workflowContext);
                }
                LogUtility.WriteLog("RestoreActivity Done");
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
