/*
 * Converts backup metadata read from the plugin into SmBackup objects and matches "datasets" built
 * from backups against datasets built from proposed protection groups. A dataset is a
 * '$'-separated list of "instance\database" entries, and matching ignores both order and case.
 * Protection groups are turned into dataset strings, then located in a list or in a dictionary's
 * keys by their zero-based position. The rest of the code holds option bags for backup and
 * verification jobs with their defaults, tables that pair short command switches with long names,
 * and a holder that ties a converted backup to its protection group. The static fields below are
 * shared by every SqlMigrationManager instance in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace GaldaLor.SnapManager.SmSqlMigrator
{
    public partial class SqlMigrationManager
    {

        /// <summary>
        /// Static, so every instance and every call of this partial class sees and overwrites one
        /// shared value; nothing here resets these fields between runs.
        /// </summary>
        static string RegistryPath = string.Empty;
        static string ClusterRegistryPath = string.Empty;
        static Dictionary<string, List<string>> db_LogDirectoryList = new Dictionary<string, List<string>>();
        static SMCoreContracts.Migration.SmGetMigratableResourcesResponse _smGetMigratableResourcesResponse = null;
        static SMCoreContracts.SmDiscoverResourcesResponse _smDiscoverHostResourcesResponse = null;
        static SMCoreContracts.SmDiscoverResourcesResponse _smDiscoverClusterResourcesResponse = null;
        static SMCoreContracts.SmDiscoverResourcesResponse _smDiscoverClusterAndHstResourcesResponse = null;
        /// <summary>
        /// Its type matches the dictionary whose key collection the second IsDatasetPresentInList
        /// overload searches, so lookups by dataset string fit its keys.
        /// </summary>
        static Dictionary<string, List<SMSQLBackupMetadata>> _dicbackupNameBackupMetadatas = null;

        static SMSQLVerifyData _VerificationSettings = null;
        static List<SMCoreContracts.SmSQLServerInstance> _lstSqlServerInstances = null;
        static List<SMCoreContracts.SmSQLServerInstance> _lstFCIInstances = null;

        /// <summary>
        /// Starts out null rather than empty, so code that reads it must create it first or check
        /// for null.
        /// </summary>
        static List<string> _deletedInstances = null;
        static Dictionary<string, List<SMSQLBackupMetadata>> _dataset_BackupMapping = null;
        #region GetMigratableBackups

        /// <summary>
        /// Builds one SmBackup with a single SQL database component from the first entry of
        /// pluginBackup.DbMetadatalList only, so the list must hold at least one item or indexing
        /// throws. The component object comes from the protection group found for the
        /// "instance|database" key, and the full and log backup details are copied field by field.
        /// A null pluginBackup gives null.
        /// </summary>
        SMCoreContracts.SmBackup TransformPluginBackupMetadataTosmBackupObject(SMSQLBackupMetadata pluginBackup, SMCoreContracts.SmAuth smAuth)
        {
            if (pluginBackup == null)
                return null;
            var smBackup = new SMCoreContracts.SmBackup();

            smBackup.JobId = null;//this is always null for sql for now

            // Only the first database entry's snapshot name is used, even when DbMetadatalList
            // holds more entries.
            smBackup.BackupName = pluginBackup.DbMetadatalList[0].snapshotName;
            smBackup.BackupTime = pluginBackup.backupTime;
            
            smBackup.Host = SmSqlHelper.GetFQDN(pluginBackup.HostName);
            // Startime and BackupTime both take the same backupTime value.
            smBackup.Startime = pluginBackup.backupTime;

            // With no policy, BackupType is never assigned and keeps whatever default SmBackup
            // gives it.
            if (pluginBackup.pluginPolicy != null)
            {
                // The final value depends only on IsLogBackupOnly: true gives "Log Backup", and
                // anything else gives "Full Backup" whatever IsFullWithLogBackup holds, because
                // the if/else below always assigns after this line.
                if (pluginBackup.pluginPolicy.IsFullWithLogBackup == true)
                    smBackup.BackupType = "Full Backup";
                if (pluginBackup.pluginPolicy.IsLogBackupOnly == true)
                    smBackup.BackupType = "Log Backup";
                else
                    smBackup.BackupType = "Full Backup";
            }

            smBackup.BackupComponents = new List<SMCoreContracts.SmBackupComponentInfo>();

            var componentInfo = new SMCoreContracts.SmSqlBackupComponentInfo();
            // For instance "INST1" and database "db1" the key is "INST1|db1", the form the
            // protection group lookup is given.
            var key=pluginBackup.DbMetadatalList[0].InstanceName + "|" + pluginBackup.DbMetadatalList[0].DatabaseName;
            var protectionGroup = getSmProtectionGroupFromtheBackupGeneratedDS(key,smAuth);            
            // Needs the returned group to have at least one host mapping whose first entry has at
            // least one app object, or indexing throws.
            componentInfo.ComponentObject = protectionGroup.HostResourceMaping[0].AppObjects[0];
            componentInfo.ComponentObject.Host = SmSqlHelper.GetFQDN(Dns.GetHostName());//since this function will only be for standalone so resource host name will always be the same.
            // The type is forced to "SQL Database" whatever the object held before.
            componentInfo.ComponentObject.Type = "SQL Database";

            componentInfo.BackupVerifyResult = new SMCoreContracts.SmVerificationResult();
            // Only an explicit true counts as verified; false or any other value gives
            // NotVerified.
            if (pluginBackup.DbMetadatalList[0].IsVerified==true)
                componentInfo.BackupVerifyResult.VerificationResult = SMCoreContracts.SmVerificatinResultEnum.Verified_OK;
            else
                componentInfo.BackupVerifyResult.VerificationResult = SMCoreContracts.SmVerificatinResultEnum.NotVerified;
            

            var smBackupInfo = new SMCoreContracts.SmSqlBackupInfo();//fullBackupinfo
            
            // FullBackup is attached before it is filled, so it is present but keeps default
            // values when the source has no FullBackupInfo.
            componentInfo.FullBackup = smBackupInfo;
            
            smBackup.BackupComponents.Add(componentInfo);

            //transformt fullbackupinfo

            var fullbackupinfo = pluginBackup.DbMetadatalList[0].FullBackupInfo;
            if (fullbackupinfo != null)
            {
                smBackupInfo.DateCreated = fullbackupinfo.DateCreated;
                smBackupInfo.StartTime = fullbackupinfo.StartTime;
                smBackupInfo.EndTime = fullbackupinfo.EndTime;
                smBackupInfo.FirstLSN = fullbackupinfo.FirstLSN;
                smBackupInfo.LastLSN = fullbackupinfo.LastLSN;
                smBackupInfo.FirstRecoveryForkId = fullbackupinfo.FirstRecoveryForkId;
                smBackupInfo.LastRecoveryForkId = fullbackupinfo.LastRecoveryForkId;
                smBackupInfo.Path = fullbackupinfo.Path;
                smBackupInfo.VdiStream = fullbackupinfo.VdiStream;
                smBackupInfo.Name = fullbackupinfo.Name;
                smBackupInfo.AlternatePath = fullbackupinfo.AlternatePath;
            }   

            //transform latbackupinfo
            SMCoreContracts.SmSqlBackupInfo logBackupinfo = new SMCoreContracts.SmSqlBackupInfo();
            //transferlog backupinfo
            var logbackupinfo = pluginBackup.DbMetadatalList[0].LogBackupInfo;                            
            // LogBackups is created only when the source has log details, and then holds exactly
            // one entry; without them it keeps its default.
            if (logbackupinfo != null)
            {
                logBackupinfo.DateCreated = logbackupinfo.DateCreated;
                logBackupinfo.StartTime = logbackupinfo.StartTime;
                logBackupinfo.EndTime = logbackupinfo.EndTime;
                logBackupinfo.FirstLSN = logbackupinfo.FirstLSN;
                logBackupinfo.LastLSN = logbackupinfo.LastLSN;
                logBackupinfo.FirstRecoveryForkId = logbackupinfo.FirstRecoveryForkId;
                logBackupinfo.LastRecoveryForkId = logbackupinfo.LastRecoveryForkId;
                logBackupinfo.Path = logbackupinfo.Path;
                logBackupinfo.VdiStream = logbackupinfo.VdiStream;
                logBackupinfo.Name = logbackupinfo.Name;
                logBackupinfo.AlternatePath = logbackupinfo.AlternatePath;

                componentInfo.LogBackups = new List<SMCoreContracts.SmSqlBackupInfo>();
                componentInfo.LogBackups.Add(logBackupinfo);
            }

            return smBackup;
        }

        /// <summary>
        /// Walks the list in order and returns true with the zero-based index of the first entry
        /// that AreDatasetSame accepts. Both strings are lowercased first, so "INST1\DB1$INST1\DB2"
        /// matches "inst1\db2$inst1\db1" and position becomes 0 if it is the first entry. A null or
        /// empty list gives false with position -1. datasetGeneratedByBackups must be non-null
        /// because ToLower is called on it.
        /// </summary>
        bool IsDatasetPresentInList(string datasetGeneratedByBackups, List<string> lstProposedDatasetInStringFormat, out int position)
        {
            position = -1;
            if (lstProposedDatasetInStringFormat == null || lstProposedDatasetInStringFormat.Count == 0)
                return false;
            foreach (var proposeDataset in lstProposedDatasetInStringFormat)
            {
                // Incremented before the comparison, so the first entry gets index 0 rather than
                // 1.
                position++;
                if (AreDatasetSame(proposeDataset.ToLower(), datasetGeneratedByBackups.ToLower()) == true)
                    return true;
            }
            // Reset because after a full loop without a match position would hold Count - 1, which
            // a caller could take for a real hit.
            position= -1;
            return false;
        }
        
        /// <summary>
        /// Returns null for a null group list; otherwise one dataset string per group that has host
        /// mappings. Groups with no mappings are skipped, so an index into the result does not line
        /// up with the same index in smProtectionGroups once any group is skipped.
        /// </summary>
        List<string> GetStringDatasetForAllProposedDataset(List<SMCoreContracts.SmProtectionGroup> smProtectionGroups, List<SMCoreContracts.SmSqlDb> galdalorManagedDbList)
        {
            if (smProtectionGroups == null)
                return null;
            List<string> lstDataset = new List<string>();

            foreach (var protectionGroup in smProtectionGroups)
            {
                if (protectionGroup.HostResourceMaping == null || protectionGroup.HostResourceMaping.Count == 0)
                    continue;

                var dataset = getStringDatasetFromProtectionGroup(protectionGroup, galdalorManagedDbList);

                // getStringDatasetFromProtectionGroup returns an empty string, not null, when none
                // of the group's databases is in galdalorManagedDbList, so such groups still add
                // an empty entry here.
                if (dataset != null)
                    lstDataset.Add(dataset);
            }
            return lstDataset;
        }

        /// <summary>
        /// Builds a '$'-separated "instance\database" list for the group, for example
        /// "INST1\db1$INST1\db2". Only databases that also appear in galdalorManagedDbList are
        /// included, matching name and instance case-insensitively. It returns null when there is
        /// no group or no mapping.
        /// </summary>
        private string getStringDatasetFromProtectionGroup(SMCoreContracts.SmProtectionGroup smProtectionGroup, List<SMCoreContracts.SmSqlDb> galdalorManagedDbList)
        {
            if (smProtectionGroup == null)
                return null;
            if (smProtectionGroup.HostResourceMaping == null)
                return null;
            if (smProtectionGroup.HostResourceMaping.Count == 0)
                return null;

            string dataset = string.Empty;

            foreach (var hostResourceMap in smProtectionGroup.HostResourceMaping)
            {
                foreach (var appObject in hostResourceMap.AppObjects)
                {
                    // The three type checks are independent ifs compared case-insensitively; an
                    // object whose Type names one kind must really be that class, or the cast
                    // below throws InvalidCastException.
                    if (appObject.Type.ToLower() == "SQL Instance".ToLower())
                    {
                        var sqlinstance = (SMCoreContracts.SmSQLServerInstance)appObject;
                        // Every database of the instance is a candidate, not only those in an
                        // availability group.
                        foreach (var db in sqlinstance.Databases)
                        {
                            // Each database is kept only when a managed entry has the same name
                            // and the same instance, ignoring case.
                            if (galdalorManagedDbList.Exists(p => p.Name.ToLower() == db.Name.ToLower() && p.SQLInstance.ToLower() == db.SQLInstance.ToLower()))
                                dataset = dataset + db.SQLInstance + "\\" + db.Name + "$";
                        }

                    }
                    if (appObject.Type.ToLower() == "SQL Database".ToLower())
                    {
                        var db = (SMCoreContracts.SmSqlDb)appObject;

                        //they have standalone dbs
                        if (galdalorManagedDbList.Exists(p => p.Name.ToLower() == db.Name.ToLower() && p.SQLInstance.ToLower() == db.SQLInstance.ToLower()))
                            dataset = dataset + db.SQLInstance + "\\" + db.Name + "$";
                    }

                    if (appObject.Type.ToLower() == "SQL Availability Group".ToLower())
                    {
                        var ag = (SMCoreContracts.SmSqlAvailabilityGroup)appObject;
                        // Picks the replica whose instance host equals the name the local host
                        // resolves to; the lookup runs for each replica compared, and with no such
                        // replica the group adds nothing.
                        var agreplica = ag.Replicas.Find(p => p.Instance.Host.ToLower() == Dns.GetHostEntry("LocalHost").HostName.ToLower());
                        if (agreplica != null)
                        {
                            foreach (var db in agreplica.Instance.Databases)
                            {
                                // Only databases of this replica that belong to this availability
                                // group are taken; databases with no AgName are skipped.
                                if (db.AgName != null && ag.Name.ToLower() == db.AgName.ToLower())
                                {
                                    if (galdalorManagedDbList.Exists(p => p.Name.ToLower() == db.Name.ToLower() && p.SQLInstance.ToLower() == db.SQLInstance.ToLower()))
                                        dataset = dataset + db.SQLInstance + "\\" + db.Name + "$";
                                }
                            }
                        }
                    }
                }
            }
            // Drops the separator left after the last entry, for example "INST1\db1$INST1\db2$"
            // becomes "INST1\db1$INST1\db2".
            if (dataset.EndsWith("$"))
                dataset = dataset.Remove(dataset.LastIndexOf("$"));
            // Any '/' in the joined names becomes '\', so "HOST/INST\db1" and "HOST\INST\db1"
            // produce the same entry for later comparison.
            dataset = dataset.Replace("/", @"\");
            return dataset;
        }
        /// <summary>
        /// Same search as the list overload, but over dictionary keys; the returned index is the
        /// position in the key enumeration, so it only identifies a key while the dictionary stays
        /// unchanged. The incoming dataset must be non-null because it is lowercased.
        /// </summary>
        bool IsDatasetPresentInList(string dataset, Dictionary<string, List<SMSQLBackupMetadata>>.KeyCollection keyCollection, out int index)
        {
            index = -1;
            if (keyCollection == null || keyCollection.Count==0)
                return false;
            foreach (var keyDataset in keyCollection)
            {
                index++;
                if (AreDatasetSame(keyDataset.ToLower(), dataset.ToLower()) == true)
                    return true;
            }
            // Reset for the same reason as the list overload, since a failed loop would leave
            // index at Count - 1.
            index = -1;
            return false;
        }
       

        /// <summary>
        /// Compares two '$'-separated lists as sets of equal length. Case matters here, so the
        /// callers lowercase both sides first. Order is ignored: "a\x$a\y" equals "a\y$a\x". Only
        /// membership and count are checked, so "a\x$a\x" and "a\x$a\y" also compare equal, because
        /// both split into two parts and every part of the first appears in the second.
        /// </summary>
        bool AreDatasetSame(string collectionDataset, string dataset)
        {
            string[] collectionDatasetList = collectionDataset.Split('$');
            string[] datasetlist = dataset.Split('$');

            if (collectionDatasetList.Length != datasetlist.Length)
                return false;

            foreach (var db in collectionDatasetList)
            {
                if (datasetlist.Contains(db) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The parameter has the same name as the static field, so inside this method the name
        /// always means the argument. Every operation result of every resource is scanned, and
        /// targets whose Type is "SQL Instance", ignoring case, are cast and collected in order.
        /// </summary>
        List<SMCoreContracts.SmSQLServerInstance> GetAllSqlServerInstancesOnthisHost(SMCoreContracts.SmDiscoverResourcesResponse _smDiscoverClusterAndHstResourcesResponse)
        {
            var lstInstances = new List<SMCoreContracts.SmSQLServerInstance>();
            foreach (var resource in _smDiscoverClusterAndHstResourcesResponse.Resources)
            {
                foreach (var operation in resource.OperationResults)
                {
                    if (operation.Target.Type.ToLower() == "SQL Instance".ToLower())
                        lstInstances.Add((SMCoreContracts.SmSQLServerInstance)operation.Target);
                }
            }
            return lstInstances;
        }
        /// <summary>
        /// Keeps only the clustered instances, in input order, and sets Type to "SQL Instance" on
        /// each one it keeps before adding it; an empty input gives an empty list.
        /// </summary>
        List<SMCoreContracts.SmSQLServerInstance> GetAllFCIInstnaces(List<SMCoreContracts.SmSQLServerInstance> lstSqlserverInstances)
        {
            var lstinstances = new List<SMCoreContracts.SmSQLServerInstance>();
            foreach (var instance in lstSqlserverInstances)
            {
                if (instance.IsClustered)
                {
                    instance.Type = "SQL Instance";
                    lstinstances.Add(instance);
                }
            }
            return lstinstances;
        }

        #endregion

    }

    /// <summary>
    /// Option bag for a backup job in which every field starts at a default, so a caller sets only
    /// what differs. Server, SQL instance and mount server default to the local DNS host name when
    /// the object is created.
    /// </summary>
    public class SMSQLBackupData
    {
        public string m_strServer = System.Net.Dns.GetHostName();
        public bool m_bNTAuth = true;
        public string m_strUserName = string.Empty;
        /// <summary>
        /// Passwords start as null while user names start as empty strings, so code reading them
        /// must treat the two differently.
        /// </summary>
        public string m_strPassword = null;
        public bool bGenericNaming;
        public bool bGenericNamingAdvanced;
        public string m_strLunVolumeToBackup = null;
        public bool m_bDoTrnLogBkupAfrDbBkp = false;
        public string[] m_strDatabases = null;
        public string[] m_strFederatedGroups = null;
        public bool m_bVerify = false;
        public string m_strSqlSrvInstance = System.Net.Dns.GetHostName();
        public string m_strVerifyServerInstance = string.Empty;
        public string m_strMountServer = System.Net.Dns.GetHostName();
        public string m_strMountServerLogin = string.Empty;
        public string m_strMountServerPassword = null;
        public bool m_bMountNTAuth = true;
        /// <summary>
        /// The retention counts and day values are nullable and start out null rather than zero.
        /// </summary>
        public int? m_nRetainBackups = null;
        public float? m_nRetainDays = null;
        public int? m_nRetainShareBackups = null;
        public float? m_nRetainShareDays = null;
        public int? RetainUtmBackups = null;
        public float? RetainUtmDays = null;
        public string m_strMountPointDir = string.Empty;
        public bool m_bDelInExus = false;
        public bool m_bNoRetUTM = false;
        public bool m_bUseMountPoint = false;
        public bool m_bUseDrvAvail = false;
        public string[] m_strAvailabilityGroups = null;
        public bool m_bPrimary = false;
        public bool m_bSecondary = false;
        public bool m_bCopyOnly = false;
        public bool m_bPreferredBackupReplica = false;
        public bool m_bCopyOnlyLogBackup = false;
        public int[] m_nBackupPriority = null;
        public EnumBackupToShareType m_nCopyLogBackupToShare = EnumBackupToShareType.NOTHING_TOSHARE;
        public bool m_bUpdateMirror = false;
        /// <summary>
        /// The management group defaults to "standard" in this class and in SMSQLVerifyData.
        /// </summary>
        public string m_strManagementGroup = "standard";
        public bool m_bTransactionLogBackupOnly = false;
        public bool m_bDelSnapofSnapInfo = false;
        public bool m_bSnapofSnapInfo = false;
        public int? m_nRetainSnapofSnapInfo = null;
        public float? m_fRetainDaysSnapofSnapInfo = null;
        /// <summary>
        /// Log truncation is the one option here that starts as true, while its two variant flags
        /// start as false.
        /// </summary>
        public bool m_bTruncateSqlLog = true;
        public bool m_bTruncateSqlLog_ver51 = false;
        public bool m_bTruncateSqlLog_ver52 = false;
        public bool m_bMSCS = false;
        public bool m_bGenericName = false;
        public bool m_bRunLiveDBCCBefore = false;
        public bool m_bRunLiveDBCCAfter = false;
        public EnumDbccOption[] m_eDbccOptions = null;
        public bool m_bVerifyDestinationvolume = false;
        public string[] m_strVerifyOnDestVolumes = null;
        public bool m_bAttachDatabase = false;
        public int? m_nVerifyBackups = null;
        public SMSQLRunCmd m_RunCmdPre = new SMSQLRunCmd();
        public SMSQLRunCmd m_RunCmdPost = new SMSQLRunCmd();
        public string m_strTime = string.Empty;
        public string strRemoteRetention = "Daily";
        public string m_strMark = string.Empty;
        public string m_strMarkDesc = string.Empty;

        public bool bVerifyOnDestVols = false;
        public string[] lstVerifyDestVols;
        public string m_VaultSet = string.Empty;
        public bool bArchiveBackup = false;
        public bool bArchiveVerify = false;
        /// <summary>
        /// A const is shared by the type rather than stored per object, so it is read as
        /// SMSQLBackupData.vaultRelationPrefix.
        /// </summary>
        public const string vaultRelationPrefix = "VaultSet-";
    }

    /// <summary>
    /// Option bag for a verification job that mirrors many SMSQLBackupData fields. The DBCC
    /// switches are auto-properties that start false, and the verify server defaults to the local
    /// DNS host name.
    /// </summary>
    public class SMSQLVerifyData
    {
        public string m_strServer = System.Net.Dns.GetHostName();
        public string m_strUserName = string.Empty;
        public string m_strPassword = null;
        public bool DBCC_NoIndex { get; set; }
        public bool DBCC_NoInfoMsg { get; set; }
        public bool DBCC_PhyOnly { get; set; }
        public bool DBCC_TabLock { get; set; }
        public bool DBCC_AllErrMsg { get; set; }
        public bool m_bAttachDB = false;

        /// <summary>
        /// Starts at 1, unlike the nullable verify count in SMSQLBackupData, which starts as null.
        /// </summary>
        public int m_nVerBkups = 1;

        public string m_strMPDirPath = string.Empty;
        public bool m_bUseDrvAvail = false;
        public bool bVerifyOnDestVols = false;
        public bool m_bCommand = false;
        public string m_strVerifyServerInstance = string.Empty;
        public EnumDbccOption[] m_eDbccOptions = null;
        public bool m_bUpdateMirror = false;
        public bool m_bUseMountPoint = false;
        public SMSQLRunCmd m_RunCmdPre = new SMSQLRunCmd();
        public SMSQLRunCmd m_RunCmdPost = new SMSQLRunCmd();
        public string m_strRunCommand = string.Empty;
        /// <summary>
        /// Environment.MachineName gives the NetBIOS computer name, while the other host fields use
        /// Dns.GetHostName, so the two defaults can differ in length or form on one machine.
        /// </summary>
        public string m_strCommandServer = System.Environment.MachineName;
        public string m_strCommandArguments = string.Empty;
        public string[] lstVerifyDestVols;
        public string m_strManagementGroup = "standard";
        public string m_strMountPointDir = string.Empty;
        public bool bArchiveBackup = false;
        public bool bArchiveVerify = false;
        /// <summary>
        /// The retention setting is held twice, as an enum and as a string, and both start at
        /// daily; setting one does not change the other.
        /// </summary>
        public EnumRemoteRetentionType remoteRetention = EnumRemoteRetentionType.DAILY_RETENT_REMOTE;
        public string strRemoteRetention = "Daily";
        public string[] m_strAvailabilityGroups = null;
        public bool m_bPrimary = false;
        public bool m_bSecondary = false;
        public bool m_bPreferredBackupReplica = false;
        public int[] m_nBackupPriority = null;
    }

    /// <summary>
    /// Names a command to run: host defaults to the local DNS host name, while path and arguments
    /// start as empty strings.
    /// </summary>
    public class SMSQLRunCmd
    {
        public string m_strHost = System.Net.Dns.GetHostName();
        public string m_strPath = string.Empty;
        public string m_strArgs = string.Empty;
    }   

    public static class SmsqlScriptTokenProvider
    {
        /// <summary>
        /// Each call returns a new dictionary, so a caller can change it without affecting later
        /// calls; here every token maps to itself.
        /// </summary>
        public static Dictionary<string, string> getPreScriptArgMap()
        {
            return new Dictionary<string, string>() { { SmSqlHelper.CMD_VAR_SQL_DATABASE , SmSqlHelper.CMD_VAR_SQL_DATABASE}, { SmSqlHelper.CMD_VAR_SQL_INSTNACE, SmSqlHelper.CMD_VAR_SQL_INSTNACE}, };
        }

        /// <summary>
        /// Unlike the pre-script map, some tokens map to different names: the snapshot name maps to
        /// the backup name, the SIF path to the log directory, and the snapshot info to the log
        /// snapshot.
        /// </summary>
        public static Dictionary<string,string> getPostScriptArgMap()
        {
            return new Dictionary<string, string>() { { SmSqlHelper.CMD_VAR_SQL_DATABASE , SmSqlHelper.CMD_VAR_SQL_DATABASE}, { SmSqlHelper.CMD_VAR_SQL_INSTNACE, SmSqlHelper.CMD_VAR_SQL_INSTNACE}, { SmSqlHelper.CMD_VAR_SQL_SNAPSHOT_NAME, SmSqlHelper.CMD_VAR_BACKUP_NAME}, { SmSqlHelper.CMD_VAR_SQL_LOGBACKUP, SmSqlHelper.CMD_VAR_SQL_LOGBACKUP }, { SmSqlHelper.CMD_VAR_SQL_SIF_PATH , SmSqlHelper.CMD_VAR_SQL_LOGDIRECTORY }, { SmSqlHelper.CMD_VAR_SQL_SNAPSHOT_INFO , SmSqlHelper.CMD_VAR_SQL_LOGSNAPSHOT}, };

        }

        /// <summary>
        /// Returns a two-column table in which column 0 holds a short switch and column 1 the long
        /// option name, with a "NEW-BACKUP" header in row 0. Several switches share one long name,
        /// for example "cmd" and "postcmd" both give "PostCommand", and "RunCommand" and
        /// "postcmdpath" both give "PostCommandPath", so a lookup by long name can match more than
        /// one row.
        /// </summary>
        public static string[,] getTokensForBackups()
        {
            string[,] all = new string[,]
                {
                    {"NEW-BACKUP", "NEW-BACKUP"}, //1st element
                    {"d", "Database"},

                    {"svr", "Server"},
                    {"usr", "UserName"},
                    {"pwd", "Password"},
                    {"g", "FederatedGroups"},
                    {"m", "Mark"},
                    {"md", "MarkDesc"},
                    {"lb", "LogBkup"},
                    {"ver", "Verify"},
                    {"verInst", "VerifyServerInstance"},
                    {"verlogin", "VerSvrLogin"},
                    {"verpwd", "VerSvrPassword"},
                    {"rtbackups", "RetainBackups"},
                    {"rtdays", "RetainBackupDays"},
                    {"rtsharebackups", "RetainShareBackups"},
                    {"rtsharedays", "RetainShareBackupDays"},
                    {"rubackups", "RetainUtmBackups"},
                    {"rudays", "RetainUtmDays"},
                    {"mp", "UseMountPoint"},
                    {"mpdir", "MountPointDir"},
                    {"drvavail", "UseDriveAvailable"},
                    {"attdb", "AttachDB"},
                    {"updmir", "UpdateMirror"},
                    {"noutm", "NoRetainUTM"},
                    {"verdest", "VerDestVolume"},
                    {"mgmt", "ManagementGroup"},
                    {"lgbkonly", "LogBkupOnly"},
                    {"bksif", "BkupSIF"},
                    {"rtsifsnap", "RetainSnapofSnapInfo"},
                    {"rtsifsnapdays", "RetainSnapofSnapInfoDays"},
                    {"truncLog", "TruncateSqlLog"},
                    {"trlog", "TruncateLogs"},
                    {"cmd", "PostCommand"},
                    {"RunCommand", "PostCommandPath"},
                    {"cmdargs", "PostCommandArguments"},
                    {"cmdsvr", "PostCommandHost"},
                    {"precmd", "PreCommand"},
                    {"bkno", "BackupNo"},
                    {"precmdpath", "PreCommandPath"},
                    {"precmdargs", "PreCommandArguments"},
                    {"precmdhost", "PreCommandHost"},
                    {"precmderrors", "PreCommandErrors"},
                    {"postcmd", "PostCommand"},
                    {"postcmdpath", "PostCommandPath"},
                    {"postcmdargs", "PostCommandArguments"},
                    {"postcmdhost", "PostCommandHost"},
                    {"dbccaf", "RunDBCCAfter"},
                    {"dbccbf", "RunDBCCBefore"},
                    {"dbccopt", "DBCCOption"},
                    {"gen", "GenericNaming"},
                    {"genadv", "GenericNamingAdvanced"},
                    {"vermirror", "VerifyOnDestVolumes"},
                    {"arch", "ArchiveBackup"},
                    {"verarch", "VerifyArchiveBackup"},
                    {"archret", "ArchivedBackupRetention"},
                    {"vset", "VaultSet"},//vaultset
                    {"cl", "ClusterAware"},
                    {"ag", "AvailabilityGroup"},
                    {"bp", "BackupPriority"},
                    {"prm", "Primary"},
                    {"sec", "Secondary"},
                    {"cpyonly", "CopyOnly"},
                    {"preferbkReplica", "PreferredBackupReplica"},
                    {"cpyonlylgBk", "CopyOnlyLogBackup"},
                    {"cpylgbkshare", "CopyLogBackupToShare"},
                };

            return all;
        }

        /// <summary>
        /// Same two-column layout as the backup table, with a verification header in row 0. Here
        /// "cmd" maps to "Command" and "cmdsvr" to "CommandServer", not to the post-command names
        /// the backup table uses, so the same switch can mean different options in the two tables.
        /// </summary>
        public static string[,] GetTokensForVerification()
        { 
        string[,] all = new string[,]
                {
                    {"VERIFY–BACKUP", "VERIFY-BACKUP"},
                    {"svr", "Server"},
                    {"usr", "UserName"},
                    {"pwd", "Password"},
                    {"d", "Database"},

                    {"verInst", "VerifyServerInstance"},
                    {"verlogin", "VerSvrLogin"},
                    {"attdb", "AttachDB"},
                    {"verpwd", "VerSvrPassword"},
                    {"updmir", "UpdateMirror"},

                    {"verdest", "VerDestVolume"},
                    {"vermirror", "VerifyOnDestVolumes"},
                    {"mgmt", "ManagementGroup"},
                    {"bkno", "BackupNo"},
                    {"mpdir", "MountPointDir"},

                    {"mp", "UseMountPoint"},
                    {"drvavail ", "UseDriveAvailable"},
                    {"cmd", "Command"},
                    {"runcmd", "RunCommand"},
                    {"cmdargs", "CommandArguments"},


                    {"cmdsvr", "CommandServer"},

                    {"precmd", "PreCommand"},
                    {"precmdpath", "PreCommandPath"},
                    {"precmdargs", "PreCommandArguments"},

                    {"precmdhost", "PreCommandHost"},

                    {"precmderrors", "PreCommandErrors"},
                    {"postcmd", "PostCommand"},
                    {"postcmdpath", "PostCommandPath"},
                    {"postcmdargs", "PostCommandArguments"},
                    {"postcmdhost", "PostCommandHost"},
                    {"postcmderrors", "PostCommandErrors"},
                    {"dbccopt", "DBCCOption"},
                    {"arch", "ArchiveBackup"},
                    {"verarch", "VerifyArchiveBackup"},
                    {"archret", "ArchivedBackupRetention"},
                    {"cl", "ClusterAware"},
                    {"ag", "AvailabilityGroup"},
                    {"bp", "BackupPriority"},
                    {"prm", "Primary"},
                    {"sec", "Secondary"},
                    {"preferbkReplica", "PreferredBackupReplica"},
                };

            return all;
        }

       
    }

    /// <summary>
    /// Holds a converted backup together with its protection group and a string key; there is no
    /// constructor, so all three fields start as null until a caller assigns them.
    /// </summary>
    public class SmMigratableBackup
    {
        public SMCoreContracts.SmBackup smbackup;

        public SMCoreContracts.SmProtectionGroup protectionGroup;

        public string protectionGroupPolicykey;
    }
}
