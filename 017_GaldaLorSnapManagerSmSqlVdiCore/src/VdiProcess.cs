using System;
using System.Globalization;

namespace GaldaLor.SnapManager.SmSqlVdiCore
{
    public delegate void LoggingDelegate(eLogLevel errorLevel, string message);
    public delegate void ExecuteSQLCommand(object obj);

    /// <summary>
    /// Builds the BACKUP or RESTORE command for DeviceName and raises the quiesce and restore
    /// events.
    /// </summary>
    public class SmSqlVdiManager
    {
        public System.Threading.ParameterizedThreadStart executeSqlCommand = null;
        public LoggingDelegate LogMessage = null;

        // Internal attributes, initialized via constructor.
        public string DeviceName;
        public System.IO.Stream stream;
        public VdiParms vdiParms;

        public SmSqlVdiManager(VdiParms VdiParms)
        {
            vdiParms = VdiParms;

            // Restore gets no stream here, so a stream for restore has to be set after
            // construction.
            if (VdiParms.bBackup)
            {
                // Note that in case of backup, BACKUP command does not access the stream till it is fully
                // written, we can use any stream including MemoryStream.
                stream = new System.IO.MemoryStream();
            }

            // With no TargetDb given, restore goes back over the source database name.
            if (String.IsNullOrEmpty(vdiParms.TargetDb))
            {
                vdiParms.TargetDb = vdiParms.Database;
            }
        }

        public event EventHandler QuiesceDone;

        protected void raise_QuiesceDone(Object value0, EventArgs value1)
        {
            // Copying the delegate first keeps a handler removed on another thread from causing a
            // null call between the check and the call.
            EventHandler e = QuiesceDone;
            if (e != null)
            {
                e(value0, value1);
            }
        }

        public event EventHandler UnQuiesceDone;

        protected void raise_UnQuiesceDone(Object value0, EventArgs value1)
        {
            EventHandler e = UnQuiesceDone;
            if (e != null)
            {
                e(value0, value1);
            }
        }

        public event EventHandler PreRestoreDone;

        protected void raise_PreRestoreDone(Object value0, EventArgs value1)
        {
            EventHandler e = PreRestoreDone;
            if (e != null)
            {
                e(value0, value1);
            }
        }

        /// <summary>
        /// Doubling ']' keeps a name inside [..] quoting, e.g. "a]b" becomes "[a]]b]".
        /// </summary>
        private static string EscapeIdentifier(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }

        /// <summary>
        /// Doubling quotes keeps a value inside '..', e.g. "O'Neil" becomes 'O''Neil'.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private string PrepareCommand()
        {
            if (vdiParms.bBackup)
            {
                return PrepareBackupCommand();
            }
            else
            {
                return PrepareRestoreCommand();
            }
        }

        private string PrepareBackupCommand()
        {
            string sqlCommand;

            // en-US formatting keeps the command text the same whatever culture the process runs
            // under.
            sqlCommand =
                String.Format(new CultureInfo("en-US"),
                              "BACKUP DATABASE [{0}] TO VIRTUAL_DEVICE='{1}' WITH SNAPSHOT",
                              EscapeIdentifier(vdiParms.Database), EscapeLiteral(DeviceName));

            if (vdiParms.bCopyOnlyBackup)
            {
                sqlCommand += ", COPY_ONLY";
            }

            // DESCRIPTION is always the last option, after any COPY_ONLY.
            return sqlCommand +
                   ", DESCRIPTION='GaldaLor SnapManager Snapshot based backup, restore it using SnapManager.'";
        }

        /// <summary>
        /// REPLACE is always present, so an existing database of the TargetDb name is overwritten.
        /// </summary>
        private string PrepareRestoreCommand()
        {
            string sqlCommand;

            // If StandbyFile is specified then this is standby restore and Recovery/NoRecovery options are ignored.
            sqlCommand =
                String.Format(new CultureInfo("en-US"),
                              "RESTORE DATABASE [{0}] FROM VIRTUAL_DEVICE='{1}' WITH SNAPSHOT, REPLACE",
                              EscapeIdentifier(vdiParms.TargetDb), EscapeLiteral(DeviceName));

            // A standby file takes the place of both RECOVERY and NORECOVERY, and KEEP_REPLICATION
            // is then left out as well.
            if (String.IsNullOrEmpty(vdiParms.StandbyFile))
            {
                if (vdiParms.bRecovery)
                {
                    sqlCommand += ", RECOVERY";
                }
                else
                {
                    sqlCommand += ", NORECOVERY";
                }

                // KEEP_REPLICATION is only added with RECOVERY, never with NORECOVERY.
                if (vdiParms.bRecovery && vdiParms.bKeepReplication)
                {
                    sqlCommand += ", KEEP_REPLICATION";
                }
            }
            else
            {
                sqlCommand += ", STANDBY='" + EscapeLiteral(vdiParms.StandbyFile) + "'";
            }

            // A null or empty list adds no MOVE clause, so files are restored to their recorded
            // paths.
            if (vdiParms.DbFileList != null && vdiParms.DbFileList.Count > 0)
            {
                foreach (DbFileMap item in vdiParms.DbFileList)
                {
                    sqlCommand += String.Format(new CultureInfo("en-US"),
                                                ", MOVE '{0}' TO '{1}'",
                                                EscapeLiteral(item.LogicalName), EscapeLiteral(item.FilePath));
                }
            }

            return sqlCommand;
        }
    }
}
