/*
 * Splits a restore into pre-restore, restore and post-restore steps. Each step gets the workflow
 * context, the overall recovery request and its own step request, and returns a step response.
 */
using SMCoreContracts;
using SnapMgrContracts.Workflow;

namespace SnapMgrCoreService.Workflows.Common.Restore
{
    public interface IRestoreStrategy
    {
        SmPreRestoreResponse PreRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPreRestoreRequest preRestoreRequest);
        SmRestoreResponse Restore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmRestoreRequest restoreRequest);
        SmPostRestoreResponse PostRestore(SmWorkflowContext workflowContext, SmRecoveryRequest recoveryRequest, SmPostRestoreRequest postRestoreRequest);
    }
}
