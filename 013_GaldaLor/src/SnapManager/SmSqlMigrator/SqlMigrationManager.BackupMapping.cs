/*
 * Turns SQL Server backup metadata and transaction log (TRB) files into migratable backup records
 * grouped by protection group. getSmProtectionGroupFromtheBackupGeneratedDS parses a "$"-joined
 * list of instance|database keys into a generated protection group. It looks each database up in
 * the cached _smGetMigratableResourcesResponse, which it and getListOfTRBFileNotCopied fill on
 * first use. getListOfTRBFileNotCopied reports source TRB files, held per database in
 * db_LogDirectoryList, with no copy under the configured log directories. GetAllLogBackups copies
 * such files there under new names and records them as log backups, and GetRenamedTrbPrefix must
 * rebuild that naming for both sides to agree. GetBackupsNotTaggedWithProposedDtaset and
 * GetListOfMigratableBackups build full-backup records with policies, and
 * ConsolidateMigratableBackups groups all records by protection group name.
 */
using GaldaLor.SmSqlSMO;
using SMCoreContracts;
using SMCoreContracts.Migration;
using SmSqlMigrator;
using SnapMgrContracts;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;

namespace GaldaLor.SnapManager.SmSqlMigrator
{
    public partial class SqlMigrationManager
    {
        /// <summary>
        /// Builds one shared protection group for every database key in db_LogbackupTRBfiles, then
        /// one log-backup record per database. For each of that database's TRB files it copies the
        /// file into a per-database destination folder under a new name and reads its backup
        /// details. Records are appended to smMigratableLogBackupsList only for databases where at
        /// least one file was copied.
        /// </summary>
        private void GetAllLogBackups(Dictionary<string, List<string>> db_LogbackupTRBfiles, SmAuth smAuth, SmPolicy smPolicy, SmSqlPolicy smSqlPolicy, SmMigrationRequest request, List<SmMigratableBackup> smMigratableLogBackupsList)
        {
            SmProtectionGroup smProtGrpForAllLogBackups = null;

            if (db_LogbackupTRBfiles != null && db_LogbackupTRBfiles.Count > 0)
            {
                var keys = db_LogbackupTRBfiles.Keys.ToArray();
                // Keys have the form "instance|database", so two databases give a dataset string
                // such as "SRV\INST|Sales$SRV\INST|Hr". That is the format
                // getSmProtectionGroupFromtheBackupGeneratedDS splits on '$' and '|'.
                string dsFromGeneratedString = String.Join("$", keys);
                smProtGrpForAllLogBackups = getSmProtectionGroupFromtheBackupGeneratedDS(dsFromGeneratedString, smAuth);

                // A null group comes back only when an FCI instance is found on a cluster node
                // with no cluster name; the whole log migration is then abandoned.
                if (smProtGrpForAllLogBackups == null)
                {
                    SnapMgrHelper.LogManager.Log(eLogLevel.Info, "FB Metadata not for for this DB=" + dsFromGeneratedString);
                    return;
                }

                // The generated name carries "FCI" only when an FCI instance was matched, so this
                // pair of checks picks exactly one fixed name. Every log backup record then shares
                // that single group name and is consolidated into one group.
                if (!smProtGrpForAllLogBackups.Name.Contains("FCI"))
                {
                    smProtGrpForAllLogBackups.Name = Environment.MachineName + "-Mig_DS_AllLogBackups";
                }

                if (smProtGrpForAllLogBackups.Name.Contains("FCI"))
                {
                    smProtGrpForAllLogBackups.Name = Environment.MachineName + "-Mig_FCI_DS_AllLogBackups";
                }

                smProtGrpForAllLogBackups.Policies.Add(smPolicy);
            }

            // Every record built below shares the same protection group object and the same key of
            // group name plus smSqlPolicy.Name.
            foreach (var db_LogInfo in db_LogbackupTRBfiles.Keys)
            {
                SmMigratableBackup smMigratableLogBackups = new SmMigratableBackup();

                Random random = new Random();

                string key = smProtGrpForAllLogBackups.Name + "|" + smSqlPolicy.Name;

                smMigratableLogBackups.protectionGroupPolicykey = key;
                smMigratableLogBackups.protectionGroup = smProtGrpForAllLogBackups;

                SmBackup smBackup = new SmBackup();
                smBackup.BackupType = "Log Backup";
                smBackup.BackupComponents = new List<SmBackupComponentInfo>();

                SmSqlBackupComponentInfo smSqlBackupComponentInfo = new SmSqlBackupComponentInfo();
                SmSqlDb smSQLDb = null;

                // Finds the database object whose "instance|name" equals the dictionary key.
                // Databases the group builder could not resolve are absent from AppObjects and are
                // skipped with a log line.
                foreach (SmObject smObj in smProtGrpForAllLogBackups.HostResourceMaping[0].AppObjects)
                {
                    smSQLDb = (SmSqlDb)smObj;
                    if (smSQLDb.SQLInstance + "|" + smSQLDb.Name == db_LogInfo)
                        break;
                    smSQLDb = null;
                }

                if (smSQLDb == null)
                {
                    SnapMgrHelper.LogManager.Log(eLogLevel.Info, "FB Metadata not for for this DB=" + db_LogInfo);
                    continue;
                }

                smSqlBackupComponentInfo.ComponentObject = smSQLDb;
                smSQLDb.Type = "SQL Database";
                smSQLDb.Host = System.Net.Dns.GetHostName();
                smBackup.BackupComponents.Add(smSqlBackupComponentInfo);
                // An instance "SRV\INST" with database "Sales" gives "SRV_INST_Sales_LogBackups",
                // because the backslash is not kept in the name.
                smBackup.BackupName = smSQLDb.SQLInstance.Replace("\\", "_") + "_" + smSQLDb.Name + "_LogBackups";
                smMigratableLogBackups.smbackup = smBackup;
                var logList = new List<SmSqlBackupInfo>();
                foreach (var TRBFile in db_LogbackupTRBfiles[db_LogInfo])
                {
                    // The file name must start with a 10-character date and, at position 11, an
                    // 8-character time. A name shorter than 19 characters makes Substring throw.
                    // "MM-DD-YYYY" is reordered to "YYYY_MM_DD".
                    var date = TRBFile.Substring(0, 10);
                    var dateSplit = date.Split('-');
                    if (dateSplit != null && dateSplit.Length == 3)
                    {
                        date = dateSplit[2] + "_" + dateSplit[0] + "_" + dateSplit[1];
                    }
                    // "hh.mm.ss" becomes "hh_mm_ss".
                    var time = TRBFile.Substring(11, 8);
                    time = time.Replace(".", "_");
                    var trbIntSuffix = string.Empty;
                    // Next(0, 999) returns 0 to 998, padded to three digits, so 7 becomes "007"
                    // and 42 becomes "042". The final name looks like
                    // "YYYY_MM_DD_hh_mm_ss_007.TRB". getListOfTRBFileNotCopied ignores this suffix
                    // when matching, so it depends only on the date and time part.
                    int trbSuffix = random.Next(0, 999);
                    trbIntSuffix = trbSuffix.ToString();
                    if (trbIntSuffix.Length < 3)
                    {
                        if (trbIntSuffix.Length == 2)
                            trbIntSuffix = "0" + trbIntSuffix;
                        else if (trbIntSuffix.Length == 1)
                            trbIntSuffix = "00" + trbIntSuffix;
                    }
                    time = time + "_" + trbIntSuffix + ".TRB"; 
                    var finalFilename = date + "_" + time;
                    // The indexer throws if db_LogDirectoryList has no entry for this database
                    // key. The first listed directory that actually holds the file wins.
                    var LogDirectory = db_LogDirectoryList[db_LogInfo];
                    var filePath = string.Empty;
                    //Ideally we will be getting one logPath for the DB , but we have directories for multiple log dir 
                    //just to be on a safer side, we are checking multiple log directories
                    foreach (var logDir in LogDirectory)
                    {
                        if (Directory.Exists(logDir) && System.IO.File.Exists(logDir + "\\" + TRBFile))
                        {
                            filePath = logDir + "\\" + TRBFile;
                            break;
                        }
                    }
                    if (String.IsNullOrEmpty(filePath))
                    {
                        SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Not able to find the Path of the TRB file =" + TRBFile + " DB Name=" + db_LogInfo);
                        SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Skipping the file " + TRBFile + " for Migration");
                        continue;
                    }

                    var sqlInstance = smSQLDb.SQLInstance;
                    var dbName = smSQLDb.Name;
                    var hostName = SmSqlHelper.ExtractName(sqlInstance, false);
                    // The destination root is the configured log directory for the host named by
                    // the instance. The copy goes into the folder created beneath it for this
                    // instance and database.
                    var sourcePath = SmSqlHelper.GetLogDirectoryPath(request)[hostName];
                    var destinationLogDirectory = MigrationUtility.CreateDestinationDirectory(sourcePath, sqlInstance, dbName);
                    if (TRBFile.ToLower().Contains("trb"))
                        LogUtility.WriteLog(eLogLevel.Info, "Copying file " + filePath + "to " + destinationLogDirectory);
                    // Overwrite is false, so File.Copy throws an IOException if a file with the
                    // same generated name already exists there.
                    System.IO.File.Copy(filePath, destinationLogDirectory + "\\" + finalFilename, false);
                    // Backup details are read from the original file through the instance. Path
                    // and Name are then pointed at the copy so the record describes the migrated
                    // file.
                    SmSqlBackupInfo sqlInfoWithDetails = SMOHelper.GetBackupInfo(smSQLDb.SQLInstance, smAuth, filePath, true);
                    sqlInfoWithDetails.Path = destinationLogDirectory;
                    sqlInfoWithDetails.Name = finalFilename;
                    logList.Add(sqlInfoWithDetails);
                }
                if (logList.Count > 0)
                {
                    smSqlBackupComponentInfo.LogBackups = logList;
                    smMigratableLogBackupsList.Add(smMigratableLogBackups);
                }
            }
        }
        /// <summary>
        /// Returns, per database key, the TRB file names in that database's source directories that
        /// do not occur in any path under the configured log destination directories. The
        /// comparison is a substring match on the full path, or a match of the renamed
        /// date and time prefix in the database's own destination folder.
        /// </summary>
        private Dictionary<string, List<string>> getListOfTRBFileNotCopied(SmMigrationRequest request, bool isFci = false)
        {

            Dictionary<string, List<string>> notCopiedlogtrbFilelist = new Dictionary<string, List<string>>();
            SmAuth smAuth = request.UserOperationContext.User.Auth;

            // Fills the shared resources cache on first use.
            // getSmProtectionGroupFromtheBackupGeneratedDS reads the same field and skips the call
            // once it is set.
            if (_smGetMigratableResourcesResponse == null)
            {
                SmGetMigratableResourcesRequest smGetMigratableResourcesRequest = new SmGetMigratableResourcesRequest();
                smGetMigratableResourcesRequest.UserOperationContext.User.Auth = smAuth;

                LogManager.Log(eLogLevel.Info, "Going to Call  GetMigratableResources from GetMigratableBackups.");
                _smGetMigratableResourcesResponse = GetMigratableResources(smGetMigratableResourcesRequest);
            }

            // Several hosts may share one configured log directory, so directories are
            // de-duplicated before the full paths of every TRB file already there are gathered.
            var hostVsLogdirectory = SmSqlHelper.GetLogDirectoryPath(request);
            var logDirectory = hostVsLogdirectory.Values;
            var distinctDirectories = logDirectory.Distinct();

            List<string> lstAllCopiedFilesList = new List<string>();
            foreach (var directory in distinctDirectories)
            {
                var trb_files = MigrationUtility.GetFiles(directory, "*.TRB").ToList();

                if (trb_files.Count > 0)
                    lstAllCopiedFilesList.AddRange(trb_files);
            }

            List<string> lstAllCopiedFilesFileNames = new List<string>();
            lstAllCopiedFilesList.ForEach(p => lstAllCopiedFilesFileNames.Add(Path.GetFileName(p)));

            if (db_LogDirectoryList != null)
            {
                foreach (var db in db_LogDirectoryList.Keys)
                {
                    // A database counts as FCI when its key contains any FCI instance name,
                    // compared case-insensitively. With isFci true only FCI databases are
                    // examined, otherwise only the others.
                    if(_lstFCIInstances != null && _lstFCIInstances.Exists(p=>db.ToLower().Contains(p.Name.ToLower()) == true))
                    {
                        if (!isFci)
                            continue;
                    }
                    else
                    {
                        if (isFci)
                            continue;
                    }
                    var logDirectoryPaths = db_LogDirectoryList[db];
                    List<string> src_TRBFiles = new List<string>();
                    // Source directories that do not exist are skipped, so a database with no
                    // reachable directory contributes no files and no entry.
                    foreach (var path in logDirectoryPaths)
                    {
                        if (Directory.Exists(path))
                        {
                            var trb_files = MigrationUtility.GetFiles(path, "*.TRB").ToList();
                            if (trb_files.Count > 0)
                                src_TRBFiles.AddRange(trb_files);
                        }
                    }

                    List<string> lstTrbFileNames = new List<string>();
                    src_TRBFiles.ToList().ForEach(p => lstTrbFileNames.Add(Path.GetFileName(p)));
                    List<string> notFoundTRBFiles = new List<string>();
                    // Copies are renamed into <log directory>\<instance>\<database>, as in GetAllLogBackups.
                    string[] dbKey = db.Split('|');
                    // For key "SRV\INST|Sales" this gives "\INST\Sales\". For a default instance
                    // "SRV|Sales" it gives "\SRV\Sales\". Only the last backslash segment of the
                    // instance is kept.
                    string dbFolder = "\\" + dbKey[0].Split('\\').Last() + "\\" + dbKey[dbKey.Length - 1] + "\\";
                    foreach (string trbFiles in lstTrbFileNames)
                    {
                        string renamedPrefix = GetRenamedTrbPrefix(trbFiles);
                        // A source file counts as copied if any destination path contains its
                        // original name, or contains this database's folder followed by its
                        // renamed date and time prefix. Names too short for a prefix can only
                        // match by original name.
                        if (!lstAllCopiedFilesList.Exists(p => p.Contains(trbFiles)) &&
                            (renamedPrefix == null || !lstAllCopiedFilesList.Exists(p => p.Contains(dbFolder + renamedPrefix))))
                        {
                            notFoundTRBFiles.Add(trbFiles);
                        }
                    }
                    if (notFoundTRBFiles.Count > 0)
                    {
                        notCopiedlogtrbFilelist.Add(db, notFoundTRBFiles);
                    }
                }


                return notCopiedlogtrbFilelist;
            }
            return notCopiedlogtrbFilelist;
        }

