/*
 * Supplies the Oracle-specific pieces a plugin workflow asks for: the successfully discovered
 * resources and fixed display strings for the plugin, discovery, quiesce and unquiesce steps.
 */
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;

namespace SnapMgrCoreService.Workflows.Activities
{
    class SMOActivityHandler:ISmPluginActivityHandler
    {
        public List<SmObjectOperationResult> GetPluginResources(SmWorkflowContext context)
        {
           List<SmObjectOperationResult> pluginResources = new List<SmObjectOperationResult>();
           SmDiscoverResourcesResponse discoverResourcesResponse = context.Get<SmDiscoverResourcesResponse>(SmPluginCode.DB2 + "_DISCOVER_RESOURCES");

            // Only the first resource entry's operation results are read, from the response stored
            // under the DB2 plugin key; results with a non-zero error code are logged and left
            // out, so an all-failed discovery returns an empty list.
            foreach(var result in discoverResourcesResponse.Resources.First().OperationResults)
            {
                if(result.Result._errorCode== 0)
                {
                    pluginResources.Add(result);
                }
                else
                {
                    LogUtility.WriteLog("discovery failed for "+result.Target.ToString()+" skipping object");
                    continue;
                }
            }

           return pluginResources;

        }

        public string GetPluginDisplayString()
        {
            return "Oracle Database(s)";
        }

        public string GetDiscoveryDisplayString()
        {
            return "Discovering Oracle Database Files";
        }

        public string GetQuiesceDisplayString()
        {
            return "Begin Database Hot Backup";
        }

        public string GetUnquiesceDisplayString()
        {
            return "End Database Hot Backup";
        }

    }
}
