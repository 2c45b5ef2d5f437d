/*
 * Runs a SQL Server snapshot BACKUP or RESTORE through a virtual device set, where a Virtual
 * Device Interface client answers SQL Server's device commands itself. SmSqlVdiManager builds the
 * T-SQL from VdiParms when none is supplied. It hands that command to the caller's
 * executeSqlCommand on a second thread, then serves the device's read, write and snapshot commands
 * against stream on the calling thread. Before SQLBackupRestoreVDI the caller must set DeviceName
 * and executeSqlCommand, and for a restore also stream. Progress goes to LogMessage, the snapshot
 * point is announced through events, and failures end up in VdiParms.ErrMsg.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GaldaLor.SnapManager.SmSqlVdiCore
{
    /// <summary>
    /// Receives every message from Log; if no delegate is attached, messages are dropped.
    /// </summary>
    public delegate void LoggingDelegate(eLogLevel errorLevel, string message);
    public delegate void ExecuteSQLCommand(object obj);

    public class SmSqlVdiManager
    {
        /// <summary>
        /// Runs the prepared command on its own thread and is passed the whole VdiParms object,
        /// whose SqlCommand holds the T-SQL.
        /// </summary>
        public System.Threading.ParameterizedThreadStart executeSqlCommand = null;
        public LoggingDelegate LogMessage = null;

        // Internal attributes, initialized via constructor.
        public string DeviceName;
        /// <summary>
        /// Backup metadata is written here, and a restore reads it back from here; only a backup
        /// gets a stream from the constructor.
        /// </summary>
        public System.IO.Stream stream;
        public VdiParms vdiParms;

        public SmSqlVdiManager(VdiParms VdiParms)
        {
            vdiParms = VdiParms;

            // A restore leaves stream null, so the caller must assign a readable stream positioned
            // at the saved metadata.
            if (VdiParms.bBackup)
            {
                // Note that in case of backup, BACKUP command does not access the stream till it is fully
                // written, we can use any stream including MemoryStream.
                stream = new System.IO.MemoryStream();
            }

            // With no TargetDb given, a restore goes back into the database named by Database.
            if (String.IsNullOrEmpty(vdiParms.TargetDb))
            {
                vdiParms.TargetDb = vdiParms.Database;
            }
        }

        public event EventHandler QuiesceDone;

        protected void raise_QuiesceDone(Object sender, EventArgs args)
        {
            // The handler is copied to a local first so that an unsubscribe between the null check
            // and the call cannot leave a null delegate being invoked; the same pattern is used in
            // the other two raisers.
            EventHandler e = QuiesceDone;
            if (e != null)
            {
                e(sender, args);
            }
        }

        public event EventHandler UnQuiesceDone;

        protected void raise_UnQuiesceDone(Object sender, EventArgs args)
        {
            EventHandler e = UnQuiesceDone;
            if (e != null)
            {
                e(sender, args);
            }
        }

        public event EventHandler PreRestoreDone;

        protected void raise_PreRestoreDone(Object sender, EventArgs args)
        {
            EventHandler e = PreRestoreDone;
            if (e != null)
            {
                e(sender, args);
            }
        }

        private static string EscapeIdentifier(string value)
        {
            // Doubling a closing bracket keeps a name inside [...]; for example a]b becomes
            // [a]]b].
            return value == null ? null : value.Replace("]", "]]");
        }

        private static string EscapeLiteral(string value)
        {
            // Doubling a quote keeps a value inside '...'; for example O'Neil becomes 'O''Neil'.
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

        /// <summary>
        /// Runs the BACKUP or RESTORE through a virtual device set named DeviceName: the command
        /// goes to executeSqlCommand on its own thread while this thread serves the device,
        /// writing the backup metadata into stream or feeding stream back to SQL Server. At the
        /// snapshot point QuiesceDone (backup) or PreRestoreDone (restore) is raised; the
        /// database stays frozen until the handler returns. Failures go into vdiParms.ErrMsg.
        /// </summary>
        public void SQLBackupRestoreVDI()
        {
            if (String.IsNullOrEmpty(vdiParms.SqlCommand))
            {
                // A command prepared by the caller is used as is; otherwise one is built from the
                // flags.
                vdiParms.SqlCommand = PrepareCommand();
            }

            IClientVirtualDeviceSet2 deviceSet = null;
            System.Threading.Thread sqlThread = null;
            try
            {
                Log(eLogLevel.Info, "Creating virtual device set " + DeviceName);
                // Passing true makes this throw when the VDI COM class is not registered, and the
                // catch below handles it.
                Type deviceSetType = Type.GetTypeFromCLSID(VdiConstants.CLSID_MSSQL_ClientVirtualDeviceSet, true);
                deviceSet = (IClientVirtualDeviceSet2)Activator.CreateInstance(deviceSetType);

                // Only one device is used, and config is overwritten later by GetConfiguration.
                var config = new VDConfig { deviceCount = 1 };
                // A named instance is given by the part after the backslash; the default instance
                // by null.
                string instance = vdiParms.SqlInstance;
                // For example, HOST\INST1 gives slash 4 and instance name INST1, while HOST or
                // null gives null, meaning the default instance.
                int slash = instance == null ? -1 : instance.IndexOf('\\');
                string instanceName = slash >= 0 ? instance.Substring(slash + 1) : null;
                Marshal.ThrowExceptionForHR(deviceSet.CreateEx(instanceName, DeviceName, ref config));

                Log(eLogLevel.Info, "Executing " + vdiParms.SqlCommand);
                // The SQL thread must start before GetConfiguration, because the wait there ends
                // only when the running command opens the device set; without it the infinite wait
                // would never return.
                sqlThread = new System.Threading.Thread(executeSqlCommand);
                sqlThread.Start(vdiParms);

                // Returns once SQL Server has opened the device set for the command.
                Marshal.ThrowExceptionForHR(deviceSet.GetConfiguration(VdiConstants.INFINITE, out config));

                IClientVirtualDevice device;
                // With one device, the device name is the set name.
                Marshal.ThrowExceptionForHR(deviceSet.OpenDevice(DeviceName, out device));
                ServeDevice(device);
            }
            catch (Exception ex)
            {
                // SignalAbort makes SQL Server fail the pending command so the SQL thread can
                // finish, and a message already in ErrMsg is kept rather than replaced.
                Log(eLogLevel.Error, ex.Message);
                if (deviceSet != null)
                {
                    deviceSet.SignalAbort();
                }
                if (String.IsNullOrEmpty(vdiParms.ErrMsg))
                {
                    vdiParms.ErrMsg = ex.Message;
                }
            }
            finally
            {
                if (deviceSet != null)
                {
                    // The set is closed before Join, so it is released before waiting on the SQL
                    // thread.
                    deviceSet.Close();
                }
                if (sqlThread != null)
                {
                    sqlThread.Join();
                }
            }
        }

        /// <summary>
        /// Answers the device's commands until SQL Server closes it (GetCommand then fails).
        /// </summary>
        private void ServeDevice(IClientVirtualDevice device)
        {
            IntPtr commandPtr;
            // Each loop takes one command, carries it out, and acknowledges it with
            // CompleteCommand before SQL Server sends the next.
            while (device.GetCommand(VdiConstants.INFINITE, out commandPtr) >= 0)
            {
                var command = (VDC_Command)Marshal.PtrToStructure(commandPtr, typeof(VDC_Command));
                uint completion = VdiConstants.ERROR_SUCCESS;
                uint transferred = 0;
                bool snapshot = false;

                switch (command.commandCode)
                {
                    // The unmanaged buffer is copied into a managed array and appended to stream;
                    // the full size is reported back.
                    case VdiConstants.VDC_Write:
                        var written = new byte[command.size];
                        Marshal.Copy(command.buffer, written, 0, (int)command.size);
                        stream.Write(written, 0, written.Length);
                        transferred = command.size;
                        break;
                    case VdiConstants.VDC_Read:
                        var read = new byte[command.size];
                        // Read may return fewer bytes than requested, so only the returned count
                        // is copied and reported; zero bytes means end of data and is answered
                        // with ERROR_HANDLE_EOF.
                        transferred = (uint)stream.Read(read, 0, read.Length);
                        Marshal.Copy(read, 0, command.buffer, (int)transferred);
                        if (transferred == 0)
                        {
                            completion = VdiConstants.ERROR_HANDLE_EOF;
                        }
                        break;
                    // Nothing is buffered, so these need no work and are answered with success.
                    case VdiConstants.VDC_Flush:
                    case VdiConstants.VDC_ClearError:
                        break;
                    // The handler runs before CompleteCommand, so the database stays frozen, or
                    // waiting for its files, while a handler takes its snapshot or prepares the
                    // restore.
                    case VdiConstants.VDC_Snapshot:
                        snapshot = true;
                        if (vdiParms.bBackup)
                        {
                            raise_QuiesceDone(this, EventArgs.Empty);
                        }
                        else
                        {
                            raise_PreRestoreDone(this, EventArgs.Empty);
                        }
                        break;
                    default:
                        // Any other command code is refused, and SQL Server receives
                        // ERROR_NOT_SUPPORTED.
                        completion = VdiConstants.ERROR_NOT_SUPPORTED;
                        break;
                }

                // A failing HRESULT here becomes an exception, which ends the loop and aborts the
                // set in the caller.
                Marshal.ThrowExceptionForHR(device.CompleteCommand(commandPtr, completion, transferred, 0));
                // For a backup, the database has been thawed once the snapshot command is
                // completed, so UnQuiesceDone follows CompleteCommand.
                if (snapshot && vdiParms.bBackup)
                {
                    raise_UnQuiesceDone(this, EventArgs.Empty);
                }
            }
        }

        private void Log(eLogLevel level, string message)
        {
            if (LogMessage != null)
            {
                LogMessage(level, message);
            }
        }

        private string PrepareBackupCommand()
        {
            string sqlCommand;

            // For example, Database Sales, DeviceName dev1 and bCopyOnlyBackup set give BACKUP
            // DATABASE [Sales] TO VIRTUAL_DEVICE='dev1' WITH SNAPSHOT, COPY_ONLY, followed by the
            // fixed DESCRIPTION.
            sqlCommand =
                String.Format(new CultureInfo("en-US"),
                              "BACKUP DATABASE [{0}] TO VIRTUAL_DEVICE='{1}' WITH SNAPSHOT",
                              EscapeIdentifier(vdiParms.Database), EscapeLiteral(DeviceName));

            if (vdiParms.bCopyOnlyBackup)
            {
                sqlCommand += ", COPY_ONLY";
            }

            return sqlCommand +
                   ", DESCRIPTION='GaldaLor SnapManager Snapshot based backup, restore it using SnapManager.'";
        }

        private string PrepareRestoreCommand()
        {
            string sqlCommand;

            // If StandbyFile is specified then this is standby restore and Recovery/NoRecovery options are ignored.
            sqlCommand =
                String.Format(new CultureInfo("en-US"),
                              "RESTORE DATABASE [{0}] FROM VIRTUAL_DEVICE='{1}' WITH SNAPSHOT, REPLACE",
                              EscapeIdentifier(vdiParms.TargetDb), EscapeLiteral(DeviceName));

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

                // KEEP_REPLICATION is added only together with RECOVERY.
                if (vdiParms.bRecovery && vdiParms.bKeepReplication)
                {
                    sqlCommand += ", KEEP_REPLICATION";
                }
            }
            else
            {
                sqlCommand += ", STANDBY='" + EscapeLiteral(vdiParms.StandbyFile) + "'";
            }

            // One MOVE clause is added per entry, in list order; for example LogicalName Sales_log
            // and FilePath D:\l.ldf give , MOVE 'Sales_log' TO 'D:\l.ldf'.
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
