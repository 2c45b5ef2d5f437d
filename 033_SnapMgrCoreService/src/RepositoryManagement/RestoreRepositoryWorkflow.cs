using SnapMgrCoreService.RepositoryManagement.Activities;
using SnapMgrContracts.Workflow;
using SMCoreContracts;

namespace SnapMgrCoreService.RepositoryManagement
{
    /// <summary>
    /// Runs the backup metadata lookup before the repository restore, because the restore step
    /// depends on the backup data the first activity gathers.
    /// </summary>
    public class RestoreRepositoryWorkflow : SmWorkflow
    {
        public override void Initialize(SmRequest request)
        {
            //first activity is get backup data
            this.Activities.Add(new GetScBackupMetadataActivity());

            //second activity is restore repository
            this.Activities.Add(new RestoreRepositoryBackupActivity());


        }
    }
}
