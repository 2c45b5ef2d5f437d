/*
 * Tells the restore workflow that SAN restores always need both pre-restore and post-restore
 * processing; both properties return constant true and hold no state.
 */
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Discovery;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// SAN implementation of restore backup manager
    /// </summary>
    public class SANRestoreBackupStrategy : IRestoreBackupStrategy
    {
        #region Public Methods

        public bool PreRestoreBackupProcessingNeeded
        {
            get { return true; }
        }

        public bool PostRestoreBackupProcessingNeeded
        {
            get { return true; }
        }
        #endregion
    }
}
