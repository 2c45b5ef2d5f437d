/*
 * Builds the clone workflow's activity list and context. Initialize names the workflow, records
 * the start time, runs the base initialization and then adds the clone steps in execution order.
 * The steps are pre-scripts, secondary snapshot discovery, clone host lookup, preparation, storage
 * and virtual-resource cloning, file system and application cloning, metadata registration,
 * post-scripts, post-clone work, log snapshot unmount and EMS event sending. It then fills the
 * context with the endpoint URL, the plugin code and script settings.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Activities;
using SnapMgrCoreService.Workflows.Common;
using System;

namespace SnapMgrCoreService.Workflows
{
    /// <summary>
    /// Clone Workflow which performs the workflow related to end to clone.
    /// </summary>
    class CloneWorkflow : SmJobWorkflow
    {
        // Setup workflow based on the request
        public override void Initialize(SmRequest request)
        {
            Name = "Clone ";

            // First set the Start Time
            WorkflowContext.Set("StartTime", DateTime.Now);

            // Initialize the base workflow
            base.Initialize(request);

            // Build the workflow
            // CloneStorage
            Activities.Add(new RunPreScriptsActivity());
            // Activities run in the order added: scripts run first, storage is cloned before the
            // file system, and the file system before the application.
            Activities.Add(new DiscoverSecondarySnapshotActivity());
            Activities.Add(new GetCloneHostInfoActivity());
            Activities.Add(new PrepareForCloning());
            Activities.Add(new CloneStorageAndVirtualResource());
            Activities.Add(new FileSystemClone());
            Activities.Add(new ApplicationClone());
            Activities.Add(new RegisterCloneMetadataActivity());
            Activities.Add(new RunPostScriptsActivity());
            Activities.Add(new PostCloneActivity());
            Activities.Add(new UnmountLogSnapshot());
            Activities.Add(new SendEMSActivity());

            // Unmounting log snapshots is also set as the cleanup activity, as well as being a
            // regular step.
            CleanupActivity = new UnmountLogSnapshot();

            // Called after base.Initialize, so the context values are set on the initialized
            // workflow.
            InitializeWorkflowContext(request);
        }

        private void InitializeWorkflowContext(SmRequest request)
        {
            WorkflowContext.Set("EndPointURL", SmWorkflowHelper.InitializeURL(request));

            /* PluginCode */
            if (request != null && request.HostEx != null && request.HostEx.HostPluginInfos != null && request.HostEx.HostPluginInfos.Count > 0)
            {
              // Set only when the host has at least one plugin entry, and then the first one is
              // used.
              WorkflowContext.Set("PluginCode", request.HostEx.HostPluginInfos[0].PluginCode);
            }

            SnapManager.ScriptsManager scriptsManager = SnapManager.ScriptsManager.GetScriptsManager();
            // The scripts manager adds its own entries to the same workflow context from the
            // request.
            scriptsManager.InitializeWorkflowContext(WorkflowContext, request);
        }
    }
}
