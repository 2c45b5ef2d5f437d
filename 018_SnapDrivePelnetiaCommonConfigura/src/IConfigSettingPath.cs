using System;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    /// <summary>
    /// Describes where a setting is stored and which provider owns it; SettingStorageConnection
    /// checks it before any IO.
    /// </summary>
    public interface IConfigSettingPath 
    {
        /// <summary>
        /// The configuration path for the setting.
        /// Can be a string for a simple Uri, file path or a referenced with a more elaborate term.
        /// </summary>
        String SettingsPath { get; }

        /// <summary>
        /// The configuration path for the setting.
        /// Can be a string for a simple Uri, file path or a referenced with a more elaborate term.
        /// </summary>
        Object SettingsBasePath { get; }

        /// <summary>
        /// Specifies wether the setting is cluster wide, whereas each host in
        /// a cluster will create the setting based on the key attributes and 
        /// keep a unique aspect for each host in the cluster.
        /// </summary>
        bool ClusterWide { get; }

        /// <summary>
        /// Can used stand-alone or belong to a group of similar settings that 
        /// belong to the same provider.
        /// </summary>
        IConfigSettingProvider ConfigProvider { get; }

        /// <summary>
        /// Validates a Config path and return false if the validation fails.
        /// If an error or warning message is available it should be returned in 
        /// the string error out message.
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        bool IsValid(out String description);
    }
}
