/*
 * Turns an exception into log text with one labelled line each for its message, source, help link
 * and stack trace, leaving out any field that is null or empty.
 */
using System;
using System.Text;

namespace SnapDrive.Pelnetia.Common.Logging
{

    /// <summary>
    /// Common logging utilities 
    /// </summary>
    internal sealed class PelnetiaLoggerUtils
    {
        /// <summary>
        /// Returns a string of formatted exception
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns>string</returns>
        public static string GetFormattedExceptionLog(Exception ex)
        {
            // A null exception yields an empty string rather than throwing.
            if (ex == null)
                return string.Empty;

            StringBuilder exceptionLog = new StringBuilder();

            if (ex.Message != String.Empty && ex.Message != null)
                exceptionLog.AppendFormat("Message    : {0}\r\n", ex.Message);

            if (ex.Source != String.Empty && ex.Source != null)
                exceptionLog.AppendFormat("Source     : {0}\r\n", ex.Source);

            if (ex.HelpLink != String.Empty && ex.HelpLink != null)
                exceptionLog.AppendFormat("HelpLink   : {0}\r\n", ex.HelpLink);

            // The stack trace comes last with no line break after it, so an exception carrying
            // only a message gives just the Message line ending in CRLF.
            if (ex.StackTrace != String.Empty && ex.StackTrace != null)
                exceptionLog.AppendFormat("StackTrace : {0}", ex.StackTrace);

            return exceptionLog.ToString();
        }
    }
}
