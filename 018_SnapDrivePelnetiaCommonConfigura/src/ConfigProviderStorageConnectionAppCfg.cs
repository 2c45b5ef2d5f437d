/*
 * Reads and writes the storage connection settings through System.Configuration, opening the file
 * anew for every operation so nothing is cached between calls. Each public load, save and delete
 * does its file work inside Run, which holds one lock for the whole operation and reports failures
 * as ConfigurationException. Saves edit the sections in place, while deletes rebuild the file
 * through WriteStore. The changes an operation made are collected inside the lock and handed to
 * the subscribers by Notify only after the file is written.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    /// <summary>
    /// Keeps the storage connection settings in a .NET configuration file beside the program, one
    /// SettingStorageConnectionAppCfg section per storage system inside one section group, with the
    /// password encrypted. Sections are found by the key of the section (MatchIds). Every change that
    /// is saved or deleted is passed on to the subscribers.
    /// </summary>
    internal sealed class ConfigProviderStorageConnectionAppCfg : IConfigProviderStorageConnection
    {
        internal const string StoreFileName = "StorageConnectionSettings.config";
        private const string SectionGroupName = "storageConnectionSettings";
        private const string SectionNamePrefix = "setting";

        /// <summary>
        /// The only instance, as the constructor is private; its file lies in the program's base
        /// directory.
        /// </summary>
        internal static readonly ConfigProviderStorageConnectionAppCfg Instance =
            new ConfigProviderStorageConnectionAppCfg(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StoreFileName));

        /// <summary>
        /// Guards the file for a whole operation; subscribers use their own lock, so subscribing
        /// never waits on file work.
        /// </summary>
        private readonly object storeLock = new object();
        private readonly List<ConfigStorageConnectionChangeEvent> subscribers = new List<ConfigStorageConnectionChangeEvent>();
        /// <summary>
        /// Given to every setting this provider loads or saves; its ToString gives the file path
        /// used in error messages.
        /// </summary>
        private readonly ConfigSettingPathAppCfg settingPath;

        private ConfigProviderStorageConnectionAppCfg(string storeFile)
        {
            settingPath = new ConfigSettingPathAppCfg(storeFile, this);
        }

        public string DefaultSettingName
        {
            // A stored setting with exactly this name comes back with DefaultSetting set; see
            // ToSetting.
            get { return "Default Setting"; }
        }

        #region Load

        public List<SettingStorageConnection> LoadAllSettings()
        {
            return Run("load", () =>
            {
                var settings = new List<SettingStorageConnection>();
                // No group is created when reading, so a file without the group gives an empty
                // list.
                var group = OpenGroup(OpenStore(), false);
                if (null != group)
                {
                    foreach (var section in Sections(group))
                    {
                        settings.Add(ToSetting(section.Value));
                    }
                }
                return settings;
            });
        }

        public List<SettingStorageConnection> LoadSettings(List<string> storageSystemNames, ConfigOption loadOption = ConfigOption.NoOption)
        {
            return Run("load", () =>
            {
                var settings = new List<SettingStorageConnection>();
                var group = OpenGroup(OpenStore(), false);
                // One result per requested name, in the same order; a missing group makes every
                // name not found.
                foreach (var name in storageSystemNames)
                {
                    var section = Find(group, name);
                    // Without ReturnErrors, NotFound throws, ending the whole load with no list
                    // returned.
                    settings.Add(null != section ? ToSetting(section) : NotFound(name, loadOption));
                }
                return settings;
            });
        }

        public IConfigSetting LoadSetting(IConfigSetting setting)
        {
            var storageConnection = (SettingStorageConnection)setting;
            // ReturnErrors makes a missing setting come back marked failed instead of throwing;
            // one name always gives exactly one entry, so index 0 exists.
            return LoadSettings(new List<string> { storageConnection.StorageSystemName }, ConfigOption.ReturnErrors)[0];
        }

        #endregion

        #region Save

        /// <summary>
        /// Adds a setting whose name is not stored yet and updates the stored one otherwise. A stored
        /// name that differs only in case is a duplicate: it is replaced with IgnoreDupErrors, else the
        /// setting fails. An invalid setting fails; with ReturnErrors a failed setting is marked and the
        /// others are saved, else nothing is saved and the error is thrown.
        /// </summary>
        public void SaveSettings(List<SettingStorageConnection> settings, ConfigOption saveOption = ConfigOption.NoOption)
        {
            var changes = Run("save", () =>
            {
                var changed = new List<KeyValuePair<SettingStorageConnection, ConfigSettingChange>>();
                var store = OpenStore();
                var group = OpenGroup(store, true);
                foreach (var setting in settings)
                {
                    // Each setting is tied to this store and its old error cleared first, so a
                    // reused setting reports only the outcome of this run.
                    setting.SettingPath = settingPath;
                    setting.LastError = null;

                    string description;
                    if (!setting.IsValidForIo(out description))
                    {
                        // With NoOption this throws out of Run before store.Save, so sections
                        // already changed in memory for earlier settings are never written.
                        Fail(setting, new ConfigurationException(description), saveOption);
                        continue;
                    }

                    var section = Find(group, setting.StorageSystemName);
                    if (null == section)
                    {
                        // Example: the store holds "FilerA" and a new "filera" was missed by Find;
                        // without IgnoreDupErrors this fails, with it the stored section is reused
                        // and renamed.
                        var duplicate = FindIgnoreCase(group, setting.StorageSystemName);
                        if (null != duplicate && 0 == (saveOption & ConfigOption.IgnoreDupErrors))
                        {
                            Fail(setting, new ConfigurationException(string.Format(
                                "The storage connection setting '{0}' duplicates the stored setting '{1}'.",
                                setting.StorageSystemName, duplicate.StorageSystemName)), saveOption);
                            continue;
                        }
                        // When no duplicate exists this leaves section null, and the setting is
                        // added below.
                        section = duplicate;
                    }

                    if (null == section)
                    {
                        section = new SettingStorageConnectionAppCfg();
                        FromSetting(setting, section);
                        // Sections are keyed by a generated name, not the storage system name, so
                        // lookups go through MatchIds or the stored name.
                        group.Sections.Add(NewSectionName(group), section);
                        changed.Add(new KeyValuePair<SettingStorageConnection, ConfigSettingChange>(setting, ConfigSettingChange.Add));
                    }
                    else if (!setting.IsSettingsMatch(section) || section.StorageSystemName != setting.StorageSystemName)
                    {
                        FromSetting(setting, section);
                        changed.Add(new KeyValuePair<SettingStorageConnection, ConfigSettingChange>(setting, ConfigSettingChange.Modify));
                    }
                }
                // One save per call, after every setting is handled; Modified writes the changed
                // sections.
                store.Save(ConfigurationSaveMode.Modified);
                return changed;
            });
            // Runs after Run returns, so subscribers hear only of changes already written and the
            // store lock is released; a save that throws announces nothing.
            Notify(changes);
        }

        /// <summary>
        /// Makes the given settings the whole content of the store.
        /// </summary>
        public void SaveAllSettings(List<SettingStorageConnection> settings)
        {
            // Example: the store holds A and B and the settings are B and C; A is deleted, then B
            // is updated if it differs and C is added. Names compare exactly, case included.
            var stale = new List<string>();
            foreach (var stored in LoadAllSettings())
            {
                if (!settings.Exists(s => stored.StorageSystemName == s.StorageSystemName))
                {
                    stale.Add(stored.StorageSystemName);
                }
            }
            // Delete and save are separate locked runs; the deletion is written and announced
            // before SaveSettings, which uses NoOption and so throws on an invalid setting.
            DeleteSettings(stale);
            SaveSettings(settings);
        }

        public void SaveSetting(IConfigSetting setting)
        {
            // Throws InvalidCastException for a setting of another type; errors throw, as NoOption
            // is used.
            SaveSettings(new List<SettingStorageConnection> { (SettingStorageConnection)setting });
        }

        #endregion

        #region Delete

        public List<SettingStorageConnection> DeleteAllSettings(ConfigOption deleteOption = ConfigOption.NoOption)
        {
            var deleted = Run("delete", () =>
            {
                var settings = new List<SettingStorageConnection>();
                foreach (var section in Sections(OpenGroup(OpenStore(), false)))
                {
                    settings.Add(ToSetting(section.Value));
                }
                // The file is rewritten with an empty group even when it had none; the removed
                // settings are returned and each is announced as Remove.
                WriteStore(new List<SettingStorageConnectionAppCfg>());
                return settings;
            });
            Notify(Changes(deleted, ConfigSettingChange.Remove));
            return deleted;
        }

        public List<SettingStorageConnection> DeleteSettings(List<string> storageSystemNames, ConfigOption deleteOption = ConfigOption.NoOption)
        {
            var results = Run("delete", () =>
            {
                var settings = new List<SettingStorageConnection>();
                // A working list of every stored section; found names are taken out of it, and the
                // remainder is written back as the whole store.
                var kept = Sections(OpenGroup(OpenStore(), false)).ConvertAll(section => section.Value);
                foreach (var name in storageSystemNames)
                {
                    // A name given twice is found only the first time, as its section is already
                    // removed; the second occurrence becomes a not-found entry.
                    var section = kept.Find(s => s.MatchIds(name));
                    if (null == section)
                    {
                        settings.Add(NotFound(name, deleteOption));
                        continue;
                    }
                    settings.Add(ToSetting(section));
                    kept.Remove(section);
                }
                // Written even when nothing was removed, which rewrites the same content.
                WriteStore(kept);
                return settings;
            });
            // Only entries that were really removed are announced; not-found entries carry an
            // error.
            Notify(Changes(results.FindAll(s => !s.IsFailed), ConfigSettingChange.Remove));
            return results;
        }

        public void DeleteSetting(IConfigSetting setting)
        {
            // NoOption makes a setting that is not stored throw.
            DeleteSettings(new List<string> { ((SettingStorageConnection)setting).StorageSystemName });
        }

        #endregion

        #region Change notification

        public bool SubscribeToChangeNotification(ConfigStorageConnectionChangeEvent callback)
        {
            lock (subscribers)
            {
                // Null and an already registered callback are refused with false, so each callback
                // is called once per change.
                if (null == callback || subscribers.Contains(callback))
                {
                    return false;
                }
                subscribers.Add(callback);
                return true;
            }
        }

        public bool UnsubscribeToChangeNotification(ConfigStorageConnectionChangeEvent callback)
        {
            lock (subscribers)
            {
                return subscribers.Remove(callback);
            }
        }

        public void NotifySettingChanged(ConfigSettingBase setting, ConfigSettingChange change)
        {
            ConfigStorageConnectionChangeEvent[] callbacks;
            lock (subscribers)
            {
                // Callbacks run on a copy taken under the lock, so a callback can subscribe or
                // unsubscribe without changing the list being walked.
                callbacks = subscribers.ToArray();
            }
            foreach (var callback in callbacks)
            {
                // A setting of another type reaches the callbacks as null; an exception from one
                // callback stops delivery of this change to the callbacks after it.
                callback(setting as SettingStorageConnection, change);
            }
        }

        /// <summary>
        /// The store is already written when the subscribers hear of a change, so a subscriber that
        /// fails is logged and does not fail the operation. The store holds the standalone settings,
        /// so each change is announced for that mode, as StorageSystemManager marks the ones it loads.
        /// </summary>
        private void Notify(List<KeyValuePair<SettingStorageConnection, ConfigSettingChange>> changes)
        {
            foreach (var change in changes)
            {
                try
                {
                    // Changes the caller's own setting object, as the pairs hold the same
                    // instances that were saved or returned.
                    change.Key.SdwMode = SnapDriveMode.CommandLine;
                    NotifySettingChanged(change.Key, change.Value);
                }
                catch (Exception ex)
                {
                    // The loop goes on with the next change after a failure.
                    PelnetiaLogger.LogError(string.Format("Change notification for storage connection setting '{0}' failed", change.Key.StorageSystemName), ex);
                }
            }
        }

        private static List<KeyValuePair<SettingStorageConnection, ConfigSettingChange>> Changes(List<SettingStorageConnection> settings, ConfigSettingChange change)
        {
            return settings.ConvertAll(s => new KeyValuePair<SettingStorageConnection, ConfigSettingChange>(s, change));
        }

        #endregion

        #region Store access

        /// <summary>
        /// Runs one operation on the store under the store lock; any failure other than a
        /// ConfigurationException is given as one, with the failure inside.
        /// </summary>
        private T Run<T>(string operation, Func<T> action)
        {
            // The lock covers the file reads and the write, so two operations in this process
            // never interleave on the file.
            lock (storeLock)
            {
                try
                {
                    return action();
                }
                catch (ConfigurationException)
                {
                    // Errors already of this type, such as those from Fail and NotFound, keep
                    // their message and inner exception.
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ConfigurationException(string.Format(
                        "Failed to {0} the storage connection settings in '{1}': {2}", operation, settingPath, ex.Message), ex);
                }
            }
        }

        private System.Configuration.Configuration OpenStore()
        {
            var map = new ExeConfigurationFileMap { ExeConfigFilename = settingPath.SettingsPath };
            // Opened fresh on every call, so each operation sees the file as last written.
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }

        private static ConfigurationSectionGroup OpenGroup(System.Configuration.Configuration store, bool create)
        {
            var group = store.GetSectionGroup(SectionGroupName);
            // Only the save paths ask for creation; readers get null for a file without the group.
            if (null == group && create)
            {
                group = new ConfigurationSectionGroup();
                store.SectionGroups.Add(SectionGroupName, group);
            }
            return group;
        }

        private static List<KeyValuePair<string, SettingStorageConnectionAppCfg>> Sections(ConfigurationSectionGroup group)
        {
            var sections = new List<KeyValuePair<string, SettingStorageConnectionAppCfg>>();
            if (null != group)
            {
                foreach (string key in group.Sections.Keys)
                {
                    // Sections of any other type in the group are skipped.
                    var section = group.Sections[key] as SettingStorageConnectionAppCfg;
                    if (null != section)
                    {
                        sections.Add(new KeyValuePair<string, SettingStorageConnectionAppCfg>(key, section));
                    }
                }
            }
            return sections;
        }

        private static SettingStorageConnectionAppCfg Find(ConfigurationSectionGroup group, string storageSystemName)
        {
            foreach (var section in Sections(group))
            {
                if (section.Value.MatchIds(storageSystemName))
                {
                    return section.Value;
                }
            }
            return null;
        }

        private static SettingStorageConnectionAppCfg FindIgnoreCase(ConfigurationSectionGroup group, string storageSystemName)
        {
            foreach (var section in Sections(group))
            {
                if (0 == string.Compare(section.Value.StorageSystemName, storageSystemName, StringComparison.OrdinalIgnoreCase))
                {
                    return section.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes a store that holds only the given sections. The file is written anew, as the
        /// configuration classes of Mono do not take a section out of a file.
        /// </summary>
        private void WriteStore(List<SettingStorageConnectionAppCfg> sections)
        {
            var file = settingPath.SettingsPath;
            var newFile = file + ".new";
            // A temporary file left by a failed earlier write is removed first; File.Delete does
            // not throw when the file is missing.
            File.Delete(newFile);
            var store = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = newFile }, ConfigurationUserLevel.None);
            var group = OpenGroup(store, true);
            foreach (var section in sections)
            {
                // A section read from one configuration cannot be added to another, so each one is
                // copied; Password is carried as stored cipher text, not re-encrypted.
                var copy = new SettingStorageConnectionAppCfg
                {
                    StorageSystemName = section.StorageSystemName,
                    UserName = section.UserName,
                    Password = section.Password,
                    Port = section.Port,
                    Timeout = section.Timeout,
                    Protocol = section.Protocol
                };
                group.Sections.Add(NewSectionName(group), copy);
            }
            store.Save(ConfigurationSaveMode.Modified);
            // The original file is replaced only after the new one is saved; if saving fails, the
            // original stays as it was.
            File.Copy(newFile, file, true);
            File.Delete(newFile);
        }

        private static string NewSectionName(ConfigurationSectionGroup group)
        {
            // Lowest unused number: with setting1 and setting3 present, the new key is setting2.
            var index = 1;
            while (null != group.Sections.Get(SectionNamePrefix + index))
            {
                index++;
            }
            return SectionNamePrefix + index;
        }

        #endregion

        #region Conversion

        private SettingStorageConnection ToSetting(SettingStorageConnectionAppCfg section)
        {
            // The password is decrypted with the section's own user name, the one FromSetting
            // encrypted it with.
            var setting = new SettingStorageConnection(
                section.StorageSystemName,
                section.UserName,
                ConfigEncryption.DecryptPassword(ConfigEncryption.EncryptionType.SdwPelnetia, section.UserName, section.Password),
                (ushort)section.Port,
                section.Protocol,
                section.Timeout);
            setting.DefaultSetting = (section.StorageSystemName == DefaultSettingName);
            setting.SettingPath = settingPath;
            return setting;
        }

        private static void FromSetting(SettingStorageConnection setting, SettingStorageConnectionAppCfg section)
        {
            section.StorageSystemName = setting.StorageSystemName;
            section.UserName = setting.UserName;
            // The password is encrypted with the new user name in the same step, so the name and
            // the key of the password stay matched.
            section.Password = ConfigEncryption.EncryptPassword((int)ConfigEncryption.EncryptionType.SdwPelnetia, setting.UserName, setting.Password);
            section.Port = setting.Port;
            section.Timeout = setting.Timeout;
            section.Protocol = setting.Protocol;
        }

        /// <summary>
        /// The setting for a name that is not stored: marked failed with a KeyNotFoundException inside
        /// its error with ReturnErrors, thrown otherwise.
        /// </summary>
        private SettingStorageConnection NotFound(string storageSystemName, ConfigOption option)
        {
            var message = string.Format("The storage connection setting '{0}' was not found in '{1}'.", storageSystemName, settingPath);
            // A blank setting that carries only the requested name, so callers can tell which
            // entry failed.
            var setting = new SettingStorageConnection();
            setting.StorageSystemName = storageSystemName;
            Fail(setting, new ConfigurationException(message, new KeyNotFoundException(message)), option);
            return setting;
        }

        private static void Fail(SettingStorageConnection setting, ConfigurationException error, ConfigOption option)
        {
            // ReturnErrors is tested as a bit, so it may be combined with IgnoreDupErrors.
            if (0 == (option & ConfigOption.ReturnErrors))
            {
                throw error;
            }
            setting.LastError = error;
        }

        #endregion
    }

    /// <summary>
    /// The configuration file of the storage connection provider.
    /// </summary>
    internal sealed class ConfigSettingPathAppCfg : IConfigSettingPath
    {
        public ConfigSettingPathAppCfg(string settingsPath, IConfigSettingProvider provider)
        {
            SettingsPath = settingsPath;
            ConfigProvider = provider;
        }

        public string SettingsPath { get; private set; }

        public object SettingsBasePath
        {
            // The folder of the file; IsValid requires it to exist.
            get { return Path.GetDirectoryName(SettingsPath); }
        }

        public bool ClusterWide
        {
            get { return false; }
        }

        public IConfigSettingProvider ConfigProvider { get; private set; }

        public bool IsValid(out string description)
        {
            description = string.Empty;
            // Only the folder is checked; the file itself may be missing.
            if (string.IsNullOrEmpty(SettingsPath) || !Directory.Exists(Path.GetDirectoryName(SettingsPath)))
            {
                description = string.Format("The folder of the configuration file '{0}' does not exist.", SettingsPath);
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            return SettingsPath;
        }
    }
}
