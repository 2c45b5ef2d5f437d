/*
 * Maps a resource type to its removal strategy: SMB share types get one shared
 * CifsRemoveBackupStrategy, created once for the class, and every other type gets null.
 */
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    public static class RemoveBackupStrategyManager
    {

        static private CifsRemoveBackupStrategy cifsRemoveStrategy = new CifsRemoveBackupStrategy();
        public static IRemoveBackupStrategy GetRemoveBackupStrategy(ResourceType resourcetype)
        {
            if (resourcetype == ResourceType.SDSMBShare)
            {
                return cifsRemoveStrategy;
            }
            return null;
        }
    }
}
