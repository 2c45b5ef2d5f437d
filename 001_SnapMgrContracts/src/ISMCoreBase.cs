/*
 * A WCF service contract whose operations each take one request object and return a matching
 * response. Each operation is exposed over HTTP as a POST to a path named after the operation. The
 * contract inherits the members of ISmServiceProvider and IGetLogs, and ISMPlugin extends it with
 * further operations. It covers plugin and resource discovery, service and role configuration, job
 * cancel, restart and status, quiesce and unquiesce, and mount and unmount. It also covers script
 * environment variables, host plugin status, cluster resource owners, directories, domain and
 * version.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;
using SMCoreContracts.Logs;

namespace SnapMgrContracts {

    /// <summary>
    /// ServiceContract lets WCF expose the interface. OperationContract on each member makes that
    /// member callable, and WebInvoke supplies its path and verb when hosted with the web HTTP
    /// behavior.
    /// </summary>
    [ServiceContract]
    public interface ISMCoreBase : ISmServiceProvider, IGetLogs {

        /// <summary>
        /// The order of OperationContract and WebInvoke varies between members and has no effect.
        /// </summary>
        [WebInvoke(UriTemplate = "DiscoverPlugin", Method = "POST")]
        [OperationContract]
        SmDiscoverPluginResponse DiscoverPlugin(SmDiscoverPluginRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "DiscoverResources", Method = "POST")]
        SmDiscoverResourcesResponse DiscoverResources(SmDiscoverResourcesRequest request);

        [WebInvoke(UriTemplate = "ConfigureService", Method = "POST")]
        [OperationContract]
        SmConfigureServiceResponse ConfigureService(SmConfigureServiceRequest request);


        [OperationContract]
        [WebInvoke(UriTemplate = "CancelJob", Method = "POST")]
        SmCancelJobResponse CancelJob(SmCancelJobRequest request);

        [WebInvoke(UriTemplate = "RestartJob", Method = "POST")]
        [OperationContract]
        SmRestartJobResponse RestartJob(SmRestartJobRequest request);

        [WebInvoke(UriTemplate = "GetJobStatus", Method = "POST")]
        [OperationContract]
        SmGetJobStatusResponse GetJobStatus(SmGetJobStatusRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "Quiesce", Method = "POST")]
        SmQuiesceResponse Quiesce(SmQuiesceRequest request);

        [WebInvoke(UriTemplate = "UnQuiesce", Method = "POST")]
        [OperationContract]
        SmUnQuiesceResponse UnQuiesce(SmUnQuiesceRequest request);

        [WebInvoke(UriTemplate = "Mount", Method = "POST")]
        [OperationContract]
        SmMountResponse Mount(SmMountRequest request);

        [WebInvoke(UriTemplate = "Unmount", Method = "POST")]
        [OperationContract]
        SmUnmountResponse Unmount(SmUnmountRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetScriptEnvironmentVariables", Method = "POST")]
        SmGetScriptEnvironmentVariablesResponse GetScriptEnvironmentVariables(SmGetScriptEnvironmentVariablesRequest request);

        /// <summary>
        /// Unlike the members around it, this one uses the base SmRequest and SmResponse types
        /// rather than an operation-specific pair.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExecuteOperation", Method = "POST")]
        SmResponse ExecuteOperation(SmRequest request);

        [WebInvoke(UriTemplate = "ConfigureRole", Method = "POST")]
        [OperationContract]
        SmConfigureRoleRespone ConfigureRole(SmConfigureRoleRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetHostPluginStatus", Method = "POST")]
        SmGetHostPluginStatusResponse GetHostPluginStatus(SmGetHostPluginStatusRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "SetHostPluginStatus", Method = "POST")]
        SmSetHostPluginStatusResponse SetHostPluginStatus(SmSetHostPluginStatusRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetClusterResourcesOwner", Method = "POST")]
        SmGetClusterResourcesOwnerResponse GetClusterResourcesOwner(SmGetClusterResourcesOwnerRequest request);

        /// <summary>
        /// GetDirectories has the same path and types as in ISMDiscoveryService, and GetVersion
        /// below matches ISMHostService. A class implementing those interfaces together can satisfy
        /// each pair with one public method.
        /// </summary>
        [WebInvoke(UriTemplate = "GetDirectories", Method = "POST")]
        [OperationContract]
        SmGetDirectoriesResponse GetDirectories(SmGetDirectoriesRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetDomain", Method = "POST")]
        SmGetDomainResponse GetDomain(SmGetDomainRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetVersion", Method = "POST")]
        SmGetVersionResponse GetVersion(SmGetVersionRequest request);
    }
}
