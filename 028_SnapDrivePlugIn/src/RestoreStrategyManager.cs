/*
 * Chooses which restore strategy handles a request, from the restore context and the backup info,
 * and returns one of three shared strategy instances.
 */
namespace SnapDrivePlugIn
{
    public static class RestoreStrategyManager
    {
        /// <summary>
        /// Each strategy is created once and the same instance is returned on every call.
        /// </summary>
        public static IRestoreStrategy physicalRestoreStrategy = new PhysicalRestoreStrategy();
        public static IRestoreStrategy virtualRestoreStrategy = new VirtualRestoreStrategy();
        public static IRestoreStrategy alternatePathRestoreStrategy = new AlternateHostPathRestoreStrategy();

        /// <summary>
        /// Alternate host path wins over virtual-disk restore. A null context skips that check, and
        /// physical restore is the fallback.
        /// </summary>
        public static IRestoreStrategy GetRestoreStrategy(SMCoreContracts.SmBackupInfo backupInfo, SMCoreContracts.SmRestoreContext context)
        {
            if (context != null)
            {
                bool isAlternateHostPathRestore = PlugInHelper.IsAlternateHostPathRestoreContext(context);
                if (isAlternateHostPathRestore)
                {
                    return alternatePathRestoreStrategy;
                }
            }
            if (RestoreHelper.IsVirtualDiskRestore(backupInfo))
            {
                return virtualRestoreStrategy;
            }
            return physicalRestoreStrategy;
        }
    }
}
