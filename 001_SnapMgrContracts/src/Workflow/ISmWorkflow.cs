/*
 * A workflow that is initialized, executed or cancelled with a request and exposes its activity
 * list, activity results keyed by string, collected results, status, error and cancellation flag.
 */
using System.Collections.Generic;
using SMCoreContracts;

namespace SnapMgrContracts.Workflow
{
    public interface ISmWorkflow
    {
        bool Cancelled { get; }
        Dictionary<string, SMResult> ActivityResults { get; }
        SmWorkflowContext WorkflowContext { get; }
        List<SMResult> Results { get; }
        List<ISmActivity> Activities { get; }
        SmStatus Status { get; }
        SMResult Error { get; }
        string Name { get; }

        void Initialize(SmRequest request);
        void Execute(SmRequest request);
        void Cancel(SmRequest request);
    }
}
