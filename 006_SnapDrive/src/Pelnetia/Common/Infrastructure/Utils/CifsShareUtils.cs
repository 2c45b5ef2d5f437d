/*
 * Parses UNC paths to CIFS shares and derives from them the share root, the path below the share,
 * and the snapshot and volume paths used to restore a file. Paths are taken apart in two ways:
 * System.Uri, whose Host and Segments[1] give server and share, and the cifsFileNamePattern regex,
 * whose Split separates the \\server\share root from the remainder. GetCifsShareFromPath relies on
 * CheckIfUncPaths before cutting the root out of the raw text. The attribute helpers hand any
 * location that is neither a volume name nor a path with a colon to GetCifsShareFromPath. On
 * failure the methods differ: some return null or an empty string, some only log, others wrap the
 * error in PelnetiaException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;
using System.IO;
using SMCoreContracts;
using System.Web;
using System.Management.Automation.Runspaces;
using System.Management;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Logging;
using System.Text.RegularExpressions;
using SMCoreContracts.Virtualization;

namespace SnapDrive.Pelnetia.Common.Infrastructure.Utils
{
    public static class CifsShareUtils
    {
        // Beginning of the unc path that points to a file. 
        public static Regex cifsFileNamePattern =
            new Regex(@"(^\\\\[\w-\.]+\\[\w-!@#$%&'~(){}\.]+)(\\.*)");

        /// <summary>
        /// Returns null for a non-UNC path, and also for any parse failure, because the catch turns
        /// even the PelnetiaException thrown below into null. Segments of \\srv\share\dir\* are "/",
        /// "share/", "dir/", "*", so the count tells the share root, a file or a directory.
        /// </summary>
        public static SDCIFSShare GetCifsShare(string path, bool trimPathForResourceName = false)
        {
            PelnetiaLogger.LogBeginFunction();
            SDCIFSShare cifsShare = null;
            try
            {
                var uri = new Uri(path);
                if (uri.IsUnc)
                {
                    PelnetiaLogger.LogTrace(String.Format("Path {0} is UNC path", path));
                    cifsShare = new SDCIFSShare();
                    if (uri.Segments != null && uri.Segments.Count() > 1)
                    {
                        // Segments keep their trailing slash and their percent-escaping, so the
                        // segment "my%20share/" becomes the share name "my share".
                        var shareName = uri.Segments[1].TrimEnd(new[] { '/' });
                        cifsShare.ShareName = Uri.UnescapeDataString(shareName);
                        PelnetiaLogger.LogTrace(String.Format("ShareName: {0}", cifsShare.ShareName));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("Invalid cifs share format.");
                        throw new PelnetiaException(string.Format(SDResources.CIFSSHAR_INVALIDCIF_210, path));
                    }
                    // With exactly two segments the path is the share root itself, and UNCPathType
                    // is left as the new object had it.
                    if (uri.Segments.Count() > 2)
                    {
                        // The wildcard test is on the raw path text, while the segment count tells
                        // where the wildcard sits.
                        if (path.EndsWith("*"))
                        {
                            if (uri.Segments.Count() == 3)
                            {
                                PelnetiaException ex = new PelnetiaException("Cannot restore the whole folder from the root of a Cifs share.");
                                PelnetiaLogger.LogError(ex);
                                throw ex;
                            }
                            
                            cifsShare.UNCPathType = SMCoreContracts.SMBPathType.SMBDir;
                            PelnetiaLogger.LogTrace("Restore a directory");
                        }
                        else
                        {
                            cifsShare.UNCPathType = SMCoreContracts.SMBPathType.SMBFile;
                            PelnetiaLogger.LogTrace("Restore a file");
                        }
                    }
                    cifsShare.CifsServer = uri.Host;
                    if (trimPathForResourceName)
                    {
                        // The rebuilt root uses Uri's host and the unescaped share name, so its
                        // text can differ from the start of path. Without the flag, the caller's
                        // path is kept verbatim.
                        cifsShare.ResourceName = string.Format(@"\\{0}\{1}", cifsShare.CifsServer, cifsShare.ShareName);
                    }
                    else
                    {
                        cifsShare.ResourceName = path;
                    }
                }
            }
            catch (Exception)
            {
                cifsShare = null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return cifsShare;
        }

        /// <summary>
        /// No trimming or validation is done here. A null or empty part gives an empty string;
        /// otherwise "srv" and "share" give "\\srv\share".
        /// </summary>
        public static string GetCifsSharePath(string cifsServer, string shareName)
        {
            if (string.IsNullOrEmpty(cifsServer) || string.IsNullOrEmpty(shareName))
            {
                return string.Empty;
            }
            string path = string.Format(@"\\{0}\{1}", cifsServer, shareName);
            return path;
        }

        /// <summary>
        /// Rewrites sourceFilePath, a UNC file path on input, into a path under the volume's
        /// .snapshot directory. It also sets destinationFilePath to the same file's path in the
        /// live volume, both using forward slashes. A failed input check only logs and returns,
        /// leaving both ref values as they were. resourceVolume is used only for that check and for
        /// logging.
        /// </summary>
        public static void GetCloneFilePath(SDStorageVolume resourceVolume, string relativePath, string snapshotName, ref string sourceFilePath, ref string destinationFilePath,string vssAutoRecoveryCloneDirectory)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (resourceVolume == null)
                {
                    PelnetiaLogger.LogError("Input error: resourceVolume is null");
                    return;
                }
                if (string.IsNullOrEmpty(relativePath))
                {
                    PelnetiaLogger.LogError("Input error: relativePath is null");
                    return;
                }
                if (string.IsNullOrEmpty(sourceFilePath))
                {
                    PelnetiaLogger.LogError("Input error: sourceFilePath is null");
                    return;
                }
                PelnetiaLogger.LogTrace(String.Format("volume: {0}; RelatedPhysicalPath: {1}", resourceVolume.Name, relativePath));

                // source path.
                var pathMatches = cifsFileNamePattern.Split(sourceFilePath);
                if (pathMatches.Length < 3)
                {
                    PelnetiaLogger.LogError(string.Format("Input error: {0} is not accepted the UNC path.", sourceFilePath));
                    return;
                }
                // Example: "\\srv\share\dir\f.vhdx" becomes "\dir\f.vhdx" here, then "dir/f.vhdx"
                // after the trim and slash swap below.
                sourceFilePath = pathMatches[2];

                // trim starting '\\'
                sourceFilePath = sourceFilePath.TrimStart(new char[] { '\\' });

                PelnetiaLogger.LogTrace(String.Format("sourceFilePath: {0}", sourceFilePath));

                sourceFilePath = sourceFilePath.Replace("\\", "/");

                destinationFilePath = sourceFilePath;

                // relativePath is the share's location inside the volume. "/" means the share sits
                // at the volume root, so nothing but the clone directory goes between the snapshot
                // name and the file.
                if (relativePath.Length == 1 && relativePath.CompareTo("/") == 0)
                {//This is the case when shares on the root of the volume are selected for restore
                    PelnetiaLogger.LogTrace("Share is on the root of volume.");
                    // With snapshot "snap1" and no clone directory this gives
                    // "/.snapshot/snap1/dir/f.vhdx". A clone directory "c" makes it
                    // "/.snapshot/snap1/c/dir/f.vhdx".
                    sourceFilePath = "/.snapshot/" + snapshotName + relativePath + (string.IsNullOrEmpty(vssAutoRecoveryCloneDirectory) ? "" : vssAutoRecoveryCloneDirectory + "/") + sourceFilePath;
                }
                else
                {
                    // Slashes are added only where missing, so relativePath "vol1/sh" and
                    // "/vol1/sh/" both give "/.snapshot/snap1/vol1/sh/dir/f.vhdx".
                    sourceFilePath = "/.snapshot/" + snapshotName +
                        (relativePath.StartsWith("/") ? "" : "/") +
                        (relativePath.EndsWith("/") ? relativePath : relativePath + "/") +
                        (string.IsNullOrEmpty(vssAutoRecoveryCloneDirectory) ? "" : vssAutoRecoveryCloneDirectory + "/") +
                        sourceFilePath;
                }


                //destination path.
                string volPath = relativePath.StartsWith("/") ? relativePath : ("/" + relativePath);
                // The destination never gets the clone directory. For "vol1/sh" it is
                // "/vol1/sh/dir/f.vhdx", and for the root case "/" it is "/dir/f.vhdx".
                destinationFilePath = (relativePath.EndsWith("/") ? volPath : volPath + "/") + destinationFilePath;

                PelnetiaLogger.LogTrace(String.Format("Volume: {0}, SourcePath: {1}, DestinationPath: {2}",
                    resourceVolume.Name,
                    sourceFilePath,
                    destinationFilePath));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Finds how far up a file's directory chain exists under a UNC share. The input is a file
        /// path, and its parent directory is the starting point.
        /// </summary>
        public static void GetMissingDirectory(string sourcePath, out string dirPath, out int dirIndex, out string[] dirArray)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                PelnetiaLogger.LogTrace(String.Format("sourcePath: {0}", sourcePath));
                // There is no catch in this method. Non-UNC input throws PelnetiaException, and a
                // path with no parent makes GetDirectoryName return null, which Regex.Split
                // rejects with an ArgumentNullException.
                sourcePath = Path.GetDirectoryName(sourcePath);
                // source path.
                var pathMatches = cifsFileNamePattern.Split(sourcePath);
                if (pathMatches.Length < 3)
                {
                    PelnetiaLogger.LogError(string.Format("Input error: {0} is not accepted the UNC path.", sourcePath));
                    throw new PelnetiaException(string.Format(SDResources.CIFSSHAR_INVALIDCIF_210, sourcePath));
                }
                var directoryPath = pathMatches[2];

                PelnetiaLogger.LogTrace(String.Format("Directory Path: {0}", directoryPath));

                // The leading backslash makes the first element empty, so "\a\b" splits into "",
                // "a", "b" for a count of 3.
                dirArray = directoryPath.Split(new[] { '\\' });

                PelnetiaLogger.LogTrace(String.Format("Directory array:"));
                for (int j = 0; j < dirArray.Count(); j++)
                {
                    PelnetiaLogger.LogTrace(String.Format("{0} - {1}", j, dirArray[j]));
                }

                PelnetiaLogger.LogTrace(String.Format("Reversely check if each of the directory exist..."));

                // The retry settings are read from configuration on each call and passed to every
                // existence check.
                long maxRetry = ConfigManager.GetConfigSettingMaxRetryFileExist();
                int retryInterval = ConfigManager.GetConfigSettingRetryInterval();
                dirPath = sourcePath;
                int index;
                // The loop walks from the deepest directory upward, dropping one level per miss,
                // and never checks the share root at index 1. For "\\srv\share\a\b\f.txt" with
                // only "a" existing, "\\srv\share\a\b" is missing and dirPath becomes
                // "\\srv\share\a", which exists, so dirIndex is 2. dirArray[dirIndex] ("b") is
                // then the first missing name. If nothing exists, dirIndex is 1 and dirPath is
                // "\\srv\share". If the whole chain exists, dirIndex equals the array length.
                for (index = dirIndex = dirArray.Count(); index > 1; index--)
                {
                    string exceptionMessage = string.Empty;
                    long result = CommonUtilityExtensions.DirectoryExists(dirPath, retryInterval, maxRetry, out exceptionMessage);
                    //Only return immdiatly when the directory is accessiable. In other general cases, just go on trying.
                    if (result == (Int32)SDAPIErrors.SDAPI_ACCESS_DENIED)
                    {
                        PelnetiaLogger.LogError(String.Format(@"Access denied on {0}. Details: {1}", dirPath, exceptionMessage));

                        throw new PelnetiaException(exceptionMessage, SDResources.CHECK_ACCESSIBILITY);
                    }
                    else if (result == (Int32)SDAPIErrors.SDAPI_OBJECT_DOES_NOT_EXIST)
                    {
                        PelnetiaLogger.LogTrace(String.Format("{0} - {1} doesn't exist", index - 1, dirPath));
                        dirPath = Path.GetDirectoryName(dirPath);
                    }
                    else
                    {
                        // Any result other than access denied or not found, success included,
                        // stops the walk and leaves dirPath as the deepest directory to use.
                        break;

                    }
                }

                dirIndex = index;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns true only if every path parses as a UNC Uri. The first path that is not UNC, or
        /// that throws (a null entry or a relative path, for example), ends the check with false.
        /// </summary>
        public static bool CheckIfUncPaths(string[] paths)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (paths == null || paths.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Input list of paths is null/empty");
                    return false;
                }
                foreach (string path in paths)
                {
                    try
                    {
                        string localPath = path;
                        //For MountPoint no slash occured and the passed path has to be checked by adding "\"
                        if (localPath.IndexOf("\\") == -1)
                        {
                            localPath = PathUtils.AddSlashForMountPointPath(path);
                        }
                        var uri = new Uri(localPath);
                        if (!uri.IsUnc)
                        {
                            PelnetiaLogger.LogTrace("Path is not in UNC format");
                            return false;
                        }
                    }
                    catch (Exception exception)
                    {
                        PelnetiaLogger.LogError("Invalid path", exception);
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns null, not an empty list, for null or empty input. Otherwise it returns a list
        /// holding a resource for each path PathUtils.GetStorageResourceFromPath resolves, which
        /// may be empty. No UNC check is done here.
        /// </summary>
        public static IEnumerable<SDStorageResource> GetShares(string[] paths)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                IList<SDStorageResource> sdShares = null;
                if (paths == null || paths.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Input list of paths is null/empty");
                    return sdShares;
                }
                sdShares = new List<SDStorageResource>();
                SDStorageResource share = null;
                foreach (string path in paths)
                {
                    share = PathUtils.GetStorageResourceFromPath(path);
                    if (share != null)
                    {
                        sdShares.Add(share);
                    }
                }
                return sdShares;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns the part of a UNC path after \\server\share, so "\\srv\share\dir\f.txt" gives
        /// "\dir\f.txt". Null, empty, non-UNC or share-only input, and any exception, give an empty
        /// string.
        /// </summary>
        public static string GetDirectoryPath(string path)
        {
            PelnetiaLogger.LogBeginFunction();
            String directoryPath = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    PelnetiaLogger.LogTrace("Path is null");
                    return directoryPath;
                }

                var uri = new Uri(path);
                if (uri.IsUnc)
                {
                    PelnetiaLogger.LogTrace(String.Format("Path {0} is UNC path", path));
                    if (uri.Segments == null || uri.Segments.Count() <= 2)
                    {
                        return directoryPath;
                    }

                    string sharePath = String.Format(@"\\{0}\{1}", uri.Host, Uri.UnescapeDataString(uri.Segments[1].TrimEnd(new[] { '/' })));
                    PelnetiaLogger.LogTrace(String.Format("Share path: {0}", sharePath));
                    // Only the length of the rebuilt root is used, so the result keeps the
                    // caller's original text. This relies on the rebuilt root having the same
                    // length as the path's own prefix.
                    directoryPath = path.Substring(sharePath.Length);
                    PelnetiaLogger.LogTrace(String.Format("Directory path: {0}", directoryPath));
                }
                else
                {
                    PelnetiaLogger.LogTrace(String.Format("{0} is not UNC path.", path));
                }
            }
            catch (Exception)
            {
                PelnetiaLogger.LogTrace(String.Format("Caught an exception processing this path {0}", path));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return directoryPath;
        }

        /// <summary>
        /// Converts a junction path into one relative to rootPath, using backslashes. Root "/vol1"
        /// with junction "/vol1/dir" gives "\dir", while root "/" keeps the whole junction, so
        /// "/vol1/dir" gives "\vol1\dir". An empty root, a junction that does not start with the
        /// root, or a null junction (caught) gives an empty string.
        /// </summary>
        public static string GetRelativeJunctionPath(string rootPath, string junctionPath)
        {
            PelnetiaLogger.LogBeginFunction();
            string relativejunctionPath = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(rootPath))
                {
                    PelnetiaLogger.LogTrace("Root Junction Path is null");
                    return relativejunctionPath;
                }
                if (junctionPath.StartsWith(rootPath))
                {
                    if (rootPath == "/")
                    {
                        relativejunctionPath = junctionPath;
                    }
                    else
                    {
                        relativejunctionPath = junctionPath.Substring(rootPath.Length);
                    }
                    relativejunctionPath = relativejunctionPath.Replace('/', '\\');
                    PelnetiaLogger.LogTrace(String.Format("Relative Junction Path: {0}", relativejunctionPath));
                }
            }
            catch (Exception)
            {
                PelnetiaLogger.LogTrace("Caught an exception in GetRelativeJunctionPath()");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return relativejunctionPath;
        }

        /// <summary>
        /// Helper method which extracts the CifsShare name from the UNC path 
        /// \\Server\CifsShare\Content
        /// or
        /// \\Server\CifsShare
        /// or
        /// \\Server\
        /// </summary>
        public static string GetCifsShareFromPath(string uncPath)
        {
            PelnetiaLogger.LogBeginFunction();
            var cifsShare = String.Empty;
            PelnetiaLogger.LogTrace(String.Format("uncPath: '{0}'", uncPath));
            try
            {
                var paths = new[] { uncPath };
                var isUncPath = CheckIfUncPaths(paths);
                if (isUncPath)
                {
                    var sdSMBShare = new StringBuilder();
                    // This split works on the raw text. "\\srv\share\dir" splits into "", "",
                    // "srv", "share", "dir", so elements 2 and 3 form "\\srv\share". For "\\srv\"
                    // the empty element 3 yields "\\srv\", and a path that fails CheckIfUncPaths
                    // returns an empty string.
                    var uriSegments = uncPath.Split('\\');
                    int i = 0;
                    foreach (string uriSegment in uriSegments)
                    {
                        if (i == 2)
                        {
                            sdSMBShare.AppendFormat(@"\\{0}", uriSegment);
                        }
                        else if (i == 3)
                        {
                            sdSMBShare.AppendFormat(@"\{0}", uriSegment);
                            break;// we build only the root path
                        }
                        i++;
                    }
                    cifsShare = sdSMBShare.ToString();
                }
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError(String.Format("GetCifsShareFromPath: exception caught for uncPath '{0}'", uncPath), exception);
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            PelnetiaLogger.LogTrace(String.Format("cifsShare: '{0}'", cifsShare));
            return cifsShare;
        }

        /// <summary>
        /// Behaves like the four-output version with location discarded. A PelnetiaException from
        /// that call is logged again here and wrapped in a further PelnetiaException.
        /// </summary>
        public static void GetShareOrMountFromSnapShotAttributes(SMCoreContracts.Virtualization.SnapShotAttributes snapShotAttributes, out string cifsShare, out string mount)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                string location;
                GetShareOrMountAndLocationFromSnapShotAttributes(snapShotAttributes, out cifsShare, out mount, out location);
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError(String.Format("GetShareOrMountFromSnapShotAttributes: exception caught for snapShotAttributes.Location '{0}'", snapShotAttributes.Location), exception);
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This is the configuration-attribute counterpart of the method above, with the same
        /// wrapping.
        /// </summary>
        public static void GetShareOrMountFromConfigurationAttributes(SMCoreContracts.Virtualization.VMConfigurationAttributes configurationAttributes, out string cifsShare, out string mount)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                string location;
                GetShareOrMountAndLocationFromConfigurationAttributes(configurationAttributes, out cifsShare, out mount, out location);
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError(String.Format("GetShareOrMountFromConfigurationAttributes: exception caught for configurationAttributes.Location '{0}'", configurationAttributes.Location), exception);
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// A volume name, or any path containing a colon, goes to location, with mount also set
        /// when the storage footprint has a host resource. Anything else is treated as a UNC path
        /// and sets only cifsShare, which is empty if the path is not UNC. location and cifsShare
        /// are therefore never both set. All three outputs stay empty for null attributes or an
        /// empty location.
        /// </summary>
        public static void GetShareOrMountAndLocationFromSnapShotAttributes(SMCoreContracts.Virtualization.SnapShotAttributes snapShotAttributes, out string cifsShare, out string mount, out string location)
        {
            PelnetiaLogger.LogBeginFunction();

            var builder = new StringBuilder();

            // An empty StringBuilder yields "", so every output starts as an empty string rather
            // than null.
            cifsShare = builder.ToString();
            mount = builder.ToString();
            location = builder.ToString();

            if (snapShotAttributes == null || String.IsNullOrEmpty(snapShotAttributes.Location))
            {
                return;
            }

            var locationPath = snapShotAttributes.Location;

            try
            {
                if (SANMountUtils.IsItAVolumeName(locationPath) || locationPath.LastIndexOf(':') != -1)
                {
                    if ((snapShotAttributes.StorageFootPrint != null)
                        && (snapShotAttributes.StorageFootPrint.HostResource != null))
                    {
                        mount = snapShotAttributes.StorageFootPrint.HostResource.ResourceName;
                    }
                    location = locationPath;
                }
                else
                {
                    cifsShare = GetCifsShareFromPath(locationPath);
                }
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError(String.Format("GetShareOrMountAndLocationFromSnapShotAttributes: exception caught for path '{0}'", locationPath), exception);
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Mirrors the snapshot version step for step, reading VMConfigurationAttributes instead.
        /// </summary>
        public static void GetShareOrMountAndLocationFromConfigurationAttributes(SMCoreContracts.Virtualization.VMConfigurationAttributes configurationAttributes, out string cifsShare, out string mount, out string location)
        {
            PelnetiaLogger.LogBeginFunction();

            var builder = new StringBuilder();

            cifsShare = builder.ToString();
            mount = builder.ToString();
            location = builder.ToString();

            if (configurationAttributes == null || String.IsNullOrEmpty(configurationAttributes.Location))
            {
                return;
            }

            var locationPath = configurationAttributes.Location;

            try
            {
                if (SANMountUtils.IsItAVolumeName(locationPath) || locationPath.LastIndexOf(':') != -1)
                {
                    if ((configurationAttributes.StorageFootPrint != null)
                        && (configurationAttributes.StorageFootPrint.HostResource != null))
                    {
                        mount = configurationAttributes.StorageFootPrint.HostResource.ResourceName;
                    }
                    location = locationPath;
                }
                else
                {
                    cifsShare = GetCifsShareFromPath(locationPath);
                }
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError(String.Format("GetShareOrMountAndLocationFromConfigurationAttributes: exception caught for path '{0}'", locationPath), exception);
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
