// Stand-in for Enterprise Library 5 Logging formatters (Microsoft.Practices.EnterpriseLibrary.Logging.Formatters):
// the formatter contract and the template-based text formatter.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
    public interface ILogFormatter
    {
        string Format(LogEntry log);
    }

    /// <summary>
    /// Fills a template's tokens from the entry: {timestamp} or {timestamp(format)} ("local" or
    /// "local:format" for local time), {message}, {category}, {eventid}, {severity}, {localMachine},
    /// {localAppDomain}, {localProcessId}, {localProcessName}, {threadName}, {win32ThreadId},
    /// {keyvalue(key)}, {dictionary(... {key} ... {value} ...)}, {newline} and {tab}. Other text stays.
    /// </summary>
    [ConfigurationElementType(typeof(TextFormatterData))]
    public class TextFormatter : ILogFormatter
    {
        /// <summary>
        /// Enterprise Library's default template also carries Priority and Title lines, but this
        /// stub's template has neither, as its LogEntry has no such fields.
        /// </summary>
        public const string DefaultTextFormat =
            "Timestamp: {timestamp}{newline}Message: {message}{newline}Category: {category}{newline}EventId: {eventid}{newline}" +
            "Severity: {severity}{newline}Machine: {localMachine}{newline}App Domain: {localAppDomain}{newline}" +
            "ProcessId: {localProcessId}{newline}Process Name: {localProcessName}{newline}Thread Name: {threadName}{newline}" +
            "Win32 ThreadId:{win32ThreadId}{newline}Extended Properties: {dictionary({key} - {value}{newline})}";

        private static readonly Regex DictionaryToken = new Regex(@"\{dictionary\((.*?)\)\}", RegexOptions.Singleline);
        private static readonly Regex Token = new Regex(@"\{(\w+)(?:\(([^)]*)\))?\}");

        private readonly string template;

        public TextFormatter() : this(DefaultTextFormat)
        {
        }

        public TextFormatter(string template)
        {
            this.template = string.IsNullOrEmpty(template) ? DefaultTextFormat : template;
        }

        public string Format(LogEntry log)
        {
            string text = DictionaryToken.Replace(template, m => string.Concat(
                log.ExtendedProperties.Select(p => m.Groups[1].Value.Replace("{key}", p.Key).Replace("{value}", Convert.ToString(p.Value, CultureInfo.CurrentCulture)))));
            return Token.Replace(text, m => Value(log, m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value : null) ?? m.Value);
        }

        private static string Value(LogEntry log, string token, string argument)
        {
            switch (token)
            {
                case "timestamp":
                    DateTime time = log.TimeStamp;
                    string format = argument;
                    if (argument != null && argument.StartsWith("local", StringComparison.Ordinal))
                    {
                        time = time.ToLocalTime();
                        format = argument.Length > 6 ? argument.Substring(6) : null;
                    }
                    return string.IsNullOrEmpty(format) ? time.ToString(CultureInfo.CurrentCulture) : time.ToString(format, CultureInfo.CurrentCulture);
                case "message":
                    return log.Message;
                case "category":
                    return string.Join(", ", log.Categories);
                case "eventid":
                    return log.EventId.ToString(CultureInfo.CurrentCulture);
                case "severity":
                    return log.Severity.ToString();
                case "localMachine":
                    return Environment.MachineName;
                case "localAppDomain":
                    return AppDomain.CurrentDomain.FriendlyName;
                case "localProcessId":
                    return Process.GetCurrentProcess().Id.ToString(CultureInfo.CurrentCulture);
                case "localProcessName":
                    return Process.GetCurrentProcess().ProcessName;
                case "threadName":
                    return log.ThreadName ?? string.Empty;
                case "win32ThreadId":
                    return log.Win32ThreadId.ToString(CultureInfo.CurrentCulture);
                case "keyvalue":
                    object value;
                    return argument != null && log.ExtendedProperties.TryGetValue(argument, out value) ? Convert.ToString(value, CultureInfo.CurrentCulture) : string.Empty;
                case "newline":
                    return Environment.NewLine;
                case "tab":
                    return "\t";
                // Tokens this stub does not know, such as {title}, {priority} or {machine}, come
                // back null and so stay in the output exactly as written, whereas Enterprise
                // Library's TextFormatter fills them from the entry.
                default:
                    return null;
            }
        }
    }
}
