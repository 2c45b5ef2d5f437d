/*
 * Approves every request at once, so plugin jobs routed here are never held back.
 */
using SMCoreContracts;

namespace SnapMgrCoreService
{
    public class PluginCanExecute : ICanExecute
    {
        public SmCanExecuteResponse CanExecute(SmCanExecuteRequest request)
        {
            return new SmCanExecuteResponse() { CanExecute = true };
        }
    }
}
