/*
 * Plugin hook that returns resource results for a workflow context, plus display text for plugin,
 * discovery, quiesce and unquiesce steps.
 */
using System.Collections.Generic;
using SMCoreContracts;

namespace SnapMgrContracts.Workflow
{
    public interface ISmPluginActivityHandler
    {
        List<SmObjectOperationResult> GetPluginResources(SmWorkflowContext context);
        string GetPluginDisplayString();
        string GetDiscoveryDisplayString();
        string GetQuiesceDisplayString();
        string GetUnquiesceDisplayString();
    }
}
