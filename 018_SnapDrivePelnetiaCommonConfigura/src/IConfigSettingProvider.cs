namespace SnapDrive.Pelnetia.Common.Configuration
{
    /// <summary>
    /// A setting  provider offers Access to configuration settings and 
    /// depending on the (provider) implementation would be able to offer 
    /// additional functionality on configuration settings.
    /// </summary>
    public interface IConfigSettingProvider
    {
        /// <summary>
        /// Returns an IConfigSetting that may be marked IsFailed when loading from the backend
        /// store failed.
        /// </summary>
        IConfigSetting LoadSetting(IConfigSetting setting);
        void SaveSetting(IConfigSetting setting);
        void DeleteSetting(IConfigSetting setting);
        
    }
}
