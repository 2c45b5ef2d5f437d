/*
 * Restores virtual machine disks by wrapping the physical file-system restore strategy and then
 * handing each phase to the hypervisor service. Each of PreRestore, Restore and PostRestore posts
 * a running subtask for job progress and runs the same phase of the physical strategy. If that
 * response is not valid, it is returned at once. Otherwise the phase request is re-targeted at the
 * virtualization plugin and posted to HypervisorService.svc. Restore also restores NFS VMDKs
 * between the two stages, and PostRestore records a hypervisor failure in the workflow context.
 */
using SMCoreContracts;
using SnapManagerJobs;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SnapMgrHelper.Utils;
using SnapMgrContracts;

namespace SnapMgrCoreService.Workflows.Common.Restore
{
    public class VirtualFileSystemRestoreStrategy : IRestoreStrategy
    {
        /// <summary>
        /// Each instance owns its own physical strategy, which does the file-system part of every
        /// phase before the hypervisor call.
        /// </summary>
        private IRestoreStrategy physicalFileSystemStrategy = new PhysicalFileSystemRestoreStrategy();

        public SmPreRestoreResponse PreRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPreRestoreRequest preRestoreRequest)
        {
            LogUtility.WriteLog("VirtualFileSystemRestoreStrategy:PreRestore - Enter");

            // Reads the current job task from the workflow context; the subtask posted under it
            // reports this phase's progress.
            SmJobTask task = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);

            SmUpdateJobStatusRequest subTask = SmUpdateJobStatusHelper.CreateSubTask(task, "Preparing Virtual Machine Disk", SmJobStatus.Running, SmTaskCode.PreRestore,
                SmPluginCode.Smhd, 0);
            subTask.Post();

            SmPreRestoreResponse response = physicalFileSystemStrategy.PreRestore(workflowContext, recoveryRequest, preRestoreRequest);

            if (response.IsValidResponse() == false)
                return response;

            // The hypervisor pre-restore needs the context produced by the physical pre-restore,
            // so that context is copied onto the request before posting.
            preRestoreRequest.RestoreContext = response.RestoreContext;
            // The caller's request object is changed in place, so it keeps the virtualization
            // plugin code after this method returns.
            preRestoreRequest.PluginCode = recoveryRequest.GetVirtualizationPluginCode();

            response = SmsRestHelper.Post<SmPreRestoreRequest, SmPreRestoreResponse>(preRestoreRequest,
                "HypervisorService.svc", "PreRestore", true);

            LogUtility.WriteLog("VirtualFileSystemRestoreStrategy:PreRestore - Exit");
            return response;
        }

        public SmRestoreResponse Restore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmRestoreRequest restoreRequest)
        {
            LogUtility.WriteLog("VirtualFileSystemRestoreStrategy:Restore - Enter");

            SmJobTask task = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);
            SmUpdateJobStatusRequest subTask = SmUpdateJobStatusHelper.CreateSubTask(task, "Restoring Virtual Machine Disk", SmJobStatus.Running, SmTaskCode.Restore,
                SmPluginCode.Smhd, 0);
            subTask.Post();
            SmRestoreResponse response = physicalFileSystemStrategy.Restore(workflowContext, recoveryRequest, restoreRequest);

            if (response.IsValidResponse() == false)
                return response;

            // Runs after the physical restore and before the hypervisor call; on failure it
            // returns a response carrying only this Result, and the hypervisor is not called.
            SMResult result = RestoreHelper.RestoreNfsVmdks(recoveryRequest, restoreRequest);
            if (result.Failed())
            {
                return new SmRestoreResponse()
                {
                    Result = result
                };
            }

            restoreRequest.PluginCode = recoveryRequest.GetVirtualizationPluginCode();

            response = SmsRestHelper.Post<SmRestoreRequest, SmRestoreResponse>(restoreRequest, "HypervisorService.svc",
                "Restore", true);

            LogUtility.WriteLog("VirtualFileSystemRestoreStrategy:Restore - Exit");
            return response;
        }

        public SmPostRestoreResponse PostRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPostRestoreRequest postRestoreRequest)
        {
            LogUtility.WriteLog("VirtualFileSystemRestoreStrategy:PostRestore - Enter");

            SmJobTask task = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);
            SmUpdateJobStatusRequest subTask = SmUpdateJobStatusHelper.CreateSubTask(task, "Finalizing Virtual Machine Disk", SmJobStatus.Running, SmTaskCode.PostRestore,
                SmPluginCode.Smhd, 0);
            subTask.Post();

            SmPostRestoreResponse response = physicalFileSystemStrategy.PostRestore(workflowContext, recoveryRequest, postRestoreRequest);

            if (response.IsValidResponse() == false)
                return response;

            postRestoreRequest.PluginCode = recoveryRequest.GetVirtualizationPluginCode();

            response = SmsRestHelper.Post<SmPostRestoreRequest, SmPostRestoreResponse>(postRestoreRequest,
                "HypervisorService.svc", "PostRestore", true);

            // The hypervisor response is still returned unchanged; the context flag lets later
            // workflow steps see that this post-restore failed.
            if (response.IsValidResponse() == false)
            {
                workflowContext.Set("VscPostRestoreFailed", true);
            }

            LogUtility.WriteLog("VirtualFileSystemRestoreStrategy:PostRestore - Exit");
            return response;
        }
    }
}
