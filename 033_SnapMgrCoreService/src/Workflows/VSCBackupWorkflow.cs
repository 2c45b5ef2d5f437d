/*
 * Builds the VSC backup workflow: discovery, pre-scripts, quiesce, metadata gathering, snapshot,
 * unquiesce, replication, metadata registration, post-scripts and EMS. BackupCleanupActivity is
 * the cleanup step. The VSC snapshot step reads the DISCOVER_RESOURCES and GET_METADATA context
 * entries it expects from earlier steps. It replaces GET_METADATA with the filled backup before
 * registration runs.
 */
using SMCoreContracts;
using SnapMgrCoreService.Workflows.Activities.VSC.Backup;
using SnapMgrCoreService.Workflows.Common;
using SnapMgrCoreService.Workflows.Common.Backup;
using System.Collections.Generic;
using System.Linq;
namespace SnapMgrCoreService.Workflows
{
    public class VSCBackupWorkflow : SmJobWorkflow
    {
        public override void Initialize(SMCoreContracts.SmRequest request)
        {
            base.Initialize(request);
            Name = "VSC Backup";
            // Discovery and metadata gathering must stay ahead of the snapshot step, which fails
            // without their context entries.
            Activities.AddRange(new List<SnapMgrContracts.Workflow.ISmActivity>()
            {
                new DiscoverResourcesActivity(),
                new Activities.RunPreScriptsActivity(),
                new QuiesceActivity(),
                new Common.Backup.GetMetadataActivity(),
                new Activities.VSC.Backup.SnapshotActivity(),
                new UnquiesceActivity(),
                new Activities.Common.ReplicationActivity(),
                new RegisterMetadataActivity(),
                new Activities.RunPostScriptsActivity(),
                new Activities.SendEMSActivity(),
            });
            // Set apart from the ordered steps, as the workflow's cleanup activity.
            CleanupActivity = new BackupCleanupActivity();
            InitializeWorkflowContext(request);
        }
        private void InitializeWorkflowContext(SMCoreContracts.SmRequest request)
        {
            // The endpoint URL is derived from the request for the Server plugin code.
            WorkflowContext.Set("EndPointURL", SnapMgrCoreService.Workflows.Common.SmWorkflowHelper.InitializeURL(request, SmPluginCode.Server));

            // PluginCode comes from the first host plugin info and is not set when there is none.
            if (request != null && request.HostEx != null && request.HostEx.HostPluginInfos != null && request.HostEx.HostPluginInfos.Count() > 0)
            {
                WorkflowContext.Set("PluginCode", request.HostEx.HostPluginInfos[0].PluginCode);
            }
            var scriptsManager = SnapManager.ScriptsManager.GetScriptsManager();
            scriptsManager.InitializeWorkflowContext(WorkflowContext, request);

        }
    }
 }
