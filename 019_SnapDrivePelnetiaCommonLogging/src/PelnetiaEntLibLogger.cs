using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;
using SMCoreContracts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.ServiceModel;
using System.Text;

namespace SnapDrive.Pelnetia.Common.Logging
{
    /// <summary>
    /// This implements IPelnetiaLogger on top of Enterprise Library. Every Log* method builds a
    /// LogEntry, sets its severity and writes it through PelnetiaLogger.MainLogWriter. LogEvent instead
    /// writes numbered events to the Windows Application log under SnapDriveEventMsgs.
    /// </summary>
    class PelnetiaEntLibLogger: IPelnetiaLogger
    {
        /// <summary>
        /// Every message-based entry gets this category. Configuration filters and listeners are
        /// keyed on it.
        /// </summary>
        private const string DefaultCategory = "General";
        /// <summary>
        /// This category is added only by the overloads that take an event id.
        /// </summary>
        private const string EventLogCategory = "EventLog";
        private const string LoggingSectionName = "loggingConfiguration";
        private const string DefaultSourceName = "DefaultPelnetiaApplicationSource";

        //Application Logs
        private const string ApplicationEventLog = "Application";
        /// <summary>
        /// The name of the event source registered in the Application log. It is also used when the
        /// source is deleted and re-created on first use.
        /// </summary>
        private const string SourceName = "SnapDriveEventMsgs";

        /// <summary>
        /// Allow to know if we initialized the event source.  Clean ups any sources that
        /// we might have leftover from a dirty reboot upon being the first log messages 
        /// written at this point.  This should only be set to true once per service run.
        /// </summary>
        private static bool bInitializedSource = false;

        /// <summary>
        /// The event log we will write all our messages to.
        /// </summary>
        private EventLog evntLog = new EventLog(ApplicationEventLog, ".", SourceName);

        //This is the path of the instaled snapDrive
        private static string strDLLPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        // This is the resource file that has all the event ID's and descriptions
        private static string ResourceFilePath = string.Format("{0}\\SnapDriveEventMsgs.dll", strDLLPath);


        /// <summary>
        /// Initializes a new instance of the <see cref="PelnetiaEntLibLogger"/> class.
        /// </summary>
        public PelnetiaEntLibLogger()
        {
        }

        #region IPelnetiaLogger Members

