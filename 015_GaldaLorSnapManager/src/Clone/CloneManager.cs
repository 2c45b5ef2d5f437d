/*
 * Creates a SQL Server database clone from a snapshot-based backup and detaches it again later.
 * CreateClonedDatabase maps every data and log file of the source database onto the cloned storage
 * through GetCloneTargetPath. It checks the target instance and the mapped files, then uses
 * RestoreManager to restore the full backup and the log backups under the new name. Finally it
 * records the clone's name, instance and backup name in the running job's shared context. The
 * static helpers carry no state of their own; the only shared state is the job context that
 * UpdateCommandArguments writes to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using SMCoreContracts;
using SnapMgrContracts;
using eLogLevel = SnapMgrContracts.eLogLevel;
using SnapMgrHelper;
using GaldaLor.SnapManager.Restore;
using GaldaLor.SmSqlSMO;
using GaldaLor.SnapManager.SmSqlVdiCore;
using SnapMgrContracts.Workflow;


 
namespace GaldaLor.SnapManager.Clone
{
    public class CloneManager
    {
        protected SmAuth SmAuth;
        /// <summary>
        /// The request must carry Clones, and the component must wrap an SmSqlDb, or an exception
        /// is thrown. The clone is named source name plus the configured suffix, for example
        /// "Sales" plus "_clone" gives "Sales_clone". It goes on the configured CloneToInstance, or
        /// on the source instance when none is set. Version and sysadmin checks run before any
        /// restore, and the file paths are validated before the full backup is restored. Log backup
        /// paths are remapped before RestoreLogs reads them.
        /// </summary>
        public SmCloneObjectMapping CreateClonedDatabase(SmCreateCloneRequest request,
            SmSqlBackupComponentInfo smSqlBkupCompInfo)
        {
            SmCloneObjectMapping cloneMap = null;
            string dbOriginalName = string.Empty;
            string dbRenameName = string.Empty;
            bool DbRename = false;
            string Hostname = string.Empty;

            if (request.Clones == null || smSqlBkupCompInfo == null)
            {
                throw new ArgumentException("Invalid Arguments");
            }

            var sourcedb = smSqlBkupCompInfo.ComponentObject as SmSqlDb;

            if (sourcedb == null)
            {
                throw new ArgumentException("database not specified...");
            }

            var cloneconfiguration = request.CloneConfiguration as SmCloneConfiguration;
            // With no suffix, the clone name equals the source name, so on the source instance the
            // online check further down triggers a temporary rename.
            var TargetSuffix = (cloneconfiguration != null && !string.IsNullOrEmpty(cloneconfiguration.Suffix)) ? cloneconfiguration.Suffix : "";

            var tDb = new SmSqlDb();

            dbOriginalName = tDb.Name = sourcedb.Name + TargetSuffix;
            
            var cloneConfigurationApplication = cloneconfiguration != null ? cloneconfiguration.CloneConfigurationApplication as SmSqlCloneConfiguration : null;

            // This instance name is where SMO connects and where the clone is restored.
            tDb.SQLInstance = (cloneconfiguration != null && cloneConfigurationApplication != null && cloneConfigurationApplication.CloneToInstance != null && (!string.IsNullOrEmpty(cloneConfigurationApplication.CloneToInstance.Name)))
                                 ? cloneConfigurationApplication.CloneToInstance.Name
                                 : sourcedb.SQLInstance;

            // Operational recovery brings the restored database online after the logs are applied.
            // Replication settings from the source are not carried over.
            var restoreConfig = new SmSqlRestoreConfiguration
            {
                RecoveryModel = SmSqlRecoveryModel.Operational,
                RetainReplicationSettings = false
            };

            // The first non-log clone entry holds the disk mappings for the data files. Log
            // backups are mapped separately, from the entry marked IsLogBackup.
            var dbstoragedisks = request.Clones.FirstOrDefault(cl => cl.IsLogBackup == false);

            if (dbstoragedisks == null || dbstoragedisks.CloneComponents == null || dbstoragedisks.CloneComponents.CloneComponentMapping == null)
            {
                throw new Exception("storage clone details are not specified...");
            }

            //  there is no snapshot representing log backup.
            // the target files for log backup are construct on its disks mapped from dataset disks.
            var dBFileList = GetTargetDbFiles(smSqlBkupCompInfo.SmSnapshots, sourcedb, dbstoragedisks.CloneComponents.CloneComponentMapping);

            // This object only selects the credentials through GetSqlAccess. It is the
            // CloneToInstance object when one is configured, even if that object's Name is empty,
            // whereas tDb.SQLInstance above also requires a non-empty name.
            SmObject targetInstance;
            if (cloneconfiguration != null)
            {
                var configurationApplication = cloneconfiguration.CloneConfigurationApplication as SmSqlCloneConfiguration;
                targetInstance = (configurationApplication != null && configurationApplication.CloneToInstance != null) ?
                    configurationApplication.CloneToInstance : sourcedb;
            }
            else
            {
                targetInstance = sourcedb;
            }

            var restoreManager = new RestoreManager();
            restoreManager.SmAuth = SmSqlHelper.GetSqlAccess(request, targetInstance);
            SmoDb smo = new SmoDb(tDb.SQLInstance, restoreManager.SmAuth);

            ValidateSqlVersion(sourcedb, tDb, smo);

            if (!smo.IsOwnerSysadmin())
            {
                throw new Exception("Login [" + smo.szOwner + "] is not a sysadmin. Sysadmin privileges are required for SmSql Clone operation.");
            }

            // If a database with the clone's name is already online, the clone is restored under a
            // temporary name. That name appends the current time, formatted in the current
            // culture, to the clone name. The original name is remembered so the lifecycle branch
            // below can swap the clone into it.
            if (smo.IsDatabaseOnline(tDb.Name))
            {
                DbRename = true;
                tDb.Name = dbRenameName = tDb.Name + DateTime.Now.ToString(CultureInfo.CurrentCulture);
            }
            if (!ValidateDBLogFileList(dBFileList))
            {
                throw new System.Exception("Failed to validate existance of cloned database\\log files during clone operation ...");
            }


            // Restore fullbackup
            restoreManager.RestoreFullBackup(tDb, smSqlBkupCompInfo, restoreConfig, dBFileList);
            // The snapshots of a log backup of this same database drive the remapping of log
            // backup file paths onto the log clone's disks. When no log clone exists,
            // UpdateLogPathsForRemoteClone leaves the paths unchanged.
            var smSnapshotsInfos = GetSmSnapshots(request, sourcedb);
            UpdateLogPathsForRemoteClone(smSqlBkupCompInfo, smSnapshotsInfos, request.Clones.FirstOrDefault(cl => cl.IsLogBackup));

            // restore logbackups
            restoreManager.RestoreLogs(tDb, smSqlBkupCompInfo, restoreConfig);

            // The instance is refreshed so the restored database is visible before its properties
            // are read back into tDb.
            smo.Refresh();
            if (request.HostEx != null && !string.IsNullOrEmpty(request.HostEx.HostName))
            {
                Hostname = SmSqlHelper.HostNameFromFqdn(request.HostEx.HostName);
            }

            smo.GetSmSqlDatabase(tDb.Name, ref tDb, Hostname);

            // Only lifecycle requests replace an existing database. The online database with the
            // original name is detached or dropped, then the temporary clone takes its name, and
            // the Id is rebuilt as "instance\name".
            if (request.IsLifeCycle)
            {
                if (DbRename == true)
                {
                    smo.DetachOrDropDatabase(dbOriginalName);
                    smo.RenameClone(dbRenameName, dbOriginalName);

                    tDb.Name = dbOriginalName;
                    tDb.Id = string.Format("{0}\\{1}", tDb.SQLInstance, tDb.Name);
                }
            }

            cloneMap = new SmCloneObjectMapping
            {
                SourceObject = sourcedb,
                CloneObject = tDb
            };

            // Runs after any rename, so the job context receives the clone's final name.
            UpdateCommandArguments(request, tDb);
            return cloneMap;
        }

        /// <summary>
        /// Compares only the major version, the text before the first dot. For example, target
        /// "12.0.2000" against source "13.0.5026" gives 12 &lt; 13 and throws, while an equal or
        /// newer major version passes. A version string whose first part is not an integer makes
        /// Int32.Parse throw.
        /// </summary>
        public static void ValidateSqlVersion(SmSqlDb sourceDb, SmSqlDb targetDb ,SmoDb smo)
        {
            string targetInstanceVersion = smo.GetVersion();
            int majorVersionTarget = Int32.Parse((targetInstanceVersion.Split('.').ElementAt(0)), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            int majorVersionSource = Int32.Parse(sourceDb.Version.Split('.').ElementAt(0), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            if (majorVersionTarget < majorVersionSource)
            {
                throw new Exception("The Target Instance : " + targetDb.SQLInstance + " is of version  " + smo.GetVersion() + " which is lesser than Source Instance Version");
            }
        }

        // returns false if any file path is missing.
        public static bool ValidateDBLogFileList(List<DbFileMap> dBFileList, bool retry = true)
        {
            return ValidateDBLogFileList(dBFileList.Select(db => db.FilePath).ToList(), retry);
        }

        /// <summary>
        /// Collects the paths of every file group that has files, plus all log file paths. It then
        /// applies the same existence check as the list overloads.
        /// </summary>
        public static bool ValidateDBLogFileList(SmSqlDb smSqlDb, bool retry = true)
        {
            var dbFiles = new List<string>();
            smSqlDb.SqlDbFileGroups.ForEach(fg => { if (fg.AppFiles != null) dbFiles.AddRange(fg.AppFiles.Select(file => file.Path)); });
            dbFiles.AddRange(smSqlDb.SqlDbLogFiles.Select(file => file.Path));
            return ValidateDBLogFileList(dbFiles, retry);
        }

        /// <summary>
        /// Each path is checked as a file or a directory. With retry, a missing path is tried
        /// CLONE_RETRY_TIMEOUT / 5 times, with a 5-second sleep after each miss; a value of 60
        /// gives 12 tries and up to a minute of waiting per path. Without retry, each path is tried
        /// once. The first path still missing after its tries makes the method return false. Empty
        /// or whitespace paths are not checked. An exception is logged, and the method then returns
        /// true.
        /// </summary>
        public static bool ValidateDBLogFileList(List<string> dBFileList, bool retry = true)
        {
            bool missingFile = false;

             try
            {
                foreach (string dbFile in dBFileList)
                {
                    int loop = retry ? SmSqlHelper.CLONE_RETRY_TIMEOUT / 5 : 1;
                    int count = 0;
                    while (count++ < loop)
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, "Validating Database File - {0}", dbFile);
                        if (!string.IsNullOrWhiteSpace(dbFile))
                        {
                            if (File.Exists(dbFile) || Directory.Exists(dbFile))
                            {
                                LogUtility.WriteLog(eLogLevel.Verbose, "File path found - {0}", dbFile);
                                missingFile = false;
                                break;
                            }
                            else
                            {
                                LogUtility.WriteLog(eLogLevel.Error, "File path not found - {0}", dbFile);
                                missingFile = true;
                            }
                        }
                        if (retry)
                        {
                            if (missingFile)
                            {
                                LogUtility.WriteLog(eLogLevel.Verbose, "Validating database files with sleep for 5 seconds - retry ({0})", count);
                                System.Threading.Thread.Sleep(5 * 1000);
                            }
                        }
                    }
                    //Create db approach is to retry if any of the file path is not found.
                    if (missingFile)
                    {
                        return false;
                    }
                }

            }

            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
            }
            return true;
        }

        /// <summary>
        /// Looks only at backups whose type is "Log Backup", matched without regard to case. From
        /// those it takes the snapshot list of the component whose database Id matches the source.
        /// If several backups match, the last one wins. If none match, an empty list is returned.
        /// </summary>
        private static List<SmSnapshotInfo> GetSmSnapshots(SmCreateCloneRequest request, SmSqlDb sourceDb)
        {
            var smSnapshotInfo = new List<SmSnapshotInfo>();
            request.Backups.ForEach(Logbackups =>
            {
                if (Logbackups.PrimaryBackup.BackupType.Equals("Log Backup", StringComparison.CurrentCultureIgnoreCase))
                {
                    Logbackups.PrimaryBackup.BackupComponents.ForEach(bkupComponentInfo =>
                    {
                        var backupComponentInfo = bkupComponentInfo as SmSqlBackupComponentInfo;
                        var tDb = backupComponentInfo.ComponentObject as SmSqlDb;
                        if (sourceDb.Id.Equals(tDb.Id, StringComparison.CurrentCultureIgnoreCase))
                        {
                            smSnapshotInfo = backupComponentInfo.SmSnapshots;
                        }
                    });
                }
            });
            return smSnapshotInfo;
        }
        /// <summary>
        /// Works on the shared context of the running job, so several clones in one job add their
        /// names to the same target database list. The target instance is set only by the first
        /// clone. The backup name comes from the first backup in the request and is written only
        /// when it is not empty.
        /// </summary>
        private static void UpdateCommandArguments(SmCreateCloneRequest request, SmSqlDb targetDb)
        {
            SmSqlRequest smsqlRequest = SmSqlJobManager.Instance.GetSmSqlJob(request.Job.Id);
            if (smsqlRequest != null)
            {
                List<string> targetDbs;
                if (smsqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_SQL_TARGETDB))
                    targetDbs = smsqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_TARGETDB] as List<string>;
                else
                {
                    targetDbs = new List<string>();
                    smsqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_TARGETDB] = targetDbs;
                }

                targetDbs.Add(targetDb.Name);

                if (!smsqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_SQL_TARGETINST))
                    smsqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_TARGETINST] = targetDb.SQLInstance;

                if (!string.IsNullOrEmpty(request.Backups.FirstOrDefault().PrimaryBackup.BackupName))
                    smsqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_BACKUP_NAME] = request.Backups.FirstOrDefault().PrimaryBackup.BackupName;
            }
        }

        /// <summary>
        /// Rewrites each log backup Path in place, so RestoreLogs later reads the paths on the
        /// cloned disks. It does nothing when there is no log clone mapping or no log backups.
        /// </summary>
        private static void UpdateLogPathsForRemoteClone(SmSqlBackupComponentInfo smSqlBackupComponentInfo, List<SmSnapshotInfo> smSnapshotsInfos, SmClone smClone)
        {
            if (smClone == null
                || smClone.CloneComponents == null
                || smClone.CloneComponents.CloneComponentMapping == null
                || smClone.CloneComponents.CloneComponentMapping.Count == 0
                || smSqlBackupComponentInfo.LogBackups == null
                || smSqlBackupComponentInfo.LogBackups.Count == 0)
                return;

            smSqlBackupComponentInfo.LogBackups.ForEach(lb =>
                lb.Path = GetCloneTargetPath(smSnapshotsInfos, lb.Path, smClone.CloneComponents.CloneComponentMapping)
                    );
        }

        /// <summary>
        /// Returns null when no mappings are given, but throws when there are no snapshots. Each
        /// file of every file group, and then each log file, gets its logical name and its remapped
        /// path, in that order.
        /// </summary>
        public static List<DbFileMap> GetTargetDbFiles(List<SmSnapshotInfo> smSnapshots, SmSqlDb sourceDb,
            IEnumerable<SmCloneComponentMapping> diskMappings)
        {
            if (diskMappings == null)
                return null;

            if (smSnapshots == null || !smSnapshots.Any())
                throw new Exception("No Snapshots are specified...");

            var dbFileList = new List<DbFileMap>();

            sourceDb.SqlDbFileGroups.ForEach(fg =>
            {
                fg.AppFiles.ForEach(file =>
               dbFileList.Add(new DbFileMap
               {
                   LogicalName = file.Name,
                   FilePath = GetCloneTargetPath(smSnapshots, file.Path, diskMappings)
               }));
            });
            sourceDb.SqlDbLogFiles.ForEach(file =>
                dbFileList.Add(new DbFileMap
                {
                    LogicalName = file.Name,
                    FilePath = GetCloneTargetPath(smSnapshots, file.Path, diskMappings)
                }));
            return dbFileList;
        }

        /// <summary>
        /// Determines the target path when snapshor clones are mounted as root paths.
        /// </summary>
        private static string GetCloneTargetPath(List<SmSnapshotInfo> SmSnapshots, string fullFileName, IEnumerable<SmCloneComponentMapping> diskMappings)
        {
            // assume no volumne found.
            SmCloneComponentMapping bestCloneMapping = null;

            //As Part of clone operation we are suppose to get snapshot mapping information as part of clone request.And we can add dbfilemapping information
            //into dbfilemap datastracture and can pass it to restore to mount the cloned database.
            foreach (var smSnapshot in SmSnapshots)
            {
                // find the disk which the db file is on.
                foreach (SmCloneComponentMapping dataCloneMapping in diskMappings)
                {
                    if ((string.Compare(dataCloneMapping.sourcestorageFootPrint.HostResource.ResourceName, 0, fullFileName, 0,
                         dataCloneMapping.sourcestorageFootPrint.HostResource.ResourceName.Length, true) == 0) && smSnapshot.SnapshotLocator.SnapshotName.Equals(dataCloneMapping.SnapshotName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        //Get the LUN with the largest disk name to take care of databases on disk are over multiple LUNs.
                        if ((bestCloneMapping == null)
                            ||
                            (bestCloneMapping.sourcestorageFootPrint.HostResource.ResourceName.Length <
                             dataCloneMapping.sourcestorageFootPrint.HostResource.ResourceName.Length))
                        {
                            bestCloneMapping = dataCloneMapping;
                        }
                    }
                }
            }

            // don't do anything if no volume found.
            if (bestCloneMapping == null)
            {
                // A file on no mapped disk keeps its source path unchanged.
                return fullFileName;
            }

            // When the clone root ends with "\" and the remainder starts with "\", one character
            // is skipped so the combined path does not contain a double separator.
            if (bestCloneMapping.clonestorageFootPrint.HostResource.ResourceName.EndsWith(@"\") && fullFileName.Substring(bestCloneMapping.sourcestorageFootPrint.HostResource.ResourceName.Length).StartsWith(@"\"))
            {
                return Path.Combine(bestCloneMapping.clonestorageFootPrint.HostResource.ResourceName, fullFileName.Substring(bestCloneMapping.sourcestorageFootPrint.HostResource.ResourceName.Length + 1));
            }
                
            // Path.Combine returns the second argument alone if it is rooted, so a leading "\"
            // is trimmed from the remainder to keep the clone root.
            return Path.Combine(bestCloneMapping.clonestorageFootPrint.HostResource.ResourceName, fullFileName.Substring(bestCloneMapping.sourcestorageFootPrint.HostResource.ResourceName.Length).TrimStart('\\'));
        }

        /// <summary>
        ///  DetachClone database
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cloneMap">clone information</param>
        /// <returns>whether</returns>
        public bool DetachClonedDatabase(SmDeleteCloneRequest request, SmCloneObjectMapping cloneMap)
        {
            var cloneDb = cloneMap.CloneObject as SmSqlDb;

            if (cloneDb == null)
            {
                throw new Exception("Clone database is not specified...");
            }

            // Credentials are resolved for the clone database itself, not for the source.
            var smAuth = SmSqlHelper.GetSqlAccess(request, cloneDb);

            SnapMgrHelper.LogManager.Log(eLogLevel.Verbose,
                "Detaching the cloned database [{0}]...", cloneDb.Name);

            SmoDb smo = new SmoDb(cloneDb.SQLInstance, smAuth);
            return smo.DetachOrDropDatabase(cloneDb.Name);
        }
    }
}
