namespace SnapDrive.Pelnetia.Common.Infrastructure.Utils
{
    /// <summary>
    /// PathUtils helpers called on the path itself.
    /// </summary>
    public static class PathStringExtensions
    {
        public static string AddSlashForMountPointPath(this string path)
        {
            return PathUtils.AddSlashForMountPointPath(path);
        }
    }
}
