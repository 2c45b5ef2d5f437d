namespace GaldaLor.SmSqlSMO
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using Microsoft.SqlServer.Management.Smo;
    using SMCoreContracts;
    using SnapMgrHelper;
    using GaldaLor.SnapManager;
    using global::SmSqlSMO;

    /// <summary>
    /// Turns SMO database, availability group and backup header details into the SnapManager
    /// contract objects.
    /// </summary>
    public static class SMOHelper
    {
        /// <summary>
        /// States that keep a database from being used are looked at before Normal, so a database
        /// that is both Normal and Standby reads as Standby.
        /// </summary>
        private static readonly DatabaseStatus[] StatusOrder =
        {
            DatabaseStatus.Offline, DatabaseStatus.Restoring, DatabaseStatus.Recovering, DatabaseStatus.RecoveryPending,
            DatabaseStatus.Suspect, DatabaseStatus.EmergencyMode, DatabaseStatus.Standby, DatabaseStatus.Shutdown,
            DatabaseStatus.Normal, DatabaseStatus.AutoClosed
        };

        public static bool IsStatusSet(DatabaseStatus status, DatabaseStatus flag)
        {
            return (status & flag) == flag;
        }

        public static SmEnumDbStatus Get_SmSqlDb_Status(DatabaseStatus status)
        {
            foreach (var state in StatusOrder)
            {
                if (IsStatusSet(status, state))
                {
                    return (SmEnumDbStatus)Enum.Parse(typeof(SmEnumDbStatus), state.ToString());
                }
            }
            return SmEnumDbStatus.Unknown;
        }

        public static SmEnumAgReadableSecondary Get_SmSqlAg_ReadableSecondary(AvailabilityReplicaConnectionModeInSecondaryRole mode)
        {
            switch (mode)
            {
                case AvailabilityReplicaConnectionModeInSecondaryRole.AllowAllConnections:
                    return SmEnumAgReadableSecondary.Yes;
                case AvailabilityReplicaConnectionModeInSecondaryRole.AllowNoConnections:
                    return SmEnumAgReadableSecondary.No;
                case AvailabilityReplicaConnectionModeInSecondaryRole.AllowReadIntentConnectionsOnly:
                    return SmEnumAgReadableSecondary.ReadIntent;
                default:
                    return SmEnumAgReadableSecondary.Unknown;
            }
        }

        /// <summary>
        /// Sets the availability group name and whether this instance holds a secondary replica of
        /// the database. Returns the secondary's connection mode (e.g. "AllowNoConnections"), or
        /// an empty string for a database outside a group or on the primary replica.
        /// </summary>
        public static string FillAgDetails(SmSqlDb smSqlDb, Database smoDb)
        {
            smSqlDb.AgName = smoDb.AvailabilityGroupName;
            smSqlDb.IsSecondary = false;
            if (string.IsNullOrEmpty(smSqlDb.AgName))
            {
                return string.Empty;
            }

            var server = smoDb.Parent;
            var ag = server.AvailabilityGroups[smSqlDb.AgName];
            if (ag == null)
            {
                return string.Empty;
            }

            var replica = ag.AvailabilityReplicas[server.Name];
            if (replica == null || replica.Role != AvailabilityReplicaRole.Secondary)
            {
                return string.Empty;
            }

            smSqlDb.IsSecondary = true;
            return replica.ConnectionModeInSecondaryRole.ToString();
        }

        public static void Get_File_Groups(Database smoDb, SmSqlDb smSqlDb)
        {
            smSqlDb.SqlDbFileGroups = new List<SmSqlFileGroup>();
            foreach (FileGroup fileGroup in smoDb.FileGroups)
            {
                var sqlFileGroup = new SmSqlFileGroup { Name = fileGroup.Name };
                foreach (DataFile dataFile in fileGroup.Files)
                {
                    sqlFileGroup.AppFiles.Add(new SmAppFile { Name = dataFile.Name, Path = dataFile.FileName });
                }
                smSqlDb.SqlDbFileGroups.Add(sqlFileGroup);
            }
        }

        public static void Get_Log_Files(Database smoDb, SmSqlDb smSqlDb)
        {
            smSqlDb.SqlDbLogFiles = new List<SmAppFile>();
            foreach (LogFile logFile in smoDb.LogFiles)
            {
                smSqlDb.SqlDbLogFiles.Add(new SmAppFile { Name = logFile.Name, Path = logFile.FileName });
            }
        }

        /// <summary>
        /// Builds the file groups and log files from the database's structure, taking each file's
        /// path from filePaths (logical name to physical path, as sys.master_files gives them on
        /// this instance). A file with no entry there is left out.
        /// </summary>
        public static void Build_File_Groups(Database db, Dictionary<string, string> filePaths, SmAuth smAuth,
            out List<SmSqlFileGroup> sqlDbFilegroups, out List<SmAppFile> sqlFiles)
        {
            sqlDbFilegroups = new List<SmSqlFileGroup>();
            sqlFiles = new List<SmAppFile>();
            string path;

            foreach (FileGroup fileGroup in db.FileGroups)
            {
                var sqlFileGroup = new SmSqlFileGroup { Name = fileGroup.Name };
                foreach (DataFile dataFile in fileGroup.Files)
                {
                    if (filePaths.TryGetValue(dataFile.Name, out path))
                    {
                        sqlFileGroup.AppFiles.Add(new SmAppFile { Name = dataFile.Name, Path = path });
                    }
                }
                sqlDbFilegroups.Add(sqlFileGroup);
            }

            foreach (LogFile logFile in db.LogFiles)
            {
                if (filePaths.TryGetValue(logFile.Name, out path))
                {
                    sqlFiles.Add(new SmAppFile { Name = logFile.Name, Path = path });
                }
            }
        }

        /// <summary>
        /// True when this host is a node of a failover cluster; clusterName is then the cluster's
        /// name.
        /// </summary>
        public static bool IsClusterNode(out string clusterName)
        {
            List<string> nodes;
            return new SMWMIClusterWrapper().IsClusterSystemUsingWMI(out clusterName, out nodes);
        }

        /// <summary>
        /// Reads the header of a backup file through the instance. Name is the file name and Path
        /// its folder; when the file holds several backup sets the last one is taken.
        /// isLogBackup says which kind of backup the file holds; the header is read the same way
        /// for both.
        /// </summary>
        public static SmSqlBackupInfo GetBackupInfo(string sqlInstance, SmAuth smAuth, string backupFile, bool isLogBackup)
        {
            var smo = new SmoRestore(sqlInstance, smAuth);
            DataTable header = smo.GetBackupHeaderTable(backupFile);

            var backupInfo = new SmSqlBackupInfo
            {
                Name = Path.GetFileName(backupFile),
                Path = Path.GetDirectoryName(backupFile)
            };

            foreach (DataRow row in header.Rows)
            {
                backupInfo.FirstLSN = Convert.ToDecimal(row["FirstLSN"]);
                backupInfo.LastLSN = Convert.ToDecimal(row["LastLSN"]);
                backupInfo.StartTime = Convert.ToDateTime(row["BackupStartDate"]);
                backupInfo.EndTime = Convert.ToDateTime(row["BackupFinishDate"]);
                backupInfo.DateCreated = backupInfo.StartTime.Value.ToString(SmSqlHelper.SMSQL_DATETIME_FORMAT);
                backupInfo.FirstRecoveryForkId = row["FirstRecoveryForkID"].ToString();
                backupInfo.LastRecoveryForkId = row["RecoveryForkID"].ToString();
            }

            return backupInfo;
        }
    }
}
