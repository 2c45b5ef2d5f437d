/*
 * Declares the Windows functions that host code calls directly: closing a handle, setting and
 * resolving volume mount points, and testing whether a path lies on a cluster shared volume. Each
 * one returns false on failure and leaves the reason in Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SnapDrive.HostUtilities
{
    /// <summary>
    /// Windows functions (kernel32, resutils) called directly by the host utilities and their users.
    /// </summary>
    public static class DllImports
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetVolumeMountPoint(string lpszVolumeMountPoint, string lpszVolumeName);

        /// <summary>
        /// cchBufferLength counts characters. The mount point must end in a backslash, and the
        /// result is a volume GUID path that also ends in one.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetVolumeNameForVolumeMountPoint(string lpszVolumeMountPoint, StringBuilder lpszVolumeName, uint cchBufferLength);

        /// <summary>
        /// Asked of a volume mount point, it is true for any path on a cluster shared volume.
        /// </summary>
        [DllImport("resutils.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ClusterIsPathOnSharedVolume(string lpszPathName);
    }
}
