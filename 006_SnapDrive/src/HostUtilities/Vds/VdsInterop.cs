namespace SnapDrive.HostUtilities.Vds
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Declarations of the Virtual Disk Service (vds.h) and VirtDisk (virtdisk.h) interfaces, structures and
    // enumerations that the Vds wrappers call. Interface methods are listed in vtable order up to the last one
    // called; enumerations hold the members the wrappers name, with the values of the Windows SDK.

    #region enumerations

    /// <summary>VDS_OBJECT_TYPE</summary>
    internal enum ObjectType
    {
        Volume = 11
    }

    /// <summary>VDS_QUERY_PROVIDER_FLAG</summary>
    [Flags]
    internal enum QueryProviderFlags : uint
    {
        /// <summary>
        /// Flag values combine: SoftwareProviders | VirtualDiskProviders (0x5) asks for both
        /// provider kinds in one QueryProviders call.
        /// </summary>
        SoftwareProviders = 0x1,
        VirtualDiskProviders = 0x4
    }

    /// <summary>VDS_SERVICE_FLAG</summary>
    [Flags]
    public enum ServiceFlags : uint
    {
    }

    /// <summary>VDS_PROVIDER_TYPE</summary>
    public enum ProviderType
    {
    }

    /// <summary>VDS_PROVIDER_FLAG</summary>
    [Flags]
    public enum ProviderFlags : uint
    {
    }

    /// <summary>VDS_PACK_STATUS</summary>
    public enum PackStatus
    {
    }

    /// <summary>VDS_PACK_FLAG</summary>
    [Flags]
    public enum PackFlags : uint
    {
    }

    /// <summary>VDS_DISK_STATUS</summary>
    public enum DiskStatus
    {
    }

    /// <summary>VDS_LUN_RESERVE_MODE</summary>
    public enum LunReserveMode
    {
    }

    /// <summary>VDS_HEALTH</summary>
    public enum Health
    {
    }

    /// <summary>VDS_DISK_FLAG</summary>
    [Flags]
    public enum DiskFlags : uint
    {
    }

    /// <summary>VDS_STORAGE_BUS_TYPE</summary>
    public enum StorageBusType
    {
    }

    /// <summary>VDS_PARTITION_STYLE</summary>
    public enum PartitionStyle
    {
        /// <summary>
        /// These values go to VDS as they are in AddDisk, ConvertStyle and
        /// CreatePartitionParameters.Style, so they must keep the SDK numbers.
        /// </summary>
        Unknown = 0,
        Mbr = 1,
        Gpt = 2
    }

    /// <summary>VDS_PARTITION_FLAG</summary>
    [Flags]
    public enum PartitionFlags : uint
    {
    }

    /// <summary>VDS_DISK_EXTENT_TYPE</summary>
    public enum DiskExtentType
    {
        Free = 1,
        Data = 2
    }

    /// <summary>VDS_VOLUME_TYPE</summary>
    public enum VolumeType
    {
        Simple = 10
    }

    /// <summary>VDS_VOLUME_STATUS</summary>
    public enum VolumeStatus
    {
    }

    /// <summary>VDS_TRANSITION_STATE</summary>
    public enum TransitionState
    {
    }

    /// <summary>VDS_VOLUME_FLAG</summary>
    [Flags]
    public enum VolumeFlags : uint
    {
    }

    /// <summary>VDS_FILE_SYSTEM_TYPE</summary>
    public enum FileSystemType
    {
        Ntfs = 4
    }

    /// <summary>VDS_VOLUME_PLEX_TYPE</summary>
    public enum VolumePlexType
    {
    }

    /// <summary>VDS_VOLUME_PLEX_STATUS</summary>
    public enum VolumePlexStatus
    {
    }

    /// <summary>VDS_ASYNC_OUTPUT_TYPE</summary>
    internal enum VDS_ASYNC_OUTPUT_TYPE
    {
    }

    /// <summary>CREATE_PARTITION_PARAMETERS.MbrPartInfo.partitionType values</summary>
    internal enum CreatePartitionType : byte
    {
        /// <summary>PARTITION_IFS (NTFS)</summary>
        IfsMbr = 0x07
    }

    /// <summary>VIRTUAL_STORAGE_TYPE_DEVICE_*</summary>
    public enum VirtualDeviceType : uint
    {
        Vhd = 2
    }

    /// <summary>VDS_VDISK_STATE</summary>
    public enum VDiskState
    {
        AttachedNotOpen = 4,
        Attached = 5
    }

    /// <summary>DEPENDENT_DISK_FLAG</summary>
    [Flags]
    public enum DependentDiskFlags : uint
    {
    }

    /// <summary>VIRTUAL_DISK_ACCESS_MASK</summary>
    [Flags]
    internal enum VDiskAccessMask : uint
    {
        /// <summary>
        /// Bits combine with |. For example, AttachRW | Detach is 0x00060000.
        /// </summary>
        AttachRW = 0x00020000,
        Detach = 0x00040000
    }

    /// <summary>OPEN_VIRTUAL_DISK_FLAG</summary>
    [Flags]
    internal enum OpenVDiskFlags : uint
    {
        None = 0
    }

    /// <summary>ATTACH_VIRTUAL_DISK_FLAG</summary>
    [Flags]
    internal enum AttachVDiskFlags : uint
    {
        PermanentLifetime = 0x00000004
    }

    /// <summary>DETACH_VIRTUAL_DISK_FLAG</summary>
    [Flags]
    internal enum DetachVDiskFlags : uint
    {
        None = 0
    }

    #endregion

    #region structures

    /// <summary>VDS_SERVICE_PROP</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ServiceProperties
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Version;
        public ServiceFlags Flags;
    }

    /// <summary>VDS_PROVIDER_PROP</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ProviderProperties
    {
        public Guid Id;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Name;
        public Guid VersionId;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Version;
        public ProviderType Type;
        public ProviderFlags Flags;
        public uint StripeSizeFlags;
        public short RebuildPriority;
    }

    /// <summary>VDS_PACK_PROP</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PackProperties
    {
        public Guid Id;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Name;
        public PackStatus Status;
        public PackFlags Flags;
    }

    /// <summary>The signature union of VDS_DISK_PROP (dwSignature / DiskGuid).</summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct DiskSignature
    {
        /// <summary>
        /// Both members start at offset 0, so the union is 16 bytes, the size of the Guid.
        /// MbrSignature overlays its first four bytes and is meaningful only when PartitionStyle is
        /// Mbr.
        /// </summary>
        [FieldOffset(0)]
        public uint MbrSignature;
        [FieldOffset(0)]
        public Guid GptDiskGuid;
    }

    /// <summary>VDS_DISK_PROP</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DiskProperties
    {
        /// <summary>
        /// The sequential layout must follow VDS_DISK_PROP field for field. Moving or dropping a
        /// field shifts every later one, and the string pointers would then be read from the wrong
        /// offsets.
        /// </summary>
        public Guid Id;
        public DiskStatus Status;
        public LunReserveMode ReserveMode;
        public Health Health;
        public uint DeviceType;
        public uint MediaType;
        public ulong Size;
        public uint BytesPerSector;
        public uint SectorsPerTrack;
        public uint TracksPerCylinder;
        public DiskFlags Flags;
        public StorageBusType BusType;
        public PartitionStyle PartitionStyle;
        /// <summary>
        /// Signature is 16 bytes whatever the disk style, so DiskAddress sits at the same offset
        /// for MBR and GPT disks.
        /// </summary>
        public DiskSignature Signature;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string DiskAddress;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Name;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string FriendlyName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string AdaptorName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string DevicePath;
    }

    /// <summary>VDS_LUN_INFORMATION (with its VDS_STORAGE_DEVICE_ID_DESCRIPTOR inline).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VdsLunInformation
    {
        public uint Version;
        public byte DeviceType;
        public byte DeviceTypeModifier;
        /// <summary>
        /// UnmanagedType.Bool marshals a 4-byte Win32 BOOL. A 1-byte bool would misplace every
        /// later field.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool CommandQueueing;
        public StorageBusType BusType;
        /// <summary>
        /// VDS_LUN_INFORMATION holds these four as ANSI char* strings, unlike the wide strings
        /// elsewhere in VDS, hence LPStr.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string VendorId;
        [MarshalAs(UnmanagedType.LPStr)]
        public string ProductId;
        [MarshalAs(UnmanagedType.LPStr)]
        public string ProductRevision;
        [MarshalAs(UnmanagedType.LPStr)]
        public string SerialNumber;
        public Guid DiskSignature;
        public uint DeviceIdDescriptorVersion;
        public uint IdentifierCount;
        /// <summary>
        /// Identifiers and Interconnects stay raw pointers next to their counts, and this struct
        /// copies nothing behind them.
        /// </summary>
        public IntPtr Identifiers;
        public uint InterconnectCount;
        public IntPtr Interconnects;
    }

    /// <summary>Signature of IVdsDisk.QueryExtents and IVdsVolumePlex.QueryExtents.</summary>
    internal delegate void QueryExtentsCall(out IntPtr ppExtentArray, out int plNumberOfExtents);

    /// <summary>VDS_DISK_EXTENT</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DiskExtent
    {
        public Guid DiskId;
        public DiskExtentType Type;
        public ulong Offset;
        public ulong Size;
        public Guid VolumeId;
        public Guid PlexId;
        public uint MemberIndex;

        /// <summary>
        /// Runs the query and copies the array VDS allocated into managed structures, then frees it.
        /// </summary>
        internal static IList<DiskExtent> GetExtents(QueryExtentsCall query)
        {
            IntPtr array;
            int count;
            // The query runs before the try, so if it throws there is no array to free.
            query(out array, out count);
            var extents = new List<DiskExtent>(count);
            try
            {
                // The stride is the marshaled size of one VDS_DISK_EXTENT: 16 (DiskId) + 4 (Type)
                // + 4 padding + 8 + 8 + 16 + 16 + 4 (MemberIndex) + 4 padding = 80 bytes. Element
                // 3 therefore starts at array + 240.
                int size = Marshal.SizeOf(typeof(DiskExtent));
                for (int i = 0; i < count; i++)
                {
                    // The offset is computed in 64 bits, so i * size cannot overflow an int in a
                    // 64-bit process.
                    extents.Add((DiskExtent)Marshal.PtrToStructure(new IntPtr(array.ToInt64() + (long)i * size), typeof(DiskExtent)));
                }
            }
            finally
            {
                // Freed in finally so the VDS buffer is released even if marshaling an element
                // throws. A zero count with a null array still reaches this call, and
                // FreeCoTaskMem ignores IntPtr.Zero.
                Marshal.FreeCoTaskMem(array);
            }
            return extents;
        }
    }

    /// <summary>VDS_PARTITION_INFO_MBR</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PartitionInfoMbr
    {
        public byte PartitionType;
        public byte BootIndicator;
        public byte RecognizedPartition;
        public uint HiddenSectors;
    }

    /// <summary>VDS_PARTITION_INFO_GPT</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct PartitionInfoGpt
    {
        public Guid PartitionType;
        public Guid PartitionId;
        public ulong Attributes;
        /// <summary>
        /// 36 inline WCHARs (72 bytes), matching name[36]. A fixed buffer keeps the struct size
        /// equal to the native one.
        /// </summary>
        private fixed char name[36];

        public string Name
        {
            get
            {
                fixed (char* p = this.name)
                {
                    // The buffer need not be NUL-terminated. Text stops at the first '\0', and a
                    // name that fills all 36 characters is returned whole.
                    string s = new string(p, 0, 36);
                    int end = s.IndexOf('\0');
                    return end < 0 ? s : s.Substring(0, end);
                }
            }
        }
    }

    /// <summary>The partition union of VDS_PARTITION_PROP.</summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct PartitionInfo
    {
        /// <summary>
        /// Both members start at offset 0, so the union is as large as the larger GPT member. An
        /// MBR read sees the first bytes of the GPT PartitionType.
        /// </summary>
        [FieldOffset(0)]
        public PartitionInfoMbr Mbr;
        [FieldOffset(0)]
        public PartitionInfoGpt Gpt;
    }

    /// <summary>MbrPartInfo of CREATE_PARTITION_PARAMETERS</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CreatePartitionInfoMbr
    {
        public byte PartitionType;
        public byte BootIndicator;
    }

    /// <summary>GptPartInfo of CREATE_PARTITION_PARAMETERS</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct CreatePartitionInfoGpt
    {
        public Guid PartitionType;
        public Guid PartitionId;
        public ulong Attributes;
        /// <summary>
        /// 24 inline WCHARs, matching name[24] of GptPartInfo, which is shorter than the 36 of
        /// VDS_PARTITION_INFO_GPT.
        /// </summary>
        private fixed char name[24];

        /// <summary>Written null-terminated; longer names are cut to 23 characters.</summary>
        public string Name
        {
            set
            {
                fixed (char* p = this.name)
                {
                    // At most 23 characters are kept, so the last slot is always '\0'. A
                    // 30-character name keeps its first 23, and null writes an empty name.
                    int length = Math.Min(value == null ? 0 : value.Length, 23);
                    // All 24 slots are written so that characters left from an earlier, longer
                    // name do not survive past the new terminator.
                    for (int i = 0; i < 24; i++)
                    {
                        p[i] = i < length ? value[i] : '\0';
                    }
                }
            }
        }
    }

    /// <summary>The partition union of CREATE_PARTITION_PARAMETERS.</summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct CreatePartitionInfo
    {
        [FieldOffset(0)]
        public CreatePartitionInfoMbr Mbr;
        [FieldOffset(0)]
        public CreatePartitionInfoGpt Gpt;
    }

    /// <summary>CREATE_PARTITION_PARAMETERS</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CreatePartitionParameters
    {
        /// <summary>
        /// Style tells VDS which union member to read, so it has to match the member that was
        /// filled in.
        /// </summary>
        public PartitionStyle Style;
        public CreatePartitionInfo PartitionInfo;
    }

    /// <summary>The output union of VDS_ASYNC_OUTPUT (cp and cv members).</summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct VDS_ASYNC_OUTPUT_INFO
    {
        /// <summary>
        /// Offset and VolumeId are the create-partition output, and VolumeUnknown is the
        /// create-volume output. VolumeUnknown overlays Offset, so only the member for the
        /// operation that was waited on holds a value.
        /// </summary>
        [FieldOffset(0)]
        public ulong Offset;
        [FieldOffset(8)]
        public Guid VolumeId;
        [FieldOffset(0)]
        public IntPtr VolumeUnknown;
    }

    /// <summary>VDS_INPUT_DISK</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct InputDisk
    {
        public Guid DiskId;
        public ulong Size;
        public Guid PlexId;
        public uint MemberIndex;
    }

    /// <summary>VDS_VOLUME_PROP</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VolumeProperties
    {
        public Guid Id;
        public VolumeType Type;
        public VolumeStatus Status;
        public Health Health;
        public TransitionState TransitionState;
        public ulong Size;
        public VolumeFlags Flags;
        public FileSystemType RecommendedFileSystemType;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Name;
    }

    /// <summary>VDS_FILE_SYSTEM_PROP</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FileSystemProperties
    {
        public FileSystemType Type;
        public Guid VolumeId;
        public uint Flags;
        public ulong TotalAllocationUnits;
        public ulong AvailableAllocationUnits;
        public uint AllocationUnitSize;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Label;
    }

    /// <summary>VDS_REPARSE_POINT_PROP</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ReparsePointProperties
    {
        public Guid SourceVolumeId;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Path;
    }

    /// <summary>VDS_DRIVE_LETTER_PROP</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DriveLetterProperties
    {
        /// <summary>
        /// CharSet.Unicode makes Letter a 2-byte WCHAR, as VDS writes it. Under the default ANSI
        /// charset it would be converted as a one-byte character.
        /// </summary>
        public char Letter;
        public Guid VolumeId;
        public uint Flags;
        /// <summary>
        /// 4-byte BOOL, as in the native struct.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool Used;
    }

    /// <summary>VDS_VOLUME_PLEX_PROP</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VolumePlexProperties
    {
        public Guid Id;
        public VolumePlexType Type;
        public VolumePlexStatus Status;
        public Health Health;
        public TransitionState TransitionState;
        public ulong Size;
        public uint StripeSize;
        public uint NumberOfMembers;
    }

    /// <summary>VDS_VDISK_PROPERTIES</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VDiskProperties
    {
        public Guid Id;
        public VDiskState State;
        public VirtualStorageType VirtualDeviceType;
        public ulong VirtualSize;
        public ulong PhysicalSize;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Path;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string DeviceName;
        public DependentDiskFlags DiskFlag;
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsChild;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string ParentPath;
    }

    /// <summary>OPEN_VIRTUAL_DISK_PARAMETERS, version 1.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct OpenVDiskParameters
    {
        /// <summary>
        /// Version selects the layout VDS reads. This struct has only the version 1 layout, so
        /// Version must be 1.
        /// </summary>
        public uint Version;
        public uint RWDepth;
    }

    /// <summary>ATTACH_VIRTUAL_DISK_PARAMETERS, version 1.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct AttachVDiskParameters
    {
        /// <summary>
        /// Same rule: Version is 1 and Reserved stays 0.
        /// </summary>
        public uint Version;
        public uint Reserved;
    }

    #endregion

    #region interfaces

    [ComImport, Guid("e0393303-90d4-4a97-ab71-e9b671ee2729"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsServiceLoader
    {
        void LoadService([MarshalAs(UnmanagedType.LPWStr)] string pwszMachineName, out IVdsService ppService);
    }

    /// <summary>The VDS loader coclass (CLSID_VdsLoader).</summary>
    [ComImport, Guid("9c38ed61-d565-4728-aeee-c80952f0ecde"), ClassInterface(ClassInterfaceType.None)]
    internal class VdsServiceLoaderClass : IVdsServiceLoader
    {
        /// <summary>
        /// There is no managed body: the runtime forwards the call to the COM object. Creating this
        /// class makes that object from the CLSID in its Guid attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void LoadService([MarshalAs(UnmanagedType.LPWStr)] string pwszMachineName, out IVdsService ppService);
    }

    [ComImport, Guid("118610b7-8d94-4030-b5b8-500889788e4e"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IEnumVdsObject
    {
        /// <summary>
        /// Only one object slot is marshaled, so celt must be 1. pcFetched is 0 once the
        /// enumeration is exhausted.
        /// </summary>
        void Next(uint celt, [MarshalAs(UnmanagedType.IUnknown)] out object ppObjectArray, out uint pcFetched);
    }

    [ComImport, Guid("d5d23b6d-5a55-4492-9889-397a3c2d2dbc"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsAsync
    {
        void Cancel();
        /// <summary>
        /// A normal return only means the wait finished. The operation's own result is in pHrResult
        /// and has to be checked separately.
        /// </summary>
        void Wait(out uint pHrResult, out VDS_ASYNC_OUTPUT pAsyncOut);
    }

    [ComImport, Guid("0818a8ef-9ba9-40d8-a6f9-e22833cc771e"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsService
    {
        /// <summary>
        /// PreserveSig returns the HRESULT instead of throwing. Otherwise the marshaler would drop
        /// a success code such as S_FALSE, and ready and not ready could not be told apart.
        /// </summary>
        [PreserveSig]
        int IsServiceReady();
        void WaitForServiceReady();
        void GetProperties(out ServiceProperties pServiceProp);
        void QueryProviders(QueryProviderFlags masks, out IEnumVdsObject ppEnum);
        void QueryMaskedDisks(out IEnumVdsObject ppEnum);
        void QueryUnallocatedDisks(out IEnumVdsObject ppEnum);
        void GetObject(Guid ObjectId, ObjectType type, [MarshalAs(UnmanagedType.IUnknown)] out object ppObjectUnk);
        /// <summary>
        /// The caller allocates count entries, SizeParamIndex points at count, and [Out] copies
        /// back what VDS fills in. wcFirstLetter is sent as a 2-byte WCHAR.
        /// </summary>
        void QueryDriveLetters([MarshalAs(UnmanagedType.U2)] char wcFirstLetter, uint count,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] DriveLetterProperties[] pDriveLetterPropArray);
        void QueryFileSystemTypes(out IntPtr ppFileSystemTypeProps, out int plNumberOfFileSystems);
        void Reenumerate();
        void Refresh();
    }

    [ComImport, Guid("10c5e575-7984-4e81-a56b-431f5f92ae42"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsProvider
    {
        void GetProperties(out ProviderProperties pProviderProp);
    }

    [ComImport, Guid("9aa58360-ce33-4f92-b658-ed24b14425b8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsSwProvider
    {
        void QueryPacks(out IEnumVdsObject ppEnum);
        void CreatePack(out IVdsPack ppPack);
    }

    [ComImport, Guid("b481498c-8354-45f9-84a0-0bdd2832a91f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsVdProvider
    {
        void QueryVDisks(out IEnumVdsObject ppEnum);
        void CreateVDisk(ref VirtualStorageType VirtualDeviceType, [MarshalAs(UnmanagedType.LPWStr)] string pPath,
            [MarshalAs(UnmanagedType.LPWStr)] string pStringSecurityDescriptor, uint Flags, uint ProviderSpecificFlags,
            uint Reserved, IntPtr pCreateDiskParameters, out IVdsAsync ppAsync);
        void AddVDisk(ref VirtualStorageType VirtualDeviceType, [MarshalAs(UnmanagedType.LPWStr)] string pPath, out IVdsVDisk ppVDisk);
        void GetDiskFromVDisk(IVdsVDisk pVDisk, out IVdsDisk ppDisk);
        void GetVDiskFromDisk(IVdsDisk pDisk, out IVdsVDisk ppVDisk);
    }

    [ComImport, Guid("3b69d7f5-9d94-4648-91ca-79939ba263bf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsPack
    {
        void GetProperties(out PackProperties pPackProp);
        void GetProvider(out IVdsProvider ppProvider);
        void QueryVolumes(out IEnumVdsObject ppEnum);
        void QueryDisks(out IEnumVdsObject ppEnum);
        /// <summary>
        /// For an [In] array the marshaler passes the whole managed array, so lNumberOfDisks must
        /// equal its length.
        /// </summary>
        void CreateVolume(VolumeType type, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] InputDisk[] pInputDiskArray,
            int lNumberOfDisks, uint ulStripeSize, out IVdsAsync ppAsync);
        void AddDisk(Guid DiskId, PartitionStyle PartitionStyle, [MarshalAs(UnmanagedType.Bool)] bool bAsHotSpare);
    }

    [ComImport, Guid("07e5c822-f00c-47a1-8fce-b244da56fd06"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsDisk
    {
        void GetProperties(out DiskProperties pDiskProperties);
        void GetPack(out IVdsPack ppPack);
        void GetIdentificationData(out VdsLunInformation pLunInfo);
        /// <summary>
        /// VDS allocates ppExtentArray and the caller owns it. DiskExtent.GetExtents copies and
        /// frees it.
        /// </summary>
        void QueryExtents(out IntPtr ppExtentArray, out int plNumberOfExtents);
        void ConvertStyle(PartitionStyle NewStyle);
        void SetFlags(DiskFlags ulFlags);
        void ClearFlags(DiskFlags ulFlags);
    }

    [ComImport, Guid("6e6f6b40-977c-4069-bddd-ac710059f8c0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal unsafe interface IVdsAdvancedDisk
    {
        void GetPartitionProperties(ulong ullOffset, out PartitionProperties pPartitionProp);
        /// <summary>
        /// The array comes back as a raw pointer, so the marshaler copies and frees nothing and the
        /// caller owns the buffer.
        /// </summary>
        void QueryPartitions(out PartitionProperties* ppPartitionPropArray, out int plNumberOfPartitions);
    }

    [ComImport, Guid("90681b1d-6a7f-48e8-9061-31b7aa125322"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsDiskOnline
    {
        void Online();
        void Offline();
    }

    [ComImport, Guid("9882f547-cfc3-420b-9750-00dfbec50662"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsCreatePartitionEx
    {
        void CreatePartitionEx(ulong ullOffset, ulong ullSize, uint ulAlign, ref CreatePartitionParameters para, out IVdsAsync ppAsync);
    }

    [ComImport, Guid("88306bb2-e71f-478c-86a2-79da200a0f11"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsVolume
    {
        void GetProperties(out VolumeProperties pVolumeProperties);
        void GetPack(out IVdsPack ppPack);
        void QueryPlexes(out IEnumVdsObject ppEnum);
        /// <summary>
        /// As with CreateVolume, lNumberOfDisks must equal the array length.
        /// </summary>
        void Extend([In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] InputDisk[] pInputDiskArray, int lNumberOfDisks, out IVdsAsync ppAsync);
        void Shrink(ulong ullNumberOfBytesToRemove, out IVdsAsync ppAsync);
        void AddPlex(Guid VolumeId, out IVdsAsync ppAsync);
        void BreakPlex(Guid plexId, out IVdsAsync ppAsync);
        void RemovePlex(Guid plexId, out IVdsAsync ppAsync);
        void Delete([MarshalAs(UnmanagedType.Bool)] bool bForce);
    }

    [ComImport, Guid("ee2d5ded-6236-4169-931d-b9778ce03dc6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsVolumeMF
    {
        void GetFileSystemProperties(out FileSystemProperties pFileSystemProp);
        void Format(FileSystemType type, [MarshalAs(UnmanagedType.LPWStr)] string pwszLabel, uint dwUnitAllocationSize,
            [MarshalAs(UnmanagedType.Bool)] bool bForce, [MarshalAs(UnmanagedType.Bool)] bool bQuickFormat,
            [MarshalAs(UnmanagedType.Bool)] bool bEnableCompression, out IVdsAsync ppAsync);
        void AddAccessPath([MarshalAs(UnmanagedType.LPWStr)] string pwszPath);
        /// <summary>
        /// Returned as raw pointers, so the marshaler frees nothing and the caller owns the memory.
        /// </summary>
        void QueryAccessPaths(out IntPtr pwszPathArray, out int plNumberOfAccessPaths);
        void QueryReparsePoints(out IntPtr ppReparsePointProps, out int plNumberOfReparsePointProps);
        void DeleteAccessPath([MarshalAs(UnmanagedType.LPWStr)] string pwszPath, [MarshalAs(UnmanagedType.Bool)] bool bForce);
        void Mount();
        void Dismount([MarshalAs(UnmanagedType.Bool)] bool bForce, [MarshalAs(UnmanagedType.Bool)] bool bPermanent);
    }

    [ComImport, Guid("6788faf9-214e-4b85-ba59-266953616e09"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal unsafe interface IVdsVolumeMF3
    {
        void QueryVolumeGuidPathnames(out IntPtr* pwszPathArray, out uint pulNumberOfPaths);
    }

    [ComImport, Guid("d68168c9-82a2-4f85-b6e9-74707c49a58f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsVolumeShrink
    {
        void QueryMaxReclaimableBytes(out ulong pullMaxNumberOfReclaimableBytes);
        void Shrink(ulong ullDesiredNumberOfReclaimableBytes, ulong ullMinNumberOfReclaimableBytes, out IVdsAsync ppAsync);
    }

    [ComImport, Guid("4daa0135-e1d1-40f1-aaa5-3cc1e53221c3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsVolumePlex
    {
        void GetProperties(out VolumePlexProperties pPlexProperties);
        void GetVolume(out IVdsVolume ppVolume);
        void QueryExtents(out IntPtr ppExtentArray, out int plNumberOfExtents);
    }

    [ComImport, Guid("1e062b84-e5e6-4b4b-8a25-67b81e8f13e8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVdsVDisk
    {
        void Open(VDiskAccessMask AccessMask, OpenVDiskFlags Flags, uint ReadWriteDepth, [MarshalAs(UnmanagedType.IUnknown)] out object ppOpenVDisk);
        void GetProperties(out VDiskProperties pDiskProperties);
        void GetHostVolume(out IVdsVolume ppVolume);
        /// <summary>
        /// For an out LPWStr the marshaler copies the name into a managed string and frees the
        /// native buffer.
        /// </summary>
        void GetDeviceName([MarshalAs(UnmanagedType.LPWStr)] out string ppDeviceName);
    }

    #endregion
}

namespace SnapDrive.HostUtilities.Storage
{
    /// <summary>
    /// Device types that VDS reports in VDS_DISK_PROP.dwDeviceType (FILE_DEVICE_* of winioctl.h).
    /// </summary>
    public enum DeviceType : uint
    {
        /// <summary>FILE_DEVICE_DISK</summary>
        FileAdrDevice = 0x00000007
    }
}
