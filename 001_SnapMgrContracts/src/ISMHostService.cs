/*
 * A WCF contract for hosts: registering and unregistering them, listing them and their cluster
 * members, and setting maintenance mode. It also queries licence key status, the load-balance
 * node, host names, version and whether a host is a cluster, and exposes DiscoverAndUpdateEsxInfo.
 * Every operation takes one request object and is posted to a path equal to its name. Request and
 * response types come from SMCoreContracts and SnapMgrContracts.Contracts.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;
using SnapMgrContracts.Contracts;

namespace SnapMgrContracts {
    [ServiceContract]
    public interface ISMHostService {
        [OperationContract]
        [WebInvoke(UriTemplate = "RegisterHost", Method = "POST")]
        SmRegisterHostsResponse RegisterHost(SmRegisterHostsRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetHosts", Method = "POST")]
        SmGetHostResponse GetHosts(SmGetHostRequest request);

        [WebInvoke(UriTemplate = "UnRegisterHosts", Method = "POST")]
        [OperationContract]
        SmUnRegisterHostsResponse UnRegisterHosts(SmUnRegisterHostsRequest request);

        /// <summary>
        /// This takes and returns the same types as GetHosts, so only the path tells the
        /// implementation which of the two queries is meant.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetHostClusterMembers", Method = "POST")]
        SmGetHostResponse GetHostClusterMembers(SmGetHostRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetLicenseKeyStatus", Method = "POST")]
        SmCheckLicenseKeyResponse GetLicenseKeyStatus(SmCheckLicenseKeyRequest request);

        [WebInvoke(UriTemplate = "GetLoadBalanceNode", Method = "POST")]
        [OperationContract]
        SmGetLoadBalanceNodeResponse GetLoadBalanceNode(SmGetLoadBalanceNodeRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "SetMaintenanceMode", Method = "POST")]
        SmSetMaintenanceModeResponse SetMaintenanceMode(SmSetMaintenanceModeRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetHostNames", Method = "POST")]
        SmGetHostNamesResponse GetHostNames(SmGetHostNamesRequest request);

        /// <summary>
        /// This has the same path and types as GetVersion in ISMCoreBase; a class implementing both
        /// interfaces can satisfy both with one public method.
        /// </summary>
        [WebInvoke(UriTemplate = "GetVersion", Method = "POST")]
        [OperationContract]
        SmGetVersionResponse GetVersion(SmGetVersionRequest request);

        [WebInvoke(UriTemplate = "DiscoverAndUpdateEsxInfo", Method = "POST")]
        [OperationContract]
        SmDiscoverAndUpdateEsxInfoResponse DiscoverAndUpdateEsxInfo(SmDiscoverAndUpdateEsxInfoRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "IsHostCluster", Method = "POST")]
        SmIsHostClusterResponse IsHostCluster(SmIsHostClusterRequest request);
    }
}
