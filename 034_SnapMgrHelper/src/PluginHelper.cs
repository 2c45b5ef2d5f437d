namespace SnapMgrHelper
{
    using SMCoreContracts;
    using SnapMgrContracts;

    /// <summary>
    /// The ports of the services installed on this host: the "Port" value under each service's
    /// Parameters key in the registry; empty when the service has none.
    /// </summary>
    public static class PluginHelper
    {
        private const string ServiceParametersKey = @"System\CurrentControlSet\Services\{0}\Parameters";

        private const string SmCoreServiceName = "SnapManagerCoreService";

        public static string GetPort(SmPluginCode pluginCode)
        {
            return ReadPort(pluginCode.ToString());
        }

        public static string GetSmCorePort()
        {
            return ReadPort(SmCoreServiceName);
        }

        private static string ReadPort(string serviceName)
        {
            object port = RegistryManager.ReadParametersValue(string.Format(ServiceParametersKey, serviceName),
                RegistryConstants.REG_VALUE_WEBSERVICE_PORT, null);
            return port == null ? string.Empty : port.ToString();
        }
    }
}
