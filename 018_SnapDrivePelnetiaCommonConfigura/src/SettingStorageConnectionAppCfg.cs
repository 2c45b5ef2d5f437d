/*
 * Defines storage connection settings as a .NET ConfigurationSection, so each property lives in
 * the section's keyed property bag and is checked by its validators when the framework validates
 * the section. ConfigSettingBaseRepository adds an abstract way to match entries by identifier,
 * which SettingStorageConnectionAppCfg answers with StorageSystemName.
 */
using System.Configuration;
using System.Security;
using System.Xml.Serialization;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    /// <summary>
    /// Implementations decide what identifies a setting; both overloads compare against that
    /// identifier.
    /// </summary>
    public abstract class ConfigSettingBaseRepository : ConfigurationSection
    {
        public abstract bool MatchIds(ConfigSettingBaseRepository settingToMatch);
        public abstract bool MatchIds(string settingIdToMatch);
    }

    /// <summary>
    /// This class acts as an adapter for the ConfigurationSection for the settings used
    /// both at Client (C#) and PELNETIA(C++) sides.
    /// This class is annotated with Configuration section annotations to achieve less coding and 
    /// provide other benefits that the .Net framework provides 
    /// (input validations, setting defaults etc).
    /// </summary>
    public class SettingStorageConnectionAppCfg : ConfigSettingBaseRepository
    {
        /// <summary>
        /// StorageSystemName is the key, and its default "unknown" satisfies the minimum length of
        /// 1.
        /// </summary>
        [ConfigurationProperty("StorageSystemName", IsKey = true, IsRequired = true, DefaultValue = "unknown")]
        [StringValidator(MinLength = 1, MaxLength = 10000)]
        public string StorageSystemName
        {
            get { return (string)this["StorageSystemName"]; }
            set { this["StorageSystemName"] = value; }
        }
        
        /// <summary>
        /// A minimum length of 0 lets the empty default pass validation;
        /// SettingStorageConnection.IsSettingsMatch decrypts this text before comparing it, so it
        /// holds the password in encrypted form.
        /// </summary>
        [ConfigurationProperty("Password",
            IsKey = false, IsRequired = true, DefaultValue = "")]
        [StringValidator(MinLength = 0, MaxLength = 256)]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }

        [ConfigurationProperty("Port",
            IsKey = false, IsRequired = true, DefaultValue = 443)]
        [IntegerValidator(MinValue = 0, MaxValue = 100000,
            ExcludeRange = false)]
        public int Port
        {
            get { return (int)this["Port"]; }
            set { this["Port"] = value; }
        }

        [ConfigurationProperty("Timeout",
            IsKey = false, IsRequired = true,
            DefaultValue = 60000)]
        [IntegerValidator(MinValue = 0,
            MaxValue = 2147483647, ExcludeRange = false)]
        public int Timeout
        {
            get { return (int)this["Timeout"]; }
            set { this["Timeout"] = value; }
        }

        /// <summary>
        /// The property is named Protocol but is stored under the key TransportType, which is the
        /// name that appears in the configuration.
        /// </summary>
        [ConfigurationProperty("TransportType",
            IsKey = false, IsRequired = true, DefaultValue = SMCoreContracts.ConnectProtocol.Https)]
        public SMCoreContracts.ConnectProtocol Protocol
        {
            get { return (SMCoreContracts.ConnectProtocol)this["TransportType"]; }
            set { this["TransportType"] = value; }
        }

        [ConfigurationProperty("UserName",
            IsKey = false, IsRequired = true,
            DefaultValue = "unknown")]
        [StringValidator(MinLength = 1, MaxLength = 10000)]
        public string UserName
        {
            get { return (string)this["UserName"]; }
            set { this["UserName"] = value; }
        }

        /// <summary>
        /// NetworkResourceId is a plain auto-property, not a configuration property, so it is never
        /// written to or read from the section; XmlIgnore also keeps it out of XmlSerializer
        /// output.
        /// </summary>
        [XmlIgnore()]
        internal SMCoreContracts.SDNetworkResourceId NetworkResourceId { get; set; }
        
        public override bool MatchIds(ConfigSettingBaseRepository settingToMatch)
        {
            // Matching uses string.Compare, which is case- and culture-sensitive, so "FilerA" and
            // "filera" differ here, unlike SettingStorageConnection.Equals, which ignores case.
            var otherStorageConnection = settingToMatch as SettingStorageConnectionAppCfg;
            return (0 == string.Compare(StorageSystemName, otherStorageConnection.StorageSystemName));
        }

        public override bool MatchIds(string settingIdToMatch)
        {
            return (0 == string.Compare(StorageSystemName, settingIdToMatch));
        }
    }
}
