/*
 * Restores and verifies SQL Server transaction log backups through SMO against the server held by
 * SmoBase. RestoreOneLog builds a file device from the backup's path and name and applies one log
 * to the named database; VerifyLogBackup checks the last log backup of a component.
 * GetBackupHeaderTable reads the header of a backup file as a DataTable.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.Management.Smo;
using SMCoreContracts;
using GaldaLor.SnapManager;
using GaldaLor.SmSqlSMO;
using SnapMgrContracts;

namespace SmSqlSMO
{
    public class SmoRestore : SmoBase
    {
        public SmoRestore(string sqlInstance, SmAuth smAuth, int queryTimeout = 0)
            : base(sqlInstance, smAuth, queryTimeout)
        {
        }

        /// <summary>
        /// Restore one log from backup file or directory.
        /// </summary>
        public void RestoreOneLog(SmSqlDb smsqlDb, SmSqlBackupInfo smSqlBkupInfo, bool recovery, bool bRetainReplication, DateTime? pointInTime, string standbyFile)
        {
            // Full log backup full name
            string strlogBackupFullName = Path.Combine(smSqlBkupInfo.Path, smSqlBkupInfo.Name);

            SnapMgrHelper.LogManager.Log(eLogLevel.Info,  "Restoring log backup from : [{0}]", strlogBackupFullName);

            // Add back up device
            BackupDeviceItem backupDeviceItem = new BackupDeviceItem()
            {
                Name = strlogBackupFullName,
                DeviceType = DeviceType.File,
            };

            // Do restore
            var restore = new Restore
            {
                Database = smsqlDb.Name,
            };

            restore.Devices.Add(backupDeviceItem);
            // When recovery is false the database is left restoring, so further logs can be
            // applied after this one.
            restore.NoRecovery = !recovery;
            // Replication settings are kept only on a recovering restore; with NoRecovery the flag
            // is always false.
            restore.KeepReplication = recovery ? bRetainReplication : false;
            if (pointInTime.HasValue)
            {
                // The point in time is formatted as a sortable ISO 8601 text, so the text
                // SQL Server receives does not depend on the current culture.
                restore.ToPointInTime = pointInTime.Value.ToString("s");
            }

            // The standby file is passed on as given, so a caller that supplies one gets a standby
            // restore.
            restore.StandbyFile = standbyFile;

            restore.SqlRestore(Server);
        }

        /// <summary>
        /// Verify one log restore is right.
        /// </summary>
        public bool VerifyLogBackup(SmSqlBackupComponentInfo bkCmpInfo, SmSqlDb smDb, SmAuth smAuth, out string errMsg)
        {
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Starting VerifyLogBackup");
            string strlogBackupPath = string.Empty;
            // Only the last entry of LogBackups is checked, and its Path is used as the backup
            // file.
            strlogBackupPath = bkCmpInfo.LogBackups.LastOrDefault().Path;
            // A missing file is only logged; verification still runs and reports its own failure
            // through errMsg.
            if (!File.Exists(strlogBackupPath))
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Error,
                    "Can't find log backup file\\directory path for database [{0}]", smDb.Name);
            }
            SnapMgrHelper.LogManager.Log(eLogLevel.Warning, "Verifying log backup from path : [{0}]", strlogBackupPath);
            BackupDeviceItem backupDeviceItem = new BackupDeviceItem()
            {
                Name = strlogBackupPath,
                DeviceType = DeviceType.File,
            };
            var restore = new Restore
            {
                Database = smDb.Name,
            };

            restore.Devices.Add(backupDeviceItem);

            bool bVerify = false;
            // SqlVerify checks the backup set against the server without restoring it, returning
            // false and a message on failure.
            bVerify = restore.SqlVerify(Server, out errMsg);

            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Ending VerifyLogBackup");
            return bVerify;
        }

        public DataTable GetBackupHeaderTable(string dmpFilePath)
        {
            var restore = new Restore();
            restore.Devices.AddDevice(dmpFilePath, DeviceType.File);

            DataTable dt = restore.ReadBackupHeader(Server);

            return dt;
        }

        public Server GetServer()
        {
            return Server;
        }
    }
}
