/*
 * A two-operation WCF contract for restoring, one for a whole backup and one for a file, each
 * posting one request object to a path equal to its name.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMRestoreService {
        [WebInvoke(UriTemplate = "RestoreBackup", Method = "POST")]
        [OperationContract]
        SmRecoveryResponse RestoreBackup(SmRecoveryRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "RestoreFile", Method = "POST")]
        SmRestoreFileResponse RestoreFile(SmRestoreFileRequest request);
    }
}
