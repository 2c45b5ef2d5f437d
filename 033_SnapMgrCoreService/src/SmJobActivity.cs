/*
 * Runs an ordered list of child activities as one job, giving each one a status subtask under the
 * job's parent task and rolling their outcomes up into the parent's final status. Execute walks
 * the list and skips any activity whose CanExecute is false. Before running each child it swaps
 * the context's task entry to that child's new subtask. When a child fails, it may run one shared
 * cleanup activity and records the failure in the context's error list. Whether a failing child
 * may continue on error decides between a failed parent, a parent completed with warnings, and a
 * fully completed one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SMCoreContracts;
using SnapMgrCoreService.Workflows;
using SnapMgrContracts;
using SnapMgrHelper;
using SnapMgrContracts.Workflow;

namespace SnapMgrCoreService
{
    public class SmJobActivity : SmActivity
    {        
        /// <summary>
        /// Optional activity run after every failing child, including failures the job continues
        /// past, so it can run more than once per Execute; null disables cleanup.
        /// </summary>
        public ISmActivity CleanupActivity;

        public SmJobActivity(List<ISmActivity> activities, ISmActivity cleanupActivity = null)
        {
            // At least one child activity is required; a null or empty list throws
            // ArgumentException before any field is set.
            if (activities == null || !activities.Any())
            {
                throw new System.ArgumentException();
            }
            Activities = activities;
            CleanupActivity = cleanupActivity;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            Result = new SMResult();
            // The parent task is read once up front because the context entry is later overwritten
            // with each subtask, and the final status always goes to this saved parent.
            SmJobTask parentJobTask = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);

            // SnapCenter requires workflow, activity , task status to be set synchronously
            UpdateStatusMode mode = GetUpdateJobStatusMode(workflowContext);

            try
            {
                //if activity status is failed then abort workflow
                bool abortWorkflow = false;
                // Set when a child that may continue on error fails; it is cleared again on an
                // abort so the warning branch after the loop cannot also fire.
                bool errorOccurred = false;
                foreach (var activity in Activities)
                {
                    LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Activity - {0},  Checking CanExecute", activity.Name));
                    if (!activity.CanExecute(workflowContext, request))
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Activity - {0},  Skipped", activity.Name));
                        continue;
                    }
                    var currentTask = UpdateJobStatusHelper.CreateSubTask(parentJobTask, activity.Name, 0, SmJobStatus.Running, mode);
                    // Replacing the context entry hands the child its subtask as the current task;
                    // the entry is not put back to the parent afterwards.
                    workflowContext[SmJobWorkflow.Task] = currentTask;

                    LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Activity - {0},  Starting", activity.Name));
                    var result = activity.Execute(workflowContext, request);
                    // A step counts as failed when Failed() reports it or when its error code is
                    // -1, so a -1 code fails the step even if Failed() does not.
                    if (result.Failed() || result._errorCode == -1)
                    {
                        // Stored before cleanup runs, so the cleanup activity receives a context
                        // that names the failing activity.
                        workflowContext.Set("JOB_FAILED", activity);
                        if (CleanupActivity != null)
                        {
                            LogUtility.WriteLog(eLogLevel.Verbose, "Performing cleanup");
                            var cleanupTask = UpdateJobStatusHelper.CreateSubTask(parentJobTask, CleanupActivity.Name, 0, SmJobStatus.Running, mode);
                            workflowContext[SmJobWorkflow.Task] = cleanupTask;
                            LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Activity - {0},  Starting", CleanupActivity.Name));
                            var cleanupResult = CleanupActivity.Execute(workflowContext, request);
                            if (cleanupResult.Failed() || cleanupResult._errorCode == -1)
                            {
                                UpdateJobStatusHelper.MarkTaskAsCompleted(cleanupTask, SmJobStatus.Failed, cleanupResult._message, mode);
                            }
                            else
                            {
                                UpdateJobStatusHelper.MarkTaskAsCompleted(cleanupTask, SmJobStatus.Completed, cleanupResult._message, mode);
                            }
                        }
                        // The failing subtask is closed only after cleanup has finished.
                        UpdateJobStatusHelper.MarkTaskAsCompleted(currentTask, SmJobStatus.Failed, result._message, mode);
                        var errorList = workflowContext.Get<List<SmActivityResult>>("ErrorList");
                        if (errorList != null)
                        {
                            var jobResult = new SmActivityResult(result, request.Job.Id, activity.Name, activity.ContinueOnError);
                            errorList.Add(jobResult);
                        }
                        errorOccurred = true;
                        // The returned result is that of the most recent failing activity.
                        Result = result;
                        // Example: with children A, B and C, if B fails without ContinueOnError,
                        // the parent is marked Failed here, C never runs and B's result is
                        // returned. With ContinueOnError set, C still runs and the parent ends as
                        // Warning.
                        if (!activity.ContinueOnError)
                        {
                            LogUtility.WriteLog(eLogLevel.Error, string.Format("Activity ({0}) of Workflow ({1}), Failed with error: {2}", activity.Name, Name, result._message));
                            UpdateJobStatusHelper.MarkTaskAsCompleted(parentJobTask, SmJobStatus.Failed, result._message, mode);
                            errorOccurred = false;
                            abortWorkflow = true;
                            break;
                        }
                        else
                        {
                            LogUtility.WriteLog(eLogLevel.Warning, string.Format("Activity - {0}, Completed with warning : {1}", activity.Name, result._message));
                        }
                    }
                    else
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Activity - {0}, Completed", activity.Name));
                        UpdateJobStatusHelper.MarkTaskAsCompleted(currentTask, SmJobStatus.Completed, string.Empty, mode);
                    }
                }
                if (errorOccurred)
                {
                    LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Workflow - {0}, Completed with warnings", Name));
                    var errorList = workflowContext.Get<List<SmActivityResult>>("ErrorList");
                    // The message is replaced, under code 109, by what GetActivityNames builds
                    // from the error list, but only when that list exists and holds entries.
                    if(errorList != null && errorList.Any())
                        Result.Set(109, errorList.GetActivityNames());

                    UpdateJobStatusHelper.MarkTaskAsCompleted(parentJobTask, SmJobStatus.Warning, Result._message, mode);
                }
                else if (!abortWorkflow)
                {
                    LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Workflow - {0}, Completed successfully", Name));
                    UpdateJobStatusHelper.MarkTaskAsCompleted(parentJobTask, SmJobStatus.Completed, string.Empty, mode);
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Workflow - {0}, Failed with exception: {1}", Name, ex.Message));
                // An exception anywhere in the loop becomes the returned result, and the parent's
                // status then comes from the error list via GetJobStatus.
                Result = ex.ToResult("Execute");
                var errorList = workflowContext.Get<List<SmActivityResult>>("ErrorList");
                var message = errorList != null && errorList.Any() ? errorList.GetActivityNames() : Result._message;
                UpdateJobStatusHelper.MarkTaskAsCompleted(parentJobTask, errorList.GetJobStatus(), message, mode);
            }
            return Result;
        }

        public static UpdateStatusMode GetUpdateJobStatusMode(SnapMgrContracts.Workflow.SmWorkflowContext workflowContext)
        {
            // Synchronous unless the context flag is present and true; a missing flag defaults to
            // false.
            UpdateStatusMode mode = UpdateStatusMode.UpdateSync;

            // Workflows executed during snap center repository creation
            // will be executed asynchronously
            if (workflowContext.GetValueOrDefault("IsSnapCenterRepositoryWorkflow", false))
            {
                mode = UpdateStatusMode.UpdateAsync;
            }
            return mode;
        }
    }
}
