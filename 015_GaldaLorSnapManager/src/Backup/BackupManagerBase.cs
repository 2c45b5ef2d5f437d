/*
 * Shared state and helpers for the SQL backup managers. GetBackupManger reads the request's
 * context flags and returns either a full or a log backup manager. Subclasses pair the Counter
 * fields with the reset events: the handlers below set an event when a counter reaches its
 * threshold, which releases whichever thread is waiting on that event. The static helpers run the
 * SQL that a VDI session issues, read a finished backup's LSNs and times from msdb, and pass VDI
 * log messages on to LogManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GaldaLor.SnapManager.SmSqlVdiCore;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;
using eLogLevel = SnapMgrContracts.eLogLevel;

namespace GaldaLor.SnapManager.Backup
{
    /// <summary>
    /// Common stuff goes here
    /// </summary>
    public abstract class BackupManagerBase
    {
        #region Members

        /// <summary>
        /// Filled by concurrent worker threads, so subclasses must lock around Add;
        /// FullBackupManager uses its own lock object for this.
        /// </summary>
        public List<SmBackupComponentInfo> BackupList = new List<SmBackupComponentInfo>();
        /// <summary>
        /// The base constructor creates only this event; subclasses assign the other three, and
        /// SystemDbQuiesceStartEvent may stay null.
        /// </summary>
        public ManualResetEvent QuiesceCompletedEvent { get; protected set; }
        public ManualResetEvent SystemDbQuiesceStartEvent { get; protected set; }
        public ManualResetEvent UnQuiesceCompletedEvent { get; protected set; }
        public ManualResetEvent StartUnquiesceEvent { get; protected set; }

        protected SmSqlPolicy SqlPolicy;

        /// <summary>
        /// Subclasses attach the handlers below to these counters' ThresholdReached events.
        /// </summary>
        protected Counter BackupThreadsQuiesceCounter;
        protected Counter UserDatabasesQuiesceCounter;
        protected Counter BackupThreadsCompleteCounter;

        #endregion

#region Methods
        protected BackupManagerBase(SmSqlPolicy smSqlPolicy)
        {
            this.QuiesceCompletedEvent = new ManualResetEvent(false);
            this.SqlPolicy = smSqlPolicy;
        }

        public abstract void Quiesce(SmQuiesceRequest request, List<SmObjectOperationResult> backupObjectsResults);

        public abstract void UnQuiesce(SmUnQuiesceRequest request); 

        /// <summary>
        /// Runs on the thread whose Notify call reached the threshold, and releases the thread
        /// blocked in Quiesce.
        /// </summary>
        protected void QuiesceCompleted(Object sender, EventArgs e)
        {
            this.QuiesceCompletedEvent.Set();
        }

        protected void UnQuiesceCompleted(Object sender, EventArgs e)
        {
            this.UnQuiesceCompletedEvent.Set();
        }


        /// <summary>
        /// The null check is needed because the event exists only when a request mixes master with
        /// user databases.
        /// </summary>
        protected void UserDbsQuiesceCompleted(Object sender, EventArgs e)
        {
            if (null != this.SystemDbQuiesceStartEvent)
            {
                this.SystemDbQuiesceStartEvent.Set();
            }
        }

#endregion

        /// <summary>
        /// For example, a context with IsLogBackup "True" makes IsFullbackup return false, which
        /// yields a LogBackupManager.
        /// </summary>
        public static BackupManagerBase GetBackupManger(SmRequest request, SmSqlPolicy sqlPolicy)
        {
            BackupManagerBase backupManager;
            if (IsFullbackup(request))
            {
                backupManager = new FullBackupManager(sqlPolicy);
            }
            else
            {
                backupManager = new LogBackupManager(sqlPolicy);
            }

            return backupManager;
        }

        /// <summary>
        /// The device name is matched against msdb.dbo.backupmediafamily.physical_device_name, so
        /// it must be the exact name the backup wrote to. Single quotes in the database and file
        /// names are doubled before they go into the query text.
        /// </summary>
        public static SmSqlBackupInfo UpdateSqlBackupInfo(SmSqlBackupInfo sqlBkupDetails, string dbName, SmSqlSMO.SmoBase smo)
        {
            string fileName = string.IsNullOrEmpty(sqlBkupDetails.Path) ? sqlBkupDetails.Name : Path.Combine(sqlBkupDetails.Path, sqlBkupDetails.Name);

            var resultDict = smo.ExecuteQueryWithResults(string.Format("select bkupset.first_lsn, bkupset.last_lsn, bkupset.first_recovery_fork_guid, bkupset.last_recovery_fork_guid, CONVERT(varchar,bkupset.backup_start_date,121) as backup_start_date, CONVERT(varchar,bkupset.backup_finish_date,121) as backup_finish_date from msdb.dbo.backupset as bkupset, msdb.dbo.backupmediafamily as media where bkupset.media_set_id = media.media_set_id and bkupset.database_name = '{0}' and media.physical_device_name = '{1}'", (dbName ?? string.Empty).Replace("'", "''"), (fileName ?? string.Empty).Replace("'", "''")));

            //update the backup info
            sqlBkupDetails.DateCreated = DateTime.ParseExact(resultDict["backup_start_date"], SmSqlHelper.DEFAULT_DATETIME_FORMAT, null).ToString(SmSqlHelper.SMSQL_DATETIME_FORMAT);
            // Style 121 in the query renders the dates as fixed text, so ParseExact can read them
            // with DEFAULT_DATETIME_FORMAT.
            sqlBkupDetails.StartTime = DateTime.ParseExact(resultDict["backup_start_date"], SmSqlHelper.DEFAULT_DATETIME_FORMAT, null); ;
            sqlBkupDetails.EndTime = DateTime.ParseExact(resultDict["backup_finish_date"], SmSqlHelper.DEFAULT_DATETIME_FORMAT, null);
            // The LSNs are kept as decimal, and decimal.Parse uses the current culture.
            sqlBkupDetails.FirstLSN = decimal.Parse(resultDict["first_lsn"]);
            sqlBkupDetails.LastLSN = decimal.Parse(resultDict["last_lsn"]);
            sqlBkupDetails.FirstRecoveryForkId = resultDict["first_recovery_fork_guid"];
            sqlBkupDetails.LastRecoveryForkId = resultDict["last_recovery_fork_guid"];

            var successMsg = fileName + " | " +
                                sqlBkupDetails.DateCreated + " | " +
                                sqlBkupDetails.EndTime + " | " +
                                sqlBkupDetails.FirstLSN + " | " +
                                sqlBkupDetails.LastLSN + " | " +
                                sqlBkupDetails.FirstRecoveryForkId + " | " +
                                sqlBkupDetails.LastRecoveryForkId;

            LogManager.Log(eLogLevel.Verbose, "Backup Details: [{0}]...", successMsg);
            return sqlBkupDetails;
        }

        /// <summary>
        /// A flag counts as set when it is non-empty and not "False", ignoring case. This means a
        /// value such as "yes" also turns the request into a log backup, while missing or empty
        /// flags mean full.
        /// </summary>
        public static bool IsFullbackup(SmRequest request)
        {
            if (!string.IsNullOrEmpty(request.Context["IsLogBackup", Types._bool]) && String.Compare(request.Context["IsLogBackup", Types._bool], bool.FalseString, StringComparison.CurrentCultureIgnoreCase) != 0) { return false; }
            if (!string.IsNullOrEmpty(request.Context["IsTailLogBackup", Types._bool]) && String.Compare(request.Context["IsTailLogBackup", Types._bool], bool.FalseString, StringComparison.CurrentCultureIgnoreCase) != 0) { return false; }
            return true;
        }

        /// <summary>
        /// Only "True", ignoring case, counts here, so "yes" gives false. This is the opposite
        /// default to IsFullbackup.
        /// </summary>
        public static bool IsLastIteration(SmRequest request)
        {
            if (!string.IsNullOrEmpty(request.Context["IsLastIteration", Types._bool])) return (String.Compare(request.Context["IsLastIteration", Types._bool], bool.TrueString, StringComparison.CurrentCultureIgnoreCase) == 0);
            return false;
        }

        public static bool IsTailLogbackup(SmRequest request)
        {
            if (!string.IsNullOrEmpty(request.Context["IsTailLogBackup", Types._bool])) return (String.Compare(request.Context["IsTailLogBackup", Types._bool], true.ToString(), StringComparison.CurrentCultureIgnoreCase) == 0);
            return false;
        }

        /// <summary>
        /// Takes Object so it can be assigned to SmSqlVdiManager.executeSqlCommand. Errors are not
        /// rethrown; they are logged and stored in ErrMsg for the caller to read afterwards.
        /// </summary>
        public static void ExecuteVdiCommand(Object param)
        {
            VdiParms VdiParams = param as VdiParms;
            if (null == VdiParams || null == VdiParams.SqlCommand || null == VdiParams.SqlInstance)
            {
                throw new ArgumentNullException("sqlCommand");
            }

            try
            {
                LogManager.Log(eLogLevel.Verbose, "Executing command - " + VdiParams.SqlCommand);
                SmAuth SqlInstanceAuth = new SmAuth { UserName = VdiParams.UserName, Passpharse = VdiParams.Passpharse, AuthMode = (SmAuthMode)VdiParams.AuthMode };
                SmSqlSMO.SmoDb SqlDb = new SmSqlSMO.SmoDb(VdiParams.SqlInstance, SqlInstanceAuth);
                
                if(VdiParams.bSystemDbRestore)
                {
                    // Restoring a system database first forces single-user mode and rolls back
                    // other sessions. Any "]" in the name is doubled so the name stays inside the
                    // brackets.
                    String AlterDbCommand = String.Format("ALTER DATABASE [{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE", (VdiParams.Database ?? string.Empty).Replace("]", "]]"));
                    LogManager.Log(eLogLevel.Verbose, "System DB Restore. Executing alter DB command - " + AlterDbCommand);
                    SqlDb.ExecuteSqlCommand(AlterDbCommand);
                }
                
                SqlDb.ExecuteSqlCommand(VdiParams.SqlCommand);
            }
            catch (Exception ex)
            {
                LogManager.Log(eLogLevel.Error, ex.Message);
                VdiParams.ErrMsg = ex.Message;
            }
        }

        /// <summary>
        /// The cast relies on the two eLogLevel enums sharing numeric values.
        /// </summary>
        public static void LogMessage(SmSqlVdiCore.eLogLevel errorlevel, string message)
        {
            LogManager.Log((eLogLevel)errorlevel, message);
        }
    }
}
