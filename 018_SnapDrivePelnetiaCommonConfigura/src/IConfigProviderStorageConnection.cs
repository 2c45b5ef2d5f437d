using System;
using System.Collections.Generic;

namespace SnapDrive.Pelnetia.Common.Configuration 
{
    /// <summary>
    /// Flags: NetEquivalentMatchIgnoreDups is 3, containing the NetEquivalentMatch bit 2 plus bit
    /// 1, so a test for bit 2 is true for both.
    /// </summary>
    [Flags]
    public enum ConfigOption
    {
        NoOption = 0x00000000,
        NetEquivalentMatch = 0x00000002,
        NetEquivalentMatchIgnoreDups = (NetEquivalentMatch | 0x00000001),

        DefaultDeleteOpt = NoOption,
        DefaultLoadOpt = NoOption,
        DefaultSaveOpt = NoOption,
        /// <summary>
        /// Value 5 sets bits 4 and 1, so as a flag set it also overlaps the low bit of
        /// NetEquivalentMatchIgnoreDups.
        /// </summary>
        UndefinedToohigh= 0x00000005,

        /// <summary>
        /// A setting that fails is returned marked failed instead of failing the whole call.
        /// </summary>
        ReturnErrors = 0x00000008,
        IgnoreDupErrors = 0x00000010
    }

    public enum ConfigSettingChange
    {
        /// <summary>
        /// Add, Remove and Modify are 1, 2 and 3; both the lower and upper unknown names are 0.
        /// </summary>
        UnknownUndefinedToolow = 0,
        Add,
        Remove,
        Modify,

        UnknownUndefinedToohigh = 0,
        Map = 4
    }

    // Callback prototype
    public delegate void ConfigStorageConnectionChangeEvent(SettingStorageConnection setting, ConfigSettingChange change);

    /// <summary>
    /// MustExist, AllocateOnDoesntExist and ReturnOnExistElseNotFound are 1, 2 and 3, bounded by 0
    /// and 4.
    /// </summary>
    public enum Existence
    {
        UndefinedToolow = 0,
        MustExist,
        AllocateOnDoesntExist,
        ReturnOnExistElseNotFound,

        UndefinedToohigh
    }

    public interface IConfigProviderStorageConnection : IConfigSettingProvider
    {
        string DefaultSettingName { get; }

        /// <summary>
        /// Returns the settings that were deleted.
        /// </summary>
        List<SettingStorageConnection> DeleteAllSettings(ConfigOption deleteOption = ConfigOption.NoOption);

        /// <summary>
        /// Deletes and returns the setting requested in the list storageSystemNames.
        /// </summary>
        /// <param name="storageSystemNames"></param>
        /// <returns></returns>
        List<SettingStorageConnection> DeleteSettings(List<string> storageSystemNames, ConfigOption deleteOption = ConfigOption.NoOption);

        void SaveSettings(List<SettingStorageConnection> settings, ConfigOption saveOption = ConfigOption.NoOption);
        void SaveAllSettings(List<SettingStorageConnection> settings);

        List<SettingStorageConnection> LoadAllSettings();
        List<SettingStorageConnection> LoadSettings(List<string> storageSystemNames, ConfigOption loadOption = ConfigOption.NoOption);

        /// <summary>
        /// Subscribe to change notification for storage connection setting.
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        bool SubscribeToChangeNotification(ConfigStorageConnectionChangeEvent callback);

        /// <summary>
        /// Unsubscribe from change notification for storage connection setting.
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        bool UnsubscribeToChangeNotification(ConfigStorageConnectionChangeEvent callback);
        
        /// <summary>
        /// Notify all users of the change to the SettingStorageConnection
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="change"></param>
        void NotifySettingChanged(ConfigSettingBase setting, ConfigSettingChange change);
    }
}
