// PathUtils: the LUN path and host path helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SMCoreContracts;
using SMCoreContracts.Virtualization;

namespace SnapDrive.Pelnetia.Common.Infrastructure.Utils
{
    public static partial class PathUtils
    {
        private const string VolumePrefix = "/vol/";
        private const string CsvPathFormat = @"\ClusterStorage\";
        private static readonly Regex OntapLunPath = new Regex(@"^/vol/[^/]+/([^/]+/)?[^/]+$");

        /// <summary>
        /// The last part of a LUN path: "/vol/v1/lun1" gives "lun1".
        /// </summary>
        public static string GetLunNameFromLunPath(string lunPath)
        {
            if (string.IsNullOrEmpty(lunPath))
            {
                return lunPath;
            }
            return lunPath.TrimEnd('/').Split('/').Last();
        }

        /// <summary>
        /// The volume of a LUN path: "/vol/v1/lun1" (or "filer:/vol/v1/lun1") gives "v1".
        /// </summary>
        public static string GetVolumeNameFromLunPath(string lunPath)
        {
            if (string.IsNullOrEmpty(lunPath))
            {
                return string.Empty;
            }
            int start = lunPath.IndexOf(VolumePrefix, StringComparison.Ordinal);
            if (start < 0)
            {
                return string.Empty;
            }
            start += VolumePrefix.Length;
            int end = lunPath.IndexOf('/', start);
            return end < 0 ? lunPath.Substring(start) : lunPath.Substring(start, end - start);
        }

        /// <summary>
        /// The path with its volume replaced: ("/vol/v1/lun1", "v1", "v1_clone") gives
        /// "/vol/v1_clone/lun1".
        /// </summary>
        public static string ReplaceVolumeinLunPath(string lunPath, string volume, string newVolume)
        {
            if (string.IsNullOrEmpty(lunPath))
            {
                return lunPath;
            }
            string from = VolumePrefix + volume + "/";
            int index = lunPath.IndexOf(from, StringComparison.Ordinal);
            if (index < 0)
            {
                return lunPath;
            }
            return lunPath.Substring(0, index) + VolumePrefix + newVolume + "/" + lunPath.Substring(index + from.Length);
        }

        /// <summary>
        /// The path of the LUN inside a snapshot of its volume: ("/vol/v1/lun1", "snap") gives
        /// "/vol/v1/.snapshot/snap/lun1"; relativeToVolume leaves out "/vol/v1".
        /// </summary>
        public static void MakeDOTPathInSnapshot(string lunPath, bool relativeToVolume, string snapshotName, ref string pathInSnapshot)
        {
            string volume = GetVolumeNameFromLunPath(lunPath);
            string volumePath = VolumePrefix + volume;
            string rest = lunPath.Substring(lunPath.IndexOf(volumePath, StringComparison.Ordinal) + volumePath.Length);
            string dotPath = "/.snapshot/" + snapshotName + rest;
            pathInSnapshot = relativeToVolume ? dotPath : volumePath + dotPath;
        }

        /// <summary>
        /// The path inside its volume: "/vol/v1/a/b" gives "a/b".
        /// </summary>
        public static string GetFilePathInLunPath(string lunPath)
        {
            if (string.IsNullOrEmpty(lunPath) || !lunPath.StartsWith(VolumePrefix, StringComparison.Ordinal))
            {
                return lunPath;
            }
            int end = lunPath.IndexOf('/', VolumePrefix.Length);
            return end < 0 ? string.Empty : lunPath.Substring(end + 1);
        }

        /// <summary>
        /// ONTAP LUN paths are /vol/volume/lun or /vol/volume/qtree/lun; a FlashRay LUN is named
        /// without a path.
        /// </summary>
        public static bool IsLunPathValid(SDStorageSystemId storageSystemId, string lunPath)
        {
            if (string.IsNullOrEmpty(lunPath))
            {
                return false;
            }
            if (storageSystemId != null && storageSystemId.StorageSystemOSType == StorageSystemOSType.Flashray)
            {
                return lunPath.IndexOf('/') < 0;
            }
            return OntapLunPath.IsMatch(lunPath);
        }

