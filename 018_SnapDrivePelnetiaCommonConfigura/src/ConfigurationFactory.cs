using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    /// <summary>
    /// Hands out the configuration providers. The storage connection provider is one instance
    /// per process, so change subscriptions made through one handle reach the users of all others.
    /// </summary>
    public static class ConfigurationFactory
    {
        public static PelnetiaObjectHandle<IConfigProviderStorageConnection> GetStorageConnectionProvider()
        {
            return new PelnetiaObjectHandle<IConfigProviderStorageConnection>(ConfigProviderStorageConnectionAppCfg.Instance);
        }
    }
}
