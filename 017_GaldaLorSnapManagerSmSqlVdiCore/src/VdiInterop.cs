/*
 * Declares the managed views of the virtual device interface: two structures laid out field by
 * field like the native ones, the command and completion codes used with them, and two COM
 * interfaces bound by their IIDs. Both interfaces derive from IUnknown, so calls go by vtable
 * slot. The method order must therefore stay as it is, even for methods that are never called.
 * Every method keeps its HRESULT, so a failure comes back as a negative int and never as an
 * exception.
 */
using System;
using System.Runtime.InteropServices;

namespace GaldaLor.SnapManager.SmSqlVdiCore
{
    // SQL Server's virtual device interface (sqlvdi.dll, a COM server that ships with SQL
    // Server): only the members SmSqlVdiManager calls. Where SQL Server is not installed, the
    // device set cannot be created.

    [StructLayout(LayoutKind.Sequential)]
    internal struct VDConfig
    {
        /// <summary>
        /// Sequential layout maps each uint to a 32-bit native field in this order; adding,
        /// removing or reordering fields misaligns every field after them.
        /// </summary>
        public uint deviceCount;
        public uint features;
        public uint prefixZoneSize;
        public uint alignment;
        public uint softFileMarkBlockSize;
        public uint EOMWarningSize;
        public uint serverTimeOut;
        public uint blockSize;
        public uint maxIODepth;
        public uint maxTransferSize;
        public uint bufferAreaSize;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct VDC_Command
    {
        public uint commandCode;
        public uint size;
        public ulong position;
        /// <summary>
        /// Pointer-sized, so the size of this structure follows the bitness of the process.
        /// </summary>
        public IntPtr buffer;
    }

    internal static class VdiConstants
    {
        public const uint VDC_Read = 1;
        public const uint VDC_Write = 2;
        public const uint VDC_ClearError = 3;
        public const uint VDC_Flush = 12;
        public const uint VDC_Snapshot = 13;

        public const uint ERROR_SUCCESS = 0;
        public const uint ERROR_HANDLE_EOF = 38;
        public const uint ERROR_NOT_SUPPORTED = 50;

        /// <summary>
        /// The Win32 value for waiting without a time limit, for the dwTimeOut parameters.
        /// </summary>
        public const uint INFINITE = 0xFFFFFFFF;

        public static readonly Guid CLSID_MSSQL_ClientVirtualDeviceSet = new Guid("40700425-0080-11d2-851f-00c04fc21759");
    }

    [ComImport]
    [Guid("40700424-0080-11d2-851f-00c04fc21759")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IClientVirtualDevice
    {
        [PreserveSig]
        int GetCommand(uint dwTimeOut, out IntPtr ppCmd);

        [PreserveSig]
        int CompleteCommand(IntPtr pCmd, uint dwCompletionCode, uint dwBytesTransferred, ulong dwlPosition);
    }

    [ComImport]
    [Guid("d0e6eb07-7a62-11d2-8573-00c04fc21759")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IClientVirtualDeviceSet2
    {
        [PreserveSig]
        int Create([MarshalAs(UnmanagedType.LPWStr)] string lpName, ref VDConfig pCfg);

        [PreserveSig]
        int GetConfiguration(uint dwTimeOut, out VDConfig pCfg);

        [PreserveSig]
        int OpenDevice([MarshalAs(UnmanagedType.LPWStr)] string lpName, out IClientVirtualDevice ppVirtualDevice);

        [PreserveSig]
        int Close();

        [PreserveSig]
        int SignalAbort();

        [PreserveSig]
        int OpenInSecondary([MarshalAs(UnmanagedType.LPWStr)] string lpSetName);

        [PreserveSig]
        int GetBufferHandle(IntPtr pBuffer, out uint pBufferHandle);

        [PreserveSig]
        int MapBufferHandle(uint dwBuffer, out IntPtr ppBuffer);

        [PreserveSig]
        int CreateEx([MarshalAs(UnmanagedType.LPWStr)] string lpInstanceName, [MarshalAs(UnmanagedType.LPWStr)] string lpName, ref VDConfig pCfg);
    }
}