        /// <summary>
        /// Log payload at the beginning of a function
        /// </summary>
        public void LogBeginFunction()
        {
            string callingFunction = "";
            //Get the stack frame of calling function rather than this function
            StackFrame frame = new StackFrame(2);
            // The text has the form "Type::Method", using the declaring type's short name without
            // its namespace, e.g. "PelnetiaEntLibLogger::LogError".
            callingFunction = frame.GetMethod().DeclaringType.Name.ToString() + "::" + frame.GetMethod().Name.ToString();

            // The "++" prefix marks function entry and pairs with the "--" written by
            // LogEndFunction. Keep the two prefixes distinct so traces can be matched up.
            string message = "++" + callingFunction;

            // Entry and exit lines are written at Verbose severity under the General category, so
            // configuration filters can drop them without touching other levels.
            LogEntry entry = GetVerboseLogEntry(message, null, extendedProperties: null);

            // The writer is created lazily. If the reset still leaves it null, the entry below is
            // silently dropped and no exception reaches the caller.
            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            // ShouldLog applies the configured filters before Write, so a filtered-out entry is
            // never sent to the listeners.
            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log payload at the end of a function
        /// </summary>
        public void LogEndFunction()
        {
            string callingFunction = "";
            //Get the stack frame of calling function rather than this function
            StackFrame frame = new StackFrame(2);
            // This builds the same "Type::Method" name as LogBeginFunction, so entry and exit
            // lines can be paired by text.
            callingFunction = frame.GetMethod().DeclaringType.Name.ToString() + "::" + frame.GetMethod().Name.ToString();

            // The "--" prefix marks function exit.
            string message = "--" + callingFunction;

            LogEntry entry = GetVerboseLogEntry(message, null, extendedProperties: null);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        #region Log Critical Error with different arguments

        /// <summary>
        /// Log Critical Error with given extendedproperties along with default extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="extendedProperties">Adds on more extended properties onto the default</param>
        public void LogCriticalError(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetCriticalErrorLogEntry(formattedMessage, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log critical error with given exception and extended properties along with default extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        /// <param name="extendedProperties">Adds on more extended properties onto the default</param>
        public void LogCriticalError(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetCriticalErrorLogEntry(formattedMessage, exception, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log critical error with a message built from the format string and its parameters.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogCriticalError(IFormatProvider provider, string format, params object[] args)
        {
            // string.Format throws FormatException when the placeholders do not match args. This
            // happens before any entry is built, so nothing is logged for a bad format.
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetCriticalErrorLogEntry(formattedMessage, exception: null, extendedProperties: null);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log exception with critical severity along with default extended properties.
        /// </summary>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        public void LogCriticalError(Exception exception)
        {
            LogEntry entry = GetCriticalErrorLogEntry(exception);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogCriticalError(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetCriticalErrorLogEntry(formattedMessage, extendedProperties);
            // The event id is set after the entry is built and the "EventLog" category is added
            // next to General. Configuration routing on that category decides whether the entry
            // also reaches an event-log listener.
            entry.EventId = eventId;
            // Adding this category marks the entry for routing to the event log. It must match the
            // category name used in the logging configuration.
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogCriticalError(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetCriticalErrorLogEntry(formattedMessage, exception, extendedProperties);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogCriticalError(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetCriticalErrorLogEntry(formattedMessage, exception: null, extendedProperties: null);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        #endregion


        /////////////////////////////////////////////////////////////

        #region Log Error with different arguments

        /// <summary>
        /// Log Error with given extendedproperties along with default extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="extendedProperties">Adds on more extended properties onto the default</param>
        public void LogError(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetErrorLogEntry(formattedMessage, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log Error with given exception and extended properties along with default extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        /// <param name="extendedProperties">Adds on more extended properties onto the default</param>
        public void LogError(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetErrorLogEntry(formattedMessage, exception, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log Error with a message built from the format string and its parameters.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogError(IFormatProvider provider, string format, params object[] args)
        {
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetErrorLogEntry(formattedMessage, exception: null, extendedProperties: null);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log exception with error severity along with default extended properties.
        /// </summary>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        public void LogError(Exception exception)
        {
            LogEntry entry = GetErrorLogEntry(exception);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogError(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetErrorLogEntry(formattedMessage, extendedProperties);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogError(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetErrorLogEntry(formattedMessage, exception, extendedProperties);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogError(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetErrorLogEntry(formattedMessage, exception: null, extendedProperties: null);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        #endregion

        /////////////////////////////////////////////////////////////

        #region Log Warning with different arguments

        /// <summary>
        /// Log Warning message severity with given extended properties along with default extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="extendedProperties"></param>
        public void LogWarning(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetWarningLogEntry(formattedMessage, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log message with warning severity with optional exception and extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        public void LogWarning(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetWarningLogEntry(formattedMessage, exception, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log warning with a message built from the format string and its parameters.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogWarning(IFormatProvider provider, string format, params object[] args)
        {
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetWarningLogEntry(formattedMessage, exception: null, extendedProperties: null);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log exception with warning severity along with default extended properties.
        /// </summary>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        public void LogWarning(Exception exception)
        {
            LogEntry entry = GetWarningLogEntry(exception);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogWarning(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetWarningLogEntry(formattedMessage, extendedProperties);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogWarning(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetWarningLogEntry(formattedMessage, exception, extendedProperties);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogWarning(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetWarningLogEntry(formattedMessage, exception: null, extendedProperties: null);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        #endregion

        /////////////////////////////////////////////////////////////

        #region Log Info with different arguments

        /// <summary>
        /// Log information message severity with given extended properties along with default extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="extendedProperties"></param>
        public void LogInfo(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetInformationLogEntry(formattedMessage, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log message with information severity with optional exception and extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        public void LogInfo(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetInformationLogEntry(formattedMessage, exception, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log information with a message built from the format string and its parameters.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogInfo(IFormatProvider provider, string format, params object[] args)
        {
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetInformationLogEntry(formattedMessage, exception: null, extendedProperties: null);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log exception with information severity along with default extended properties.
        /// </summary>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        public void LogInfo(Exception exception)
        {
            LogEntry entry = GetInformationLogEntry(exception);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogInfo(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetInformationLogEntry(formattedMessage, extendedProperties);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogInfo(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetInformationLogEntry(formattedMessage, exception, extendedProperties);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogInfo(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetInformationLogEntry(formattedMessage, exception: null, extendedProperties: null);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        #endregion

        /////////////////////////////////////////////////////////////

        #region Log Trace/Verbose with different arguments

        /// <summary>
        /// Log verbose message severity with given extended properties along with default extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="extendedProperties"></param>
        public void LogTrace(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetVerboseLogEntry(formattedMessage, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log message with verbose severity with optional exception and extended properties.
        /// </summary>
        /// <param name="formattedMessage"></param>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        public void LogTrace(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetVerboseLogEntry(formattedMessage, exception, extendedProperties);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log Trace/verbose with a message built from the format string and its parameters.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogTrace(IFormatProvider provider, string format, params object[] args)
        {
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetVerboseLogEntry(formattedMessage, exception: null, extendedProperties: null);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        /// <summary>
        /// Log exception with verbose severity along with default extended properties.
        /// </summary>
        /// <param name="exception">Can accept a generic Exception or PelnetiaException</param>
        public void LogTrace(Exception exception)
        {
            LogEntry entry = GetVerboseLogEntry(exception);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogTrace(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            LogEntry entry = GetVerboseLogEntry(formattedMessage, extendedProperties);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogTrace(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry entry = GetVerboseLogEntry(formattedMessage, exception, extendedProperties);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        public void LogTrace(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            string formattedMessage = string.Format(provider, format, args);
            LogEntry entry = GetVerboseLogEntry(formattedMessage, exception: null, extendedProperties: null);
            entry.EventId = eventId;
            entry.Categories.Add(EventLogCategory);

            if (PelnetiaLogger.MainLogWriter == null)
            {
                PelnetiaLogger.resetMainLogWriter();
            }

            if (PelnetiaLogger.MainLogWriter != null && PelnetiaLogger.MainLogWriter.ShouldLog(entry))
            {
                PelnetiaLogger.MainLogWriter.Write(entry);
            }
        }

        #endregion

        /// <summary>
        /// This method writes straight to the Windows Application log through evntLog and does not
        /// pass through the main log writer or its filters.
        /// </summary>
        public void LogEvent(System.Diagnostics.EventLogEntryType eventType, long eventCategory, long eventId, params string[] args)
        {
            //
            // If we do not run CreateEventSource, that portion of the event message will be missing
            //
            CreateEventSource();

            //
            // Construct the object that we will write to the application log file....
            //
            EventInstance TempInstance = new EventInstance(eventId, (int)eventCategory, eventType);

            //
            // Finally record this event to the log file
            //
            evntLog.WriteEvent(TempInstance, args);
        }

        #region Helper LogEntry functions

        /// <summary>
        /// Simple function to create a well formatted LogEntry message.
        /// </summary>
        /// <param name="message">Log message to use for creating a LogEntry.</param>
        /// <param name="extendedProperties">Extended properties to use for seting extended property info.</param>
        /// <returns>Created LogEntry.</returns>
        private LogEntry GetLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            // Builds an entry with the General category, the given message and a copy of each
            // caller property. A null dictionary adds none.
            LogEntry logEntry = new LogEntry();

            //Set defaults
            logEntry.Categories.Add(DefaultCategory);
            logEntry.Message = message;

            //Add more Extended properties
            if (extendedProperties != null)
            {
                // Caller properties are copied before any exception details. A caller key that
                // matches a key the exception helpers add ("Exception", "ErrorCode", "Data", and
                // so on) makes the later Add throw.
                foreach (KeyValuePair<string, object> extendedProperty in extendedProperties)
                {
                    // Adding a key that is already present throws. The caller's dictionary can
                    // have no duplicates, but it must not reuse a key added elsewhere for this
                    // entry.
                    logEntry.ExtendedProperties.Add(extendedProperty);
                }
            }

            return logEntry;
        }

        /// <summary>
        /// Simple function to create a well formatted LogEntry message given a simple
        /// string and exception object.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="exception">Exception to read from for additional extended properties.</param>
        /// <returns>Created LoggingEntry with all of its data.</returns>
        private LogEntry GetLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            // The same as the overload above, with optional exception details appended afterwards.
            LogEntry logEntry = new LogEntry();

            //Set defaults
            logEntry.Categories.Add(DefaultCategory);
            logEntry.Message = message;

            //Add more Extended properties
            if (extendedProperties != null)
            {
                // These are copied before AddExceptionDetails runs, so duplicate keys between the
                // caller and the exception helpers fail on the exception side.
                foreach (KeyValuePair<string, object> extendedProperty in extendedProperties)
                {
                    logEntry.ExtendedProperties.Add(extendedProperty);
                }
            }

            // A null exception leaves the caller's message untouched. With an exception,
            // AddExceptionDetails overwrites the message.
            if (exception != null)
            {
                AddExceptionDetails(logEntry, exception);
            }

            return logEntry;
        }

        /// <summary>
        /// This function adds onto the extendedproperties of the given entry from the specific
        /// PelnetiaException that was given.
        /// </summary>
        /// <param name="entry">Entry to modify. We must create it first.</param>
        /// <param name="exception">PelnetiaException to grab the extendedproperty data from.</param>
        private void AddExtendedProperties(LogEntry entry, PelnetiaException exception)
        {
            // Either argument being null makes this a no-op, so callers need not check.
            if (entry != null && exception != null)
            {
                if (!string.IsNullOrEmpty(exception.ErrorResolution))
                {
                    entry.ExtendedProperties.Add("ErrorResolution", exception.ErrorResolution);
                }

                // ErrorCode is recorded even when it is zero or the default, while ErrorResolution
                // is skipped when it is empty.
                entry.ExtendedProperties.Add("ErrorCode", exception.ErrorCode);
            }
        }

        /// <summary>
        /// This function adds onto the extendedproperties of the given entry from the specific
        /// ManagementException that was given.
        /// </summary>
        /// <param name="entry">Entry to modify. We must create it first.</param>
        /// <param name="exception">ManagementException to grab the extendedproperty data from.</param>
        private void AddExtendedProperties(LogEntry entry, ManagementException exception)
        {
            if (entry != null && exception != null)
            {
                if (exception.ErrorInformation != null)
                {
                    // ErrorInformation is recorded through its ToString text rather than as the
                    // object, so listeners receive a string.
                    entry.ExtendedProperties.Add("ErrorInformation", exception.ErrorInformation.ToString());
                }

                // The same "ErrorCode" key is used as for PelnetiaException. Only one branch in
                // AddExceptionDetails runs, so there is no clash between them.
                entry.ExtendedProperties.Add("ErrorCode", exception.ErrorCode);
            }
        }

        /// <summary>
        /// This function adds onto the extendedproperties of the given entry from the specific
        /// FaultException that was given.
        /// </summary>
        /// <param name="entry">Entry to modify. We must create it first.</param>
        /// <param name="exception">FaultException to grab the extendedproperty data from.</param>
        private void AddExtendedProperties(LogEntry entry, FaultException exception)
        {
            if (exception != null && entry != null)
            {
                // Action is added even when it is null. Only the Code-based fields depend on Code
                // being present.
                entry.ExtendedProperties.Add("Action", exception.Action);

                if (exception.Code != null)
                {
                    // The fault code is split into its name and three flags, each stored as the
                    // bool's string form ("True" or "False").
                    entry.ExtendedProperties.Add("Code", exception.Code.Name);
                    entry.ExtendedProperties.Add("IsPredefinedFault", exception.Code.IsPredefinedFault.ToString());
                    entry.ExtendedProperties.Add("IsReceiverFault", exception.Code.IsReceiverFault.ToString());
                    entry.ExtendedProperties.Add("IsSenderFault", exception.Code.IsSenderFault.ToString());
                }
            }
        }

        /// <summary>
        /// This function checks for the type of exception we got passed and calls the corresponding
        /// AddExtendedProperties function to add on any special extended property data.
        /// </summary>
        /// <param name="entry">Entry to modify. We must create it first.</param>
        /// <param name="exception">Can accept a generic Exception, PelnetiaException, ManagementException, FaultException</param>
        private void AddExceptionDetails(LogEntry entry, Exception exception)
        {
            // Sets the message from the exception, then records the formatted exception,
            // type-specific fields, the Data pairs and the first inner exception as extended
            // properties.
            if (entry != null && exception != null)
            {
                //Set default message and exception as extended property
                if (!string.IsNullOrEmpty(exception.StackTrace))
                {
                    // If the exception has a stack trace, the message becomes the exception text
                    // followed directly by the trace and a trailing line break. For example,
                    // "Boom" and "   at X.Y()" give "Boom   at X.Y()" followed by a newline. Any
                    // message the caller passed is replaced.
                    StringBuilder message = new StringBuilder(exception.Message);
                    entry.Message = message.AppendLine(exception.StackTrace).ToString();

                    message = null;
                }
                else
                {
                    // Without a stack trace, for an exception that was never thrown, only the
                    // exception's own message is kept. The caller's message is again replaced.
                    entry.Message = exception.Message;
                }

                // The "Exception" key is added unconditionally. A caller-supplied extended
                // property with the same key was added first, so this Add throws on the duplicate.
                entry.ExtendedProperties.Add("Exception", PelnetiaLoggerUtils.GetFormattedExceptionLog(exception));

                //Handles each special exception's way of storing extended informationt
                //PelnetiaException stores extended information in "ErrorCode", "ErrorResolution"
                if (exception is PelnetiaException)
                {
                    AddExtendedProperties(entry, exception as PelnetiaException);
                }

                //ManagementException stores extended information in "ErrorInformation", "ErrorCode"
                else if (exception is ManagementException)
                {
                    AddExtendedProperties(entry, exception as ManagementException);
                }

                //FaultException is a generic WS-I exception thrown back on WCF calls
                else if (exception is FaultException)
                {
                    AddExtendedProperties(entry, exception as FaultException);
                }

                // Data is checked even when it holds no items. In that case an empty "Data"
                // property is still added.
                if (exception.Data != null)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (DictionaryEntry data in exception.Data)
                    {
                        // Each pair is written as quoted key and value followed by a comma, with
                        // null shown as Empty. For example, {a:1, b:null} gives
                        // 'a':'1','b':'Empty',
                        sb.AppendFormat("'{0}':'{1}',", data.Key != null ? data.Key.ToString() : "Empty", data.Value != null ? data.Value.ToString() : "Empty");
                    }

                    // The trailing comma left by the loop above is removed, so the example becomes
                    // 'a':'1','b':'Empty'.
                    entry.ExtendedProperties.Add("Data", sb.ToString().TrimEnd(','));
                }

                //Add information about any inner exceptions as extended property
                if (exception.InnerException != null)
                {
                    // Only the immediate inner exception gets its own property. Deeper levels
                    // appear only in whatever GetFormattedExceptionLog produces for it.
                    entry.ExtendedProperties.Add("InnerException", PelnetiaLoggerUtils.GetFormattedExceptionLog(exception.InnerException));
                }
            }
        }

        /// <summary>
        /// Simple function to create a well formatted LogEntry message given an exception.
        /// </summary>
        /// <param name="exception">Exception with all the extended information. Make sure to use the
        /// PelnetiaException implementation of exceptions to get all the extended information with it.</param>
        /// <returns>Created LoggingEntry with all of its data.</returns>
        private LogEntry GetLogEntry(Exception exception)
        {
            // This overload adds no General category. Routing of an exception-only entry depends
            // on whatever categories LogEntry starts with.
            LogEntry logEntry = new LogEntry();

            // A null exception returns an entry with no message and no properties. It is still
            // given a severity and can still be written by the caller.
            if (exception != null)
            {
                AddExceptionDetails(logEntry, exception);
                return logEntry;
            }
            else
            {
                return logEntry;
            }
        }

        #endregion

        #region Wrapper/Helper Critical Error LogEntry functions

        /// <summary>
        /// Wrapper function on top of GetLogEntry to easily create a Critical log entry
        /// with extendedproperties.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="extendedProperties">Extra information</param>
        /// <returns>Critical Log entry</returns>
        private LogEntry GetCriticalErrorLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry logEntry = GetLogEntry(message, extendedProperties);
            // Severity is set after GetLogEntry returns, so it always overrides whatever the entry
            // started with. Every wrapper below follows the same order.
            logEntry.Severity = TraceEventType.Critical;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Critical log entry for exceptions.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Critical Log entry</returns>
        private LogEntry GetCriticalErrorLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry logEntry = GetLogEntry(message, exception, extendedProperties);
            logEntry.Severity = TraceEventType.Critical;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Critical log entry for exceptions.
        /// </summary>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Critical Log entry</returns>
        private LogEntry GetCriticalErrorLogEntry(Exception exception)
        {
            LogEntry logEntry = GetLogEntry(exception);
            logEntry.Severity = TraceEventType.Critical;

            return logEntry;
        }

        #endregion

        #region Wrapper/Helper Error LogEntry functions

        /// <summary>
        /// Wrapper function on top of GetLogEntry to easily create a Error log entry
        /// with extendedproperties.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="extendedProperties">Extra information</param>
        /// <returns>Error Log entry</returns>
        private LogEntry GetErrorLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry logEntry = GetLogEntry(message, extendedProperties);
            logEntry.Severity = TraceEventType.Error;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Error log entry for exceptions.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Error Log entry</returns>
        private LogEntry GetErrorLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry logEntry = GetLogEntry(message, exception, extendedProperties);
            logEntry.Severity = TraceEventType.Error;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Error log entry for exceptions.
        /// </summary>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Error Log entry</returns>
        private LogEntry GetErrorLogEntry(Exception exception)
        {
            LogEntry logEntry = GetLogEntry(exception);
            logEntry.Severity = TraceEventType.Error;

            return logEntry;
        }

        #endregion

        #region Wrapper/Helper Warning LogEntry functions

        /// <summary>
        /// Wrapper function on top of GetLogEntry to easily create a Warning log entry
        /// with extendedproperties.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="extendedProperties">Extra information</param>
        /// <returns>Warning Log entry</returns>
        private LogEntry GetWarningLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry logEntry = GetLogEntry(message, extendedProperties);
            logEntry.Severity = TraceEventType.Warning;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Warning log entry for exceptions.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Warning Log entry</returns>
        private LogEntry GetWarningLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry logEntry = GetLogEntry(message, exception, extendedProperties);
            logEntry.Severity = TraceEventType.Warning;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Warning log entry for exceptions.
        /// </summary>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Warning Log entry</returns>
        private LogEntry GetWarningLogEntry(Exception exception)
        {
            LogEntry logEntry = GetLogEntry(exception);
            logEntry.Severity = TraceEventType.Warning;

            return logEntry;
        }

        #endregion

        #region Wrapper/Helper Information LogEntry functions

        /// <summary>
        /// Wrapper function on top of GetLogEntry to easily create a Information log entry
        /// with extendedproperties.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="extendedProperties">Extra information</param>
        /// <returns>Information Log entry</returns>
        private LogEntry GetInformationLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry logEntry = GetLogEntry(message, extendedProperties);
            logEntry.Severity = TraceEventType.Information;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Information log entry for exceptions.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Information Log entry</returns>
        private LogEntry GetInformationLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry logEntry = GetLogEntry(message, exception, extendedProperties);
            logEntry.Severity = TraceEventType.Information;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Information log entry for exceptions.
        /// </summary>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Information Log entry</returns>
        private LogEntry GetInformationLogEntry(Exception exception)
        {
            LogEntry logEntry = GetLogEntry(exception);
            logEntry.Severity = TraceEventType.Information;

            return logEntry;
        }

        #endregion

        #region Wrapper/Helper Verbose LogEntry functions

        /// <summary>
        /// Wrapper function on top of GetLogEntry to easily create a Verbose log entry
        /// with extendedproperties.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="extendedProperties">Extra information</param>
        /// <returns>Verbose Log entry</returns>
        private LogEntry GetVerboseLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry logEntry = GetLogEntry(message, extendedProperties);
            logEntry.Severity = TraceEventType.Verbose;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Verbose log entry for exceptions.
        /// </summary>
        /// <param name="message">Error Message to log</param>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Verbose Log entry</returns>
        private LogEntry GetVerboseLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry logEntry = GetLogEntry(message, exception, extendedProperties);
            logEntry.Severity = TraceEventType.Verbose;

            return logEntry;
        }

        /// <summary>
        /// Wrapper function to get a quick Verbose log entry for exceptions.
        /// </summary>
        /// <param name="exception">Exception to get extendedproperty data from</param>
        /// <returns>Verbose Log entry</returns>
        private LogEntry GetVerboseLogEntry(Exception exception)
        {
            LogEntry logEntry = GetLogEntry(exception);
            logEntry.Severity = TraceEventType.Verbose;

            return logEntry;
        }

        #endregion

        /// <summary>
        /// Creates the event source that we desire to use.  On the first call it cleans up any
        /// event source that remains after a dirty shutdown and then creates a brand new one.
        /// </summary>
        private void CreateEventSource()
        {
            //
            // Check and see if we need to initialize the event source for the first time, which will
            // also delete any that might be remaining if we did not shut down cleanly
            //
            if (false == bInitializedSource)
            {
                if (PelnetiaLogger.MainLogWriter == null)
                {
                    PelnetiaLogger.resetMainLogWriter();
                }
               
                // This runs before the event log is touched, so the re-initialization shows up in
                // the main log even if the delete or create step that follows throws.
                PelnetiaLogger.MainLogWriter.Write("Re-Initializing Event Source: " + SourceName);

                // The delete-then-recreate step means the first event of each run re-registers the
                // source with the current ResourceFilePath. Leftover registrations from an earlier
                // run are replaced rather than reused.
                if (EventLog.Exists(SourceName))
                {
                    // This deletion happens at most once per process because of the static flag
                    // below. Every later call skips straight to the existence check, so the source
                    // is re-registered only if it is missing.
                    EventLog.DeleteEventSource(SourceName);
                }

                //Make sure we do not do this again...
                bInitializedSource = true;
            }


            //
            // Check and see if the event source currently exists, and if not create it
            //
            if (!System.Diagnostics.EventLog.SourceExists(SourceName))
            {
                string strMessage = "Registering Event Source: " + SourceName + ", ApplicationEventLog: " + ApplicationEventLog + ", ResourceFilePath: " + ResourceFilePath + ".";

                if (PelnetiaLogger.MainLogWriter == null)
                {
                    PelnetiaLogger.resetMainLogWriter();
                }

                // The registration message goes to the main log before CreateEventSource is
                // called, so a failed registration still leaves a record of the path it tried.
                PelnetiaLogger.MainLogWriter.Write(strMessage);

                // Create a new event source
                // The 30 here reflets the number of event categories in the DLL
                System.Diagnostics.EventLog.CreateEventSource(new EventSourceCreationData(SourceName, ApplicationEventLog)
                {
                    MessageResourceFile = ResourceFilePath,
                    CategoryCount = 30,
                    CategoryResourceFile = ResourceFilePath,
                    ParameterResourceFile = ResourceFilePath
                });
            }
        }
        #endregion
    }
}
