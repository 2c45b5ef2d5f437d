/*
 * Drives a local physical disk directly through kernel32 CreateFile and DeviceIoControl.
 * InitializeDisk packs a CREATE_DISK buffer and then asks the disk to refresh its properties.
 * SetPartitionAttribute reads the whole drive layout, sets the no-drive-letter bit on partition 2
 * in place, and writes the same bytes back. Both go through DiskControl, which opens a fresh
 * read-write handle for each control call and closes it in finally, so no handle outlives one
 * call. Failures surface as Win32Exception and the callers turn them into a log line or a response
 * code.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using SMCoreContracts;
    using SnapDrive.HostUtilities;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;

    /// <summary>
    /// Disk calls of the Windows API strategy on the local disk \\.\PhysicalDriveN.
    /// </summary>
    public partial class WinApiDiskManagementStrategy
    {
        /// <summary>
        /// The disk is opened for both reading and writing, while other openers may still read and
        /// write it.
        /// </summary>
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ_WRITE = 0x3;
        private const uint OPEN_EXISTING = 3;
        private const uint IOCTL_DISK_CREATE_DISK = 0x0007C058;
        private const uint IOCTL_DISK_UPDATE_PROPERTIES = 0x00070140;
        private const uint IOCTL_DISK_GET_DRIVE_LAYOUT_EX = 0x00070050;
        private const uint IOCTL_DISK_SET_DRIVE_LAYOUT_EX = 0x0007C054;
        private const int PARTITION_STYLE_MBR = 0;
        private const int PARTITION_STYLE_GPT = 1;
        /// <summary>
        /// This is the top bit of the 64-bit GPT attributes; OR-ing it in keeps every other
        /// attribute bit of the partition.
        /// </summary>
        private const ulong GPT_BASIC_DATA_ATTRIBUTE_NO_DRIVE_LETTER = 0x8000000000000000;
        // DRIVE_LAYOUT_INFORMATION_EX: style, count, the 40-byte style union, then the 144-byte
        // PARTITION_INFORMATION_EX entries (number at 24, rewrite flag at 28, GPT attributes at 64).
        private const int LayoutHeaderSize = 48;
        /// <summary>
        /// Example: the read buffer in SetPartitionAttribute is 48 + 128 * 144 = 18480 bytes, and
        /// entry i starts at 48 + 144 * i, so the second entry starts at 192.
        /// </summary>
        private const int PartitionEntrySize = 144;
        /// <summary>
        /// CreateFile signals failure with the handle value -1, not with IntPtr.Zero.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// SetLastError lets DiskControl read the failed call's error code through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes,
            uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, byte[] lpInBuffer, int nInBufferSize,
            byte[] lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// Writes a new partition table (GPT unless MBR is asked) on the disk. Failures are logged
        /// and never reach the caller.
        /// </summary>
        public void InitializeDisk(InitializeStorageDiskRequest initializeStorageDiskRequest)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // CREATE_DISK: the style, then the MBR signature or the GPT disk id and maximum
                // partition count.
                byte[] createDisk = new byte[24];
                if (initializeStorageDiskRequest.partitionStyle == PartitionStyle.MBR)
                {
                    BitConverter.GetBytes(PARTITION_STYLE_MBR).CopyTo(createDisk, 0);
                    // The MBR signature is a random non-negative int from a new Random on each
                    // call; bytes 8 to 23 stay zero.
                    BitConverter.GetBytes(new Random().Next()).CopyTo(createDisk, 4);
                }
                else
                {
                    BitConverter.GetBytes(PARTITION_STYLE_GPT).CopyTo(createDisk, 0);
                    // The 16-byte new disk GUID fills bytes 4 to 19, and the partition limit 128
                    // fills bytes 20 to 23.
                    Guid.NewGuid().ToByteArray().CopyTo(createDisk, 4);
                    BitConverter.GetBytes(128).CopyTo(createDisk, 20);
                }
                DiskControl(initializeStorageDiskRequest.diskNumber, IOCTL_DISK_CREATE_DISK, createDisk, null);
                // Properties are refreshed only after the create call succeeds; if it throws, this
                // line is skipped and the failure is only logged.
                DiskControl(initializeStorageDiskRequest.diskNumber, IOCTL_DISK_UPDATE_PROPERTIES, null, null);
            }
            catch (Exception ex)
            {
                string message = string.Format(SDResources.FAILED_TO_INITIALIZE_DISK, ex.Message);
                PelnetiaLogger.LogError(message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Keeps partition 2 of a GPT disk out of automatic drive letter assignment. Failure is
        /// reported in Result.
        /// </summary>
        public SetPartitionAttributeResponse SetPartitionAttribute(SetPartitionAttributeRequest setPartitionAttributeRequest)
        {
            SetPartitionAttributeResponse response = new SetPartitionAttributeResponse();
            response.Result = new SDMessage();
            response.Result.SDError = (int)HostErrorCodes.Success;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The buffer is sized for 128 partition entries, the same limit InitializeDisk
                // writes for GPT disks.
                byte[] layout = new byte[LayoutHeaderSize + 128 * PartitionEntrySize];
                int returned = DiskControl(setPartitionAttributeRequest.diskNumber, IOCTL_DISK_GET_DRIVE_LAYOUT_EX, null, layout);
                // The style field at offset 0 decides the path; an MBR disk stops here with an
                // exception that becomes a failure response.
                if (BitConverter.ToInt32(layout, 0) != PARTITION_STYLE_GPT)
                {
                    throw new PelnetiaException(string.Format("Disk {0} is not a GPT disk", setPartitionAttributeRequest.diskNumber));
                }
                int count = BitConverter.ToInt32(layout, 4);
                bool found = false;
                for (int i = 0; i < count; i++)
                {
                    int entry = LayoutHeaderSize + i * PartitionEntrySize;
                    // This matches on the partition number, not on the position in the list, and
                    // every entry numbered 2 is updated.
                    if (BitConverter.ToInt32(layout, entry + 24) == 2)
                    {
                        ulong attributes = BitConverter.ToUInt64(layout, entry + 64) | GPT_BASIC_DATA_ATTRIBUTE_NO_DRIVE_LETTER;
                        BitConverter.GetBytes(attributes).CopyTo(layout, entry + 64);
                        // Marks the entry for rewriting so that the SET call applies the changed
                        // attributes.
                        layout[entry + 28] = 1;
                        found = true;
                    }
                }
                if (!found)
                {
                    throw new PelnetiaException(string.Format("Partition 2 of disk {0} is not found", setPartitionAttributeRequest.diskNumber));
                }
                // Only the bytes that the GET call filled are sent back.
                byte[] newLayout = new byte[returned];
                Array.Copy(layout, newLayout, returned);
                DiskControl(setPartitionAttributeRequest.diskNumber, IOCTL_DISK_SET_DRIVE_LAYOUT_EX, newLayout, null);
                PelnetiaLogger.LogTrace("set partition succesfully.");
                return response;
            }
            catch (Exception e)
            {
                string message = String.Format(SDResources.FAILED_TO_SET_PARTITION_ATTRIBUTE, e.Message);
                PelnetiaLogger.LogError(message);

                // The new exception keeps the original as its inner exception and becomes Result;
                // SDError is then overwritten with code 180.
                PelnetiaException exception = new PelnetiaException(message, e);
                response.Result = (SDMessage)exception;
                response.Result.SDError = (int)HostErrorCodes.FailedSetPartitionAttributes;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        private static int DiskControl(uint diskNumber, uint code, byte[] input, byte[] output)
        {
            IntPtr disk = CreateFile(string.Format(@"\\.\PhysicalDrive{0}", diskNumber), GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ_WRITE,
                IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if (disk == INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to open disk {0}", diskNumber));
            }
            try
            {
                int returned;
                // Null buffers are passed with length 0, because UPDATE_PROPERTIES takes neither
                // input nor output.
                if (!DeviceIoControl(disk, code, input, input == null ? 0 : input.Length, output, output == null ? 0 : output.Length, out returned, IntPtr.Zero))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Disk control call on disk {0} failed", diskNumber));
                }
                // This is the number of bytes written to output; only SetPartitionAttribute uses
                // it, to size the layout it writes back.
                return returned;
            }
            finally
            {
                // This also runs after a failed control call, so every opened handle is closed.
                DllImports.CloseHandle(disk);
            }
        }
    }
}
