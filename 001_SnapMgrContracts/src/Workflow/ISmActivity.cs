/*
 * A workflow step, possibly made of child Activities, that runs or cancels against a request and
 * reports its Result, Status and failure.
 */
using System.Collections.Generic;
using SMCoreContracts;

namespace SnapMgrContracts.Workflow
{
    public interface ISmActivity
    {
        SMResult Result { get; }
        SmStatus Status { get; }
        string Name { get; }
        List<ISmActivity> Activities { get; }
        bool ContinueOnError { get; }

        SMResult Execute(SmWorkflowContext workflow, SmRequest request);
        SMResult Cancel(SmRequest request);
        bool IsFailure();
        bool CanExecute(SmWorkflowContext workflow, SmRequest request);
    }
}
