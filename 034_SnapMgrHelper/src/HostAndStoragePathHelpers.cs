namespace SnapMgrHelper
{
    using System.Net;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Settings of this machine that the SMCore service and the Sm* commands send to the server.
    /// </summary>
    public static class SmConfigurationManager
    {
        /// <summary>
        /// The full DNS name of this machine, as the server knows the host.
        /// </summary>
        public static string GetFullyQualifiedMachineName()
        {
            return Dns.GetHostEntry(Dns.GetHostName()).HostName;
        }
    }

    /// <summary>
    /// Helpers for storage paths of the form "system:/vol/volume/path".
    /// </summary>
    public static partial class UtilityHelper
    {
        /// <summary>
        /// Splits "system:/vol/volume/lun" into "system" and "/vol/volume/lun"; a path without a
        /// system part gives an empty system.
        /// </summary>
        public static void ParseFilerAndLunPath(string path, out string filerName, out string lunPath)
        {
            int colon = path.IndexOf(':');
            filerName = colon < 0 ? string.Empty : path.Substring(0, colon);
            lunPath = colon < 0 ? path : path.Substring(colon + 1);
        }

        /// <summary>
        /// The volume of "/vol/volume/lun": "volume"; empty when the path has no "/vol/" part.
        /// </summary>
        public static string GetVolumeNameFromLunPath(string lunPath)
        {
            Match match = Regex.Match(lunPath, "/vol/([^/]+)");
            return match.Success ? match.Groups[1].Value : string.Empty;
        }

        /// <summary>
        /// The path with its storage system replaced: ("a:/vol/v/l", "b") gives "b:/vol/v/l".
        /// </summary>
        public static string ReplaceStorageInPath(string path, string storageSystem)
        {
            int colon = path.IndexOf(':');
            return colon < 0 ? path : storageSystem + path.Substring(colon);
        }

        /// <summary>
        /// The path with its volume replaced: ("a:/vol/v/l", "v", "w") gives "a:/vol/w/l".
        /// </summary>
        public static string ReplaceVolumeInPath(string path, string volume, string newVolume)
        {
            return Regex.Replace(path, "/vol/" + Regex.Escape(volume) + "(?=/|$)", "/vol/" + newVolume.Replace("$", "$$"));
        }
    }
}
