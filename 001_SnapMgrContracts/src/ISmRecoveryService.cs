/*
 * Declares the restore-side WCF contract, where each operation also answers an HTTP POST at a URI
 * equal to its method name. Each operation takes one request object and returns its paired
 * response. Lifecycle members and Ping are inherited from ISmServiceProvider.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [ServiceContract]
    public interface ISmRecoveryService : ISmServiceProvider
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "RecoverAppObject", Method = "POST")]
        SmRecoveryResponse RecoverAppObject(SmRecoveryRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "RestoreFile", Method = "POST")]
        SmRestoreFileResponse RestoreFile(SmRestoreFileRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "SimulateRecovery", Method = "POST")]
        SmSimulateRecoveryResponse SimulateRecovery(SmSimulateRecoveryRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "PreRestore", Method = "POST")]
        SmPreRestoreResponse PreRestore(SmPreRestoreRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "Restore", Method = "POST")]
        SmRestoreResponse Restore(SmRestoreRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "PostRestore", Method = "POST")]
        SmPostRestoreResponse PostRestore(SmPostRestoreRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "ValidateRestore", Method = "POST")]
        SmValidateRestoreResponse ValidateRestore(SmValidateRestoreRequest request);

        /// <summary>
        /// PostRestoreCleanup is an operation separate from PostRestore, with its own route and
        /// message types, so a client that needs both steps must make two calls.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PostRestoreCleanup", Method = "POST")]
        SmPostRestoreCleanupResponse PostRestoreCleanup(SmPostRestoreCleanupRequest request);
    }
}
