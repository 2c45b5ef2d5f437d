namespace SnapDrive.Pelnetia.Core.Storage
{
    using Common.Configuration;
    using SMCoreContracts;

    /// <summary>
    /// Delegate to the method for handling configuration changes.
    /// </summary>
    /// <param name="changeId">
    /// The id of the storage system to which the change applies.
    /// </param>
    /// <param name="setting">
    /// The current configuration settings of the storage system.
    /// </param>
    /// <param name="change">
    /// The change event.
    /// </param>
    public delegate bool StorageSystemManagerChangeEvent(SDStorageSystemId changeId, SettingStorageConnection setting, ConfigSettingChange change);
}
