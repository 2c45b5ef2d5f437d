/*
 * Hands out restore strategies. The strategy for a storage resource type is one of two shared
 * instances, chosen by matching the type. Strategies for restoring from secondary storage are
 * chosen by overload (the argument's type), not by its contents, and each call creates a new
 * object.
 */
using System.Linq;
using SnapDrive.Resources;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core
{
    public static class RestoreBackupStrategyManager
    {
        /// <summary>
        /// Created once and returned to every caller, so any state the strategy keeps is shared
        /// across restores.
        /// </summary>
        private static CifsRestoreBackupStrategy cifsRestoreBackupStrategy = new CifsRestoreBackupStrategy();
        private static SANRestoreBackupStrategy sanRestoreBackupStrategy = new SANRestoreBackupStrategy();

        /// <summary>
        /// Get the restore backup strategy object base on the storage resource type.
        /// </summary>
        public static IRestoreBackupStrategy GetRestoreBackupStrategy(ResourceType resourcetype)
        {
            if (resourcetype == ResourceType.SDSMBShare)
            {
                return cifsRestoreBackupStrategy;
            }
            else if (resourcetype == ResourceType.SAN)
            {
                return sanRestoreBackupStrategy;
            }
            // Any type other than SDSMBShare or SAN returns null, so callers must check the
            // result.
            return null;
        }

        /// <summary>
        /// Get the restore from secondary strategy object.
        /// </summary>
        public static IRestoreBackupFromSecondaryStrategy 
            GetRestoreBackupFromSecondaryStrategy(RestoreResourceDict snapVaultRestoreResourceDict)
        {
            return new RestoreFromSecondaryStragetegy_ONTAP802();
        }    
    
        /// <summary>
        /// The overload taking a SnapMirrorRestoreSnapshotLocatorDic gives the ONTAP803 strategy,
        /// and the RestoreResourceDict overload gives ONTAP802. The argument itself is never read.
        /// </summary>
        public static IRestoreBackupFromSecondaryStrategy 
            GetRestoreBackupFromSecondaryStrategy(SnapMirrorRestoreSnapshotLocatorDic snapLocatorFileListDict)
        {
           return new RestoreFromSecondaryStragetegy_ONTAP803();
        }
    }
}
