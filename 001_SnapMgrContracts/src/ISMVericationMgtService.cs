/*
 * A WCF contract for backup verification: running a verification, registering, listing and
 * unregistering verification servers, and recording verification results, each as a POST to its
 * name.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMVericationMgtService {

        [OperationContract]
        [WebInvoke(UriTemplate = "VerifyBackup", Method = "POST")]
        SmVerifyBackupResponse VerifyBackup(SmVerifyBackupRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "RegisterVerificationServer", Method = "POST")]
        SmRegisterVerificationServerResponse RegisterVerificationServer(SmRegisterVerificationServerRequest request);

        /// <summary>
        /// The path and operation use the name RegisterVerificationResults, while the request and
        /// response types use the shorter RegisterVerifyResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RegisterVerificationResults", Method = "POST")]
        SmRegisterVerifyResultResponse RegisterVerificationResults(SmRegisterVerifyResultRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetVerificationServers", Method = "POST")]
        SmGetVerificationServerResponse GetVerificationServers(SmGetVerificationServerRequest request);

        [WebInvoke(UriTemplate = "UnRegisterVerificationServer", Method = "POST")]
        [OperationContract]
        SmUnRegisterVerificationServerResponse UnRegisterVerificationServer(SmUnRegisterVerificationServerRequest request);
    }
}
