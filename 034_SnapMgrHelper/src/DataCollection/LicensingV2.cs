namespace SnapMgrHelper.DataCollection
{
    /// <summary>
    /// Storage system replication mapping type
    /// </summary>
    public enum StorageReplicationMapping
    {
        /// <summary>
        /// Underlying values follow declaration order: FanOut is 0, Cascade is 1.
        /// </summary>
        FanOut,
        Cascade
    }

    /// <summary>
    /// Define the type of the license interoperability
    /// </summary>
    public enum LicensingType
    {
        Host, // Host License
        Storage  // Storage License
    }
}
