/*
 * Restores SQL Server databases in three calls: validation, a pre-restore step and a post-restore
 * step. The full backup is streamed through VDI and log backups are applied through SMO.
 * ValidateRestoreJob checks the target instance, login rights, version and online state, and
 * signals through the result code whether a tail-log backup is needed. PreRestore clears the
 * target: online user databases leave any availability group and are detached or dropped, master
 * stops its SQL service or cluster resource, and other system databases start a background VDI
 * restore. PostRestore finishes that restore or runs a new one, applies logs and writes values
 * into the job context. The pre- and post-restore calls must use the same instance, because state
 * kept on it links them.
 */
namespace GaldaLor.SnapManager.Restore {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.ServiceProcess;
    using System.Threading;
    using global::SmSqlSMO;
    using GaldaLor.SmSqlSMO;
    using GaldaLor.SnapManager.Backup;
    using GaldaLor.SnapManager.Clone;
    using GaldaLor.SnapManager.SmSqlVdiCore;
    using SMCoreContracts;
    using SnapMgrContracts;
    using eLogLevel = SnapMgrContracts.eLogLevel;
    using SnapMgrHelper;

    /// <summary>
    /// Holds per-restore state shared between PreRestore, PostRestore and a background VDI thread,
    /// so one instance is meant to carry a single restore from start to finish.
    /// </summary>
    public class RestoreManager {
        /// <summary>
        /// Set by PostSystemDbRestore to let a paused system-database VDI restore go past its
        /// pre-restore point; VdiPreRestoreDone waits on it.
        /// </summary>
        private ManualResetEvent StartPostRestoreEvent { get; set; }
        /// <summary>
        /// Set only in the worker thread's finally block, so PostSystemDbRestore can wait for the
        /// background full restore to end, whether it succeeded or failed.
        /// </summary>
        private ManualResetEvent RestoreCompletedEvent { get; set; }
        /// <summary>
        /// Set when VDI reaches its pre-restore point or when the worker thread ends;
        /// RestoreSystemDatabase waits on it so PreRestore returns only once the restore is paused
        /// or has failed.
        /// </summary>
        private ManualResetEvent PreRestoreCompletedEvent { get; set; }
        /// <summary>
        /// Overwritten by each GetSqlAccess call in PreRestore, PostRestore and
        /// ValidateDatabaseRestore; RestoreFullBackup and RestoreLogs read whatever value was
        /// stored last.
        /// </summary>
        public SmAuth SmAuth;
        /// <summary>
        /// Once true, VdiPreRestoreDone blocks the VDI thread until post-restore, and the VDI
        /// parameters mark the restore as a system-database restore.
        /// </summary>
        private Boolean SystemDbRestoreRequest { get; set; }
        /// <summary>
        /// Standby file chosen by the latest RestoreFullBackup; null unless the recovery model is
        /// ReadOnly. UpdateCommandArguments publishes it.
        /// </summary>
        private string _standbyFile;
        /// <summary>
        /// Exception caught on the worker thread, kept here so PostSystemDbRestore can rethrow it
        /// on the calling thread.
        /// </summary>
        private Exception _systemDbRestoreError;
        /// <summary>
        /// User database detached or dropped in PreRestore. PostRestore attaches it again when the
        /// job reports a failed file-system restore.
        /// </summary>
        private SmSqlDb m_dbToBeAttached;
        /// <summary>
        /// Set when master's instance is clustered, so StartSqlService brings the cluster resource
        /// back online instead of starting a Windows service.
        /// </summary>
        private Boolean FciMasterDbRestoreRequest { get; set; }
        /// <summary>
        /// Name of the cluster resource taken offline; OnlineFciResource does nothing while this is
        /// null or empty.
        /// </summary>
        private string FciResoruceName { get; set; }

        /// <summary>
        /// All three events start unsignalled. Nothing in this class resets them, so once set they
        /// stay signalled for the life of the instance.
        /// </summary>
        public RestoreManager() {
            this.SystemDbRestoreRequest = false;
            this.PreRestoreCompletedEvent = new ManualResetEvent(false);
            this.StartPostRestoreEvent = new ManualResetEvent(false);
            this.RestoreCompletedEvent = new ManualResetEvent(false);
            this.FciResoruceName = null;
        }

