/*
 * A five-operation WCF contract for migration: CanPluginMigrate, GetProposedMigration,
 * ConfirmPolicy, ConfirmDataset and CompleteMigration, each posted with one request object to a
 * path equal to its name. GetProposedMigration shares its path and types with ISmMigrationService.
 * That interface's name differs from this one only in letter case, and C# treats the two as
 * distinct types.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;
using SMCoreContracts.Migration;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMMigrationService {
        [WebInvoke(UriTemplate = "CanPluginMigrate", Method = "POST")]
        [OperationContract]
        SmCanPluginMigrateResponse CanPluginMigrate(SmCanPluginMigrateRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetProposedMigration", Method = "POST")]
        SmGetProposedMigrationResponse GetProposedMigration(SmGetProposedMigrationRequest request);

        [WebInvoke(UriTemplate = "ConfirmPolicy", Method = "POST")]
        [OperationContract]
        SmConfirmPolicyResponse ConfirmPolicy(SmConfirmPolicyRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "ConfirmDataset", Method = "POST")]
        SmConfirmDatasetResponse ConfirmDataset(SmConfirmDatasetRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "CompleteMigration", Method = "POST")]
        SmCompleteMigrationResponse CompleteMigration(SmCompleteMigrationRequest request);
    }
}
