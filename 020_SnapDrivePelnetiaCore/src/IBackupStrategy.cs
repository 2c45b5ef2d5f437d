using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Backup strategy.
    /// </summary>
    public interface IBackupStrategy
    {
        /// <summary>
        /// The flags tell the caller whether to call the matching processing steps.
        /// </summary>
        bool IsSubGroupingNeeded { get; }

        bool PreBackupProcessingNeeded { get; }

        bool PostBackupProcessingNeeded { get; }

        /// <summary>
        /// Prepare the storage layout before vm backup.
        /// </summary>
        /// <param name="backupInput">Input data</param>
        void PrepareforBackup(BackupTaskInputData backupInput);

        /// <summary>
        /// Post-process the storage layout after vm backup
        /// </summary>
        /// <param name="backupInput">Input data</param>
        void PostProcessforBackup(BackupTaskInputData backupInput);
    }
}
