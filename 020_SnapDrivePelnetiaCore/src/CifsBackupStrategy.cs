namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// This class represents the backup strategy of Cifs without the use of GSM
    /// </summary>
    public class CifsBackupStrategy : IBackupStrategy
    {
        /// <summary>
        /// Gets a value indicating whether to IsSubGroupingNeeded or not
        /// </summary>
        /// <value>
        ///   <c>false</c> since IsSubGroupingNeeded is false.
        /// </value>
        public bool IsSubGroupingNeeded
        {
            // Cifs shares are backed up as a single group, with no sub grouping step.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether [pre backup operation needed].
        /// </summary>
        /// <value>
        /// <c>false</c> since PreBackupOperationNeeded is false
        /// </value>
        public bool PreBackupProcessingNeeded
        {
            get
            {
                // No preparation runs before a Cifs backup, so PrepareforBackup below is left
                // empty.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [post backup operation needed]
        /// </summary>
        /// <value>
        /// <c>false</c> since PostBackupOperationNeeded is false
        /// </value>
        public bool PostBackupProcessingNeeded
        {
            get
            {
                // No follow up runs after a Cifs backup, so PostProcessforBackup below is left
                // empty.
                return false;
            }
        }

        /// <summary>
        /// prepare on snapshot create.
        /// </summary>
        /// <param name="backupInput">The backup input.</param>
        public void PrepareforBackup(BackupTaskInputData backupInput)
        {
        }

        /// <summary>
        /// Post Process backup operation
        /// </summary>
        /// <param name="backupInput">The backup task input.</param>
        public void PostProcessforBackup(BackupTaskInputData backupInput)
        {
        }
    }
}
