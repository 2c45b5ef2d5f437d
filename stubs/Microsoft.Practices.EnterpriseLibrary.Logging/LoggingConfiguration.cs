// Stand-in for Enterprise Library 5 Logging configuration (Microsoft.Practices.EnterpriseLibrary.Logging.Configuration):
// the "loggingConfiguration" section with its listeners, formatters and category sources, readable from
// and savable to a config file and buildable in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    /// <summary>
    /// Unlike Enterprise Library's section, this one reads no logFilters or specialSources elements
    /// and no tracingEnabled or logWarningsWhenNoCategoriesMatch attributes. A writer built from it
    /// therefore never filters entries by priority or category, and it has no all-events,
    /// unprocessed or errors sources.
    /// </summary>
    public class LoggingSettings : ConfigurationSection
    {
        public const string SectionName = "loggingConfiguration";

        [ConfigurationProperty("defaultCategory", DefaultValue = "General")]
        public string DefaultCategory
        {
            get { return (string)this["defaultCategory"]; }
        }

        [ConfigurationProperty("listeners")]
        public NamedElementCollection<TraceListenerData> TraceListeners
        {
            get { return (NamedElementCollection<TraceListenerData>)this["listeners"]; }
        }

        [ConfigurationProperty("formatters")]
        public NamedElementCollection<FormatterData> Formatters
        {
            get { return (NamedElementCollection<FormatterData>)this["formatters"]; }
        }

        [ConfigurationProperty("categorySources")]
        public NamedElementCollection<TraceSourceData> TraceSources
        {
            get { return (NamedElementCollection<TraceSourceData>)this["categorySources"]; }
        }
    }

    public class NamedConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        internal void Deserialize(XmlReader reader)
        {
            DeserializeElement(reader, false);
        }
    }

    /// <summary>
    /// A collection of &lt;add name="..."/&gt; elements. An element's class is its "listenerDataType"
    /// attribute, else the class named by ConfigurationElementTypeAttribute on its "type", else T.
    /// </summary>
    public class NamedElementCollection<T> : ConfigurationElementCollection, IEnumerable<T>
        where T : NamedConfigurationElement, new()
    {
        public void Add(T element)
        {
            BaseAdd(element, true);
        }

        public T Get(string name)
        {
            return (T)BaseGet(name);
        }

        public new IEnumerator<T> GetEnumerator()
        {
            foreach (T element in (IEnumerable)this)
            {
                yield return element;
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((NamedConfigurationElement)element).Name;
        }

        protected override bool OnDeserializeUnrecognizedElement(string elementName, XmlReader reader)
        {
            if (elementName != AddElementName)
            {
                return base.OnDeserializeUnrecognizedElement(elementName, reader);
            }

            Type elementType = typeof(T);
            string dataTypeName = reader.GetAttribute("listenerDataType");
            string typeName = reader.GetAttribute("type");
            if (!string.IsNullOrEmpty(dataTypeName))
            {
                elementType = Type.GetType(dataTypeName, true);
            }
            else if (!string.IsNullOrEmpty(typeName))
            {
                var attribute = (ConfigurationElementTypeAttribute)Attribute.GetCustomAttribute(
                    Type.GetType(typeName, true), typeof(ConfigurationElementTypeAttribute));
                if (attribute != null)
                {
                    elementType = attribute.ConfigurationType;
                }
            }

            var element = (T)Activator.CreateInstance(elementType);
            using (var elementReader = XmlReader.Create(new StringReader(reader.ReadOuterXml())))
            {
                elementReader.MoveToContent();
                element.Deserialize(elementReader);
            }
            BaseAdd(element, true);
            return true;
        }

        /// <summary>
        /// Saving copies the elements themselves: the base would rebuild each one as a T and lose the
        /// attributes of its own class.
        /// </summary>
        protected override void Unmerge(ConfigurationElement sourceElement, ConfigurationElement parentElement, ConfigurationSaveMode saveMode)
        {
            foreach (T element in (NamedElementCollection<T>)sourceElement)
            {
                BaseAdd(element, true);
            }
        }
    }

    public class NameTypeConfigurationElement : NamedConfigurationElement
    {
        [ConfigurationProperty("type")]
        public string TypeName
        {
            get { return (string)this["type"]; }
            set { this["type"] = value; }
        }
    }

    public class TraceListenerData : NameTypeConfigurationElement
    {
        [ConfigurationProperty("listenerDataType")]
        public string ListenerDataTypeName
        {
            get { return (string)this["listenerDataType"]; }
            set { this["listenerDataType"] = value; }
        }

        [ConfigurationProperty("traceOutputOptions", DefaultValue = TraceOptions.None)]
        public TraceOptions TraceOutputOptions
        {
            get { return (TraceOptions)this["traceOutputOptions"]; }
            set { this["traceOutputOptions"] = value; }
        }

        [ConfigurationProperty("filter", DefaultValue = SourceLevels.All)]
        public SourceLevels Filter
        {
            get { return (SourceLevels)this["filter"]; }
            set { this["filter"] = value; }
        }

        internal TraceListener BuildTraceListener(LoggingSettings settings)
        {
            TraceListener listener = CreateListener(settings);
            listener.Name = Name;
            listener.TraceOutputOptions = TraceOutputOptions;
            listener.Filter = new EventTypeFilter(Filter);
            return listener;
        }

        internal virtual TraceListener CreateListener(LoggingSettings settings)
        {
            throw new ConfigurationErrorsException("The trace listener '" + Name + "' has no supported listener data type.");
        }
    }

    public class FlatFileTraceListenerData : TraceListenerData
    {
        public FlatFileTraceListenerData()
        {
        }

        public FlatFileTraceListenerData(string name, string fileName, string header, string footer, string formatterName, TraceOptions traceOutputOptions)
        {
            Name = name;
            TypeName = typeof(FlatFileTraceListener).AssemblyQualifiedName;
            ListenerDataTypeName = GetType().AssemblyQualifiedName;
            FileName = fileName;
            Header = header;
            Footer = footer;
            Formatter = formatterName;
            TraceOutputOptions = traceOutputOptions;
        }

        [ConfigurationProperty("fileName", IsRequired = true)]
        public string FileName
        {
            get { return (string)this["fileName"]; }
            set { this["fileName"] = value; }
        }

        [ConfigurationProperty("header", DefaultValue = "")]
        public string Header
        {
            get { return (string)this["header"]; }
            set { this["header"] = value; }
        }

        [ConfigurationProperty("footer", DefaultValue = "")]
        public string Footer
        {
            get { return (string)this["footer"]; }
            set { this["footer"] = value; }
        }

        [ConfigurationProperty("formatter")]
        public string Formatter
        {
            get { return (string)this["formatter"]; }
            set { this["formatter"] = value; }
        }

        /// <summary>A formatter name that the settings do not hold leaves the listener with the entry's own text.</summary>
        internal ILogFormatter BuildFormatter(LoggingSettings settings)
        {
            FormatterData data = string.IsNullOrEmpty(Formatter) ? null : settings.Formatters.Get(Formatter);
            return data == null ? null : data.BuildFormatter();
        }

        internal override TraceListener CreateListener(LoggingSettings settings)
        {
            return new FlatFileTraceListener(FileName, Header, Footer, BuildFormatter(settings));
        }
    }

    /// <summary>
    /// Only size-based rolling can be configured in this stub, whereas Enterprise Library's rolling
    /// listener data also takes rollInterval, rollFileExistsBehavior and timeStampPattern.
    /// </summary>
    public class RollingFlatFileTraceListenerData : FlatFileTraceListenerData
    {
        [ConfigurationProperty("rollSizeKB", DefaultValue = 0)]
        public int RollSizeKB
        {
            get { return (int)this["rollSizeKB"]; }
            set { this["rollSizeKB"] = value; }
        }

        [ConfigurationProperty("maxArchivedFiles", DefaultValue = 0)]
        public int MaxArchivedFiles
        {
            get { return (int)this["maxArchivedFiles"]; }
            set { this["maxArchivedFiles"] = value; }
        }

        internal override TraceListener CreateListener(LoggingSettings settings)
        {
            return new RollingFlatFileTraceListener(FileName, Header, Footer, BuildFormatter(settings), RollSizeKB, MaxArchivedFiles);
        }
    }

    public class TraceSourceData : NamedConfigurationElement
    {
        public TraceSourceData()
        {
        }

        public TraceSourceData(string name, SourceLevels defaultLevel)
        {
            Name = name;
            DefaultLevel = defaultLevel;
        }

        [ConfigurationProperty("switchValue", DefaultValue = SourceLevels.All)]
        public SourceLevels DefaultLevel
        {
            get { return (SourceLevels)this["switchValue"]; }
            set { this["switchValue"] = value; }
        }

        [ConfigurationProperty("listeners")]
        public NamedElementCollection<TraceListenerReferenceData> TraceListeners
        {
            get { return (NamedElementCollection<TraceListenerReferenceData>)this["listeners"]; }
        }
    }

    public class TraceListenerReferenceData : NamedConfigurationElement
    {
        public TraceListenerReferenceData()
        {
        }

        public TraceListenerReferenceData(string name)
        {
            Name = name;
        }
    }

    public class FormatterData : NameTypeConfigurationElement
    {
        internal virtual ILogFormatter BuildFormatter()
        {
            throw new ConfigurationErrorsException("The formatter '" + Name + "' has no supported formatter data type.");
        }
    }

    public class TextFormatterData : FormatterData
    {
        [ConfigurationProperty("template", DefaultValue = TextFormatter.DefaultTextFormat)]
        public string Template
        {
            get { return (string)this["template"]; }
            set { this["template"] = value; }
        }

        internal override ILogFormatter BuildFormatter()
        {
            return new TextFormatter(Template);
        }
    }

    /// <summary>
    /// A formatter of the project's own type: every attribute besides name and type is handed to the
    /// type's NameValueCollection constructor.
    /// </summary>
    public class CustomFormatterData : FormatterData
    {
        private readonly NameValueCollection attributes = new NameValueCollection();

        protected override bool OnDeserializeUnrecognizedAttribute(string name, string value)
        {
            attributes[name] = value;
            return true;
        }

        protected override bool SerializeElement(XmlWriter writer, bool serializeCollectionKey)
        {
            bool written = base.SerializeElement(writer, serializeCollectionKey);
            if (writer != null)
            {
                foreach (string key in attributes.AllKeys)
                {
                    writer.WriteAttributeString(key, attributes[key]);
                }
            }
            return written || attributes.Count > 0;
        }

        internal override ILogFormatter BuildFormatter()
        {
            return (ILogFormatter)Activator.CreateInstance(Type.GetType(TypeName, true), attributes);
        }
    }
}
