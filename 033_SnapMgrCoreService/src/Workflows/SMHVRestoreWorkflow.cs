/*
 * Sets up a restore workflow for any request type, whose only step is the common restore activity.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Activities.Common.Restore;

namespace SnapMgrCoreService.Workflows
{
    public class SMHVRestoreWorkflow : SmJobWorkflow
    {
        public override void Initialize(SMCoreContracts.SmRequest request)
        {
            base.Initialize(request);
            Name = "Restore";
            Activities.Add(new Activities.Common.Restore.RestoreActivity());
        }
    }
}
