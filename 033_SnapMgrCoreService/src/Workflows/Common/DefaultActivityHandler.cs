/*
 * Supplies fallback plugin behaviour for activities: no plugin resources, plus generic display
 * names for the plugin, discovery, quiesce and unquiesce steps.
 */
using SMCoreContracts;
using SnapMgrContracts.Workflow;
using System.Collections.Generic;

namespace SnapMgrCoreService.Workflows.Common
{
    internal class DefaultActivityHandler : ISmPluginActivityHandler
    {
        public List<SmObjectOperationResult> GetPluginResources(SmWorkflowContext context)
        {
            // A new empty list on every call, so a caller that adds to it does not affect other
            // callers.
            return new List<SmObjectOperationResult>();
        }

        public string GetPluginDisplayString()
        {
            return "Applications";
        }

        public string GetDiscoveryDisplayString()
        {
            return "Discovering Resources";
        }

        public string GetQuiesceDisplayString()
        {
            return "Quiescing Applications";
        }

        public string GetUnquiesceDisplayString()
        {
            return "Unquiescing Applications";
        }
    }
}
