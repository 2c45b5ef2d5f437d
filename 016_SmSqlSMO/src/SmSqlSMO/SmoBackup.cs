namespace SmSqlSMO
{
	using System;
	using System.IO;
	using System.Linq;
	using Microsoft.SqlServer.Management.Smo;
	using Microsoft.SqlServer.Management.Common;
	using GaldaLor.SmSqlSMO;
	using GaldaLor.SnapManager;
    using SMCoreContracts;
    using SnapMgrContracts;
    using SnapMgrHelper;
    using SmResult = SMCoreContracts.SMResult;
	
	/// <summary>
	/// A class for doing SMO based backups.
	/// </summary>
    public class SmoBackup : SmoBase
    {
        #region Data Members

        /// <summary>
        /// Databse operation result contains resultant object.
        /// </summary>
        private SmObjectOperationResult _databaseOpResult;

        /// <summary>
        /// refernece to database being backed up
        /// </summary>
        private SmSqlDb _database;

        /// <summary>
        /// SMO Backup object
        /// </summary>
        private Backup _backup;

        /// <summary>
        /// database backup componet
        /// </summary>
        public SmSqlBackupComponentInfo BkupComponentInfo;

        /// <summary>
        /// Set together with _bkPath by BackupDatabase. The completion handler and VerifyLogBackup
        /// read them, so both must run after a backup.
        /// </summary>
        private string _deviceName;

        private string _bkPath;
	    #endregion

		#region Events

		/// <summary>
		/// Backup operation complete event
		/// </summary>
		public event EventHandler BackupDone;

        #endregion

		#region cTor and dTor

		/// <summary>
        /// A constructor for this class.
		/// </summary>
        public SmoBackup(SmObjectOperationResult databaseOpResult, SmAuth smAuth, int queryTimeout = 0)
            : base(((SmSqlDb)databaseOpResult.Target).SQLInstance, smAuth, queryTimeout)
		{
            // The base constructor has already cast Target to SmSqlDb; a target of another type
            // throws before this line runs.
            Initialize(databaseOpResult);
		}

        public SmoBackup(SmObjectOperationResult databaseOpResult, SmoBase smo) : base(smo) 
        {
            Initialize(databaseOpResult);
        }

        private void Initialize(SmObjectOperationResult databaseOpResult)
        {
            _databaseOpResult = databaseOpResult;

            _database = _databaseOpResult.Target as SmSqlDb;

            // Defaults to a truncating, non-copy-only log backup. Configure must be called before
            // BackupDatabase to change this.
            _backup = new Backup
            {
                Database = _database.Name,

                Action = BackupActionType.Log,

                CopyOnly = false,

                LogTruncation = BackupTruncateLogType.Truncate
            };

            _backup.Complete += BackupOnComplete;

            _backup.PercentComplete += BackupOnPercentComplete;

            BkupComponentInfo = new SmSqlBackupComponentInfo() { ComponentObject = _database };

            // A no-op subscriber means BackupDone can be raised without a null check.
            BackupDone = delegate { };
		}
        #endregion

        #region Methods

        /// <summary>
        /// Configures the behavior of the SMO backup. 
        /// By default this class is configured for a full transactional log backup.
        /// Use this method to configure otherwise.
        /// </summary>
        /// <param name="bFullbackup">If true, configures for a full backup.</param>
        /// <param name="bCopyOnly">If true, configures for copy only backup. 
        ///              Does not break the log backup chain in case of a full backup.</param>
        /// <param name="bTruncateLog">Truncate log post backup.</param>
        public void Configure(bool bFullbackup, bool bCopyOnly = false, bool bTruncateLog = true)
        {
            _backup.Action = (bFullbackup == true) ? BackupActionType.Database : BackupActionType.Log;

            _backup.CopyOnly = bCopyOnly;

            _backup.LogTruncation = (bTruncateLog) ? BackupTruncateLogType.Truncate : BackupTruncateLogType.NoTruncate;

        }

	    /// <summary>
		/// Event handler when the backup of database is on progress.
		/// </summary>
		/// <param name="sender">The reference to the object which has invoked this event.</param>
		/// <param name="args">The event arguments which the receiver of this event will have access to.</param>
        public void BackupOnPercentComplete(object sender, PercentCompleteEventArgs args)
		{		 
            LogManager.Log(eLogLevel.Verbose, "Backup of database [{0}] percentage of completion : {1}...", _database.Name, args.Percent.ToString());

            if (args.Message != null)
            {
                LogManager.Log(eLogLevel.Verbose, args.Message);
            }
		}
	
		/// <summary>
		/// Event handler when the backup of the database has completed.
		/// </summary>
	    /// <param name="sender">The reference to the object which has invoked this event.</param>
		/// <param name="args">The event arguments which the receiver of this event will have access to.</param>
        public void BackupOnComplete(object sender, ServerMessageEventArgs args)
	    {
            string message = string.Format("Backup of database [{0}] ", _database.Name);

	        // Error 3014 is treated as success along with a null error; its message is only
	        // logged. Any other error marks the operation result as failed.
	        if (args.Error == null || args.Error.Number == 3014)
	        {
                if (args.Error != null && args.Error.Message != null)
	            {
                LogManager.Log(eLogLevel.Verbose, args.Error.Message);
	            }

				LogManager.Log(eLogLevel.Verbose, message + "is complete...");

                SmSqlBackupInfo bkupInfo = new SmSqlBackupInfo() {Name = _deviceName, Path = _bkPath};

	            // Log backups accumulate in a list, while a full backup replaces the single
	            // FullBackup entry.
	            if (_backup.Action == BackupActionType.Log)
	            {
                    BkupComponentInfo.LogBackups.Add(bkupInfo);
	            }
	            else
	            {
                    BkupComponentInfo.FullBackup = bkupInfo;
	            }          
	        }
	        else
	        {
                SmSqlHelper.ReturnErrorResult(_databaseOpResult.Result, (args.Error.Message == null) ? message + "failed with unknow reason..." : args.Error.Message, -1);
	        }
	    }

	    /// <summary>
	    /// For backup of database, the path of backup is consturct based on smsql settings and sql instance
	    /// Set LogDirectory before creating an instance of this class
	    /// If you specify the path to backup the db then there is a security issue you need to provide access to 
	    /// account for SQL to backup at that place
	    /// as now the UNC path is not supported by SQL-2008(R2)
	    /// we are using M drive which is mapped to IG Logdirectory
	    /// As Mdrive will only be accessible in the service account context
	    /// </summary>
        /// <param name="database">Database to be backed up</param>
		public static string GetBackupPath(SmSqlDb database)
		{
            // LogDirectory must be set on the database first. The path is LogDirectory\<instance
            // name>\<trimmed database name>, and it is created if missing.
            if (string.IsNullOrEmpty(database.LogDirectory))
            {
                throw new Exception("Database Log directory not specified...");
            }

            string strBackupPath = Path.Combine(database.LogDirectory, SmSqlHelper.GetInstanceName(database.SQLInstance), database.Name.Trim());

	        if (!Directory.Exists(strBackupPath))
            {
				Directory.CreateDirectory(strBackupPath);
            }

            return strBackupPath;
		}

        public bool ValidateDatabase()
        {
            // A log backup is rejected in simple recovery mode with code 10004, the same code
            // BackupDatabase uses for the AG log-backup error.
            if (_database.IsSimpleRecoveryMode && _backup.Action == BackupActionType.Log)
            {
                string resultMessage = string.Format("Database {0} is in simple recovery mode. Log backup is not supported in Simple recovery mode.", _database.Name);

                SmSqlHelper.ReturnErrorResult(_databaseOpResult.Result, resultMessage, SmErrors.SM_SQL_LOG_NOT_REQUIRED);

                return false;
            }

            return true;
        }

        // Although all databases are dependents of each other in some way, due to existing design
        // we should take backup of each database one by one
        public void BackupDatabase(bool bAsynch = false, bool bContinueAfterError = false)
		{
            try
            {
                if (!ValidateDatabase()) return;

                _bkPath = GetBackupPath(_database);        

                LogManager.Log(eLogLevel.Verbose, "{0} backup for database [{1}] to the File {2} is starting...", _backup.Action.ToString(), _database.Name, _bkPath);

                // The file name is the current local time in SMSQL_DATETIME_FORMAT plus a log or
                // full extension. Two backups with the same timestamp in one folder share a name.
                _deviceName = DateTime.Now.ToString(SmSqlHelper.SMSQL_DATETIME_FORMAT);

                if (_backup.Action == BackupActionType.Log)
                {
                    _deviceName += SmSqlHelper.LOG_BACKUP_EXTENSION;
                }
                else
                {
                    _deviceName += SmSqlHelper.FULL_BACKUP_EXTENSION;
                }

                BackupDeviceItem dev = new BackupDeviceItem { Name = Path.Combine(_bkPath, _deviceName), DeviceType = DeviceType.File };

                // Devices is cleared first, so each call writes only to its own file.
                _backup.Devices.Clear();
                _backup.Devices.Add(dev);
                _backup.ContinueAfterError = bContinueAfterError;
                
                _backup.SqlBackup(Server);
            }
			catch (Exception e)
			{
				SmSqlHelper.LogExceptionMessage(e);

				var errorMessage = SmSqlHelper.GetExceptionMessage(e);

			    if (string.IsNullOrWhiteSpace(errorMessage))
			    {
			        errorMessage = "Failed to take backup on database : [" + _database.Name + "]";

			    }
                // An error message containing ERR_AG_LOG_BACKUP is reported as 10004; every other
                // failure is reported as -1.
                _databaseOpResult.Result.Set(errorMessage.Contains(SmSqlErrorMsgs.ERR_AG_LOG_BACKUP) ? SmErrors.SM_SQL_LOG_NOT_REQUIRED : -1, errorMessage);
			}
            finally
            {
                // Raised on success, validation failure and exception alike, so listeners must
                // check the operation result rather than assume success.
                BackupDone(null, EventArgs.Empty);
            }
		}

        /// <summary>
        /// Verify the Log backup file created for the database
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool VerifyLogBackup(out string errMsg)
        {
            bool fSuccess = false;
            try
            {
                LogManager.Log(eLogLevel.Verbose,"Starting VerifyLogBackup");
                string strBackupFile = Path.Combine(_bkPath, _deviceName);

                // A missing file is only logged; verification still runs and reports its own
                // failure.
                if (!File.Exists(strBackupFile))
                {
                    LogManager.Log(eLogLevel.Error,"Can't find log backup file\\directory path for database [{0}]", _database.Name);
                }
                LogManager.Log(eLogLevel.Info,"Verifying log backup from path : [{0}]", strBackupFile);

                //SMO Restore object and psasing backup file to its Device item
                BackupDeviceItem deviceItem = new BackupDeviceItem(strBackupFile, DeviceType.File);

                Restore objRestore = new Restore { Database = _database.Name };

                objRestore.Devices.Add(deviceItem);

                // SqlVerify checks that the backup set is readable and complete without restoring
                // it. Exceptions leave fSuccess false and put the message in errMsg.
                fSuccess = objRestore.SqlVerify(Server, out errMsg);

                LogManager.Log(eLogLevel.Verbose,"Ending VerifyLogBackup");
            }
            catch (Exception ex)
            {
                errMsg = SmSqlHelper.GetExceptionMessage(ex);
                SmSqlHelper.LogExceptionMessage(ex);
            }

            return fSuccess;
        }
        #endregion 
    }
}
