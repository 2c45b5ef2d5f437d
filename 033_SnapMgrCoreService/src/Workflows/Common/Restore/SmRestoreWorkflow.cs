/*
 * Builds the restore job workflow. After the base job setup it queues seven activities to run in
 * order: pre-restore scripts, restore, post scripts and SQL cleanup, with SendEMSActivity last. It
 * then adds restore-specific entries to the shared workflow context.
 */
using SMCoreContracts;
using SnapMgrHelper;
using SnapMgrCoreService.Workflows.Activities.Common.Restore;
using SnapMgrCoreService.Workflows.Activities;

namespace SnapMgrCoreService.Workflows.Common.Restore
{
    public class SmRestoreWorkflow: SmJobWorkflow
    {
        public override void Initialize(SmRequest request)
        {
            Name = "Restore Workflow";

            // Runs first so that the Task, request context and empty ErrorList entries are already
            // present when the context is handed to the scripts manager below.
            base.Initialize(request);

            Activities.Add(new RunPreScriptsActivity());
            Activities.Add(new PreRestoreActivity());
            Activities.Add(new RestoreActivity());
            Activities.Add(new PostRestoreActivity());
            Activities.Add(new RunPostScriptsActivity());
            Activities.Add(new PostRestoreCleanupActivity());

            Activities.Add(new SendEMSActivity());

            InitializeWorkflowContext(request);
        }

        private void InitializeWorkflowContext(SmRequest request)
        {
            WorkflowContext.Set("EndPointURL", SmWorkflowHelper.InitializeURL(request, SmPluginCode.SMCore));

            // PluginCode is taken only from the first host plug-in entry and is left unset when
            // the request, its host or that list is missing or empty.
            if (request != null && request.HostEx != null && request.HostEx.HostPluginInfos != null && request.HostEx.HostPluginInfos.Count > 0)
            {
                WorkflowContext.Set("PluginCode", request.HostEx.HostPluginInfos[0].PluginCode);
            }

            SnapManager.ScriptsManager scriptsManager = SnapManager.ScriptsManager.GetScriptsManager();
            scriptsManager.InitializeWorkflowContext(WorkflowContext, request);
        }
    }
}
