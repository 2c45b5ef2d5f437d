using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Restore strategy.
    /// </summary>
    public interface IRestoreBackupStrategy
    {
        /// <summary>
        /// Pre Restore Backup Processing Needed.
        /// </summary>
        bool PreRestoreBackupProcessingNeeded { get; }

        /// <summary>
        /// Post Restore Backup Processing Needed.
        /// </summary>
        bool PostRestoreBackupProcessingNeeded { get; }
    }
}
