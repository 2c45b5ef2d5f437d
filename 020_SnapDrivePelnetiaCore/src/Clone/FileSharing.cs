using System.IO;
using System.Threading;

namespace SnapDrive.Pelnetia.Common.Infrastructure.Clone
{
    /// <summary>
    /// File checks on shared (SMB) paths.
    /// </summary>
    public static class FileSharing
    {
        /// <summary>
        /// Looks for the file or directory up to maxRetry times, retryInterval milliseconds apart.
        /// Returns 1 and the path found when it exists, 0 when it does not.
        /// </summary>
        public static uint FileExists(string path, int maxRetry, int retryInterval, ref string foundPath)
        {
            for (int attempt = 1; attempt <= maxRetry; attempt++)
            {
                if (File.Exists(path) || Directory.Exists(path))
                {
                    foundPath = path;
                    return 1;
                }
                if (attempt < maxRetry)
                {
                    Thread.Sleep(retryInterval);
                }
            }
            return 0;
        }
    }
}
