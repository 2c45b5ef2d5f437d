/*
 * Runs SQL Server transaction log backups for the databases in a quiesce request, records their
 * metadata on unquiesce, and prunes old log backup files. Quiesce groups the requested databases
 * by SQL instance. It backs up instances in parallel and the databases of one instance one after
 * another, collecting one result per database in the caller's list. Each finished backup notifies
 * a shared counter, and Quiesce blocks on QuiesceCompletedEvent before returning. Backups that
 * were taken go into BackupList, which UnQuiesce later reads, so UnQuiesce relies on an earlier
 * Quiesce on the same instance. DeleteLogbackups is static and works only from the backup record
 * it is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GaldaLor.SmSqlSMO;
using SMCoreContracts;
using SmSqlSMO;
using SnapMgrContracts;
using SnapMgrHelper;

namespace GaldaLor.SnapManager.Backup
{
    /// <summary>
    /// LogBackup manager
    /// </summary>
    public class LogBackupManager : BackupManagerBase
    {
        #region Public methods

        public LogBackupManager ( SmSqlPolicy sqlPolicy )
                : base (sqlPolicy)
        {
        }

        /// <summary>
        /// Carrying out quiesce operation on user databases 
        /// </summary>
        /// <param name="request"></param>
        /// <param name="backupObjectsResults"></param>
        public override void Quiesce ( SmQuiesceRequest request, List<SmObjectOperationResult> backupObjectsResults )
        {
            if ( request.Resources == null || request.Resources.Count == 0 )
            {
                throw new ArgumentException();
            }

            LogManager.Log (eLogLevel.Verbose, "Log backup Quiesce is requested...");
            // The counter is created before the policy check and is sized to one notification per
            // requested resource; each SmoBackup reports to it through BackupDone.
            BackupThreadsQuiesceCounter = new Counter (request.Resources.Count);
            BackupThreadsQuiesceCounter.ThresholdReached += QuiesceCompleted;

            if ( SqlPolicy == null )
            {
                throw new ArgumentException ("Could not find SmSql policy...");
            }

            // Grouping by SQL instance lets Parallel.ForEach run one worker per instance while
            // that worker backs up its databases in turn; the cast expects every target to be an
            // SmSqlDb and throws otherwise.
            var groupedResources = request.Resources.GroupBy (resource => ((SmSqlDb)resource.Target).SQLInstance)
                    .Select (g => new { key = g.Key, value = g } );
            bool bCopyOnly = SqlPolicy.CopyOnlyBackup;
            bool bTruncate = SqlPolicy.TruncateLog;
            bool bTailLog = IsTailLogbackup (request);

            // A tail log backup overrides the policy: with CopyOnly and Truncate both true in the
            // policy, a tail log request still runs with both false.
            if ( bTailLog )
            {
                bCopyOnly = false;
                bTruncate = false;
                LogManager.Log (eLogLevel.Info, "Tail log backup is requested...");
            }
            else
            {
                LogManager.Log (
                        eLogLevel.Info, "Log backup options: CopyOnly: [{0}] , Truncate: [{1}] ...", bCopyOnly, bTruncate);
            }

            // Counts databases whose backup returned SM_SQL_LOG_NOT_REQUIRED; all instance workers
            // share it, hence the Interlocked update below.
            int skipCount = 0;

            Parallel.ForEach (
                    groupedResources, gp =>
                    {
                        gp.value.ForEach (
                                item =>
                                {
                                    //
                                    // Collection all backup objects results here
                                    SmObjectOperationResult smOperationResult = new SmObjectOperationResult
                                    {
                                            Target = item.Target,
                                            Result = new SMResult()
                                    };
                                    // The caller's list is shared by all instance workers, so adds
                                    // are serialised; the result is added before the backup runs,
                                    // and SmoBackup is handed the same object to fill.
                                    lock ( backupObjectsResults )
                                    {
                                        backupObjectsResults.Add (smOperationResult);
                                    }
                                    SmAuth auth = SmSqlHelper.GetSqlAccess (request, item.Target);
                                    SmoBackup bkup = new SmoBackup (
                                            smOperationResult, auth, SmSqlHelper.SQL_QUERY_TIMEOUT);
                                    // The handler is attached before BackupDatabase so that this
                                    // backup's completion reaches the quiesce counter.
                                    bkup.BackupDone += BackupDone;
                                    bkup.Configure (false, bCopyOnly, bTruncate);
                                    bkup.BackupDatabase (false, false);
                                    // Only backups that actually ran are kept for UnQuiesce
                                    // metadata and optional verification; a database that needed
                                    // no log backup is just counted.
                                    if ( smOperationResult.Result._errorCode != SmErrors.SM_SQL_LOG_NOT_REQUIRED )
                                    {
                                        BackupList.Add (bkup.BkupComponentInfo);
                                        VerifyLogbackup (bkup, smOperationResult);
                                    }
                                    else
                                    {
                                        Interlocked.Increment (ref skipCount);
                                    }
                                    ///
                                    /// for Tail log Source database has to be in RESTIRING state.
                                    ///
                                    if ( bTailLog && ! smOperationResult.Result.Failed() )
                                    {
                                        // VerifyLogbackup may replace the result before the Failed
                                        // check above, so a failed verification also keeps a
                                        // tail-logged database from being taken offline.
                                        SmoDb smoDb = new SmoDb (bkup);
                                        smoDb.OfflineDatabase (item.Target.Name);
                                    }
                                });
                    });
            // When every entry was skipped, for example three databases all returning
            // SM_SQL_LOG_NOT_REQUIRED with skipCount 3, every result gets error code -1; tail log
            // requests are exempt from this.
            if ( ! bTailLog && backupObjectsResults.Count == skipCount )
            {
                backupObjectsResults.ForEach (bo => bo.Result._errorCode = -1);
            }
            //
            // Wait until all events are completed for all the threads
            QuiesceCompletedEvent.WaitOne();


            LogManager.Log (eLogLevel.Info, "Logbackup of all databases is complete...");
        }

        /// <summary>
        /// Runs only when the policy asks for verification. It then replaces the result object
        /// outright, so the backup's earlier code and message are dropped and the result becomes 0
        /// or -1 with the verifier's output as its text.
        /// </summary>
        private void VerifyLogbackup ( SmoBackup bkup, SmObjectOperationResult smOperationResult )
        {
            if ( SqlPolicy.VerifyLogBackup )
            {
                smOperationResult.Result = new SMResult();
                string outStr;
                if ( bkup.VerifyLogBackup (out outStr) )
                {
                    smOperationResult.Result.Set (0, outStr);
                    LogManager.Log (eLogLevel.Verbose, "Verifying Logbackup successful ...");
                }
                else
                {
                    smOperationResult.Result.Set (-1, outStr);
                    LogManager.Log (eLogLevel.Error, "Verifying Logbackup failed ...");
                }
            }
        }

        /// <summary>
        /// Completion handler for each SmoBackup; each call advances the quiesce counter by one.
        /// </summary>
        public void BackupDone ( object sender, EventArgs e )
        {
            BackupThreadsQuiesceCounter.Notify();
        }

        /// <summary>
        /// UnQuiesce log backup
        /// </summary>
        /// <param name="request"></param>
        public override void UnQuiesce ( SmUnQuiesceRequest request )
        {
            // Only reads back metadata for the backups that Quiesce recorded in BackupList; the
            // request itself is not used.
            GetLogBackupMetaData();
        }

        private void GetLogBackupMetaData ()
        {
            // Regroups the recorded backups by SQL instance so that each parallel worker opens one
            // SmoDb connection for its instance.
            var groupedResources = BackupList.GroupBy (bkupComp => ((SmSqlDb)bkupComp.ComponentObject).SQLInstance)
                    .Select (g => new { key = g.Key, value = g } );

            Parallel.ForEach (
                    groupedResources, gp =>
                    {
                        // The connection uses the credentials of the instance's first component;
                        // FirstOrDefault cannot yield null here because a group is never empty.
                        SmoDb smo = new SmoDb (gp.key,
                                               gp.value.FirstOrDefault().ComponentObject.Auth);
                        gp.value.ForEach (
                                bkupCompInfo =>
                                {
                                    SmSqlBackupComponentInfo lbaseBkupComp = bkupCompInfo as SmSqlBackupComponentInfo;
                                    // Components of any other type are skipped without error.
                                    if ( lbaseBkupComp != null )
                                    {
                                        lbaseBkupComp.LogBackups.ForEach (
                                                logBackupInfo =>
                                                {
                                                    // Each log backup entry is updated with the database
                                                    // name through the shared per-instance connection.
                                                    UpdateSqlBackupInfo (logBackupInfo, bkupCompInfo.ComponentObject.Name, smo);
                                                });
                                    }
                                });
                    });
        }

        /// <summary>
        /// Running UTM retention for log backups
        /// </summary>
        /// <param name="smBackup"></param>
        /// <returns></returns>
        public static SMResult DeleteLogbackups ( SmBackup smBackup )
        {
            SMResult result = new SMResult();
            // All failures, including the argument checks below, are caught at the end and turned
            // into a -1 result carrying the exception message rather than propagated.
            try
            {
                if ( smBackup == null || smBackup.BackupComponents == null )
                {
                    throw new ArgumentNullException();
                }

                smBackup.BackupComponents.ForEach (
                        bkupCmpInfo =>
                        {
                            var compInfo = bkupCmpInfo as SmSqlBackupComponentInfo;
                            // A component of another type aborts the whole run; files already
                            // deleted for earlier components stay deleted.
                            if ( compInfo == null )
                            {
                                throw new Exception ("Could not find the backup component...");
                            }

                            LogManager.Log (eLogLevel.Info, "Running UTM retention for database: " + compInfo.ComponentObject.Name);

                            // Log backup retention tracking flag...delete only if it's affected
                            bool bAffected = false;

                            // Log backups are handled per backup folder, and each folder gets its
                            // own cut-off taken from its first entry.
                            compInfo.LogBackups.GroupBy (g => g.Path).ForEach (
                                    path =>
                                    {
                                        // Based on UTM the last log backup we keep...all earlier log backups are
                                        // cut-off...upto the last log backup taken before a disk backup...
                                        // compInfo.LogBackups is sorted in decreasing order of data and time...
                                        DateTime cutOffDate =
                                                DateTime.ParseExact (
                                                        path.First().DateCreated, SmSqlHelper.SMSQL_DATETIME_FORMAT, null);
                                        LogManager.Log (
                                                eLogLevel.Info,
                                                "Path: " + path.Key + "  Cutoff date: " + cutOffDate);

                                        // Go through the .trb files to check & delete them as per the cutoff date
                                        Directory.GetFiles (path.Key, "*.TRB").ForEach (
                                                file =>
                                                {
                                                    // Extract log backup date from file name
                                                    string fileWithoutExt = Path.GetFileNameWithoutExtension (file);
                                                    if ( fileWithoutExt == null )
                                                    {
                                                        return;
                                                    }

                                                    // File names must parse with the same format as
                                                    // DateCreated; a name that does not parse throws,
                                                    // which ends the whole run with an error result.
                                                    DateTime fileDateTime =
                                                            DateTime.ParseExact (
                                                                    fileWithoutExt, SmSqlHelper.SMSQL_DATETIME_FORMAT, null);

                                                    // Only files strictly older than the cut-off are
                                                    // removed: with a cut-off of 10:00, a file named for
                                                    // 09:59 is deleted and one named for 10:00 is kept.
                                                    if ( fileDateTime < cutOffDate )
                                                    {
                                                        LogManager.Log (
                                                                eLogLevel.Info, "Deleting log backup [{0}]...", fileWithoutExt);
                                                        File.Delete (file);
                                                        bAffected = true; // Something's deleted...
                                                    }
                                                });
                                    });
                            // bAffected only decides whether this message is written; it has no
                            // effect on the result.
                            if ( ! bAffected )
                            {
                                LogManager.Log (
                                        eLogLevel.Info, "No logbackups are deleted for database [{0}]... ",
                                        compInfo.ComponentObject.Name);
                            }
                        }); // smBackup.BackupComponents.ForEach...
            }
            catch ( Exception ex )
            {
                SmSqlHelper.ReturnErrorResult (result, ex.Message, -1);
            }

            // Returned unchanged when every component was processed without an exception.
            return result;
        }

        #endregion Public methods
    }
}
