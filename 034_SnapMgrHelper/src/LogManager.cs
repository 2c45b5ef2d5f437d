namespace SnapMgrHelper
{
    using System;
    using System.Linq;
    using SMCoreContracts;
    using SnapMgrContracts;

    /// <summary>
    /// The SnapManager helpers' logging calls, written to the plug-in's log through LogUtility.
    /// </summary>
    public static class LogManager
    {
        public static void Log(string message)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, message);
        }

        public static void Log(Exception ex)
        {
            LogUtility.WriteLog(eLogLevel.Error, ex.ToString());
        }

        public static void Log(eLogLevel level, string format, params object[] args)
        {
            LogUtility.WriteLog(level, format, args);
        }

        public static void LogEx(Exception ex)
        {
            LogUtility.WriteLog(eLogLevel.Error, ex == null ? string.Empty : ex.ToString());
        }

        public static void LogEx(string message, Exception ex)
        {
            LogUtility.WriteLog(eLogLevel.Error, message + (ex == null ? string.Empty : ex.ToString()));
        }

        /// <summary>
        /// Writes an error for the report of an operation, followed by the entries of the context
        /// when one is given.
        /// </summary>
        public static void LogReport(string message, SmContext context)
        {
            if (context != null && context.Context != null && context.Context.Data != null)
            {
                message = message + " [" + string.Join(", ", context.Context.Data.Select(entry => entry.Key + "=" + entry.Value)) + "]";
            }
            LogUtility.WriteLog(eLogLevel.Error, message);
        }
    }
}
