/*
 * Bridges native virtual disk descriptions and managed objects. _VD_INFO mirrors the native struct
 * field by field, and _VD_INFO_BUFFER describes a run of such entries. VDInfoMarshaler reads one
 * entry into a VDInfo, and VDPSmartMarshaler releases a run of entries together with the strings
 * they point to. Because LayoutKind.Sequential places fields in declaration order, the order and
 * types of the fields here fix the byte layout. Memory goes through the Marshal CoTaskMem and BSTR
 * routines, and each block must be freed by the routine that matches its allocation.
 */
using SMCoreContracts;
using System;
using System.Runtime.InteropServices;

namespace SDAdaptor
{
    /// <summary>
    /// COM and task-memory calls of the adaptor. CoTaskMem and BSTR memory goes through the
    /// runtime's own allocator, the same one Marshal.StringToCoTaskMemUni uses.
    /// </summary>
    public static unsafe class SDPSmartMarshaler
    {
        /// <summary>
        /// COM requires each successful initialization on a thread to be balanced by one
        /// CoUninitialize on that same thread.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern void CoUninitialize();

        /// <summary>
        /// Marshal.AllocCoTaskMem throws OutOfMemoryException rather than returning zero when it
        /// cannot allocate. Callers therefore never receive a null pointer to test.
        /// </summary>
        public static void* CoTaskMemAlloc(uint size)
        {
            return Marshal.AllocCoTaskMem((int)size).ToPointer();
        }

        /// <summary>
        /// Releases a block from CoTaskMemAlloc or from any native CoTaskMem allocation.
        /// FreeCoTaskMem does nothing when given a null pointer.
        /// </summary>
        public static void CoTaskMemFree(void* pv)
        {
            Marshal.FreeCoTaskMem(new IntPtr(pv));
        }

        /// <summary>
        /// A BSTR pointer points at the first character, just past the length prefix that BSTR
        /// allocation adds. That is why it must be freed here and not with CoTaskMemFree.
        /// </summary>
        public static void SysFreeString(ushort* bstr)
        {
            Marshal.FreeBSTR(new IntPtr(bstr));
        }
    }

    /// <summary>
    /// Native form of a virtual disk description: wide strings in CoTaskMem and BOOL flags.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct _VD_INFO
    {
        /// <summary>
        /// The int fields whose names start with b are Win32 BOOL values: zero means false and any
        /// other value means true.
        /// </summary>
        public int virtualDiskType;
        public int eLUNPartitionStyle;
        /// <summary>
        /// Each ushort* points to a UTF-16 string that FreeVDInfo releases; there are twelve such
        /// fields. A copy of the struct made by value shares the same pointers, so only one copy
        /// may be freed.
        /// </summary>
        public ushort* szUNCDiskPath;
        public ushort* szFilerName;
        public ushort* szFilerDiskPath;
        public ushort* szVolumeName;
        public ushort* szDiskSerialNum;
        public ushort* szDeviceName;
        public int bSnapShot;
        public int bFlexCloneEnabled;
        public int bSpaceReservation;
        public ushort* szBackedBySnapPath;
        public int bShared;
        public int bSnapMirSrc;
        public int bSnapVaultPrimary;
        public int bBootOrSystemDisk;
        public int bVolumeHasMountPoints;
        public ushort SCSIPortNumber;
        public ushort BusNumber;
        public ushort TargetId;
        public ushort Lun;
        public int bReadOnly;
        public ulong uiDiskSize;
        public int DiskID;
        public ulong dwDiskSignature;
        public int iLunRestoreStatus;
        public int bHolePunchSupported;
        public ushort* szLunDescription;
        public ushort* szDiskIdGuid;
        public ushort* szDataStoreName;
        public ushort* szRdmFileName;
        public int bCSVDisk;
        public ushort* szCSVReparsePoint;
    }

    /// <summary>
    /// A run of uSize contiguous _VD_INFO entries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct _VD_INFO_BUFFER
    {
        /// <summary>
        /// uSize counts entries, not bytes. Pass it as the count to FreeVDInfo to release the whole
        /// run.
        /// </summary>
        public uint uSize;
        public _VD_INFO* pVDInfo;
    }

