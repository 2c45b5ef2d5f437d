/*
 * Parses one UTF-16 sml file of "key=value" lines into an SMSQLBackupMetadata for a single backup:
 * snapshot name and time, host, retention, disks and volumes first, then one SMSQLDatabaseMetadata
 * per database. Each value is found by scanning every line for a key prefix and keeping the text
 * after the one '='; a line whose value holds another '=' is ignored. For each database it picks a
 * log (TRB) folder and adds it to the class-level db_LogDirectoryList under "instance|database",
 * so folders gather across calls for many sml files. It may also load full-backup info from the
 * dump file through SMOHelper, and it builds a volume/UUID mapping string from the Snapvault keys.
 * It returns null when the file can't be read, has no snapshot name line, or carries a MIGRATED
 * marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using GaldaLor.SnapManager.SmSqlMigrator;
using SnapMgrHelper;
using SnapMgrContracts;

namespace GaldaLor.SnapManager.SmSqlMigrator
{
    /// <summary>
    /// This class is used for SQL DB backup migration as well as full backup retention option migration from Classic to Modern.
    /// This implementation reads backup folders and its sml file and metadata file for each database.
    /// </summary>
    public partial class SqlMigrationManager
    {

        /// <summary>
        /// This method reads classic sql sml file and prepare metadata for new sqlbackupmetadata type of Modern (Full backup/full with log backup) and 
        /// returns SMSQLBackupMetadata.
        /// </summary>
        /// <param name="smlPath">sml file path</param>
        /// <param name="auth">authentication used to read the backup metadata file</param>
        /// <param name="isRecent">whether the backup is the most recent one</param>
        /// <param name="strParentFolder">parent folder name of the recent backup</param>
        /// <returns>SMSQLBackupMetadata</returns>
        private SMSQLBackupMetadata GetBackupMetadata(string smlPath, SMCoreContracts.SmAuth auth, bool isRecent, string strParentFolder)
        {
            LogManager.Log(eLogLevel.Info, "GetBackupMetadata Start for Sml File :" + smlPath);
            string[] Lines = null;
            SMSQLBackupMetadata SQLBackupData = null;
            try
            {
                // The whole file is read at once because every lookup below scans the full line
                // array. Any read failure is swallowed, and the method returns null before any
                // metadata object exists.
                Lines = File.ReadAllLines(smlPath, Encoding.Unicode);
            }
            catch (Exception)
            {
                return SQLBackupData;
            }

            // The policy starts as full-backup-only. It switches to full-with-log only at the TRB
            // check further down, and only when a matching log file is found.
            SQLBackupData = new SMSQLBackupMetadata();
            SQLBackupData.pluginPolicy = SQLBackupData.pluginPolicy = new MetadataPolicy();
            SQLBackupData.pluginPolicy.IsFullBackupOnly = true;

            // Only the first matching line is used. Because the prefix includes '=', a key that
            // merely begins with the same words does not match.
            List<string> result = Lines.Where(x => x.StartsWith("SnapShot Name=")).ToList();
            if (result.Count <= 0)
                return null;

            //If sml file contains MIGRATED key, it indicates that sml file has mentioned as migrated in Phase 1 and should not be processed by migrator tool.
            List<string> migratedKey = Lines.Where(x => x.StartsWith("MIGRATED=")).ToList();
            // This check runs after the snapshot-name check, so either a missing name or the
            // marker returns null and drops the object built so far.
            if (migratedKey.Count > 0)
                return null;

            //SQL Snapshot Name
            string[] arr = result[0].Split('=');
            // Split('=') gives exactly two parts only when the line holds a single '='. Otherwise
            // SnapShotName stays unset and backupTime is never parsed.
            if (arr.Length == 2)
            {
                SQLBackupData.SnapShotName = arr[1];
                SQLBackupData.backupTime = new DateTime();
                SQLBackupData.backupTime = new DateTime();
                int Month, Day, Year, Hour, Minute, Sec;
                // The name is read at fixed positions, MM?DD?YYYY?HH?MM?SS, where each '?' can be
                // any single character: month 0-1, day 3-4, year 6-9, hour 11-12, minute 14-15,
                // second 17-18. The name needs at least 19 characters. If any field is not
                // numeric, backupTime keeps the default DateTime.
                if (int.TryParse(SQLBackupData.SnapShotName.Substring(0, 2), out Month)
                    && int.TryParse(SQLBackupData.SnapShotName.Substring(3, 2), out Day)
                    && int.TryParse(SQLBackupData.SnapShotName.Substring(6, 4), out Year)
                    && int.TryParse(SQLBackupData.SnapShotName.Substring(11, 2), out Hour)
                    && int.TryParse(SQLBackupData.SnapShotName.Substring(14, 2), out Minute)
                    && int.TryParse(SQLBackupData.SnapShotName.Substring(17, 2), out Sec)
                    )
                {
                    SQLBackupData.backupTime = new DateTime(Year, Month, Day, Hour, Minute, Sec);
                }
            }

            //Hostname
            List<string> HostName = Lines.Where(x => x.StartsWith("Host Name=")).ToList();
            string[] HostNameArr = HostName[0].Split('=');
            if (HostNameArr.Length == 2)
            {
                SQLBackupData.HostName = HostNameArr[1];
                // The host is lowercased here because it becomes part of the non-recent snapshot
                // name built later.
                SQLBackupData.HostName = SQLBackupData.HostName.ToLower();
            }

            //policy Retention 
            List<string> RetentionLevel = Lines.Where(x => x.StartsWith("Retention Level=")).ToList();
            string[] RetentionLevelArr = RetentionLevel[0].Split('=');
            if (RetentionLevelArr.Length == 2 && RetentionLevelArr[1] != String.Empty)
            {
                SQLBackupData.RetentionLevel = RetentionLevelArr[1];
            }
            else
            {
                //If last known retention value is null or wrong , assign it standard. This will avoid downstream processing errors
                SQLBackupData.RetentionLevel = "STANDARD";
            }

            //VLD file path
            LogManager.Log(eLogLevel.Info, "GetBackupMetadata Reading vld disk detail");
            // Disks are read from "VLD Drive-0=" up to "VLD Drive-(n-1)=". A count that is missing
            // or not numeric parses to 0 and skips the block.
            List<string> vldDrives = Lines.Where(x => x.StartsWith("Total Disks=")).ToList();
            if (vldDrives.Count > 0)
            {
                string[] TotalDisksArr = vldDrives[0].Split('=');
                int TotalDisks = 0;
                if (TotalDisksArr.Length == 2)
                {
                    int.TryParse(TotalDisksArr[1], out TotalDisks);
                }
                if (TotalDisks > 0)
                {
                    List<VldDrive> vldDrivesList = new List<VldDrive>();
                    for (int index = 0; index < TotalDisks; index++)
                    {
                        VldDrive vld = new VldDrive();
                        // The trailing '=' in the key keeps "VLD Drive-1=" from matching a "VLD
                        // Drive-10=" line.
                        string vldDriveKey = "VLD Drive-" + index + "=";
                        string[] VldDrivePathArr;
                        List<string> VldDrivePath = Lines.Where(x => x.StartsWith(vldDriveKey)).ToList();
                        if (VldDrivePath.Count > 0)
                        {
                            VldDrivePathArr = VldDrivePath[0].Split('=');
                            if (VldDrivePathArr.Length == 2)
                            {
                                vld.VldDrivePath = VldDrivePathArr[1];
                                // A drive is added only when its line exists and splits cleanly,
                                // so the list can be shorter than Total Disks.
                                vldDrivesList.Add(vld);
                            }
                            VldDrivePath.Clear();
                        }                       
                    }
                    // With no usable drive line, VldDrivesList is left as it was rather than set
                    // to an empty list.
                    if (vldDrivesList.Count > 0)
                    {
                        SQLBackupData.VldDrivesList = vldDrivesList;
                    }
                }
            }

            //Description : Volumes Details
            LogManager.Log(eLogLevel.Info, "GetBackupMetadata Reading Volumes detail");
            int TotalVolumes = 0;
            List<string> volcount = Lines.Where(x => x.StartsWith("Total Volumes=")).ToList();
            if (volcount.Count > 0)
            {
                string[] TotalVolumesArr = volcount[0].Split('=');
                if (TotalVolumesArr.Length == 2)
                {
                    int.TryParse(TotalVolumesArr[1], out TotalVolumes);
                }
                if (TotalVolumes > 0)
                {
                    List<Volume> VolumeList = new List<Volume>();
                    // Unlike drives, a Volume is added for every index even when its keys are
                    // absent. For example, Total Volumes=2 with only "Volume Name-0=" present
                    // yields two entries, and the second has all fields null.
                    for (int index = 0; index < TotalVolumes; index++)
                    {
                        Volume volume = new Volume();
                        string volumeDiskKey = "Volume Disk-" + index + "=";
                        string[] VolDiskArr;
                        List<string> vol_disk = Lines.Where(x => x.StartsWith(volumeDiskKey)).ToList();
                        if (vol_disk.Count > 0)
                        {
                            VolDiskArr = vol_disk[0].Split('=');
                            if (VolDiskArr.Length == 2)
                            {
                                volume.Voldisk = VolDiskArr[1];
                            }
                            vol_disk.Clear();
                        }

                        string volumeFilerKey = "Volume Filer-" + index + "=";
                        string[] VolFilerArr;
                        List<string> vol_filer = Lines.Where(x => x.StartsWith(volumeFilerKey)).ToList();
                        if (vol_filer.Count > 0)
                        {
                            VolFilerArr = vol_filer[0].Split('=');
                            if (VolFilerArr.Length == 2)
                            {
                                volume.Volfiler = VolFilerArr[1];
                            }
                            vol_filer.Clear();
                        }

                        string volumeNameKey = "Volume Name-" + index + "=";
                        string[] VolNameArr;
                        List<string> vol_Name = Lines.Where(x => x.StartsWith(volumeNameKey)).ToList();
                        if (vol_Name.Count > 0)
                        {
                            VolNameArr = vol_Name[0].Split('=');
                            if (VolNameArr.Length == 2)
                            {
                                volume.Volname = VolNameArr[1];
                            }
                            vol_Name.Clear();
                        }
                        VolumeList.Add(volume);
                    }
                    if (VolumeList.Count > 0)
                    {
                        SQLBackupData.VolumeList = VolumeList;
                    }
                }
            }

            //Database Details
            //Read all sml sections for Database if available , so that we cover multiple Database and instance migration requirement.
            LogManager.Log(eLogLevel.Info, "GetBackupMetadata Reading Database detail");
            // The prefix here has no '='. With no such line the file is taken as single-database
            // and DbCount is 1. A present but unparsable count gives 0, the loop never runs, and
            // DbMetadatalList stays empty.
            int DbCount = 0;
            List<string> total_db = Lines.Where(x => x.StartsWith("Total database")).ToList();
            if (total_db.Count == 0)
            {
                DbCount = 1;
            }
            else
            {
                string[] Total_db_arr = total_db[0].Split('=');
                if (Total_db_arr.Length == 2)
                {
                    int.TryParse(Total_db_arr[1], out DbCount);
                }
            }

            SQLBackupData.DbMetadatalList = new List<SMSQLDatabaseMetadata>();
            for (int dbindex = 0; dbindex < DbCount; dbindex++)
            {
                string DatabaseName = null;
                string InstanceName = null;
                string dbsqlversion = null;
                string dbrecoverymode = null;
                string dbCloneLevel = null;
                // The sml's own folder is kept for locating the metadata dump file later. The path
                // must contain a backslash, or Substring receives -1.
                string smlFolderPath = smlPath.Substring(0, smlPath.LastIndexOf(@"\", StringComparison.Ordinal));
                // Multi-database files suffix the per-database keys with "-<index>". With DbCount
                // 3, the second database reads "Database-1=", while a single-database file reads
                // plain "Database=".
                string keySuffix = DbCount > 1 ? "-" + dbindex : "";
                string key = "Database" + keySuffix + "=";
                List<string> dbname = Lines.Where(x => x.StartsWith(key)).ToList();
                //db name is null means second type of database/Instance keys, so handel it.
                if (dbname.Count > 0)
                {
                    string[] databaseNameArr = dbname[0].Split('=');
                    if (databaseNameArr.Length == 2)
                    {
                        DatabaseName = databaseNameArr[1];
                    }
                    dbname.Clear();
                }
                // A single-database file may still use indexed keys, so the lookup is retried with
                // "-0". The changed keySuffix then applies to every later per-database key in this
                // pass: instance, version, recovery, filegroups and logs. When DbCount is above 1
                // the retry repeats the same key.
                if (DatabaseName == null)
                {
                    if (DbCount == 1)
                    {
                        keySuffix = "-" + dbindex;
                    }
                    key = "Database" + keySuffix + "=";
                    List<string> dbname1 = Lines.Where(x => x.StartsWith(key)).ToList();
                    if (dbname1.Count > 0)
                    {
                        string[] databaseNameArr = dbname1[0].Split('=');
                        if (databaseNameArr.Length == 2)
                        {
                            DatabaseName = databaseNameArr[1];
                        }
                        dbname1.Clear();
                    }
                }

                // "Database Instance" is tried only when no "Instance Name" line exists at all. A
                // present but malformed "Instance Name" line leaves InstanceName null.
                key = "Instance Name" + keySuffix + "=";
                dbname = Lines.Where(x => x.StartsWith(key)).ToList();
                if (dbname.Count > 0)
                {
                    string[] instanceNameArr = dbname[0].Split('=');
                    if (instanceNameArr.Length == 2)
                    {
                        InstanceName = instanceNameArr[1];
                    }
                    dbname.Clear();
                }
                else
                {
                    key = "Database Instance" + keySuffix + "=";
                    dbname = Lines.Where(x => x.StartsWith(key)).ToList();
                    if (dbname.Count > 0)
                    {
                        string[] databaseInstanceNameArr = dbname[0].Split('=');
                        if (databaseInstanceNameArr.Length == 2)
                        {
                            InstanceName = databaseInstanceNameArr[1];
                        }
                        dbname.Clear();
                    }
                }

                key = "Database SQL Version" + keySuffix + "=";
                dbname = Lines.Where(x => x.StartsWith(key)).ToList();
                string[] arr_inst_version = dbname[0].Split('=');
                if (arr_inst_version.Length == 2)
                {
                    dbsqlversion = arr_inst_version[1];
                }

                // This key has no suffix, so in a multi-database file every database gets the same
                // clone level.
                key = "DbClone Level" + "=";
                dbname = Lines.Where(x => x.StartsWith(key)).ToList();
                if (dbname.Count > 0)
                {
                    string[] dbCloneLvlArr = dbname[0].Split('=');
                    if (dbCloneLvlArr.Length == 2)
                    {
                        dbCloneLevel = dbCloneLvlArr[1];
                    }
                }

                key = "Recovery Mode" + keySuffix + "=";
                dbname = Lines.Where(x => x.StartsWith(key)).ToList();
                string[] instName = dbname[0].Split('=');
                if (instName.Length == 2)
                {
                    dbrecoverymode = instName[1];
                }

                // RecoveryMode falls back to "0" only when the recovery line does not split into
                // two parts.
                SMSQLDatabaseMetadata vssDBMData = new SMSQLDatabaseMetadata()
                {
                    DatabaseName = DatabaseName,
                    DbSqlVersion = dbsqlversion,
                    DbCloneLevel = dbCloneLevel,
                    InstanceName = InstanceName,
                    RecoveryMode = dbrecoverymode ?? "0"
                };

                // For the recent backup the name comes from the lowercased parent folder.
                // Otherwise the host, snapshot name and any non-STANDARD retention (compared
                // case-insensitively) are joined with no separator before the retention. For
                // example, host "sqlhost", snapshot "X" and retention "Daily" give
                // "sqlsnap__sqlhost_Xdaily".
                if (isRecent)
                {
                    vssDBMData.snapshotName = "sqlsnap__" + strParentFolder.ToLower();
                }
                else
                {
                    vssDBMData.snapshotName = "sqlsnap__" + SQLBackupData.HostName + "_" + SQLBackupData.SnapShotName;
                    if (SQLBackupData.RetentionLevel.ToLower() != "STANDARD".ToLower())
                    { vssDBMData.snapshotName = vssDBMData.snapshotName + SQLBackupData.RetentionLevel.ToLower(); }
                }

                // The base path ends just before the last "FG__\" in smlPath, which must be
                // present. For "D:\B\FG__\x\f.sml" the base is "D:\B\", and folders named
                // "LOGDB__<db>*" are then searched recursively beneath it.
                string trbpathUnderBackupfolder = smlPath.Substring(0, smlPath.LastIndexOf(@"FG__\", StringComparison.Ordinal));
                string trbFolderPath = string.Empty;
                var trbDirs = Directory.GetDirectories(trbpathUnderBackupfolder, "LOGDB__" + DatabaseName + "*", SearchOption.AllDirectories);

                string dbInstanceName = InstanceName + "|" + DatabaseName;
                // Only a unique match is used. Zero matches fall back to "<base>LogBackup", and so
                // do several: the wildcard lets database "Sales" also match "LOGDB__Sales2",
                // giving 2 hits. The fallback folder may not exist, which is checked before the
                // TRB search.
                if (trbDirs.Length == 1)
                    trbFolderPath = trbDirs[0];
                else
                {
                    trbFolderPath = trbpathUnderBackupfolder + "LogBackup";
                }

                vssDBMData.TrbDirectoryPath = trbFolderPath;
                // db_LogDirectoryList lives beyond this call and gathers every distinct log folder
                // seen for an instance/database pair across all sml files processed. Contains
                // keeps the same folder from being listed twice.
                if (db_LogDirectoryList.ContainsKey(dbInstanceName))
                {
                    var trbPathList = db_LogDirectoryList[dbInstanceName];
                    if (!trbPathList.Contains(trbFolderPath))
                    {
                        trbPathList.Add(trbFolderPath);
                    }                    
                }
                else
                {
                    var trbPathList = new List<string>();
                    trbPathList.Add(trbFolderPath);
                    db_LogDirectoryList.Add(dbInstanceName, trbPathList);
                }

                //FileGroup Details start.
                LogManager.Log(eLogLevel.Info, "GetBackupMetadata Reading FileGroup detail");
                // Filegroup keys nest the suffix and indexes. For the second database of a
                // multi-database file, filegroup 0, file 2, the key is "File Name-1-0-2="; for a
                // plain single-database file it is "File Name-0-2=".
                string FileGroupkey = "Total FileGroup" + keySuffix + "=";
                int FileGrpCount = 0;
                var arr_FGrpindex = Lines.Where(x => x.StartsWith(FileGroupkey)).ToList();
                if (arr_FGrpindex.Count > 0)
                {
                    string[] FileGroupcountArr = arr_FGrpindex[0].Split('=');
                    if (FileGroupcountArr.Length == 2)
                    {
                        int.TryParse(FileGroupcountArr[1], out FileGrpCount);
                    }
                    arr_FGrpindex.Clear();
                }

                // A missing or unparsable filegroup count leaves FileGroups untouched. Each index
                // adds a FileGroup even without a name line.
                if (FileGrpCount != 0)
                {
                    List<FileGroup> dbfiles = new List<FileGroup>();
                    for (int i = 0; i < FileGrpCount; i++)
                    {
                        FileGroup filegroup = new FileGroup();
                        FileGroupkey = "FileGroup Name" + keySuffix + "-" + i + "=";
                        var fileGroupLines = Lines.Where(x => x.StartsWith(FileGroupkey)).ToList();
                        if (fileGroupLines.Count > 0)
                        {
                            string[] dbFileNameArr = fileGroupLines[0].Split('=');
                            if (dbFileNameArr.Length == 2)
                            {
                                filegroup.FilegroupName = dbFileNameArr[1];
                            }
                            fileGroupLines.Clear();
                        }

                        string dbFileKey = "Total Files" + keySuffix + "-" + i + "=";
                        var fileNamescount = Lines.Where(x => x.StartsWith(dbFileKey)).ToList();
                        int Filecount = 0;
                        if (fileNamescount.Count > 0)
                        {
                            string[] dbFileCountArr = fileNamescount[0].Split('=');
                            if (dbFileCountArr.Length == 2)
                            {
                                int.TryParse(dbFileCountArr[1], out Filecount);
                            }
                            fileNamescount.Clear();
                        }
                        if (Filecount != 0)
                        {
                            List<DBFile> filenames = new List<DBFile>();
                            for (int dbifiles = 0; dbifiles < Filecount; dbifiles++)
                            {
                                string FileName = null;
                                string FilePath = null;
                                dbFileKey = "File Name" + keySuffix + "-" + i + "-" + dbifiles + "=";
                                var name = Lines.Where(x => x.StartsWith(dbFileKey)).ToList();
                                if (name.Count > 0)
                                {
                                    string[] dbNameArr = name[0].Split('=');
                                    if (dbNameArr.Length == 2)
                                    {
                                        FileName = dbNameArr[1];
                                    }
                                    name.Clear();
                                }

                                dbFileKey = "File Path" + keySuffix + "-" + i + "-" + dbifiles + "=";
                                var path = Lines.Where(x => x.StartsWith(dbFileKey)).ToList();
                                if (path.Count > 0)
                                {
                                    string[] dbPathArr = path[0].Split('=');
                                    if (dbPathArr.Length == 2)
                                    {
                                        FilePath = dbPathArr[1];
                                    }
                                    path.Clear();
                                }
                                // Every file index adds a DBFile, even when its name and path
                                // lines are missing, so the count matches Total Files.
                                filenames.Add(new DBFile() { FileName = FileName, FilePath = FilePath });
                            }
                            if (filenames.Count > 0)
                            {
                                filegroup.Files = filenames;
                            }
                        }
                        dbfiles.Add(filegroup);
                    }
                    if (dbfiles.Count > 0)
                    {
                        vssDBMData.FileGroups = dbfiles;
                    }
                }

                //Log file Details
                LogManager.Log(eLogLevel.Info, "GetBackupMetadata Reading LogFiles detail");
                // Logs follow the filegroup pattern: a count of 0 or an unparsable count skips
                // them, and each index adds a DBLog, possibly with null fields.
                int logcount = 0;
                string LogFileKey = "Total Logs" + keySuffix + "=";
                var arr_log_count = Lines.Where(x => x.StartsWith(LogFileKey)).ToList();
                if (arr_log_count.Count > 0)
                {
                    string[] log_arr = arr_log_count[0].Split('=');
                    if (log_arr.Length == 2)
                    {
                        int.TryParse(log_arr[1], out logcount);
                    }
                }
                if (logcount != 0)
                {
                    List<DBLog> db_logfiles = new List<DBLog>();
                    for (int i = 0; i < logcount; i++)
                    {
                        string LogName = null;
                        string LogPath = null;
                        LogFileKey = "Log Name" + keySuffix + "-" + i + "=";
                        var logName = Lines.Where(x => x.StartsWith(LogFileKey)).ToList();
                        if (logName.Count > 0)
                        {
                            string[] logNameArr = logName[0].Split('=');
                            if (logNameArr.Length == 2)
                            {
                                LogName = logNameArr[1];
                            }
                            logName.Clear();
                        }

                        LogFileKey = "Log Path" + keySuffix + "-" + i + "=";
                        var logPath = Lines.Where(x => x.StartsWith(LogFileKey)).ToList();
                        if (logPath.Count > 0)
                        {
                            string[] logPathArr = logPath[0].Split('=');
                            if (logPathArr.Length == 2)
                            {
                                LogPath = logPathArr[1];
                            }
                            logPath.Clear();
                        }

                        db_logfiles.Add(new DBLog() { LogName = LogName, LogPath = LogPath });
                    }
                    if (db_logfiles.Count > 0)
                    {
                        vssDBMData.Logs = db_logfiles;
                    }
                }

                // Device and metadata keys always use "-<dbindex>", even in a single-database file
                // ("Device Name-0="), unlike keySuffix. The device name must be read before the
                // dump file is loaded, because it overwrites the loaded info's Name.
                string deviceNameKey = "Device Name-" + dbindex + "=";
                var devicename = Lines.Where(x => x.StartsWith(deviceNameKey)).ToList();
                if (devicename.Count > 0)
                {
                    string[] deviceNameArr = devicename[0].Split('=');
                    if (deviceNameArr.Length == 2)
                    {
                        vssDBMData.Devicename = deviceNameArr[1];
                    }
                    devicename.Clear();
                }

                //Metadata file name
                LogManager.Log(eLogLevel.Info, "GetBackupMetadata Reading Metadata file name and Devicename detail");
                string metafileNameKey = "Metadata Name-" + dbindex + "=";
                var metafileName = Lines.Where(x => x.StartsWith(metafileNameKey)).ToList();
                if (metafileName.Count > 0)
                {
                    string[] metafileNameArr = metafileName[0].Split('=');
                    if (metafileNameArr.Length == 2)
                    {
                        vssDBMData.MetafileName = metafileNameArr[1];
                        // The dump file is expected next to the sml file. FullBackupInfo is filled
                        // only when that file exists. Its Name is replaced by the device name and
                        // its Path is cleared.
                        vssDBMData.DmpFilePath = smlFolderPath + "\\" + vssDBMData.MetafileName;
                        if (File.Exists(vssDBMData.DmpFilePath))
                        {
                            vssDBMData.FullBackupInfo = SmSqlSMO.SMOHelper.GetBackupInfo(vssDBMData.InstanceName, auth, vssDBMData.DmpFilePath, false);
                            vssDBMData.FullBackupInfo.Name = vssDBMData.Devicename;
                            vssDBMData.FullBackupInfo.Path = null;
                        }
                    }
                    metafileName.Clear();
                }

                // Both DBCC keys are compared case-insensitively with "Success". The BV key is
                // checked second, so when both lines exist its result decides IsVerified. With
                // neither line, IsVerified keeps its default.
                string DBCCKey = "DBCC PHYONLY" + keySuffix + "=";
                var DBCCVerifyRes = Lines.Where(x => x.StartsWith(DBCCKey)).ToList();
                if (DBCCVerifyRes.Count > 0)
                {
                    string[] dbccverifyResArr = DBCCVerifyRes[0].Split('=');
                    if (dbccverifyResArr.Length == 2 &&
                        dbccverifyResArr[1].ToString().ToLower() == "Success".ToLower())
                    {
                        vssDBMData.IsVerified = true;
                    }
                    else
                    {
                        vssDBMData.IsVerified = false;
                    }
                }

                string DBCCKeyBV = "DBCC_BV_PHYONLY" + keySuffix + "=";
                var DBCCVerifyResBV = Lines.Where(x => x.StartsWith(DBCCKeyBV)).ToList();
                if (DBCCVerifyResBV.Count > 0)
                {
                    string[] dbccverifyResBVArr = DBCCVerifyResBV[0].Split('=');
                    if (dbccverifyResBVArr.Length == 2 &&
                        dbccverifyResBVArr[1].ToString().ToLower() == "Success".ToLower())
                    {
                        vssDBMData.IsVerified = true;
                    }
                    else
                    {
                        vssDBMData.IsVerified = false;
                    }
                }

                if (vssDBMData.TrbDirectoryPath != null)
                {
                    if (Directory.Exists(vssDBMData.TrbDirectoryPath))
                    {
                        // The file prefix is the last 19 characters of the snapshot name, with the
                        // ".TRB" extension. Once any database finds a match the policy stays
                        // full-with-log, and later databases never set it back.
                        var trbFile = Directory.GetFiles(vssDBMData.TrbDirectoryPath, SQLBackupData.SnapShotName.Substring(SQLBackupData.SnapShotName.Length - 19) + "*.TRB");
                        if (trbFile != null && trbFile.Length > 0)
                        {
                            SQLBackupData.pluginPolicy.IsFullWithLogBackup = true;
                            SQLBackupData.pluginPolicy.IsFullBackupOnly = false;
                        }
                    }
                }

                //read snap vault detail
                int NoOfSnapVaultVolume = 0;
                // This count, and the "Snapshot_Uuid-" and "SnapvaultEnable Volume Name-" keys,
                // are indexed by volume, not database. Each database pass therefore reads the same
                // values.
                List<string> vvcount = Lines.Where(x => x.StartsWith("Total Snapvault Volumes")).ToList();
                if (vvcount.Count == 0)
                {
                    NoOfSnapVaultVolume = 0;
                }
                else
                {
                    string[] TotalVolumesArr = vvcount[0].Split('=');
                    if (TotalVolumesArr.Length == 2)
                    {
                        int.TryParse(TotalVolumesArr[1], out NoOfSnapVaultVolume);
                    }
                }

                List<SMSQLSnapshotLocator> snapLocatorList = new List<SMSQLSnapshotLocator>();
                string strVolumeDetails = string.Empty;
                // The UUID is declared outside the loop, so an index with no UUID line reuses the
                // value read for the previous index.
                string vol_Snapshot_Uuid = string.Empty;
                for (int index = 0; index < NoOfSnapVaultVolume; index++)
                {
                    // Each vaulted volume first appends "snapshotName|", then
                    // "volname|filer$uuid," if the volume resolves. Two resolved volumes give
                    // "sqlsnap__a|v1|f1$u1,sqlsnap__a|v2|f2$u2" after trimming. An unresolved one
                    // leaves "sqlsnap__a|" with no comma, joined onto the next entry.
                    strVolumeDetails = strVolumeDetails + vssDBMData.snapshotName + "|";
                    Volume snapVaultedVolume = null;
                    string Snapshot_UuidKey = "Snapshot_Uuid-" + index + "=";
                    var snapshot_uuid = Lines.Where(x => x.StartsWith(Snapshot_UuidKey)).ToList();
                    if (snapshot_uuid.Count > 0)
                    {
                        string[] volSnapshotUUIDArr = snapshot_uuid[0].Split('=');
                        if (volSnapshotUUIDArr.Length == 2)
                        {
                            vol_Snapshot_Uuid = volSnapshotUUIDArr[1];
                        }
                        snapshot_uuid.Clear();
                    }

                    string SnapvaultEnableVolumeNameKey = "SnapvaultEnable Volume Name-" + index + "=";
                    var snapVaultEnableVolumeName = Lines.Where(x => x.StartsWith(SnapvaultEnableVolumeNameKey)).ToList();
                    string snapVaultedVolumeName = string.Empty;
                    if (snapVaultEnableVolumeName.Count > 0)
                    {
                        string[] snapVaultEnableVolumeNameArr = snapVaultEnableVolumeName[0].Split('=');
                        if (snapVaultEnableVolumeNameArr.Length == 2)
                        {
                            snapVaultedVolumeName = snapVaultEnableVolumeNameArr[1];
                        }
                        snapVaultEnableVolumeName.Clear();
                    }

                    if (SQLBackupData.VolumeList != null && SQLBackupData.VolumeList.Count > 0 && !string.IsNullOrEmpty(snapVaultedVolumeName))
                    {
                        // Volumes are matched by name against the list read earlier. One match is
                        // used as is, several are narrowed by filer, and none leaves the volume
                        // unresolved.
                        var matchedVolist = SQLBackupData.VolumeList.FindAll(p => p.Volname == snapVaultedVolumeName).ToList();

                        // Check the list if there is any matching volume, else pick the list.
                        if (matchedVolist.Count == 1)
                        {
                            snapVaultedVolume = matchedVolist[0];
                        }
                        else if (matchedVolist.Count > 1)  // There are more than one match for the name filter further.
                        {
                            string snapVaultedfilerName = string.Empty;
                            // The filer key is indexed by the database index, not by the
                            // vaulted-volume index, so every volume in this pass is narrowed with
                            // the same filer name.
                            string VolfilerKey = "Volume Filer-" + dbindex + "=";
                            var volFiler = Lines.Where(x => x.StartsWith(VolfilerKey)).ToList();
                            if (volFiler.Count > 0)
                            {
                                string[] volFilerArr = volFiler[0].Split('=');
                                if (volFilerArr.Length == 2)
                                {
                                    snapVaultedfilerName = volFilerArr[1];
                                }
                                volFiler.Clear();
                            }

                            // If no filer name is found, snapVaultedVolume stays null, and the
                            // entry stays unresolved unless exactly one volume carries that filer.
                            if (!string.IsNullOrEmpty(snapVaultedfilerName))
                            {
                                var finalVolist = matchedVolist.FindAll(p => p.Volfiler == snapVaultedfilerName).ToList();
                                if (finalVolist.Count == 1)
                                {
                                    snapVaultedVolume = finalVolist[0];
                                }
                                else { snapVaultedVolume = null; }
                            }
                        }
                        else
                        {
                            snapVaultedVolume = null;
                        }
                    }
                    if (snapVaultedVolume != null)
                    {
                        strVolumeDetails = strVolumeDetails + snapVaultedVolume.Volname + "|" + snapVaultedVolume.Volfiler + "$" + vol_Snapshot_Uuid + ",";
                    }
                }
                // The string is non-empty whenever at least one Snapvault volume is counted,
                // resolved or not, so isArchieved becomes true. Both fields sit on the shared
                // backup object, so a later database's string replaces an earlier one's.
                if (!string.IsNullOrWhiteSpace(strVolumeDetails))
                {
                    if (strVolumeDetails.EndsWith(","))
                    {
                        strVolumeDetails = strVolumeDetails.Substring(0, (strVolumeDetails.Length - 1));
                    }
                    SQLBackupData.Volume_UUID_Mapping = strVolumeDetails;
                    SQLBackupData.isArchieved = true;
                }
                // Every database pass is appended, even one whose name was never found.
                SQLBackupData.DbMetadatalList.Add(vssDBMData);
            }
            LogManager.Log(eLogLevel.Info, "GetBackupMetadata End");
            // Only the log line above separates a completed parse from the early null returns; a
            // half-filled object is never returned from those paths.
            return SQLBackupData;
        }

    }

   
}