        /// <summary>
        /// The part of a path on a cluster shared volume, as in C:\ClusterStorage\Volume1\.
        /// </summary>
        public static string GetCsvPathFormat()
        {
            return CsvPathFormat;
        }

        /// <summary>
        /// Whether two host paths name the same place: letters and a trailing backslash do not
        /// count.
        /// </summary>
        public static bool IsSameNtfsPath(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2))
            {
                return string.IsNullOrEmpty(path1) && string.IsNullOrEmpty(path2);
            }
            return string.Equals(AddSlashForMountPointPath(path1), AddSlashForMountPointPath(path2), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether two paths are the same, the trailing backslash included; letters do not count.
        /// </summary>
        public static bool IsEqualBackSlashSensitive(string path1, string path2)
        {
            return string.Equals(path1, path2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The path with its leading root replaced: (E:\dir\file, E:\, F:\) gives F:\dir\file.
        /// </summary>
        public static string ReplaceFilePath(string path, string root, string newRoot)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(root))
            {
                return path;
            }
            string from = AddSlashForMountPointPath(root);
            string to = AddSlashForMountPointPath(newRoot);
            string fullPath = path.EndsWith("\\") ? path : path + "\\";
            if (!fullPath.StartsWith(from, StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }
            return to + path.Substring(Math.Min(from.Length, path.Length));
        }

        public static bool IsDirectory(this string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        public static string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path.TrimEnd('\\'));
        }

        /// <summary>
        /// The directory of a file, ending in a backslash, as the key of its file system.
        /// </summary>
        public static string GetCustomDirectoryName(string path)
        {
            return AddSlashForMountPointPath(GetDirectoryName(path)).ToUpperInvariant();
        }

        /// <summary>
        /// Every file and directory below the directory, the folders that Windows keeps at a
        /// volume root left out.
        /// </summary>
        public static IEnumerable<string> GetDirectoryContent(string path)
        {
            return Directory.EnumerateFileSystemEntries(path, "*", SearchOption.AllDirectories)
                .Where(entry => !entry.Substring(path.Length).TrimStart('\\').Split('\\').Any(part => excludeFiles.Contains(part)))
                .ToList();
        }

        /// <summary>
        /// The resource of the map that the path lies on (its CIFS share or its file system); null
        /// when the map has none.
        /// </summary>
        public static SDStorageResource GetStorageResourceFromPathAndResourceMap(string path, Dictionary<SDStorageResource, SDStorageObjectGraph> resourceMap, bool trimPathForResourceName)
        {
            SDStorageResource resource = GetStorageResourceFromPath(path, trimPathForResourceName);
            if (resource == null || resourceMap == null)
            {
                return null;
            }
            return resourceMap.Keys.FirstOrDefault(key => IsSameNtfsPath(key.ResourceName, resource.ResourceName));
        }

        /// <summary>
        /// A share (UNC) path is NAS storage, a local path SAN storage; no path is neither.
        /// </summary>
        public static VMStorageType GetStorageType(string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                return VMStorageType.Unknown;
            }
            if (location.StartsWith(@"\\") && !location.StartsWith(@"\\?\"))
            {
                return VMStorageType.NAS;
            }
            return VMStorageType.SAN;
        }

        /// <summary>
        /// The first drive letter not in use (e.g. "E:\"); when all are used and volume mount points
        /// are allowed, a new empty folder under mountPointRoot (by default SDMountPoints on the
        /// system drive).
        /// </summary>
        public static string GetAvailableDriveLetterOrVolumeMountpoint(bool allowVolumeMountPoint, string mountPointRoot = null)
        {
            HashSet<char> used = new HashSet<char>(Environment.GetLogicalDrives().Select(d => char.ToUpperInvariant(d[0])));
            for (char letter = 'D'; letter <= 'Z'; letter++)
            {
                if (!used.Contains(letter))
                {
                    return letter + @":\";
                }
            }
            if (!allowVolumeMountPoint)
            {
                return null;
            }
            string root = string.IsNullOrEmpty(mountPointRoot)
                ? Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), "SDMountPoints")
                : mountPointRoot;
            string mountPoint = Path.Combine(root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mountPoint);
            return AddSlashForMountPointPath(mountPoint);
        }
    }
}
