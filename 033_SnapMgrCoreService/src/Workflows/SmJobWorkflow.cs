/*
 * Provides the job-tracking base for workflows. Initialize places the job's task, the request
 * context and an empty error list into the workflow context. Execute runs the queued activities
 * and then reports the job's final status. Subclasses add activities after calling Initialize, and
 * Execute reads back the same Task and ErrorList entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrHelper;
using SnapMgrContracts.Workflow;
using SnapMgrContracts;

namespace SnapMgrCoreService.Workflows
{
    public class SmJobWorkflow : SmWorkflow
    {
        /// <summary>
        /// Key under which the job's task is stored in and read from the workflow context.
        /// </summary>
        public static readonly string Task = "Task";

        public override void Initialize(SmRequest request)
        {
            // The job's first existing task is reused; otherwise a new task is created for this
            // machine with status None and synchronous updates.
            WorkflowContext[Task] = (request.Job != null && request.Job.Tasks.Any()) ? request.Job.Tasks.First() :
                                        UpdateJobStatusHelper.CreateTask(request.Job, Environment.MachineName, 0,
                                                                            SmJobStatus.None,
                                                                            UpdateStatusMode.UpdateSync);

            // Missing context objects are created here, so the entry stored below is never null
            // and always holds a key-value collection.
            if (request.Context == null)
                request.Context = new SmContext();
            
            if (request.Context.Context == null)
                request.Context.Context = new SmKeyValueCollection();

            WorkflowContext.Set("WorkflowContext", request.Context);

            // Creates a list of errors
            var errorList = new List<SmActivityResult>();
            WorkflowContext["ErrorList"] = errorList;
        }

        public override void Execute(SmRequest request)
        {
            // With no activities, the method returns before logging or touching any job status.
            if (Activities.Count == 0)
                return;

            LogUtility.WriteLog(string.Format("Workflow - {0}, Started", Name));

            SmJobTask task = this.WorkflowContext.Get<SmJobTask>(Task);

            try
            {
                SmJobActivity execActivity = new SmJobActivity(Activities, CleanupActivity);
                execActivity.Execute(this.WorkflowContext, request);
                // Only a run that does not report failure marks the job Completed here. A failed
                // result without an exception is reported only through the ErrorList check in
                // finally, and only if that list is non-empty.
                if (!execActivity.Result.Failed())
                {
                    UpdateJobStatusHelper.MarkJobAsCompleted(request, SmJobStatus.Completed, "",
                                                                UpdateStatusMode.UpdateSync);
                }
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, string.Format("Workflow - {0}, Failed with exception: {1}", Name, e.Message));
                Error = SmExceptionHandler.ToResult(e, "Execute");
                UpdateJobStatusHelper.MarkTaskAsCompleted(task, SmJobStatus.Failed,
                                                            Error._message, UpdateStatusMode.UpdateSync);
                UpdateJobStatusHelper.MarkJobAsCompleted(request, SmJobStatus.Failed,
                                                           Error._message, UpdateStatusMode.UpdateSync);
            }
            finally
            {
                // Runs after either path above, so a non-empty ErrorList issues one more job
                // update. Its status comes from the list, and its message names this machine
                // followed by the formatted errors.
                var errorList = WorkflowContext.Get<List<SmActivityResult>>("ErrorList");
                if (errorList != null && errorList.Any())
                {
                    string message = string.Format("Failed on '{0}':{1}{2}", Environment.MachineName, Environment.NewLine, errorList.GetFormattedErrorMessage());
                    UpdateJobStatusHelper.MarkJobAsCompleted(request, errorList.GetJobStatus(), message, UpdateStatusMode.UpdateSync);
                }
            }
        }
    }
}
