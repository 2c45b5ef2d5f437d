// PathUtils: the host path checks that clone and restore clean-up calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SnapDrive.Pelnetia.Common.Infrastructure.Utils
{
    public static partial class PathUtils
    {
        /// <summary>
        /// Removes the path when it is an empty directory (the mount point folder of a clone); true
        /// when no such directory is left.
        /// </summary>
        public static bool DeleteIfDirectory(string path)
        {
            if (!IsDirectory(path))
            {
                return true;
            }
            try
            {
                Directory.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the file system below the path holds a file that is not one of the given files
        /// (compared without case, the folders Windows keeps at a volume root left out).
        /// </summary>
        public static bool IsThereAnyOtherFilesInTheFilesystem(string path, IEnumerable<string> files)
        {
            var known = new HashSet<string>(files ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            return GetDirectoryContent(path).Any(entry => File.Exists(entry) && !known.Contains(entry));
        }
    }
}
