/*
 * Keeps two process-wide storage connection pools, one for standalone mode and one for RBAC mode.
 * Both are built once in the static constructor from one shared settings object.
 * GetStorageConnectionPool chooses between them on every call.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public static class PoolFactory
    {
        private static IResourcePool<SDStorageSystemId, StorageConnection> standaloneStorageConnectionPool;
        private static IResourcePool<SDStorageSystemId, StorageConnection> rbacStorageConenctionPool;

        static PoolFactory()
        {
            // Both pools receive this one settings instance, so a change to it applies to both.
            PoolConfigurationSettings<SDStorageSystemId, StorageConnection> poolSettings =
                new PoolConfigurationSettings<SDStorageSystemId, StorageConnection>(
                    -1,
                    StorageConnection.GetStorageConnection,
                    true);
            standaloneStorageConnectionPool = new StorageConnectionPool(
                poolSettings,
                SnapDriveMode.Standalone);
            rbacStorageConenctionPool = new StorageConnectionPool(
                poolSettings,
                SnapDriveMode.Rbac);
        }

        public static IResourcePool<SDStorageSystemId, StorageConnection> GetStorageConnectionPool(SmRequestBase request = null)
        {
            string username = ThreadLocalStorage.UserName;
            // Because && binds tighter than ||, the RBAC pool is chosen when the request carries a
            // UserOperationContext or the thread's UserName is non-empty. For example, a null
            // request on a thread with UserName set still gets the RBAC pool. Only a thread with
            // no name and no context gets the standalone pool.
            if (request != null && request.UserOperationContext != null
                || !string.IsNullOrEmpty(username))
            {
                PelnetiaLogger.LogTrace("Use RBAC pool.");
                return rbacStorageConenctionPool;
            }

            PelnetiaLogger.LogTrace("Use Standalone pool.");
            return standaloneStorageConnectionPool;
        }
    }
}
