/*
 * Declares a restore from a SnapVault secondary: the caller passes an SMB flag, a dictionary of
 * resources to restore and a snapshot locator dictionary, and receives a snapshot restore
 * response.
 */
#region

using SMCoreContracts;

#endregion

namespace SnapDrive.Pelnetia.Core
{
    public interface IRestoreBackupFromSecondaryStrategy
    {
        /// <summary>
        /// Restore From SnapVault
        /// </summary>
        /// <param name="bSMB">SMB</param>
        /// <param name="snapVaultRestoreResourceDict">snapVaultRestoreResourceDict</param>
        /// <param name="snapLocatorFileListDict">snapLocatorFileListDict</param>
        SDSnapshotRestoreResponse1 RestoreFromSnapVaultSecondary(bool bSMB, 
                                                     RestoreResourceDict snapVaultRestoreResourceDict, 
                                       SnapMirrorRestoreSnapshotLocatorDic snapLocatorFileListDict);
    }
}
