/*
 * Provides the migration service operations by forwarding each request to a new
 * SqlMigrationManager and returning its response unchanged. A manager is created per call, so this
 * class holds no state between the migration steps.
 */
using System;
using SnapMgrContracts;
using SMCoreContracts.Migration;
using GaldaLor.SnapManager.SmSqlMigrator;
using SMCoreContracts;

namespace GaldaLor.SnapManager
{
    [Serializable]
    public class SqlMigrationService : SqlServiceBase,
        ISmMigrationService
    {
        /// <summary>
        /// Like every method here, this adds no job context, logging or exception handling, so any
        /// exception from the manager reaches the caller directly.
        /// </summary>
        public SmCanMigrateResponse CanMigrate(SmCanMigrateRequest request)
        {
            SqlMigrationManager migrateObject = new SqlMigrationManager();
            return migrateObject.CanMigrate(request);
        }

        public SmGetMigratableBackupsResponse GetMigratableBackups(SmGetMigratableBackupsRequest request)
        {
            SqlMigrationManager migrateObject = new SqlMigrationManager();
            return migrateObject.GetMigratableBackups(request);
        }

        public SmGetMigratableResourcesResponse GetMigratableResources(SmGetMigratableResourcesRequest request)
        {
            SqlMigrationManager migrateObject = new SqlMigrationManager();
            return migrateObject.GetMigratableResources(request);
        }

        public SmGetProposedMigrationResponse GetProposedMigration(SmGetProposedMigrationRequest request)
        {
            SqlMigrationManager migrateObject = new SqlMigrationManager();
            return migrateObject.GetProposedMigration(request);
        }

        public SmMarkResourcesMigratedResponse MarkResourcesMigrated(SmMarkResourcesMigratedRequest request)
        {
            SqlMigrationManager migrateObject = new SqlMigrationManager();
            return migrateObject.MarkResourcesMigrated(request);
        }

        /// <summary>
        /// DoneMigration is forwarded the same way, and nothing here checks that the earlier
        /// migration calls ran before it.
        /// </summary>
        public SmDoneMigrationResponse DoneMigration(SmDoneMigrationRequest request)
        {
            SqlMigrationManager migrateObject = new SqlMigrationManager();
            return migrateObject.DoneMigration(request);
        }
    }
}
