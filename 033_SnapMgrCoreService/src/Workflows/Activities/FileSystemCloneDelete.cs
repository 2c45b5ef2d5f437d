/*
 * Clone-delete activity for file systems: it inherits deletion from CloneDeleteActivity.
 * CanExecute sets the plugin code to SDW and always returns true, and Cancel just returns a
 * default SMResult.
 */
namespace SnapMgrCoreService.Workflows.Activities
{
    using SMCoreContracts;
    using SnapMgrContracts;
    using SnapMgrContracts.Workflow;
    using SnapMgrHelper;

    public class FileSystemCloneDelete : CloneDeleteActivity
    {
        public FileSystemCloneDelete()
        {
            Name = "FileSystem Clone Delete";
        }

        public override SMResult Cancel(SmRequest request)
        {
            return new SMResult();
        }

        public override bool CanExecute(SnapMgrContracts.Workflow.SmWorkflowContext workflowContext, SMCoreContracts.SmRequest request)
        {
            SmActivityPluginCode = SmPluginCode.SDW;
            return true;
        }
    }
}