        /// <summary>
        /// Runs before the storage-level restore. Each backup component is resolved to its target
        /// database and that target is cleared. Failures come back in the response result instead
        /// of being thrown.
        /// </summary>
        public SmPreRestoreResponse PreRestore(SmPreRestoreRequest request) {
            SmPreRestoreResponse response = new SmPreRestoreResponse();
            LogManager.Log(eLogLevel.Info, "PreRestore is started...");
            try {
                // An empty component list is rejected here, so ForEach below always has at least
                // one component to process.
                if (request.BackupInfo == null || request.BackupInfo.PrimaryBackup == null || request.BackupInfo.PrimaryBackup.BackupComponents == null || !request.BackupInfo.PrimaryBackup.BackupComponents.Any()) {
                    throw new ArgumentException("Invalid Arguments");
                }
                // Each component is handled in turn; an exception thrown inside the delegate stops
                // the loop and is caught below.
                request.BackupInfo.PrimaryBackup.BackupComponents.ForEach(delegate(SmBackupComponentInfo obj) {
                    if (request.RestoreContext == null || request.RestoreContext.Configuration == null) {
                        throw new ArgumentException("Invalid Arguments");
                    }
                    SmSqlDb sqlDB = obj.ComponentObject as SmSqlDb;
                    SmSqlRestoreConfiguration configuration = request.RestoreContext.Configuration as SmSqlRestoreConfiguration;
                    if (sqlDB == null || configuration == null) {
                        throw new ArgumentException("Invalid Arguments");
                    }
                    // With AlternatePath, the restore target replaces the source database for the
                    // rest of this component's handling.
                    if (configuration.AlternatePath) {
                        if (configuration.AlternateDatabase == null) {
                            throw new ArgumentException("Invalid Arguments");
                        }

                        // if no credentials provided for the alternate path,
                        // assume the source database instance credentials
                        if (configuration.AlternateDatabase.Auth == null || String.IsNullOrEmpty(configuration.AlternateDatabase.Auth.UserName)) {
                            // The source's credentials are copied onto the shared configuration
                            // object, so later steps see them as well.
                            configuration.AlternateDatabase.Auth = sqlDB.Auth;
                        }
                        sqlDB = configuration.AlternateDatabase;
                    }
                    // Stores the credentials on the instance; RestoreSystemDatabase and the
                    // restore methods read them from there.
                    SmAuth = SmSqlHelper.GetSqlAccess(request, sqlDB);
                    // Registers this instance in the job's context under the restore-manager key,
                    // replacing an existing entry, so the job can find this manager by its id.
                    SmSqlRequest requestJob = SmSqlJobManager.Instance.GetSmSqlJob(request.Job.Id);
                    if (requestJob != null) {
                        if (requestJob.SmSqlContext.ContainsKey(SmSqlHelper.RESTOREMANAGER)) {
                            requestJob.SmSqlContext[SmSqlHelper.RESTOREMANAGER] = this;
                        }
                        else
                            requestJob.SmSqlContext.Add(SmSqlHelper.RESTOREMANAGER, this);
                    }
                    // System databases take a separate path and skip the detach logic below.
                    if (sqlDB.IsSystemDb) {
                        RestoreSystemDatabase(sqlDB, request);
                        return;
                    }
                    SmoDb smoDb = new SmoDb(sqlDB.SQLInstance, SmAuth);
                    // An offline database needs no detach, so m_dbToBeAttached stays unset and
                    // PostRestore cannot reattach it.
                    if (!smoDb.IsDatabaseOnline(sqlDB.Name)) {
                        return;
                    }
                    // Reloads the database details from the server, which fills fields such as the
                    // availability group name that the next check needs.
                    smoDb.GetSmSqlDatabase(sqlDB.Name, ref sqlDB, null, false);
                    if (!string.IsNullOrEmpty(sqlDB.AgName)) {
                        // Leaves the availability group first, because the detach or drop that
                        // follows runs on a database that is no longer a member.
                        smoDb.RemoveDatabaseFromAg(sqlDB);
                    }
                    if (!smoDb.DetachOrDropDatabase(sqlDB.Name)) {
                        throw new Exception("Failed to detach/drop database...");
                    }
                    // Only one database is remembered: with several components, each detached
                    // database replaces the previous one.
                    m_dbToBeAttached = sqlDB;
                });
            } catch (Exception e) {
                // A failure leaves any components handled before it in whatever state the loop put
                // them; only the error message reaches the caller.
                SmSqlHelper.ReturnErrorResult(response.Result, e.Message, -1);
            }
            LogManager.Log(eLogLevel.Info, "PreRestore is complete...");
            return response;
        }

