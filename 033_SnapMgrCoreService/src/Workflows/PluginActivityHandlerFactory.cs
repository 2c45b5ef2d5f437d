/*
 * Maps a plugin code to a newly created activity handler: Exchange and ExchangeDatabase each get
 * their own handler type, and every other code gets the default handler.
 */
using SMCoreContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Activities;
using SnapMgrCoreService.Workflows.Common;

namespace SnapMgrCoreService.Workflows
{
    class PluginActivityHandlerFactory
    {
        public static ISmPluginActivityHandler GetPluginActivityHandler(SmPluginCode PluginCode)
        {
            switch (PluginCode)
            {
                case SmPluginCode.Exchange:
                    return new SMOActivityHandler();
                case SmPluginCode.ExchangeDatabase:
                    return new SDUActivityHandler();
                // Unlisted codes fall back here instead of throwing.
                default:
                    return new DefaultActivityHandler();
            }

        }
    }
}
