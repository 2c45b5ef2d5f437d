/*
 * Forwards host-management operations to a remote host service. Each method builds an address from
 * the shared service file name and an operation name when a request is present, and sends it only
 * if the service manager reports web services in use. Otherwise it returns null. Most methods post
 * through RestAdapter.Invoke with three arguments. RegisterHost goes through InvokeXML instead,
 * and GetHosts and GetLoadBalanceNode add a fourth true argument. GetHosts and
 * GetHostClusterMembers share request and response types and differ only in operation name and
 * that extra argument.
 */
using System.Net.Http;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Contracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// Implements ISMHostService. Each member maps one contract operation to one POST and keeps no
    /// state between calls.
    /// </summary>
    internal class HostProxy : ISMHostService
    {
        /// <summary>
        /// Service file name combined with each operation name by ConfigureURL. Every method in
        /// this class uses it.
        /// </summary>
        readonly string HostSVC = "HostService.svc";

        public SmRegisterHostsResponse RegisterHost(SmRegisterHostsRequest request)
        {
            // Empty when the request is null. The log and invoke lines below still run with this
            // empty address.
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.HostSVC, "RegisterHost");
            }
            // Returned as null when the web-service branch is skipped.
            SmRegisterHostsResponse response = null;

            // Checked per call, so the same proxy instance can send or not send depending on the
            // service manager's setting at that moment.
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // The only call in this class that goes through InvokeXML rather than Invoke.
                // Moving it to Invoke would send registration through the same adapter path as the
                // other host calls.
                response = RestAdapter.InvokeXML<SmRegisterHostsRequest, SmRegisterHostsResponse>(request, "POST", uri);
                // Logged only after the adapter returns, which separates calls that completed from
                // those that stopped inside the adapter.
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetHostResponse GetHosts(SmGetHostRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.HostSVC, "GetHosts");
            }
            SmGetHostResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Passes true as a fourth argument, as GetLoadBalanceNode does. What that flag
                // changes is decided inside RestAdapter, not here.
                response = RestAdapter.Invoke<SmGetHostRequest, SmGetHostResponse>(request, "POST", uri, true);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmCheckLicenseKeyResponse GetLicenseKeyStatus(SmCheckLicenseKeyRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                // The request and response types are named for checking a license key, but the
                // string given here, GetLicenseKeyStatus, is the operation name that goes into the
                // address.
                uri = request.ConfigureURL(this.HostSVC, "GetLicenseKeyStatus");
            }
            SmCheckLicenseKeyResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmCheckLicenseKeyRequest, SmCheckLicenseKeyResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetLoadBalanceNodeResponse GetLoadBalanceNode(SmGetLoadBalanceNodeRequest request)
        {
            // Same guard as the other methods: a null request leaves this empty.
            string uri = string.Empty;

            if (request != null)
            {
                uri = request.ConfigureURL(this.HostSVC, "GetLoadBalanceNode");
            }
            SmGetLoadBalanceNodeResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Second of the two host calls that pass the extra true argument to Invoke.
                response = RestAdapter.Invoke<SmGetLoadBalanceNodeRequest, SmGetLoadBalanceNodeResponse>(request, "POST", uri, true);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmSetMaintenanceModeResponse SetMaintenanceMode(SmSetMaintenanceModeRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                // SetMaintenanceMode follows the plain three-argument Invoke path.
                uri = request.ConfigureURL(this.HostSVC, "SetMaintenanceMode");
            }
            SmSetMaintenanceModeResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmSetMaintenanceModeRequest, SmSetMaintenanceModeResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmUnRegisterHostsResponse UnRegisterHosts(SmUnRegisterHostsRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.HostSVC, "UnRegisterHosts");
            }
            SmUnRegisterHostsResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Sends the unregister request as a POST like the other operations. The proxy
                // itself does no batching or checking of the host list.
                response = RestAdapter.Invoke<SmUnRegisterHostsRequest, SmUnRegisterHostsResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetVersionResponse GetVersion(SmGetVersionRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.HostSVC, "GetVersion");
            }
            SmGetVersionResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmGetVersionRequest, SmGetVersionResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmDiscoverAndUpdateEsxInfoResponse DiscoverAndUpdateEsxInfo(SmDiscoverAndUpdateEsxInfoRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.HostSVC, "DiscoverAndUpdateEsxInfo");
            }
            SmDiscoverAndUpdateEsxInfoResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Operation name and types match, so the address and the reply type both come from
                // DiscoverAndUpdateEsxInfo.
                response = RestAdapter.Invoke<SmDiscoverAndUpdateEsxInfoRequest, SmDiscoverAndUpdateEsxInfoResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        /// <summary>
        /// This method check's whether the current host is cluster or not
        /// </summary>
        public SmIsHostClusterResponse IsHostCluster(SmIsHostClusterRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.HostSVC, "IsHostCluster");
            }
            SmIsHostClusterResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Response type SmIsHostClusterResponse carries whatever result the service sends.
                // The proxy does not inspect it.
                response = RestAdapter.Invoke<SmIsHostClusterRequest, SmIsHostClusterResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        /// <summary>
        /// Reuses SmGetHostRequest and SmGetHostResponse from GetHosts, so the two calls are told
        /// apart only by operation name.
        /// </summary>
        public SmGetHostResponse GetHostClusterMembers(SmGetHostRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.HostSVC, "GetHostClusterMembers");
            }
            SmGetHostResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Unlike GetHosts, which shares these types, this call uses the three-argument
                // form without the true flag.
                response = RestAdapter.Invoke<SmGetHostRequest, SmGetHostResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetHostNamesResponse GetHostNames(SmGetHostNamesRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.HostSVC, "GetHostNames");
            }
            SmGetHostNamesResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Last host operation. It follows the same log, invoke and log sequence, with a
                // null result when web services are off.
                response = RestAdapter.Invoke<SmGetHostNamesRequest, SmGetHostNamesResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }
    }
}
