/*
 * Forwards each discovery operation to a remote discovery service as a REST POST, one method per
 * operation. Every method follows the same path. If a request is given, it asks the request to
 * build the address from the shared service file name and the operation's name. Then, if the
 * service manager reports that web services are in use, it logs the address, posts the request
 * through RestAdapter, and logs again once the call returns. The only state is the service file
 * name, so calls need no particular order. When web services are off, each method returns null
 * without any network call.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// Implements ISMDiscoveryService as a thin client. Each member sends its own request type and
    /// receives its own response type, except that DiscoverAllPlugins reuses the plugin request
    /// type.
    /// </summary>
    internal class DiscoveryProxy : ISMDiscoveryService
    {
        /// <summary>
        /// Service file name passed to ConfigureURL together with an operation name. All eight
        /// methods share it, so changing it here redirects every discovery call at once.
        /// </summary>
        readonly string DiscoverySVC = "DiscoveryService.svc";

        public SmDiscoverResourcesResponse DiscoverResources(SmDiscoverResourcesRequest request)
        {
            // Starts empty so that a null request still reaches the logging and invoke steps
            // below, with an empty address rather than an unassigned variable.
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.DiscoverySVC, "DiscoverResources");
            }
            // Stays null unless the web-service branch runs, so callers get null back whenever
            // UseWebService is false.
            SmDiscoverResourcesResponse response = null;

            // Read on every call rather than stored in the proxy, so whatever the service manager
            // reports at call time decides whether a request goes out.
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // The second type argument picks the response type, so a mismatch here with the
                // interface's return type would not compile.
                response = RestAdapter.Invoke<SmDiscoverResourcesRequest, SmDiscoverResourcesResponse>(request, "POST", uri);
                // Written only after Invoke returns. A log that holds the first line but not this
                // one marks a call that did not come back normally.
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmDiscoverPluginResponse DiscoverPlugin(SmDiscoverPluginRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.DiscoverySVC, "DiscoverPlugin");
            }
            SmDiscoverPluginResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmDiscoverPluginRequest, SmDiscoverPluginResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        /// <summary>
        /// Takes the same request type as DiscoverPlugin. Only the operation string and the
        /// response type tell the two apart.
        /// </summary>
        public SmDiscoverAllPluginsResponse DiscoverAllPlugins(SmDiscoverPluginRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.DiscoverySVC, "DiscoverAllPlugins");
            }
            SmDiscoverAllPluginsResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // The request type argument stays SmDiscoverPluginRequest to match the parameter,
                // while the response type is the all-plugins one.
                response = RestAdapter.Invoke<SmDiscoverPluginRequest, SmDiscoverAllPluginsResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetAppResourcesResponse GetAppResources(SmGetAppResourcesRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.DiscoverySVC, "GetAppResources");
            }
            SmGetAppResourcesResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmGetAppResourcesRequest, SmGetAppResourcesResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetResourceDetailsResponse GetResourceDetails(SmGetResourceDetailsRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                // The operation string is passed literally. Renaming the method without changing
                // this string keeps the old operation name in the address.
                uri = request.ConfigureURL(this.DiscoverySVC, "GetResourceDetails");
            }
            SmGetResourceDetailsResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmGetResourceDetailsRequest, SmGetResourceDetailsResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetResourceInfoResponse GetResourceInfo(SmGetResourceInfoRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.DiscoverySVC, "GetResourceInfo");
            }
            SmGetResourceInfoResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmGetResourceInfoRequest, SmGetResourceInfoResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmDiscoverSnapshotsResponse DiscoverSnapshots(SmDiscoverSnapshotsRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                // For example, this passes "DiscoveryService.svc" and "DiscoverSnapshots" to
                // ConfigureURL. How they are joined into the address is up to that method.
                uri = request.ConfigureURL(this.DiscoverySVC, "DiscoverSnapshots");
            }
            SmDiscoverSnapshotsResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmDiscoverSnapshotsRequest, SmDiscoverSnapshotsResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetDirectoriesResponse GetDirectories(SmGetDirectoriesRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.DiscoverySVC, "GetDirectories");
            }
            SmGetDirectoriesResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Same POST pattern as the other discovery calls; only the request and response
                // types and the operation name differ.
                response = RestAdapter.Invoke<SmGetDirectoriesRequest, SmGetDirectoriesResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }
    }
}
