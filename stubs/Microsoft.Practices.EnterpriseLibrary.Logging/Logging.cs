// Stand-in for Enterprise Library 5 Logging (Microsoft.Practices.EnterpriseLibrary.Logging):
// log entries, and the writer that routes each entry by its categories to the configured
// category sources and their trace listeners.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// Unlike Enterprise Library's LogEntry, this one has no Priority, Title or machine and process
    /// fields, and its time stamp and thread details are internal and set once in the constructor
    /// rather than public settable properties.
    /// </summary>
    public class LogEntry
    {
        public LogEntry()
        {
            Message = string.Empty;
            Categories = new List<string>();
            Severity = TraceEventType.Information;
            ExtendedProperties = new Dictionary<string, object>();
            TimeStamp = DateTime.UtcNow;
            ThreadName = Thread.CurrentThread.Name;
#pragma warning disable 618
            Win32ThreadId = AppDomain.GetCurrentThreadId();
#pragma warning restore 618
        }

        public string Message { get; set; }
        public ICollection<string> Categories { get; set; }
        public TraceEventType Severity { get; set; }
        public int EventId { get; set; }
        public IDictionary<string, object> ExtendedProperties { get; set; }

        internal DateTime TimeStamp { get; private set; }
        internal string ThreadName { get; private set; }
        internal int Win32ThreadId { get; private set; }

        public override string ToString()
        {
            return new TextFormatter().Format(this);
        }
    }

    /// <summary>
    /// Sends each entry to the category sources named by its categories (the default category when it
    /// has none); a source passes it on to its listeners when the entry's severity meets the source's level.
    /// </summary>
    public class LogWriter : IDisposable
    {
        private Dictionary<string, TraceSource> sources;
        private string defaultCategory;
        private List<TraceListener> listeners;
        private readonly object sync = new object();

        internal LogWriter(Dictionary<string, TraceSource> sources, string defaultCategory, List<TraceListener> listeners)
        {
            this.sources = sources;
            this.defaultCategory = defaultCategory;
            this.listeners = listeners;
        }

        /// <summary>
        /// This stub has no log filters, so only the switch level of each matching source decides
        /// the answer, whereas Enterprise Library's writer also consults its configured filters,
        /// such as the priority and category filters.
        /// </summary>
        public bool ShouldLog(LogEntry log)
        {
            return MatchingSources(log).Any(s => s.Switch.ShouldTrace(log.Severity));
        }

        public void Write(object message)
        {
            Write(new LogEntry { Message = message == null ? string.Empty : message.ToString() });
        }

        public void Write(LogEntry log)
        {
            lock (sync)
            {
                foreach (TraceSource source in MatchingSources(log))
                {
                    source.TraceData(log.Severity, log.EventId, log);
                }
            }
        }

        /// <summary>
        /// An entry whose categories name no configured source is silently dropped, since this stub
        /// has no special sources, whereas Enterprise Library sends such entries to its
        /// unprocessed-category source.
        /// </summary>
        private IEnumerable<TraceSource> MatchingSources(LogEntry log)
        {
            IEnumerable<string> categories = log.Categories.Count > 0 ? log.Categories : new[] { defaultCategory };
            foreach (string category in categories.Distinct())
            {
                TraceSource source;
                if (category != null && sources.TryGetValue(category, out source))
                {
                    yield return source;
                }
            }
        }

        /// <summary>Takes over the sources and listeners of built (the configuration read again) and closes its own.</summary>
        internal void Replace(LogWriter built)
        {
            lock (sync)
            {
                listeners.ForEach(listener => listener.Dispose());
                sources = built.sources;
                defaultCategory = built.defaultCategory;
                listeners = built.listeners;
            }
        }

        public void Dispose()
        {
            foreach (TraceListener listener in listeners)
            {
                listener.Dispose();
            }
        }
    }

    /// <summary>Builds a LogWriter from the "loggingConfiguration" section of a configuration source.</summary>
    public class LogWriterFactory
    {
        private readonly IConfigurationSource configurationSource;

        public LogWriterFactory(IConfigurationSource configurationSource)
        {
            this.configurationSource = configurationSource;
        }

        public LogWriter Create()
        {
            var settings = configurationSource.GetSection(LoggingSettings.SectionName) as LoggingSettings;
            if (settings == null)
            {
                throw new ConfigurationErrorsException("The configuration section '" + LoggingSettings.SectionName + "' was not found.");
            }

            var listeners = new Dictionary<string, TraceListener>();
            foreach (TraceListenerData data in settings.TraceListeners)
            {
                listeners.Add(data.Name, data.BuildTraceListener(settings));
            }

            var sources = new Dictionary<string, TraceSource>();
            foreach (TraceSourceData data in settings.TraceSources)
            {
                var source = new TraceSource(data.Name, data.DefaultLevel);
                source.Listeners.Clear();
                foreach (TraceListenerReferenceData reference in data.TraceListeners)
                {
                    TraceListener listener;
                    if (!listeners.TryGetValue(reference.Name, out listener))
                    {
                        throw new ConfigurationErrorsException("The trace listener '" + reference.Name + "' of category source '" + data.Name + "' is not configured.");
                    }
                    source.Listeners.Add(listener);
                }
                sources.Add(data.Name, source);
            }

            return new LogWriter(sources, settings.DefaultCategory, listeners.Values.ToList());
        }
    }
}
