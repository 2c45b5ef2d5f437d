// The NTFS side of the host File class: file restore and space reclamation call it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SnapDrive.HostUtilities.File
{
    /// <summary>
    /// The NTFS calls that the SnapDrive core makes on a host file: where it lies on disk, its
    /// cluster map, creating it without writing its data, and giving the free space of its volume
    /// back to the storage system.
    /// </summary>
    public partial class File
    {
        /// <summary>
        /// Verbose calls it with one message at a time; while it is unset, messages are dropped.
        /// </summary>
        public delegate void VerboseCallbackType(string message);

        /// <summary>
        /// Receives progress messages of the reclaim calls.
        /// </summary>
        public VerboseCallbackType VerboseCallback { get; set; }

        /// <summary>
        /// The volume that holds the file, its NTFS geometry and its extents on disk.
        /// </summary>
        public FileVolumeInfo GetFilePhysicalDiskInfo()
        {
            // Each failing Windows call below, except GetVolumeInformation, throws Win32Exception,
            // so the caller never gets a partly filled result.
            FileVolumeInfo info = new FileVolumeInfo();
            info.File = FilePath;

            // Finds the mount point that holds the file. For example, C:\data\a.vhdx gives C:\,
            // and a file under a folder mount point gives that folder.
            StringBuilder buffer = new StringBuilder(MAX_PATH);
            if (!GetVolumePathName(FilePath, buffer, (uint)buffer.Capacity))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to get the volume of {0}", FilePath));
            }
            info.VolumeMountPoint = buffer.ToString();

            buffer = new StringBuilder(MAX_PATH);
            if (!DllImports.GetVolumeNameForVolumeMountPoint(info.VolumeMountPoint, buffer, (uint)buffer.Capacity))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to get the volume name of {0}", info.VolumeMountPoint));
            }
            info.VolumeGuid = buffer.ToString();

            StringBuilder fileSystem = new StringBuilder(MAX_PATH);
            uint serial, maxComponent, flags;
            // A failure here is tolerated: VolumeFileSystem and VolumeFlags keep their defaults
            // and the method goes on.
            if (GetVolumeInformation(info.VolumeMountPoint, null, 0, out serial, out maxComponent, out flags, fileSystem, (uint)fileSystem.Capacity))
            {
                info.VolumeFileSystem = fileSystem.ToString();
                info.VolumeFlags = (FileSystemFeature)flags;
            }
            info.IsClusterSharedVolume = DllImports.ClusterIsPathOnSharedVolume(info.VolumeMountPoint);

            // Turns \\?\Volume{g}\ into \\.\Volume{g}: TrimEnd drops the trailing backslash, which
            // would open the root directory instead of the volume, and Substring(4) drops \\?\.
            IntPtr volume = CreateFile(@"\\.\" + info.VolumeGuid.TrimEnd('\\').Substring(4), GENERIC_READ, FILE_SHARE_READ | FILE_SHARE_WRITE,
                IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if (volume == INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to open volume {0}", info.VolumeGuid));
            }
            try
            {
                // Only NTFS answers this request, so on any other file system IoControl throws
                // here.
                info.VolumeInfo = IoControl<NTFS_VOLUME_DATA_BUFFER>(volume, FSCTL_GET_NTFS_VOLUME_DATA);
                info.DiskExtents = GetVolumeDiskExtents(volume);
            }
            finally
            {
                // The volume handle is closed on both the success path and the exception path.
                DllImports.CloseHandle(volume);
            }
            return info;
        }

        public static IntPtr OpenFile(string filePath)
        {
            // The caller owns the returned handle and must close it with DllImports.CloseHandle.
            return OpenFile(filePath, 0u);
        }

        /// <summary>
        /// Opens the file for reading; access mode 1 opens it for writing too.
        /// </summary>
        public static IntPtr OpenFile(string filePath, uint accessMode)
        {
            // Only exactly 1 adds write access; 0 and every other value open the file read-only.
            // Both modes let other openers read and write.
            uint access = accessMode == 1u ? GENERIC_READ | GENERIC_WRITE : GENERIC_READ;
            IntPtr handle = CreateFile(filePath, access, FILE_SHARE_READ | FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if (handle == INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to open {0}", filePath));
            }
            return handle;
        }

        /// <summary>
        /// The runs of the open file from the given virtual cluster on: each run's first logical
        /// cluster on the volume and its length in clusters.
        /// </summary>
        public static NtfsRetrievalPointers GetFileClusterMap(IntPtr fileHandle, long startingVcn)
        {
            NtfsRetrievalPointers map = new NtfsRetrievalPointers(startingVcn);
            int extentSize = Marshal.SizeOf(typeof(VOLUME_EXTENT));
            // The buffer header is ExtentCount (a 4-byte count padded to 8 bytes) followed by the
            // 8-byte StartingVcn, and the extents follow it.
            int headerSize = 16;
            // Each call has room for 64 runs, so a more fragmented file is read over several
            // calls.
            int outSize = headerSize + 64 * extentSize;
            IntPtr input = Marshal.AllocHGlobal(8);
            IntPtr output = Marshal.AllocHGlobal(outSize);
            try
            {
                long vcn = startingVcn;
                while (true)
                {
                    // The input is this single 64-bit starting VCN.
                    Marshal.WriteInt64(input, vcn);
                    uint returned;
                    bool ok = DeviceIoControl(fileHandle, FSCTL_GET_RETRIEVAL_POINTERS, input, 8, output, (uint)outSize, out returned, IntPtr.Zero);
                    int error = ok ? 0 : Marshal.GetLastWin32Error();
                    // A starting VCN at or past the end of the allocation gives ERROR_HANDLE_EOF.
                    // The map keeps what it has so far, which is empty on the first pass.
                    if (!ok && error == ERROR_HANDLE_EOF)
                    {
                        break;
                    }
                    // ERROR_MORE_DATA means the buffer filled with more runs still to come, so the
                    // runs it holds are read before the next call.
                    if (!ok && error != ERROR_MORE_DATA)
                    {
                        throw new Win32Exception(error, "Failed to get the cluster map of the file");
                    }

                    int count = Marshal.ReadInt32(output);
                    // Each run's length is its NextVcn minus the previous one. For example,
                    // StartingVcn 0 with NextVcn values 10 and 25 gives runs of 10 and 15
                    // clusters.
                    long previousVcn = Marshal.ReadInt64(output, 8);
                    for (int i = 0; i < count; i++)
                    {
                        VOLUME_EXTENT extent = (VOLUME_EXTENT)Marshal.PtrToStructure(new IntPtr(output.ToInt64() + headerSize + i * extentSize), typeof(VOLUME_EXTENT));
                        map.Extents.Add(new NtfsVolumeExtent(extent, extent.NextVcn.QuadPart - previousVcn));
                        previousVcn = extent.NextVcn.QuadPart;
                    }
                    // Success means the last run arrived. A count of 0 stops the loop from
                    // repeating the same VCN forever.
                    if (ok || count == 0)
                    {
                        break;
                    }
                    // The next call resumes at the NextVcn of the last run received.
                    vcn = previousVcn;
                }
            }
            finally
            {
                // Both buffers are freed even when the loop throws.
                Marshal.FreeHGlobal(input);
                Marshal.FreeHGlobal(output);
            }
            return map;
        }

        /// <summary>
        /// Creates the file with the given length. With setValidData the clusters are allocated
        /// without being written, so they keep whatever they held.
        /// </summary>
        public void QuickCreate(long length, bool setValidData)
        {
            // CREATE_ALWAYS truncates an existing file. Share mode 0 keeps other openers out until
            // the handle closes.
            IntPtr handle = CreateFile(FilePath, GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero, CREATE_ALWAYS, 0, IntPtr.Zero);
            if (handle == INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to create {0}", FilePath));
            }
            try
            {
                Allocate(handle, length, setValidData);
            }
            finally
            {
                DllImports.CloseHandle(handle);
            }
        }

        /// <summary>
        /// The balloon file is made with Path.Combine(FilePath, name), so FilePath must be a
        /// directory on the volume to reclaim.
        /// </summary>
        public void QuickReclaimVolume(int? unmapSize)
        {
            Reclaim(FilePath, unmapSize);
        }

        /// <summary>
        /// A cluster shared volume is reclaimed through its path under ClusterStorage, as seen by
        /// this node.
        /// </summary>
        public void QuickReclaimClusterSharedVolume(int? unmapSize)
        {
            StringBuilder buffer = new StringBuilder(MAX_PATH);
            // If the mount point cannot be resolved, FilePath is used as it stands.
            string volumePath = GetVolumePathName(FilePath, buffer, (uint)buffer.Capacity) ? buffer.ToString() : FilePath;
            Reclaim(volumePath, unmapSize);
        }

        /// <summary>
        /// Fills the free space of the volume (or unmapSize MB of it) with a file whose clusters are
        /// not written, trims that file so that the storage system frees its blocks, and deletes it.
        /// </summary>
        private void Reclaim(string volumePath, int? unmapSize)
        {
            ulong freeBytes, totalBytes, totalFree;
            // freeBytes is the space this caller may use, which quotas can make smaller than
            // totalFree.
            if (!GetDiskFreeSpaceEx(volumePath, out freeBytes, out totalBytes, out totalFree))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to get the free space of {0}", volumePath));
            }
            // A hundredth of the volume stays free for others while the balloon file exists.
            long length = (long)freeBytes - (long)(totalBytes / 100);
            // For example, 50 GiB free on 100 GiB gives 49 GiB, and unmapSize 1024 caps it at 1
            // GiB. The cast to long comes before the multiplication, so 4096 MB does not overflow
            // int.
            if (unmapSize.HasValue && unmapSize.Value > 0)
            {
                length = Math.Min(length, (long)unmapSize.Value * 1024 * 1024);
            }
            // The result is zero or negative when less than a hundredth of the volume is free, or
            // when the volume is tiny.
            if (length <= 0)
            {
                Verbose(string.Format("No free space to reclaim on {0}", volumePath));
                return;
            }

            // The random GUID keeps parallel reclaims on the same volume from sharing a file.
            string balloon = Path.Combine(volumePath, string.Format("SnapDriveReclaim_{0}.tmp", Guid.NewGuid().ToString("N")));
            Verbose(string.Format("Reclaiming {0} bytes of free space on {1}", length, volumePath));
            // FILE_FLAG_DELETE_ON_CLOSE removes the balloon file when the handle is closed below,
            // whether the trim succeeds or throws.
            IntPtr handle = CreateFile(balloon, GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero, CREATE_ALWAYS, FILE_FLAG_DELETE_ON_CLOSE, IntPtr.Zero);
            if (handle == INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to create {0}", balloon));
            }
            try
            {
                // Setting the valid data length avoids writing zeros over the whole length, which
                // is what makes the fill quick.
                Allocate(handle, length, true);

                // FILE_LEVEL_TRIM: key, number of ranges, then one range (offset, length).
                IntPtr trim = Marshal.AllocHGlobal(24);
                // Receives the number of ranges processed (a 4-byte count).
                IntPtr trimOutput = Marshal.AllocHGlobal(4);
                try
                {
                    // The single range starts at offset 0 and spans the whole balloon file, so
                    // every cluster just allocated is reported as unused.
                    Marshal.WriteInt32(trim, 0);
                    Marshal.WriteInt32(trim, 4, 1);
                    Marshal.WriteInt64(trim, 8, 0);
                    Marshal.WriteInt64(trim, 16, length);
                    uint returned;
                    // A volume or storage stack without trim support fails here. The handle is
                    // still closed and the file deleted by the outer finally.
                    if (!DeviceIoControl(handle, FSCTL_FILE_LEVEL_TRIM, trim, 24, trimOutput, 4, out returned, IntPtr.Zero))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to trim the free space of {0}", volumePath));
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(trim);
                    Marshal.FreeHGlobal(trimOutput);
                }
                Verbose(string.Format("Reclaimed {0} bytes on {1}", length, volumePath));
            }
            finally
            {
                DllImports.CloseHandle(handle);
            }
        }

        private void Verbose(string message)
        {
            // Copying the delegate to a local means a concurrent set to null between the check and
            // the call cannot throw.
            VerboseCallbackType callback = VerboseCallback;
            if (callback != null)
            {
                callback(message);
            }
        }

        private static void Allocate(IntPtr handle, long length, bool setValidData)
        {
            long newPointer;
            // Move method 0 is FILE_BEGIN, so the pointer lands at length and SetEndOfFile makes
            // that the file size.
            if (!SetFilePointerEx(handle, length, out newPointer, 0) || !SetEndOfFile(handle))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to set the file length");
            }
            // SetFileValidData needs the manage-volume privilege enabled in the caller's token;
            // without it this throws.
            if (setValidData && !SetFileValidData(handle, length))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to set the valid data length of the file");
            }
        }

        private static T IoControl<T>(IntPtr handle, uint code)
        {
            // There is no input buffer; the output is sized exactly to T and copied into a managed
            // value before it is freed.
            int size = Marshal.SizeOf(typeof(T));
            IntPtr output = Marshal.AllocHGlobal(size);
            try
            {
                uint returned;
                if (!DeviceIoControl(handle, code, IntPtr.Zero, 0, output, (uint)size, out returned, IntPtr.Zero))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Volume control call failed");
                }
                return (T)Marshal.PtrToStructure(output, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(output);
            }
        }

        private static DISK_EXTENT[] GetVolumeDiskExtents(IntPtr volume)
        {
            int extentSize = Marshal.SizeOf(typeof(DISK_EXTENT));
            // The result starts with a 4-byte extent count padded to 8 bytes, followed by room for
            // 32 extents. A volume spread over more disks fails with ERROR_MORE_DATA and throws.
            int size = 8 + 32 * extentSize;
            IntPtr output = Marshal.AllocHGlobal(size);
            try
            {
                uint returned;
                if (!DeviceIoControl(volume, IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS, IntPtr.Zero, 0, output, (uint)size, out returned, IntPtr.Zero))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to get the disk extents of the volume");
                }
                // The number of extents actually filled is read from the first 4 bytes.
                int count = Marshal.ReadInt32(output);
                List<DISK_EXTENT> extents = new List<DISK_EXTENT>();
                for (int i = 0; i < count; i++)
                {
                    extents.Add((DISK_EXTENT)Marshal.PtrToStructure(new IntPtr(output.ToInt64() + 8 + i * extentSize), typeof(DISK_EXTENT)));
                }
                return extents.ToArray();
            }
            finally
            {
                Marshal.FreeHGlobal(output);
            }
        }

        #region Windows API

        private const int MAX_PATH = 260;
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ = 0x1;
        private const uint FILE_SHARE_WRITE = 0x2;
        private const uint CREATE_ALWAYS = 2;
        private const uint OPEN_EXISTING = 3;
        private const uint FILE_FLAG_DELETE_ON_CLOSE = 0x04000000;
        private const uint FSCTL_GET_NTFS_VOLUME_DATA = 0x00090064;
        private const uint FSCTL_GET_RETRIEVAL_POINTERS = 0x00090073;
        private const uint FSCTL_FILE_LEVEL_TRIM = 0x00098208;
        private const uint IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS = 0x00560000;
        private const int ERROR_HANDLE_EOF = 38;
        private const int ERROR_MORE_DATA = 234;
        /// <summary>
        /// CreateFile signals failure with this value, not with zero.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes,
            uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, IntPtr lpInBuffer, uint nInBufferSize,
            IntPtr lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool GetVolumeInformation(string lpRootPathName, StringBuilder lpVolumeNameBuffer, uint nVolumeNameSize,
            out uint lpVolumeSerialNumber, out uint lpMaximumComponentLength, out uint lpFileSystemFlags,
            StringBuilder lpFileSystemNameBuffer, uint nFileSystemNameSize);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes,
            out ulong lpTotalNumberOfFreeBytes);

        /// <summary>
        /// lpNewFilePointer receives the resulting position, which Allocate does not use.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetFilePointerEx(IntPtr hFile, long liDistanceToMove, out long lpNewFilePointer, uint dwMoveMethod);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetEndOfFile(IntPtr hFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetFileValidData(IntPtr hFile, long validDataLength);

        #endregion
    }
}
