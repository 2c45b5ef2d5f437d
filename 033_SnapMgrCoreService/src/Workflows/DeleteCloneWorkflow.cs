using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Activities;
using SnapMgrCoreService.Workflows.Common;

namespace SnapMgrCoreService.Workflows
{
    /// <summary>
    /// Workflow which deletes a clone.
    /// </summary>
    class DeleteCloneWorkflow : SmJobWorkflow
    {
        // Setup workflow based on the request
        public override void Initialize(SmRequest request)
        {
            // Clone deletion runs in the reverse order of creation: application first, then file
            // system, virtual resource and storage. The clone is unregistered only after its
            // storage is gone, and the file-system post step runs last.
            Name = "Delete Clone ";
            
            // Initialize the base workflow
            base.Initialize(request);

            // Build the workflow
            Activities.Add(new ApplicationCloneDelete());
            Activities.Add(new FileSystemCloneDelete());
            Activities.Add(new VirtualResourceCloneDelete());
            Activities.Add(new StorageCloneDeleteActivity());
            Activities.Add(new UnRegisterCloneActivity());
            Activities.Add(new FileSystemPostCloneDelete());
        }
    }
}
