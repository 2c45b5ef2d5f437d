/*
 * Declares the failover cluster API that the ClusApi wrappers call. It holds the flag and value
 * enumerations passed to or returned by that API, the control codes for the cluster, group and
 * resource control functions, two structures read out of control-call output, and the P/Invoke
 * signatures. Calls follow one pattern: open a cluster handle, open a node, group, resource, enum
 * or registry key handle from it, work on that handle, then close each handle with its own close
 * function. Functions that return a handle set the last Win32 error on failure, while functions
 * that return uint or int hand back the Win32 error code themselves.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SnapDrive.HostUtilities.ClusApi
{
    // Declarations of the failover cluster API (clusapi.h, clusapi.dll) that the ClusApi wrappers call.
    // Enumerations hold the members the wrappers name, with the values of the Windows SDK.

    /// <summary>CLUSTER_ENUM</summary>
    [Flags]
    public enum CLUSTER_ENUM : uint
    {
        /// <summary>
        /// Kinds of object that ClusterOpenEnum lists. They can be OR-ed, so NODE | GROUP = 0x9
        /// lists nodes and groups in one pass, and ClusterEnum reports each entry's kind through
        /// lpdwType.
        /// </summary>
        CLUSTER_ENUM_NODE = 0x00000001,
        CLUSTER_ENUM_RESTYPE = 0x00000002,
        CLUSTER_ENUM_RESOURCE = 0x00000004,
        CLUSTER_ENUM_GROUP = 0x00000008,
        CLUSTER_ENUM_SHARED_VOLUME_RESOURCE = 0x40000000
    }

    /// <summary>CLUSTER_GROUP_ENUM</summary>
    [Flags]
    public enum CLUSTER_GROUP_ENUM : uint
    {
        /// <summary>
        /// Kinds for ClusterGroupOpenEnum: the resources a group contains, or its preferred nodes.
        /// </summary>
        CLUSTER_GROUP_ENUM_CONTAINS = 0x00000001,
        CLUSTER_GROUP_ENUM_NODES = 0x00000002
    }

    /// <summary>CLUSTER_RESOURCE_ENUM</summary>
    [Flags]
    public enum CLUSTER_RESOURCE_ENUM : uint
    {
        /// <summary>
        /// Kinds for ClusterResourceOpenEnum: the resources this one depends on, the resources that
        /// depend on it, and the nodes that may own it.
        /// </summary>
        CLUSTER_RESOURCE_ENUM_DEPENDS = 0x00000001,
        CLUSTER_RESOURCE_ENUM_PROVIDES = 0x00000002,
        CLUSTER_RESOURCE_ENUM_NODES = 0x00000004
    }

    /// <summary>CLUSTER_GROUP_STATE</summary>
    public enum CLUSTER_GROUP_STATE
    {
    }

    /// <summary>CLUSTER_RESOURCE_STATE</summary>
    public enum CLUSTER_RESOURCE_STATE
    {
        /// <summary>
        /// GetClusterResourceState returns this type, so a state with no member here still arrives
        /// as its raw number, and only the offline value can be compared by name.
        /// </summary>
        ClusterResourceOffline = 3
    }

    /// <summary>CLUSTER_RESOURCE_CREATE_FLAGS</summary>
    public enum CLUSTER_RESOURCE_CREATE_FLAGS : uint
    {
        /// <summary>
        /// Runs the new resource in the shared resource monitor rather than in a separate one.
        /// </summary>
        CLUSTER_RESOURCE_DEFAULT_MONITOR = 0
    }

    /// <summary>CLUSTER_PROPERTY_FORMAT (CLUSPROP_FORMAT_*)</summary>
    public enum CLUSTER_PROPERTY_FORMAT
    {
        /// <summary>CLUSPROP_FORMAT_BINARY; read back as raw bytes.</summary>
        WordArray = 1,
        /// <summary>
        /// This is the format half of a value-list entry's syntax word and tells how to read the
        /// entry's data: Dword as a 4-byte number, and the Sz kinds as null-terminated UTF-16 text.
        /// </summary>
        Dword = 2,
        FormatSz = 3,
        ExpandSz = 4,
        MultiSz = 5,
        ULargeInteger = 6,
        Long = 7,
        ExpandedSz = 8,
        Security = 9,
        LargeInteger = 10,
        Word = 11
    }

    /// <summary>CLUSTER_PROPERTY_TYPE (CLUSPROP_TYPE_*)</summary>
    public enum CLUSTER_PROPERTY_TYPE
    {
        /// <summary>
        /// An entry's CLUSPROP_SYNTAX puts this type in the high word and the format in the low
        /// word, so a name entry is (4 &lt;&lt; 16) | 3 = 0x00040003.
        /// </summary>
        CLUSPROP_TYPE_LIST_VALUE = 1,
        CLUSPROP_TYPE_NAME = 4,
        CLUSPROP_TYPE_SIGNATURE = 5,
        CLUSPROP_TYPE_SCSI_ADDRESS = 6,
        CLUSPROP_TYPE_DISK_NUMBER = 7,
        CLUSPROP_TYPE_DISK_GUID = 11,
        CLUSPROP_TYPE_DISK_SIZE = 12,
        /// <summary>
        /// This is the entry that carries a CLUS_PARTITION_INFO_EX structure in the disk
        /// information of a storage resource.
        /// </summary>
        CLUSPROP_TYPE_PARTITION_INFO_EX = 13
    }

    /// <summary>Registry value types (REG_*) of cluster registry values.</summary>
    public enum ClusterRegistryDataType : uint
    {
        /// <summary>
        /// These are the same numbers as the REG_* types. The lpdwType of ClusterRegEnumValue can
        /// therefore be cast to this enum, and a member can be cast to uint for the dwType of
        /// ClusterRegSetValue.
        /// </summary>
        String = 1,
        ExpandString = 2,
        Binary = 3,
        Int32 = 4,
        BigEndianInt32 = 5,
        MultiString = 7,
        Int64 = 11
    }

    /// <summary>Access rights (REGSAM) for cluster registry keys.</summary>
    [Flags]
    public enum ClusterRegistryRights : uint
    {
        /// <summary>KEY_ALL_ACCESS</summary>
        All = 0x000F003F
    }

    /// <summary>Access rights (REGSAM) for cluster registry keys.</summary>
    [Flags]
    public enum ClusterRegistrySam : uint
    {
        /// <summary>
        /// The mask is the same as ClusterRegistryRights.All. Cast to uint, it fits the samDesired
        /// of GetClusterKey, GetClusterResourceTypeKey and GetClusterResourceKey.
        /// </summary>
        KEY_ALL_ACCESS = 0x000F003F
    }

    /// <summary>Win32 error codes that the cluster calls return.</summary>
    public enum ErrorCode : uint
    {
        ERROR_SUCCESS = 0,
        /// <summary>
        /// The enumeration, control and registry-enum calls return this when the buffer is too
        /// small. The size argument then holds the length needed, so the caller grows the buffer
        /// and repeats the call.
        /// </summary>
        ERROR_MORE_DATA = 234
    }

    /// <summary>Cluster control codes (CLUSCTL_*) and return values used with them.</summary>
    public static class ControlCodes
    {
        /// <summary>
        /// This is ErrorCode.ERROR_SUCCESS as a plain uint, so the uint results of the control
        /// functions can be compared without a cast.
        /// </summary>
        public const uint ERROR_SUCCESS = 0;

        /// <summary>
        /// The get-property codes of cluster, group and resource share their low three bytes (055,
        /// 059, 07D, 081) and differ only in the top byte. That byte names the object: 0x07
        /// cluster, 0x03 group, 0x01 resource. Each code must therefore go to the control function
        /// of its own object.
        /// </summary>
        public const uint CLUSCTL_CLUSTER_GET_RO_COMMON_PROPERTIES = 0x07000055;
        public const uint CLUSCTL_CLUSTER_GET_COMMON_PROPERTIES = 0x07000059;
        public const uint CLUSCTL_CLUSTER_GET_RO_PRIVATE_PROPERTIES = 0x0700007D;
        public const uint CLUSCTL_CLUSTER_GET_PRIVATE_PROPERTIES = 0x07000081;

        public const uint CLUSCTL_GROUP_GET_RO_COMMON_PROPERTIES = 0x03000055;
        public const uint CLUSCTL_GROUP_GET_COMMON_PROPERTIES = 0x03000059;
        public const uint CLUSCTL_GROUP_GET_RO_PRIVATE_PROPERTIES = 0x0300007D;
        public const uint CLUSCTL_GROUP_GET_PRIVATE_PROPERTIES = 0x03000081;

        /// <summary>
        /// The output is the resource type name as text, which ClusterResourceControl_StringOut
        /// receives straight into a StringBuilder.
        /// </summary>
        public const uint CLUSCTL_RESOURCE_GET_RESOURCE_TYPE = 0x0100002D;
        public const uint CLUSCTL_RESOURCE_GET_RO_COMMON_PROPERTIES = 0x01000055;
        public const uint CLUSCTL_RESOURCE_GET_COMMON_PROPERTIES = 0x01000059;
        public const uint CLUSCTL_RESOURCE_GET_RO_PRIVATE_PROPERTIES = 0x0100007D;
        public const uint CLUSCTL_RESOURCE_GET_PRIVATE_PROPERTIES = 0x01000081;
        /// <summary>
        /// The input buffer is a property list. The call can return
        /// ERROR_RESOURCE_PROPERTIES_STORED instead of success, meaning the values are saved but
        /// take effect when the resource next comes online.
        /// </summary>
        public const uint CLUSCTL_RESOURCE_SET_PRIVATE_PROPERTIES = 0x01400086;
        /// <summary>
        /// The output is a value list whose entries are read through their syntax words, with one
        /// CLUS_PARTITION_INFO_EX entry per partition.
        /// </summary>
        public const uint CLUSCTL_RESOURCE_STORAGE_GET_DISK_INFO_EX = 0x010001F1;
        /// <summary>
        /// The output of this code is read as a CLUS_CSV_VOLUME_INFO.
        /// </summary>
        public const uint CLUSCTL_RESOURCE_STORAGE_GET_SHARED_VOLUME_INFO = 0x01000225;
    }

    /// <summary>CLUS_PARTITION_INFO_EX</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CLUS_PARTITION_INFO_EX
    {
        public uint dwFlags;
        /// <summary>
        /// With CharSet.Unicode, SizeConst counts UTF-16 characters, so each 260-character field
        /// takes 520 bytes inline. The marshaler cuts each string at its first null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szVolumeLabel;
        public uint dwSerialNumber;
        public uint rgdwMaximumComponentLength;
        public uint dwFileSystemFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szFileSystem;
        /// <summary>
        /// Total size and free space of the partition, in bytes.
        /// </summary>
        public ulong TotalSizeInBytes;
        public ulong FreeSizeInBytes;
        public uint DeviceNumber;
        public uint PartitionNumber;
        public Guid VolumeGuid;
    }

    /// <summary>CLUS_CSV_VOLUME_INFO</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CLUS_CSV_VOLUME_INFO
    {
        /// <summary>
        /// Byte offset of the volume on its disk.
        /// </summary>
        public ulong VolumeOffset;
        public uint PartitionNumber;
        public uint FaultState;
        public uint BackupState;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szVolumeFriendlyName;
        /// <summary>
        /// The field holds exactly one volume GUID path. \\?\Volume{GUID}\ is 4 + 6 + 38 + 1 = 49
        /// characters, and the null makes 50.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string szVolumeName;
    }

    /// <summary>The clusapi.dll functions the wrappers call.</summary>
    internal static class ClusterInvoke
    {
        /// <summary>
        /// Every import binds to this library by name, so on a host without it the first call
        /// throws DllNotFoundException.
        /// </summary>
        private const string ClusApi = "clusapi.dll";

        #region cluster

        /// <summary>
        /// A null name opens the cluster of the local node. A zero return means failure, and
        /// Marshal.GetLastWin32Error gives the reason.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr OpenCluster(string lpszClusterName);

        /// <summary>
        /// Returns false on failure, with the reason in the last Win32 error.
        /// </summary>
        [DllImport(ClusApi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CloseCluster(IntPtr hCluster);

        /// <summary>
        /// lpcchClusterName is the builder's size in characters on input and the name length on
        /// output. The dwVersionInfoSize of the version structure must be set before the call.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern uint GetClusterInformation(IntPtr hCluster, StringBuilder lpszClusterName,
            ref uint lpcchClusterName, ref CLUSTERVERSIONINFO lpClusterInfo);

        /// <summary>
        /// The handle is read with ClusterEnum and must be released with ClusterCloseEnum.
        /// </summary>
        [DllImport(ClusApi, SetLastError = true)]
        internal static extern IntPtr ClusterOpenEnum(IntPtr hCluster, CLUSTER_ENUM dwType);

        [DllImport(ClusApi)]
        internal static extern uint ClusterGetEnumCount(IntPtr hEnum);

        /// <summary>
        /// Called with dwIndex 0, 1, 2 and so on up to ClusterGetEnumCount minus one; past the end
        /// it returns ERROR_NO_MORE_ITEMS. On ERROR_MORE_DATA, lpcchName holds the name length
        /// without the null, so the caller allocates one more character and retries the same index.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern uint ClusterEnum(IntPtr hEnum, uint dwIndex, out int lpdwType, StringBuilder lpszName, ref uint lpcchName);

        [DllImport(ClusApi)]
        internal static extern uint ClusterCloseEnum(IntPtr hEnum);

        /// <summary>
        /// Buffer sizes are in bytes. When the output buffer is too small, the call returns
        /// ERROR_MORE_DATA and lpBytesReturned holds the size needed, so the caller allocates that
        /// much and calls again. A zero hHostNode lets the cluster choose the node that handles the
        /// request.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint ClusterControl(IntPtr hCluster, IntPtr hHostNode, uint dwControlCode,
            IntPtr lpInBuffer, uint nInBufferSize, IntPtr lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned);

        /// <summary>
        /// Addresses a resource type by its name instead of a handle, with the same buffer rules as
        /// ClusterControl.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern uint ClusterResourceTypeControl(IntPtr hCluster, string lpszResourceTypeName, IntPtr hHostNode,
            uint dwControlCode, IntPtr lpInBuffer, uint nInBufferSize, IntPtr lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned);

        #endregion

        #region nodes

        /// <summary>
        /// A zero handle means failure, with the reason in the last Win32 error.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr OpenClusterNode(IntPtr hCluster, string lpszNodeName);

        [DllImport(ClusApi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CloseClusterNode(IntPtr hNode);

        #endregion

        #region groups

        [DllImport(ClusApi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr OpenClusterGroup(IntPtr hCluster, string lpszGroupName);

        [DllImport(ClusApi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CloseClusterGroup(IntPtr hGroup);

        /// <summary>
        /// Returns the state and writes the owning node into lpszNodeName. A failure returns -1,
        /// which has no member here, and sets the last error.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern CLUSTER_GROUP_STATE GetClusterGroupState(IntPtr hGroup, StringBuilder lpszNodeName, ref uint lpcchNodeName);

        /// <summary>
        /// A zero destination node lets the cluster choose. The call can return ERROR_IO_PENDING
        /// while the group is still coming online, so the result is not only success or failure.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint OnlineClusterGroup(IntPtr hGroup, IntPtr hDestinationNode);

        [DllImport(ClusApi)]
        internal static extern uint OfflineClusterGroup(IntPtr hGroup);

        /// <summary>
        /// Like OnlineClusterGroup, it can return ERROR_IO_PENDING while the move is still running.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint MoveClusterGroup(IntPtr hGroup, IntPtr hDestinationNode);

        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern uint SetClusterGroupName(IntPtr hGroup, string lpszGroupName);

        /// <summary>
        /// NodeList holds NodeCount node handles from OpenClusterNode, and their order becomes the
        /// group's preferred owner order.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint SetClusterGroupNodeList(IntPtr hGroup, uint NodeCount, IntPtr[] NodeList);

        /// <summary>
        /// Read with ClusterGroupEnum under the same index and size rules as ClusterEnum, and
        /// closed with ClusterGroupCloseEnum.
        /// </summary>
        [DllImport(ClusApi, SetLastError = true)]
        internal static extern IntPtr ClusterGroupOpenEnum(IntPtr hGroup, CLUSTER_GROUP_ENUM dwType);

        [DllImport(ClusApi)]
        internal static extern uint ClusterGroupGetEnumCount(IntPtr hGroupEnum);

        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern uint ClusterGroupEnum(IntPtr hGroupEnum, uint dwIndex, out int lpdwType, StringBuilder lpszResourceName, ref uint lpcchName);

        [DllImport(ClusApi)]
        internal static extern uint ClusterGroupCloseEnum(IntPtr hGroupEnum);

        /// <summary>
        /// Same buffer and host-node rules as ClusterControl, with the group codes.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint ClusterGroupControl(IntPtr hGroup, IntPtr hHostNode, uint dwControlCode,
            IntPtr lpInBuffer, uint nInBufferSize, IntPtr lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned);

        /// <summary>
        /// Creates the resource offline inside the group. A zero return means failure, with the
        /// reason in the last error.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr CreateClusterResource(IntPtr hGroup, string lpszResourceName, string lpszResourceType,
            CLUSTER_RESOURCE_CREATE_FLAGS dwFlags);

        #endregion

        #region resources

        [DllImport(ClusApi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr OpenClusterResource(IntPtr hCluster, string lpszResourceName);

        [DllImport(ClusApi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CloseClusterResource(IntPtr hResource);

        /// <summary>
        /// The control code decides what both buffers hold. For the StringOut entry point below,
        /// cbOutBufferSize stays in bytes, so a 256-character builder is passed as 512.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint ClusterResourceControl(IntPtr hResource, IntPtr hHostNode, uint dwControlCode,
            IntPtr lpInBuffer, uint cbInBufferSize, IntPtr lpOutBuffer, uint cbOutBufferSize, out uint lpBytesReturned);

        /// <summary>ClusterResourceControl with a string output buffer.</summary>
        [DllImport(ClusApi, EntryPoint = "ClusterResourceControl", CharSet = CharSet.Unicode)]
        internal static extern uint ClusterResourceControl_StringOut(IntPtr hResource, IntPtr hHostNode, uint dwControlCode,
            IntPtr lpInBuffer, uint cbInBufferSize, StringBuilder lpOutBuffer, uint cbOutBufferSize, out uint lpBytesReturned);

        /// <summary>
        /// Writes both the owning node and the group name. Each count is in characters and updates
        /// like lpcchName of ClusterEnum.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern CLUSTER_RESOURCE_STATE GetClusterResourceState(IntPtr hResource, StringBuilder lpszNodeName,
            ref uint lpcchNodeName, StringBuilder lpszGroupName, ref uint lpcchGroupName);

        /// <summary>
        /// Can return ERROR_IO_PENDING while the resource is still changing state.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint OnlineClusterResource(IntPtr hResource);

        [DllImport(ClusApi)]
        internal static extern uint OfflineClusterResource(IntPtr hResource);

        /// <summary>
        /// The resource must be offline before it can be deleted.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint DeleteClusterResource(IntPtr hResource);

        /// <summary>
        /// Read with ClusterResourceEnum and closed with ClusterResourceCloseEnum.
        /// </summary>
        [DllImport(ClusApi, SetLastError = true)]
        internal static extern IntPtr ClusterResourceOpenEnum(IntPtr hResource, CLUSTER_RESOURCE_ENUM dwType);

        [DllImport(ClusApi)]
        internal static extern uint ClusterResourceGetEnumCount(IntPtr hResEnum);

        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern uint ClusterResourceEnum(IntPtr hResEnum, uint dwIndex, out int lpdwType, StringBuilder lpszName, ref uint lpcchName);

        [DllImport(ClusApi)]
        internal static extern uint ClusterResourceCloseEnum(IntPtr hResEnum);

        /// <summary>
        /// Adds a node to the resource's possible owners; RemoveClusterResourceNode takes it off
        /// again.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint AddClusterResourceNode(IntPtr hResource, IntPtr hNode);

        [DllImport(ClusApi)]
        internal static extern uint RemoveClusterResourceNode(IntPtr hResource, IntPtr hNode);

        /// <summary>
        /// The dependency can only be added when both resources are in the same group.
        /// </summary>
        [DllImport(ClusApi)]
        internal static extern uint AddClusterResourceDependency(IntPtr hResource, IntPtr hDependsOn);

        [DllImport(ClusApi)]
        internal static extern uint RemoveClusterResourceDependency(IntPtr hResource, IntPtr hDependsOn);

        [DllImport(ClusApi)]
        internal static extern uint ChangeClusterResourceGroup(IntPtr hResource, IntPtr hGroup);

        #endregion

        #region cluster registry

        /// <summary>
        /// Returns the root key of the cluster database, which must be closed with
        /// ClusterRegCloseKey. These keys belong to the cluster database, so the ordinary registry
        /// functions cannot use them.
        /// </summary>
        [DllImport(ClusApi, SetLastError = true)]
        internal static extern IntPtr GetClusterKey(IntPtr hCluster, uint samDesired);

        [DllImport(ClusApi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr GetClusterResourceTypeKey(IntPtr hCluster, string lpszTypeName, uint samDesired);

        [DllImport(ClusApi, SetLastError = true)]
        internal static extern IntPtr GetClusterResourceKey(IntPtr hResource, uint samDesired);

        [DllImport(ClusApi)]
        internal static extern int ClusterRegCloseKey(IntPtr hKey);

        /// <summary>
        /// Returns the error code instead of setting the last error. lpdwDisposition tells whether
        /// the key was created (1) or already existed (2).
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern int ClusterRegCreateKey(IntPtr hKey, string lpszSubKey, uint dwOptions, ClusterRegistryRights samDesired,
            IntPtr lpSecurityAttributes, out IntPtr phkResult, out uint lpdwDisposition);

        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern uint ClusterRegOpenKey(IntPtr hKey, string lpszSubKey, ClusterRegistryRights samDesired, out IntPtr phkResult);

        /// <summary>
        /// Fails on a key that still has subkeys, so a tree has to be deleted from the bottom up.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern int ClusterRegDeleteKey(IntPtr hKey, string lpszSubKey);

        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern int ClusterRegDeleteValue(IntPtr hKey, string lpszValueName);

        /// <summary>
        /// lpcchName counts characters and updates like lpcchName of ClusterEnum.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern uint ClusterRegEnumKey(IntPtr hKey, uint dwIndex, StringBuilder lpszName, ref uint lpcchName, IntPtr lpftLastWriteTime);

        /// <summary>
        /// lpcchValueName counts characters and lpcbData counts bytes. When the data buffer is too
        /// small, the call returns ERROR_MORE_DATA with the needed byte count in lpcbData.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern uint ClusterRegEnumValue(IntPtr hKey, uint dwIndex, StringBuilder lpszValueName, ref uint lpcchValueName,
            out uint lpdwType, IntPtr lpData, ref uint lpcbData);

        /// <summary>ClusterRegSetValue with string data (REG_SZ, REG_MULTI_SZ).</summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern int ClusterRegSetValue(IntPtr hKey, string lpszValueName, uint dwType, string lpData, uint cbData);

        /// <summary>
        /// This overload takes data already in unmanaged memory, and cbData is its byte size: 4 for
        /// Int32, 8 for Int64. In the string overload above, cbData must count the text plus its
        /// null in bytes, so "abc" as REG_SZ is (3 + 1) × 2 = 8.
        /// </summary>
        [DllImport(ClusApi, CharSet = CharSet.Unicode)]
        internal static extern int ClusterRegSetValue(IntPtr hKey, string lpszValueName, uint dwType, IntPtr lpData, uint cbData);

        #endregion
    }
}
