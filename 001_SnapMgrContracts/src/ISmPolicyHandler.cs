/*
 * A plain interface for a named policy handler. InitializeScriptInfo builds the ScriptInfo that
 * Execute consumes together with a workflow context, while GetStatus and Cancel take no arguments.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts.Workflow;

namespace SnapMgrContracts
{
    public interface ISmPolicyHandler
    {
        String PolicyName { get; set; }
        ScriptInfo InitializeScriptInfo(SmOperationData opData, SmHost host);
        SmRunScriptsResponse Execute(ScriptInfo scripInfo, SmWorkflowContext workflowContext);
        SmPolicyExecutionStatus GetStatus();
        void Cancel();
    }
}
