using SMCoreContracts;
using System;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;

namespace SnapDrive.Proxy
{
    public static class ProxyHelper
    {
        /// <summary>
        /// Read once per process under s_lock. The flag is set before the read, so a failed read
        /// leaves 808 for the rest of the process and is never retried.
        /// </summary>
        public static int LocalInstallPort
        {
            get
            {
                lock (s_lock)
                {
                    if (!bPortRead)
                    {
                        bPortRead = true;
                        install_port = GetLocalInstallPort();
                    }
                    return install_port;
                }
            }
        }

        #region IsSmbContext

        /// <summary>
        /// Look at storage resource array "resourceList" and check if request is SMB context
        /// </summary>
        /// <param name="resourceList">Array of SDStorageResource</param>
        /// <returns>TRUE if SMB context, FALSE otherwise</returns>
        public static bool IsSmbContext(this SDStorageResource[] resourceList)
        {
            // Only the first element decides. A null array, an empty array or a null first element
            // all give true.
            if (resourceList == null || resourceList.Count() <= 0 || resourceList[0] == null)
                return true;

            return resourceList[0].IsSmbContext();
        }

        /// <summary>
        /// Check if the storage resource is SMB context: only a File resource whose name
        /// is in SMB context counts as SMB
        /// </summary>
        /// <param name="resource">Storage resource</param>
        /// <returns>TRUE if SMB context, FALSE otherwise</returns>
        public static bool IsSmbContext(this SDStorageResource resource)
        {
            if (resource == null)
                return true;

            // Any resource type other than File goes to the block endpoint, whatever its name.
            if (resource.ResourceType != ResourceType.SDFile)
                return false;

            return resource.ResourceName.IsSmbContext();
        }

        /// <summary>
        /// If the fully qualified path is a UNC path the path is SmbContext
        /// If the path fails to parse as a URL we assume it is SMB unless 
        /// it follows one of the LUN forms: a drive letter with optional colon, or \\?\Volume{GUID}\
        /// </summary>
        /// <param name="path">Fully qualified file system path to check for SmbContext</param>
        /// <returns>True if the check is must pass as SMB and false if the check must pass as LUN</returns>
        public static bool IsSmbContext(this string path)
        {
            try
            {
                // Examples: @"\\srv\share\dir" is UNC, giving true. @"C:\data" parses as a file
                // URI that is not UNC, giving false.
                if (string.IsNullOrEmpty(path))
                    return true;

                Uri uri = new Uri(path);
                if (uri.IsUnc)
                    return true;

                return false;
            }
            catch (UriFormatException)
            {
                //
                // The string is not in the form of a URI path because it has volume GUID,
                // drive letter, or simply does not have UNC starting, etc.
                // Instead of throwing an exception, check for the volume GUID and drive letter forms
                //
                if (IsVolumeGuid(path))
                    return false;

                if (IsDriveLetter(path))
                    return false;

                // Any other string that fails to parse, such as a bare relative name like "data",
                // is treated as a share path.
                return true;
            }
            catch
            {
                return true;
            }
        }

        #endregion

        #region Install Port
        /// <summary>
        /// Queried on every call, with no caching. Any failure, including an empty or non-numeric
        /// value, yields 808.
        /// </summary>
        public static int GetRemoteRegistryPortNumber(string ipAddress = "localhost")
        {
            int port = 808;
            try
            {
                string result = GetRemoteRegistryValue(ipAddress, WEBSVC_PORT_KEY, WEBSVC_PORT_VALUE);
                port = int.Parse(result);
            }
            catch
            {
            }
            return port;
        }

        private static int install_port = 808;

        //variable declaration
        private static readonly string WEBSVC_PORT_KEY = @"SYSTEM\CurrentControlSet\Services\SCWPluginService";
        private static readonly string WEBSVC_PORT_VALUE = "WebServiceTCPPort";
        private static bool bPortRead = false;
        static readonly object s_lock = new object();

        /// <summary>
        /// Same fallback rule as the remote read: a missing key, an empty value or a parse failure
        /// gives 808.
        /// </summary>
        private static int GetLocalInstallPort()
        {
            int port = 808;
            try
            {
                string result = GetLocalRegistryValue(WEBSVC_PORT_KEY, WEBSVC_PORT_VALUE);
                port = int.Parse(result);
            }
            catch
            {
            }
            return port;
        }
        #endregion
        #region Private Methods

        private static bool IsVolumeGuid(string path)
        {
            try
            {
                //We only want to pass true for the path form \\?\Volume{GUID}\: These are the volume's special forms that are safe for LUN CreateFile call
                string regex = @"\\\\[\?]\\Volume\{(.*)}\\";
                // The pattern is not anchored, so the volume form may appear anywhere in the path.
                // For example, @"\\?\Volume{x}\dir" matches.
                return Regex.IsMatch(path, regex, RegexOptions.IgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        private static bool IsDriveLetter(string path)
        {
            try
            {
                // Matches only a bare letter with an optional colon. "E" and "E:" match, but "E:\"
                // does not.
                string regex = @"^[A-Za-z][:]?$";
                return Regex.IsMatch(path, regex, RegexOptions.IgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        #region Registry Access
        private static string GetRemoteRegistryValue(string ipAddress, string productKey, string valueName)
        {
            string value = string.Empty;

            try
            {
                //opening the registry key
                string wqlNameSpace = @"\root\default";
                ConnectionOptions connectionOptions = new ConnectionOptions();
                // Impersonation runs the WMI call under the caller's identity on the target
                // machine.
                connectionOptions.Impersonation = ImpersonationLevel.Impersonate;
                connectionOptions.EnablePrivileges = true;

                string completeWqlName = @"\\" + ipAddress + wqlNameSpace;
                ManagementScope scope = new ManagementScope(completeWqlName, connectionOptions);
                scope.Connect();
                ManagementClass managementClass = new ManagementClass(scope, new ManagementPath("StdRegProv"), null);
                ManagementBaseObject managementBaseObject = managementClass.GetMethodParameters("GetStringValue");

                managementBaseObject["sSubKeyName"] = productKey;
                managementBaseObject["sValueName"] = valueName;
                ManagementBaseObject outParams = managementClass.InvokeMethod("GetStringValue", managementBaseObject, null);

                // A missing value leaves sValue null, so the result stays empty and the caller's
                // parse falls back to 808.
                if (outParams["sValue"] != null)
                {
                    value = outParams["sValue"].ToString();
                }
            }
            catch
            {
            }
            return value;
        }

        private static string GetLocalRegistryValue(string productKey, string valueName)
        {
            string value = string.Empty;
            try
            {
                // Registry64 makes a 32-bit process read the 64-bit hive instead of the redirected
                // view. A missing key or value throws inside the try, and the result stays empty.
                Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine,
                                                            Microsoft.Win32.RegistryView.Registry64
                                                            ).OpenSubKey(productKey);

                value = key.GetValue(valueName).ToString();
            }
            catch
            {
            }
            return value;
        }
        #endregion
        #endregion
    }
}
