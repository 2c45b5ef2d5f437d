using System;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.IO;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

namespace SnapDrive.Pelnetia.Common.Logging
{
    /// <summary>
    /// For assigning, creating, and destroying jobLoggers.
    /// </summary>
    static class JobLogFactory
    {
        static ConcurrentDictionary<long, PelnetiaEntLibJobLogger> JobLoggers = new ConcurrentDictionary<long, PelnetiaEntLibJobLogger>();
        static object loggersLock = new object();

        static SourceLevels jobFilter = SourceLevels.All;

        #region Internal Methods

        /// <summary>
        /// Gets the existing logger for the given jobID if it exists, or creates a new logger if it does not.
        /// </summary>
        /// <param name="jobID">The jobID of the job that will use the logger.</param>
        /// <returns>The PelnetiaEntLibJobLogger associated with the given jobID.</returns>
        internal static PelnetiaEntLibJobLogger GetOrCreateLogger(long jobID)
        {
            // Make thread safe.
            lock (loggersLock)
            {
                // Check if we already have a job logger for this jobID.
                PelnetiaEntLibJobLogger jobLogger = null;

                // The whole check-then-create runs under loggersLock, so two callers for the same
                // jobID never both build a writer; the TryAdd failure path is only reached if an
                // add bypasses the lock.
                if (!JobLoggers.TryGetValue(jobID, out jobLogger)) { // The logger wasn't found, make one.
                    // The filter is read once here, so a later ChangeJobLogFilter never alters a
                    // writer that already exists.
                    jobLogger = new PelnetiaEntLibJobLogger(jobID, makeJobLogWriter(jobID, jobFilter));
                    if (!JobLoggers.TryAdd(jobID, jobLogger)) {
                        // Adding the job failed. Clean up and log the failure.
                        jobLogger.Dispose();
                        // The disposed logger is still returned to the caller after this error is
                        // logged.
                        PelnetiaLogger.LogError(String.Format("Failed to make Logger for jobID: {0}", jobID));
                    }  
                }

                // Return the logger whether it was created or retrieved.
                return jobLogger;          
            }
        }

        /// <summary>
        /// Gets the existing logger for the given jobID.
        /// </summary>
        /// <param name="jobID">The jobID of the job that uses the logger.</param>
        /// <returns>The PelnetiaEntLibJobLogger that uses the given jobID if it exists, null otherwise.</returns>
        internal static PelnetiaEntLibJobLogger GetLogger(long jobID)
        {
            // Check if we already have a job logger for this jobID.
            PelnetiaEntLibJobLogger jobLogger = null;
            // Reads without taking loggersLock, relying on the concurrent dictionary; returns null
            // when no logger exists or it has already been removed.
            JobLoggers.TryGetValue(jobID, out jobLogger);
            return jobLogger;          
        }

        /// <summary>
        /// Removes and disposes the logger corresponding to the given jobID.
        /// </summary>
        /// <param name="jobID">The jobID of the logger that will be removed and disposed.</param>
        internal static void RemoveLogger(long jobID)
        {
            // Make thread safe.
            lock (loggersLock)
            {
                // Remove the jobLogger from the dictionary and dispose of it.
                PelnetiaEntLibJobLogger jobLogger = null;
                // Removing inside the lock keeps a concurrent GetOrCreateLogger from handing out a
                // logger between its removal and its disposal.
                if(JobLoggers.TryRemove(jobID, out jobLogger)) // May fail if another thread removed and disposed it first.
                {
                    jobLogger.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets the newFilter as the jobFilter. All newy created jobLoggers will use this new jobFilter.
        /// </summary>
        /// <param name="newFilter">The new SourceLevel filter that will be used by new jobLoggers.</param>
        internal static void ChangeJobLogFilter(SourceLevels newFilter)
        {
            // Only loggers created after this call use the new level; existing writers keep the
            // filter they were built with.
            jobFilter = newFilter;
        }

        #endregion

        /// <summary>
        /// Creates and configures a LogWriter programmatically to log to a .log file in the PELNETIA job_logs directory.
        /// </summary>
        /// <param name="jobID">The jobID of the WorkItem that will log to the returned LogWriter.</param>
        /// <param name="filter">The log filter level to use for the job LogWriter.</param>
        /// <returns>The LogWriter that writes to the job's log file.</returns>
        private static LogWriter makeJobLogWriter(long jobID, SourceLevels filter)
        {
            // Create, name, and configure a FlatFileTraceListenerData.
            string jobLogName = Path.Combine("job_logs", string.Format("SCW_{0}.log", jobID));
            // The listener name must match the TraceListenerReferenceData added to the trace
            // source below, or the source writes nowhere.
            string jobListenerName = String.Format("{0} Log Listener", jobID);
            // For job 42 this gives source "JOB_42", listener "42 Log Listener" and file
            // job_logs\SCW_42.log.
            string traceSource = String.Format("JOB_{0}", jobID);
            // Names the formatter the listener uses to lay out each entry.
            string jobLogFormatter = "Text Formatter";

            // TraceOptions to apply to the listener.
            TraceOptions traceOptions = TraceOptions.LogicalOperationStack | TraceOptions.DateTime | TraceOptions.Timestamp | TraceOptions.ProcessId | TraceOptions.ThreadId | TraceOptions.Callstack;
                             
            // Create the configuration builder and the logging settings.
            ConfigurationSourceBuilder configurationSourceBuilder = new ConfigurationSourceBuilder();
            // Each job gets its own settings and trace source, so one job's messages never reach
            // another job's file.
            LoggingSettings settings = new LoggingSettings();

            // Add the formatter the listener refers to.
            settings.Formatters.Add(new TextFormatterData { Name = jobLogFormatter, Template = "Timestamp: {timestamp}{newline}Message: {message}{newline}Category: {category}{newline}Severity: {severity}{newline}Process Id: {localProcessId}{newline}Thread Id: {win32ThreadId}{newline}" });

            // Create the listener and add it to the settings. 
            FlatFileTraceListenerData jobListener = new FlatFileTraceListenerData(jobListenerName, jobLogName, "", "", jobLogFormatter, traceOptions);
            settings.TraceListeners.Add(jobListener);

            // Add the logging cofiguration to the ConfigurationSourceBuilder.
            TraceSourceData traceSourceData = new TraceSourceData(traceSource, filter);
            traceSourceData.TraceListeners.Add(new TraceListenerReferenceData(jobListenerName));
            settings.TraceSources.Add(traceSourceData);
            // Sections must be added before UpdateConfigurationWithReplace copies them into the
            // source.
            configurationSourceBuilder.AddSection(LoggingSettings.SectionName, settings);

            // Make config source to initialize with.
            DictionaryConfigurationSource configurationSource = new DictionaryConfigurationSource();
            // The builder writes the logging section into this in-memory source, so the writer is
            // configured without touching the application's config file.
            configurationSourceBuilder.UpdateConfigurationWithReplace(configurationSource);

            // Instantiate for the final LogWriter we will use in our logger.
            LogWriterFactory factory = new LogWriterFactory(configurationSource);
            // Each call builds a new LogWriter; the owning logger must be disposed through
            // RemoveLogger to release the file.
            return factory.Create();
        }
    }
}
