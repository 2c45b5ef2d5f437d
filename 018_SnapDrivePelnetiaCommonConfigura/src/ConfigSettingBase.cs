using System;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    /// <summary>
    /// Common part of a configuration setting: the error of a failed load or save, the path of
    /// the store that holds it, and its identifying key.
    /// </summary>
    public abstract class ConfigSettingBase : IConfigSetting
    {
        /// <summary>
        /// The exception behind a failed load or save; clearing it clears IsFailed.
        /// </summary>
        public Exception LastError { get; set; }

        public bool IsFailed
        {
            get { return null != LastError; }
        }

        /// <summary>
        /// Where the setting is stored; set by the provider that loaded or saved it.
        /// </summary>
        public IConfigSettingPath SettingPath { get; set; }

        public abstract bool IsValid(out string description);

        internal abstract bool SetId(string settingId);

        internal abstract String GetId();
    }
}
