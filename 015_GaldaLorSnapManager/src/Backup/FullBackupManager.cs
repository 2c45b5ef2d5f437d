/*
 * Backs up several databases in parallel, running one thread for each requested resource and
 * driving a VDI backup for each. Quiesce sets up the counters, starts the threads, and waits until
 * every thread has reported QuiesceDone or a timeout passes. The QuiesceDone handler then blocks
 * until UnQuiesce sets StartUnquiesceEvent. After that each thread finishes its backup, reads the
 * backup metadata, and notifies the completion counter; the last notification releases UnQuiesce.
 * When master is requested together with user databases, master's thread waits until the user
 * databases have quiesced. Quiesce must run before UnQuiesce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GaldaLor.SnapManager.SmSqlVdiCore;
using SMCoreContracts;
using GaldaLor.SmSqlSMO;
using SnapMgrContracts;
using SnapMgrHelper;
using eLogLevel = SnapMgrContracts.eLogLevel;

namespace GaldaLor.SnapManager.Backup
{
    public class FullBackupManager : BackupManagerBase
    {
        /// <summary>
        /// Guards BackupList, which every VDI thread appends to.
        /// </summary>
        private object _thisLock = new Object();

        public FullBackupManager(SmSqlPolicy sqlPolicy)
            : base(sqlPolicy)
        {
            this.StartUnquiesceEvent = new ManualResetEvent(false);
            this.UnQuiesceCompletedEvent = new ManualResetEvent(false);
            // These start as null so VdiBackup_QuiesceDone and UserDbsQuiesceCompleted skip them
            // unless Quiesce finds master mixed with user databases.
            this.SystemDbQuiesceStartEvent = null;
            this.UserDatabasesQuiesceCounter = null;

        }

        public override void Quiesce(SmQuiesceRequest request, List<SmObjectOperationResult> backupObjectsResults)
        {
            LogManager.Log(eLogLevel.Verbose, "Fullbackup Quiesce is requested...");

            // The threshold equals the resource count, so with three databases
            // QuiesceCompletedEvent is set on the third QuiesceDone.
            BackupThreadsQuiesceCounter = new Counter(request.Resources.Count);
            BackupThreadsQuiesceCounter.ThresholdReached += this.QuiesceCompleted;
            // Created before the threads start, since each thread calls Notify on it when it ends.
            this.BackupThreadsCompleteCounter = new Counter(request.Resources.Count);
            this.BackupThreadsCompleteCounter.ThresholdReached += this.UnQuiesceCompleted;

            // Example: master plus two user databases gives userDbCount 2, which differs from 3,
            // so master is gated. A request with only master gives 0, and one with no master gives
            // a count equal to the total; neither is gated.
            var userDbCount = request.Resources.Count(res => !res.Target.Name.Equals(SmSqlHelper.MASTER_DATABASE, StringComparison.CurrentCultureIgnoreCase));

            if ((userDbCount > 0) && (userDbCount != request.Resources.Count))
            {
                this.SystemDbQuiesceStartEvent = new ManualResetEvent(false);
                LogManager.Log(eLogLevel.Verbose, "Database count excluding [master] database : " + userDbCount);

                UserDatabasesQuiesceCounter = new Counter(userDbCount);
                UserDatabasesQuiesceCounter.ThresholdReached += this.UserDbsQuiesceCompleted;
            }

            LogManager.Log(eLogLevel.Verbose, "Invoking VDI threads...");
            this.InvokeVdiThreads(request, backupObjectsResults);

            // WaitOne returns false when the timeout passes before every thread has quiesced.
            var quiesceStatus = this.QuiesceCompletedEvent.WaitOne(SmSqlHelper.QUIESCE_TIMEOUT);

            if (quiesceStatus)
            {
                return;
            }
            else
            {
                // On timeout, both events are set so the blocked threads can continue and a later
                // UnQuiesce returns at once. Every result is then marked with error code 1.
                this.StartUnquiesceEvent.Set();
                this.UnQuiesceCompletedEvent.Set();

                backupObjectsResults.ForEach(res => { res.Result._errorCode = 1; });
                LogManager.Log(eLogLevel.Error, "Quiesce could not complete for one or more databases within the timeout.");
            }
        }

        public override void UnQuiesce(SmUnQuiesceRequest request)
        {
            LogManager.Log(eLogLevel.Verbose, "Fullbackup UnQuiesece is requested...");

            // Releases the threads held in VdiBackup_QuiesceDone, then waits until every thread's
            // finally block has notified the completion counter.
            this.StartUnquiesceEvent.Set();

            this.UnQuiesceCompletedEvent.WaitOne();
        }
        
        public void InvokeVdiThreads(SmQuiesceRequest request, List<SmObjectOperationResult> backupObjectsResults)
        {
            foreach (var resource in request.Resources)
            {
                // Each result is added before its thread starts, so the list holds one entry for
                // each requested resource.
                backupObjectsResults.Add(resource);
                var vdiThread = new Thread(VdiThreadFun);
                vdiThread.Start(resource);
            }
        }

        private void VdiThreadFun(Object sender)
        {
            SmObjectOperationResult resource = sender as SmObjectOperationResult;
            if (null == resource) return;
            var db = resource.Target as SmSqlDb;
            if (null == db) return;

            var backupInfo = new SmSqlBackupComponentInfo { ComponentObject = db };

            lock (_thisLock)
            {
                BackupList.Add(backupInfo);
            }

            LogManager.Log(eLogLevel.Verbose, "Full backup options: CopyOnly: [{0}]... db.IsSecondary :[{1}]", SqlPolicy.CopyOnlyBackup, db.IsSecondary);

            var vdiParms = new VdiParms
            {
                Database = db.Name,
                SqlInstance = db.SQLInstance,
                bCopyOnlyBackup = (SqlPolicy.CopyOnlyBackup || db.IsSecondary),
                UserName = db.Auth.UserName,
                Passpharse = db.Auth.Passpharse,
                AuthMode = (int)db.Auth.AuthMode
            };

            // A fresh upper-case GUID names each VDI device. GetVdiMetadata later stores this name
            // as the backup Name, and that is what the msdb lookup matches.
            var vdiBackup = new SmSqlVdiManager(vdiParms)
            {
                DeviceName = Guid.NewGuid().ToString().ToUpper(),
                executeSqlCommand = ExecuteVdiCommand,
                LogMessage = LogMessage
            };
            vdiBackup.QuiesceDone += this.VdiBackup_QuiesceDone;

            try
            {
                // Master waits at most QUIESCE_TIMEOUT for the user databases, then backs up
                // anyway.
                if (db.Name.Equals(SmSqlHelper.MASTER_DATABASE, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (null != this.SystemDbQuiesceStartEvent)
                    {
                        this.SystemDbQuiesceStartEvent.WaitOne(SmSqlHelper.QUIESCE_TIMEOUT);
                    }
                }

                vdiBackup.SQLBackupRestoreVDI();

                // An empty ErrMsg after the VDI run means ExecuteVdiCommand caught no error.
                if (string.IsNullOrEmpty(vdiParms.ErrMsg))
                {
                    GetVdiMetadata(backupInfo, vdiBackup);
                }
                else
                {
                    SmSqlHelper.ReturnErrorResult(resource.Result, "Failed to backup database [" + db.Name + "] Error: " + vdiParms.ErrMsg);
                    // Calling the handler by hand still advances the quiesce counters, so Quiesce
                    // is not left waiting on a failed database. The call blocks until unquiesce,
                    // like a real quiesce.
                    this.VdiBackup_QuiesceDone(null, null);
                }

            }
            catch (Exception e)
            {
                SmSqlHelper.LogExceptionMessage(e);
            }
            finally
            {
                // Runs even after an exception, so UnQuiesce can still reach its threshold.
                BackupThreadsCompleteCounter.Notify();
            }
        }

        private static void GetVdiMetadata(SmSqlBackupComponentInfo bkupComponent, SmSqlVdiManager vdiBackup)
        {
            var sqlDb = bkupComponent.ComponentObject as SmSqlDb;
            if (null == sqlDb) { throw new ArgumentException(); }

            // Without a stream, FullBackup is left unset and only an error is logged.
            if (null == vdiBackup.stream)
            {
                LogManager.Log(eLogLevel.Error, "Failed to get the vdi backup metadata for the database [{0}\\{1}]...", sqlDb.SQLInstance, sqlDb.Name);
                return;
            }

            var sqlSmo = new SmoDb(sqlDb.SQLInstance, sqlDb.Auth);
            // The VDI metadata stream is stored Base64-encoded next to the device name, which the
            // msdb query needs.
            bkupComponent.FullBackup = new SmSqlBackupInfo { Name = vdiBackup.DeviceName, VdiStream = SmSqlHelper.Base64Encode(vdiBackup.stream) };
            UpdateSqlBackupInfo(bkupComponent.FullBackup, sqlDb.Name, sqlSmo);
        }

        private void VdiBackup_QuiesceDone(object sender, EventArgs e)
        {
            this.BackupThreadsQuiesceCounter.Notify();

            if (null != this.UserDatabasesQuiesceCounter)
            {
                 this.UserDatabasesQuiesceCounter.Notify();
            }

            // Holds the calling thread until UnQuiesce, or a quiesce timeout, sets the event.
            this.StartUnquiesceEvent.WaitOne();
        }
    }

    /// <summary>
    /// Counts Notify calls from several threads and raises ThresholdReached, still holding its
    /// lock, on every call at or past the threshold. Setting an already set ManualResetEvent again
    /// has no further effect.
    /// </summary>
    public class Counter
    {
        private readonly int _threshold;
        private int _total;

        private readonly object _obj = new object();

        public Counter(int passedThreshold)
        {
            this._threshold = passedThreshold;
        }

        public void Notify()
        {
            lock (this._obj)
            {
                _total++;
                if (_total >= this._threshold)
                {
                    this.OnThresholdReached(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnThresholdReached(EventArgs e)
        {
            // Copying the delegate to a local first keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            EventHandler handler = this.ThresholdReached;
            if (null != handler) handler(this, e);
        }

        public event EventHandler ThresholdReached;
    }
}
