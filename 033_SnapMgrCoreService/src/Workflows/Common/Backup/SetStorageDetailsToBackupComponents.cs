/*
 * Defines a callback that gets a backup and the workflow context to fill in its storage details.
 */
using SnapMgrContracts.Workflow;
using SMCoreContracts;

namespace SnapMgrCoreService.Workflows.Common.Backup
{
    public delegate void SetStorageDetailsToBackupComponents(SmBackup backup, SmWorkflowContext workflowContext);
}