    public static unsafe class VDPSmartMarshaler
    {
        /// <summary>
        /// Frees the strings of count contiguous entries and then the entries' block.
        /// </summary>
        public static void FreeVDInfo(_VD_INFO* pVDInfo, uint count)
        {
            // A null block means there is nothing to release, so the method returns before reading
            // any entry.
            if (pVDInfo == null)
            {
                return;
            }
            // The strings are freed first because their pointers live inside the block. Once the
            // block itself is freed, those pointers can no longer be read.
            for (uint i = 0; i < count; i++)
            {
                // Pointer arithmetic moves in steps of sizeof(_VD_INFO). For example, i = 2
                // reaches the third entry, two struct sizes past pVDInfo.
                _VD_INFO* info = pVDInfo + i;
                StringMarshaler.CleanUpNativeComString(info->szUNCDiskPath);
                StringMarshaler.CleanUpNativeComString(info->szFilerName);
                StringMarshaler.CleanUpNativeComString(info->szFilerDiskPath);
                StringMarshaler.CleanUpNativeComString(info->szVolumeName);
                StringMarshaler.CleanUpNativeComString(info->szDiskSerialNum);
                StringMarshaler.CleanUpNativeComString(info->szDeviceName);
                StringMarshaler.CleanUpNativeComString(info->szBackedBySnapPath);
                StringMarshaler.CleanUpNativeComString(info->szLunDescription);
                StringMarshaler.CleanUpNativeComString(info->szDiskIdGuid);
                StringMarshaler.CleanUpNativeComString(info->szDataStoreName);
                StringMarshaler.CleanUpNativeComString(info->szRdmFileName);
                StringMarshaler.CleanUpNativeComString(info->szCSVReparsePoint);
            }
            // The block is freed with the CoTaskMem allocator, so it must have come from a
            // CoTaskMem allocation, not from the BSTR or global heap.
            SDPSmartMarshaler.CoTaskMemFree(pVDInfo);
        }
    }

    /// <summary>
    /// Converts one native _VD_INFO into a VDInfo.
    /// </summary>
    public partial class VDInfoMarshaler
    {
        /// <summary>
        /// A zero pointer gives null rather than an empty VDInfo, so callers must test the result
        /// before using it.
        /// </summary>
        public virtual unsafe Object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
            {
                return null;
            }

            // The enum fields are cast straight from their ints. A native value with no matching
            // enum member therefore still comes through as that number.
            _VD_INFO* native = (_VD_INFO*)pNativeData.ToPointer();
            // Each BOOL becomes true for any nonzero value, for example 1 or -1. The numeric
            // fields, such as uiDiskSize and DiskID, are copied as they are.
            return new VDInfo
            {
                virtualDiskType = (SdEVirtualDiskType)native->virtualDiskType,
                eLUNPartitionStyle = (SdELUNPartitionStyle)native->eLUNPartitionStyle,
                szUNCDiskPath = StringMarshaler.NativeToManagedString(native->szUNCDiskPath),
                szFilerName = StringMarshaler.NativeToManagedString(native->szFilerName),
                szFilerDiskPath = StringMarshaler.NativeToManagedString(native->szFilerDiskPath),
                szVolumeName = StringMarshaler.NativeToManagedString(native->szVolumeName),
                szDiskSerialNum = StringMarshaler.NativeToManagedString(native->szDiskSerialNum),
                szDeviceName = StringMarshaler.NativeToManagedString(native->szDeviceName),
                bSnapShot = native->bSnapShot != 0,
                bFlexCloneEnabled = native->bFlexCloneEnabled != 0,
                bSpaceReservation = native->bSpaceReservation != 0,
                szBackedBySnapPath = StringMarshaler.NativeToManagedString(native->szBackedBySnapPath),
                bShared = native->bShared != 0,
                bSnapMirSrc = native->bSnapMirSrc != 0,
                bSnapVaultPrimary = native->bSnapVaultPrimary != 0,
                bBootOrSystemDisk = native->bBootOrSystemDisk != 0,
                bVolumeHasMountPoints = native->bVolumeHasMountPoints != 0,
                SCSIPortNumber = native->SCSIPortNumber,
                BusNumber = native->BusNumber,
                TargetId = native->TargetId,
                Lun = native->Lun,
                bReadOnly = native->bReadOnly != 0,
                uiDiskSize = native->uiDiskSize,
                DiskID = native->DiskID,
                dwDiskSignature = native->dwDiskSignature,
                iLunRestoreStatus = native->iLunRestoreStatus,
                bHolePunchSupported = native->bHolePunchSupported != 0,
                szLunDescription = StringMarshaler.NativeToManagedString(native->szLunDescription),
                szDiskIdGuid = StringMarshaler.NativeToManagedString(native->szDiskIdGuid),
                szDataStoreName = StringMarshaler.NativeToManagedString(native->szDataStoreName),
                szRdmFileName = StringMarshaler.NativeToManagedString(native->szRdmFileName),
                bCSVDisk = native->bCSVDisk != 0,
                szCSVReparsePoint = StringMarshaler.NativeToManagedString(native->szCSVReparsePoint)
            };
        }

        /// <summary>
        /// Disk descriptions only come from the native side.
        /// </summary>
        public virtual IntPtr MarshalManagedToNative(Object ManagedObj)
        {
            throw new NotSupportedException();
        }
    }
}
