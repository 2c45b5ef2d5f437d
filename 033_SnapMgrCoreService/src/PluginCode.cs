using SMCoreContracts;

namespace Contracts
{
    /// <summary>
    /// The plug-ins that the policy service hands work to, under the codes of SmPluginCode.
    /// </summary>
    public enum PluginCode
    {
        SQLPlugin = (int)SmPluginCode.SMSQL
    }
}
