/*
 * Declares the backup-side WCF contract, where each operation takes one request object and returns
 * its paired response. WebInvoke also maps each operation to an HTTP POST at a relative URI.
 * Lifecycle members and Ping come from ISmServiceProvider, and the contract itself sets no call
 * order among the operations.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [ServiceContract]
    public interface ISmProtectionService : ISmServiceProvider
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "PreBackup", Method = "POST")]
        SmPreBackupResponse PreBackup(SmPreBackupRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "CreateBackup", Method = "POST")]
        SmCreateBackupResponse CreateBackup(SmCreateBackupRequest request);

        [WebInvoke(UriTemplate = "PostBackup", Method = "POST")]
        [OperationContract]
        SmPostBackupResponse PostBackup(SmPostBackupRequest request);

        [WebInvoke(UriTemplate = "GetMetadata", Method = "POST")]
        [OperationContract]
        SmGetMetadataResponse GetMetadata(SmGetMetadataRequest request);

        [WebInvoke(UriTemplate = "DeleteBackups", Method = "POST")]
        [OperationContract]
        SmDeleteBackupsResponse DeleteBackups(SmDeleteBackupsRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "VerifyBackup", Method = "POST")]
        SmVerifyBackupResponse VerifyBackup(SmVerifyBackupRequest request);

        /// <summary>
        /// The route is PostVerification, but the request and response types are named for cleanup,
        /// so clients must post to this URI and not to one built from the type names.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PostVerification", Method = "POST")]
        SmPostVerificationCleanupResponse PostVerification(SmPostVerificationCleanupRequest request);

        [WebInvoke(UriTemplate = "UpdateBackup", Method = "POST")]
        [OperationContract]
        SmUpdateBackupResponse UpdateBackup(SmUpdateBackupRequest request);
    }
}
