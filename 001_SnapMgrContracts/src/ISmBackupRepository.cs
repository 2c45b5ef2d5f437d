/*
 * A two-operation WCF contract through which backups and a schema are registered, each posted as
 * one request object to a path equal to its name.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISmBackupRepository {

        [OperationContract]
        [WebInvoke(UriTemplate = "RegisterBackups", Method = "POST")]
        SmRegisterBackupResponse RegisterBackups(SmRegisterBackupRequest request);

        [WebInvoke(UriTemplate = "RegisterSchema", Method = "POST")]
        [OperationContract]
        SmRegisterSchemaResponse RegisterSchema(SmRegisterSchemaRequest request);
    }
}
