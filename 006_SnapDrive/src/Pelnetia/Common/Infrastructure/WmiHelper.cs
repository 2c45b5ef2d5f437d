/*
 * Builds WMI namespace paths and WQL query text for cluster, Hyper-V, storage and CIM data, opens
 * searchers over them, and answers questions about a host's Windows version, edition, service
 * pack, boot directory and virtual-machine model. Every query goes through GetSearcher, which
 * wraps GetManagementScope so each connection gets the same authentication and impersonation
 * settings and construction failures surface as PelnetiaException. Version, edition and
 * service-pack answers are cached per host in the shared static hostDataCache. Each check first
 * makes sure an entry exists, then returns a stored value if there is one, and otherwise queries
 * Win32_OperatingSystem and writes the result into that entry. Some queries store more than the
 * value asked for, such as the parsed version, so a later GetWindowsVersion call can be answered
 * from the cache. The host checks log failures and return false, an empty string or a version
 * value instead of throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
// ReSharper disable InconsistentNaming
    public class WmiHelper
    {
        /// <summary>
        /// Keyed by the host string exactly as callers pass it, using the default case-sensitive
        /// ordinal comparer, so "HV01" and "hv01" get separate entries. An empty string is a valid
        /// key and, through the Scope helpers, stands for the local machine. Nothing in this class
        /// removes an entry, so a value stored once is reused for the life of the process.
        /// </summary>
        public static ConcurrentDictionary<string, HostData> hostDataCache = new ConcurrentDictionary<string, HostData>();
        public static readonly int InvalidParameterError = 5;
        public const string PhysicalDisk = "Physical Disk";

        /// <summary>
        /// Per-host cache entry. Each nullable flag stays null until a WMI query sets it. A null
        /// flag makes the next check query again, while a stored true or false is returned without
        /// any WMI call.
        /// </summary>
        public class HostData
        {
            public bool? isWS2012R2, isWS2012, isWS2008R2, 
                isDataCenterEdition, //Don't use default values, else cached values will be lost
                isEnterpriseEdition, isStandardEdition, isWebEdition,
                isSP1, isSP2, isSP3;
            /// <summary>
            /// Parsed Win32_OperatingSystem Version. It is set by FetchWindowsSKUAndServicePack,
            /// IsWS2012R2, IsWS2012 and the WMI branch of IsWS2008R2, and read by
            /// GetWindowsVersion. It is stored as null when the version string does not parse.
            /// </summary>
            public Version version;
        }

        //WQL queries    
        public const string WqlCluster = "SELECT * FROM MSCLUSTER_CLUSTER";

        public const string WqlClusterNodes = "SELECT * FROM MSCLUSTER_NODE";

        /// <summary>
        /// The {0} placeholder takes a resource type and is filled with string.Format. The value
        /// lands verbatim inside single quotes, so it must not itself contain a quote; the same
        /// holds for every placeholder in these queries.
        /// </summary>
        public const string WqlShutdownActionClusterResource = "Select Name, State, PrivateProperties.VmID, PrivateProperties.ShutdownAction from MSCluster_Resource where type = '{0}'";

        public const string WqlPrivatePropertiesClusterResource = "Select Name, OwnerGroup, OwnerNode, PrivateProperties from MSCluster_Resource where type = '{0}'";

        public const string WqlNameClusterResource = "Select Name, State from MSCluster_Resource where type = '{0}'";

        public const string WqlVmIDClusterResource = "Select Name, PrivateProperties.VmID from MSCluster_Resource where type = '{0}'";

        /// <summary>
        /// Matches resources of either of the two types passed as {0} and {1}.
        /// </summary>
        public const string WqlClusterResource = "SELECT * FROM MSCLUSTER_RESOURCE WHERE Type = '{0}' OR Type = '{1}'";

        /// <summary>
        /// Name like '%{2}' is a WQL suffix match. With {2} = "VM1" it matches "Virtual Machine
        /// VM1", and also any other resource name ending in "VM1".
        /// </summary>
        public const string WqlClusterResourceForVM = "SELECT * FROM MSCLUSTER_RESOURCE WHERE (Type = '{0}' OR Type = '{1}') AND Name like '%{2}'";

        /// <summary>
        /// Unlike the other cluster-resource queries, the type is fixed in the text and {0} is a
        /// VmID compared for equality.
        /// </summary>
        public const string WqlShutdownActionClusterResourceForVM = "Select Name, State, PrivateProperties.VmID, PrivateProperties.ShutdownAction from MSCluster_Resource where Type = 'Virtual Machine' and PrivateProperties.VmID = '{0}'";

        /// <summary>
        /// Same suffix match on Name as WqlClusterResourceForVM, with the type in {0} and the name
        /// tail in {1}.
        /// </summary>
        public const string WqlVmIDClusterResourceForVM = "Select Name, PrivateProperties.VmID from MSCluster_Resource where type = '{0}' AND Name like '%{1}'";

        public const string WqlComputerSystemForDescription = "SELECT ElementName, Name, EnabledState FROM Msvm_ComputerSystem WHERE Description = '{0}'";

        public const string WqlComputerSystem = "SELECT ElementName, Name, EnabledState, Caption FROM Msvm_ComputerSystem";

        /// <summary>
        /// {0} appears twice, so one value is compared against both ElementName and Name, and a row
        /// matching either field is returned.
        /// </summary>
        public const string WqlComputerSystemForElement = "SELECT ElementName, Name, EnabledState, Caption FROM Msvm_ComputerSystem WHERE ElementName = '{0}' OR Name = '{0}'";

        #region WMI constants for Virtual Machines and Snapshots.
        //Virtual Machine and Snapshot related queries are first.

        //Query to get VM name or the guid value from VM snapshot name.
        public const string WqlVirtualSystemSettingDataForSnapshots = @"Select InstanceID, SystemName From MsVM_VirtualSystemSettingData Where Description = '{0}'";

        //we are using this queries to get the VM GUID from WS2012 R2. As SystemName is depreciated, we have used VirtualSystemIdentifier here.
        public const string WqlVirtualSystemSettingDataForSnapshotsInWS2012R2 = @"Select InstanceID, VirtualSystemIdentifier From MsVM_VirtualSystemSettingData Where Description = '{0}'";

        //Query to get details for a particular VHD.
        public const string WqlResourceAllocationSettingDataForVHD = "SELECT * FROM Msvm_ResourceAllocationSettingData WHERE ResourceSubType = '{0}'";

        /// <summary>
        /// Narrower projection of the query above, returning only InstanceID and Connection for
        /// rows whose subtype equals {0}.
        /// </summary>
        public const string WqlFilterResourceAllocationSettingDataForVHD = "SELECT InstanceID, Connection FROM Msvm_ResourceAllocationSettingData WHERE ResourceSubType = '{0}'";

        public const string WqlFilterResourceAllocationSettingDataForVHDPassThru = "SELECT InstanceID, Connection, ResourceSubType, HostResource FROM Msvm_ResourceAllocationSettingData WHERE ResourceSubType = '{0}' OR ResourceSubType = '{1}'";
        
        /// <summary>
        /// Same subtype filter as the resource query above, but against
        /// Msvm_StorageAllocationSettingData and also reading PersistentReservationsSupported.
        /// </summary>
        public const string WqlFilterStorageAllocationSettingDataForVHDPassThru = "SELECT InstanceID, Connection, ResourceSubType, HostResource, PersistentReservationsSupported FROM Msvm_StorageAllocationSettingData WHERE ResourceSubType = '{0}' OR ResourceSubType = '{1}'";

        //Query to get details about the VHDs and HBAs related/mapped to particular vm
        public const string WqlResourceAllocationSettingDataForVM = "SELECT * FROM Msvm_ResourceAllocationSettingData WHERE ResourceSubType = '{0}' and InstanceID like '%{1}%'";

        //Query to get  details about the VHDs and HBAs related/mapped to particular vm
        public const string WqlResourceAllocationSettingDataForVMPassThru = "SELECT * FROM Msvm_ResourceAllocationSettingData WHERE ResourceSubType = '{0}' OR ResourceSubType = '{1}' and InstanceID like '%{2}%'";

        //Query to get details about the LUNs and HBAs related/mapped to particular vm
        public const string WqlStorageAllocationSettingDataForVMPassThru = @"SELECT * FROM Msvm_StorageAllocationSettingData WHERE ResourceSubType = '{0}' OR ResourceSubType = '{1}' and InstanceID like '%{2}%'";

        //Query to get details for a particular AHBAs.
        public const string WqlFilterResourceAllocationSettingDataForVM = "SELECT InstanceID, Connection FROM Msvm_ResourceAllocationSettingData WHERE ResourceSubType = '{0}' and InstanceID like '%{1}%'";

        //Query to get Snapshot root for a particular VM.
        public const string WqlVirtualSystemGlobalSettingDataForElement = "Select * from Msvm_VirtualSystemGlobalSettingData Where ElementName = '{0}'";

        //Queries to get Snapshot root for a particular VM in all the different OS flavours.
        public const string WqlVirtualSystemGlobalSettingData = "Select InstanceId, SnapshotDataRoot, ExternalDataRoot from Msvm_VirtualSystemGlobalSettingData";
        /// <summary>
        /// Counterpart of the query above against MSVM_VirtualSystemSettingData, reading
        /// ConfigurationDataRoot in place of ExternalDataRoot.
        /// </summary>
        public const string WqlVirtualSystemSettingData = "Select InstanceId, SnapshotDataRoot, ConfigurationDataRoot from MSVM_VirtualSystemSettingData";

        //Query to get Snapshot root for all Virtual machines in all the different OS flavours.
        public const string WqlVirtualSystemGlobalSettingDataForVM = "Select InstanceId, SnapshotDataRoot, ExternalDataRoot from Msvm_VirtualSystemGlobalSettingData WHERE InstanceID like '%{0}%'";
        /// <summary>
        /// InstanceID like '%{0}%' keeps rows whose InstanceID contains the value anywhere, not
        /// only at an end.
        /// </summary>
        public const string WqlVirtualSystemSettingDataForVM = "Select InstanceId, SnapshotDataRoot, ConfigurationDataRoot from MSVM_VirtualSystemSettingData WHERE InstanceID like '%{0}%'";
        #endregion

        public const string WqlClusterSharedVolume = "SELECT Name, VolumeName FROM MSCluster_ClusterSharedVolume";

        public const string WqlWin32Volume = "SELECT Name, DeviceID FROM Win32_Volume";

        /// <summary>
        /// Used by the OS-version and SKU checks below, each of which reads only the first row
        /// returned.
        /// </summary>
        public const string WqlWin32OperatingSystem = "SELECT * FROM  Win32_OperatingSystem";

        public const string WqlWin32LogicalDisk = "SELECT Caption FROM Win32_LogicalDisk";

        public const string WqlIscsiSession = "SELECT * FROM MSFT_iSCSISession";

        public const string WqlMSiSCSIInitiator_SessionClass = "SELECT * FROM MSiSCSIInitiator_SessionClass";

        public const string WqlMSFC_FibrePortHBAAttributes = "SELECT * FROM MSFC_FibrePortHBAAttributes";

        //WQLs for Target Info
        public const string WqlMSFT_iSCSISession = "SELECT * FROM MSFT_iSCSISession";

        /// <summary>
        /// Filters sessions by the exact TargetNodeAddress given in {0}.
        /// </summary>
        public const string WqlMSFT_iSCSISessionForTargetNodeAddress = "SELECT * FROM MSFT_iSCSISession WHERE TargetNodeAddress = '{0}'";

        public const string WqlMSFT_iSCSITargetPortal = "SELECT * FROM MSFT_iSCSITargetPortal";

        public const string WqlMSFT_iSCSITargetToiSCSITargetPortal = "SELECT * FROM MSFT_iSCSITargetToiSCSITargetPortal";

        //Get BIOS ID
        public const string WqlGetBiosId = "select IdentifyingNumber from Win32_ComputerSystemProduct";

        //Get the Boot Configuration
        public const string WqlGetBootConfiguration = "SELECT BootDirectory FROM  Win32_BootConfiguration";

        //WQLs for DSM MPIO
        public const string WqlDsmQueryLBPolicy = "SELECT InstanceName, LoadBalancePolicy FROM DSM_QueryLBPolicy_V2";

        public const string Win32_NetworkConnection = "SELECT * FROM Win32_NetworkConnection";

        public const string win32_computersystem = "SELECT * FROM Win32_ComputerSystem";

        /// <summary>
        /// Win32_LogicalDisk DriveType code that GetSharePathFromNetworkDrive compares against to
        /// pick out network drives.
        /// </summary>
        private const int DRIVE_TYPE_NETWORK = 4;

        //Namespace scopes

        public const string localScopeCimV2 = @"root\CIMV2";

        /// <summary>
        /// A null or empty host selects the local namespace. Otherwise the host is formatted into
        /// remoteScopeCimV2, so "HV01" gives \\HV01\root\CIMV2.
        /// </summary>
        public static string ScopeCimV2(string host)
        {
            return string.IsNullOrEmpty(host) ? localScopeCimV2
                                              : string.Format(remoteScopeCimV2, host);
        }

        /// <summary>
        /// {0} receives the host name from ScopeCimV2; the other remote templates below are filled
        /// the same way by their helpers.
        /// </summary>
        public const string remoteScopeCimV2 = @"\\{0}\root\CIMV2";

        public const string localScopeCluster = @"root\MSCluster";

        /// <summary>
        /// Same selection rule as ScopeCimV2, applied to the failover-cluster namespace: "HV01"
        /// gives \\HV01\root\MSCluster.
        /// </summary>
        public static string ScopeCluster(string host)
        {
            return string.IsNullOrEmpty(host) ? localScopeCluster
                                              : string.Format(remoteScopeCluster, host);
        }

        public const string remoteScopeCluster = @"\\{0}\root\MSCluster";

        public const string localScopeVirtualization = @"root\virtualization";

        public const string localScopeVirtualizationV2 = @"root\virtualization\v2";

        /// <summary>
        /// Picks the Hyper-V namespace by OS version. When IsWS2012R2 reports true, the v2
        /// namespace is used; otherwise it is the older root\virtualization. IsWS2012R2 is true for
        /// any major version above 6, so a host reporting 10.0 also gets
        /// \\HV01\root\virtualization\v2. The answer is cached per host, so only the first call for
        /// a host costs a WMI round trip. A failed lookup yields false and the older namespace.
        /// </summary>
        public static string ScopeVirtualization(string host)
        {
            // An empty host is still passed to IsWS2012R2, where it is a cache key of its own and
            // queries the local machine through ScopeCimV2.
            if (string.IsNullOrEmpty(host))
            {
                if (IsWS2012R2(host))
                    return localScopeVirtualizationV2;
                else
                    return localScopeVirtualization;
            }
            else
            {
                if (IsWS2012R2(host))
                    return string.Format(remoteScopeVirtualizationV2, host);
                else
                    return string.Format(remoteScopeVirtualization, host);
            }
        }

        public const string remoteScopeVirtualization = @"\\{0}\root\virtualization";

        /// <summary>
        /// The v2 template that ScopeVirtualization fills for remote hosts that IsWS2012R2 reports
        /// true.
        /// </summary>
        public const string remoteScopeVirtualizationV2 = @"\\{0}\root\virtualization\v2";

        public const string localScopeStorageManagement = @"root\Microsoft\Windows\Storage";

        /// <summary>
        /// Same selection rule as ScopeCimV2, applied to the storage-management namespace.
        /// </summary>
        public static string ScopeStorageManagement(string host)
        {
            return string.IsNullOrEmpty(host) ? localScopeStorageManagement
                                              : string.Format(remoteScopeStorageManagement, host);
        }

        public const string remoteScopeStorageManagement = @"\\{0}\root\Microsoft\Windows\Storage";

        public const string localScopeWmi = @"root\wmi";

        /// <summary>
        /// Same selection rule as ScopeCimV2, applied to root\wmi, where the Fibre Channel, iSCSI
        /// initiator and DSM load-balance classes above are queried.
        /// </summary>
        public static string ScopeWmi(string host)
        {
            return string.IsNullOrEmpty(host) ? localScopeWmi
                                              : string.Format(remoteScopeWmi, host);
        }

        public const string remoteScopeWmi = @"\\{0}\root\wmi";

        /// <summary>
        /// Turns a namespace path from the Scope helpers into a ManagementScope. A null or empty
        /// path gives a default ManagementScope with no custom options. Otherwise the connection
        /// requests PacketPrivacy, which signs and encrypts each packet, and Impersonate, so the
        /// provider acts with the caller's identity. The scope is only built here, and the host is
        /// contacted when a query runs, so an unreachable host fails later rather than in this
        /// method.
        /// </summary>
        public static ManagementScope GetManagementScope(string scope)
        {
            try
            {
                PelnetiaLogger.LogTrace(string.Format("scope: {0}", scope));

                if (string.IsNullOrEmpty(scope))
                    return new ManagementScope();

                var options = new ConnectionOptions();
                options.Authentication = AuthenticationLevel.PacketPrivacy;
                options.Impersonation = ImpersonationLevel.Impersonate;

                var managementScope = new ManagementScope(scope, options);
                return managementScope;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(String.Format("WmiHelper::GetManagementScope: caught exception scope '{0}'.", scope), ex);
                // Wraps every failure in PelnetiaException so callers deal with a single exception
                // type.
                throw new PelnetiaException(ex);
            }

        }

        /// <summary>
        /// Every query in this class is built through here, so each searcher carries the options
        /// set by GetManagementScope. It either returns a new searcher or throws PelnetiaException.
        /// No query runs until the caller calls Get on the result, and the caller is responsible
        /// for disposing it.
        /// </summary>
        public static ManagementObjectSearcher GetSearcher(string scope, string query)
        {
            try
            {
                PelnetiaLogger.LogTrace(string.Format("query: {0}", query));

                var managementObjectSearcher = new ManagementObjectSearcher(WmiHelper.GetManagementScope(scope), new ObjectQuery(query));
                return managementObjectSearcher;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(String.Format("WmiHelper::GetSearcher: caught exception scope '{0}' query '{1}'", scope, query), ex);
                throw new PelnetiaException(ex);
            }
        }

        /// <summary>
        /// Gets the actual share path from a drive letter
        /// </summary>
        /// <param name="networkDrive">The network drive to get the share path of</param>
        /// <returns>the share path assigned to the drive.  String.Empty if there is an error</returns>
        /// <remarks>
        /// WMI method.
        /// </remarks>
        public static string GetSharePathFromNetworkDrive(string networkDrive)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // A ManagementObject given only a path binds to the local default namespace, so
                // this looks up drives on the local machine; drive "Z:" becomes the object path
                // Win32_LogicalDisk='Z:'. Reading the first property fetches the instance, and
                // that is where a missing drive raises ManagementException.
                var disk = new ManagementObject();
                disk.Path = new ManagementPath(string.Format(@"Win32_LogicalDisk='{0}'", networkDrive));
                // Only DriveType 4 is treated as a network drive. For such a drive, ProviderName
                // holds the share the letter is mapped to, for example \\server\share.
                if (Convert.ToUInt32(disk["DriveType"]) == DRIVE_TYPE_NETWORK)
                {
                    return (Convert.ToString(disk["ProviderName"]));
                }
            }
            catch (ManagementException ex)
            {
                PelnetiaLogger.LogError(string.Format("Management Exception getting share path for drive '{0}'", networkDrive), ex);
                return String.Empty;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("System Exception getting share path for drive '{0}'", networkDrive), ex);
                return String.Empty;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            // Reached for drives that exist but are not network drives, such as a local fixed
            // disk.
            return String.Empty;
        }

        /// <summary>
        /// Reads the first Win32_OperatingSystem row for the host and writes the edition flags,
        /// service-pack flags and version into its hostDataCache entry. It returns nothing, so
        /// callers read the entry afterwards. Every exception is logged and swallowed, which leaves
        /// any flag not yet written as null.
        /// </summary>
        private static void FetchWindowsSKUAndServicePack(string host)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                // ContainsKey followed by TryAdd can race between threads. In that case TryAdd
                // returns false for the losing thread, and both threads read back the single
                // stored instance through the indexer, so all writers share one HostData. The same
                // pattern is repeated in each check below.
                if (!hostDataCache.ContainsKey(host))
                {
                    hostDataCache.TryAdd(host, new HostData());
                }
                var data = hostDataCache[host];

                var machine = ScopeCimV2(host);
                // With no arguments and no placeholders in the text, String.Format returns the
                // query unchanged.
                var availavilitySource = String.Format(WqlWin32OperatingSystem);
                PelnetiaLogger.LogTrace(string.Format("FetchWindowsSKUAndServicePack: query = '{0}'", availavilitySource));
                var wmiSearch = GetSearcher(machine, availavilitySource);
                if (wmiSearch == null)
                {
                    var errorMsg = SDResources.HYPERVVM_ERRORINGET_197 +
                                    machine + "', '" + availavilitySource + "')";
                    PelnetiaLogger.LogError(string.Format(errorMsg));
                    throw new PelnetiaException(errorMsg);
                }
                else
                {
                    ManagementObjectCollection os = wmiSearch.Get();

                    foreach (ManagementObject obj in os)
                    {
                        // OperatingSystemSKU is compared as text, so a numeric value of 8 is read
                        // as "8".
                        string oSku = Convert.ToString(obj["OperatingSystemSKU"]);

                        // Edition flags are written as a group: the matching flag is set to true
                        // and the other three to false, so all four are non-null together. An SKU
                        // outside these values leaves all four flags unchanged.
                        if (oSku == "8")
                        {
                            data.isDataCenterEdition = true;
                            data.isEnterpriseEdition = data.isStandardEdition = data.isWebEdition = false;
                        }
                        else if (oSku == "7")
                        {
                            data.isStandardEdition = true;
                            data.isDataCenterEdition = data.isWebEdition = data.isEnterpriseEdition = false;
                        }
                        else if (oSku == "4" || oSku == "10")
                        {
                            data.isEnterpriseEdition = true;
                            data.isDataCenterEdition = data.isStandardEdition = data.isWebEdition = false;
                        }
                        else if (oSku == "17")
                        {
                            data.isWebEdition = true;
                            data.isDataCenterEdition = data.isStandardEdition = data.isEnterpriseEdition = false;
                        }

                        string sp = Convert.ToString(obj["CSDVersion"]);  //Service Pack 1

                        // This is a case-insensitive exact match on CSDVersion. Unlike the edition
                        // flags, every row read sets all three service-pack flags, so after one
                        // successful read they are never null again.
                        if (string.Equals(sp, "Service Pack 1", StringComparison.OrdinalIgnoreCase))
                        {
                            data.isSP1 = true;
                            data.isSP2 = data.isSP3 = false;
                        }
                        else if (string.Equals(sp, "Service Pack 2", StringComparison.OrdinalIgnoreCase))
                        {
                            data.isSP2 = true;
                            data.isSP1 = data.isSP3 = false;
                        }
                        else if (string.Equals(sp, "Service Pack 3", StringComparison.OrdinalIgnoreCase))
                        {
                            data.isSP3 = true;
                            data.isSP1 = data.isSP2 = false;
                        }
                        else
                        {
                            data.isSP1 = data.isSP2 = data.isSP3 = false; //No service pack/Just installed, Service pack 4 or later
                        }

                        Version version = null;
                        // obj["Version"] is converted with ToString, so a missing Version property
                        // throws here and is caught below, leaving data.version as it was. A
                        // string that does not parse stores null.
                        Version.TryParse(obj["Version"].ToString(), out version);
                        data.version = version;
                        break; //Only one item. Fetch 1 and exit
                    }
                }
            }
            catch (Exception exp)
            {
                PelnetiaLogger.LogError(exp);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns the cached flag for the host or, on first use, fills it through IsBooleanFetch.
        /// The result is false when the SKU is not "8" or when the lookup failed. A SKU outside the
        /// four handled groups leaves the flag null, so every later call queries again.
        /// </summary>
        public static bool IsDataCenterEdition(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (!hostDataCache.ContainsKey(host))
                {
                    hostDataCache.TryAdd(host, new HostData());
                }
                var data = hostDataCache[host];
                // data is the cached instance itself, so passing its field by ref lets
                // IsBooleanFetch see the value that FetchWindowsSKUAndServicePack writes into the
                // same object.
                return IsBooleanFetch(ref data.isDataCenterEdition, host, "isDataCenterEdition");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Shared by the edition and service-pack checks. A non-null value is returned as is.
        /// Otherwise FetchWindowsSKUAndServicePack runs and the same field, reached through the
        /// ref, is read again. If the fetch did not set it, GetValueOrDefault turns the null into
        /// false without storing that false. For example, an unrecognized SKU yields false on each
        /// call and triggers a fresh query every time.
        /// </summary>
        private static bool IsBooleanFetch(ref bool? valueToFetch, string host, string logMessage)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (valueToFetch != null)
                {
                    return valueToFetch.Value;
                }
                FetchWindowsSKUAndServicePack(host);
            }
            catch (Exception exp)
            {
                PelnetiaLogger.LogError(string.Format("{0}: exception caught {1}", logMessage, exp));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return valueToFetch.GetValueOrDefault();
        }

        /// <summary>
        /// Same pattern as IsDataCenterEdition; true only after a row reporting SKU "7".
        /// </summary>
        public static bool IsStandardEdition(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (!hostDataCache.ContainsKey(host))
                {
                    hostDataCache.TryAdd(host, new HostData());
                }
                var data = hostDataCache[host];
                return IsBooleanFetch(ref data.isStandardEdition, host, "isStandardEdition");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Same pattern as IsDataCenterEdition; true only after a row reporting SKU "4" or "10".
        /// </summary>
        public static bool IsEnterpriseEdition(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (!hostDataCache.ContainsKey(host))
                {
                    hostDataCache.TryAdd(host, new HostData());
                }
                var data = hostDataCache[host];
                return IsBooleanFetch(ref data.isEnterpriseEdition, host, "isEnterpriseEdition");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Same pattern as IsDataCenterEdition; true only when CSDVersion read "Service Pack 1",
        /// ignoring case.
        /// </summary>
        public static bool IsSP1(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (!hostDataCache.ContainsKey(host))
                {
                    hostDataCache.TryAdd(host, new HostData());
                }
                var data = hostDataCache[host];
                return IsBooleanFetch(ref data.isSP1, host, "isSP1");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Same pattern as IsSP1, matching "Service Pack 2".
        /// </summary>
        public static bool IsSP2(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (!hostDataCache.ContainsKey(host))
                {
                    hostDataCache.TryAdd(host, new HostData());
                }
                var data = hostDataCache[host];
                return IsBooleanFetch(ref data.isSP2, host, "isSP2");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Same pattern as IsSP1, matching "Service Pack 3". Any other text, including an empty
        /// one, stores false for all three service-pack flags.
        /// </summary>
        public static bool IsSP3(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (!hostDataCache.ContainsKey(host))
                {
                    hostDataCache.TryAdd(host, new HostData());
                }
                var data = hostDataCache[host];
                return IsBooleanFetch(ref data.isSP3, host, "isSP3");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Answers from the cache when isWS2012R2 is set. Otherwise it reads the first
        /// Win32_OperatingSystem row, stores the parsed version and sets the flag from the major
        /// and minor numbers. On failure the error is logged, the flag stays null and false is
        /// returned, so the next call retries.
        /// </summary>
        public static bool IsWS2012R2(string host)
        {
            PelnetiaLogger.LogBeginFunction();

            // The cache entry is fetched before the try block so that its flag can still be read
            // after a failure inside it.
            if (!hostDataCache.ContainsKey(host))
            {
                hostDataCache.TryAdd(host, new HostData());
            }
            var data = hostDataCache[host];
            try
            {
                if (data.isWS2012R2 != null && data.isWS2012R2.HasValue)
                {
                    return data.isWS2012R2.Value;
                }

                int major = 0, minor = 0;
                var machine = ScopeCimV2(host);
                var availavilitySource = String.Format(WqlWin32OperatingSystem);
                PelnetiaLogger.LogTrace(string.Format("IsWS2012R2: query = '{0}'", availavilitySource));
                var wmiSearch = GetSearcher(machine, availavilitySource);
                if (wmiSearch == null)
                {
                    var errorMsg = SDResources.HYPERVVM_ERRORINGET_197 +
                                    machine + "', '" + availavilitySource + "')";
                    PelnetiaLogger.LogError(string.Format(errorMsg));
                    throw new PelnetiaException(errorMsg);
                }
                else
                {
                    var os = wmiSearch.Get();

                    foreach (ManagementObject obj in os)
                    {
                        var versionString = Convert.ToString(obj["Version"]);
                        Version version = null;
                        Version.TryParse(versionString, out version);
                        data.version = version;

                        // Major and minor come from splitting the raw string. A string with fewer
                        // than two parts leaves both at 0, which stores false. int.Parse throws on
                        // a non-numeric part, and the catch below then leaves the flag null.
                        var parts = versionString.Split('.');
                        if (parts.Length >= 2)
                        {
                            major = int.Parse(parts[0]);
                            minor = int.Parse(parts[1]);
                        }

                        // True for 6.3 and for any major above 6: "6.3.9600" and "10.0.17763" give
                        // true, while "6.2.9200" gives false.
                        data.isWS2012R2 =
                            ((major > 6) ||
                            ((major == 6) && (minor == 3)));

                        break; //only the first record 
                    }
                }
            }
            catch (Exception exp)
            {
                PelnetiaLogger.LogError(string.Format("IsWS2012R2: exception caught"), exp);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return data.isWS2012R2.GetValueOrDefault();
        }

        /// <summary>
        /// Same flow and caching as IsWS2012R2, but tests minor 2 and uses its own isWS2012 flag.
        /// The two checks therefore each query the host once until each has stored its own answer.
        /// </summary>
        public static bool IsWS2012(string host)
        {
            PelnetiaLogger.LogBeginFunction();

            if (!hostDataCache.ContainsKey(host)) {
                hostDataCache.TryAdd(host, new HostData());
            }
            var data = hostDataCache[host];

            try
            {
                if (data.isWS2012 != null && data.isWS2012.HasValue)
                {
                    return data.isWS2012.Value;
                }

                int major = 0, minor = 0;
                var machine = ScopeCimV2(host);
                var availavilitySource = String.Format(WqlWin32OperatingSystem);
                PelnetiaLogger.LogTrace(string.Format("IsWS2012: query = '{0}'", availavilitySource));
                var wmiSearch = GetSearcher(machine, availavilitySource);
                if (wmiSearch == null)
                {
                    var errorMsg = SDResources.HYPERVVM_ERRORINGET_197 +
                                    machine + "', '" + availavilitySource + "')";
                    PelnetiaLogger.LogError(string.Format(errorMsg));
                    throw new PelnetiaException(errorMsg);
                }
                else
                {
                    var os = wmiSearch.Get();

                    foreach (ManagementObject obj in os)
                    {
                        var versionString = Convert.ToString(obj["Version"]);
                        Version version = null;
                        Version.TryParse(versionString, out version);
                        data.version = version;

                        var parts = versionString.Split('.');
                        if (parts.Length >= 2)
                        {
                            major = int.Parse(parts[0]);
                            minor = int.Parse(parts[1]);
                        }

                        // "6.2.9200" gives true, "6.3.9600" gives false because minor is 3, and
                        // "10.0" gives true through the major test.
                        data.isWS2012 =
                            ((major > 6) ||
                            ((major == 6) && (minor == 2)));

                        break; //only the first record 
                    }
                }
            }
            catch (Exception exp)
            {
                PelnetiaLogger.LogError(string.Format("IsWS2012: exception caught"), exp);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return data.isWS2012.GetValueOrDefault();
        }

        /// <summary>
        /// Reads the first IdentifyingNumber of Win32_ComputerSystemProduct on this machine and
        /// passes the length of VMWareBIOSPrefix, seven characters, as the start to SafeSubstring.
        /// The value is not checked for that prefix first, so the cut is made by length on any
        /// value. A failure returns whatever bios held at that point: empty if the query failed, or
        /// the untrimmed value if the cut failed.
        /// </summary>
        public static string GetVMWareGuestBIOSUUID()
        {
            var bios = string.Empty;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // WMI query
                var machine = ScopeCimV2(Environment.MachineName);
                var availavilitySource = string.Format(WqlGetBiosId);
                using (var wmiSearch = GetSearcher(machine, availavilitySource))
                {
                    if (null == wmiSearch)
                    {
                        PelnetiaLogger.LogError(string.Format("Failed to get BIOS UUID. [{0}] failed", availavilitySource));
                        return string.Empty;
                    }
                    else
                    {
                        var os = wmiSearch.Get();

                        foreach (ManagementBaseObject obj in os)
                        {
                            bios = Convert.ToString(obj["IdentifyingNumber"]);
                            break; //Only one item. Fetch one and exit
                        }
                    }
                }
                bios = bios.SafeSubstring(VMWareBIOSPrefix.Length); // get the uuid from mgmt query output
                PelnetiaLogger.LogTrace(String.Format("BIOS UUID {0}", bios));
                return bios;
            }
            catch (Exception exp)
            {
                PelnetiaLogger.LogError(string.Format("Failed to determine BIOS UUID"), exp);
                 return bios;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        private const string VMWareBIOSPrefix = "VMWare-";

        /// <summary>
        /// Determines whether the current OS instance is vmware vm.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is vmware model]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsVmwareModel()
        {
            var model = string.Empty;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // WMI query
                var machine = ScopeCimV2(Environment.MachineName);
                var availavilitySource = string.Format(win32_computersystem);
                using (var wmiSearch = GetSearcher(machine, availavilitySource))
                {
                    if (null == wmiSearch)
                    {
                        PelnetiaLogger.LogError(string.Format("Failed to get model of computer system. [{0}] failed", availavilitySource));
                        return false;
                    }
                    else
                    {
                        var os = wmiSearch.Get();

                        foreach (ManagementBaseObject obj in os)
                        {
                            model = Convert.ToString(obj["Model"]);
                            break; //Only one item. Fetch one and exit
                        }
                    }
                }
                if (!string.IsNullOrEmpty(model))
                {
                    PelnetiaLogger.LogTrace(String.Format("Model: {0}", model));
                    if (model.CaseInsensitiveContains("vmware"))
                    {
                        PelnetiaLogger.LogTrace("model=vmware");
                        return true;
                    }
                }
                PelnetiaLogger.LogTrace("Not vmware vm");
                return false;
            }
            catch (Exception exp)
            {
                PelnetiaLogger.LogError(string.Format("Failed to determine computer system model"), exp);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Has two paths. When host equals Environment.MachineName, ignoring case, the version
        /// comes from Environment.OSVersion without WMI, and only exactly 6.1 counts. For any other
        /// host, including an empty string, the first Win32_OperatingSystem row is read, and 6.1 or
        /// any major above 6 counts. The result is cached in isWS2008R2 either way.
        /// </summary>
        public static bool IsWS2008R2(string host)
        {
            PelnetiaLogger.LogBeginFunction();

            if (!hostDataCache.ContainsKey(host)) {
                hostDataCache.TryAdd(host, new HostData());
            }
            var data = hostDataCache[host];

            try
            {
                if (data.isWS2008R2 != null && data.isWS2008R2.HasValue)
                {
                    return data.isWS2008R2.Value;
                }

                // Only this local branch leaves data.version untouched.
                if (string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                {
                    var version = Environment.OSVersion.Version;
                    data.isWS2008R2 = ((version.Major == 6) && (version.Minor == 1));
                }
                else
                {
                    int major = 0, minor = 0;
                    var machine = ScopeCimV2(host);
                    var availavilitySource = String.Format(WqlWin32OperatingSystem);
                    PelnetiaLogger.LogTrace(string.Format("isWS2008R2: query = '{0}'", availavilitySource));
                    var wmiSearch = GetSearcher(machine, availavilitySource);
                    if (wmiSearch == null)
                    {
                        var errorMsg = SDResources.HYPERVVM_ERRORINGET_197 +
                                        machine + "', '" + availavilitySource + "')";
                        PelnetiaLogger.LogError(string.Format(errorMsg));
                        throw new PelnetiaException(errorMsg);
                    }
                    else
                    {
                        var os = wmiSearch.Get();

                        foreach (ManagementObject obj in os)
                        {
                            var versionString = Convert.ToString(obj["Version"]);
                            Version version = null;
                            Version.TryParse(versionString, out version);
                            data.version = version;

                            var parts = versionString.Split('.');
                            if (parts.Length >= 2)
                            {
                                major = int.Parse(parts[0]);
                                minor = int.Parse(parts[1]);
                            }

                            // "6.1.7601" and "10.0.17763" give true; "6.0.6002" gives false.
                            data.isWS2008R2 =
                                ((major > 6) ||
                                ((major == 6) && (minor == 1)));

                            break; //only the first record 
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                PelnetiaLogger.LogError(string.Format("IsWS2008R2: exception caught"), exp);
            }
            finally
            {
                // The finally block also runs on the early cached return, so every call logs the
                // flag it is about to return.
                PelnetiaLogger.LogTrace(String.Format("is WS2008R2? {0} on host {1}",data.isWS2008R2.GetValueOrDefault() ? "true" : "false", host));
                PelnetiaLogger.LogEndFunction();
            }
            return data.isWS2008R2.GetValueOrDefault();
        }

        /// <summary>
        /// Returns the cached version when present, including one stored earlier by IsWS2012R2,
        /// IsWS2012 or the WMI branch of IsWS2008R2. Otherwise it runs
        /// FetchWindowsSKUAndServicePack, which fills version along with the edition and
        /// service-pack flags. That method logs and swallows its own errors, so after a failed or
        /// empty query this returns the still-null data.version rather than the local fallback at
        /// the end.
        /// </summary>
        public static Version GetWindowsVersion(string host)
        {
            PelnetiaLogger.LogBeginFunction();

            if (!hostDataCache.ContainsKey(host)) {
                hostDataCache.TryAdd(host, new HostData());
            }
            var data = hostDataCache[host];

            if (data.version != null)
            {
                return data.version;
            }
            try
            {
                FetchWindowsSKUAndServicePack(host);
                return data.version;
            }
            catch (Exception exp)
            {
                PelnetiaLogger.LogError(string.Format("OSVersion : exception caught {1} , returning default", exp));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return Environment.OSVersion.Version; //default = current machine
        }

        /// <summary>
        /// Determines whether is boot or system disk the specified disk.
        /// </summary>
        /// <param name="disk">The disk.</param>
        /// <param name="host">The host.</param>
        /// <returns>
        ///   <c>true</c> if is boot or system disk the specified disk; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsBootOrSystemDisk(string disk, string host)
        {
            var ret = false;
            try
            {
                // WMI query
                var machine = ScopeCimV2(host);
                var availavilitySource = String.Format(WqlGetBootConfiguration);
                using (var wmiSearch = GetSearcher(machine, availavilitySource))
                {
                    if (wmiSearch == null)
                    {
                        var errorMsg = SDResources.HYPERVVM_ERRORINGET_197 +
                                        machine + "', '" + availavilitySource + "')";
                        PelnetiaLogger.LogError(string.Format(errorMsg));
                        throw new PelnetiaException(errorMsg);
                    }
                    else
                    {
                        // The result collection is disposed in the finally below, separately from
                        // the searcher, which the using block disposes.
                        var wmiQuery = wmiSearch.Get();
                        try
                        {
                            foreach (ManagementObject obj in wmiQuery)
                            {
                                var bootDirectory = Convert.ToString(obj["BootDirectory"]); // e.g. WINDOWS

                                if (bootDirectory.ToLower().Contains(disk.ToLower()))
                                {
                                    ret = true;
                                    // The first matching row decides the result, and later rows
                                    // are not read.
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            if (null != wmiQuery)
                            {
                                wmiQuery.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                PelnetiaLogger.LogError(string.Format("IsBootOrSystemDisk: exception caught"), exp);
            }
            return ret;
        }
    }
// ReSharper restore InconsistentNaming
}
