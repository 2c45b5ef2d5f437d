/*
 * Builds the SQL verification workflow. Steps run pre-scripts, pre-verification, verification,
 * post-verification, result registration, post-scripts and a final cleanup, in that order. The
 * context gets a start time, the server endpoint URL, the first plugin code and the script
 * settings.
 */
using SnapMgrCoreService.Workflows.Activities.SMSQL.Verification;
using SnapMgrCoreService.Workflows.Common;
using SnapMgrCoreService.Workflows.Activities;
using System;

namespace SnapMgrCoreService.Workflows
{
    public class SmSqlVerificationWorkflow : SmJobWorkflow
    {
        public override void Initialize(SMCoreContracts.SmRequest request)
        {
            Name = "SMSQL Verification Workflow";
            base.Initialize(request);
            // StartTime is the local time stamped between the two base initialization calls.
            WorkflowContext.Set("StartTime", System.DateTime.Now);
            base.Initialize(request);

            this.Activities.Add(new Activities.RunPreScriptsActivity());
            this.Activities.Add(new Activities.SMSQL.Verification.PreVerificationActivity());
            this.Activities.Add(new Activities.SMSQL.Verification.SqlVerificationActivity());
            this.Activities.Add(new Activities.SMSQL.Verification.PostVerificationActivity());
            // The verification result is registered before post-scripts run, and cleanup is the
            // last step.
            this.Activities.Add(new Activities.SMSQL.Verification.RegisterVerifyResultActivity());
            this.Activities.Add(new Activities.RunPostScriptsActivity());
            this.Activities.Add(new Activities.PostVerificationCleanupActivity());
            
            InitializeWorkflowContext(request);
        }

        private void InitializeWorkflowContext(SMCoreContracts.SmRequest request)
        {
            // The endpoint URL is derived from the request for the Server plugin code.
            WorkflowContext.Set("EndPointURL", SmWorkflowHelper.InitializeURL(request, SMCoreContracts.SmPluginCode.Server));

            // PluginCode is taken from the first host plugin info and skipped when the list is
            // missing or empty.
            if (request != null && request.HostEx != null && request.HostEx.HostPluginInfos != null && request.HostEx.HostPluginInfos.Count > 0)
            {
                WorkflowContext.Set("PluginCode", request.HostEx.HostPluginInfos[0].PluginCode);
            }
            var scriptsManager = SnapManager.ScriptsManager.GetScriptsManager();
            scriptsManager.InitializeWorkflowContext(WorkflowContext, request);
        }
    }
}