        /// <summary>
        /// Returns the "YYYY_MM_DD_hh_mm_ss_" prefix that GetAllLogBackups gives a copied TRB file,
        /// or null when the name is too short to hold a date and time.
        /// </summary>
        private static string GetRenamedTrbPrefix(string trbFileName)
        {
            // 19 is the end of the time field (start 11 plus length 8), so shorter names would
            // make Substring throw. The reordering must stay identical to GetAllLogBackups, or
            // renamed copies stop matching and are reported as not copied again.
            if (trbFileName == null || trbFileName.Length < 19)
                return null;
            var date = trbFileName.Substring(0, 10);
            var dateSplit = date.Split('-');
            if (dateSplit.Length == 3)
                date = dateSplit[2] + "_" + dateSplit[0] + "_" + dateSplit[1];
            return date + "_" + trbFileName.Substring(11, 8).Replace(".", "_") + "_";
        }

        /// <summary>
        /// Builds migratable full-backup records for each dataset string in dataset_BackupMapping.
        /// When proposed datasets exist, only strings that match none of them are used; otherwise
        /// every string is used. Strings for which no protection group can be built are skipped.
        /// </summary>
        private List<SmMigratableBackup> GetBackupsNotTaggedWithProposedDtaset(SmAuth requestAuth, List<SmSqlDb> galdalorManagedDBList, Dictionary<string, List<SMSQLBackupMetadata>> dataset_BackupMapping, List<SmProtectionGroup> InitialProposedDatasets)
        {

            List<SmMigratableBackup> smMigratableBackupList = new List<SmMigratableBackup>();

            if (InitialProposedDatasets != null && InitialProposedDatasets.Count > 0)
            {
                var datasetStringLst = GetStringDatasetForAllProposedDataset(InitialProposedDatasets, galdalorManagedDBList);

                foreach (string dataset_BackupMapObj in dataset_BackupMapping.Keys)
                {
                    int index = -1;
                    if (IsDatasetPresentInList(dataset_BackupMapObj, datasetStringLst, out index) == false)
                    {
                        SmProtectionGroup smProtectionGroup = getSmProtectionGroupFromtheBackupGeneratedDS(dataset_BackupMapObj, requestAuth);

                        if (smProtectionGroup != null)
                        {
                            var backupsToBeMapped = dataset_BackupMapping[dataset_BackupMapObj];
                            List<SmMigratableBackup> migratableBackupsList = GetListOfMigratableBackups(smProtectionGroup, dataset_BackupMapping[dataset_BackupMapObj], requestAuth);

                                smMigratableBackupList.AddRange(migratableBackupsList);
                        }
                    }
                }
            }
            else
            {
                foreach (var dataset_BackupMapObj in dataset_BackupMapping)
                {
                    SmProtectionGroup smProtectionGroup = getSmProtectionGroupFromtheBackupGeneratedDS(dataset_BackupMapObj.Key, requestAuth);
                    if (smProtectionGroup != null)
                    {
                        List<SmMigratableBackup> migratableBackupsList = GetListOfMigratableBackups(smProtectionGroup, dataset_BackupMapping[dataset_BackupMapObj.Key], requestAuth);
                        smMigratableBackupList.AddRange(migratableBackupsList);

                        migratableBackupsList.Where(p => p.smbackup.BackupName == null).ToList();
                    }
                }
            }
            return smMigratableBackupList;
        }