        /// <summary>
        /// Runs after the files have been restored. For each component it checks that the files
        /// exist, then restores the full backup and its logs, or attaches the original database
        /// again. Finally it publishes target values to the job context.
        /// </summary>
        public SmPostRestoreResponse PostRestore(SmPostRestoreRequest request) {
            SmPostRestoreResponse response = new SmPostRestoreResponse();
            LogManager.Log(eLogLevel.Info, "PostRestore is started...");
            try {
                // Invalid input is reported directly in the response; the later checks throw and
                // are handled by the catch block instead.
                if (request.BackupInfo == null || request.BackupInfo.PrimaryBackup == null || request.BackupInfo.PrimaryBackup.BackupComponents == null || !request.BackupInfo.PrimaryBackup.BackupComponents.Any() || request.RestoreContext.Configuration == null) {
                    SmSqlHelper.ReturnErrorResult(response.Result, "Invalid Arguments", -1);
                    return response;
                }
                SmSqlRestoreConfiguration configuration = request.RestoreContext.Configuration as SmSqlRestoreConfiguration;
                if (configuration == null) {
                    throw new ArgumentException("Unsupported configuration: " + request.RestoreContext.Configuration.GetType().Name);
                }
                // The hint is true when the properties contain the key
                // HintSmSqlFileSystemRestoreFailed with the value "True" (true.ToString()); both
                // are compared without regard to case.
                Boolean bIsSmSqlFileSystemRestoreFailed = request.RestoreContext.Properties.Data.Any(
                    obj => (!string.IsNullOrEmpty(obj.Key)) && (string.Compare(obj.Key, "HintSmSqlFileSystemRestoreFailed", StringComparison.CurrentCultureIgnoreCase) == 0) && (string.Compare(obj.Value, true.ToString(), StringComparison.CurrentCultureIgnoreCase) == 0));
                request.BackupInfo.PrimaryBackup.BackupComponents.ForEach(delegate(SmBackupComponentInfo obj) {
                    SmSqlBackupComponentInfo smSqlBkupCompInfo = obj as SmSqlBackupComponentInfo;
                    if (smSqlBkupCompInfo == null) {
                        throw new ArgumentException("Invalid Arguments");
                    }
                    SmSqlDb sqlDB = obj.ComponentObject as SmSqlDb;
                    if (sqlDB == null) {
                        throw new ArgumentException("database not specified...");
                    }
                    List<DbFileMap> dbFilesMap = null;
                    if (configuration.AlternatePath) {
                        if (configuration.AlternateDatabase == null) {
                            throw new ArgumentException("Invalid Arguments");
                        }

                        // if no credentials provided for the alternate path,
                        // assume the source database instance credentials
                        if (configuration.AlternateDatabase.Auth == null || String.IsNullOrEmpty(configuration.AlternateDatabase.Auth.UserName)) {
                            configuration.AlternateDatabase.Auth = sqlDB.Auth;
                        }
                        // The file map is built from the source database before sqlDB is swapped,
                        // because the source's file paths are matched against the restore scopes.
                        dbFilesMap = GetTargetDbFiles(sqlDB, request.RestoreContext.RestoreScopes);
                        sqlDB = configuration.AlternateDatabase;
                    }
                    // For alternate targets the mapped destination paths are checked; otherwise
                    // the database's own data and log files are checked.
                    Boolean bIsTargetFilesExist = (dbFilesMap != null ? CloneManager.ValidateDBLogFileList(dbFilesMap, false) : CloneManager.ValidateDBLogFileList(sqlDB, false));
                    if (!bIsTargetFilesExist) {
                        throw new Exception("could not find one or more files to restore");
                    }
                    SmAuth = SmSqlHelper.GetSqlAccess(request, sqlDB);
                    // When the file-system restore failed and PreRestore detached a database, that
                    // database is attached again and no restore runs for this component.
                    if (bIsSmSqlFileSystemRestoreFailed && (m_dbToBeAttached != null)) {
                        SmoDb db = new SmoDb(m_dbToBeAttached.SQLInstance, SmSqlHelper.GetSqlAccess(request, m_dbToBeAttached));
                        db.AttachDatabase(m_dbToBeAttached, null);
                        return;
                    }
                    // For master this only starts the service again; other system databases resume
                    // the VDI restore that PreRestore started.
                    if (sqlDB.IsSystemDb) {
                        PostSystemDbRestore(sqlDB, smSqlBkupCompInfo, configuration, SmAuth);
                    }
                    else {
                        // Availability-group databases, and requests that carry an IS_SC_PG
                        // property, rebuild their log chain from the log directory before the
                        // restore. This applies only when the log restore type is
                        // FromLogDirectory.
                        if (!string.IsNullOrEmpty(sqlDB.AgName) || request.RestoreContext.Properties.Data.Exists(x => x.Key == "IS_SC_PG")) {
                            if (configuration.LogRestoreType == SmSqlLogRestoreType.FromLogDirectory) {
                                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Updating log backups from log directory...");
                                GetLogDirectoryLogBackups(sqlDB, smSqlBkupCompInfo, request);
                            }
                        }
                        UserDbRestore(sqlDB, smSqlBkupCompInfo, configuration, dbFilesMap);
                    }

                    // Runs after each successful component, so the job context holds values from
                    // that component's target.
                    UpdateCommandArguments(request, sqlDB);

                });
            } catch (Exception e) {
                SmSqlHelper.LogExceptionMessage(e);
                SmSqlHelper.ReturnErrorResult(response.Result, SmSqlHelper.GetExceptionMessage(e), -1);
            }
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "PostRestore is complete...");
            return response;
        }

