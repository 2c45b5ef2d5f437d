namespace SnapDrive.HostUtilities.File
{
    /// <summary>
    /// Plain data record describing the volume that holds a file; it performs no validation, so
    /// every property may be null or default until a caller fills it.
    /// </summary>
    public class FileVolumeInfo
    {
        /// <summary>
        /// File
        /// </summary>
        public string File { get; set; }
        /// <summary>
        /// VolumeMountPoint
        /// </summary>
        public string VolumeMountPoint { get; set; }
        /// <summary>
        /// VolumeGuid
        /// </summary>
        public string VolumeGuid { get; set; }
        /// <summary>
        /// VolumeFileSystem
        /// </summary>
        public string VolumeFileSystem { get; set; }
        /// <summary>
        /// IsClusterSharedVolume
        /// </summary>
        public bool IsClusterSharedVolume { get; set; }
        /// <summary>
        /// VolumeFlags
        /// </summary>
        public FileSystemFeature VolumeFlags { get; set; }
        /// <summary>
        /// VolumeInfo
        /// </summary>
        public NTFS_VOLUME_DATA_BUFFER VolumeInfo { get; set; }
        /// <summary>
        /// DiskExtents
        /// </summary>
        public DISK_EXTENT[] DiskExtents { get; set; }
        /// <summary>
        /// DiskSerialNumbers
        /// </summary>
        public string[] DiskSerialNumbers { get; set; }
        /// <summary>
        /// DiskModels
        /// </summary>
        public string[] DiskModels { get; set; }
    }
}
