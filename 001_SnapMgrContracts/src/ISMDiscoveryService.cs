/*
 * A WCF contract for discovery calls, each exposed as a POST whose relative path matches the
 * operation name and taking a single request object. DiscoverResources, DiscoverPlugin and
 * GetDirectories repeat the exact signatures found in ISMCoreBase. One implementing class can
 * therefore serve both contracts with shared public methods.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMDiscoveryService {
        [OperationContract]
        [WebInvoke(UriTemplate = "DiscoverResources", Method = "POST")]
        SmDiscoverResourcesResponse DiscoverResources(SmDiscoverResourcesRequest request);

        [WebInvoke(UriTemplate = "DiscoverPlugin", Method = "POST")]
        [OperationContract]
        SmDiscoverPluginResponse DiscoverPlugin(SmDiscoverPluginRequest request);

        /// <summary>
        /// This takes the same SmDiscoverPluginRequest as DiscoverPlugin but returns its own
        /// SmDiscoverAllPluginsResponse, so one request type serves both paths.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DiscoverAllPlugins", Method = "POST")]
        SmDiscoverAllPluginsResponse DiscoverAllPlugins(SmDiscoverPluginRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetAppResources", Method = "POST")]
        SmGetAppResourcesResponse GetAppResources(SmGetAppResourcesRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetResourceDetails", Method = "POST")]
        SmGetResourceDetailsResponse GetResourceDetails(SmGetResourceDetailsRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "DiscoverSnapshots", Method = "POST")]
        SmDiscoverSnapshotsResponse DiscoverSnapshots(SmDiscoverSnapshotsRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetDirectories", Method = "POST")]
        SmGetDirectoriesResponse GetDirectories(SmGetDirectoriesRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetResourceInfo", Method = "POST")]
        SmGetResourceInfoResponse GetResourceInfo(SmGetResourceInfoRequest request);
    }
}
