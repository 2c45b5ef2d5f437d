using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Reflection;
using SnapDrive.HostUtilities.ClusApi;
using System.Net.NetworkInformation;
using System.IO;
using System.Threading;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using System.Net.Sockets;

namespace SnapDrive.HostUtilities
{
    /// <summary>
    /// Contains general generic utilities that are shared across multiple packages of SnapDrive
    /// </summary>   
    
    public static class GeneralUtilities
    {
        public const string RegExValidDriveLetterBs = @"^[D-Z]\:\\?$";
        public const string RegExValidDriveLetter = "^[D-Z]$";

        public const string RegExValidVolumeGuid = @"^(\\\\\?\\VOLUME\{)([0-9A-F]{8}\-)([0-9A-F]{4}\-)([0-9A-F]{4}\-)([0-9A-F]{4}\-)([0-9A-F]{12})\}\\$";
        public const string RegExValidVolumeGuidDir = @"^(\\\\\?\\VOLUME\{)([0-9A-F]{8}\-)([0-9A-F]{4}\-)([0-9A-F]{4}\-)([0-9A-F]{4}\-)([0-9A-F]{12})\}$";
        public const string RegExValidGuid = "^[0-9A-F]{32}$";

        //Added for mount point with folder path
        private const string RegExValidVolumeGuidWithFolder = @"^(\\\\\?\\VOLUME\{)([0-9A-F]{8}\-)([0-9A-F]{4}\-)([0-9A-F]{4}\-)([0-9A-F]{4}\-)([0-9A-F]{12})\}\\(\w+\.?)*\w+(\\)?$";
        private const string RegExValidDriveLetterWithFolder = @"([a-z]:)\\[^/:*?""<>|\r\n]+";

        /// <summary>
        /// CIFS server name length
        /// </summary>
        private const int CIFS_SERVER_NAME_LENGTH = 15;

        /// <summary>
        /// CIFS comment length
        /// </summary>
        private const int CIFS_COMMENT_LENGTH = 48;
        private const int MaxSetupHostName = 253;

        private const string PrefixIQN = "iqn";
        private const string PrefixEUI = "eui";
        public const string RegExValidIqn = @"^iqn\.([0-9]{4})\-([0-9]{2})\.([a-z]{2,3})\.([a-z0-9\.\-\:]{0,207})$";
        public const string RegExValidEui64 = "^[0-9A-F]{16}$";

        /// <summary>
        /// Binary multiples, each 1024 times the previous one: KB is 2^10 and EB is 2^60.
        /// </summary>
        private const long KB = 1024L;
        private const long MB = 1048576L;
        private const long GB = 1073741824L;
        private const long TB = 1099511627776L;
        private const long PB = 1125899906842624L;
        private const long EB = 1152921504606846976L;
        /// <summary>
        /// The named groups prefix, number and unit are read back by name in ParseDataSize, so
        /// renaming a group here breaks the parser.
        /// </summary>
        private static Regex sizeRegexDeltaPercent = new Regex(@"^(?<prefix>[\+-]?)(?<number>[\.\d]+)(?<unit>[kmgtpKMGTP%]?)[bB]?$");

        /// <summary>
        /// A null or empty server counts as the local machine. A DNS failure while comparing gives
        /// false.
        /// </summary>
        public static bool IsServerLocal(string server)
        {
            string hostname;

            try
            {
                hostname = Dns.GetHostName();

                // Delegates to IsHostTheSame, so a short name, an FQDN or any address of this
                // machine all match.
                if (string.IsNullOrEmpty(server) ||
                    IsHostTheSame(server, hostname))
                {
                    return true;
                }
            }
            catch (SocketException se)
            {
                PelnetiaLogger.LogError("Exception in IsServerLocal: " + se.Message, null, null);
            }
            return false;
        }

        /// <summary>
        /// Method to compare two host names.
        /// It returns true if the given hosts match
        /// </summary>
        /// <param name="host1">String representation of the 1st host to be matched</param>
        /// <param name="host2">String representation of the 2nd host to be matched</param>
        /// <returns>A boolean value representing whether the two hostnames match or not</returns>
        /// 
        public static bool IsHostTheSame(string host1, string host2)
        {
            //Null checking on host1 and host2 variables.
            if (string.IsNullOrEmpty(host1) || string.IsNullOrEmpty(host2))
            {
                return false;
            }

            // If either side is an address literal, only resolved addresses are compared; name
            // comparison is skipped entirely.
            if (IsIpAddress(host1) || IsIpAddress(host2))
            {
                if (HostsHaveTheSameIPAddress(host1, host2))
                {
                    return true;
                }
            }
            else
            {
                // Only the first DNS label of each name is used. "srv1.a.com" and "srv1.b.com"
                // therefore both reduce to "srv1" and compare as the same host.
                string hostname1 = null, hostname2 = null;

                //trim off domain name if any
                string[] names = host1.Split('.');
                if (names.Length > 1)
                    hostname1 = names[0];
                else
                    hostname1 = host1;

                names = host2.Split('.');
                if (names.Length > 1)
                    hostname2 = names[0];
                else
                    hostname2 = host2;

                try
                {
                    // Both short names are resolved and their canonical host names are compared
                    // case-insensitively. Any resolution failure lands in the catch below.
                    if (string.Compare(Dns.GetHostEntry(hostname1).HostName, Dns.GetHostEntry(hostname2).HostName, true) == 0)
                    {
                        return true;
                    }
                }
                catch (System.Net.Sockets.SocketException sockexc)
                {
                    //if our namelookup doesn't turn up anything we want to throw an exception
                    if (sockexc.Message == "No such host is known" ||
                        sockexc.ErrorCode == 11004) //yeah well apparently these messages has its very own code!
                    {
                        return false;
                    }
                    else
                    {
                        throw sockexc;
                    }
                }
                //well as a last resort, we can also try to compare if the two host string are the same.
                if (string.Compare(hostname1, hostname2, true) == 0)
                {
                    return true;
                }
                //if not, back to ip address comparison.
                if (HostsHaveTheSameIPAddress(host1, host2))
                {
                    return true;
                }
            }
            //if all of the comparisons does not turn out correct then return false.
            return false;
        }

        /// <summary>
        /// Method to check if an input string is a valid ip address.
        /// </summary>
        /// <param name="ipAddress"> The ip address to check</param>
        /// <returns>boolean value indicating if the string matches an IPAddress or not</returns>
        public static bool IsIpAddress(string ipAddress)
        {
            bool isIpAdr = false;
            try
            {

                IPAddress ipAddr;
                isIpAdr = IPAddress.TryParse(ipAddress, out ipAddr);
                if (isIpAdr)
                {
                    string inetAdr = ipAddr.ToString();
                    inetAdr = inetAdr.Trim();
                    if (!inetAdr.Equals(ipAddress, StringComparison.OrdinalIgnoreCase))
                    {
                        isIpAdr = false;
                    }
                }
            }
            catch (FormatException)
            {
                isIpAdr = false;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Exception in IsIpAddress: " + ex.Message, null, null);
                isIpAdr = false;
            }
            return isIpAdr;
        }

        /// <summary>
        /// Checks if any of the IP address of the the given hosts are the same
        /// </summary>
        /// <param name="host1">hostname of 1st host</param>
        /// <param name="host2">hostname of 2nd host</param>
        /// <returns>Boolean variable representing if ip addresses of host matches</returns>
        public static bool HostsHaveTheSameIPAddress(string host1, string host2)
        {
            try
            {
                IPAddress[] host1IpAddressList = Dns.GetHostAddresses(host1);
                IPAddress[] host2IpAddressList = Dns.GetHostAddresses(host2);

                foreach (IPAddress ipAddress1 in host1IpAddressList)
                {
                    foreach (IPAddress ipAddress2 in host2IpAddressList)
                    {
                        // Addresses are compared by their text form. One common address in the two
                        // lists is enough for a match.
                        if (ipAddress1.ToString().Equals(ipAddress2.ToString())) return true;
                    }
                }
            }
            catch (System.Net.Sockets.SocketException sockexc)
            {
                PelnetiaLogger.LogError("SocketException in HostsHaveTheSameIPAddress - " + sockexc.Message, null, null);
            }
            return false;
        }

        /// <summary>
        /// Gets a List of logical driveLetters present on the remote host
        /// </summary>
        /// <param name="remoteHost"></param>
        /// <returns>List of all logical driveLetters that are present on the remote host</returns>
        public static List<string> GetLogicalDrivesFromRemoteHost(string remoteHost)
        {
            List<string> szListOfLogicalDrives = new List<string>();
            ConnectionOptions co = new ConnectionOptions();
            co.Impersonation = ImpersonationLevel.Impersonate;
            co.EnablePrivileges = true;
            ManagementScope managementScope = new ManagementScope(
                string.Format(@"\\{0}\ROOT\CIMV2", remoteHost), co);
            try
            {
                // Connection errors are only logged here. The WMI query below then raises its own
                // error, which this method does not catch, so it reaches the caller.
                managementScope.Connect();
            }
            catch (ManagementException e)
            {
                PelnetiaLogger.LogError("Failed to authenticate: " + e.Message, null, null);
            }
            catch (COMException e)
            {
                PelnetiaLogger.LogError("Unable to connect to RPC service: " + e.Message, null, null);
            }
            catch (UnauthorizedAccessException ua)
            {
                PelnetiaLogger.LogError("Unauthorized access: " + ua.Message, null, null);
            }
            ObjectGetOptions objectGetOptions = new ObjectGetOptions();
            ManagementPath managementPath = new ManagementPath("Win32_LogicalDisk");
            using (ManagementClass wmcLogicalDisk = new ManagementClass(managementScope, managementPath, objectGetOptions))
            {
                using (ManagementObjectCollection managementObjectCollection = wmcLogicalDisk.GetInstances())
                {
                    foreach (ManagementObject obj in managementObjectCollection)
                    using (obj)
                    {
                        // DeviceId values for logical disks take the form "C:", without a trailing
                        // backslash.
                        szListOfLogicalDrives.Add((string)obj["DeviceId"]);
                    }
                }
            }
            return szListOfLogicalDrives;
        }

