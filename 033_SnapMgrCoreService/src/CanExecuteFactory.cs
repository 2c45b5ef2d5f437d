/*
 * Picks the CanExecute check for a request from the plugin code of the first plugin entry on its
 * host.
 */
using System.Linq;
using SMCoreContracts;

namespace SnapMgrCoreService
{
    public class CanExecuteFactory
    {
        public static ICanExecute CreateInstance(SmRequest request)
        {
            SmPluginCode? code = null;
            if (request != null && request.HostEx != null && request.HostEx.HostPluginInfos != null &&
                request.HostEx.HostPluginInfos.Any())
                code = request.HostEx.HostPluginInfos.First().PluginCode;
            ICanExecute instance = null;
            // A null code, from a missing request, host or plugin list, does not equal SMSQL, so
            // that case falls to PluginCanExecute.
            if (code == SmPluginCode.SMSQL)
            {
                instance = new SqlCanExecute();
            }
            else
                instance = new PluginCanExecute();
            return instance;
        }
    }
}
