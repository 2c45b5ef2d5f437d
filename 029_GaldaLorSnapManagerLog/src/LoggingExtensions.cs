/*
 * Keeps a process-wide registry of loggers keyed by name, and gives each one its own size-rolling
 * UTF-8 file appender under LogDirectory. Log<T> and Log(name, fileName) create a logger on first
 * request and return the cached one after that. CloseLog and CloseLogger release its file and drop
 * it from the registry, so a later request builds a fresh appender. Settings and LogDirectory are
 * read only when an appender is created, so changes affect only loggers created afterwards.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using SMCoreContracts.Logs;

namespace GaldaLor.SnapManager.Log
{
    public static class LoggingExtensions
    {
        /// <summary>
        /// Serializes creation and closing, so the GetOrAdd factory, which has side effects, runs
        /// at most once per name.
        /// </summary>
        private static readonly object LockObject = new object();

        private static readonly ConcurrentDictionary<string, ILogger> Loggers = new ConcurrentDictionary<string, ILogger>();

        /// <summary>
        /// Filled by the first Log&lt;T&gt; call if empty, after which every Log&lt;T&gt; caller
        /// shares this one logger regardless of T.
        /// </summary>
        public static string RootLogger { get; set; }

        public static LogSettings Settings { get; set; }

        public static readonly string LogPattern = "%d{o} %-5level %logger PID=[%property{pid}] TID=[%thread] %message%newline";

        public static string LogDirectory { get; set; }

        static LoggingExtensions()
        {
           
            // Sets the pid property once for the process, so the %property{pid} part of LogPattern
            // resolves in every entry.
            GlobalContext.Properties["pid"] = Process.GetCurrentProcess().Id;
            LogDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Settings = new LogSettings();
        }

        public static ILogger Log<T>(this T obj)
        {
            if (string.IsNullOrEmpty(RootLogger))
                RootLogger = typeof(T).FullName;
            // The same string serves as logger name and file name, so a first caller of type
            // Foo.Bar writes to LogDirectory/Foo.Bar.
            return Log(RootLogger, RootLogger);
        }

        /// <summary>
        /// fileName is used only when the name is first created; a later call with the same name
        /// but another file gets the existing logger and its original file.
        /// </summary>
        public static ILogger Log(this string name, string fileName)
        {
            lock (LockObject)
            {
                ILogger logger = Loggers.GetOrAdd(name, s =>
                {
                    var result = new Log4netWrapper(LogManager.GetLogger(s));
                    RollingFileAppender appender = CreateFileAppender(name, fileName);
                    // Marks the repository as configured, so log4net writes output without any XML
                    // configuration having been loaded.
                    LogManager.GetRepository().Configured = true;
                    Logger hl = (Logger)result.Log.Logger;
                    // Turning additivity off keeps events from reaching ancestor or root
                    // appenders, so each logger writes only to its own file.
                    hl.Additivity = false;
                    hl.AddAppender(appender);
                    return result;
                });
                return logger;
            }
        }

        /// <summary>
        /// A null LogLevel, or a value with no case below, leaves the threshold at All.
        /// </summary>
        private static Level GetSettingsLevel(LogSettings settings)
        {
            Level level = Level.All;
            if (settings.LogLevel != null)
            {
                switch (settings.LogLevel.GetValueOrDefault())
                {
                    case LogLevel.All:
                        level = Level.All;
                        break;
                    case LogLevel.Debug:
                        level = Level.Debug;
                        break;
                    case LogLevel.Info:
                        level = Level.Info;
                        break;
                    case LogLevel.Warn:
                        level = Level.Warn;
                        break;
                    case LogLevel.Error:
                        level = Level.Error;
                        break;
                    case LogLevel.Fatal:
                        level = Level.Fatal;
                        break;
                    case LogLevel.Off:
                        level = Level.Off;
                        break;
                }
            }
            return level;

        }

        /// <summary>
        /// The empty-name check throws out of the GetOrAdd factory, so nothing is cached for that
        /// name.
        /// </summary>
        private static RollingFileAppender CreateFileAppender(string loggerName, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName", "File Name is null or empty ");
            }
            // Defaults are 10 backups and 1024*1024*10 = 10,485,760 bytes per file, and rolling
            // keeps the extension, so app.log rolls to app.1.log.
            var result = new RollingFileAppender
            {
                Name = loggerName,
                File = GetFileName(fileName),
                AppendToFile = true,
                MaxSizeRollBackups = Settings.MaxSizeRollBackups.HasValue ? Settings.MaxSizeRollBackups.GetValueOrDefault() : 10,
                MaxFileSize = Settings.MaxFileSize.HasValue ? Settings.MaxFileSize.GetValueOrDefault() : (long)1024 * 1024 * 10,
                StaticLogFileName = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                PreserveLogFileNameExtension = true,
                Threshold=GetSettingsLevel(Settings),
                Encoding = Encoding.UTF8
            };

            result.Layout = new PatternLayout(LogPattern);

            ((IOptionHandler)result.Layout).ActivateOptions();
            // Must come after the layout is assigned and activated, since this call opens the file
            // and applies the settings.
            result.ActivateOptions();

            return result;
        }

        private static string GetFileName(string fileName)
        {
            // If fileName is an absolute path, Path.Combine returns it unchanged and LogDirectory
            // is ignored.
            return Path.Combine(LogDirectory, fileName);
        }

        public static bool CloseLog(string loggerName)
        {
            lock (LockObject)
            {
                ILogger logger;
                if (Loggers.TryGetValue(loggerName, out logger))
                    CloseLogger(logger);
            }

            // Returns true whether or not the name was registered.
            return true;
        }

        public static void CloseLogger(ILogger logger)
        {
            if (logger == null)
                return;

            // Expects a Log4netWrapper, and the cast throws for any other ILogger.
            Log4netWrapper realLogger = (Log4netWrapper)logger;
            Logger theLogger = (Logger)realLogger.Log.Logger;

            theLogger.CloseNestedAppenders();
            theLogger.RemoveAllAppenders();
            ILogger tempLogger;
            // The log4net logger name equals the registry key, because Log created it with
            // GetLogger(key).
            Loggers.TryRemove(theLogger.Name, out tempLogger);
        }
    }
}
