/*
 * Runs a migration as two activities in order: PrepareMigrateActivity checks the request and
 * resolves storage, then MigrateRepositoryActivity calls the SQL plugin.
 */
using SMCoreContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.RepositoryManagement.Activities;

namespace SnapMgrCoreService.RepositoryManagement
{
    public class MigrateRepositoryWorkflow : SmWorkflow
    {
        public override void Initialize(SmRequest request)
        {
            Activities.Add(new PrepareMigrateActivity());
            Activities.Add(new MigrateRepositoryActivity());
        }
    }
}
