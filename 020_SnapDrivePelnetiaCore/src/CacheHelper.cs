using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Readies the caches of storage systems before they are used: the storage system cache is
    /// loaded, and the CIFS server cache is told of each change of a storage connection setting.
    /// </summary>
    public static class CacheHelper
    {
        private static readonly object initializeLock = new object();
        private static bool isCifsCacheSubscribed;

        public static void Initialize()
        {
            StorageSystemManager.Initialize();
            lock (initializeLock)
            {
                if (!isCifsCacheSubscribed)
                {
                    StorageSystemManager.NotifyCifsCacheOfSettingChange += CifsServerCache.SettingStorageConnectionChangeListener;
                    isCifsCacheSubscribed = true;
                }
            }
        }
    }
}
