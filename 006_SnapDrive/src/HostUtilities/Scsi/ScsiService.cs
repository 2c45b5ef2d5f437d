using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;
using SnapDrive.Pelnetia.Common.Logging;
using Lun = SMCoreContracts.Lun;

namespace SnapDrive.HostUtilities.Scsi
{
    /// <summary>
    /// SCSI_ADDRESS: where a disk sits on its adapter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ScsiAddress
    {
        public uint Length;
        public byte PortNumber;
        public byte PathId;
        public byte TargetId;
        public byte Lun;
    }

    /// <summary>
    /// Queries a host disk (\\.\PHYSICALDRIVEn, \\?\PhysicalDriveN or diskN) through the storage and SCSI
    /// device controls of Windows: its inquiry data, its SCSI address and its device identifiers.
    /// </summary>
    public static class ScsiService
    {
        private const uint IOCTL_STORAGE_QUERY_PROPERTY = 0x002D1400;
        private const uint IOCTL_SCSI_GET_ADDRESS = 0x00041018;
        private const int StorageDeviceProperty = 0;
        private const int StorageDeviceIdProperty = 2;
        private const int StorageIdTypeTargetPortGroup = 5;
        private const uint FILE_SHARE_READ_WRITE = 0x3;
        private const uint OPEN_EXISTING = 3;
        private const string GaldaLorVendorId = "GALDALOR";
        private static readonly Regex DiskNumberName = new Regex(@"^disk(\d+)$", RegexOptions.IgnoreCase);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeviceIoControl(SafeFileHandle hDevice, uint dwIoControlCode, byte[] lpInBuffer, int nInBufferSize,
            byte[] lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// True when the disk's inquiry vendor is the storage system's; a disk that cannot be queried is not.
        /// </summary>
        public static bool IsGaldaLorLun(string diskName)
        {
            try
            {
                string vendor = GetDeviceString(QueryProperty(diskName, StorageDeviceProperty), 12);
                return vendor != null && vendor.Trim().StartsWith(GaldaLorVendorId, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace(string.Format("SCSI inquiry of '{0}' failed: {1}", diskName, e.Message));
                return false;
            }
        }

        /// <summary>
        /// The LUN data the disk reports in its standard inquiry: its serial number.
        /// </summary>
        public static Lun scsiGetLunInfo(string diskName)
        {
            byte[] descriptor = QueryProperty(diskName, StorageDeviceProperty);
            string serial = GetDeviceString(descriptor, 24);
            return new Lun { SerialNumber = serial == null ? null : serial.Trim() };
        }

        public static ScsiAddress scsiGetAddress(string diskName)
        {
            byte[] output = new byte[Marshal.SizeOf(typeof(ScsiAddress))];
            DeviceControl(diskName, IOCTL_SCSI_GET_ADDRESS, null, output);
            GCHandle pin = GCHandle.Alloc(output, GCHandleType.Pinned);
            try
            {
                return (ScsiAddress)Marshal.PtrToStructure(pin.AddrOfPinnedObject(), typeof(ScsiAddress));
            }
            finally
            {
                pin.Free();
            }
        }

        /// <summary>
        /// The target port group of the disk's device identifiers (the last two bytes of the identifier,
        /// big-endian), or -1 when the disk reports none.
        /// </summary>
        public static int GetTargetPortGroupId(string disk)
        {
            byte[] descriptor = QueryProperty(disk, StorageDeviceIdProperty);
            // STORAGE_DEVICE_ID_DESCRIPTOR: Version, Size, NumberOfIdentifiers, then the identifiers.
            int count = BitConverter.ToInt32(descriptor, 8);
            int offset = 12;
            for (int i = 0; i < count && offset + 16 <= descriptor.Length; i++)
            {
                // STORAGE_IDENTIFIER: CodeSet, Type, IdentifierSize, NextOffset, Association, Identifier.
                int type = BitConverter.ToInt32(descriptor, offset + 4);
                int size = BitConverter.ToUInt16(descriptor, offset + 8);
                int next = BitConverter.ToUInt16(descriptor, offset + 10);
                if (type == StorageIdTypeTargetPortGroup && size >= 4 && offset + 16 + size <= descriptor.Length)
                {
                    return (descriptor[offset + 16 + size - 2] << 8) | descriptor[offset + 16 + size - 1];
                }
                if (next == 0)
                {
                    break;
                }
                offset += next;
            }
            return -1;
        }

        private static byte[] QueryProperty(string diskName, int propertyId)
        {
            // STORAGE_PROPERTY_QUERY: PropertyId, QueryType (standard), AdditionalParameters.
            byte[] query = new byte[12];
            BitConverter.GetBytes(propertyId).CopyTo(query, 0);
            byte[] output = new byte[4096];
            DeviceControl(diskName, IOCTL_STORAGE_QUERY_PROPERTY, query, output);
            return output;
        }

        /// <summary>
        /// The null-terminated text whose offset is stored at the given position of a
        /// STORAGE_DEVICE_DESCRIPTOR (12 vendor, 16 product, 20 revision, 24 serial number); null when
        /// the offset is zero.
        /// </summary>
        private static string GetDeviceString(byte[] descriptor, int offsetField)
        {
            int offset = BitConverter.ToInt32(descriptor, offsetField);
            if (offset <= 0 || offset >= descriptor.Length)
            {
                return null;
            }
            int end = Array.IndexOf(descriptor, (byte)0, offset);
            if (end < 0)
            {
                end = descriptor.Length;
            }
            return Encoding.ASCII.GetString(descriptor, offset, end - offset);
        }

        private static void DeviceControl(string diskName, uint controlCode, byte[] input, byte[] output)
        {
            using (SafeFileHandle device = CreateFile(DevicePath(diskName), 0, FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero))
            {
                if (device.IsInvalid)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Unable to open " + diskName);
                }
                int returned;
                if (!DeviceIoControl(device, controlCode, input, input == null ? 0 : input.Length, output, output.Length, out returned, IntPtr.Zero))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Device control failed on " + diskName);
                }
            }
        }

        private static string DevicePath(string diskName)
        {
            Match match = DiskNumberName.Match(diskName ?? string.Empty);
            return match.Success ? @"\\.\PHYSICALDRIVE" + match.Groups[1].Value : diskName;
        }
    }
}
