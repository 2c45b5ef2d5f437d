/*
 * Chooses a clone workflow by overload. Create requests get CloneWorkflow and delete requests get
 * DeleteCloneWorkflow; the request's contents are not read.
 */
using SMCoreContracts;
using SnapMgrContracts.Workflow;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows
{
    class SmCloneWorkflowFactory
    {
        public static SmWorkflow Create(SMCoreContracts.SmCreateCloneRequest request)
        {
            SmWorkflow workflow = null;
            workflow = new CloneWorkflow();

            return workflow;

        }

        public static SmWorkflow Create(SMCoreContracts.SmDeleteCloneRequest request)
        {
            SmWorkflow workflow = null;
            workflow = new DeleteCloneWorkflow();

            return workflow;
        }

    }
}
