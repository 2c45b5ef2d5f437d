namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// This class represents the remove backup strategy of Cifs without the use of GSM
    /// </summary>
    public class CifsRemoveBackupStrategy : IRemoveBackupStrategy
    {
        /// <summary>
        /// Gets a value indicating whether [pre remove operation needed].
        /// </summary>
        /// <value>
        /// <c>false</c> since PreRemoveOperationNeeded is false
        /// </value>
        public bool PreRemoveBackupProcessingNeeded
        {
            get
            {
                // Removing a Cifs backup needs no extra step beforehand.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [post remove operation needed]
        /// </summary>
        /// <value>
        /// <c>false</c> since PostRemoveOperationNeeded is false
        /// </value>
        public bool PostRemoveBackupProcessingNeeded
        {
            get
            {
                // Removing a Cifs backup needs no extra step afterwards.
                return false;
            }
        }
    }
}