        /// <summary>
        /// Checks if there is any file locked on an NTFS folder
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static bool IsAnyFileLockedOnNTFSFolder(string folder)
        {
            try
            {
                DirectoryInfo folderInfo = new DirectoryInfo(folder);

                //check all subdirectories available
                FileSystemInfo[] fsi = folderInfo.GetDirectories();

                // When the folder has no subdirectories, its own files are scanned.
                if (fsi.Length == 0)
                {
                    return IsFileLockedInDirectory(folderInfo);
                }
                else
                {
                    foreach (FileInfo rootFile in folderInfo.GetFiles())
                    {
                        if (!rootFile.Name.Equals("ClusterHBFile") && IsFileLocked(rootFile.FullName))
                            return true;
                    }
                    DirectoryInfo dirInfo;
                    foreach (FileSystemInfo di in fsi)
                    {
                        dirInfo = (DirectoryInfo)di;
                        // The recycle bin is left out of the scan.
                        if (dirInfo.Name.Equals("$RECYCLE.BIN", StringComparison.OrdinalIgnoreCase))
                            continue;
                        if (IsFileLockedInDirectory(dirInfo))
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Exception in IsAnyFileOpenOnDrive: " + ex.Message, null, null);
            }
            return false;
        }
        
        /// <summary>
        /// Checks whether the file is locked in the call
        /// </summary>
        /// <param name="di"></param>
        /// <returns></returns>
        private static bool IsFileLockedInDirectory(DirectoryInfo di)
        {
            FileSystemInfo[] fsi = di.GetFileSystemInfos();

            foreach (FileSystemInfo fs in fsi)
            {
                if (fs is DirectoryInfo)
                {
                    DirectoryInfo d = (DirectoryInfo)fs;
                    if (IsFileLockedInDirectory(d))
                        return true;
                }
                else if (fs is FileInfo)
                {
                    // The file named ClusterHBFile is never treated as locked.
                    if (fs.Name.Equals("ClusterHBFile"))
                        continue;

                    string filePath = ((FileInfo)fs).FullName;
                    if (IsFileLocked(filePath))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if there is any lun mounted on the given drive of a remote host
        /// </summary>
        /// <param name="remoteHost"></param>
        /// <param name="drive"></param>
        /// <returns></returns>
        public static bool IsLunMountedOnDrive(string remoteHost, string drive)
        {
            // Maps a drive letter to its admin share. For example, host "srv" and drive "E" become
            // "\\srv\E$".
            string fullPath = string.Format(@"\\{0}\{1}$", remoteHost, drive);
            try
            {
                DirectoryInfo di = new DirectoryInfo(fullPath);
                return IsLunMountedOnDirectory(di);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Exception in IsLunMountedOnDrive: " + ex.Message, null, null);
            }
            return false;
        }

        /// <summary>
        /// This function will be used to determine if there is any mounter volume on a folder. 
        /// </summary>
        /// <param name="Host"></param>
        /// <param name="FolderPath"></param>
        /// <returns></returns>
        public static bool IsVolumeMountedOnFolder(string Host, string FolderPath)
        {
            string fullPath = string.Empty;

            // On this machine, or on a cluster name this machine belongs to, the path is used as
            // given. Otherwise it is reached through an administrative share.
            if ((IsHostTheSame(Host, Dns.GetHostName()) == true) || (IsThisLocalClusterName(Host) == true))
            {
                fullPath = FolderPath;
            }
            else
            {
                FolderPath = FolderPath.Replace(':', '$');
                fullPath = string.Format(@"\\{0}\{1}", Host, FolderPath);
            }
            try
            {
                DirectoryInfo di = new DirectoryInfo(fullPath);
                // The same exact-attribute rule as IsLunMountedOnDirectory applies: only a bare
                // ReparsePoint plus Directory counts.
                if (di.Attributes == (FileAttributes.ReparsePoint | FileAttributes.Directory))
                    return true;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Exception in IsLunMountedOnDrive: " + ex.Message, null, null);
            }
            return false;
        }

        /// <summary>
        /// Converts Ip Address String to Host Name
        /// </summary>
        /// <param name="strIPAddress"></param>
        /// <returns></returns>
        public static string GetHostName(string strIPAddress)
        {
            PelnetiaLogger.LogTrace(string.Format("{0} Enter", MethodBase.GetCurrentMethod().Name), null, null);
            string strHostName = string.Empty;

            try
            {
                IPHostEntry ipHostEntry = Dns.GetHostEntry(strIPAddress);

                // Only the first label of the resolved name is returned. A lookup failure is only
                // traced, and the result is then empty.
                string[] hostname_tokens = ipHostEntry.HostName.Split('.');
                if (hostname_tokens.Length > 0)
                    strHostName = hostname_tokens[0];
            }
            catch (SocketException se)
            {
                string errorReason = string.Empty;
                switch (se.SocketErrorCode)
                {
                    case SocketError.TimedOut:
                        errorReason = "The connection attempt timed out, or the connected host has failed to respond.";
                        break;
                    case SocketError.ConnectionRefused:
                        errorReason = "The remote host is actively refusing a connection.";
                        break;
                    case SocketError.HostDown:
                        errorReason = "The operation failed because the remote host is down.";
                        break;
                    case SocketError.HostUnreachable:
                        errorReason = "There is no network route to the specified host.";
                        break;
                    case SocketError.HostNotFound:
                        errorReason = "No such host is known. The name is not an official host name or alias.";
                        break;
                    case SocketError.NoData:
                        errorReason = "The requested name or IP address was not found on the name server.";
                        break;
                    default:
                        errorReason = se.Message;
                        break;
                }
                PelnetiaLogger.LogTrace("GetHostName returned an error reason = " + errorReason, null, null);
            }

            PelnetiaLogger.LogTrace(string.Format("{0} Exit hostname = {1}", MethodBase.GetCurrentMethod().Name, strHostName), null, null);
            return strHostName;
        }

        /// <summary>
        /// Method to get the WWPN's from the Fc Adapter specified on the given remote host.
        /// </summary>
        /// <param name="remoteHost">String representation of the remote host whos WWPNs need to be retrieved.</param>
        /// <returns>List of the WWPN's of the FC Initiators on the given host</returns>
        public static List<string> GetFcHbaInfoFromRemoteHost(string remoteHost)
        {           
            try
            {
                PelnetiaLogger.LogBeginFunction();
                List<string> fcpInitiators = new List<string>();
                ConnectionOptions co = new ConnectionOptions();
                co.Impersonation = ImpersonationLevel.Impersonate;
                co.EnablePrivileges = true;

                ManagementScope managementScope = new ManagementScope(string.Format(@"\\{0}\ROOT\WMI", remoteHost), co);
                try
                {
                    // Connection errors are only logged. A failing query afterwards is caught as
                    // ManagementException, and an empty list is returned.
                    managementScope.Connect();
                }
                catch (ManagementException e)
                {
                    PelnetiaLogger.LogError("Failed to authenticate: " + e.Message, null, null);
                }
                catch (COMException e)
                {
                    PelnetiaLogger.LogError("Unable to connect to RPC service: " + e.Message, null, null);
                }
                catch (UnauthorizedAccessException ua)
                {
                    PelnetiaLogger.LogError("Unauthorized access: " + ua.Message, null, null);
                }

                try
                {
                    ObjectQuery wmiFilter = new ObjectQuery("SELECT * FROM MSFC_FibrePortHBAAttributes");
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(managementScope, wmiFilter))
                    {

                        ManagementObjectCollection resultCollection = null;
                        int retryCount = 0;
                        bool isOK = false;
                        // Up to 10 attempts in total. An empty result is retried immediately; only
                        // a COMException waits 100 ms before the next attempt. After the last
                        // attempt an empty list is returned.
                        do {
                            try
                            {
                                using (resultCollection = searcher.Get())
                                {
                                    isOK = (resultCollection != null && resultCollection.Count > 0);
                                    if (isOK)
                                    {
                                        foreach (ManagementObject result in resultCollection)
                                        using (result)
                                        {
                                            ManagementBaseObject attributes = result["Attributes"] as ManagementBaseObject;
                                            // Each PortWWN is rendered as eight colon-separated
                                            // upper-case hex bytes. This is the form FCP
                                            // initiators must use to match in
                                            // ValidateInitiatorsOnRemoteHost.
                                            string iscsiString = WWNToString((byte[])attributes["PortWWN"]);

                                            PelnetiaLogger.LogTrace("Add FCP initiator : " + iscsiString);
                                            fcpInitiators.Add(iscsiString);
                                        }
                                    }
                                }
                            }
                            catch (COMException cex)
                            {
                                Thread.Sleep(100); //sleep for 100 miliseconds
                                PelnetiaLogger.LogTrace(cex.Message + " - retry number: " + retryCount);
                            }
                            // Leave the loop once at least one adapter was returned; otherwise the
                            // do-while condition counts the attempt.
                            if (isOK) break;
                        } while (++retryCount < 10);
                    }
                }
                catch (ManagementException mex)
                {
                    PelnetiaLogger.LogError("ManagementException : " + mex.Message, null, null);
                }
                return fcpInitiators;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns the list of IQN held by the given host
        /// </summary>
        /// <param name="remoteHost">String representation of the remote host for which IQN names need to be retrieved</param>
        /// <returns>List of IQN names as strings held by the given host</returns>
        public static List<string> GetiSCSIInfoFromRemoteHost(string remoteHost)
        {            
            try
            {
                PelnetiaLogger.LogBeginFunction();
                List<string> iscsiInitiators = new List<string>();
                ConnectionOptions co = new ConnectionOptions();
                co.Impersonation = ImpersonationLevel.Impersonate;
                co.EnablePrivileges = true;

                //Selecting the namespace to query
                ManagementScope managementScope = new ManagementScope(string.Format(@"\\{0}\ROOT\WMI", remoteHost), co);
                try
                {
                    // Connection errors are only logged. A failing query afterwards is caught as
                    // ManagementException, and an empty list is returned.
                    managementScope.Connect();
                }
                catch (ManagementException e)
                {
                    PelnetiaLogger.LogError("Failed to authenticate: " + e.Message, null, null);
                }
                catch (COMException e)
                {
                    PelnetiaLogger.LogError("Unable to connect to RPC service: " + e.Message, null, null);
                }
                catch (UnauthorizedAccessException ua)
                {
                    PelnetiaLogger.LogError("Unauthorized access: " + ua.Message, null, null);
                }

                try
                {
                    // 'ROOT\WMI'. IQN is under ROOT\WMI -> MSIscsiInitiator_MethodClass
                    // http://msdn.microsoft.com/en-us/library/ff557639(VS.85).aspx
                    ObjectQuery wmiFilter = new ObjectQuery("SELECT * FROM MSIscsiInitiator_MethodClass");
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(managementScope, wmiFilter))
                    {
                        ManagementObjectCollection resultCollection = null;
                        int retryCount = 0;
                        bool isOK = false;
                        // Same retry rule as the FC query: at most 10 attempts, with a 100 ms
                        // pause only after a COMException.
                        do
                        {
                            try
                            {
                                using (resultCollection = searcher.Get())
                                {
                                    isOK = (resultCollection != null && resultCollection.Count > 0);
                                    if (isOK)
                                    {
                                        foreach (ManagementObject result in resultCollection)
                                        using(result)
                                        {
                                            // Each instance contributes its IscsiNodeName as
                                            // reported by the host, with no normalisation.
                                            // Matching later is case-insensitive.
                                            string iscsiString = result["IscsiNodeName"].ToString();
                                            PelnetiaLogger.LogTrace("Add iscsi initiator : " + iscsiString);
                                            iscsiInitiators.Add(iscsiString);
                                        }
                                    }
                                    else
                                    {
                                        PelnetiaLogger.LogTrace("No IQN found");
                                    }
                                }
                            }
                            catch (COMException cex)
                            {
                                Thread.Sleep(100); //sleep for 100 miliseconds
                                PelnetiaLogger.LogTrace(cex.Message + " - retry number: " + retryCount);
                            }
                            if (isOK) break;
                        } while (++retryCount < 10);
                    }
                }
                catch (ManagementException mex)
                {
                    PelnetiaLogger.LogError("ManagementException : " + mex.Message, null, null);
                }
                return iscsiInitiators;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Method to check if a set of initators are valid on the given host
        /// </summary>
        /// <param name="initiators">List of the ISCSI and FCP initiators to validate</param>
        /// <param name="remoteHost">The Host on which the check is to be performed</param>
        /// <returns>A boolean value representing if all the given initiators are valid on the given host</returns>
        public static bool ValidateInitiatorsOnRemoteHost(List<string> initiators, InitiatorValidationType validationType = InitiatorValidationType.regexonly, string remoteHost = ".")
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                bool initiatorsOK = true;

                List<string> iscsiInitiators = GeneralUtilities.GetiSCSIInfoFromRemoteHost(remoteHost);
                List<string> fcpInitiators = GeneralUtilities.GetFcHbaInfoFromRemoteHost(remoteHost);

                // When the host reports no iSCSI and no FC initiators at all, every input is
                // accepted, even one with a malformed name.
                if ((iscsiInitiators == null || iscsiInitiators.Count == 0) && (fcpInitiators == null || fcpInitiators.Count == 0))
                {
                    PelnetiaLogger.LogWarning("No FCP or Iscsi initiators found, unable to validate");
                    //check whats going on
                    if (iscsiInitiators == null)
                    {
                        PelnetiaLogger.LogTrace(" iscsiInitiators is null ");
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(" iscsiInitiators Count is : " + iscsiInitiators.Count());
                    }
                    if (fcpInitiators == null)
                    {
                        PelnetiaLogger.LogTrace(" fcpInitiators is null ");
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(" fcpInitiators Count is : " + fcpInitiators.Count());
                    }
                    // no iscsi or fcp initiators, simply exit.
                    return true;
                }
                
                foreach (var initiator in initiators)
                {
                    // The prefix test is case-sensitive, so "IQN..." is not treated as iSCSI and
                    // is instead looked up among the FC WWPNs.
                    if (initiator.StartsWith(PrefixIQN) || initiator.StartsWith(PrefixEUI))
                    {
                        PelnetiaLogger.LogTrace("Checking iSCSI inititators, iqn or eui");
                        // First make sure the iSCSI initiator name is valid
                        if (!ValidateISCSIName(initiator))
                        {
                            PelnetiaLogger.LogTrace("invalid iSCSI name format");
                            return false;
                        }

                        // Then check the initiator against actual machine configuration
                        if ((validationType == InitiatorValidationType.hostvalidation) && (iscsiInitiators != null))
                        {
                           if (!iscsiInitiators.Contains(initiator, StringComparer.OrdinalIgnoreCase))
                            {
                                PelnetiaLogger.LogTrace("did not find iSCSI initiator match on : " + initiator);
                                initiatorsOK = false;
                                break;
                            }
                        }
                    }
                    else // Check FCP initiators
                    {
                        PelnetiaLogger.LogTrace("Checking FCP initiators");
                        // FC names are always checked against the host list, whatever the
                        // validation type. An empty, non-null list rejects every FC name.
                        if (fcpInitiators == null)
                        {
                            PelnetiaLogger.LogTrace(" no fcp initiators");
                        }
                        else
                        {
                            if (!fcpInitiators.Contains(initiator, StringComparer.OrdinalIgnoreCase))
                            {
                                PelnetiaLogger.LogTrace("did not find FCP initiator match on : " + initiator);
                                initiatorsOK = false;
                                // Stops at the first initiator that is not found; the remaining
                                // ones are not examined.
                                break;
                            }
                        }
                    }
                }
                return initiatorsOK;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        

        /// <summary>
        /// Method to get the Fully Qualified DNS Name for the given host
        /// </summary>
        /// <param name="Server">String representation of the hostname</param>
        /// <returns></returns>
        public static string GetHostFQDN(string Server)
        {
            // On a DNS failure the input is returned unchanged, so the result is not guaranteed to
            // be fully qualified.
            string FQDN = Server; // if resolution fails then return as it is.
            try
            {
                IPHostEntry iphost = Dns.GetHostEntry(Server);
                FQDN = iphost.HostName;
            }
            catch (SocketException)
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return FQDN;
        }

        /// <summary>
        /// Method to rerieve the IPV4 address of the given host 
        /// </summary>
        /// <param name="hostname">The name of the host for which the IpAddress need to retrieved</param>
        /// <returns></returns>
        public static IPAddress GetHostIpV4(string hostname)
        {
            IPHostEntry IPHost;
            // Resolution errors propagate. Null is returned only when the host has no IPv4
            // address.
            IPHost = Dns.GetHostEntry(hostname);
            foreach (IPAddress ip in IPHost.AddressList)
            {
                if (ip.AddressFamily.ToString() == ProtocolFamily.InterNetwork.ToString())
                {
                    return ip;
                }
            }
            return null;
        }

        /// <summary>
        /// Method to convert the WWN in an byte array to a string.
        /// </summary>
        /// <param name="arrayWWN"></param>
        /// <returns></returns>
        private static string WWNToString(byte[] arrayWWN)
        {
            // Needs at least eight bytes, and only the first eight are used. For example, bytes
            // 0x20, 0x00, 0x0A, ... give "20:00:0A:...".
            string wwnString = Hex0(arrayWWN[0]);
            for (int i = 1; i < 8; i++)
            {
                wwnString += ":" + Hex0(arrayWWN[i]);
            }
            return wwnString;
        }

        /// <summary>
        /// Method to convert an integer to its hex representation. Mainly used for WWN validation.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private static string Hex0(byte p)
        {
            string strHex = string.Empty;
            int intHex = Convert.ToInt32(p);
            // Pads values below 16 to two digits. For example, 10 becomes "0A" and 171 becomes
            // "AB".
            if (intHex < 16)
            {
                strHex = "0" + String.Format("{0:X}", intHex);
            }
            else
            {
                strHex = String.Format("{0:X}", intHex);
            }
            return strHex;
        }

        /// <summary>
        /// Method to validate a mountpoint
        /// "toMount" specifies whether the validate operation is for mounting a Lun to a mountpoint or not
        /// </summary>
        /// <param name="Server">The server on which the mountpoint has to be validated</param>
        /// <param name="toMount">Boolean specifying if the Lun is to be mounted or not</param>
        /// <param name="Mountpoint">the mounpoint to be validated. In case it is validating a drive letter
        /// then the parameter will contain directory name in the end</param>
        /// <param name="errorMessage">Output parameter specifying the error if any on the validation</param>
        /// <returns></returns>
        public static bool ValidateMountPointOK(string Server, bool toMount, ref string Mountpoint, out string errorMessage)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                string errMsgBadNetName = "The network name cannot be found.";
                errorMessage = string.Empty;

                bool isGuid;
                string driveletter = string.Empty;
                if (!ValidateMountpoint(Server, toMount, ref Mountpoint, out driveletter, out isGuid))
                {
                    // ValidateMountpoint may already have rewritten Mountpoint, so the error text
                    // shows the processed value.
                    errorMessage = "Invalid mountpoint " + Mountpoint;
                    PelnetiaLogger.LogError("Parameter error in ValidateMountPointOK: " + errorMessage, null, null);
                    return false;
                }

                // If a drive has been assigned, no need to create) 
                if (Mountpoint != string.Empty && isGuid == false)
                {
                    if (!driveletter.Equals(string.Empty))
                    {
                        // A drive letter is normalised to the "E:\" form for the caller through
                        // the ref parameter.
                        Mountpoint = driveletter + ":\\";
                    }
                    else
                    {
                        if (IsServerLocal(Server) == true)
                        {
                            // Paths under ClusterStorage are never created or required to exist
                            // here.
                            if (!Directory.Exists(Mountpoint) && !Mountpoint.ToLower().Contains("clusterstorage"))
                            {
                                if (toMount)
                                {
                                    Directory.CreateDirectory(Mountpoint);
                                }
                                else
                                {
                                    errorMessage = String.Format("Mountpoint {0} does not exist on local host {1}.", Mountpoint, Server);
                                    PelnetiaLogger.LogError("Parameter error in ValidateMountPointOK: " + errorMessage, null, null);
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // Turns a local path into an admin-share path. For example, "C:\Mnt"
                            // becomes "C$\Mnt", to be prefixed with "\\host\".
                            string mntPath = Regex.Replace(Mountpoint, @"\:", "$");

                            ClusterWrapper clusWrapper = new ClusterWrapper(Server);
                            string clusterName = "";
                            List<string> clusterNodes = new List<string>();
                            bool bRet = clusWrapper.IsClusterSystem(out clusterName, out clusterNodes);
                            // When the server name is the cluster name, the folder is looked for
                            // on each node. The loop stops at the first node where it exists.
                            if (bRet == true && GeneralUtilities.HostsHaveTheSameIPAddress(clusterName, Server) == true)
                            {
                                // some resources are being port-mapped to clusterName
                                // specified as argument. Check existence of mount-point
                                // on each of the cluster node
                                foreach (string clusterNode in clusterNodes)
                                {
                                    string fullPath = @"\\" + clusterNode + @"\" + mntPath;
                                    if (Directory.Exists(fullPath) || Mountpoint.ToLower().Contains("clusterstorage"))
                                    {
                                        break;
                                    }

                                    // When mounting, the folder is created on a node that lacks
                                    // it. Any creation error just moves on to the next node, so
                                    // the method can still succeed without a folder anywhere.
                                    if (toMount)
                                    {
                                        try
                                        {
                                            Directory.CreateDirectory(fullPath);
                                        }
                                        catch (Exception ex)
                                        {
                                            // can not create directory in certain cases, but then may find existing directory through next call.
                                            string strEx = ex.Message;
                                            if (strEx.Contains(errMsgBadNetName))
                                            {
                                                // try the next cluster node
                                                continue;
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // When not mounting, the first node without the folder
                                        // fails the whole check.
                                        errorMessage = string.Format("Mountpoint {0} does not exist on remote server {1}.", Mountpoint, Server);
                                        PelnetiaLogger.LogError("Parameter error in ValidateMountPointOK: " + errorMessage, null, null);
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                string fullPath = @"\\" + Server + @"\" + mntPath;
                                if (!Directory.Exists(fullPath) && !Mountpoint.ToLower().Contains("clusterstorage"))
                                {
                                    if (toMount)
                                    {
                                        Directory.CreateDirectory(fullPath);
                                    }
                                    else
                                    {
                                        errorMessage = String.Format("Mountpoint {0} does not exist on remote server {1}.", Mountpoint, Server);
                                        PelnetiaLogger.LogError("Parameter error in ValidateMountPointOK: " + errorMessage, null, null);
                                        return false;
                                    }
                                }
                            }
                        }

                        // Folder mountpoints are handed back with a trailing backslash.
                        if (Mountpoint.EndsWith(@"\") == false)
                        {
                            Mountpoint = Mountpoint + @"\";
                        }
                    }
                }

                string remotePath;
                if (isGuid)
                {
                    string filter = "select * from Win32_Volume";
                    string scope = WmiQueries._scope_win32(Server);

                    ManagementObjectCollection compCollection = null;

                    using (ManagementObjectSearcher gvSearcher = WmiHelper.GetSearcher(scope, filter))
                    {
                        using (compCollection = gvSearcher.Get())
                        {
                            // With no volumes reported, the result is toMount. When mounting, a
                            // matching existing volume gives false below; otherwise the method
                            // falls through to true.
                            if (compCollection == null || compCollection.Count <= 0)
                            {
                                PelnetiaLogger.LogTrace("Volume with Id " + Mountpoint + "is mounted on machine " + Server);
                                return toMount;
                            }

                            foreach (ManagementObject obj in compCollection)
                            using (obj)
                            {
                                remotePath = obj.GetPropertyValue("DeviceId").ToString();
                                if (remotePath.Equals(Mountpoint, StringComparison.OrdinalIgnoreCase))
                                {
                                    // A volume that is already present is rejected for mounting
                                    // and accepted for other operations.
                                    return !toMount;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                PelnetiaLogger.LogError("Exception in ValidateMountPointOK: " + errorMessage, null, null);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return true;
        }

        /// <summary>
        /// Method to validate a drive letter
        /// Returns True if the mountpoint argument of the function is a valid drive letter
        /// </summary>
        /// <param name="mountpoint">The mountpoint to be validated</param>
        /// <returns>boolean value indicating if the given mountpoint is a valid drive letter</returns>
        public static bool IsMountpointDriveLetter(string mountpoint)
        {
            // Accepts "E", "E:" or "E:\" in either case. Letters A, B and C never match.
            Regex test = new Regex(RegExValidDriveLetterBs, RegexOptions.IgnoreCase);
            bool TestMatches = test.IsMatch(mountpoint);
            bool TestMatches2 = false;
            if (TestMatches == false)
            {
                test = new Regex(RegExValidDriveLetter, RegexOptions.IgnoreCase);
                TestMatches2 = test.IsMatch(mountpoint);
            }
            if (!TestMatches)
            {
                return (TestMatches2);
            }
            else
                return (TestMatches);
        }

        /// <summary>
        /// Method to check if the given string represents a valid volluid.
        /// </summary>
        /// <param name="guid">The string that needs to be validated</param>
        /// <returns>Boolean value indicating if the given string represents a volume id or not</returns>
        public static bool IsVolumeGuid(string guid)
        {
            Regex test = new Regex(RegExValidVolumeGuid, RegexOptions.IgnoreCase);
            return (test.IsMatch(guid));
        }

        /// <summary>
        /// Check if input contains mount point with directory/folder
        /// </summary>               
        public static bool IsMountPointWithFolder(string path)
        {
            // The drive-letter pattern is unanchored, so it matches any string that contains a
            // drive-and-folder fragment anywhere.
            return (Regex.IsMatch(path, RegExValidDriveLetterWithFolder, RegexOptions.IgnoreCase) ||
                    Regex.IsMatch(path, RegExValidVolumeGuidWithFolder, RegexOptions.IgnoreCase));
        }

        /// <summary>
        /// Validates the mountpoint for a given server, based on the assumption if it has to be used for mounting a lun
        /// </summary>
        /// <param name="server">String representation of the server that needs to be validated</param>
        /// <param name="toMount">boolean value indicating if the mount point is to be validated for mounting lun</param>
        /// <param name="mountpoint">out variable containing processed mountpoint. In case mountpoint is driveLetter then directory name is also
        /// stripped from the mountpath </param>
        /// <param name="driveletter">out parameter specifying the drive letter to use for mounting</param>
        /// <param name="isGuid">boolean out variable specifying if the final mount point is of the form of an volume guid</param>
        /// <returns> a boolean value indicating if the given mount point is valid and after post processing </returns>
        public static bool ValidateMountpoint(string server, bool toMount, ref string mountpoint, out string driveletter, out bool isGuid)
        {
            // Outputs are reset first, so every early return leaves driveletter empty and isGuid
            // false unless set below.
            driveletter = string.Empty;
            isGuid = false;
            // A null mountpoint is normalised to empty and accepted. Callers treat an empty
            // mountpoint as "none requested".
            if (mountpoint == null)
            {
                mountpoint = string.Empty;
                return true;
            }

            if (mountpoint == string.Empty)
            {
                return true;
            }

            mountpoint = mountpoint.Trim();

            Regex guidreg = new Regex(GeneralUtilities.RegExValidVolumeGuid, RegexOptions.IgnoreCase);
            // The canonical form "\\?\VOLUME{8-4-4-4-12}\", with the trailing backslash, is
            // accepted unchanged.
            if (guidreg.IsMatch(mountpoint))
            {
                isGuid = true;
                return true;
            }

            //Check for previously supported mount point {volGuid} format

            int start = mountpoint.IndexOf('{'); ;
            int end = mountpoint.IndexOf('}');
            // With no closing brace, the substring runs to the end of the string.
            if (end < 0)
            {
                end = mountpoint.Length;
            }

            string mpWithoutBraces;
            if ((start >= 0) && (end > start))
            {
                mpWithoutBraces = mountpoint.Substring(start + 1, end - start - 1).Trim();
            }
            else
            {
                mpWithoutBraces = mountpoint;
            }

            String pattern = @"\-";
            String replacement = "";
            Regex rgx = new Regex(pattern);
            string result = rgx.Replace(mpWithoutBraces, replacement);

            Regex guidreg2 = new Regex(GeneralUtilities.RegExValidGuid, RegexOptions.IgnoreCase);
            if (guidreg2.IsMatch(result))
            {
                isGuid = true;
                mountpoint = GetVolumeGuid(result);
                return true;
            }

            //Check for drive letter
            List<string> drives = null;
            // The in-use drive list comes from the local machine or from WMI on the remote host.
            // Mapped network drives are added in both cases.
            if (string.IsNullOrEmpty(server) || IsServerLocal(server))
            {
                drives = new List<string>();
                string[] localDrives = Directory.GetLogicalDrives();
                drives.AddRange(localDrives);
            }
            else
            {
                drives = GeneralUtilities.GetLogicalDrivesFromRemoteHost(server);
            }
            List<string> listOfNetworkDrives = GeneralUtilities.GetNetworkDrives(server);
            drives.AddRange(listOfNetworkDrives);

            // Splitting on ':' separates the drive part from the rest. "E:" and "E:\" select drive
            // E, while "E:\dir" is treated as a folder on drive E.
            string[] splitMountpoint = mountpoint.Split(new char[] { ':' });
            if (splitMountpoint.Length > 1)
            {
                string subFolderName1 = splitMountpoint[1];
                if ((subFolderName1.Equals("\\")) || (subFolderName1.Equals(string.Empty)))
                {
                    // Only D through Z are accepted as drive letters, so A, B and C are rejected
                    // even when written correctly.
                    if (IsMountpointDriveLetter(splitMountpoint[0]) == true)
                    {
                        driveletter = splitMountpoint[0];
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // doesn't appear to be a mountpoint
                    foreach (string i in drives)
                    {
                        // A folder mountpoint is valid only when its drive exists on the server
                        // and every path segment passes ValidateNTFSNames.
                        if (i.StartsWith(mountpoint.Split(new char[] { ':' })[0], StringComparison.OrdinalIgnoreCase))
                        {
                            return (ValidateNTFSNames(subFolderName1));
                        }
                    }
                    //not found in the list of drives on the server.
                    return false;
                }
            }
            else if (mountpoint.Length == 1)
            {
                if (IsMountpointDriveLetter(mountpoint) == true)
                {
                    driveletter = mountpoint;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // For mounting, the requested letter must not already appear in any known drive entry,
            // local or network.
            if (toMount && !string.IsNullOrEmpty(driveletter))
            {
                foreach (string i in drives)
                {
                    if (i.Contains(driveletter.ToUpper()) || i.Contains(driveletter.ToLower()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// a generic function that takes a request and returns a valid response object
        /// </summary>
        /// <param name="request">request object containing all required parameters</param>
        /// <returns></returns>
        public static GetAvailableDriveLetterResponse GetAvailableDriveLetters(GetAvailableDriveLetterRequest request)
        {
            GetAvailableDriveLetterResponse response = new GetAvailableDriveLetterResponse();
            response.Message = new SDMessage();
            response.Message.SDError = (int)SDAPIErrors.SDAPI_SUCCESS;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                IEnumerable<string> szNms = null;
                // For a dedicated LUN only the requested host is examined. Other types collect
                // letters from every node of the local cluster, so a letter used on any node
                // counts as taken.
                if (request.ProvisoningLunType != SmLunType.DEDICATED)
                {
                    try
                    {
                        Cluster cluster = Cluster.Open();
                        if (cluster != null)
                        {
                            szNms = cluster.GetNodeNames();
                        }
                        else
                        {
                            response.Message.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                            response.Message.Message = Resources.SDResources.DRIVE_LETTER_CLUSTER_INFO_NOT_FOUND;
                            return response;
                        }
                    }
                    catch (Exception ex)
                    {
                        response.Message= ex.ToSDMessage();
                        PelnetiaLogger.LogError(string.Format("{0} {1}", Resources.SDResources.DRIVE_LETTER_CLUSTER_INFO_NOT_FOUND,response.Message.Message), null, null);
                        return response;
                    }
                }
                else
                {
                    szNms = new List<string> { request.HostEx.HostName };
                }

                List<string> szLogicalNetworkDrives = new List<string>();
                foreach (string nd in szNms)
                {
                    string[] drivelist = null;
                    if (string.IsNullOrEmpty(nd) || IsServerLocal(nd) == true)
                    {
                        drivelist = Directory.GetLogicalDrives();
                        if (drivelist != null)
                        {
                            szLogicalNetworkDrives.AddRange(drivelist);
                        }
                    }
                    else
                    {
                        szLogicalNetworkDrives.AddRange(GeneralUtilities.GetLogicalDrivesFromRemoteHost(nd));
                    }

                    List<string> listOfNetworkDrives = GeneralUtilities.GetNetworkDrives(nd);
                    if (listOfNetworkDrives != null)
                    {
                        szLogicalNetworkDrives.AddRange(listOfNetworkDrives);
                    }
                }

                List<string> ddupsrc = Resources.SDResources.DRIVE_LETTER_LIST.Split(',').ToList();

                //We want only distinct mount drive letters eg. C:\ removed C:\mountpoints\SampleMount\
                List<string> ddupLogicalDrives = new List<string>();
                foreach (var element in szLogicalNetworkDrives)
                {
                    // Only the part before ':' is kept. "C:\" and "C:\mnt\x\" both reduce to "C",
                    // and duplicates are removed next.
                    ddupLogicalDrives.Add(element.Split(':')[0]);
                }
                ddupLogicalDrives = ddupLogicalDrives.Distinct().ToList();

                // A letter is free when it appears in the resource list and is absent from the
                // used set. The comparison is case-sensitive, so both lists must use the same
                // case.
                List<string> avail = ddupsrc.Where(element =>
                {
                    return ddupLogicalDrives.IndexOf(element) < 0;
                })
                .ToList();
                
                // AvailableDriveLetters stays unset when nothing is free. The response still
                // carries S_OK.
                if (avail != null && avail.Count > 0)
                {
                    response.AvailableDriveLetters = avail.ToArray<string>();
                }
                return response;
            }
            catch (Exception ex)
            {
                response.Message = ex.ToSDMessage();
                PelnetiaLogger.LogError(string.Format("{0} {1}", Resources.SDResources.DRIVE_LETTER_CLUSTER_ERROR_INFO, response.Message.Message), null, null);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Method to convert an GUid of the form "...3DFG..." to an guid of the form "\\?\..."
        /// </summary>
        /// <param name="guid">A valid guid string that needs to be converted</param>
        /// <returns>string guid of the form "\\?\..."</returns>
        public static string GetVolumeGuid(string guid)
        {
            // Expects exactly 32 hex digits without dashes; shorter input throws
            // ArgumentOutOfRangeException. Output example: "0123...CDEF" becomes
            // "\\?\VOLUME{01234567-89AB-CDEF-0123-456789ABCDEF}\".
            StringBuilder sb = new StringBuilder(@"\\?\VOLUME{");
            sb.Append(guid.Substring(0, 8));
            sb.Append('-');
            sb.Append(guid.Substring(8, 4));
            sb.Append('-');
            sb.Append(guid.Substring(12, 4));
            sb.Append('-');
            sb.Append(guid.Substring(16, 4));
            sb.Append('-');
            sb.Append(guid.Substring(20, 12));
            sb.Append(@"}\");

            return sb.ToString();
        }



        /// <summary>
        /// Method to check if a given string represent an NTFS folder path
        /// </summary>
        /// <param name="folder">String representing the NTFS outfolder to check</param>        
        /// <returns>boolean value indicating if the given string represents a folder path </returns>
        private static bool ValidateNTFSNames(string folder)
        {
            // A segment is rejected when it holds more than one run of allowed characters, that
            // is, when a forbidden character separates them. For example, "a*b" gives two runs and
            // fails.
            Regex invalidNameRegex = new Regex(@"[^?""/\<>*|:]{1,255}"); //runs of non-invalid chars
            //first split based on '\\'
            //then for each token, check whether the name is valid or not.
            string[] values = folder.Split('\\');
            foreach (string str in values)
            {
                // Empty segments from leading, trailing or doubled backslashes are ignored.
                if (!str.Equals(string.Empty))
                {
                    MatchCollection mcol = invalidNameRegex.Matches(str);
                    if (mcol.Count > 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks wheter the LUG is mounted on a directory or not
        /// </summary>
        /// <param name="di"></param>
        /// <returns></returns>
        private static bool IsLunMountedOnDirectory(DirectoryInfo di)
        {
            DirectoryInfo dirInfo;

            FileSystemInfo[] fsi = di.GetDirectories();

            if (fsi.Length > 0)
            {
                foreach (FileSystemInfo fs in fsi)
                {
                    dirInfo = (DirectoryInfo)fs;
                    // The recycle bin folder is skipped on every level.
                    if (dirInfo.Name.Equals("$RECYCLE.BIN", StringComparison.OrdinalIgnoreCase))
                        continue;
                    // The attributes must equal exactly ReparsePoint plus Directory. A folder that
                    // also has Hidden or System set is neither counted as a mount nor descended
                    // into.
                    if (dirInfo.Attributes == (FileAttributes.ReparsePoint | FileAttributes.Directory))
                        return true;

                    if (dirInfo.Attributes == FileAttributes.Directory)
                    {
                        if (IsLunMountedOnDirectory(dirInfo))
                            return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Method to check if a file is locked by another process.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static bool IsFileLocked(string filePath)
        {
            try
            {
                // An exclusive read/write open fails while any other handle is open. Every
                // IOException, sharing violations included, is reported as locked.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    fs.Dispose();
                }
                //following line gets executed only on success, i.e. file is not locked.
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Method to check if the given string, is the same as microsoft cluster name
        /// </summary>
        /// <param name="strName">String representing the host name to be tested</param>
        /// <returns>boolean value indicating if the given string is the same as microsoft cluster name</returns>
        public static bool IsThisLocalClusterName(string strName)
        {
            string clusterName = string.Empty;
            List<string> cluster_nodes = new List<string>();
            ClusterWrapper clusterWrapper = new ClusterWrapper(strName);

            PelnetiaLogger.LogTrace(string.Format("Checking if {0} is a cluster system...", strName));
            bool bRet = clusterWrapper.IsClusterSystem(out clusterName, out cluster_nodes);

            // True only when the name is this cluster's name and the local machine is one of its
            // nodes.
            if (bRet == true &&  GeneralUtilities.IsHostTheSame(clusterName, strName))
            {
                // check whether the local host is one of the cluster nodes
                foreach (string node in cluster_nodes)
                {
                    if (GeneralUtilities.IsHostTheSame(node, Dns.GetHostName()))
                    {
                        return true;
                    }
                }

            }
            else
                return false;

            return false;
        }

        /// <summary>
        /// Method to validate cluster ownership on the current node
        /// </summary>
        /// <param name="clusterName">The name of the cluster, if any</param>
        /// <param name="clusterOwnerNode">The node that owns the cluster name</param>
        /// <returns>boolean value indicating if the current node owns the cluster name</returns>
        public static bool IsClusterOwner(out string clusterName, out string clusterOwnerNode)
        {
            clusterName = string.Empty;
            clusterOwnerNode = string.Empty;
            bool isTheOwner = true;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                List<string> clusterNodes = new List<string>();
                ClusterWrapper clsWrapper = new ClusterWrapper();
                bool isCluster = clsWrapper.IsClusterSystem(out clusterName, out clusterNodes);
                // A machine outside a cluster always counts as the owner.
                if (!isCluster)
                {
                    PelnetiaLogger.LogTrace("It is not cluster.");
                    return isTheOwner;
                }
                string currentHost = Environment.MachineName;

                if (isCluster)
                {
                    clusterOwnerNode = clsWrapper.GetClusterNameOwner(clusterName);
                    // An empty owner name also leaves this machine as owner. Only a differing,
                    // non-empty owner name, compared case-insensitively with MachineName, makes it
                    // false.
                    if ((!string.IsNullOrEmpty(clusterOwnerNode)) && (string.Compare(clusterOwnerNode, currentHost, true) != 0))
                    {
                        isTheOwner = false;
                        PelnetiaLogger.LogTrace(string.Format("currentHost: {0}; ClusterOwnerNode: {1}", currentHost, clusterOwnerNode));
                    }
                }
                return isTheOwner;
            }
            catch (System.Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("Failed to check cluster owner. Error: {0}", ex.Message));
                isTheOwner = false;
                return isTheOwner;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Method to check validate if the current node owns the Available storage node
        /// </summary>
        /// <param name="clusterName"></param>
        /// <param name="currentHost"></param>
        /// <param name="ownerNodeName"></param>
        /// <param name="availableStorageGroup"></param>
        /// <returns></returns>
        public static bool IsHostOwnsAvailableStorageGroup(string clusterName, string currentHost, out string ownerNodeName, out string availableStorageGroup)
        {
            ownerNodeName = string.Empty;
            availableStorageGroup = string.Empty;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                ClusterWrapper clsWrapper = new ClusterWrapper(clusterName);
                clsWrapper.GetResourceGroupNameAndOwnerNodeByGroupType(WmiQueries.Available_Storage_GroupType, out availableStorageGroup, out ownerNodeName);
                PelnetiaLogger.LogTrace(string.Format("AvailableStorage Name: {0}, AvailableStorageOwnerNode: {1}", availableStorageGroup, ownerNodeName));
                // Both names must be non-empty and equal ignoring case; a short name is not
                // matched against an FQDN.
                if (!string.IsNullOrEmpty(currentHost) && (!string.IsNullOrEmpty(ownerNodeName)) && (string.Compare(currentHost, ownerNodeName, true) == 0))
                {
                    PelnetiaLogger.LogTrace("Current node owns the 'Available Storage'.");
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("Failed to check if the current host owns 'Available Storage'. Error: {0}", ex.Message));
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return false;
        }

        /// <summary>
        /// Method to get the Data ONTAP version in use on the server represnted by the given parameter
        /// </summary>
        /// <param name="FilerName"></param>
        /// <returns></returns>
        public static string GetForcedONTAPVersion(string FilerName)
        {
            string mhdDataontapVersion = string.Empty;
            object regRes = null;
            try
            {
                if (regRes != null)
                {
                    mhdDataontapVersion = regRes as string;
                    PelnetiaLogger.LogTrace(string.Format("DataONTAP Version for storage systems {0} will be forced to {1}", FilerName, mhdDataontapVersion));
                }
            }
            catch (Exception ex)
            {
                mhdDataontapVersion = null;
                PelnetiaLogger.LogError("Exception in GetForcedONTAPVersion: " + ex.Message, null, null);
            }
            return mhdDataontapVersion;
        }

        public static IPAddress GetHostEntryByAddressFamilyProtocol(string server, AddressFamily protocol)
        {
            IPAddress ipAddress = null;
            try
            {
                // Returns the first address of the requested family, or null when none exists.
                // Resolution errors propagate to the caller.
                IPHostEntry ipHostEntry = Dns.GetHostEntry(server);
                foreach (IPAddress tempAddress in ipHostEntry.AddressList)
                {
                    if (tempAddress.AddressFamily == protocol)
                    {
                        ipAddress = tempAddress;
                        break;
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                throw ex;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw ex;
            }
            catch (ArgumentException ex)
            {
                throw ex;
            }
            catch (SocketException ex)
            {
                throw ex;
            }
            return ipAddress;
        }
        
        public static bool IsNumeric(String strToCheck)
        {
            // The pattern is unanchored, so any string containing at least one digit returns true.
            Regex objNotNumericPattern = new Regex("[0-9]+");
            if (objNotNumericPattern.IsMatch(strToCheck))
                return true;

            return false;
        }

        public static bool IsHostNameValidWithDomainEx(String name)
        {
            string hname = name.Trim();
            string expression = "^(([a-z][0-9])|([0-9][a-z])|([a-z0-9][a-z0-9\\-]{1,2}[a-z0-9])|([a-z0-9][a-z0-9\\-](([a-z0-9\\-][a-z0-9])|([a-z0-9][a-z0-9\\-]))[a-z0-9\\-]*[a-z0-9]))\\.(com|my|org|net)\\.my$";

            Regex regex = new Regex(expression);
            if (regex.IsMatch(hname))
                return true;
            else
                return false;
        }

        public static bool IsHostNameValidWithDomain(String name)
        {
            string hname = name.Trim();

            string ALPHA = "[a-zA-Z]";
            string alphanum = "[a-zA-Z0-9]";
            string alphaOrDigitOrHyphen = "[a-zA-Z0-9\\-]*";
            // Each label starts and ends with a letter or digit. The final label must start with a
            // letter, so a dotted address is never taken as a host name here.
            string expression = "^((" + alphanum + "|" + alphanum + alphaOrDigitOrHyphen + alphanum + ")\\.)*(" + ALPHA + "|" + ALPHA + alphaOrDigitOrHyphen + alphanum + ")$";

            Regex regex = new Regex(expression);
            if (regex.IsMatch(hname))
                return true;
            else
                return false;
        }


        /**
         * validate a hostname
         * A valid hostname would be something on the lines of:
         * hostnameXXX ... where XXX is an int.
         * hostname is a string of alphaNumeric and "-" characters.
         *   string length can be at the max 253 chars.
         */
        public static bool IsHostNameValid(String name)
        {           
            // strip the name from any leading whitespace characters.
            string hname = name.Trim();
            // Length limit is 253 after trimming. Only letters, digits and hyphens are allowed, so
            // a dotted FQDN fails this check.
            if (String.IsNullOrEmpty(hname) || hname.Length > MaxSetupHostName)                
                return false;
            Regex regex = new Regex(@"^[-a-zA-Z0-9]+$");
            if (!regex.IsMatch(hname))
                return false;
            return true;
        }

        /**
         * validate a name for special characters.
         * This is mainly used for vm names and CSV names
         */
        public static bool IsVMNameValid(string name)
        {
            string hname = name.Trim();
            if (String.IsNullOrEmpty(hname))
                return false;
            Regex regex = new Regex(@"[\`\~\!\@\#\$\%\^\&\*\(\)\=\+\[\]\{\}\\\|\;\:\'\""\,\<\>\/\? ]+");
            if (regex.IsMatch(hname))
                return false;
            return true;
        }

        /**
         * validates a string to see if it is a valid ip4 address
         */
        public static bool IsValidIP4Address(string address)
        {
            address = address.Trim();
            if (address.Length == 0)
            {
                return false;
            }

            // the ip4 address is of the form DDD.DDD.DDD.DDD                             
            string expression = "([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])";
            string regularExpr = "^" + expression + "(\\." + expression + "){3}$";
            Regex regex = new Regex(regularExpr);
            if (regex.IsMatch(address))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /**
         * validate an IP4 hostname similar to IsValidIP4Hostname except: it allows a hostname that does not have the
         * domain name suffix.
         */
        public static bool IsValidIP4HostnameEx(string address)
        {
            if (!IsHostNameValid(address) && !IsValidIP4Address(address))
            {
                return false;
            }
            return true;
        }

        /**
         * Validates an address that is either an IP address or a hostname
         */
        public static bool IsValidIP4Hostname(string address)
        {
            if (!IsValidIP4Address(address) && !IsHostNameValidWithDomain(address))
            {
                return false;
            }
            return true;
        }

        /**
         * validates an IP4 hostname to see if it is resolvable (dns lookup is successful)
         * This method is mainly used in the FilerInput form and is named as it is because of the slow performance
         */
        public static bool IsValidIP4HostnameResolvable(string address)
        {
            if (IsValidIP4Hostname(address))
            {
                try
                {
                    Dns.GetHostEntry(address);
                }
                catch (SocketException)
                {
                    return false;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /**
        * returns true if both the new password provided is the same 
        */
        public static bool arePasswordsTheSame(string password, string passwordAgain)
        {
            // Both values are trimmed and compared with culture-aware string comparison.
            if (password.Trim().CompareTo(passwordAgain.Trim()) == 0)
            {
                return true;
            }
            return false;
        }

        /**
        * validates a cifs server name. 
        */
        public static bool isCifsServerNameValid(string name)
        {
            string hname = name.Trim();
            int length = hname.Length;

            // After trimming, the name must be 1 to 15 characters.
            if (length > CIFS_SERVER_NAME_LENGTH || length == 0)
            {
                return false;
            }

            // check for the special characters (chars in this set should not be present in the name)
            // "`" | "~" | "!" | "@" | "#" | "$" | "^" | "&" | "*" | "(" | ")" | "=" | "+" |
            // "[" | "]" | "{" | "}" | "|" | ";" | ":" | "'" | """ | "," | "<" | ">" | "/" | "%" | "?" | "\"            
            Regex regex = new Regex(@"[\`\~\!\@\#\$\^\&\*\(\)\=\+\[\]\{\}\|\;\:\'\""\,\<\>\/\%\?\\]+");
            if (regex.IsMatch(hname))
            {
                return false;
            }
            return true;
        }

        /**
        * validates an ascii name for alphanumerics
        */
        public static bool isCifsServerNameAlphaNumeric(string name)
        {            
            string hname = name.Trim();
            // After trimming, 1 to 15 ASCII letters or digits are allowed.
            Regex regex = new Regex("^[a-zA-Z0-9]{1,15}$");
            if (!regex.IsMatch(hname))
            {
                return false;
            }
            return true;
        }

        /**
         * useful to trim the domain from a system name
         */
        public static string TrimDomainFromSystemName(string fullName)
        {
            string[] tokens = fullName.Split(new char[] { '.' });
            return tokens[0];
        }

        /**
        * validates a cifs comment
        */
        public static bool IsCifsCommentValid(string comment)
        {
            int length = comment.Trim().Length;

            // An empty or all-whitespace comment is accepted; only the trimmed length is limited.
            if (length > CIFS_COMMENT_LENGTH)
            {
                return false;
            }

            return true;
        }

        /**
         * used to quickly check if an ipAddress is pingable or not
         * timeout is specified in ms.
         */
        public static bool IsIpPingable(IPAddress address, int timeout)
        {
            Ping pingSender = new Ping();
            // Send throws instead of returning a status when the address is null or the timeout is
            // negative.
            PingReply reply = pingSender.Send(address, timeout);
            if (reply.Status == IPStatus.Success)
            {
                return true;
            }
            return false;
        }

        /////****************************                         CSV             ********************************************//////
        /// <summary>
        /// to check if the path specified is volnume reparsepoint in CSV
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsCSVReparsepoint(string server, string path)
        {

            String default_CSV_path = GetDefaultCSVPath() + "Volume";
            // Directly under the default folder, only "Volume" followed by a number counts. For
            // example, "C:\ClusterStorage\Volume1" matches, while "C:\ClusterStorage\Volume" and
            // "C:\ClusterStorage\Volume1\x" do not.
            if (path.StartsWith(default_CSV_path))
            {
                string rest_str = path.Substring(default_CSV_path.Length, path.Length - default_CSV_path.Length);
                Regex regex = new Regex(@"^[-+]?[0-9]*\.?[0-9]+$");
                return regex.IsMatch(rest_str);
            }
            else
            {
                ClusterWrapper clusWrapper = new ClusterWrapper(server);
                List<ClusterCSVResource> csvResources = clusWrapper.GetClusterCSVResource(server);
                if (csvResources != null)
                {
                    foreach (ClusterCSVResource csvRes in csvResources)
                    {
                        // Otherwise any path that contains a CSV resource name, ignoring case,
                        // counts as a CSV reparse point.
                        if (path.ToLower().Contains(csvRes.strName.ToLower()))
                            return true;
                    }
                }
                else
                    throw new System.Exception("Failed to validate CSV Reparsepoint");
            }
            return false;
        }

        /// <summary>
        /// to check if the path specified is in ClusterStorage CSV
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsFolderContainsCSVReparsepoint(string path)
        {
            return path.ToLower().Contains("clusterstorage");
        }

        /// <summary>
        /// to get the default CSV path on a machine
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultCSVPath()
        {
            // Built from %SystemDrive%, for example "C:\ClusterStorage\", with a trailing
            // backslash that the prefix checks rely on.
            return String.Format("{0}\\{1}\\", Environment.ExpandEnvironmentVariables("%SystemDrive%"), "ClusterStorage");
        }

        public static bool IsFolderInCSVReparsepoint(string path)
        {
            string defaultCSVPath = GetDefaultCSVPath();
            // A case-insensitive prefix test, so the default CSV folder itself also matches.
            bool isSubFolderInCSV = path.StartsWith(defaultCSVPath, StringComparison.OrdinalIgnoreCase);

            return isSubFolderInCSV;
        }

        public static bool IsCSVReparsepointOrFolderInCSVReparsepoint(string server, string path)
        {
            string clusterName = string.Empty;
            List<string> cluster_nodes = new List<string>();
            ClusterWrapper clusterWrapper = new ClusterWrapper(server);
            bool bRet = clusterWrapper.IsClusterSystem(out clusterName, out cluster_nodes);

            // Both CSV checks run only on a cluster system; on a standalone server the result is
            // always false.
            if (bRet == true && (GeneralUtilities.IsCSVReparsepoint(server, path) || GeneralUtilities.IsFolderInCSVReparsepoint(path)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a PowerShell credential for the given user and password
        /// </summary>
        /// <param name="user"></param>
        /// <param name="password"></param>
        public static PSCredential GetPSCredential(string user, string password)
        {
            PSCredential pscred = null;
            using (Runspace myRunSpace = RunspaceFactory.CreateRunspace())
            {
                try
                {
                    if (myRunSpace != null)
                    {
                        myRunSpace.Open();
                        Pipeline pipeline = myRunSpace.CreatePipeline();
                        Command myCommand = new Command("ConvertTo-SecureString");
                        myCommand.Parameters.Add("String", password);
                        myCommand.Parameters.Add("AsPlainText");
                        myCommand.Parameters.Add("Force");
                        pipeline.Commands.Add(myCommand);
                        Collection<PSObject> psObject = pipeline.Invoke();
                        PipelineStateInfo state = pipeline.PipelineStateInfo;

                        pipeline.Dispose();

                        // Only a completed pipeline yields a credential, taken from the first
                        // result. Any other state throws after logging.
                        if (state.State == PipelineState.Completed)
                        {
                            PSObject result = psObject[0];
                            SecureString securePasswd = result.BaseObject as SecureString;
                            pscred = new PSCredential(user, securePasswd);
                        }
                        else
                        {
                            string error = string.Format("GetPSCredential invokation is incomplete for user {0}", user);
                            PelnetiaLogger.LogError(error, null, null);
                            throw new System.Exception(error);

                        }
                    }
                    else
                    {
                        string error = string.Format("GetPSCredential failed to create PSCredential for user {0}", user);
                        PelnetiaLogger.LogError(error, null, null);
                        throw new System.Exception(error);
                    }

                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogError(string.Format("GetPSCredential failed to create PSCredential for user {0} - ", user) + ex.Message, null, null);
                    throw ex;
                }
                finally
                {
                    if (myRunSpace != null)
                    {
                        myRunSpace.Close();
                        myRunSpace.Dispose();
                    }
                }
            }
            return pscred;
        }

        /// <summary>
        /// Converts a secure string back to a plain string
        /// </summary>
        /// <param name="secureString">the secure string to convert</param>
        /// <returns>the plain string, or an empty string when nothing is given</returns>
        public static string ConvertToUnsecureString(this SecureString secureString)
        {
            // Null maps to an empty string rather than an exception.
            if (secureString == null)
                return string.Empty;

            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                // The unmanaged copy is zeroed and freed even when PtrToStringUni throws.
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        /// <summary>
        /// Check if given string have a valid ISCSI Name
        /// </summary>
        /// <param name="name">string</param>
        /// <returns>true/false</returns>
        public static bool ValidateISCSIName(string name)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (string.IsNullOrEmpty(name))
                    return false;
                string trimedName = name.Trim();

                if (trimedName != string.Empty)
                {
                    // Prefixes are matched case-sensitively after trimming, so only lower-case
                    // "iqn." and "eui." names are routed to a validator.
                    if (trimedName.StartsWith(PrefixIQN))
                    {
                        return ValidateIQN(trimedName);
                    }
                    if (trimedName.StartsWith(PrefixEUI))
                    {
                        return ValidateEUI(trimedName);
                    }
                }
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Check if given string has a valid IQN Name
        /// </summary>
        /// <param name="initiatorName"></param>
        /// <returns>true/false</returns>
        private static bool ValidateIQN(string initiatorName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (string.IsNullOrEmpty(initiatorName))
                {
                    PelnetiaLogger.LogTrace("initiator is null or empty");
                    return false;
                }
                Regex regex = new Regex(RegExValidIqn, RegexOptions.IgnoreCase);
                // The pattern requires "iqn.yyyy-mm.tld.", which guarantees at least four
                // dot-separated tokens for the index checks below.
                if (regex.IsMatch(initiatorName))
                {
                    //split the initiator to get tokens
                    //check 1st token == iqn
                    String[] tokens = initiatorName.Split('.');

                    if (tokens.Length <= 0)
                    {
                        PelnetiaLogger.LogTrace("token length <= 0");
                        return false;
                    }

                    if (tokens[0].CompareTo(PrefixIQN) == 0)
                    {
                        int counter = tokens.Length - 1;

                        //fail if the tld is not proper com
                        if (tokens[counter].StartsWith("com") && tokens[counter].Length != 3)
                        {
                            PelnetiaLogger.LogTrace("token doesn't match com");
                            return false;
                        }

                        String[] prefixes = tokens[1].Split('-');
                        // if its not a Microsoft Prefix Name, it should be 'date'
                        if (tokens[2].Equals("com") && tokens[3].StartsWith("microsoft:"))
                        {
                            //lets check the prefix now
                            if (prefixes[0] == "1991" && prefixes[1] == "05")
                            {
                                return true;
                            }
                        }
                        else
                        {
                            try
                            {
                                DateTime now = System.DateTime.Now;
                                int year = Int32.Parse(prefixes[0]);
                                //if year is not between 1900 and current year.
                                //fail
                                //ie. an invalid year.
                                if (year < 1900 || year > now.Year)
                                {
                                    PelnetiaLogger.LogTrace("invalid year");
                                    return false;
                                }

                                //basic sanity check for month should be done aswell.
                                int month = Int32.Parse(prefixes[1]);
                                if (month < 1 || month > 12)
                                {
                                    PelnetiaLogger.LogTrace("invalid month");
                                    return false;
                                }
                                return true;
                            }
                            catch
                            {
                                PelnetiaLogger.LogTrace("caught exception");
                                return false;
                            }
                        }
                    }
                }
                PelnetiaLogger.LogTrace("returning false");
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Check if given string has a valid EUI Name
        /// </summary>
        /// <param name="initiatorName"></param>
        /// <returns>true/false</returns>
        private static bool ValidateEUI(string initiatorName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (string.IsNullOrEmpty(initiatorName))
                {
                    PelnetiaLogger.LogTrace("initiator is null or empty");
                    return false;
                }

                String[] tokens = initiatorName.Split('.');
                // Requires "eui." followed by exactly 16 hex digits, for example
                // "eui.0123456789ABCDEF". Anything after a second dot is ignored.
                if (tokens.Length > 1 && tokens[0].CompareTo(PrefixEUI) == 0)
                {
                    Regex regex = new Regex(RegExValidEui64, RegexOptions.IgnoreCase);
                    if (regex.IsMatch(tokens[1]))
                    {
                        return true;
                    }
                }
                PelnetiaLogger.LogTrace("initiator not eui or tokem match");
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// helper function for functions that deal with ints as args
        /// int.MinValue normally is used as a placeholder for not specified.
        /// </summary>
        /// <param name="sizeString"></param>
        /// <param name="baseSize"></param>
        /// <returns></returns>
        public static long ParseDataSize(string sizeString, long baseSize)
        {
            // An empty default unit means a number without a unit suffix is read as bytes.
            return ParseDataSize(sizeString, baseSize, string.Empty);
        }

        /// <summary>
        /// overload of ParseDataSize which parses a string specifying the data-size.
        /// </summary>
        /// <param name="sizeString"></param>
        /// <param name="baseSize"></param>
        /// <param name="defaultUnit"></param>
        /// <returns></returns>
        public static long ParseDataSize(string sizeString, long baseSize, string defaultUnit)
        {
            // The pattern accepts an optional sign, digits and dots, one unit letter (K, M, G, T,
            // P or %) in either case, and an optional trailing B. Anything else, an empty string
            // included, is rejected here with ArgumentException.
            Match match = sizeRegexDeltaPercent.Match(sizeString);
            if (!(match.Success))
            {
                throw new ArgumentException("Invalid size: " + sizeString);
            }
            double number = Convert.ToDouble(match.Groups["number"].ToString(), CultureInfo.InvariantCulture);
            string unit = match.Groups["unit"].ToString().ToUpperInvariant();
            // A bare number takes the caller's default unit. The two-argument overload passes an
            // empty default, so "4096" means 4096 bytes there. A null default with no unit in the
            // text throws at ToUpperInvariant.
            if (string.IsNullOrEmpty(unit))
            {
                unit = defaultUnit.ToUpperInvariant();
            }
            string prefix = match.Groups["prefix"].ToString();

            // Given modifiers and units, calculate a size in bytes
            long size = 0;
            // A percentage is taken of baseSize and truncated toward zero. For example, baseSize
            // 1000 with "-25%" gives 250 here, and the prefix step below turns it into 750.
            if (unit.Equals("%"))
            {
                size = (long)(baseSize * (number / 100.0));
            }
            else
            {
                size = GetSizeInBytes(number, unit);
            }

            // With "+" or "-" the result is relative to baseSize, so "+1G" on a 2 GiB base gives
            // 3221225472. With no sign the parsed size is returned as an absolute value and
            // baseSize is ignored. A "-" larger than the base yields a negative result.
            switch (prefix)
            {
                case "+":
                    size = baseSize + size;
                    break;
                case "-":
                    size = baseSize - size;
                    break;
                default:
                    if (unit.Equals("%"))
                    {
                        // a percentage is only accepted with a + or - prefix
                        throw new ArgumentException("Invalid size: " + sizeString);
                    }
                    break;
            }
            return size;
        }

        /// <summary>
        /// convert the input size to the specified unit and return the byte size
        /// </summary>
        /// <param name="size"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static long GetSizeInBytes(double size, string unit)
        {
            // Only upper-case single letters are scaled, and ParseDataSize upper-cases before
            // calling. Any other unit, empty included, leaves the value as bytes. For example, 1.5
            // with "M" gives 1572864.
            switch (unit)
            {
                case "K":
                    size *= KB;
                    break;
                case "M":
                    size *= MB;
                    break;
                case "G":
                    size *= GB;
                    break;
                case "T":
                    size *= TB;
                    break;
                case "P":
                    size *= PB;
                    break;
                default:
                    break;
            }
            // Convert.ToInt64 rounds to the nearest whole byte, with halves going to the even
            // neighbour. It throws OverflowException when the product exceeds the long range, for
            // example a few thousand "P".
            return Convert.ToInt64(size);
        }

        /// <summary>
        /// Get a list of drives with an assigned network share
        /// This can't be done with the usual methods because it only enumerates current drives
        /// </summary>
        /// <returns></returns>
        public static List<string> GetNetworkDrives(string host)
        {
            List<string> dataList = new List<string>();
            try
            {
                string scope;
                scope = WmiHelper.ScopeCimV2(host);

                string query = string.Format("SELECT * FROM Win32_NetworkConnection");

                using (ManagementObjectSearcher searcher = WmiHelper.GetSearcher(scope, query))
                {
                    // A null searcher is turned into an exception, which the catch below logs; an
                    // empty list is then returned.
                    if (searcher == null)
                    {
                        string errorMessage = string.Format("{0}{1}, {2}", Resources.SDResources.HYPERVVM_ERRORINGET_197, scope, query);
                        PelnetiaLogger.LogError(errorMessage, null, null);
                        throw new PelnetiaException(errorMessage);
                    }

                    using (ManagementObjectCollection collection = searcher.Get())
                    {
                        foreach (ManagementObject obj in collection)
                        using(obj)
                        {
                            string localPath = obj["LocalName"] as string;
                            if (!String.IsNullOrEmpty(localPath))
                            {
                                // Mapped drive names are normalised by PathUtils so they match the
                                // logical drive entries they are combined with.
                                dataList.Add(PathUtils.AddSlashForMountPointPath(localPath));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("exception caught"), ex, null);
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2, 3221488131, new[] { ex.Message });
            }
            return dataList;
        }
        /// <summary>
        /// get exception event all inner exity.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static System.Exception GetInnerException(System.Exception ex)
        {
            // Walks to the innermost exception; only its message is kept.
            if (ex.InnerException != null)
            {
                return GetInnerException(ex.InnerException);
            }

            string errorMsg = ex.Message; // getting original exception from remote Pipeline anvoke. 
            // When the message contains the PowerShell error splitter, only the text after it is
            // kept.
            int errorMsgStartIndex = errorMsg.IndexOf(Resources.SDResources.PS_COMMAND_ERROR_SPLITER, StringComparison.CurrentCultureIgnoreCase);
            if (errorMsgStartIndex >= 0)
            {
                errorMsgStartIndex = errorMsgStartIndex + Resources.SDResources.PS_COMMAND_ERROR_SPLITER.Length;
                errorMsg = errorMsg.Substring(errorMsgStartIndex, errorMsg.Length - errorMsgStartIndex);
            }
            // A plain Exception is returned, so the original type and stack trace are not kept.
            ex = new System.Exception(errorMsg);
            return ex;
        }

        public enum InitiatorValidationType
        {
            ///only apply regex
            regexonly,
            ///Check if present in current host
            hostvalidation,
        }
    }
}
