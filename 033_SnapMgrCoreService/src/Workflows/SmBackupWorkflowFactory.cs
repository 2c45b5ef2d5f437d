/*
 * Picks the backup workflow from the first plugin registered on the request's host. SDW gets the
 * VSC workflow, SMSQL the SQL workflow and SMO the Oracle workflow.
 */
using SnapMgrContracts.Workflow;
using System;
using System.Linq;
using SnapMgrContracts;
using SMCoreContracts;

namespace SnapMgrCoreService.Workflows
{
    public class SmBackupWorkflowFactory
    {
        public static SmWorkflow Create(SMCoreContracts.SmCreateBackupRequest request)
        {
            SMCoreContracts.SmPluginCode? pluginCode = null;

            if (request != null && request.HostEx != null && request.HostEx.HostPluginInfos != null && request.HostEx.HostPluginInfos.Any())
            {
                pluginCode = request.HostEx.HostPluginInfos.First().PluginCode;
            }

            SnapMgrContracts.Workflow.SmWorkflow workflow = null;

            // A null request, a missing host or an empty plugin list all end here with an
            // exception.
            if (!pluginCode.HasValue)
            {
                throw new Exception("There are no plugins registered with the host");
            }
            // Any other plugin code leaves the workflow null, and the caller receives null.
            switch(pluginCode.Value)
            {
                case SMCoreContracts.SmPluginCode.SDW:
                    workflow = new VSCBackupWorkflow();
                    break;
                case SMCoreContracts.SmPluginCode.SMSQL:
                    workflow = new SmSqlBackupWorkflow();
                    break;
                case SMCoreContracts.SmPluginCode.SMO:
                    workflow = new SMOBackupWorkflow();
                    break;
            }

            return workflow;

        }
    }
}