        /// <summary>
        /// Creates a new protection group for the current host from a "$"-separated list of
        /// instance/database entries. It attaches each database found among the cached migratable
        /// resources. Databases that are not found are only logged, so the group can come back with
        /// fewer app objects, or none. Null is returned only for an FCI instance on a cluster node
        /// whose cluster name is blank.
        /// </summary>
        private SmProtectionGroup getSmProtectionGroupFromtheBackupGeneratedDS(string datasetGeneratedByBackup, SmAuth requestAuth)
        {
            LogUtility.WriteLog(eLogLevel.Info, "getSmProtectionGroupFromtheBackupGeneratedDS Started:");

            if (_smGetMigratableResourcesResponse == null)
            {
                SmGetMigratableResourcesRequest smGetMigratableResourcesRequest = new SmGetMigratableResourcesRequest();
                smGetMigratableResourcesRequest.UserOperationContext.User.Auth = requestAuth;

                LogManager.Log(eLogLevel.Info, "Going to Call  GetMigratableResources from GetMigratableBackups.");
                _smGetMigratableResourcesResponse = GetMigratableResources(smGetMigratableResourcesRequest);
            }

            // "SRV\INST|Sales$SRV\INST|Hr" gives two entries.
            string[] protectionGroupDBs = datasetGeneratedByBackup.Split('$');

            SmProtectionGroup smProtectionGroup = new SmProtectionGroup();
            smProtectionGroup.Host = System.Net.Dns.GetHostName();
            smProtectionGroup.ProtectionGroupType = SmProtectionGroupType.exchange;
            smProtectionGroup.HostResourceMaping = new List<SmHostResourceMapping>();

            SmHostResourceMapping smHostResourceMapp = new SmHostResourceMapping();

            smHostResourceMapp.AppObjects = new List<SmObject>();
            smHostResourceMapp.Host = smProtectionGroup.Host;
            smHostResourceMapp.HostName = smProtectionGroup.Host;
            smProtectionGroup.HostResourceMaping.Add(smHostResourceMapp);

            DateTime currentTimeNow = System.DateTime.Now;
            // Parts are not zero-padded, and milliseconds are included so that groups generated in
            // quick succession normally get distinct names. ConsolidateMigratableBackups relies on
            // names to keep groups apart.
            var completeDateTime = currentTimeNow.Year + "_" + currentTimeNow.Month + "_" + currentTimeNow.Day + "_" +
currentTimeNow.Hour + "_" + currentTimeNow.Minute + "_" + currentTimeNow.Second + "_" + currentTimeNow.Millisecond;

            smProtectionGroup.Name = Environment.MachineName + "-MigAutoGen_" + completeDateTime;
           

            bool dbFound = false;
            foreach (string protectionGroupDB in protectionGroupDBs)
            {
                string DbAlone = string.Empty;
                string instanceName = string.Empty;
                // The last '|' splits "SRV\INST|Sales" into "SRV\INST" and "Sales". Without '|',
                // the last '\' splits "SRV\Sales" into "SRV" and "Sales". With neither separator
                // the index stays -1 and Substring(0, -1) throws.
                int separatorIndex = protectionGroupDB.LastIndexOf("|", StringComparison.Ordinal);
                if (separatorIndex == -1)
                    separatorIndex = protectionGroupDB.LastIndexOf("\\", StringComparison.Ordinal);
                DbAlone = protectionGroupDB.Substring(separatorIndex + 1);
                instanceName = protectionGroupDB.Substring(0, separatorIndex);

                // FCI instances are matched by exact name, case-insensitively. The host mapping
                // then points at the cluster's FQDN instead of the local host, and the "FCI" in
                // the new name is what GetAllLogBackups tests.
                if (_lstFCIInstances != null && _lstFCIInstances.Exists(p => p.Name.ToLower() == instanceName.ToLower() ) )
                {
                    string clusName = string.Empty;
                    if (SMOHelper.IsClusterNode(out clusName))
                    {
                        if (!string.IsNullOrWhiteSpace(clusName))
                        {
                            smHostResourceMapp.Host = SmSqlHelper.GetFQDN(clusName);
                            smHostResourceMapp.HostName = smHostResourceMapp.Host;
                        }
                        else
                        {
                            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "GetDatasetFromJob : Can't find Cluster Name");
                            return null;
                        }
                    }
                    smProtectionGroup.Name = Environment.MachineName + "-MigFCIAutoGen_" + completeDateTime;
                }

                dbFound = false;

                // Matching is by exact, case-sensitive database name and instance. Each cached
                // resource is cast to SmSqlDb.
                foreach (SmObject mjObj in _smGetMigratableResourcesResponse.MigratableResources)
                {
                    SmSqlDb smsqldb = (SmSqlDb)mjObj;
                    if (smsqldb.Name == DbAlone && smsqldb.SQLInstance == instanceName)
                    {
                        smHostResourceMapp.AppObjects.Add(mjObj);
                        dbFound = true;
                        break;
                    }
                }
                if (!dbFound)
                {
                    LogUtility.WriteLog(eLogLevel.Info, "Dataset Creation Failed for DS String="+ datasetGeneratedByBackup);
                    LogUtility.WriteLog(eLogLevel.Info, "Can't generate DB Object for db=" + protectionGroupDB);
                }
            }

