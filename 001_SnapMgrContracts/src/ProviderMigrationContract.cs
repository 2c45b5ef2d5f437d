/*
 * A WCF contract, extending ISmServiceProvider, for checking whether migration is possible,
 * listing migratable resources and backups, and getting a proposed migration. It also marks
 * resources migrated and signals DoneMigration, each call posted to a path equal to its name. Its
 * name differs from ISMMigrationService only in letter case, and C# treats the two as separate
 * types. Their GetProposedMigration members share path and types.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SnapMgrContracts;
using SMCoreContracts;
using SMCoreContracts.Migration;
using System;

namespace SnapMgrContracts {
    [ServiceContract]
    public interface ISmMigrationService : ISmServiceProvider{
        [WebInvoke(UriTemplate = "CanMigrate", Method = "POST")]
        [OperationContract]
        SmCanMigrateResponse CanMigrate(SmCanMigrateRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetMigratableResources", Method = "POST")]
        SmGetMigratableResourcesResponse GetMigratableResources(SmGetMigratableResourcesRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetProposedMigration", Method = "POST")]
        SmGetProposedMigrationResponse GetProposedMigration(SmGetProposedMigrationRequest request);

        [WebInvoke(UriTemplate = "GetMigratableBackups", Method = "POST")]
        [OperationContract]
        SmGetMigratableBackupsResponse GetMigratableBackups(SmGetMigratableBackupsRequest request);

        [WebInvoke(UriTemplate = "MarkResourcesMigrated", Method = "POST")]
        [OperationContract]
        SmMarkResourcesMigratedResponse MarkResourcesMigrated(SmMarkResourcesMigratedRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "DoneMigration", Method = "POST")]
        SmDoneMigrationResponse DoneMigration(SmDoneMigrationRequest request);

    }
}
