/*
 * Writes plugin log messages through LoggingExtensions to a root log and, when the current logical
 * call context carries a job id, also to a per-job log file, then trims old job logs by total
 * size. Initialize stores the file, plugin and directory names and loads the JSON log settings,
 * and ReloadLogSettings swaps the settings and recreates the root logger. A write made before
 * Initialize first sets all of this up from the executing assembly's name. One static ApplogLevel
 * filters every message, and SetJobContext must run on the calling flow before writes for them to
 * reach a job log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using GaldaLor.SnapManager.Log;
using SMCoreContracts.Logs;

namespace SnapMgrContracts
{
    public static class LogUtility
    {
        #region private members

        /// <summary>
        /// Key under which SetJobContext stores the job id in the logical call context; GetJobId
        /// reads the same key.
        /// </summary>
        private const string JobContextKey = "JOBID";

        /// <summary>
        /// The job id of a call that runs for no job, as GetJobId gives when none is set.
        /// </summary>
        public const int NONE = -1;

        #endregion

        #region properties

        public static string PluginName { get; private set; }

        public static string LogFilename { get; private set; }

        /// <summary>
        /// Settable directly, but LoggingExtensions only picks up a new value when the settings are
        /// reloaded.
        /// </summary>
        public static string LogDirectory { get; set; }

        public static string LogSettingsDirectory { get; private set; }

        /// <summary>
        /// Messages whose level number is above this value are dropped, and Off silences
        /// everything.
        /// </summary>
        public static TraceLevel ApplogLevel { get; set; }

        /// <summary>
        /// Replaced on every reload; CleanupJobLogs reads JobLogsMaxFileSize from it.
        /// </summary>
        public static LogSettings Settings { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Defaults used until Initialize runs; the first write without a root logger calls
        /// LogInitialize, which replaces them.
        /// </summary>
        static LogUtility()
        {
            PluginName = "DefaultPluginName";
            LogFilename = "SnapCenter.log";
            LogDirectory = AppDomain.CurrentDomain.BaseDirectory;
            LogSettingsDirectory = AppDomain.CurrentDomain.BaseDirectory;
            ApplogLevel = TraceLevel.Verbose;
        }

        #endregion

        #region Log Settings

        /// <summary>
        /// Order matters: the names are stored first because GetLogSettingsFilename and the logger
        /// creation in ReloadLogSettings read them. Settings loaded here are not saved back to the
        /// file.
        /// </summary>
        public static void Initialize(string logFilename, 
            string pluginName, 
            string logSettingsDirectory,
            string logDirectory)
        {
            LogFilename = logFilename;
            LogDirectory = logDirectory;
            LogSettingsDirectory = logSettingsDirectory;
            PluginName = pluginName;
            LoggingExtensions.RootLogger = PluginName;
            string logSettingsFilename = GetLogSettingsFilename();
            LoadLogSettings(logSettingsFilename);
        }

        /// <summary>
        /// Builds the path from the current LogSettingsDirectory and PluginName, e.g. plugin "Foo"
        /// gives "&lt;dir&gt;\Foo_LogSettings.json".
        /// </summary>
        public static string GetLogSettingsFilename()
        {
            string settingsFilename = string.Format("{0}_LogSettings.json", PluginName);

            settingsFilename = Path.Combine(LogSettingsDirectory, settingsFilename);

            return settingsFilename;
        }

        /// <summary>
        /// If loading throws, the freshly constructed LogSettings is kept, so setup continues with
        /// default settings.
        /// </summary>
        private static void LoadLogSettings(string logSettingsFile)
        {
            LogSettings settings = new LogSettings();
            try
            {
                settings = LogSettings.Load(logSettingsFile);
            }
            catch(Exception ex)
            {
                var msg = string.Format("Error loading log settings from [{0}]: {1}", logSettingsFile, ex);

            }
            
            ReloadLogSettings(settings, false);
        }

        /// <summary>
        /// The public reload also writes the given settings to the settings file so they persist.
        /// </summary>
        public static void ReloadLogSettings(LogSettings settings)
        {
            ReloadLogSettings(settings, true);
        }

        /// <summary>
        /// Hands the directory and settings to LoggingExtensions, saving them to the file first
        /// when asked, then closes and recreates the root logger so the new settings apply. A
        /// failed save is logged and does not stop the reload.
        /// </summary>
        private static void ReloadLogSettings(LogSettings settings, bool shouldSave)
        {
            Settings = settings;

            LoggingExtensions.LogDirectory = LogDirectory;

            if (shouldSave)
            {
                string logSettingsFile = GetLogSettingsFilename();

                try
                {
                    settings.Save(logSettingsFile);
                }
                catch(Exception ex)
                {
                    // If no root logger exists yet, this write first runs LogInitialize, which
                    // re-enters this method without saving.
                    WriteLog(eLogLevel.Error, "Error saving log settings to [{0}]: {1}", logSettingsFile, ex);
                }
            }

            LoggingExtensions.Settings = Settings;

            // The previous logger is closed before a new one is created under the same plugin
            // name.
            if(_rootLogger != null)
            {
                LoggingExtensions.CloseLogger(_rootLogger);
                _rootLogger = null;
            }

            // just re-initialize ... the setting will take affect the next time we write to the log
            _rootLogger = LoggingExtensions.Log(PluginName, LogFilename);
        }

        #endregion

        #region Log Methods

        // the root logger for this plugin
        private static ILogger _rootLogger;

        /// <summary>
        /// Fallback setup from the executing assembly's simple name: a full name "Foo, Version=..."
        /// gives log "Foo.log" and plugin "Foo", with settings in the base directory and logs in
        /// its "log" subfolder.
        /// </summary>
        private static void LogInitialize()
        {
            var filename = Assembly.GetExecutingAssembly().FullName.Split(',')[0];
            var logSettingsDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var logDirectory = Path.Combine(logSettingsDirectory, "log");
            LogUtility.Initialize(filename + ".log", filename, logSettingsDirectory, logDirectory);
        }

        /// <summary>
        /// Stored in the logical call context, so the id flows to code run later on the same
        /// logical call path, and every WriteLog there also goes to that job's log.
        /// </summary>
        public static void SetJobContext(long jobId)
        {
            CallContext.LogicalSetData(JobContextKey, jobId);
        }

        /// <summary>
        /// Returns -1, the value of NONE, when no id was set; the stored value must be a long for
        /// the cast to succeed, which SetJobContext ensures.
        /// </summary>
        private static long GetJobId()
        {
            var jobId = CallContext.LogicalGetData(JobContextKey) != null
                ? ((long)CallContext.LogicalGetData(JobContextKey))
                : -1;

            return jobId;
        }

        /// <summary>
        /// Shortcut that logs at Verbose, which maps to the logger's Debug method.
        /// </summary>
        public static void WriteLog(string message)
        {
            WriteLog(eLogLevel.Verbose, message);
        }

        /// <summary>
        /// Writes the formatted message to the root logger and, for a job id other than -1 or 0,
        /// also to the job's logger, e.g. job 42 under plugin "Foo" uses logger "Foo_42" and file
        /// "Foo_42.log".
        /// </summary>
        public static void WriteLog(eLogLevel level, string message, params object[] args)
        {
            if (_rootLogger == null)
            {
                LogInitialize();
            }
            
            Log(_rootLogger, level, message, args);

            var jobId = GetJobId();

            // A job id of 0 is treated like no job, the same as -1.
            if (jobId != -1 && jobId != 0)
            {
                var filename = GetJobLogFilename(jobId);

                var loggerName = GetJobLoggerName(jobId);

                var jobLog = LoggingExtensions.Log(loggerName, filename);

                Log(jobLog, level, message, args);
            }
        }

        /// <summary>
        /// Same flow as the formatted overload, but calls the loggers' single-argument methods with
        /// no format arguments.
        /// </summary>
        public static void WriteLog(eLogLevel level, string message)
        {
            if (_rootLogger == null)
            {
                LogInitialize();
            }

            Log(_rootLogger, level, message);

            var jobId = GetJobId();

            if (jobId != -1 && jobId != 0)
            {
                var filename = GetJobLogFilename(jobId);

                var loggerName = GetJobLoggerName(jobId);

                var jobLog = LoggingExtensions.Log(loggerName, filename);

                Log(jobLog, level, message);
            }
        }

        /// <summary>
        /// Filters, then dispatches: with ApplogLevel Off nothing is written; otherwise a level
        /// passes only when its numeric value is at most ApplogLevel's (TraceLevel runs from Error
        /// 1 to Verbose 4), so the outcome depends on eLogLevel's numbers. Verbose maps to Debug,
        /// and any level not listed is dropped.
        /// </summary>
        private static void Log(ILogger logger, eLogLevel level, string format, params object[] args)
        {
            if(ApplogLevel == TraceLevel.Off)
            {
                return;
            }

            if ((int)level > (int)ApplogLevel)
            {
                return;
            }

            switch (level)
            {
                case eLogLevel.Error:
                    logger.Error(format, args);
                    break;

                case eLogLevel.Info:
                    logger.Info(format, args);
                    break;

                case eLogLevel.Verbose:
                    logger.Debug(format, args);
                    break;

                case eLogLevel.Warning:
                    logger.Warn(format, args);
                    break;

                default:
                    return;

            }
        }

        

        /// <summary>
        /// Logger name is Plugin_jobId, which matches the job file name without its .log extension.
        /// </summary>
        private static string GetJobLoggerName(long jobId)
        {
            return string.Format("{0}_{1}", PluginName, jobId);
        }

        /// <summary>
        /// Returns only the file name, with no directory.
        /// </summary>
        public static string GetJobLogFilename(long jobId)
        {
            return string.Format("{0}_{1}.log", PluginName, jobId);
        }

        /// <summary>
        /// Mirror of the formatted Log overload for unformatted messages, with the same filter and
        /// level mapping.
        /// </summary>
        private static void Log(ILogger logger, eLogLevel level, string message)
        {
            if (ApplogLevel == TraceLevel.Off)
            {
                return;
            }

            if ((int)level > (int)ApplogLevel)
            {
                return;
            }

            switch(level)
            {
                case eLogLevel.Error:
                    logger.Error(message);
                    break;

                case eLogLevel.Info:
                    logger.Info(message);
                    break;

                case eLogLevel.Verbose:
                    logger.Debug(message);
                    break;

                case eLogLevel.Warning:
                    logger.Warn(message);
                    break;

                default:
                    return;

            }
        }

        #endregion

        #region Job Logs

        /// <summary>
        /// Closes the job's logger by name, then trims job logs across the whole log directory.
        /// </summary>
        public static void CloseJobFile(long jobId)
        {
            var loggerName = GetJobLoggerName(jobId);

            LoggingExtensions.CloseLog(loggerName);

            CleanupJobLogs();
        }

        /// <summary>
        /// Keeps the newest job logs up to the size limit: matching files are ordered newest first
        /// and their sizes summed, the file that makes the total reach JobLogsMaxFileSize is kept,
        /// and every older one is deleted. E.g. with a limit of 100 and newest-first sizes 40, 40,
        /// 30, 20, the total reaches 110 at the third file, so only the 20-byte file is removed. If
        /// the limit is never reached, nothing is deleted.
        /// </summary>
        public static void CleanupJobLogs()
        {
            var dir = new DirectoryInfo(LogDirectory);

            if (!dir.Exists)
            {
                return;
            }

            // The pattern matches any .log name in the log directory that contains an underscore,
            // not only names built by GetJobLogFilename.
            var files = dir.GetFiles("*_*.log")
                .OrderByDescending(f => f.CreationTime)
                .ToArray()
                ;

            long total = 0;

            int startIndex = -1;

            // calculate total size ascending, so the older logs are purged
            // since we ordered descending by CreationTime
            for(int x = 0; x < files.Length; x++)
            {
                total += files[x].Length;

                if(total >= Settings.JobLogsMaxFileSize)
                {
                    startIndex = x+1;
                    break;
                }
            }

            // if startIndex < length, then we found the file where we exceed the max
            if (startIndex > 0 && startIndex < files.Length)
            {
                var filesToDelete = files.Skip(startIndex).Take(files.Length - startIndex);

                foreach(var file in filesToDelete)
                {
                    if (File.Exists(file.FullName))
                    {
                        try
                        {
                            File.Delete(file.FullName);
                        }
                        catch(Exception ex)
                        {
                            // ignore errors ... may be file locked
                        }
                    }
                }
            }

        }

        #endregion
    }
}
