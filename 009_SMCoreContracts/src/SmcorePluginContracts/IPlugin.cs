/*
 * Declares the WCF service contract that a plugin exposes, in which each operation takes one
 * request object and returns one response object. Most operations are also mapped by WebInvoke to
 * a POST endpoint named after the operation, and they answer in JSON. ISMPlugin extends
 * ISMCoreBase, which in turn extends IGetDataCollection, so any class that implements ISMPlugin
 * must provide the operations of all three.
 */
using SMCoreContracts;
using SMCoreContracts.Ems;
using System;
using System.Security.Policy;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.MsmqIntegration;
using System.ServiceModel.Web;


namespace SmcorePluginContracts
{
    /// <summary>
    /// Inheriting IGetDataCollection brings GetDataCollection into this contract. Its WebInvoke
    /// sets no ResponseFormat, so unlike the operations declared here it answers in the default XML
    /// format.
    /// </summary>
    [ServiceContract]
    public interface ISMCoreBase : IGetDataCollection
    {
        /// <summary>
        /// Each UriTemplate is the URL segment that clients post to, and it is separate from the C#
        /// method name, so renaming either one does not rename the other.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DiscoverPlugin", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SmDiscoverPluginResponse DiscoverPlugin(SmDiscoverPluginRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "DiscoverResources", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SmDiscoverResourcesResponse DiscoverResources(SmDiscoverResourcesRequest request);

        [OperationContract]
		[WebInvoke(UriTemplate = "ConfigureService", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
		SmConfigureServiceResponse ConfigureService(SmConfigureServiceRequest request);

		[WebInvoke(UriTemplate = "CancelJob", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
		[OperationContract]
		SmCancelJobResponse CancelJob(SmCancelJobRequest request);

        [WebInvoke(UriTemplate = "RestartJob", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
		SmRestartJobResponse RestartJob(SmRestartJobRequest request);
        
		[WebInvoke(UriTemplate = "GetJobStatus", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
		[OperationContract]
		SmGetJobStatusResponse GetJobStatus(SmGetJobStatusRequest request);
       
       
        [OperationContract]
        [WebInvoke(UriTemplate = "Quiesce", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SmQuiesceResponse Quiesce(SmQuiesceRequest request);


        [OperationContract]
		[WebInvoke(UriTemplate = "UnQuiesce", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
		SmUnQuiesceResponse UnQuiesce(SmUnQuiesceRequest request);

        [WebInvoke(UriTemplate = "Mount", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
		SmMountResponse Mount(SmMountRequest request);

        [WebInvoke(UriTemplate = "Unmount", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
		SmUnmountResponse Unmount(SmUnmountRequest request);
        

        /// <summary>
        /// Execute Operation
        /// </summary>
        /// <param name="request">The request.</param>
        [OperationContract]
        SmResponse ExecuteOperation(SmRequest request);

        /// <summary>
        /// Like ExecuteOperation above, this operation has no WebInvoke attribute, so it declares
        /// no URI template or JSON response format of its own.
        /// </summary>
        [OperationContract]
        SmConfigureRoleRespone ConfigureRole(SmConfigureRoleRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "PreRestore", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SmPreRestoreResponse PreRestore(SmPreRestoreRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "Restore", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
		SmRestoreResponse Restore(SmRestoreRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "PostRestore", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
		SmPostRestoreResponse PostRestore(SmPostRestoreRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "Clone", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SmCreateCloneResponse Clone(SmCreateCloneRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteClone", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SmDeleteCloneResponse DeleteClone(SmDeleteCloneRequest request);

        /// <summary>
        /// PostDeleteClone reuses DeleteClone's request and response types, so any change to
        /// SmDeleteCloneRequest or SmDeleteCloneResponse affects both endpoints.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PostDeleteClone", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SmDeleteCloneResponse PostDeleteClone(SmDeleteCloneRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetHostInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        SmGetHostInfoResponse GetHostInfo(SmGetHostInfoRequest request);
    }

    /// <summary>
    /// Adds only CanExecute to the base contract. Its own ServiceContract attribute lets it be
    /// exposed as a contract in its own right.
    /// </summary>
    [ServiceContract]
    public interface ISMPlugin : ISMCoreBase
    {
        /// <summary>
        /// Has no WebInvoke attribute, so it declares no URI template or JSON response format of
        /// its own.
        /// </summary>
        [OperationContract]
        SmCanExecuteResponse CanExecute(SmCanExecuteRequest request);
    }

}
