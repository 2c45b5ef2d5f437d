/*
 * Builds the SQL backup workflow: pre-backup, prepare, post-backup and EMS steps. The context then
 * gets the SMSQL endpoint URL, the first plugin code, the script settings and a flag for
 * SnapCenter repository protection groups.
 */
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Activities.SMSQL.Backup;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrCoreService.Workflows
{
    public class SmSqlBackupWorkflow : SmJobWorkflow
    {
        public override void Initialize(SMCoreContracts.SmRequest request)
        {
            // The name is set before base initialization here, unlike the other workflows.
            Name = "SMSQL Backup Workflow";
            base.Initialize(request);

            var steps = new List<ISmActivity>();

            steps.Add(new Common.Backup.PreBackupActivity());
            steps.Add(new PrepareBackupActivity());
            steps.Add(new Common.Backup.PostBackupActivity());
            steps.Add(new Activities.SendEMSActivity());
            
            this.Activities.AddRange(steps);

            InitializeWorkflowContext(request);
        }
        private void InitializeWorkflowContext(SMCoreContracts.SmRequest request)
        {
            // The endpoint comes from RestAdapter for the SMSQL plugin rather than from the
            // request.
            WorkflowContext.Set("EndPointURL", SnapMgrHelper.RestAdapter.GetUrl(SMCoreContracts.SmPluginCode.SMSQL));

            if (request != null && request.HostEx != null && request.HostEx.HostPluginInfos != null && request.HostEx.HostPluginInfos.Count() > 0)
            {
                WorkflowContext.Set("PluginCode", request.HostEx.HostPluginInfos[0].PluginCode);
            }
            var scriptsManager           = SnapManager.ScriptsManager.GetScriptsManager();
            scriptsManager.InitializeWorkflowContext(WorkflowContext, request);
            var createBackupRequest = request as SMCoreContracts.SmCreateBackupRequest;
            // Create-backup requests must carry a ProtectionGroup and Configuration; the flag is
            // set only when the type is exactly "IS_SC_PG", and is otherwise left unset.
            if(createBackupRequest != null && createBackupRequest.ProtectionGroup.Configuration.Type == "IS_SC_PG")
            {
                WorkflowContext.Set("IsSnapCenterRepositoryWorkflow", true);
            }
        }
    }
 }
