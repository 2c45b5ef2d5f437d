using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SnapManagerJobs;
namespace SnapMgrCoreService.Workflows.Common.Restore
{
    /// <summary>
    /// File-system restore steps that post a job subtask for progress and then call the SnapDrive
    /// plugin for each phase.
    /// </summary>
    public class PhysicalFileSystemRestoreStrategy : IRestoreStrategy
    {
        /// <summary>
        /// Creates the clone and mounts the storage to the host.
        /// </summary>
        /// <param name="recoveryRequest">The recovery request</param>
        /// <param name="preRestoreRequest">The pre-restore request</param>
        /// <returns>Returns the result of the execution of DoPreRestore</returns>
        public SmPreRestoreResponse PreRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPreRestoreRequest preRestoreRequest)
        {
            LogUtility.WriteLog("PhysicalFileSystemRestoreStrategy:PreRestore - Enter");

            SmJobTask task = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);

            SmUpdateJobStatusRequest subtask = SnapManagerJobs.SmUpdateJobStatusHelper.CreateSubTask(task, "Preparing File System", SmJobStatus.Running, SmTaskCode.PreRestore, SmPluginCode.SDW, 0);
            subtask.Post();

            SmPreRestoreResponse preRestoreResponse = RestAdapter.InvokeUrl<SmPreRestoreRequest, SmPreRestoreResponse>(preRestoreRequest, SmPluginCode.SDW, "SnapDrivePlugIn", SMAPIMethods.PreRestore);

            // If the plugin response is invalid, it is returned without creating clones.
            if (!RestoreHelper.IsValidResponse(preRestoreResponse))
            {
                return preRestoreResponse;
            }

            // Clones are built from the restore context that the plugin returned. That is why this
            // step has to follow the pre-restore call.
            SMResult result = RestoreHelper.CreateClones(recoveryRequest, workflowContext, preRestoreResponse.RestoreContext);

            // If the result returned from CreateClones is defined and indicates failure, return it.
            if (result != null && result.Failed())
            {
                // Only a failure replaces the plugin result. A null or successful clone result
                // leaves the plugin's result as it is.
                preRestoreResponse.Result = result;
            }

            LogUtility.WriteLog("PhysicalFileSystemRestoreStrategy:PreRestore - Exit");

            return preRestoreResponse;
        }

        /// <summary>
        /// Calls restore on the storage plugin
        /// </summary>
        /// <param name="recoveryRequest">The recovery request.</param>
        /// <param name="restoreRequest">The restore request.</param>
        /// <returns>Returns the result from the storage plugin restore</returns>
        public SmRestoreResponse Restore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmRestoreRequest restoreRequest)
        {
            LogUtility.WriteLog("PhysicalFileSystemRestoreStrategy:Restore - Enter");

            SmJobTask task = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);

            SmUpdateJobStatusRequest subtask = SnapManagerJobs.SmUpdateJobStatusHelper.CreateSubTask(task, "Restoring File System", SmJobStatus.Running, SmTaskCode.Restore, SmPluginCode.SDW, 0);
            subtask.Post();

            // Unlike the pre-restore step, this response is passed back without any validity
            // check.
            SmRestoreResponse restoreResponse = RestAdapter.InvokeUrl<SmRestoreRequest, SmRestoreResponse>(restoreRequest, SmPluginCode.SDW, "SnapDrivePlugIn", SMAPIMethods.Restore);

            LogUtility.WriteLog("PhysicalFileSystemRestoreStrategy:Restore - Exit");

            return restoreResponse;
        }

        /// <summary>
        /// Calls post restore on the storage plugin.
        /// </summary>
        /// <param name="recoveryRequest">The recovery request.</param>
        /// <param name="postRestoreRequest">The post restore request.</param>
        /// <returns>Returns the result from the storage plugin post restore.</returns>
        public SmPostRestoreResponse PostRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPostRestoreRequest postRestoreRequest)
        {
            LogUtility.WriteLog("PhysicalFileSystemRestoreStrategy:PostRestore - Enter");

            SmJobTask task = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);

            SmUpdateJobStatusRequest subtask = SnapManagerJobs.SmUpdateJobStatusHelper.CreateSubTask(task, "Finalizing File System", SmJobStatus.Running, SmTaskCode.PostRestore, SmPluginCode.SDW, 0);
            subtask.Post();

            SmPostRestoreResponse postRestoreResponse = RestAdapter.InvokeUrl<SmPostRestoreRequest, SmPostRestoreResponse>(postRestoreRequest, SmPluginCode.SDW, "SnapDrivePlugIn", SMAPIMethods.PostRestore);

            LogUtility.WriteLog("PhysicalFileSystemRestoreStrategy:PostRestore - Exit");

            return postRestoreResponse;
        }
    }
}