        /// <summary>
        /// The target database and instance are written only if they are missing, so the first
        /// component processed sets them. The standby file, log directory and backup name are
        /// overwritten each time they have a value.
        /// </summary>
        private void UpdateCommandArguments(SmPostRestoreRequest request, SmSqlDb smsqlDb) {
            SmSqlRequest requestJob = request.Job != null ? SmSqlJobManager.Instance.GetSmSqlJob(request.Job.Id) : null;
            if (requestJob != null) {
                if (!requestJob.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_SQL_TARGETDB))
                    requestJob.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_TARGETDB] = new List<string>() { smsqlDb.Name };
                if (!requestJob.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_SQL_TARGETINST))
                    requestJob.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_TARGETINST] = smsqlDb.SQLInstance;
                if (!string.IsNullOrEmpty(this._standbyFile))
                    requestJob.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_STANDBYFILE] = this._standbyFile;
                if (!string.IsNullOrEmpty(smsqlDb.LogDirectory))
                    requestJob.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_LOGDIRECTORY] = smsqlDb.LogDirectory;
                if (!string.IsNullOrEmpty(request.BackupInfo.PrimaryBackup.BackupName))
                    requestJob.SmSqlContext[SmSqlHelper.CMD_VAR_BACKUP_NAME] = request.BackupInfo.PrimaryBackup.BackupName;
            }
        }

        /// <summary>
        /// Replaces the component's log backup list with the log backups found on disk. It reads
        /// the header of each file and keeps a chain that follows on from the full backup.
        /// </summary>
        private void GetLogDirectoryLogBackups(SmSqlDb smsqlDb, SmSqlBackupComponentInfo smSqlBkupCompInfo, SmRequest request) {
            LogManager.Log(eLogLevel.Info, "Updating log backups from the log directory...");
            Dictionary<string, string> dbLogDirPaths = SmSqlHelper.GetLogDirectoryPath(request);
            string shortSqlInstance = SmSqlHelper.ExtractName(smsqlDb.SQLInstance, false);
            // The configured log directories are keyed by the short instance name. If that key is
            // missing, a log directory already set on the database is still used.
            if ((dbLogDirPaths != null) && (dbLogDirPaths.ContainsKey(shortSqlInstance))) {
                smsqlDb.LogDirectory = dbLogDirPaths[shortSqlInstance];
            }
            else {
                LogManager.Log(eLogLevel.Error, "Could not find log directory from configuration...");
            }

            // Without a log directory the existing LogBackups list is left as it is.
            if (string.IsNullOrEmpty(smsqlDb.LogDirectory)) {
                LogManager.Log(eLogLevel.Error, "Could not find log directory for database: [{0}]...", smsqlDb.Name);
                return;
            }

            string logBackupPath = SmoBackup.GetBackupPath(smsqlDb);
            LogManager.Log(SnapMgrContracts.eLogLevel.Error, "Reading log backups from [{0}]...", logBackupPath);
            SmSqlBackupInfo fullBackup = smSqlBkupCompInfo.FullBackup;
            var allLogBkups = new List<SmSqlBackupInfo>();
            // Every file in the backup path with the log backup extension is read. Each file's
            // header is fetched with the database's own credentials.
            var backupFiles = Directory.GetFiles(logBackupPath, "*" + SmSqlHelper.LOG_BACKUP_EXTENSION);
            backupFiles.ForEach(lb => {
                SmSqlBackupInfo logbackup = SMOHelper.GetBackupInfo(smsqlDb.SQLInstance, smsqlDb.Auth, lb, true);
                logbackup.Path = Path.GetDirectoryName(lb);
                allLogBkups.Add(logbackup);
            });
            // Keeps backups on the full backup's recovery fork that end at or after its last LSN,
            // ordered by first LSN. For example, with a full LastLSN of 100, logs spanning 90–120
            // and 120–150 are kept in that order.
            var lastLogBackups = allLogBkups
                .Where(logbackup => logbackup.LastRecoveryForkId == fullBackup.LastRecoveryForkId && logbackup.LastLSN >= fullBackup.LastLSN)  // Only log backups after the chosen backup
                .OrderBy(logbackup => logbackup.FirstLSN)
                .ToList();
            // A gap means no usable chain. For example, if the earliest kept log starts at LSN 110
            // and the full backup ends at 100, the list is cleared rather than applying logs that
            // cannot follow on.
            if ((lastLogBackups.Count == 0) || (lastLogBackups.First().FirstLSN > fullBackup.LastLSN)) {
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "No valid log backups found to be restored...");
                smSqlBkupCompInfo.LogBackups = new List<SmSqlBackupInfo>();
            }
            else {
                smSqlBkupCompInfo.LogBackups = lastLogBackups;
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Number of logbackups to be applied: [{0}].", lastLogBackups.Count);
            }
        }

        /// <summary>
        /// The full backup is restored first. When log backups exist it is left in a non-recovered
        /// state, which RestoreLogs depends on.
        /// </summary>
        private void UserDbRestore(SmSqlDb smsqlDb, SmSqlBackupComponentInfo smSqlBkupCompInfo, SmSqlRestoreConfiguration configuration, List<DbFileMap> dbFileList) {
            RestoreFullBackup(smsqlDb, smSqlBkupCompInfo, configuration, dbFileList);
            RestoreLogs(smsqlDb, smSqlBkupCompInfo, configuration);
        }

        /// <summary>
        /// The post-restore half of a system-database restore. For master it only starts the
        /// service or cluster resource. For the others it releases the paused VDI thread, waits for
        /// it to finish and then applies logs.
        /// </summary>
        private void PostSystemDbRestore(SmSqlDb smsqlDb, SmSqlBackupComponentInfo smSqlBkupCompInfo, SmSqlRestoreConfiguration configuration, SmAuth smAuth) {
            if (smsqlDb.Name.Equals(SmSqlHelper.MASTER_DATABASE, StringComparison.CurrentCultureIgnoreCase)) {
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Master DB restore");
                //Start the services
                StartSqlService(smsqlDb, smAuth);
                return;
            }

            // Signalling before waiting matters: the VDI thread is blocked in VdiPreRestoreDone,
            // and RestoreCompletedEvent is set only when that thread ends.
            StartPostRestoreEvent.Set();
            RestoreCompletedEvent.WaitOne();
            if (_systemDbRestoreError != null) {
                // Errors from the worker thread are rethrown here, with the original exception as
                // the inner exception, so PostRestore reports them.
                throw new Exception(_systemDbRestoreError.Message, _systemDbRestoreError);
            }
            RestoreLogs(smsqlDb, smSqlBkupCompInfo, configuration);
        }

        /// <summary>
        /// Restores a full backup through VDI. It blocks until SQLBackupRestoreVDI returns, and it
        /// raises PreRestoreDone part-way through the restore.
        /// </summary>
        public void RestoreFullBackup(SmSqlDb smsqlDb, SmSqlBackupComponentInfo smSqlBkupCompInfo, SmSqlRestoreConfiguration configuration, List<DbFileMap> dbFileList = null) {
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Starting VDI restore for database [{0}]....", smsqlDb.Name);
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Recovery: " + configuration.RecoveryModel + "  RetainReplication: " + configuration.RetainReplicationSettings);
            // Recovery happens only for the Operational model with no logs to apply. For example,
            // Operational with 2 log backups restores without recovery, so RestoreLogs can apply
            // them and recover on the last one.
            Boolean bRecovery = ((configuration.RecoveryModel == SmSqlRecoveryModel.Operational) && ((smSqlBkupCompInfo.LogBackups == null) || (smSqlBkupCompInfo.LogBackups.Count == 0)));
            // A ReadOnly model gets a new timestamped standby file; other models set this to null.
            this._standbyFile = GetStandbyFile(smsqlDb, configuration);
            if (SmAuth == null) {
                throw new Exception("Invalid Arguments");
            }
            VdiParms vdiParms = new VdiParms {
                Database = smsqlDb.Name,
                SqlInstance = smsqlDb.SQLInstance,
                bBackup = false,
                bRecovery = bRecovery,
                bKeepReplication = configuration.RetainReplicationSettings,
                bSystemDbRestore = SystemDbRestoreRequest,
                StandbyFile = this._standbyFile,
                DbFileList = dbFileList,
                UserName = SmAuth.UserName,
                Passpharse = SmAuth.Passpharse,
                AuthMode = (int) SmAuth.AuthMode
            };

            // The stored VdiStream is Base64-decoded into the stream that is fed to VDI, and the
            // full backup's name is used as the device name.
            var vdi = new SmSqlVdiManager(vdiParms) {
                stream = SmSqlHelper.Base64Decode(smSqlBkupCompInfo.FullBackup.VdiStream),
                DeviceName = smSqlBkupCompInfo.FullBackup.Name,
                executeSqlCommand = BackupManagerBase.ExecuteVdiCommand,
                LogMessage = BackupManagerBase.LogMessage
            };
            // Subscribed before the restore starts, because the handler coordinates the pause with
            // PreRestore and PostRestore.
            vdi.PreRestoreDone += VdiPreRestoreDone;
            vdi.SQLBackupRestoreVDI();

            // Failure is read from ErrMsg on the parameter object after the call returns and is
            // turned into an exception here.
            if (!String.IsNullOrEmpty(vdiParms.ErrMsg)) {
                throw new Exception(vdiParms.ErrMsg);
            }
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "VDI restore is returned for [{0}]....", smsqlDb.Name);
        }

        /// <summary>
        /// Pre-restore for system databases. Master stops its service or cluster resource. Any
        /// other system database starts its full restore on a separate thread, and this method
        /// waits until that restore is paused or has failed.
        /// </summary>
        private void RestoreSystemDatabase(SmSqlDb smsqlDb, SmPreRestoreRequest request) {
            if (SmAuth == null) {
                throw new Exception("Invalid authentication");
            }
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "RestoreSystemDatabase start");
            // Set before the thread starts, so VdiPreRestoreDone already blocks the VDI thread
            // when it fires.
            SystemDbRestoreRequest = true;
            if (smsqlDb.Name.Equals(SmSqlHelper.MASTER_DATABASE, StringComparison.CurrentCultureIgnoreCase)) {
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Master DB restore");
                //Stop the services
                StopSqlService(smsqlDb, SmAuth);
                return;
            }

            Thread vdiThread = new Thread(VdiSystemDbRestoreThreadFun);
            vdiThread.Start(request);
            // Waits for at most QUIESCE_TIMEOUT and then returns even if VDI has not reached its
            // pre-restore point; the thread keeps running.
            PreRestoreCompletedEvent.WaitOne(SmSqlHelper.QUIESCE_TIMEOUT);
        }

        /// <summary>
        /// Thread body started by RestoreSystemDatabase. It restores the first backup component
        /// only; ValidateRestoreJob rejects system databases that come with other components.
        /// </summary>
        void VdiSystemDbRestoreThreadFun(object sender) {
            try {
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "VdiSystemDbRestoreThreadFun start");
                SmPreRestoreRequest request = sender as SmPreRestoreRequest;
                if (request == null) return;
                SmSqlRestoreConfiguration configuration = request.RestoreContext.Configuration as SmSqlRestoreConfiguration;
                if (configuration == null) {
                    throw new ArgumentException("Unsupported configuration: " + request.RestoreContext.Configuration.GetType().Name);
                }
                SmSqlBackupComponentInfo compInfo = request.BackupInfo.PrimaryBackup.BackupComponents[0] as SmSqlBackupComponentInfo;
                if (compInfo == null) {
                    throw new ArgumentException("Invalid Arguments");
                }
                SmSqlDb systemDb = compInfo.ComponentObject as SmSqlDb;
                RestoreFullBackup(systemDb, compInfo, configuration, null);
            } catch (Exception e) {
                SmSqlHelper.LogExceptionMessage(e);
                // Stored, not thrown: an exception here would end the thread, and
                // PostSystemDbRestore reports this error instead.
                _systemDbRestoreError = e;
            } finally {
                // Both events are set in finally, so neither PreRestore nor PostSystemDbRestore
                // keeps waiting when the restore fails before or after the pre-restore point.
                PreRestoreCompletedEvent.Set();
                RestoreCompletedEvent.Set();
            }
        }

        /// <summary>
        /// Returns null unless the recovery model is ReadOnly. Otherwise it returns a path of the
        /// form LogPath\&lt;instance name&gt;\&lt;database name&gt;\&lt;timestamp&gt;&lt;standby
        /// extension&gt;, creating the folders when needed.
        /// </summary>
        private static string GetStandbyFile(SmSqlDb smsqlDb, SmSqlRestoreConfiguration configuration) {
            if (configuration.RecoveryModel != SmSqlRecoveryModel.ReadOnly) {
                return null;
            }

            if ((configuration.LogPath == null) || (string.IsNullOrEmpty(configuration.LogPath.Path))) {
                throw new ArgumentException("Standby Path not specified...");
            }

            string standbyFilePath = Path.Combine(configuration.LogPath.Path, SmSqlHelper.GetInstanceName(smsqlDb.SQLInstance), smsqlDb.Name.Trim());
            if (!Directory.Exists(standbyFilePath)) {
                Directory.CreateDirectory(standbyFilePath);
            }

            // The name comes from the current time, so each call can return a different file.
            standbyFilePath = Path.Combine(standbyFilePath, DateTime.Now.ToString(SmSqlHelper.SMSQL_DATETIME_FORMAT) + SmSqlHelper.STANDBYFILE_EXTENSION);
            return standbyFilePath;
        }

        /// <summary>
        /// Applies the component's log backups in list order. Every log except the last is restored
        /// without recovery; the last recovers the database only for the Operational model.
        /// </summary>
        public void RestoreLogs(SmSqlDb smsqlDb, SmSqlBackupComponentInfo smSqlBkupCompInfo,
            SmSqlRestoreConfiguration configuration) {
            if ((smSqlBkupCompInfo.LogBackups == null) || (smSqlBkupCompInfo.LogBackups.Count == 0)) {
                return;
            }

            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "{0} log backups found to be restored for the database [{1}]....", smSqlBkupCompInfo.LogBackups.Count, smsqlDb.Name);
            // A point in time is passed only for the BySpecificDate log restore type; otherwise
            // null is passed to every log restore.
            DateTime? pointInTime = (configuration.LogRestoreType == SmSqlLogRestoreType.BySpecificDate) ? configuration.CutOffDateTime : null;
            if (pointInTime != null) {
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "PointInTime: " + pointInTime.Value);
            }

            // Computed again instead of reusing _standbyFile, so the timestamp can differ from the
            // one used for the full restore.
            string standBy = GetStandbyFile(smsqlDb, configuration);
            if (standBy != null) {
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Standby file [{0}] is used for saving uncommitted transactions of database [{1}]....", standBy, smsqlDb.Name);
            }

            //Restore all logs
            int countLogBackups = 0;
            SmoRestore restoreObj = new SmoRestore(smsqlDb.SQLInstance, SmAuth, SmSqlHelper.SQL_QUERY_TIMEOUT);
            // With 3 logs, indexes 0 and 1 are restored here without recovery and the loop stops
            // at 2. A single log skips the loop entirely.
            while (countLogBackups < smSqlBkupCompInfo.LogBackups.Count - 1) {
                restoreObj.RestoreOneLog(smsqlDb, smSqlBkupCompInfo.LogBackups[countLogBackups++], false,
                    configuration.RetainReplicationSettings, pointInTime, standBy);
            }
            // Index countLogBackups now points at the last log, which the empty-list check above
            // guarantees exists.
            restoreObj.RestoreOneLog(smsqlDb, smSqlBkupCompInfo.LogBackups[countLogBackups],
                (configuration.RecoveryModel == SmSqlRecoveryModel.Operational),
                configuration.RetainReplicationSettings, pointInTime, standBy);
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Log backups of database [{0}] are successfully restored....", smsqlDb.Name);

        }

        /// <summary>
        /// Checks each component's target before a restore and reports the outcome through resp.
        /// SM_SQL_LOG_REQUIRED means a tail-log backup should be taken, and any exception becomes
        /// SM_SQL_RESTORE_VALIDATION_FAILED.
        /// </summary>
        public void ValidateRestoreJob(SmValidateRestoreRequest request, SmResponse resp) {
            try {
                if (request == null || request.BackupInfo == null || request.BackupInfo.PrimaryBackup == null || request.BackupInfo.PrimaryBackup.BackupComponents == null || !request.BackupInfo.PrimaryBackup.BackupComponents.Any() || request.Configuration == null) {
                    throw new ArgumentException("Invalid Arguments");
                }
                request.BackupInfo.PrimaryBackup.BackupComponents.ForEach(delegate(SmBackupComponentInfo obj) {
                    // Reset at the start of every component, so after the loop the code is the one
                    // set for the last component processed.
                    resp.Result._errorCode = SmErrors.SM_SQL_LOG_NOT_REQUIRED;
                    SmSqlDb smsqlDb = obj.ComponentObject as SmSqlDb;
                    SmSqlRestoreConfiguration configuration = request.Configuration as SmSqlRestoreConfiguration;
                    if (smsqlDb == null || configuration == null) {
                        throw new ArgumentException("Invalid Arguments");
                    }
                    // A system database must be the only component; with two or more components
                    // this throws.
                    if (smsqlDb.IsSystemDb && request.BackupInfo.PrimaryBackup.BackupComponents.Count > 1) {
                        throw new ArgumentException("Unsupported configuration. " + smsqlDb.Name + " can not be restored with other dbs");
                    }
                    if (configuration.AlternatePath) {
                        if (smsqlDb.IsSystemDb) {
                            throw new InvalidOperationException("System DB cannot be restored to alternate location");
                        }
                        if (configuration.AlternateDatabase == null) {
                            throw new ArgumentException("Invalid Arguments");
                        }
                        // if no credentials provided for the alternate path,
                        // assume the source database instance credentials
                        if (configuration.AlternateDatabase.Auth == null || String.IsNullOrEmpty(configuration.AlternateDatabase.Auth.UserName)) {
                            configuration.AlternateDatabase.Auth = smsqlDb.Auth;
                        }
                        // The target inherits the source's version, so the version check in
                        // ValidateDatabaseRestore compares the backup's version with the target
                        // server.
                        configuration.AlternateDatabase.Version = smsqlDb.Version;
                        smsqlDb = configuration.AlternateDatabase;

                    }
                    // Validation runs against the alternate target when one is configured,
                    // otherwise against the source database.
                    ValidateSqlInstance(smsqlDb);
                    ValidateDatabaseRestore(request, smsqlDb, resp);
                });
            } catch (Exception e) {
                SmSqlHelper.ReturnErrorResult(resp.Result, e.Message, SmErrors.SM_SQL_RESTORE_VALIDATION_FAILED);
            }
            LogManager.Log(eLogLevel.Info, "ValidateRestore is complete...");
        }
        /// <summary>
        /// Checks login rights, version and online state. It sets SM_SQL_LOG_REQUIRED only when an
        /// online, non-master, non-simple, non-secondary database is being replaced and a
        /// transaction log backup was requested.
        /// </summary>
        private void ValidateDatabaseRestore(SmValidateRestoreRequest request, SmSqlDb smsqlDb, SmResponse resp) {
            SmSqlRestoreConfiguration configuration = request.Configuration as SmSqlRestoreConfiguration;
            if (configuration == null) {
                throw new ArgumentException("Unsupported configuration: " + request.Configuration.GetType().Name);
            }
         
            SmAuth = SmSqlHelper.GetSqlAccess(request, smsqlDb);
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Validating SQL Server version...");
            SmoDb smoDb = new SmoDb(smsqlDb.SQLInstance, SmAuth);
            // The restore is refused unless the login used has sysadmin rights on the target
            // instance.
            if (!smoDb.IsOwnerSysadmin()) {
                throw new Exception("Login [" + smoDb.szOwner + "] is not a sysadmin. Sysadmin privileges are required for SmSql Restore operation.");
            }
            // The stored version must parse as an integer, or the parse throws and validation
            // fails. For example, a version of 15 on a server whose major version is 14 is
            // rejected; 14 on 15 is allowed.
            if (int.Parse(smsqlDb.Version) > smoDb.GetMajorVersion()) {
                throw new Exception("Backup cannot be restored to older SQL Server versions...");
            }
            // An offline database needs no tail-log backup, so the result stays
            // SM_SQL_LOG_NOT_REQUIRED.
            if (!smoDb.IsDatabaseOnline(smsqlDb.Name)) {
                return;
            }
            if (!configuration.RestoreWhenOnline) {
                throw new Exception("Database [" + smsqlDb.Name + "] is online. To replace the database use the option - restore databases even if they are online. ...");
            }
            if (!configuration.CreateTransactionLog) {
                return;
            }
            if (smsqlDb.Name.Equals(SmSqlHelper.MASTER_DATABASE, StringComparison.CurrentCultureIgnoreCase)) {
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Master Database. Tail log is skipped...");
                return;
            }
            if (smoDb.IsSimpleRecoveryMode(smsqlDb.Name)) {
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Database is in simple recovery mode. Tail log is skipped...");
                return;
            }
            // Reloads the database so that IsSecondary reflects its current availability group
            // role.
            smoDb.GetSmSqlDatabase(smsqlDb.Name, ref smsqlDb, null, true); // Check if this is a secondary replica
            if (smsqlDb.IsSecondary) {
                LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Tail log backup is not taken for databases in Secondary Availability group replica...");
                return;
            }
            resp.Result._errorCode = SmErrors.SM_SQL_LOG_REQUIRED;
        }

        /// <summary>
        /// Lists the services whose display name matches the SQL Server display name through CIM,
        /// then checks the database's instance against that list and throws the result's message on
        /// failure.
        /// </summary>
        private static void ValidateSqlInstance(SmSqlDb smsqlDb) {
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Validating SQL Server instance for Restore...");
            CIMV2Wrapper cimWrapper = new CIMV2Wrapper();
            ManagementObjectCollection objSqlSrvs = cimWrapper.GetServicesOfDisplayName(SmSqlHelper.SQLSRVDISPLAYNAME);
            if (smsqlDb == null) {
                throw new ArgumentException("database not specified...");
            }
            string sqlInstance = smsqlDb.SQLInstance;
            SMCoreContracts.SMResult result = SmoDb.ValidateOneSqlInstance(sqlInstance, objSqlSrvs);
            if (result.Failed()) {
                throw new Exception(result._message);
            }
        }

        /// <summary>
        /// Builds a logical-name-to-destination-path map for the data files in every filegroup and
        /// for each log file. A file with no match in the restore scopes gets a null path.
        /// </summary>
        private static List<DbFileMap> GetTargetDbFiles(SmSqlDb sourceDb, List<SmRestoreScope> restoreScopes) {
            if (restoreScopes == null) {
                throw new Exception("Invalid Arguments");
            }
            List<DbFileMap> dbFileList = new List<DbFileMap>();
            sourceDb.SqlDbFileGroups.ForEach(delegate(SmSqlFileGroup fg) {
                if (fg.AppFiles != null) fg.AppFiles.ForEach(file => dbFileList.Add(new DbFileMap {
                    LogicalName = file.Name,
                    FilePath = GetRestoreTargetPath(file.Path, restoreScopes)
                }));
            });
            sourceDb.SqlDbLogFiles.ForEach(file => dbFileList.Add(new DbFileMap {
                LogicalName = file.Name,
                FilePath = GetRestoreTargetPath(file.Path, restoreScopes)
            }));
            return dbFileList;
        }

        /// <summary>
        /// Pairs files by position. In a scope whose source and destination file lists are the same
        /// length, the destination at the index of the matching source path is returned; the path
        /// comparison ignores case.
        /// </summary>
        private static string GetRestoreTargetPath(string sourceFile, List<SmRestoreScope> restoreScopes) {
            foreach (SmRestoreScope restoreScope in restoreScopes) {
                // Scopes with a missing side or with lists of different lengths are skipped,
                // because the position-based pairing would be meaningless there.
                if (restoreScope.SourceSnapshotInfo != null && restoreScope.DestinationSnapshotInfo != null && restoreScope.SourceSnapshotInfo.AppFiles.Count == restoreScope.DestinationSnapshotInfo.AppFiles.Count) {
                    for (int id = 0; id < restoreScope.SourceSnapshotInfo.AppFiles.Count; id++) {
                        if (string.Compare(sourceFile, restoreScope.SourceSnapshotInfo.AppFiles[id].Path, StringComparison.CurrentCultureIgnoreCase) == 0) {
                            return restoreScope.DestinationSnapshotInfo.AppFiles[id].Path;
                        }
                    }
                }
            }
            return null;
        }
        #region SqlAdminServices
        /// <summary>
        /// Brings the SQL Server back after a master restore. If PreRestore took a cluster resource
        /// offline, that resource is brought online; otherwise the Windows service is started.
        /// </summary>
        private void StartSqlService(SmSqlDb smsqlDb, SmAuth smAuth) {
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "StartSqlService start");
            // An instance name with a backslash after its first character is treated as a named
            // instance, with service MSSQL$ plus the instance name; otherwise the default
            // MSSQLSERVER service is used.
            bool instance = smsqlDb.SQLInstance.IndexOf("\\") > 0;
            if (FciMasterDbRestoreRequest) {
                OnlineFciResource(smsqlDb, smAuth);
                return;
            }

            ServiceController ctrl = new ServiceController {
                ServiceName =
                    instance
                        ? "MSSQL$" +
                              SmSqlHelper.GetInstanceName(smsqlDb.SQLInstance)
                        : "MSSQLSERVER"
            };
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Service Name: " + ctrl.ServiceName);
            // Start is called only when the service is not running. The call does not wait for the
            // service to reach the Running state.
            if (ctrl.Status != ServiceControllerStatus.Running) {
                ctrl.Start();
            }
        }

        /// <summary>
        /// Takes the SQL Server down before a master restore. On a clustered server it takes the
        /// cluster resource offline and remembers that; otherwise it stops the Windows service.
        /// </summary>
        private void StopSqlService(SmSqlDb smsqlDb, SmAuth smAuth) {
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "StopSqlService start");
            SmoDb smsqldb = new SmoDb(smsqlDb.SQLInstance, SmAuth);
            bool instance = smsqlDb.SQLInstance.IndexOf("\\") > 0;
            // The cluster check uses the credentials stored on the instance. The flag set here is
            // what makes StartSqlService choose the cluster path later.
            if (smsqldb.IsClusteredSqlServer()) {
                FciMasterDbRestoreRequest = true;
                OfflineFciResource(smsqlDb, smAuth);
                return;
            }

            ServiceController ctrl = new ServiceController {
                ServiceName =
                    instance
                        ? "MSSQL$" +
                              SmSqlHelper.GetInstanceName(smsqlDb.SQLInstance)
                        : "MSSQLSERVER"
            };
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "Service Name: " + ctrl.ServiceName);
            // A service that is not running is left as it is, and no wait takes place.
            if (ctrl.Status != ServiceControllerStatus.Running) {
                return;
            }
            ctrl.Stop();
            // Blocks until the service reports Stopped, so the restore does not begin while SQL
            // Server still holds the files.
            ctrl.WaitForStatus(ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// Finds the SQL Server cluster resource that shares a resource group with the instance's
        /// network name resource, takes it offline and records its name for OnlineFciResource.
        /// </summary>
        void OfflineFciResource(SmSqlDb smsqlDb, SmAuth smAuth) {
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "OfflineFciResource start");
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "FCI Instance name: " + smsqlDb.SQLInstance);
            string smHostname;
            if (!SMOHelper.IsClusterNode(out smHostname)) {
                throw new Exception("Failed to offline FCI resource. Not a cluster node");
            }

            List<SMClusterResource> networklist = SMWMIClusterWrapper.GetClusterResourcesOfTypeUsingCredentails(ResourceTypes._network, smHostname, smAuth.UserName, smAuth.Passpharse);
            List<SMClusterResource> sqlInstanceList = SMWMIClusterWrapper.GetClusterResourcesOfTypeUsingCredentails(ResourceTypes._sqlserver, smHostname, smAuth.UserName, smAuth.Passpharse);
            string netwrokName = SmSqlHelper.ExtractName(smsqlDb.SQLInstance, false);
            if (string.IsNullOrEmpty(netwrokName)) {
                throw new Exception("Failed to offline FCI resource. Network name not found");
            }
            // Matching is by substring, and the first network resource whose name contains the
            // extracted name is taken.
            SMClusterResource fciNetwork = networklist.FirstOrDefault(fciNtk => fciNtk.strName.Contains(netwrokName));
            // If no network resource matched, no SQL resource can match either, and the method
            // throws below.
            SMClusterResource sqlResource = sqlInstanceList.FirstOrDefault(fciInst => fciNetwork != null && fciInst.strResGroup.Equals(fciNetwork.strResGroup));
            if (sqlResource == null) {
                throw new Exception("Failed to offline FCI resource. FCI instance not found");
            }
            Boolean offlineResult = SMWMIClusterWrapper.OfflineResourceUsingCredentails(sqlResource.strName, ResourceTypes._sqlserver, smHostname, smAuth.UserName, smAuth.Passpharse);
            if (!offlineResult) {
                throw new Exception("Failed to offline FCI resource.");
            }
            // Stored only after a successful offline, so OnlineFciResource acts only on a resource
            // this instance took down.
            FciResoruceName = sqlResource.strName;
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "OfflineFciResource End. Resource Name: {0}", FciResoruceName);
        }

        /// <summary>
        /// Brings online the resource recorded by OfflineFciResource, using the credentials passed
        /// in.
        /// </summary>
        void OnlineFciResource(SmSqlDb smsqlDb, SmAuth smAuth) {
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "OnlineFciResource start");
            if (string.IsNullOrEmpty(FciResoruceName)) {
                return;
            }
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "FCI Resource name: " + FciResoruceName);
            string smHostname;
            if (!SMOHelper.IsClusterNode(out smHostname)) {
                throw new Exception("Failed to online FCI resource. Not a cluster node");
            }
            Boolean onlineResult = SMWMIClusterWrapper.OnlineResourceUsingCredentails(FciResoruceName,
                ResourceTypes._sqlserver, smHostname, smAuth.UserName, smAuth.Passpharse);
            if (!onlineResult) {
                throw new Exception("Failed to online FCI resource.");
            }
            LogManager.Log(SnapMgrContracts.eLogLevel.Info, "OnlineFciResource End.");
        }
        #endregion
        /// <summary>
        /// Raised by VDI once the restore reaches its pre-restore point. It releases PreRestore's
        /// wait. For a system-database restore it also holds the VDI thread here until
        /// PostSystemDbRestore lets it continue.
        /// </summary>
        private void VdiPreRestoreDone(object sender, EventArgs e) {
            PreRestoreCompletedEvent.Set();
            if (!SystemDbRestoreRequest) {
                return;
            }
            // Blocks the VDI thread, not the caller's thread, so the database stays in its
            // pre-restore state until post-restore begins.
            StartPostRestoreEvent.WaitOne();
        }
    }
}
