namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// This class represents the restore backup strategy of Cifs without the use of GSM
    /// </summary>
    public class CifsRestoreBackupStrategy : IRestoreBackupStrategy
    {
        /// <summary>
        /// Gets a value indicating whether [pre restore operation needed].
        /// </summary>
        /// <value>
        /// <c>false</c> since PreRestoreBackupProcessing is false
        /// </value>
        public bool PreRestoreBackupProcessingNeeded
        {
            get
            {
                // Restoring a Cifs backup needs no extra step beforehand.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [post restore operation needed]
        /// </summary>
        /// <value>
        /// <c>false</c> since PostRestoreBackupProcessing is false
        /// </value>
        public bool PostRestoreBackupProcessingNeeded
        {
            get
            {
                // Restoring a Cifs backup needs no extra step afterwards.
                return false;
            }
        }
    }
}
