namespace SnapDrive.Pelnetia.Core
{
    using System.Collections.Concurrent;
    using SMCoreContracts;

    /// <summary>
    /// This class represents the the CIFS batch request.
    /// </summary>
    internal class CifsShareStorageFootprintBatchRequest
    {
        /// <summary>
        /// Concurrent dictionary for storage system id and Cifs Shares mapping
        /// </summary>
        private ConcurrentDictionary<SDStorageSystemId, ConcurrentDictionary<SDStorageResource, SDStorageObjectGraph>> storageSystemToCifsShareMappings =
                            new ConcurrentDictionary<SDStorageSystemId, ConcurrentDictionary<SDStorageResource, SDStorageObjectGraph>>();

        /// <summary>
        /// Concurrent dictionary for storage system id and Cifs Share to volume Name mapping
        /// </summary>
        private ConcurrentDictionary<SDStorageSystemId, ConcurrentDictionary<SDStorageResource, string>> shareToVolumesMappings =
                            new ConcurrentDictionary<SDStorageSystemId, ConcurrentDictionary<SDStorageResource, string>>();

        /// <summary>
        /// Gets the storage system to Cifs share mappings.
        /// </summary>
        /// <value>
        /// The storage system to Cifs share mappings.
        /// </value>
        public ConcurrentDictionary<SDStorageSystemId, ConcurrentDictionary<SDStorageResource, SDStorageObjectGraph>>
                        StorageSystemToCifsShareMappings
        {
            // The dictionary instance is never replaced, so callers may add to it concurrently and
            // hold on to the reference.
            get { return this.storageSystemToCifsShareMappings; }
        }

        /// <summary>
        /// Gets the concurrent dictionary for storage system id and Cifs Share to volume Name mapping
        /// </summary>
        /// <value>
        /// The Cifs share to volume name mappings.
        /// </value>
        public ConcurrentDictionary<SDStorageSystemId, ConcurrentDictionary<SDStorageResource, string>>
                        ShareToVolumesMappings
        {
            // Keys are storage system ids; each maps its share resources to volume names,
            // alongside the share graphs in StorageSystemToCifsShareMappings.
            get { return this.shareToVolumesMappings; }
        }

        /// <summary>
        /// Gets or sets a value to get flexClone level.
        /// </summary>
        public bool? GetFlexCloneLevel { get; set; }
    }
}
