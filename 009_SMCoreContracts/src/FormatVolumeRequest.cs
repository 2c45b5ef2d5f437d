namespace SMCoreContracts
{
    /// <summary>
    /// Formats an existing volume chosen by VolumeGuid on Host. The settings match the format
    /// section of CreateWindowsFileSystemRequest.
    /// </summary>
    public class FormatVolumeRequest
    {
        /// <summary>
        /// The target Host on the operation should be carried out
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Retrieves a string that specifies the volue GUID.
        /// </summary>
        public string VolumeGuid { get; set; }

        /// <summary>
        /// Retrieves a string that specifies the file system to be used.Valid values are NTFS, FAT, FAT32, or exFAT
        /// </summary>
        public string FileSystem { get; set; }

        /// <summary>
        /// Retrieves a string that specifies the specify the new file system label.
        /// </summary>
        public string FileSystemLabel { get; set; }

        /// <summary>
        /// Specify the allocation unit size to use when formatting the volume. 
        /// Setting this parameter to NULL forces the dependent format operation to use a default allocation unit size.
        /// </summary>
        public uint? ClusterSize { get; set; }

        /// <summary>
        /// Specify a full format. The default is to perform a quick format. A full format examines the disk for bad sectors. 
        /// A quick format only formats the disk.
        /// </summary>
        public bool Full { get; set; }

        /// <summary>
        /// Specify whether to override whether the volume is currently in use. There are two ways in which a volume can be in use:
        /// 
        /// The data volume cannot be currently mounted.
        /// 
        /// For more information about the volume cannot be currently mounted, see this Knowledge Base article.
        /// 
        /// By default, if you cannot lock the volume, the volume will not be formatted.
        /// 
        /// If another process has an open file on the volume, the volume cannot be locked. 
        /// To make sure that another process has no open file on the data volume, stop all processes that may have an open file.
        /// </summary>
        public bool Force { get; set; }

        /// <summary>
        /// Indicate whether the file system is compressed.
        /// </summary>
        public bool Compress { get; set; }

        /// <summary>
        /// Specify whether short file name (SFN, or 8.3 names) support is enabled on the volume. Valid values are TRUE and FALSE. If this value is TRUE, SFN support is enabled on the volume; if FALSE, SFN support is not enabled.
        ///
        /// If this value is not specified, the value is inherited from the parent volume.
        /// </summary>
        public bool ShortFileNameSupport { get; set; }

        /// <summary>
        /// No description is given for these flags. Their meaning depends on the handler that reads
        /// them.
        /// </summary>
        public bool SetIntegrityStreams { get; set; }

        public bool UseLargeFRS { get; set; }
    }
}
