using System.Diagnostics;
using System;
using System.Collections.Generic;
using SMCoreContracts;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.ServiceModel;
using System.Management;
using System.Text;
namespace SnapDrive.Pelnetia.Common.Logging
{
    /// <summary>
    /// Provide the PelnetiaEntLibJobLogger class to provide the details to the EntLib/LSF logger
    /// </summary>
    public class PelnetiaEntLibJobLogger : IPelnetiaLogger
    {
        /// <summary>
        /// Member JobIDCategory to hold the JOB ID for the respective job that is being logged
        /// </summary>
        private string JobIDCategory;
        /// <summary>
        /// Member LogWriter to hold the EntLib/Log writer
        /// </summary>
        public LogWriter LW;

        /// <summary>
        /// LastLogTime property provides when the last log was written in local time
        /// </summary>
        public DateTime LastLogTime { get; set; }

        /// <summary>constructor
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="jobID">Job ID</param>
        /// <param name="logWriter">Entlib Log Writer</param>
        public PelnetiaEntLibJobLogger(long jobID, LogWriter logWriter)
        {
            // A failure here is swallowed. In that case the logger stays usable, but JobIDCategory
            // or LW may be left null, and every later write then either fails inside its own catch
            // or is skipped by the LW null check.
            try
            {
                /// Set the Job ID for which the logs that will be written
                JobIDCategory = String.Format("JOB_{0}", jobID);

                /// Save the reference of the log writer
                LW = logWriter;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Dispose the log writer
        /// </summary>
        public void Dispose()
        {
            // Disposing releases the writer handed to the constructor. Later log calls still pass
            // the null check, because LW is not cleared, and their failures are swallowed.
            try
            {
                /// Release the log writer
                LW.Dispose();                
            }
            catch
            {
            }
        }

        #region SnapManager InfoWriter Function Logging Methods

        /// <summary>Log Begin Function                         
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        public void LogBeginFunction()
        {
            try
            {
                string strMessage = "";
                // Frame 0 is this method and frame 1 is whoever called it, so depth 2 names the
                // method one level above the direct caller. Calling this from any other nesting
                // depth logs a different method's name.
                StackFrame sfCaller = new StackFrame(2);
                // The marker has the form "Type::Method", for example "JobRunner::Execute". Only
                // the short type name is used, so same-named types in different namespaces print
                // alike.
                strMessage = sfCaller.GetMethod().DeclaringType.Name.ToString() + "::" +
                                     sfCaller.GetMethod().Name.ToString();

                // A leading "++" marks entry and "--" marks exit. A reader pairs them by matching
                // the text after the prefix, for example "++JobRunner::Execute" with
                // "--JobRunner::Execute".
                string finalMessage = "++" + strMessage;

                // Entry and exit markers are always Verbose. Configured filters usually drop them
                // unless trace-level logging is on.
                LogEntry lEntry = GetVerboseLogEntry(finalMessage);
                // ShouldLog runs the writer's configured filters before Write, so building the
                // marker costs a stack walk even when the entry is then dropped.
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {

            }
        }

        /// <summary>Log End Function                         
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        public void LogEndFunction()
        {
            try
            {
                string strMessage = "";
                // Uses the same depth of 2 as LogBeginFunction so the "--" marker names the same
                // method as the matching "++" marker.
                StackFrame sfCaller = new StackFrame(2);
                strMessage = sfCaller.GetMethod().DeclaringType.Name.ToString() + "::" +
                                     sfCaller.GetMethod().Name.ToString();

                // The "--" prefix pairs this exit marker with the "++" entry marker of the same
                // method.
                string finalMessage = "--" + strMessage;

                LogEntry lEntry = GetVerboseLogEntry(finalMessage);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {

            }
        }
        #endregion

        #region SnapManager InfoWriter Log/Log2 Methods

        /// <summary>LogCriticalError
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="formattedMessage">The message from which the error is generated</param>
        /// <param name="extendedProperties"> The extended information for which the error is occurred</param>
        public void LogCriticalError(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            // Every public log method swallows all exceptions, so logging never interrupts the
            // job. A failed or filtered entry is simply lost, and LastLogTime stays unchanged.
            try
            {
                // A call like LogCriticalError("text", null) matches both this overload and the
                // one taking an Exception. The compiler rejects it as ambiguous, so callers pass a
                // typed null.
                LogEntry lEntry = GetCriticalErrorLogEntry(formattedMessage, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the critical error to the log destinations through Log writer
        /// </summary>
        /// <param name="formattedMessage">The message from which the error is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the error is occurred</param>
        public void LogCriticalError(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                // When an exception is supplied, AddExceptionDetails replaces the message with the
                // exception's own message and stack trace. In that case formattedMessage does not
                // appear in the entry.
                LogEntry lEntry = GetCriticalErrorLogEntry(formattedMessage, exception, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the critical error to the log destinations through Log writer
        /// </summary>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogCriticalError(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                // string.Format throws for a null format or for a placeholder index beyond args,
                // for example "{1}" with one argument. The catch below then drops the whole entry.
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetCriticalErrorLogEntry(formattedMessage, null, null);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the critical error to the log destinations through Log writer
        /// </summary>
        /// <param name="exception">The .NET exception exception from which the error is created</param>
        public void LogCriticalError(Exception exception)
        {
            try
            {
                // With a null exception this builds an entry that has only the job category and
                // severity, with no message text.
                LogEntry lEntry = GetCriticalErrorLogEntry(exception);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogCriticalError 
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the error is generated</param>
        /// <param name="extendedProperties">The extended information for which the error is occurred</param>
        public void LogCriticalError(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                // The event id is set after the entry is built and before ShouldLog, so filters
                // can see it. The eventCategory argument does not change the entry's categories,
                // which hold only the job category.
                LogEntry lEntry = GetCriticalErrorLogEntry(formattedMessage, extendedProperties);
                lEntry.EventId = eventId;

                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogCriticalError
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the error is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the error is occurred</param>
        public void LogCriticalError(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                LogEntry lEntry = GetCriticalErrorLogEntry(formattedMessage, exception, extendedProperties);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogCriticalError
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogCriticalError(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                // Formatting happens before the filter check, so a malformed format string drops
                // the entry even at a severity that would have been logged.
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetCriticalErrorLogEntry(formattedMessage, null, null);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Public Error InfoWriter Log/Log2 Methods (WRAPPERS)

        /// <summary>LogError
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="formattedMessage">The message from which the error is generated</param>
        /// <param name="extendedProperties"> The extended information for which the error is occurred</param>
        public void LogError(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                // The Error overloads follow the Critical ones exactly, differing only in the
                // severity set by GetErrorLogEntry.
                LogEntry lEntry = GetErrorLogEntry(formattedMessage, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the error to the log destinations through Log writer
        /// </summary>
        /// <param name="formattedMessage">The message from which the error is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the error is occurred</param>
        public void LogError(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                LogEntry lEntry = GetErrorLogEntry(formattedMessage, exception, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the error to the log destinations through Log writer
        /// </summary>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogError(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetErrorLogEntry(formattedMessage, null, null);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the error to the log destinations through Log writer
        /// </summary>
        /// <param name="exception">The .NET exception exception from which the error is created</param>
        public void LogError(Exception exception)
        {
            try
            {
                LogEntry lEntry = GetErrorLogEntry(exception);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogError 
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the error is generated</param>
        /// <param name="extendedProperties">The extended information for which the error is occurred</param>
        public void LogError(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                // EventId is assigned before the filter check so that configured filters see the
                // caller's id rather than the default.
                LogEntry lEntry = GetErrorLogEntry(formattedMessage, extendedProperties);
                lEntry.EventId = eventId;

                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogError
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the error is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the error is occurred</param>
        public void LogError(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                LogEntry lEntry = GetErrorLogEntry(formattedMessage, exception, extendedProperties);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogError
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogError(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetErrorLogEntry(formattedMessage, null, null);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Public Warning InfoWriter Log/Log2 Methods (WRAPPERS)

        /// <summary>LogWarning
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="formattedMessage">The message from which the warning is generated</param>
        /// <param name="extendedProperties"> The extended information for which the warning is occurred</param>
        public void LogWarning(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                // The Warning overloads follow the same pattern, with Warning severity.
                LogEntry lEntry = GetWarningLogEntry(formattedMessage, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the warning to the log destinations through Log writer
        /// </summary>
        /// <param name="formattedMessage">The message from which the warning is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the warning is occurred</param>
        public void LogWarning(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                LogEntry lEntry = GetWarningLogEntry(formattedMessage, exception, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the warning to the log destinations through Log writer
        /// </summary>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogWarning(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetWarningLogEntry(formattedMessage, null, null);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the warning to the log destinations through Log writer
        /// </summary>
        /// <param name="exception">The .NET exception exception from which the warning is created</param>
        public void LogWarning(Exception exception)
        {
            try
            {
                LogEntry lEntry = GetWarningLogEntry(exception);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogWarning
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the warning is generated</param>
        /// <param name="extendedProperties">The extended information for which the warning is occurred</param>
        public void LogWarning(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                LogEntry lEntry = GetWarningLogEntry(formattedMessage, extendedProperties);
                lEntry.EventId = eventId;

                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogWarning
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the warning is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the warning is occurred</param>
        public void LogWarning(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                LogEntry lEntry = GetWarningLogEntry(formattedMessage, exception, extendedProperties);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogWarning
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogWarning(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetWarningLogEntry(formattedMessage, null, null);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Public Information InfoWriter Log/Log2 Methods (WRAPPERS)

        /// <summary>LogInfo
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="formattedMessage">The message from which the information is generated</param>
        /// <param name="extendedProperties"> The extended information for which the information is occurred</param>
        public void LogInfo(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                // The Information overloads follow the same pattern, with Information severity.
                LogEntry lEntry = GetInformationLogEntry(formattedMessage, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the information to the log destinations through Log writer
        /// </summary>
        /// <param name="formattedMessage">The message from which the information is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the information is occurred</param>
        public void LogInfo(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                LogEntry lEntry = GetInformationLogEntry(formattedMessage, exception, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the information to the log destinations through Log writer
        /// </summary>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogInfo(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetInformationLogEntry(formattedMessage, null, null);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the information to the log destinations through Log writer
        /// </summary>
        /// <param name="exception">The .NET exception exception from which the information is created</param>
        public void LogInfo(Exception exception)
        {
            try
            {
                LogEntry lEntry = GetInformationLogEntry(exception);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }


        /// <summary>LogInfo
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the information is generated</param>
        /// <param name="extendedProperties">The extended information for which the information is occurred</param>
        public void LogInfo(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                LogEntry lEntry = GetInformationLogEntry(formattedMessage, extendedProperties);
                lEntry.EventId = eventId;

                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogInfo
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the information is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the information is occurred</param>
        public void LogInfo(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                LogEntry lEntry = GetInformationLogEntry(formattedMessage, exception, extendedProperties);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogInfo
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogInfo(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetInformationLogEntry(formattedMessage, null, null);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Public Verbose InfoWriter Log/Log2 Methods (WRAPPERS)

        /// <summary>LogTrace
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="formattedMessage">The message from which the verbose is generated</param>
        /// <param name="extendedProperties"> The extended information for which the verbose is occurred</param>
        public void LogTrace(string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                // The Trace overloads use Verbose severity, the same level as the function entry
                // and exit markers.
                LogEntry lEntry = GetVerboseLogEntry(formattedMessage, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the verbose to the log destinations through Log writer
        /// </summary>
        /// <param name="formattedMessage">The message from which the verbose is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the verbose is occurred</param>
        public void LogTrace(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                LogEntry lEntry = GetVerboseLogEntry(formattedMessage, exception, extendedProperties);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the verbose to the log destinations through Log writer
        /// </summary>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogTrace(IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetVerboseLogEntry(formattedMessage, null, null);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Log the verbose to the log destinations through Log writer
        /// </summary>
        /// <param name="exception">The .NET exception exception from which the verbose is created</param>
        public void LogTrace(Exception exception)
        {
            try
            {
                LogEntry lEntry = GetVerboseLogEntry(exception);
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogTrace
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the verbose is generated</param>
        /// <param name="extendedProperties">The extended information for which the verbose is occurred</param>
        public void LogTrace(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
        {
            try
            {
                LogEntry lEntry = GetVerboseLogEntry(formattedMessage, extendedProperties);
                lEntry.EventId = eventId;

                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogTrace
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="formattedMessage">The message from which the verbose is generated</param>
        /// <param name="exception">The .NET Exception object that which provide more details on the exception</param>
        /// <param name="extendedProperties">The extended information for which the verbose is occurred</param>
        public void LogTrace(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            try
            {
                LogEntry lEntry = GetVerboseLogEntry(formattedMessage, exception, extendedProperties);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }

        /// <summary>LogTrace
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="provider">A format provider used to provide format to the message</param>
        /// <param name="format">The format string</param>
        /// <param name="args">The parameters used for the format string message</param>
        public void LogTrace(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
        {
            try
            {
                string formattedMessage = string.Format(provider, format, args);
                LogEntry lEntry = GetVerboseLogEntry(formattedMessage, null, null);
                lEntry.EventId = eventId;
                if (LW != null && LW.ShouldLog(lEntry))
                {
                    this.WriteLog(lEntry);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Generic InfoWriter Log/Log2 Methods (WRAPPERS)

        /// <summary>LogEvent
        /// Scope:Public
        /// Resource:Memory
        /// Notes:None
        /// </summary>
        /// <param name="eventType">The event type to be logged</param>
        /// <param name="eventCategory">The event category to be logged</param>
        /// <param name="eventId">The event id to be logged</param>
        /// <param name="args">The arguments to format the message</param>
        public void LogEvent(EventLogEntryType eventType, long eventCategory, long eventId, params string[] args)
        {
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Writes the log entry to the destinations
        /// </summary>
        /// <param name="logEntry">The log entry for which the information has to be logged</param>
        private void WriteLog(LogEntry logEntry)
        {
            // If Write throws, LastLogTime keeps its earlier value, so it reflects only entries
            // that the writer accepted.
            LW.Write(logEntry);
            // Recorded in local time after the write completes. Filtered entries never reach this
            // method, so they do not move the timestamp.
            this.LastLogTime = DateTime.Now;
        }

        /// <summary>
        /// Get the log entry from the methond that has formatted message and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            // Each call builds a fresh entry, so extended properties never leak from one log call
            // to the next.
            LogEntry lEntry = new LogEntry();
            // The job category is added first. Every entry built here has exactly one category.
            lEntry.Categories.Add(JobIDCategory);
            lEntry.Message = message;
            if (extendedProperties != null)
            {
                // Keys are copied one by one into the entry's own dictionary, so later changes to
                // the caller's dictionary do not affect this entry.
                foreach (string key in extendedProperties.Keys)
                {
                    lEntry.ExtendedProperties.Add(key, extendedProperties[key]);
                }
            }
            return lEntry;
        }

        /// <summary>
        /// Get the log entry from the method that has formatted message , exception and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="exception">The .NET exception exception from which the log entry has to be created</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            // Caller properties are copied before the exception details. If the caller already
            // supplied a key such as "Exception", "ErrorCode" or "Data", the later Add throws on
            // the duplicate and the entry is lost.
            LogEntry lEntry = GetLogEntry(message, extendedProperties);
            if (exception != null)
            {
                // A null exception leaves the entry's message and properties as the caller gave
                // them.
                AddExceptionDetails(lEntry, exception);
            }

            return lEntry;
        } 

        /// <summary>
        /// Add the PelnetiaException to the extended properties of the log Entry
        /// </summary>
        /// <param name="entry">The log entry to which the exception details has to be added</param>
        /// <param name="exception">The detail of the PelnetiaException to be added to the log entry</param>
        private void AddExtendedProperties(LogEntry entry, PelnetiaException exception)
        {
            if (entry != null)
            {
                if (exception != null)
                {
                    // ErrorResolution is stored only when it has text, while ErrorCode is always
                    // stored.
                    if (!string.IsNullOrEmpty(exception.ErrorResolution))
                    {
                        entry.ExtendedProperties.Add("ErrorResolution", exception.ErrorResolution);
                    }
                    entry.ExtendedProperties.Add("ErrorCode", exception.ErrorCode);
                }
            }
        }

        /// <summary>
        /// Add the management exception to the extended properties of the log entry
        /// </summary>
        /// <param name="entry">The log entry to which the exception details has to be added</param>
        /// <param name="exception">The detail of the management exception  to be added to the log entry</param>
        private void AddExtendedProperties(LogEntry entry, ManagementException exception)
        {
            if (entry != null)
            {
                if (exception != null)
                {
                    if (exception.ErrorInformation != null)
                    {
                        // ErrorInformation is stored as its ToString() text, not as the object
                        // itself.
                        entry.ExtendedProperties.Add("ErrorInformation", exception.ErrorInformation.ToString());
                    }
                    // "ErrorCode" is also the key used for PelnetiaException. Only one branch runs per
                    // exception, so the two never collide on the same entry.
                    entry.ExtendedProperties.Add("ErrorCode", exception.ErrorCode);
                }
            }
        }

        /// <summary>
        /// Add the Fault exception to the extended properties of the log entry
        /// </summary>
        /// <param name="entry">The log entry to which the exception details has to be added</param>
        /// <param name="exception">The detail of the Fault exception to be added to the log entry</param>
        private void AddExtendedProperties(LogEntry entry, FaultException exception)
        {
            // The null checks here run in the reverse order of the sibling overloads. For both
            // nulls the result is the same: nothing is added.
            if (exception != null)
            {
                if (entry != null)
                {
                    // Action is added even when it is null. The Code details are added only when
                    // Code is present.
                    entry.ExtendedProperties.Add("Action", exception.Action);
                    if (exception.Code != null)
                    {
                        entry.ExtendedProperties.Add("Code", exception.Code.Name);
                        // The three flags are stored as the text "True" or "False", not as
                        // booleans.
                        entry.ExtendedProperties.Add("IsPredefinedFault", exception.Code.IsPredefinedFault.ToString());
                        entry.ExtendedProperties.Add("IsReceiverFault", exception.Code.IsReceiverFault.ToString());
                        entry.ExtendedProperties.Add("IsSenderFault", exception.Code.IsSenderFault.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Add the exception  to the extended properties of the log entry
        /// </summary>
        /// <param name="entry">The log entry to which the exception details has to be added</param>
        /// <param name="exception">The detail of the exception to be added to the log entry</param>
        private void AddExceptionDetails(LogEntry entry, Exception exception)
        {
            if (entry != null && exception != null)
            {
                // An exception that was never thrown has no stack trace, so only its message is
                // used.
                if (!string.IsNullOrEmpty(exception.StackTrace))
                {
                    StringBuilder sbText = new StringBuilder(exception.Message);
                    // Example: the message "Disk full" with a trace "at X.Y()" becomes "Disk full"
                    // followed immediately by "at X.Y()" and a line break. No separator is
                    // inserted between the message and the trace.
                    entry.Message = sbText.AppendLine(exception.StackTrace).ToString();
                    sbText = null;
                }
                else
                {
                    entry.Message = exception.Message;
                }
                // This is added for every exception. The type-specific branches below only add
                // extra keys.
                entry.ExtendedProperties.Add("Exception", PelnetiaLoggerUtils.GetFormattedExceptionLog(exception));
                // The branches are exclusive, checked in this order. An exception type deriving
                // from more than one of these would get only the first matching set of keys.
                // FaultException<T> derives from FaultException, so typed faults take the last
                // branch.
                if (exception is PelnetiaException)
                {
                    this.AddExtendedProperties(entry, exception as PelnetiaException);
                }
                else if (exception is ManagementException)
                {
                    this.AddExtendedProperties(entry, exception as ManagementException);
                }
                else if (exception is FaultException)
                {
                    this.AddExtendedProperties(entry, exception as FaultException);
                }
                
                // Data is read for every exception. An exception with no entries still adds a
                // "Data" key, with an empty string as its value.
                if (exception.Data != null)
                {
                    StringBuilder extendonData = new StringBuilder();

                    foreach (System.Collections.DictionaryEntry item in exception.Data)
                    {
                        // Each pair is written as 'key':'value', and a null key or value is shown
                        // as the text Empty. For example, keys a=1 and b=null give
                        // 'a':'1','b':'Empty',
                        extendonData.AppendFormat("'{0}':'{1}',", item.Key != null ? item.Key.ToString() : "Empty", item.Value != null ? item.Value.ToString() : "Empty");
                    }
                    // Only the single trailing comma is removed, so the example above becomes
                    // 'a':'1','b':'Empty'.
                    entry.ExtendedProperties.Add("Data", extendonData.ToString().TrimEnd(new char[] { ',' }));
                }
                // Only the direct inner exception gets its own key here. Any deeper nesting
                // appears only as far as GetFormattedExceptionLog includes it.
                if (exception.InnerException != null)
                {
                    entry.ExtendedProperties.Add("InnerException", PelnetiaLoggerUtils.GetFormattedExceptionLog(exception.InnerException));
                }
            }
        }

        /// <summary>
        /// Get the log entry from the .NET exception object
        /// </summary>
        /// <param name="exception">The .NET exception object from which the log entry has to be generated</param>
        private LogEntry GetLogEntry(Exception exception)
        {
            // Used by the exception-only overloads. The entry starts with no message, and
            // AddExceptionDetails supplies one.
            LogEntry lEntry = new LogEntry();
            lEntry.Categories.Add(JobIDCategory);
            // With a null exception the entry has the job category but no message, and it is still
            // handed to the filters and the writer.
            if (exception != null)
            {
                this.AddExceptionDetails(lEntry, exception);
                return lEntry;
            }
            return lEntry;
        }


        /// <summary>
        /// Get the log entry of type critical error from the method that has formatted message and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetCriticalErrorLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry lEntry = GetLogEntry(message, extendedProperties);
            // Severity is set last, after the base entry is built. Filters in ShouldLog therefore
            // see the final severity.
            lEntry.Severity = TraceEventType.Critical;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type critical error from the method that has  formatted message , exception and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="exception">The .NET exception exception from which the log entry has to be created</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetCriticalErrorLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            // Shares the exception handling of GetLogEntry, so the supplied message is replaced
            // whenever an exception is given.
            LogEntry lEntry = GetLogEntry(message, exception, extendedProperties);
            lEntry.Severity = TraceEventType.Critical;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type critical error from the .NET exception object
        /// </summary>
        /// <param name="exception">The .NET exception object from which the log entry has to be generated</param>
        private LogEntry GetCriticalErrorLogEntry(Exception exception)
        {
            LogEntry lEntry = GetLogEntry(exception);
            lEntry.Severity = TraceEventType.Critical;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type error from the method that has formatted message and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetErrorLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry lEntry = GetLogEntry(message, extendedProperties);
            // The severity-specific builders differ only in the TraceEventType they set. Verbose,
            // Information, Warning, Error and Critical cover every level these public methods
            // emit.
            lEntry.Severity = TraceEventType.Error;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type error from the method that has  formatted message , exception and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="exception">The .NET exception exception from which the log entry has to be created</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetErrorLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry lEntry = GetLogEntry(message, exception, extendedProperties);
            lEntry.Severity = TraceEventType.Error;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type error from the method that has .NET exception object
        /// </summary>
        /// <param name="exception">The .NET exception object from which the log entry has to be generated</param>
        private LogEntry GetErrorLogEntry(Exception exception)
        {
            LogEntry lEntry = GetLogEntry(exception);
            lEntry.Severity = TraceEventType.Error;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type warning from the method that has formatted message and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetWarningLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry lEntry = GetLogEntry(message, extendedProperties);
            lEntry.Severity = TraceEventType.Warning;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type warning from the method that has  formatted message , exception and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="exception">The .NET exception exception from which the log entry has to be created</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetWarningLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry lEntry = GetLogEntry(message, exception, extendedProperties);
            lEntry.Severity = TraceEventType.Warning;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type warning from the .NET exception object
        /// </summary>
        /// <param name="exception">The .NET exception object from which the log entry has to be generated</param>
        private LogEntry GetWarningLogEntry(Exception exception)
        {
            LogEntry lEntry = GetLogEntry(exception);
            lEntry.Severity = TraceEventType.Warning;
            return lEntry;
        }

        /// <summary>
        /// Get the  log entry of type information from the method that has formatted message and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetInformationLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry lEntry = GetLogEntry(message, extendedProperties);
            lEntry.Severity = TraceEventType.Information;
            return lEntry;
        }

        /// <summary>
        /// Get the log of type information entry from the method that has  formatted message , exception and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="exception">The .NET exception exception from which the log entry has to be created</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetInformationLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry lEntry = GetLogEntry(message, exception, extendedProperties);
            lEntry.Severity = TraceEventType.Information;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type information from the method that has .NET exception object
        /// </summary>
        /// <param name="exception">The .NET exception object from which the log entry has to be generated</param>
        private LogEntry GetInformationLogEntry(Exception exception)
        {
            LogEntry lEntry = GetLogEntry(exception);
            lEntry.Severity = TraceEventType.Information;
            return lEntry;
        }

        /// <summary>
        /// Get the  log entry of type verbose from the method that has formatted message and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetVerboseLogEntry(string message, Dictionary<string, object> extendedProperties)
        {
            LogEntry lEntry = GetLogEntry(message, extendedProperties);
            lEntry.Severity = TraceEventType.Verbose;
            return lEntry;
        }

        /// <summary>
        /// Get the log of type verbose entry from the method that has  formatted message , exception and extended properties
        /// </summary>
        /// <param name="message">The message from which the log has to be generated</param>
        /// <param name="exception">The .NET exception exception from which the log entry has to be created</param>
        /// <param name="extendedProperties">The extended information for which the log has to be occurred</param>
        private LogEntry GetVerboseLogEntry(string message, Exception exception = null, Dictionary<string, object> extendedProperties = null)
        {
            LogEntry lEntry = GetLogEntry(message, exception, extendedProperties);
            lEntry.Severity = TraceEventType.Verbose;
            return lEntry;
        }

        /// <summary>
        /// Get the log entry of type verbose from the method that has .NET exception object
        /// </summary>
        /// <param name="exception">The .NET exception object from which the log entry has to be generated</param>
        private LogEntry GetVerboseLogEntry(Exception exception)
        {
            LogEntry lEntry = GetLogEntry(exception);
            lEntry.Severity = TraceEventType.Verbose;
            return lEntry;
        }
        #endregion
    }
}
