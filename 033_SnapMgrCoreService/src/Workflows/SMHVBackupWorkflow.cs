/*
 * Sets up a backup workflow after base initialization. The workflow is named and given its steps
 * only when the request is a create-backup request.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapManager;
using SnapMgrCoreService.Workflows.Activities;
using SnapMgrCoreService.Workflows.Common.Backup;

namespace SnapMgrCoreService.Workflows
{
    public class SMHVBackupWorkflow : SmJobWorkflow
    {
        public override void Initialize(SMCoreContracts.SmRequest request)
        {
            base.Initialize(request);
            var preBackupRequest = request as SMCoreContracts.SmCreateBackupRequest;

            // Any other request is logged and the method returns, leaving no steps added here and
            // the name unset by this method.
            if(preBackupRequest == null)
            {
                LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Backup Initialization failed: The backup request type is not valid.");
                return;
            }
            Name = "Backup";
            Activities.Add(new Common.Backup.SnapshotActivity());
            // Replication is queued twice: right after the snapshot and again after the backup
            // metadata is gathered.
            Activities.Add(new Activities.Common.ReplicationActivity());
            Activities.Add(new Activities.SMSQL.Backup.GetBackupMetadataActivity());
            Activities.Add(new Activities.Common.ReplicationActivity());
            Activities.Add(new Activities.RunPostScriptsActivity());
        }
     }
}
