/*
 * Returns a new FeatureWS2012R2 for every call, whatever host is passed.
 */
namespace SnapDrive.Pelnetia.Core
{
    public static class FeatureDiscoveryProviderFactory
    {
        public static IFeatureDiscoveryStrategy GetFeatureDiscoveryProvider(string host)
        {
            return new FeatureDiscovery.FeatureWS2012R2();
        }
    }
}
