namespace SMCoreContracts
{
    /// <summary>
    /// Bundles initialize disk, new partition and format volume in one request. The regions follow
    /// that order of steps.
    /// </summary>
    public class CreateWindowsFileSystemRequest
    {
        /// <summary>
        /// The target Host on the operation should be carried out
        /// </summary>
        public string Host { get; set; }

        #region Initialize Disk Properties

        /// <summary>
        /// Specifies the LUN to be initalized and created file system
        /// </summary>
        public Lun Lun { get; set; }
        /// <summary>
        /// Specifies a partition style for the disk that is to be initialized. Valid values are:
        ///   Unknown, MBR, and GPT
        /// </summary>
        public PartitionStyle PartitionStyle { get; set; }

        #endregion

        #region New Partition Properties

        /// <summary>
        /// The size requested. The actual size can be larger or another size contingent on the extent being used.
        /// </summary>
        public ulong Size { get; set; }
        /// <summary>
        /// The use maximum size option.
        /// </summary>
        public bool UseMaximumSize { get; set; }
        /// <summary>
        /// The offset from the beginning of the disk. This field can be used if more than one partition is to be created on the disk.
        /// </summary>
        public ulong Offset { get; set; }
        /// <summary>
        /// The alignment of the partition. This may be greater than the stride of the underlying provider. It is usually a multiple of 64K.
        /// </summary>
        public uint Alignment { get; set; }
        /// <summary>
        /// The drive letter to use. If not specified, one is automatically allocated to this partition if the AssignDriveLetter property is true.
        /// </summary>
        public string DriveLetter { get; set; }
        /// <summary>
        /// An indicator that a drive letter is to be assigned to the new partition. A drive letter is assigned even if this is set to true and the DriveLetter member is non-nul and not empty.
        /// </summary>
        public bool AssignDriveLetter { get; set; }
        /// <summary>
        /// The MBR partition type.
        /// </summary>
        public ushort MbrType { get; set; }
        /// <summary>
        /// The GPT partition type as a GUID number.
        /// </summary>
        public string GptType { get; set; }
        /// <summary>
        /// An indicator that the partition is to be hidden. Hidden partitions do not have a drive letter and are not formatted.
        /// </summary>
        public bool IsHidden { get; set; }
        /// <summary>
        /// An indicator that the partition is set to be active.
        /// </summary>
        public bool IsActive { get; set; }

        #endregion

        #region Format Volume Properties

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
        /// These three flags have no description. Their effect depends on the handler that reads
        /// them.
        /// </summary>
        public bool SetIntegrityStreams { get; set; }
        public bool UseLargeFRS { get; set; }
        public bool Force { get; set; }

        #endregion

    }
}
