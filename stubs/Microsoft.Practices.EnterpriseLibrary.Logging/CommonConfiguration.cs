// Stand-in for Enterprise Library 5 Common (Microsoft.Practices.EnterpriseLibrary.Common.Configuration):
// the container that hands out the LogWriter configured in the application's config file, the
// configuration sources and builder, and the attribute that ties a type to its configuration data class.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    /// <summary>Names the configuration data class that describes the attributed type in a config file.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType)
        {
            ConfigurationType = configurationType;
        }

        public Type ConfigurationType { get; private set; }
    }

    public interface IConfigurationSource
    {
        ConfigurationSection GetSection(string sectionName);
        void Add(string sectionName, ConfigurationSection configurationSection);
    }

    /// <summary>Configuration sections kept in memory by name.</summary>
    public class DictionaryConfigurationSource : IConfigurationSource
    {
        private readonly Dictionary<string, ConfigurationSection> sections = new Dictionary<string, ConfigurationSection>();

        public ConfigurationSection GetSection(string sectionName)
        {
            ConfigurationSection section;
            return sections.TryGetValue(sectionName, out section) ? section : null;
        }

        public void Add(string sectionName, ConfigurationSection configurationSection)
        {
            sections[sectionName] = configurationSection;
        }
    }

    /// <summary>Collects sections and writes them into a configuration source, replacing sections of the same name.</summary>
    public class ConfigurationSourceBuilder
    {
        private readonly Dictionary<string, ConfigurationSection> sections = new Dictionary<string, ConfigurationSection>();

        public void AddSection(string sectionName, ConfigurationSection section)
        {
            sections.Add(sectionName, section);
        }

        public void UpdateConfigurationWithReplace(IConfigurationSource source)
        {
            foreach (var section in sections)
            {
                source.Add(section.Key, section.Value);
            }
        }
    }

    /// <summary>
    /// Hands out the LogWriter described by the "loggingConfiguration" section of the application's
    /// config file; it is built on first request and shared afterwards, and takes the section anew
    /// whenever the file changes (as Enterprise Library's configuration source watches it).
    /// </summary>
    public sealed class EnterpriseLibraryContainer
    {
        private static readonly EnterpriseLibraryContainer current = new EnterpriseLibraryContainer();
        private readonly object sync = new object();
        private LogWriter logWriter;
        private FileSystemWatcher watcher;

        public static EnterpriseLibraryContainer Current
        {
            get { return current; }
        }

        public T GetInstance<T>()
        {
            if (typeof(T) != typeof(LogWriter))
            {
                throw new InvalidOperationException("No configuration is registered for type " + typeof(T).FullName + ".");
            }
            lock (sync)
            {
                if (logWriter == null)
                {
                    logWriter = Create(ConfigurationManager.GetSection(LoggingSettings.SectionName) as ConfigurationSection);
                    string file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                    if (File.Exists(file))
                    {
                        watcher = new FileSystemWatcher(Path.GetDirectoryName(file), Path.GetFileName(file));
                        watcher.Changed += (sender, e) => Reload(file);
                        watcher.EnableRaisingEvents = true;
                    }
                }
                return (T)(object)logWriter;
            }
        }

        private static LogWriter Create(ConfigurationSection section)
        {
            var source = new DictionaryConfigurationSource();
            source.Add(LoggingSettings.SectionName, section);
            return new LogWriterFactory(source).Create();
        }

        private void Reload(string file)
        {
            lock (sync)
            {
                try
                {
                    // Read from the file itself: Mono's ConfigurationManager.RefreshSection does nothing.
                    var map = new ExeConfigurationFileMap { ExeConfigFilename = file };
                    logWriter.Replace(Create(ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection(LoggingSettings.SectionName)));
                }
                catch (ConfigurationErrorsException)
                {
                    // A file read while it is still being written is taken at its next change.
                }
            }
        }
    }
}
