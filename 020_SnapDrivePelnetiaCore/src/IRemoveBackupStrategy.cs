namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Flags telling the caller whether extra steps are needed around removing a backup.
    /// </summary>
    public interface IRemoveBackupStrategy
    {
        /// <summary>
        /// Prebackup Required
        /// </summary>
        bool PreRemoveBackupProcessingNeeded { get; }

        /// <summary>
        /// postbackup Required
        /// </summary>
        bool PostRemoveBackupProcessingNeeded { get; }
    }
}
