/*
 * Clone activity for file systems: it inherits its cloning from CloneActivity, and CanExecute sets
 * the plugin code to SDW and always returns true.
 */
namespace SnapMgrCoreService.Workflows.Activities
{
    using SMCoreContracts;
    using SnapMgrContracts;
    using SnapMgrContracts.Workflow;
    using SnapMgrHelper;

    public class FileSystemClone : CloneActivity
    {
        public FileSystemClone()
        {
            Name = "FileSystem Clone";
        }
        public override bool CanExecute(SmWorkflowContext workflow, SmRequest request)
        {
            SmActivityPluginCode = SmPluginCode.SDW;
            return true;
        }
    }
}
