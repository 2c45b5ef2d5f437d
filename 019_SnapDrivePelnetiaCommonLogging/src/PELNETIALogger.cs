/*
 * Sends every log call to one process-wide logger and, when the calling thread carries a job ID,
 * also to a per-job logger. It also packs log files into in-memory zip streams, rewrites the
 * rolling-file listener settings in the executable's configuration, and prunes the job log
 * directory. The process logger is resolved once, during type initialisation, from a Unity
 * container, with an Enterprise Library logger as the fallback. The first message logged on a job
 * thread starts a 30-minute cleanup timer. The cleanup deletes the oldest job logs once their
 * total size passes a byte limit, but only when no job logger is still attached to the file.
 * Nearly every public method swallows its own exceptions, so logging never throws back into the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;

using Microsoft.Practices.EnterpriseLibrary.Common;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

using Unity;
using Microsoft.Practices.Unity.Configuration;

using SMCoreContracts;
using SMCoreContracts.Logs;
namespace SnapDrive.Pelnetia.Common.Logging
{
    /// <summary>
    /// All state is static and shared by every thread: one process logger, one byte limit, one
    /// cached timeout and one cleanup timer. Only the job logger is chosen per call, from the
    /// calling thread's job ID.
    /// </summary>
    public static class PelnetiaLogger
    {
        /// <summary>
        /// Name of the configuration section that GetLogger reads the container setup from. If the
        /// section is missing, the cast there yields null, the Configure call fails, and the
        /// fallback logger is used.
        /// </summary>
        private const string UnitySectionName = "unity";

        /// <summary>
        /// Subdirectory of the application directory that holds per-job log files. The zip methods
        /// read it and the cleanup prunes it.
        /// </summary>
        internal const string LOG_DIR = "job_logs";
        /// <summary>
        /// AppSettings key read by ShouldJobLog on every job-thread log call. Only the value
        /// "false" turns job logging off.
        /// </summary>
        private static readonly string JOB_LOGGING;
        /// <summary>
        /// Default job-log size limit, in bytes, since DeleteJobLogFiles compares it with
        /// FileInfo.Length sums.
        /// </summary>
        private static readonly long MIN_JOB_LOGS_FILE_SIZE;
        /// <summary>
        /// AppSettings key holding the idle time, in minutes, after which the cleanup may end a
        /// job's logger.
        /// </summary>
        private static readonly string CONFIG_SETTING_KEY_JOBLOGGERTIMEOUTMINUTE;
        /// <summary>
        /// Enterprise Library writer taken from the current container. It stays null if resolution
        /// fails during type initialisation.
        /// </summary>
        internal static LogWriter MainLogWriter;
        /// <summary>
        /// Cached idle timeout. It stays null until a configured value has been read, so a missing
        /// setting is looked up again on every call.
        /// </summary>
        private static int? jobLoggerTimeOut;
        /// <summary>
        /// Runs once, before the first use of any member. Static field initialisers such as
        /// loggersLock have already run by then, and every failure in here is contained, so type
        /// initialisation cannot fail because of logger setup.
        /// </summary>
        static PelnetiaLogger()
        {
            JOB_LOGGING = "JOB_LOGGING";
            MIN_JOB_LOGS_FILE_SIZE = 200000L;
            CONFIG_SETTING_KEY_JOBLOGGERTIMEOUTMINUTE =  "JobLoggerTimeOutMinute";
            // GetLogger can return null if both the Unity resolution and the fallback fail. After
            // that, every Log method throws on its first line and swallows the error, so nothing
            // is logged anywhere.
            _logger = GetLogger();
            _MaxSizeJobLogFiles = MIN_JOB_LOGS_FILE_SIZE;

            try
            {
                // A failure is swallowed here, which leaves MainLogWriter null rather than failing
                // type initialisation.
                MainLogWriter = EnterpriseLibraryContainer.Current.GetInstance<LogWriter>();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fetches the writer from the container again, for instance after the container has been
        /// rebuilt. If resolution throws, the previous writer is kept.
        /// </summary>
        public static void resetMainLogWriter()
        {
            try
            {
                MainLogWriter = EnterpriseLibraryContainer.Current.GetInstance<LogWriter>();
            }
            catch
            {
            }
        }

        #region ------------------- INfsLogger Methods ----------------------

        /// <summary>
        /// Every Log method below follows the same pattern: write to the process logger first, then
        /// to the job logger if there is one, inside one catch-all. If the first write throws, the
        /// job logger is skipped for that call.
        /// </summary>
        public static void LogBeginFunction()
        {
            try
            {
                _logger.LogBeginFunction();

                // GetJobLogger is evaluated on every call, so the target follows the thread's
                // current job ID. The first call on a job thread may also start the cleanup timer.
                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogBeginFunction();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same fan-out as LogBeginFunction. Callers in this class pair the two calls around a body
        /// so that both logs show matching entry and exit lines.
        /// </summary>
        public static void LogEndFunction()
        {
            try
            {
                _logger.LogEndFunction();

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogEndFunction();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This overload and the optional-argument overload below both accept a string followed by
        /// null. A call with a bare null second argument is therefore ambiguous, which is why this
        /// class casts such nulls to Exception.
        /// </summary>
        public static void LogCriticalError(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogCriticalError(formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogCriticalError(formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Optional arguments let a message-only call bind here, with both the exception and the
        /// properties forwarded as null.
        /// </summary>
        public static void LogCriticalError(string formattedMessage, Exception exception = null,
                                            Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogCriticalError(formattedMessage, exception, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogCriticalError(formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The same provider, format and argument array are handed to both loggers, so any
        /// formatting happens inside each logger.
        /// </summary>
        public static void LogCriticalError(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                _logger.LogCriticalError(provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogCriticalError(provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Exception-only variant. The message text is whatever each logger derives from the
        /// exception.
        /// </summary>
        public static void LogCriticalError(Exception exception)
        {
            try
            {
                _logger.LogCriticalError(exception);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogCriticalError(exception);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The event ID and category are passed through unchanged to both loggers. This class does
        /// not interpret them.
        /// </summary>
        public static void LogCriticalError(int eventId, string eventCategory, string formattedMessage,
                                            Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogCriticalError(eventId, eventCategory, formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogCriticalError(eventId, eventCategory, formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogCriticalError(int eventId, string eventCategory, string formattedMessage,
                                            Exception exception = null,
                                            Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogCriticalError(eventId, eventCategory, formattedMessage, exception,
                                         extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogCriticalError(eventId, eventCategory, formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogCriticalError(int eventId, string eventCategory, IFormatProvider provider, string format,
                                            params object[] args)
        {
            try
            {
                _logger.LogCriticalError(eventId, eventCategory, provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogCriticalError(eventId, eventCategory, provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This class's own failure paths, in the zip, settings and cleanup methods, report through
        /// LogError. A failure on a job thread is therefore also written to that job's log.
        /// </summary>
        public static void LogError(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogError(formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogError(formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Binds calls that pass only a message, or a message and an exception. The cleanup code
        /// uses this form with an explicit (Exception) null cast.
        /// </summary>
        public static void LogError(string formattedMessage, Exception exception = null,
                                    Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogError(formattedMessage, exception, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogError(formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogError(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                _logger.LogError(provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogError(provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Exception-only error entry, used by GetJobLoggerTimeOut when reading configuration
        /// fails.
        /// </summary>
        public static void LogError(Exception exception)
        {
            try
            {
                _logger.LogError(exception);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogError(exception);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogError(int eventId, string eventCategory, string formattedMessage,
                                    Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogError(eventId, eventCategory, formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogError(eventId, eventCategory, formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogError(int eventId, string eventCategory, string formattedMessage, Exception exception = null,
                                    Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogError(eventId, eventCategory, formattedMessage, exception, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogError(eventId, eventCategory, formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogError(int eventId, string eventCategory, IFormatProvider provider, string format,
                                    params object[] args)
        {
            try
            {
                _logger.LogError(eventId, eventCategory, provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogError(eventId, eventCategory, provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Warning-level fan-out, with the same ordering and swallowing as the other levels.
        /// </summary>
        public static void LogWarning(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogWarning(formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogWarning(formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogWarning(string formattedMessage, Exception exception = null,
                                      Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogWarning(formattedMessage, exception, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogWarning(formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogWarning(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                _logger.LogWarning(provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogWarning(provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogWarning(Exception exception)
        {
            try
            {
                _logger.LogWarning(exception);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogWarning(exception);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogWarning(int eventId, string eventCategory, string formattedMessage,
                                      Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogWarning(eventId, eventCategory, formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogWarning(eventId, eventCategory, formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogWarning(int eventId, string eventCategory, string formattedMessage,
                                      Exception exception = null,
                                      Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogWarning(eventId, eventCategory, formattedMessage, exception,
                                   extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogWarning(eventId, eventCategory, formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogWarning(int eventId, string eventCategory, IFormatProvider provider, string format,
                                      params object[] args)
        {
            try
            {
                _logger.LogWarning(eventId, eventCategory, provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogWarning(eventId, eventCategory, provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// DeleteJobLogFiles reports each deleted file through the message-plus-exception overload
        /// of LogInfo.
        /// </summary>
        public static void LogInfo(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogInfo(formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogInfo(formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogInfo(string formattedMessage, Exception exception = null,
                                   Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogInfo(formattedMessage, exception, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogInfo(formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogInfo(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                _logger.LogInfo(provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogInfo(provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogInfo(Exception exception)
        {
            try
            {
                _logger.LogInfo(exception);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogInfo(exception);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogInfo(int eventId, string eventCategory, string formattedMessage,
                                   Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogInfo(eventId, eventCategory, formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogInfo(eventId, eventCategory, formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogInfo(int eventId, string eventCategory, string formattedMessage,
                                   Exception exception = null,
                                   Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogInfo(eventId, eventCategory, formattedMessage, exception, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogInfo(eventId, eventCategory, formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogInfo(int eventId, string eventCategory, IFormatProvider provider, string format,
                                   params object[] args)
        {
            try
            {
                _logger.LogInfo(eventId, eventCategory, provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogInfo(eventId, eventCategory, provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A call with a single string cannot bind here, because the dictionary has no default.
        /// Such calls resolve to the optional-argument overload below instead.
        /// </summary>
        public static void LogTrace(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogTrace(formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogTrace(formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// GetJobLoggerTimeOut traces through this overload with just a message string.
        /// </summary>
        public static void LogTrace(string formattedMessage, Exception exception = null,
                                    Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogTrace(formattedMessage, exception, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogTrace(formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogTrace(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                _logger.LogTrace(provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogTrace(provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogTrace(Exception exception)
        {
            try
            {
                _logger.LogTrace(exception);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogTrace(exception);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogTrace(int eventId, string eventCategory, string formattedMessage,
                                    Dictionary<string, object> extendedProperties)
        {
            try
            {
                _logger.LogTrace(eventId, eventCategory, formattedMessage, extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogTrace(eventId, eventCategory, formattedMessage, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogTrace(int eventId, string eventCategory, string formattedMessage,
                                    Exception exception = null,
                                    Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                _logger.LogTrace(eventId, eventCategory, formattedMessage, exception,
                                 extendedProperties);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogTrace(eventId, eventCategory, formattedMessage, exception, extendedProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LogTrace(int eventId, string eventCategory, IFormatProvider provider, string format,
                                    params object[] args)
        {
            try
            {
                _logger.LogTrace(eventId, eventCategory, provider, format, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogTrace(eventId, eventCategory, provider, format, args);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Forwards an event-log style entry, with an entry type, category and ID, plus string
        /// arguments, to both loggers unchanged.
        /// </summary>
        public static void LogEvent(EventLogEntryType eventType, long eventCategory, long eventId, params string[] args)
        {
            try
            {
                _logger.LogEvent(eventType, eventCategory, eventId, args);

                var jobLogger = GetJobLogger();
                if (jobLogger != null)
                {
                    jobLogger.LogEvent(eventType, eventCategory, eventId, args);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region ------------------- Methods ----------------------

        /// <summary>
        /// Builds a zip in memory holding every .log file in the application base directory and in
        /// its job_logs subdirectory. Each file is stored under its bare file name. A file that
        /// cannot be read is logged and skipped, and the rest are still collected.
        /// </summary>
        public static Stream GetAllLogsZip()
        {
            MemoryStream memStream = null;

            try
            {
                // The Begin and End calls bracket the whole collection. LogEndFunction sits after
                // the catch, so it runs on both the success and the failure path.
                LogBeginFunction();

                memStream = new MemoryStream();

                // The base directory of the current AppDomain is used as the location of the main
                // debug logs.
                string exeDir =
                    AppDomain.CurrentDomain.BaseDirectory;

                string jobLogDir = Path.Combine(exeDir, LOG_DIR);

                // leaveOpen is true, so disposing the archive writes the zip's central directory
                // but leaves memStream usable for the caller.
                using (ZipArchive archive = new ZipArchive(memStream, ZipArchiveMode.Create, true))
                {
                    foreach (string logfile in System.IO.Directory.GetFiles(exeDir, "*.log"))
                    {
                        try
                        {
                            // The share flags allow other writers and deleters to keep the file
                            // open. A log still being written by a listener can therefore be
                            // copied instead of failing with a sharing violation.
                            using (var file = new FileStream(logfile, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete))
                            {
                                // Only the file name is used as the entry name, so the entry sits
                                // at the root of the zip with no directory path.
                                var zipEntry = archive.CreateEntry(Path.GetFileName(logfile), CompressionLevel.Optimal);
                                using (var zipStream = zipEntry.Open())
                                {
                                    file.CopyTo(zipStream);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The inner catch keeps one unreadable file from stopping the loop.
                            PelnetiaLogger.LogError("Failed to collect debug log: ", ex);
                        }
                    }

                    // The job directory is optional. If it is absent, the zip holds only the
                    // top-level logs.
                    if (System.IO.Directory.Exists(jobLogDir))
                    {
                        foreach (string logfile in System.IO.Directory.GetFiles(jobLogDir, "*.log"))
                        {
                            try
                            {
                                using (var file = new FileStream(logfile, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete))
                                {
                                    var zipEntry = archive.CreateEntry(Path.GetFileName(logfile), CompressionLevel.Optimal);
                                    using (var zipStream = zipEntry.Open())
                                    {
                                        file.CopyTo(zipStream);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                PelnetiaLogger.LogError("Failed to collect job log: ", ex);
                            }
                        }
                    }
                }

                // The archive has already been disposed at the end of the using block, so the zip
                // bytes are complete. Rewinding lets the caller read the stream from the start.
                memStream.Flush();
                memStream.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception ex)
            {
                // If the outer block fails, the stream is returned in whatever state it reached,
                // possibly positioned at its end.
                PelnetiaLogger.LogError("Failed while collect all (debug + job) logs: ",  ex);
            }

            LogEndFunction();
            return memStream;


        }

        /// <summary>
        /// Zips the single log of one job into an in-memory stream. If that job's file is absent,
        /// the stream holds an archive with no entries.
        /// </summary>
        public static Stream GetJobLogZip(long jobID)
        {
            MemoryStream memStream = null;

            try
            {
                LogBeginFunction();

                memStream = new MemoryStream();

                string exeDir = AppDomain.CurrentDomain.BaseDirectory;

                string jobLogDir = Path.Combine(exeDir, LOG_DIR);
                // The file name is built from the job ID. For example, job 42 gives SCW_42.log
                // inside job_logs.
                string logfile = string.Format("SCW_{0}.log", jobID.ToString());
                string jobfilePath = Path.Combine(jobLogDir, logfile);

                using (ZipArchive archive = new ZipArchive(memStream, ZipArchiveMode.Create, true))
                {
                    if (File.Exists(jobfilePath))
                    {
                        // FileShare.ReadWrite allows the file to be copied while its job logger
                        // still holds it open for writing.
                        using (var file = new FileStream(jobfilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            var zipEntry = archive.CreateEntry(Path.GetFileName(jobfilePath), CompressionLevel.Optimal);
                            using (var zipStream = zipEntry.Open())
                            {
                                file.CopyTo(zipStream);
                            }
                        }
                    }
                }
                // The rewind happens after the archive is disposed, so the caller reads a finished
                // zip from position 0.
                memStream.Flush();
                memStream.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to collect job log: ", ex);
            }

            LogEndFunction();
            return memStream;            
        }

        /// <summary>
        /// Applies whichever fields of settings are non-null. The job-log byte limit is changed
        /// only in memory. Size, backup count and level are written into the executable's
        /// loggingConfiguration section. A null settings object, or a missing section or listener,
        /// fails with NullReferenceException and produces a failure result.
        /// </summary>
        public static SMResult SetLogSettings(LogSettings settings)
        {
            SMResult result = null;
            try
            {
                // The new limit takes effect on the next cleanup pass, which compares the summed
                // file sizes against it.
                if(settings.JobLogsMaxFileSize != null)
                {
                    _MaxSizeJobLogFiles = settings.JobLogsMaxFileSize.Value;
                }

                // The configuration file is opened and saved only when at least one
                // listener-related field is present.
                if (settings.MaxFileSize != null ||
                    settings.MaxSizeRollBackups != null ||
                    settings.LogLevel != null)
                {
                    ConfigurationFileMap configurationFileMap = new ConfigurationFileMap();
                    configurationFileMap.MachineConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                    // Opens the running executable's own configuration file with
                    // ConfigurationUserLevel.None.
                    System.Configuration.Configuration configuration = ConfigurationManager.OpenExeConfiguration((System.Configuration.ConfigurationUserLevel.None));
                    LoggingSettings section = configuration.GetSection("loggingConfiguration") as LoggingSettings;
                    // The listener is looked up by its configured name. If no listener has that
                    // name, the cast gives null and the first field access throws into the outer
                    // catch.
                    RollingFlatFileTraceListenerData listener = section.TraceListeners.Get("Rolling Flat File Trace Listener") as RollingFlatFileTraceListenerData;

                    if (settings.MaxFileSize != null)
                    {
                        try
                        {
                            // The size is divided by 1000 to get the listener's RollSizeKB. For
                            // example, 5000000 becomes 5000. Convert.ToInt32 throws
                            // OverflowException when the quotient is outside the Int32 range.
                            listener.RollSizeKB = Convert.ToInt32(settings.MaxFileSize.Value / 1000);
                        }
                        catch(OverflowException ex)
                        {                            
                            PelnetiaLogger.LogError(ex);
                            result = new SMResult(ex);
                        }
                    }
                    if (settings.MaxSizeRollBackups != null)
                    {
                        // The value is copied as-is into the listener's archived-file count.
                        listener.MaxArchivedFiles = settings.MaxSizeRollBackups.Value;
                    }
                    if (settings.LogLevel != null)
                    {
                        // Each level sets the listener's SourceLevels filter and the job-log
                        // filter to the same value. For example, Debug maps to Verbose and Fatal
                        // maps to Critical.
                        switch ((LogLevel)settings.LogLevel)
                        {
                            case LogLevel.All:
                                listener.Filter = SourceLevels.All;
                                JobLogFactory.ChangeJobLogFilter(SourceLevels.All);
                                break;
                            case LogLevel.Debug:
                                listener.Filter = SourceLevels.Verbose;
                                JobLogFactory.ChangeJobLogFilter(SourceLevels.Verbose);
                                break;
                            case LogLevel.Error:
                                listener.Filter = SourceLevels.Error;
                                JobLogFactory.ChangeJobLogFilter(SourceLevels.Error);
                                break;
                            case LogLevel.Fatal:
                                listener.Filter = SourceLevels.Critical;
                                JobLogFactory.ChangeJobLogFilter(SourceLevels.Critical);
                                break;
                            case LogLevel.Info:
                                listener.Filter = SourceLevels.Information;
                                JobLogFactory.ChangeJobLogFilter(SourceLevels.Information);
                                break;
                            case LogLevel.Off:
                                listener.Filter = SourceLevels.Off;
                                JobLogFactory.ChangeJobLogFilter(SourceLevels.Off);
                                break;
                            case LogLevel.Warn:
                                listener.Filter = SourceLevels.Warning;
                                JobLogFactory.ChangeJobLogFilter(SourceLevels.Warning);
                                break;
                            // A value matching no case leaves both filters as they were, but any
                            // size or backup change is still saved.
                            default:
                                break;
                        }
                    }
                    // Persists every change made to the listener data back to the configuration
                    // file.
                    configuration.Save();
                }
                result = new SMResult();
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Error while updating logging settings", (Exception) null);
                result = new SMResult(ex);
            }
            return result;
        }
        
        /// <summary>
        /// Removes the job's logger from JobLogFactory. Failures are swallowed, so calling this for
        /// an unknown job has no visible effect.
        /// </summary>
        public static void EndJobLogging(long jobID)
        {
            try
            {
                JobLogFactory.RemoveLogger(jobID);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Ends logging for the job bound to the calling thread, if there is one.
        /// </summary>
        public static void EndJobLogging()
        {
            try
            {
                // The value -1 means the thread carries no job, and in that case nothing is
                // removed.
                long jobID = ThreadLocalStorage.JobId;
                if (jobID != -1)
                {
                    EndJobLogging(jobID);
                }
            }
            catch
            {
            }
            
        }
        #endregion ----------------------------------

        #region --------------- Private Methods --------------------


        /// <summary>
        /// Process-wide logger set once by the static constructor and read by every Log method
        /// without a null check.
        /// </summary>
        private static IPelnetiaLogger _logger;
        /// <summary>
        /// Resolves the logger from a Unity container built from configuration. It falls back to
        /// the Enterprise Library logger, and returns null only if that fallback also fails.
        /// </summary>
        private static IPelnetiaLogger GetLogger()
        {
            try
            {
                // The logger is resolved from the "unity" configuration section using the
                // "PelnetiaLogger" container name.
                var container = new UnityContainer();
                // If the section is absent, this cast yields null and the next line throws into
                // the fallback catch.
                var section = (UnityConfigurationSection) ConfigurationManager.GetSection(UnitySectionName);
                // Applies only the container named "PelnetiaLogger" from that section.
                section.Configure(container, "PelnetiaLogger");

                // Resolve throws if no IPelnetiaLogger mapping exists, which also lands in the
                // fallback.
                var logger = container.Resolve<IPelnetiaLogger>();
                return logger;
            }
            catch
            {
                // in case of any exception we will fall back on enterprise library based logger
                try
                {
                    // Fallback logger used whenever the Unity path throws for any reason.
                    return new PelnetiaEntLibLogger();
                }
                catch
                {
                    // Null here disables all logging, because each Log method then throws on its
                    // first call and swallows the exception.
                    return null;
                }
                
            }
        }

        /// <summary>
        /// Byte limit for the total size of the job log files. It starts at MIN_JOB_LOGS_FILE_SIZE
        /// and SetLogSettings can change it.
        /// </summary>
        private static long _MaxSizeJobLogFiles;
        /// <summary>
        /// Returns the job logger for the calling thread's job. It returns null when there is no
        /// job, when job logging is switched off, or when anything fails. As a side effect it
        /// starts the periodic cleanup the first time it is needed.
        /// </summary>
        private static IPelnetiaLogger GetJobLogger()
        {
            try
            {
                // The job ID comes from thread-local storage, so each thread logs to the job it is
                // currently bound to.
                long jobID = ThreadLocalStorage.JobId;
                if (jobID != -1)
                {
                    // The setting is read on every call, so a change to JOB_LOGGING takes effect
                    // as soon as the configuration reports it.
                    if (ShouldJobLog())
                    {
                        // The check keeps the timer from being started again on every log call.
                        // Without it, each job message would try to register a new cleanup timer.
                        if (!TimerHelper.TimerSet(TimerHelperTypes.JobLogging))
                        {
                            // The cleanup is scheduled with a 30-minute TimeSpan and calls the
                            // wrapper that swallows all exceptions.
                            TimerHelper.Start(TimerHelperTypes.JobLogging, DeleteJobLogFilesTimerCallback, new TimeSpan(0, 30, 0));
                        }                        
                        // The factory returns the existing logger for this job or creates one.
                        // Later, DeleteJobLogFiles checks that logger's LastLogTime before it ends
                        // it.
                        return JobLogFactory.GetOrCreateLogger(jobID);
                    }
                }
            }
            catch (Exception)
            {
                
            }            
            // Reached when there is no job, when job logging is off, or after a swallowed failure.
            // The callers then skip the job log.
            return null;
        }

        /// <summary>
        /// Job logging is on unless the JOB_LOGGING setting equals "false", ignoring case. A
        /// missing, empty or unreadable setting keeps it on.
        /// </summary>
        private static bool ShouldJobLog()
        {
            bool shouldJobLog_default = true;
            
            try
            {                
                // A missing key gives null, which is handled the same way as an empty value.
                string shouldJobLog = ConfigurationManager.AppSettings.Get(JOB_LOGGING);

                if (string.IsNullOrEmpty(shouldJobLog))
                {
                    // flag is not added so default will be used
                    return shouldJobLog_default;
                }
                else
                {
                    // Only "false" in any casing, such as "False" or "FALSE", disables job
                    // logging. Values like "0" or "no" keep it enabled.
                    if (String.Equals(shouldJobLog, "false", StringComparison.OrdinalIgnoreCase))
                    {
                        // return false
                        return false;
                    }
                    else
                    {
                        // invalid settings so default will be used
                        return shouldJobLog_default;
                    }
                        
                } 

            }
            catch  
            {
                // in case of any exception default will be used
                return shouldJobLog_default;
            }           
        }

        /// <summary>
        /// Keeps the newest job logs within _MaxSizeJobLogFiles. It deletes an older file only when
        /// no logger is held for its job, and it ends idle loggers so their files can be removed on
        /// a later pass.
        /// </summary>
        private static void DeleteJobLogFiles()
        {
            try
            {
                LogBeginFunction();

                // The directory here comes from the executing assembly's location, and the job log
                // folder is resolved beneath it.
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string exeDir = System.IO.Path.GetDirectoryName(codeBase);
                string jobLogDir = System.IO.Path.Combine(exeDir, LOG_DIR);

                var job_logs_directory = new System.IO.DirectoryInfo(jobLogDir);
                if (!job_logs_directory.Exists)
                {
                    return;
                }

                // Only names containing an underscore are listed. They are sorted newest first by
                // creation time, so the files kept are always the most recent ones.
                var logFiles = job_logs_directory.GetFiles("*_*.log")
                                                 .OrderByDescending(f => f.CreationTime)
                                                 .ToArray();

                // Sizes are summed from the newest file down. For example, with a limit of 200000
                // and sizes 80000, 90000, 50000 and 40000, the running totals are 80000, 170000
                // and 220000, so indexFrom becomes 2 and the last two files become candidates.
                long totalSize = 0;
                int indexFrom = -1;
                for (int index = 0; index < logFiles.Length; index++)
                {
                    totalSize += logFiles[index].Length;
                    // The file whose size crosses the limit is itself included among the
                    // candidates for deletion.
                    if (totalSize >= _MaxSizeJobLogFiles)
                    {
                        indexFrom = index;
                        break;
                    }
                }
                
                // indexFrom stays -1 when the whole directory is under the limit, and nothing is
                // deleted. An index of 0 makes only the older files candidates, so the newest file
                // is kept even when it alone passes the limit.
                if (indexFrom >= 0 && indexFrom < logFiles.Length)
                {   
                    var filesToDelete = logFiles.Skip(Math.Max(indexFrom, 1));
                    foreach (var fileToDelete in filesToDelete)
                    {
                        // The file may have been removed since it was listed, so it is checked
                        // again before any work is done on it.
                        if (File.Exists(fileToDelete.FullName))
                        {
                            try
                            {
                                long jobID;
                                // The job ID is recovered from the file name after upper-casing
                                // it. For example, "scw_42.log" becomes "42". A name such as
                                // "ABC_1.log" does not parse, so that file is left in place.
                                if (long.TryParse(fileToDelete.Name.ToUpper().Replace("SCW_", "").Replace(".LOG", ""), out jobID))
                                {
                                    // A logger that is still registered means the job may still be
                                    // writing, so the file is not deleted in this pass.
                                    var jobLogger = JobLogFactory.GetLogger(jobID);
                                    if (jobLogger == null)
                                    {
                                        // The file is deleted only when no logger exists for its
                                        // job, so the deletion cannot race a logger that the
                                        // factory still holds.
                                        File.Delete(fileToDelete.FullName);
                                        LogInfo(string.Format("Deleted Job Log File: {0}", fileToDelete.Name), (Exception) null);
                                    }
                                    else
                                    {                                        
                                        // The idle check and the removal run under loggersLock,
                                        // which is taken here, so they happen as one step with
                                        // respect to other holders of the lock.
                                        lock (loggersLock)
                                        {
                                            // For example, with a 30-minute timeout, a logger last
                                            // used 45 minutes ago is ended. Its file then becomes
                                            // deletable on a later pass, once GetLogger returns
                                            // null for that job.
                                            if (System.DateTime.Now - jobLogger.LastLogTime >= new TimeSpan(0, GetJobLoggerTimeOut(), 0))
                                            {
                                                // This only removes the logger. The file stays until
                                                // a later pass finds no logger for the job.
                                                EndJobLogging(jobID);
                                            }                                             
                                        }                                        
                                    }
                                }
                            }
                            catch (System.IO.IOException ex)
                            {
                                // file in use (ActiveHandle) or locked for write
                                LogError(string.Format("Failed to delete Job Log File ({0}) because file handle is open. Exception: {1}", fileToDelete.Name, ex.Message), (Exception) null);
                            }
                            catch (System.Security.SecurityException ex)
                            {
                                // user doesn't have required permission
                                LogError(string.Format("Failed to delete Job Log File ({0}) because do not have required permission. Exception: {1}", fileToDelete.Name, ex.Message), (Exception) null);
                            }
                            catch (System.UnauthorizedAccessException ex)
                            {
                                // try to delete file is a directory
                                LogError(string.Format("Failed to delete Job Log File ({0}) because file is a directory. Exception: {1}", fileToDelete.Name, ex.Message), (Exception) null);
                            }
                        }
                    }                    
                }                
            }
            catch (Exception e)
            {
                // Failures outside the three per-file catches abort the remaining files, and only
                // the message is logged.
                LogError(string.Format("Failed: deleting job log files: {0}", e.Message), (Exception) null);
            }
            LogEndFunction();
        }

        /// <summary>
        /// Lock object for the idle-logger check in DeleteJobLogFiles. It is set by a static
        /// initialiser before the static constructor runs.
        /// </summary>
        private static object loggersLock = new object();

        /// <summary>
        /// Timer entry point. Any exception is swallowed so none escapes onto the timer's thread.
        /// </summary>
        private static void DeleteJobLogFilesTimerCallback(object state)
        {
            try
            {
                DeleteJobLogFiles();
            }
            catch
            {
            }            
        }
        
        /// <summary>
        /// Returns the job-logger idle timeout in minutes. The default is 30. The configured value
        /// is cached after the first read that finds it, and every call traces the value it
        /// returns.
        /// </summary>
        public static int GetJobLoggerTimeOut()
        {
            // The default is used when the setting is missing or reading it throws.
            int timeOut = 30; //default
            try
            {
                LogBeginFunction();

                // Once a value has been cached, configuration is no longer read.
                if (jobLoggerTimeOut == null)
                {
                    // read the data from the configuration file first time and store it
                    string timeOutStr = ConfigurationManager.AppSettings.Get(CONFIG_SETTING_KEY_JOBLOGGERTIMEOUTMINUTE);
                    // A missing setting is not cached, so later calls look it up again and trace
                    // its absence each time.
                    if (string.IsNullOrEmpty(timeOutStr))
                    {
                        // flag is not added so default will be used
                        LogTrace("INFO: JobLoggerTimeOutMinute flag not found.");
                    }
                    else
                    {
                        int.TryParse(timeOutStr, out timeOut);
                        jobLoggerTimeOut = timeOut;
                    }
                }
                else
                {
                    // The value is served from the cache set by an earlier successful read.
                    timeOut = (int)jobLoggerTimeOut;
                }
            }
            catch (ConfigurationErrorsException ce)
            {
                LogError(ce);
            }
            catch (Exception e)
            {
                LogError(e);
            }
            finally
            {
                // The finally block traces the value that is about to be returned, on every path,
                // including after an error.
                LogTrace(String.Format("Return JobLoggerTimeOutMinute as {0}", timeOut));
                LogEndFunction();
            }
            
            return timeOut;
        }

        #endregion ----------------------------
    }
}