            LogUtility.WriteLog(eLogLevel.Info, "getSmProtectionGroupFromtheBackupGeneratedDS Ended:");
            return smProtectionGroup;
        }

        /// <summary>
        /// Creates one record per metadata entry whose first database is not already migrated. Each
        /// record fills the backup's first component with the database, archive snapshot locators
        /// and host. It attaches a copy of Dataset carrying one backup policy: the first matching
        /// one from Dataset, or a generated one.
        /// </summary>
        private List<SmMigratableBackup> GetListOfMigratableBackups(SmProtectionGroup Dataset, List<SMSQLBackupMetadata> backupsToBeMapped, SmAuth smAuth)
        {
            List<SmMigratableBackup> smMigratableBackupList = new List<SmMigratableBackup>();

            if (Dataset != null)
            {
                foreach (SMSQLBackupMetadata bkup in backupsToBeMapped)
                {
                    if (bkup.DbMetadatalList[0].Migrated == true)
                        continue;


                    SmMigratableBackup smMigratableBackup = new SmMigratableBackup();

                    // When the transform yields null, the component steps are skipped but the
                    // record is still added with a protection group and policy.
                    smMigratableBackup.smbackup = TransformPluginBackupMetadataTosmBackupObject(bkup, smAuth);

                    if (smMigratableBackup.smbackup != null && smMigratableBackup.smbackup.BackupComponents[0] != null)
                    {
                        smMigratableBackup.smbackup.BackupComponents[0].ComponentObject = bkup.Transform();

                        //if DS is primary in CD , then SME will not have any Archieved Backup, so Check is done to see if backup is arhieved 

                        if (bkup.isArchieved == true && !String.IsNullOrEmpty(bkup.Volume_UUID_Mapping))
                        {
                            // Only archived backups with a volume mapping get a secondary snapshot
                            // locator. Other backups keep whatever SmSnapshots the transform
                            // produced.
                            smMigratableBackup.smbackup.BackupComponents[0].IsSecondary = true;
                            smMigratableBackup.smbackup.BackupComponents[0].SmSnapshots = new List<SmSnapshotInfo>();

                            SmSnapshotInfo snapInfo = new SmSnapshotInfo();
                            snapInfo.SnapshotLocator = new SmSnapshotLocator();
                            snapInfo.SnapshotLocator.SnapshotInfos = new List<SmSnapshotLocatorInfo>();
                            // Each comma-separated entry has the form
                            // "a|volume|storage$versionUuid". For example "x|volA|storeB$ver1"
                            // yields Volume "volA", Storage "storeB" and VersionUuid "ver1".
                            // Entries without exactly one '$' or exactly three '|' parts are
                            // dropped silently.
                            string[] volumesVersionUuidString = bkup.Volume_UUID_Mapping.Split(',');

                            foreach (string volUuidStr in volumesVersionUuidString)
                            {
                                string[] volumeVersion = volUuidStr.Split('$');
                                if (volumeVersion.Length == 2)
                                {
                                    string versionUuid = volumeVersion[1];
                                    string[] volVserverClusterString = volumeVersion[0].Split('|');
                                    if (volVserverClusterString.Length == 3)
                                    {
                                        SmSnapshotLocatorInfo single = new SmSnapshotLocatorInfo();
                                        single.Storage = volVserverClusterString[2];
                                        single.Volume = volVserverClusterString[1];
                                        single.VersionUuid = versionUuid;
                                        single.HasArchive = true;
                                        single.HasMirror = true;
                                        snapInfo.SnapshotLocator.SnapshotInfos.Add(single);
                                    }
                                }
                            }
                            smMigratableBackup.smbackup.BackupComponents[0].SmSnapshots.Add(snapInfo);
                        }

                        smMigratableBackup.smbackup.BackupComponents[0].ComponentObject.Type = "SQL Database";

                        smMigratableBackup.smbackup.BackupComponents[0].ComponentObject.Host = SmSqlHelper.GetFQDN(System.Net.Dns.GetHostName());
                    }

                    // Policies chosen below are added to the value returned by Copy, not to
                    // Dataset itself. The record's key is set from that copy's name.
                    smMigratableBackup.protectionGroup = Dataset.Copy();

                    smMigratableBackupList.Add(smMigratableBackup);

                    // A full-plus-log plugin policy takes the first backup policy of type
                    // FullBackupAndLogBackup. A full-only plugin policy takes the first backup
                    // policy with any other non-null type. Each test casts the policy's first app
                    // policy to SmSqlPolicy, and the loop stops at the first match.
                    foreach (SmPolicy smpObj in Dataset.Policies)
                    {
                        if (bkup.pluginPolicy != null && bkup.pluginPolicy.IsFullWithLogBackup)
                        {
                            if (smpObj.PolicyType == SmPolicyType.Backup &&
                                ((SmSqlPolicy)smpObj.AppPolicies[0]).SmSqlBackupType != null &&
                                ((SmSqlPolicy)smpObj.AppPolicies[0]).SmSqlBackupType == SmSqlBackupType.FullBackupAndLogBackup)
                            {
                                smMigratableBackup.protectionGroup.Policies.Add(smpObj);

                                smMigratableBackup.protectionGroupPolicykey = smMigratableBackup.protectionGroup.Name + "|" + smpObj.Name;
                                break;
                            }
                        }
                        if (bkup.pluginPolicy != null && bkup.pluginPolicy.IsFullBackupOnly)
                        {
                            if (smpObj.PolicyType == SmPolicyType.Backup)
                            {
                                if (((SmSqlPolicy)smpObj.AppPolicies[0]).SmSqlBackupType != null)
                                {
                                    if (((SmSqlPolicy)smpObj.AppPolicies[0]).SmSqlBackupType != SmSqlBackupType.FullBackupAndLogBackup)
                                    {
                                        smMigratableBackup.protectionGroup.Policies.Add(smpObj);

                                        smMigratableBackup.protectionGroupPolicykey = smMigratableBackup.protectionGroup.Name + "|" + smpObj.Name;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // With no suitable policy, a backup policy is generated whose name starts with
                    // the host name and "-Mig-". Its suffix and backup type follow the plugin
                    // flags; with neither flag set, the name stays "host-Mig-" and no backup type
                    // is set.
                    if(smMigratableBackup.protectionGroup.Policies.Count == 0)
                    {
                        SmSqlPolicy smSqlPolicy = new SmSqlPolicy();
                        SmBackupPolicy smBackupPolicy = new SmBackupPolicy();
                        smBackupPolicy.AppPolicies = new List<SmAppPolicy>();
                        smBackupPolicy.AppPolicies.Add(smSqlPolicy);
                        smSqlPolicy.Name = Dns.GetHostName() + "-Mig-";
                        smBackupPolicy.PolicyType = SmPolicyType.Backup;
                        smSqlPolicy.AGReplicaType = SmSqlAgReplicaType.Primary;
                        smSqlPolicy.AGBackupType = SmSqlAGBackupType.UsePreferredBackupReplica;//AlwaysOn = 0,PrimaryOnly = 1,PreferSecondary = 2,SecondaryOnly = 3,None = 4
                        smSqlPolicy.AGBackupPriorityMin = 1;
                        smSqlPolicy.AGBackupPriorityMax = 100;

                        if (bkup.pluginPolicy != null && bkup.pluginPolicy.IsFullBackupOnly)
                        {
                            smSqlPolicy.Name += "FullBkppOnly";
                            smSqlPolicy.SmSqlBackupType = SmSqlBackupType.FullBackup;
                            smSqlPolicy.CopyOnlyBackup = false;
                            smSqlPolicy.CopyOnlyLogBackup = false;
                        }
                        // If both flags were set, the name gets both suffixes and this later
                        // assignment leaves the type as FullBackupAndLogBackup.
                        if(bkup.pluginPolicy != null && bkup.pluginPolicy.IsFullWithLogBackup)
                        {
                            smSqlPolicy.Name += "LogBkpAfterFull";
                            smSqlPolicy.SmSqlBackupType = SmSqlBackupType.FullBackupAndLogBackup;
                        }

                        smBackupPolicy.Name = smSqlPolicy.Name;

                        smMigratableBackup.protectionGroupPolicykey = smMigratableBackup.protectionGroup.Name + "|" + smSqlPolicy.Name;
                        smMigratableBackup.protectionGroup.Policies.Add(smBackupPolicy);
                    }
                }
            }
            return smMigratableBackupList;
        }
        /// <summary>
        /// Groups backup records by protection group name, one group per distinct name in
        /// first-seen order. Each group's backups keep their input order. A null list gives an
        /// empty result.
        /// </summary>
        public List<SmMigratableBackupGroup> ConsolidateMigratableBackups(List<SmMigratableBackup> lstsmMigratableBackups)
        {
            List<SmMigratableBackupGroup> consolidatedSmMigratableBackup = new List<SmMigratableBackupGroup>();
            if (lstsmMigratableBackups != null)
            {
                var result = lstsmMigratableBackups.GroupBy(p => p.protectionGroup.Name);

                foreach (var allpluginFBPerPG in result)
                {
                    // for every PG   
                    SmMigratableBackupGroup consolidatedSmMigratableBackupInstance = new SmMigratableBackupGroup();

                    consolidatedSmMigratableBackupInstance.SmBackup = new List<SmBackup>();

                    foreach (SmMigratableBackup smMigratableBackupObj in allpluginFBPerPG)
                    {
                        // Only the first record's protection group is kept for each name, so
                        // policies attached to other records' groups of the same name are not
                        // carried into the result.
                        if(consolidatedSmMigratableBackupInstance.ProtectionGroup == null)
                            consolidatedSmMigratableBackupInstance.ProtectionGroup = smMigratableBackupObj.protectionGroup;
                        consolidatedSmMigratableBackupInstance.SmBackup.Add(smMigratableBackupObj.smbackup);
                    }

                    consolidatedSmMigratableBackup.Add(consolidatedSmMigratableBackupInstance);
                }
            }

            return consolidatedSmMigratableBackup;
        }
    }
}
