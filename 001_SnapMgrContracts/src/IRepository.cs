/*
 * Declares the WCF service and callback contracts for host management, eventing and hypervisor
 * work. Each request/response operation is marked POST with a UriTemplate equal to its method
 * name, so web-style clients send the request object in the body to that path. The two callback
 * interfaces hold only one-way calls, which the server can fire without waiting on the client.
 * IHostManagement also inherits the operations of ISMCoreBase, ISmServiceProvider and IGetLogs, so
 * an implementation must supply those as well.
 */
using GaldaLor.SnapManager.Log;
using SMCoreContracts;
using SMCoreContracts.Logs;
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace SnapMgrContracts
{
    #region Callback

    /// <summary>
    /// Server-to-client contract whose UpdateJobStatus takes the same request type as the
    /// IHostManagement operation of that name but returns nothing.
    /// </summary>
    public interface IHostManagementCallback
    {
        #region Operation Contracts (One Way Calls)

        /// <summary>
        /// One-way, so the server does not wait for the client to process the update, and a failure
        /// in the client's handler is not reported back to the sender.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void UpdateJobStatus( SmUpdateJobStatusRequest request );

        #endregion Operation Contracts (One Way Calls)
    }

    /// <summary>
    ///     Callback contract for generic callbacks from the server.
    ///     This is for specific event handling from a generic event.
    ///     For example, call back from server when adapter device event arrives.
    ///     This is used with IHypervisor.GetAdapterEvent/GetVolumeEvent.
    /// </summary>
    public interface IGenericEvent
    {
        #region Operation Contracts (One Way Calls)

        /// <summary>
        /// The only payload is one untyped string, so sender and receiver must agree on what Param1
        /// holds for each event.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void GenericMethod(String Param1);
        #endregion Operation Contracts (One Way Calls)
    }

    #endregion Callback

    #region Services

    /// <summary>
    ///     Interface for eventing 
    /// </summary>
    [ServiceContract]
    public interface IEventManagement
    {
        #region Operations (Request/Response)

        [OperationContract]
        [WebInvoke(UriTemplate = "CreateEvent", Method = "POST")]
        SmCreateEventResponse CreateEvent( SmCreateEventRequest request );
           
        #endregion Operations (Request/Response)
        
    }    

    /// <summary>
    ///     Host management interface.
    /// </summary>
    [ServiceContract]
    public interface IHostManagement : ISMCoreBase, ISmServiceProvider, IGetLogs
    {
        #region Operations (Request/Response)

        [OperationContract]
        [WebInvoke(UriTemplate = "GetHostInfo", Method = "POST")]
        SmGetHostResponse GetHostInfo( SmGetHostRequest request );

        /// <summary>
        /// Same request type as the callback's UpdateJobStatus, but this request/response form
        /// returns a response the caller can check.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateJobStatus", Method = "POST")]
        SmUpdateJobStatusResponse UpdateJobStatus( SmUpdateJobStatusRequest request );
        

        #endregion Operations (Request/Response)
    }


    /// <summary>
    ///     Interface defining a Hypervisor
    ///     Methods related to operations that we can perform on a
    ///     hypervisors.
    /// </summary>
    [ServiceContract]
    public interface IHypervisor
    {

        [OperationContract]
        [WebInvoke(UriTemplate = "DiscoverResources", Method = "POST")]
        SmDiscoverResourcesResponse DiscoverResources( SmDiscoverResourcesRequest request );

        [OperationContract]
        [WebInvoke(UriTemplate = "GetBackupMetadata", Method = "POST")]
        SmGetMetadataResponse GetBackupMetadata( SmGetMetadataRequest request );

        [OperationContract]
        [WebInvoke(UriTemplate = "PreRestore", Method = "POST")]
        SmPreRestoreResponse PreRestore( SmPreRestoreRequest request );
        
        [OperationContract]
        [WebInvoke(UriTemplate = "Restore", Method = "POST")]
        SmRestoreResponse Restore( SmRestoreRequest request );
               
        [OperationContract]
        [WebInvoke(UriTemplate = "PostRestore", Method = "POST")]
        SmPostRestoreResponse PostRestore( SmPostRestoreRequest request );

        [OperationContract]
        [WebInvoke(UriTemplate = "CreateClone", Method = "POST")]
        SmCreateCloneResponse CreateClone( SmCreateCloneRequest request );

        
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteClone", Method = "POST")]
        SmDeleteCloneResponse DeleteClone( SmDeleteCloneRequest request );

        /// <summary>
        /// Uses the same GetHostInfo template as IHostManagement but different request and response
        /// types; UriTemplates are matched per endpoint, so the two can only coexist on separate
        /// endpoints.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetHostInfo", Method = "POST")]
        SmGetHostInfoResponse GetHostInfo( SmGetHostInfoRequest request );

        /// <summary>
        /// Takes the same request type as CreateClone, so one request object can be sent to both
        /// operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CanClone", Method = "POST")]
        SmCanCloneResponse CanClone(SmCreateCloneRequest request );

        [OperationContract]
        [WebInvoke(UriTemplate = "ReleaseCloneLock", Method = "POST")]
        SmReleaseCloneLockResponse ReleaseCloneLock(SmReleaseCloneLockRequest request);
    }
    #endregion Services
}
