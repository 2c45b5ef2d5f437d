using SnapDrive.HostUtilities.ClusApi;
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace SnapDrive.HostUtilities
{
    /// <summary>
    /// Bit flags that can be combined, e.g. CaseSensitiveSearch | UnicodeOnDisk is 5.
    /// </summary>
    [Flags]
    public enum FileSystemFeature : uint
    {
        CaseSensitiveSearch = 1,
        CasePreservedNames = 2,
        UnicodeOnDisk = 4,
        PersistentACLS = 8,
        FileCompression = 0x10,
        VolumeQuotas = 0x20,
        SupportsSparseFiles = 0x40,
        SupportsReparsePoints = 0x80,
        VolumeIsCompressed = 0x8000,
        SupportsObjectIDs = 0x10000,
        SupportsEncryption = 0x20000,
        NamedStreams = 0x40000,
        ReadOnlyVolume = 0x80000,
        SequentialWriteOnce = 0x100000,
        SupportsTransactions = 0x200000
    }

    public enum FILE_INFO_BY_HANDLE_CLASS
    {
        FileBasicInfo = 0,
        FileStandardInfo = 1,
        FileNameInfo = 2,
        FileRenameInfo = 3,
        FileDispositionInfo = 4,
        FileAllocationInfo = 5,
        FileEndOfFileInfo = 6,
        FileStreamInfo = 7,
        FileCompressionInfo = 8,
        FileAttributeTagInfo = 9,
        FileIdBothDirectoryInfo = 10,// 0x0000000A
        FileIdBothDirectoryRestartInfo = 11, // 0x0000000B
        FileIoPriorityHintInfo = 12, // 0x0000000C
        FileRemoteProtocolInfo = 13, // 0x0000000D
        /// <summary>
        /// Takes the next value, 14, and marks the end of the range.
        /// </summary>
        MaximumFileInfoByHandlesClass
    }

    /// <summary>
    /// Completed is 0, so it is the default value of this enum.
    /// </summary>
    public enum ProgressRecordType
    {
        Completed = 0,
        Processing
    }

    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa363788(v=vs.85).aspx
    [StructLayout(LayoutKind.Explicit)]
    public struct OVERLAPPED
    {
        /// <summary>
        /// These offsets give 4-byte IntPtr fields room only in a 32-bit process; in a 64-bit
        /// process the fields overlap.
        /// </summary>
        [FieldOffset(0)]
        IntPtr Internal;

        [FieldOffset(4)]
        IntPtr InternalHigh;

        [FieldOffset(8)]
        uint Offset;

        [FieldOffset(12)]
        uint OffsetHigh;

        [FieldOffset(8)]
        IntPtr Pointer;

        [FieldOffset(16)]
        IntPtr hEvent;
    }

    /// https://msdn.microsoft.com/en-us/library/windows/desktop/hh467719(v=vs.85).aspx
    public struct MARK_HANDLE_INFO
    {
        public uint UsnSourceInfo;
        public IntPtr VolumeHandle;
        public uint HandleInfo;
    }

    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa363713(v=vs.85).aspx
    public struct BY_HANDLE_FILE_INFORMATION
    {
        public uint FileAttributes;
        public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
        public uint VolumeSerialNumber;
        public uint FileSizeHigh;
        public uint FileSizeLow;
        public uint NumberOfLinks;
        public uint FileIndexHigh;
        public uint FileIndexLow;
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364912(v=vs.85).aspx
    /// </summary>
    public struct VOLUME_EXTENT
    {
        public LARGE_INTEGER NextVcn;
        public LARGE_INTEGER Lcn;
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364597(v=vs.85).aspx
    /// </summary>
    public struct MOVE_FILE_DATA
    {
        public IntPtr FileHandle;
        public LARGE_INTEGER StartingVcn;
        public LARGE_INTEGER StartingLcn;
        /// <summary>
        /// int, so a count above int.MaxValue cannot be stored.
        /// </summary>
        public int ClusterCount;
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364753(v=vs.85).aspx
    /// </summary>
    public struct NTFS_VOLUME_DATA_BUFFER
    {
        public long VolumeSerialNumber;
        public long NumberSectors;
        public long TotalClusters;
        public long FreeClusters;
        public long TotalReserved;
        public int BytesPerSector;
        public int BytesPerCluster;
        public int BytesPerFileRecordSegment;
        public int ClustersPerFileRecordSegment;
        public long MftValidDataLength;
        public long MftStartLcn;
        public long Mft2StartLcn;
        public long MftZoneStart;
        public long MftZoneEnd;
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa365230(v=vs.85).aspx
    /// </summary>
    public struct RETRIEVAL_POINTERS_BUFFER
    {
        /// <summary>
        /// Only the first extent is declared; further extents follow in memory and need a larger
        /// buffer than this struct.
        /// </summary>
        public UInt32 ExtentCount;
        public LARGE_INTEGER StartingVcn;
        public VOLUME_EXTENT FirstExtent;
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364399(v=vs.85).aspx
    /// </summary>
    public struct STARTING_VCN_INPUT_BUFFER
    {
        public LARGE_INTEGER StartingVcn;
    }


    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364714(v=vs.85).aspx
    /// </summary>
    public struct STARTING_LCN_INPUT_BUFFER
    {
        public LARGE_INTEGER StartingLcn;
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa364582(v=vs.85).aspx
    /// </summary>
    public struct VOLUME_BITMAP_BUFFER
    {
        public LARGE_INTEGER StartingLcn;
        public LARGE_INTEGER BitmapSize;
        /// <summary>
        /// One byte stands for the start of a variable-length bitmap, so the buffer must be sized
        /// beyond this struct.
        /// </summary>
        public byte Buffer;
    }

    public struct DISK_EXTENT
    {
        public Int32 DiskNumber;
        public Int64 StartingOffset;
        public Int64 ExtentLength;
    }

    public struct VOLUME_DISK_EXTENTS
    {
        public int NumberOfDiskExtents;
        /// <summary>
        /// Holds only the first extent; with NumberOfDiskExtents above 1 the rest follow past the
        /// end of the struct.
        /// </summary>
        public DISK_EXTENT FirstExtent;
    }

    /// <summary>
    /// Default order, so MBR is 0, GPT 1 and RAW 2.
    /// </summary>
    public enum PARTITION_STYLE
    {
        MBR,
        GPT,
        RAW
    }
}

namespace SnapDrive.HostUtilities.ClusApi
{
    /// <summary>
    /// Reference: https://msdn.microsoft.com/en-us/library/windows/desktop/aa369452(v=vs.85).aspx
    /// </summary>
    public enum CLUSCTL_CLUSTER_CODES
    {
        /// <summary>
        /// No control code, don't use it.
        /// </summary>
        CLUSCTL_CLUSTER_UNKNOWN = (0x07000000 + 0x0000),

        /// <summary>
        /// Retrieves the fully qualified domain name of the cluster.
        /// </summary>
        CLUSCTL_CLUSTER_GET_FQDN = (0x07000000 + 0x003D),

        /// <summary>
        /// Returns the names of all of the cluster common properties in a CLUSPROP_LIST structure.
        /// </summary>
        CLUSCTL_CLUSTER_ENUM_COMMON_PROPERTIES = (0x07000000 + 0x0051),

        /// <summary>
        /// Returns the read-only cluster common properties.
        /// </summary>
        CLUSCTL_CLUSTER_GET_RO_COMMON_PROPERTIES = (0x07000000 + 0x0055),

        /// <summary>
        /// Returns the read-only and read/write cluster common properties.
        /// </summary>
        CLUSCTL_CLUSTER_GET_COMMON_PROPERTIES = (0x07000000 + 0x0059),

        /// <summary>
        /// Sets the read/write cluster common properties.
        /// </summary>
        CLUSCTL_CLUSTER_SET_COMMON_PROPERTIES = (0x07000000 + 0x40005E),

        /// <summary>
        /// Validate read/write cluster common properties.
        /// </summary>
        CLUSCTL_CLUSTER_VALIDATE_COMMON_PROPERTIES = (0x07000000 + 0x0061),

        /// <summary>
        /// Returns the names of all of the cluster private properties in a CLUSPROP_LIST structure.
        /// </summary>
        CLUSCTL_CLUSTER_ENUM_PRIVATE_PROPERTIES = (0x07000000 + 0x0079),

        /// <summary>
        /// Returns the read-only cluster private properties.
        /// </summary>
        CLUSCTL_CLUSTER_GET_RO_PRIVATE_PROPERTIES = (0x07000000 + 0x007D),

        /// <summary>
        /// Returns the read-only and read/write cluster private properties.
        /// </summary>
        CLUSCTL_CLUSTER_GET_PRIVATE_PROPERTIES = (0x07000000 + 0x0081),

        /// <summary>
        /// Sets the read/write cluster private properties.
        /// </summary>
        CLUSCTL_CLUSTER_SET_PRIVATE_PROPERTIES = (0x07000000 + 0x400086),

        /// <summary>
        /// Validates the read/write cluster private properties.
        /// </summary>
        CLUSCTL_CLUSTER_VALIDATE_PRIVATE_PROPERTIES = (0x07000000 + 0x0089),

        /// <summary>
        /// Returns the cluster common property format descriptors.
        /// </summary>
        CLUSCTL_CLUSTER_GET_COMMON_PROPERTY_FMTS = (0x07000000 + 0x0065),

        /// <summary>
        /// Returns the cluster private property format descriptors.
        /// </summary>
        CLUSCTL_CLUSTER_GET_PRIVATE_PROPERTY_FMTS = (0x07000000 + 0x008D),

        /// <summary>
        /// Test to determine whether the current node can remove the specified node from active cluster membership.
        /// </summary>
        CLUSCTL_CLUSTER_CHECK_VOTER_EVICT = (0x07000000 + 0x0045),

        /// <summary>
        /// Determines whether the cluster can continue if the cluster service on the local node is stopped.
        /// </summary>
        CLUSCTL_CLUSTER_CHECK_VOTER_DOWN = (0x07000000 + 0x0049),

        /// <summary>
        /// Shuts down the cluster on the local node.
        /// </summary>
        CLUSCTL_CLUSTER_SHUTDOWN = (0x07000000 + 0x004D),

        /// <summary>
        /// This control codes queues requests from a cluster resource to block I/O (read/write) on a disk.
        /// </summary>
        CLUSCTL_CLUSTER_BATCH_BLOCK_KEY = (0x07000000 + 0x023E),

        /// <summary>
        /// This control codes queues requests from a cluster resource to unblock I/O (read/write) on a disk.
        /// </summary>
        CLUSCTL_CLUSTER_BATCH_UNBLOCK_KEY = (0x07000000 + 0x0241),

        /// <summary>
        /// This control code is used to retrieve the cluster data paritition volume GUID name.
        /// </summary>
        CLUSCTL_CLUSTER_GET_SHARED_VOLUME_ID = (0x07000000 + 0x0291)
    }
}
