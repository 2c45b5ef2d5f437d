/*
 * Manages a Windows failover cluster for one target machine through two channels. The first is WMI
 * queries taken from WmiQueries and run with WmiHelper against the scope set in the constructor.
 * The second is FailoverClusters PowerShell cmdlets run in runspaces from OpenRunSpace.
 * IsClusterSystem discovers the cluster name and node list, and IsLocalhostInServerCluster runs it
 * on the local machine to choose between a local runspace and a WSMan session. Adding a disk runs
 * AddDiskToCluster, AddDiskToClusterResource, CreateResourceGroup and
 * AddPhysicalDiskResourceToResourceGroup, which brings the new resource online through
 * OnlineClusterResource; AddDiskToCluster may then make it a cluster shared volume. The only
 * shared state is the machine name and WMI scope fixed by the constructors, while resource lookups
 * go to a ClusterResourceWrapper built inside each call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Reflection;
using System.Threading;

using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.HostUtilities;

namespace SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement
{

    /// <summary>
    /// Each public operation builds its own WMI searchers or PowerShell runspaces inside the call,
    /// so an instance carries no connection state between calls and can serve many operations on
    /// the same machine.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ClusterWrapper
    {
        /// <summary>
        /// Name of the target machine; OpenRunSpace() opens its runspace against it and most cmdlet
        /// calls pass it as their -Cluster argument.
        /// </summary>
        protected string m_strClusterMachineName = String.Empty;
        /// <summary>
        /// WMI scope string computed once from the machine name by WmiQueries._scope_cluster and
        /// used by every searcher in this class; CreateResourceGroup and
        /// AddPhysicalDiskResourceToResourceGroup build a separate scope from their host argument
        /// for method calls while still searching through this one.
        /// </summary>
        protected string _scope_cluster = String.Empty;

        /// <summary>
        /// Targets the machine this process runs on, as reported by Environment.MachineName.
        /// </summary>
        public ClusterWrapper()
        {
            m_strClusterMachineName = Environment.MachineName;
            _scope_cluster = WmiQueries._scope_cluster(m_strClusterMachineName);
        }

        /// <summary>
        /// Targets the given machine; the WMI scope is derived from it right away, so pointing at
        /// another machine means creating a new wrapper.
        /// </summary>
        public ClusterWrapper(string strMachine)
        {
            m_strClusterMachineName = strMachine;
            _scope_cluster = WmiQueries._scope_cluster(m_strClusterMachineName);
        }

        /// <summary>
        /// Reports whether the target machine answers the cluster query, taking the cluster name
        /// from the first row and the node list from a second query over node names. The out values
        /// start as an empty name and an empty list, so a failure in the first query leaves them
        /// empty, while a failure in the node query returns false but keeps the cluster name
        /// already read. Exceptions caught by the outer handler are logged and turned into false.
        /// </summary>
        public bool IsClusterSystem(out string strClusterName, out List<string> lstNodes)
        {
            strClusterName = String.Empty;
            lstNodes = new List<string>();

            try
            {
                PelnetiaLogger.LogTrace(@"IsClusterSystem - Begin");
                PelnetiaLogger.LogTrace(WmiQueries._wql_cluster);

                var isClusterAvail = false;

                using (var comm_searcher = WmiHelper.GetSearcher(_scope_cluster, WmiQueries._wql_cluster))
                {
                    try
                    {
                        // Up to 10 attempts: a COMException sleeps 100 ms before the next try, and
                        // an empty result also counts as a failed attempt but is retried without
                        // sleeping. The loop breaks on the first attempt that returns at least one
                        // row.
                        int retryCount = 0;
                        do
                        {
                            try
                            {
                                using (ManagementObjectCollection comm_col = comm_searcher.Get())
                                {
                                    // A null collection and a collection with zero rows both count
                                    // as no cluster for this attempt.
                                    isClusterAvail = (comm_col != null) && (comm_col.Count > 0);
                                    if (isClusterAvail == true)
                                    {

                                        // Only the first row is read; the using block disposes it
                                        // before the break leaves the loop.
                                        foreach (ManagementObject comm_object in comm_col)
                                        {
                                            using (comm_object)
                                            {
                                                strClusterName = comm_object.Properties["Name"].Value as string;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (System.Runtime.InteropServices.COMException ex)
                            {
                                System.Threading.Thread.Sleep(100);
                                PelnetiaLogger.LogTrace(ex.Message + " - retry number: " + retryCount);
                            }

                            if (isClusterAvail == true)
                                break;
                            retryCount++;

                        } while (retryCount < 10);

                        // The loop only ends without a row after all 10 attempts, so this branch
                        // is taken for ten empty results as well as for ten COM errors.
                        if ((isClusterAvail == false) && (retryCount >= 10))
                        {
                            PelnetiaLogger.LogError("COMException occurred in IsClusterSystem with 10 ManagementObjectSearcher.Get retries");
                            return false;
                        }                      
                    }
                    catch (Exception clientEx)
                    {
                        // Exceptions other than COMException are not retried; the host is treated
                        // as not being a cluster and false is returned.
                        PelnetiaLogger.LogTrace(WmiQueries._wql_cluster + " threw an exception. Not a cluster.");
                        PelnetiaLogger.LogTrace(clientEx);
                        return false;
                    }

                    if (isClusterAvail == false)
                    {
                        PelnetiaLogger.LogTrace(WmiQueries._wql_cluster + " returned empty. Not a cluster.");
                        return false;
                    }

                    PelnetiaLogger.LogTrace("Retrieving the cluster Nodes: [Processing]");
                    PelnetiaLogger.LogTrace(WmiQueries._wql_cluster_nodes);
                }
                
                // The node query runs once, with no retry, in a new searcher; if it throws, the
                // outer catch returns false although strClusterName has already been set.
                using (var comm_searcher =  WmiHelper.GetSearcher(_scope_cluster, WmiQueries._wql_cluster_nodes))
                {
                    using (ManagementObjectCollection comm_col = comm_searcher.Get())
                    {
                        foreach (ManagementObject comm_object in comm_col)
                        {
                            using (comm_object)
                            {
                                // Each row's Name is added as read; a value that is not a string
                                // is added as null.
                                lstNodes.Add(comm_object.Properties["Name"].Value as string);
                            }
                        }
                    }

                    PelnetiaLogger.LogTrace("Retrieving the cluster Nodes: [Completed]");
                    return true;
                }
            }
            catch ( Exception ex )
            {
                PelnetiaLogger.LogError(string.Format("An error occurred while checking if it is a cluster system reason = {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Same discovery as the two-argument overload, but with a single attempt and no retry, and
        /// it also reports whether the cluster object has a non-zero EnableSharedVolumes value. All
        /// three out values are reset first, and any exception in either query is logged and yields
        /// false.
        /// </summary>
        public bool IsClusterSystem(out string strClusterName, out List<string> lstNodes, out bool bCSVEnabled)
        {
            bCSVEnabled = false;
            strClusterName = String.Empty;
            lstNodes = new List<string>();

            PelnetiaLogger.LogTrace(@"IsClusterSystem - Begin");
            PelnetiaLogger.LogTrace(WmiQueries._wql_cluster);

            using (var comm_searcher = WmiHelper.GetSearcher(_scope_cluster, WmiQueries._wql_cluster))
            {
                try
                {                
                    using (ManagementObjectCollection comm_col = comm_searcher.Get())
                    {
                        // Unlike the first overload, an empty result returns false at once instead
                        // of being retried.
                        if ((comm_col == null) || (comm_col.Count <= 0))
                        {
                            PelnetiaLogger.LogTrace(WmiQueries._wql_cluster + " returned empty. Not a cluster.");
                            return false;
                        }

                        foreach( ManagementBaseObject obj in comm_col )
                        {
                            // obj1 refers to the same object as obj, so leaving this block
                            // disposes the row right after it has been read.
                            using( ManagementBaseObject obj1 = obj)
                            {
                                if (obj == null)
                                {
                                    PelnetiaLogger.LogError("Wmi query returned null/empty list of objects");
                                    return false;
                                }

                                strClusterName = obj.Properties["Name"].Value as string;
                                // EnableSharedVolumes is unboxed directly as UInt32; a value of
                                // another type throws InvalidCastException, which the catch below
                                // turns into false. Example: 1 sets bCSVEnabled, while 0 or null
                                // leaves it false.
                                object objValue = obj.Properties["EnableSharedVolumes"].Value;
                                if (objValue != null)
                                {
                                    UInt32 iResult = 0;
                                    iResult = (System.UInt32)objValue;
                                    if (iResult != 0)
                                    {
                                        bCSVEnabled = true;
                                    }
                                }
                                // Only the first cluster row is used.
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the cluster query, including a failed unboxing above, is
                    // logged at error level and reported as false.
                    PelnetiaLogger.LogError(WmiQueries._wql_cluster + " threw an exception.Not a cluster.");
                    PelnetiaLogger.LogError(ex);
                    return false;
                }
            }

            try
            {
                PelnetiaLogger.LogTrace("Retrieving the cluster Nodes: [Processing]");
                PelnetiaLogger.LogTrace(WmiQueries._wql_cluster_nodes);
            
                // Node names come from a separate query on the same scope; an exception here
                // returns false while strClusterName and bCSVEnabled keep the values already read.
                using (var comm_searcher = WmiHelper.GetSearcher(_scope_cluster, WmiQueries._wql_cluster_nodes))
                {
                    using (ManagementObjectCollection comm_col = comm_searcher.Get())
                    {
                        foreach (ManagementObject comm_object in comm_col)
                        {
                            using (comm_object)
                            {
                                lstNodes.Add(comm_object.Properties["Name"].Value as string);
                            }
                        }
                        PelnetiaLogger.LogTrace("Retrieving the cluster Nodes: [Completed]");
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("An error occurred while checking if it is a cluster system reason = {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Get Cluster Name Owner
        /// </summary>
        /// <param name="strClusterName"></param>
        /// <returns></returns>
         public string GetClusterNameOwner(string strClusterName)
        {
      	    // Asks GetResourceData, through a ClusterResourceWrapper bound to the cluster name as
      	    // host, for "Network Name" resources, passing "DnsName" and strClusterName as property
      	    // name and value, and returns the owner of the first one. A null or empty result is
      	    // logged and thrown; exceptions from GetResourceData pass through unwrapped.
      	    ClusterResourceWrapper crw = new ClusterResourceWrapper(strClusterName);
            List<ClusterResource> lstClusterResource = null;
            crw.GetResourceData(
                "Network Name",
                "DnsName",
                strClusterName,
                true,
                out lstClusterResource);

            if (lstClusterResource == null || lstClusterResource.Count <= 0)
            {
                SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(string.Format("Could not find Network name resource with DNS name {0}.", strClusterName));
                PelnetiaLogger.LogError(pelnetiaEx);
                throw pelnetiaEx;
            }
           
            // When several resources come back, only the first one's owner is returned.
            ClusterResource res = lstClusterResource[0];
            return res.strOwner;
        }

        /// <summary>
        /// Get Cluster CSV Resource on the cluster
        /// </summary>
        /// <returns></returns>
        public List<ClusterCSVResource> GetClusterCSVResource(string server)
        {
            // Hands the CSV listing to ClusterResourceWrapper.GetCSVResourceData for the given
            // server; failures are logged and rethrown, and the list is returned as the wrapper
            // set it, which may be null or empty.
            ClusterResourceWrapper crw = new ClusterResourceWrapper(server);
            List<ClusterCSVResource> lstCSVResources = null;
            PelnetiaLogger.LogTrace("Calling ClusterWrapper::GetClusterCSVResource" );
            try
            {
                crw.GetCSVResourceData(out lstCSVResources);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed in fetching Cluster CSV resource", ex);
                throw ex;
            }
            return lstCSVResources;
        }

        /// <summary>
        /// Same lookup as GetClusterNameOwner, but returns the whole first resource instead of its
        /// owner, and throws when nothing comes back.
        /// </summary>
        public ClusterResource GetClusterNameResource(string strClusterName)
        {
            ClusterResourceWrapper crw = new ClusterResourceWrapper(strClusterName);
            List<ClusterResource> lstClusterResource = null;
            crw.GetResourceData(
                "Network Name",
                "DnsName",
                strClusterName,
                true,
                out lstClusterResource);

            if (lstClusterResource == null || lstClusterResource.Count <= 0)
            {
                SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(string.Format("Could not find Network name resource with DNS name {0}.", strClusterName));
                PelnetiaLogger.LogError(pelnetiaEx);
                throw pelnetiaEx;
            }
            
            ClusterResource res = lstClusterResource[0];
            return res;
        }

        /// <summary>
        /// Builds a ClusterResourceWrapper for server and returns what its GetGroupOwner reports
        /// for the named group. OnlineClusterResource calls it to compare the owners of two groups.
        /// </summary>
        public static string GetResourceGroupOwner(string server, string resourceGroup)
        {
            string resGroupOwner = null;
            ClusterResourceWrapper crw = new ClusterResourceWrapper(server);
            if (crw != null)
            {
                resGroupOwner = crw.GetGroupOwner(resourceGroup); 
            }

            return resGroupOwner;
        }

        /// <summary>
        /// Passes an empty property name and value, unlike the network-name lookups, so
        /// strClusterName only serves as the wrapper's host and in the error text; the first IP
        /// Address resource returned by the wrapper is the result.
        /// </summary>
        public ClusterResource GetClusterIPAddressResource(string strClusterName)
        {
            ClusterResourceWrapper crw = new ClusterResourceWrapper(strClusterName);
            List<ClusterResource> lstClusterResource = null;
            crw.GetResourceData(
                "IP Address",
                String.Empty,
                String.Empty,
                false,
                out lstClusterResource);

            if (lstClusterResource == null || lstClusterResource.Count <= 0)
            {
                SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(string.Format("Could not find Network name resource with DNS name {0}.", strClusterName));
                PelnetiaLogger.LogError(pelnetiaEx);
                throw pelnetiaEx;
            }

            ClusterResource res = lstClusterResource[0];
            return res;
        }

        /// <summary>
        /// According to the volume guid, compare to the value in the DiskVolumeInfo and than get 
        /// the owner of this Physical Disk Resource
        /// </summary>
        /// <param name="strHost"></param>
        /// <param name="strVolumeGuid"></param>
        /// <returns></returns>
        public static string GetPhysicalDiskResourceOwner(string strHost, string strVolumeGuid)
        {
            // Maps a volume GUID to the node owning its physical disk resource. A GUID is derived
            // from each disk resource's DiskVolumeInfo and compared with strVolumeGuid, and the
            // first match's owner is returned, or an empty string when none matches. Every
            // exception, including the input and empty-list checks below, is wrapped by the catch
            // into one generic exception that carries the original as its inner exception.
            try
            {
                PelnetiaLogger.LogTrace("ClusterHelper::GetPhysicalDiskResourceOwner-Enter");

                // An empty GUID is rejected before any cluster call is made.
                if (String.IsNullOrEmpty(strVolumeGuid))
                {
                    SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                              "Error: Invalid input specified for retrieving physical disk resource information.");
                    PelnetiaLogger.LogError(pelnetiaEx);
                    throw pelnetiaEx;
                }

                PelnetiaLogger.LogTrace(string.Format("Input volume GUID: {0}", strVolumeGuid));
                ClusterResourceWrapper crw = new ClusterResourceWrapper(strHost);
                List<ClusterResource> lstClusterResource = null;

                PelnetiaLogger.LogTrace("calling ClusterResourceWrapper::GetResourceData");
                // ResourceTypes._disk selects the disk resources; a null or empty list is treated
                // as an error rather than as "no owner".
                crw.GetResourceData(ResourceTypes._disk,
                    out lstClusterResource);

                if (lstClusterResource == null || lstClusterResource.Count <= 0)
                {
                    SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                              "No resources for physical disk exist.");
                    PelnetiaLogger.LogError(pelnetiaEx);
                    throw pelnetiaEx;
                }
                PelnetiaLogger.LogTrace("ClusterResourceWrapper::GetResourceData successful");

                foreach (ClusterResource res in lstClusterResource)
                {
                    // DiskVolumeInfo must be at least 48 bytes for the copy of bytes 32 to 47. A
                    // shorter or missing value throws, and the catch below wraps that as an
                    // PelnetiaException.
                    byte[] bDiskVolumeInfo = res.GetPrivateProperty<byte[]>("DiskVolumeInfo");

                    // skip the DiskVolumeInfo header and copy the volume guid
                    byte[] arrayGuid = new byte[16];
                    // Bytes 32 to 47 become the GUID. Guid(byte[]) reads its first three fields in
                    // little-endian order, so the match is made on the Guid's string form rather
                    // than on raw bytes.
                    Array.Copy(bDiskVolumeInfo, 32, arrayGuid, 0, 16);
                    Guid xwrGUIDresult = new Guid(arrayGuid);

                    // Guid.ToString() gives the hyphenated form without braces and both sides are
                    // lower-cased, so hyphenated input in any case matches, while input wrapped in
                    // braces never does.
                    if (xwrGUIDresult.ToString().ToLower().Equals(strVolumeGuid.ToLower()))
                    {
                        return res.strOwner;
                    }
                }

            }
            catch (Exception ex)
            {
                SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                    "An error occurred while retrieving physical disk resource information", ex);
                PelnetiaLogger.LogError(pelnetiaEx);
                throw pelnetiaEx;
            }
            finally
            {
                PelnetiaLogger.LogTrace("ClusterHelper::GetPhysicalDiskResourceOwner-Exit");
            }
            // Reached only when no disk resource's GUID matched the input.
            return String.Empty;
        }

        /// <summary>
        /// According to the volume guid, get the disk name in cluster
        /// </summary>
        /// <param name="strHost"></param>
        /// <param name="strVolumeGuid"></param>
        /// <returns></returns>
        public static string GetClusterDiskName(string strHost, string strVolumeGuid)
        {
                // Like GetPhysicalDiskResourceOwner, but compares each resource's strDiskGUID with
                // strVolumeGuid, ignoring case, and returns the first match's resource name, or an
                // empty string. All exceptions, including the checks below, are wrapped into one
                // generic exception that carries the original.
                try
                {
                    PelnetiaLogger.LogBeginFunction();

                    if (String.IsNullOrEmpty(strVolumeGuid))
                    {
                        SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                                  "Error: Invalid input specified for retrieving physical disk resource information.");
                        PelnetiaLogger.LogError(pelnetiaEx);
                        throw pelnetiaEx;
                    }

                    PelnetiaLogger.LogTrace(string.Format("Input volume GUID: {0}", strVolumeGuid));
                    ClusterResourceWrapper crw = new ClusterResourceWrapper(strHost);
                    List<ClusterResource> lstClusterResource = null;

                    crw.GetResourceData(ResourceTypes._disk,
                        out lstClusterResource);

                    if (lstClusterResource == null || lstClusterResource.Count <= 0)
                    {
                        SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                                  "No resources for physical disk exist.");
                        PelnetiaLogger.LogError(pelnetiaEx);
                        throw pelnetiaEx;
                    }

                    foreach (ClusterResource res in lstClusterResource)
                    {
                        // An ordinal comparison that ignores case, so both values must use the
                        // same layout, including braces or their absence.
                        if (res.strDiskGUID.Equals(strVolumeGuid, StringComparison.OrdinalIgnoreCase))
                        {
                            PelnetiaLogger.LogTrace("ClusterHelper::GetClusterDiskName-Found" + res.strName);
                            return res.strName;    
                        }
                    }

                }
                catch (Exception ex)
                {
                    SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                        "An error occurred while retrieving physical disk resource information", ex);
                    PelnetiaLogger.LogError(pelnetiaEx);
                    throw pelnetiaEx;
                }
                finally
                {
                    PelnetiaLogger.LogEndFunction();
                }
                return String.Empty;
            
        }


        /// <summary>
        /// Add disk to cluster. (add to cluster as resource, add to specific resource group)
        /// </summary>
        /// <param name="disk"></param>
        /// <param name="resGroupName"></param>
        public bool AddDiskToCluster(string server, string diskResName, string dskGUID, string resName, string resGroupName, bool isCSV, string clusterName)
        {
            // Adds the disk with GUID dskGUID as a disk resource in resGroupName and, when isCSV
            // is set, makes it a cluster shared volume. It first lists the disks available to the
            // cluster with up to 10 attempts. The add goes through AddDiskToClusterResource
            // whether or not the GUID appears in that list, and the list only decides which branch
            // makes the call. The add result is returned, replaced by the CSV result when the CSV
            // step runs.
            bool result = false;
            try
            {
                PelnetiaLogger.LogTrace(MethodBase.GetCurrentMethod().Name);

                // get list of disks that are ready to add to cluster
                string sqlQuery = WmiQueries._wql_available_disk;
                
                using (var comm_searcher = WmiHelper.GetSearcher(_scope_cluster, sqlQuery))
                {
                    // A null searcher is reported as an error naming the scope and the query.
                    if (comm_searcher == null)
                    {
                        String exception = "Error in GetSearcher('" + _scope_cluster +
                                          "', '" + sqlQuery + "')";
                        SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                                  "An error occurred while ClusterWrapper::AddDiskToCluster" + exception);
                        PelnetiaLogger.LogError(pelnetiaEx);
                        throw pelnetiaEx;
                    }

                    // Declared outside the retry block so the ID scan below can still read the
                    // last collection; it is disposed at the end of the method.
                    ManagementObjectCollection coll = null;

                    try
                    {
                        int retryCount = 0;
                        bool isQuerySuccess = false;

                        do
                        {
                            try
                            {
                                coll = comm_searcher.Get();
                                // Success needs at least one row. An empty collection is retried
                                // at once, while a COMException sleeps 100 ms first. Example:
                                // three COM errors followed by a result with rows leave retryCount
                                // at 3 and coll set.
                                isQuerySuccess = (coll != null) && (coll.Count > 0);                                
                            }
                            catch (System.Runtime.InteropServices.COMException ex)
                            {
                                System.Threading.Thread.Sleep(100);
                                PelnetiaLogger.LogTrace(ex.Message + " - retry number: " + retryCount);

                                // Drops the collection before the next attempt so a failed attempt
                                // does not leave it behind.
                                if (coll != null)
                                {
                                    coll.Dispose();
                                    coll = null;
                                }
                            }

                            if (isQuerySuccess == true)
                                break;
                            retryCount++;

                        } while (retryCount < 10);

                        // When no attempt returned rows, the disk is added straight away without
                        // consulting the list.
                        if (isQuerySuccess == false)
                        {
                            result = AddDiskToClusterResource(server, diskResName, dskGUID, resGroupName, ref resName);
                        }
                    }
                    catch( Exception ex )
                    {
                        // Any non-COM exception from the query or from the direct add is wrapped
                        // here with the original kept as the inner exception.
                        SMCoreContracts.PelnetiaException pelnetiaEx1 = new SMCoreContracts.PelnetiaException("An exception occurred while AddDiskToCluster", ex);
                        PelnetiaLogger.LogError(pelnetiaEx1);
                        throw pelnetiaEx1;
                    }

                    // Reached when the list had rows, or when the direct add above returned false.
                    if (!result)
                    {
                        // check which disk has our guid
                        foreach (System.Management.ManagementObject queryObj in coll)
                        {
                            using (queryObj)
                            {
                                PelnetiaLogger.LogTrace(queryObj.ToString());

                                // The disk ID loses all its braces, e.g. "{AB12-…}" becomes
                                // "AB12-…", and is compared without case, so dskGUID is expected
                                // without braces; AddPhysicalDiskResourceToResourceGroup adds them
                                // back when it writes DiskIDGuid.
                                string id = queryObj["ID"].ToString();
                                string uuid = System.Text.RegularExpressions.Regex.Replace(id, "[\\{\\}]+", "");

                                if (uuid.ToLower() == dskGUID.ToLower())
                                {
                                    result = AddDiskToClusterResource(server, diskResName, dskGUID, resGroupName, ref resName);
                                    break;
                                }
                            }
                        }

                        if (!result)
                        {
                            // disk is not in the available disks list , so try to add any way
                            result = AddDiskToClusterResource(server, diskResName, dskGUID, resGroupName, ref resName);

                        }
                    }
                    // The CSV step runs only after a successful add and with a non-empty resource
                    // name; AddDiskToClusterResource fills that name as "Disk " plus diskResName
                    // when resName came in empty.
                    if (isCSV)
                    {
                        if (result && resName != string.Empty )
			            {
                            result = AddStorageResourceToClusteredSharedVolume(resName, clusterName);
                        }
                    }

                    // Disposes the collection kept from the query loop.
                    if(coll != null)
                    {
                        coll.Dispose();
                    }
                }
            }
            catch (SMCoreContracts.PelnetiaException nsfex)
            {
                // SMCoreContracts exceptions, including the ones wrapped above, are logged and
                // rethrown unchanged; any other exception is wrapped by the next catch with a
                // generic message.
                PelnetiaLogger.LogError(nsfex.Message);
                throw nsfex;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                SMCoreContracts.PelnetiaException pelnetiaEx1 = new SMCoreContracts.PelnetiaException(
                    "An Unexpected Error occurred while adding disk to the Cluster.\n", ex);
                PelnetiaLogger.LogError(pelnetiaEx1);
                throw pelnetiaEx1;
            }
            finally
            {
                PelnetiaLogger.LogTrace("ClusterWrapper::AddDiskToCluster() finally.");
            }

            return result;
        }

        /// <summary>
        /// Fills defaults before creating the resource. An empty resName becomes "Disk " plus
        /// diskResName (e.g. "E" gives "Disk E") and is handed back through ref so the caller can
        /// use it in the CSV step. Any group other than the available-storage group, compared
        /// without case, is created or brought online by CreateResourceGroup first.
        /// </summary>
        private bool AddDiskToClusterResource(string server, string diskResName, string diskID, string resGroupName, ref string resName)
        {
            if (String.IsNullOrEmpty(resName))
            {
                resName = "Disk " + diskResName;
            }

            if (String.IsNullOrEmpty(resGroupName))// we will put the resource to group AvailableStorage
            {
                resGroupName = ResourceTypes._cluster_available_storage_group;
            }
            else if (!resGroupName.Equals(ResourceTypes._cluster_available_storage_group,
                                          StringComparison.OrdinalIgnoreCase))
            {
                // create the resource group if needed , if not this will do nothing . 
                // only physical disk resource can be added to available storage . 
                // All others would go to a Cluster Service or Application Group
                CreateResourceGroup(server, resGroupName);
            }

            // add physical disk resource . 
            return AddPhysicalDiskResourceToResourceGroup(server, resName, diskID, resGroupName);
        }

        /// <summary>
        /// Check if the mountPoint or Volume Guid exisis in cluster storage before mounting
        /// (if not, the cluster resource will be automatically removed and it will cause the incorrect CCR data) 
        /// </summary>
        /// <param name="strClusterName"></param>
        /// <param name="mountPointOrVolGuid"></param>
        /// <returns></returns>
        public static bool IsMountExistInClusterStorage(string server, string strClusterName, string mountPointOrVolGuid)
        {
            // Lists the disk resources on server and reports whether any is named "Disk " plus the
            // input or carries the input as its volume GUID. The resource query runs before the
            // inputs are checked, and any empty input or a null list throws a plain Exception;
            // strClusterName is only checked for being non-empty.
            ClusterResourceWrapper crw = new ClusterResourceWrapper(server);
            List<ClusterResource> lstClusterResource = null;
            crw.GetResourceData(
                ResourceTypes._disk,
                out lstClusterResource);

            if (String.IsNullOrEmpty(server) || String.IsNullOrEmpty(strClusterName) ||
               String.IsNullOrEmpty(mountPointOrVolGuid) || lstClusterResource == null)
            {
                throw new Exception("Unable to fetch Cluster Resource for mountpoint validation");
            }

            // An empty resource list gives false rather than an error.
            if (lstClusterResource.Count > 0)
            {
                foreach (ClusterResource res in lstClusterResource)
                {
                    // The input is matched with the "Disk " prefix against the resource name, and
                    // as given against the volume GUID, with case-sensitive equality. A mount point
                    // therefore matches only resources named "Disk <mount point>".
                    if (res.strName.Equals("Disk " + mountPointOrVolGuid) ||
                        res.strVolumeGUID.Equals(mountPointOrVolGuid))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Create resource group if not exists. 
        /// </summary>
        /// <param name="resGroupName"></param>
        public void CreateResourceGroup(string server, string resGroupName)
        {
            // Makes sure a resource group exists and is usable. If the existence query, formatted
            // with the group name, returns nothing, the group is created with
            // MSCluster_ResourceGroup.CreateGroup on server's scope and the query is repeated to
            // confirm it. Otherwise the first matching group is brought online when its State
            // calls for it. The searches use this wrapper's scope, while creation uses server.
            string sqlQuery = string.Format(WmiQueries._wql_resgroupexist, resGroupName);

            using (var comm_searcher = WmiHelper.GetSearcher(_scope_cluster, sqlQuery))
            {
                var coll = comm_searcher.Get();

                // Missing group: the empty collection is disposed here because coll is reassigned
                // by the confirmation query.
                if( ( coll == null ) || ( coll.Count <= 0 ) )
                {
                    if ( coll != null )
                        coll.Dispose();

                    // need to createResourceGroup
                    var comm_scope = WmiHelper.GetManagementScope( WmiHelper.ScopeCluster( server ) );
                    var cluster = new ManagementPath("MSCluster_ResourceGroup");
                    // Null context, a TimeSpan.MaxValue timeout and amended qualifiers, so the
                    // class is fetched without a time limit.
                    var options = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                    var clusterClass = new ManagementClass(comm_scope, cluster, options);
                    ManagementBaseObject input = null;
                    try
                    {
                        input = clusterClass.GetMethodParameters("CreateGroup");
                        // Only GroupName is filled in; the return value of CreateGroup is not
                        // examined, and the follow-up query decides success.
                        input["GroupName"] = resGroupName;

                        var usingProctMask = clusterClass.InvokeMethod( "CreateGroup", input, null );

                        // re-check to see  if the group has been created . 
                        using (var comm_searcher1 = WmiHelper.GetSearcher(_scope_cluster, sqlQuery))
                        {
                            coll = comm_searcher1.Get();

                            // A group still missing after CreateGroup is logged and thrown, and
                            // then passes through the catch below like any other failure.
                            if ((coll == null) || (coll.Count <= 0))
                            {
                                SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                                string.Format("There is no resource group available with the specified parameters[Name: {0}]", resGroupName));
                                PelnetiaLogger.LogError(pelnetiaEx);
                                throw pelnetiaEx;
                            }
                            coll.Dispose();
                            coll = null;
                            return;
                        }
                    }
                    catch (Exception wEx)
                    {
                        string message = wEx.Message;
                        PelnetiaLogger.LogError("ClusterWrapper::CreateResourceGroup thrown an exception reason = " + message);
                        // Only an exception whose message is exactly "Access denied" is swallowed,
                        // and the method returns without confirming the group; every other failure
                        // is rethrown.
                        if (message.Equals("Access denied"))
                            return;
                        throw wEx;
                    }
                    finally
                    {
                        if (input != null)
                            input.Dispose();

                    }

                }
                else if( ( coll != null ) && ( coll.Count > 0 ) )
                {
                    // Existing group: only the first row is handled, and its State is unboxed as
                    // UInt32, so a value of another type throws.
                    foreach (System.Management.ManagementObject queryObj in coll)
                    {
                        using (queryObj)
                        {
                            uint state = (UInt32)queryObj.Properties["State"].Value;

                            try
                            {
                                // States 0 and 3 leave the group as it is; any other state calls
                                // BringOnline with 180 as its argument.
                                switch (state)
                                {
                                    case 0:
                                    case 3:
                                        break;
                                    default:
                                        queryObj.InvokeMethod("BringOnline", new Object[] { 180 });
                                        break;
                                }
                             }
                            catch (Exception wEx1)
                            {
                                // If BringOnline throws, the group is started through
                                // Start-ClusterGroup instead, and the original exception is
                                // rethrown only when that also returns false.
                                if (!OnlineClusterGroup(resGroupName))
                                {
                                    PelnetiaLogger.LogError("ClusterWrapper::CreateResourceGroup thrown an exception reason = " + wEx1.Message);
                                    throw wEx1;
                                }
                            }
                            break;
                        }
                    }
                }
                
                // Disposes the collection on the existing-group path; the create path has already
                // returned or thrown before this point.
                if ( coll != null )
                    coll.Dispose();
            }
        }

        /// <summary>
        /// Get resource group name and owner node by group type
        /// </summary>
        /// <param name="resgroupType"></param>
        /// <param name="resGroupName"></param>
        /// <param name="resOwnerNode"></param>
        public void GetResourceGroupNameAndOwnerNodeByGroupType(string resgroupType, out string resGroupName, out string resOwnerNode)
        {
            // Looks up the first resource group matching resgroupType and returns its Name and
            // OwnerNode. Both outputs start empty, and every failure, including no matching group,
            // is logged and swallowed, so callers see empty strings rather than an exception.
            resGroupName = string.Empty;
            resOwnerNode = string.Empty;
            try
            {
                string sqlQuery = string.Format(WmiQueries._wql_resgroupname, resgroupType);

                using (var comm_searcher = WmiHelper.GetSearcher(_scope_cluster, sqlQuery))
                {
                    using (ManagementObjectCollection comm_col = comm_searcher.Get())
                    {
                        if ((comm_col == null) || (comm_col.Count <= 0))
                        {
                            // Thrown only to reach the catch below, which logs it and returns with
                            // empty outputs.
                            SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                               string.Format("There is no resource group available with the specified parameters[GroupType: {0}]", resgroupType));
                            PelnetiaLogger.LogError(pelnetiaEx);
                            throw pelnetiaEx;
                        }

                        foreach (ManagementObject comm_object in comm_col)
                        {
                            using (comm_object)
                            {
                                resGroupName = comm_object.Properties["Name"].Value as string;
                                resOwnerNode = comm_object.Properties["OwnerNode"].Value as string;  
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("An error occurred getting resource group name. reason = {0}", ex.Message));
                return;
            }
        }

        /// <summary>
        /// Creates a disk resource named resName in resGroupName through
        /// MSCluster_Resource.CreateResource on host. It then points the resource at the disk by
        /// setting DiskIDGuid in its private properties, saves it and brings it online. Returns
        /// true on success and false only when WMI reports "The object already exists."; other
        /// errors are logged as an event and rethrown.
        /// </summary>
        private bool AddPhysicalDiskResourceToResourceGroup(string host, string resName, string diskID, string resGroupName)
        {
            
            // Example: host "node1" gives the class path
            // \\node1\root\MSCluster:MSCluster_Resource.
            string clusterClass = "\\\\" + host + "\\root\\MSCluster:MSCluster_Resource";
            bool retVal = false;
            var cluster = new ManagementPath(clusterClass);
            var clusterClassOuterScope = new ManagementClass(WmiHelper.GetManagementScope( WmiHelper.ScopeCluster( host ) ), cluster, null);
            ManagementBaseObject input = null;
            try
            {
                PelnetiaLogger.LogTrace(string.Format("ClusterWrapper::AddPhysicalDiskResourceToResourceGroup invoking CreateResource with Group = {0}, ResourceName = {1}, DiskIDGuid = {2} on host = {3}.",
                                            resGroupName, resName, @"{" + diskID + "}", host));
                input = clusterClassOuterScope.GetMethodParameters("CreateResource");
                input["Group"] = resGroupName;
                input["ResourceName"] = resName;
                input["ResourceType"] = ResourceTypes._disk;
                // The resource type is the same disk type constant used for lookups, and
                // SeparateMonitor false asks for no separate resource monitor.
                input["SeparateMonitor"] = false;
                var usingProctMask = clusterClassOuterScope.InvokeMethod("CreateResource", input, null);

                // get resource to setting properties, insert DiskIDGuid, this sets what disk partition the resource relates to.
                string resNameQuote = resName;
                // Backslashes are doubled for the WQL string literal, e.g. "Disk C:\mnt" becomes
                // "Disk C:\\mnt"; the unescaped name is still used in the error text and for
                // OnlineClusterResource.
                if (resName.IndexOf('\\') >= 0)
                {
                    resNameQuote = resName.Replace("\\", "\\\\"); 
                }
                string sqlQuery = string.Format(WmiQueries._wql_res_name, resNameQuote);
                using (var comm_searcher = WmiHelper.GetSearcher(_scope_cluster, sqlQuery))
                {
                    using (var coll = comm_searcher.Get())
                    {
                        if ((coll == null) || (coll.Count <= 0))
                        {
                            SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException(
                               string.Format("There is no resource available with the specified parameters[Name: {0}]", resName));
                            PelnetiaLogger.LogError(pelnetiaEx);
                            throw pelnetiaEx;
                        }

                        // Exactly one resource must match the name; more than one is treated as an
                        // internal error.
                        if (coll.Count > 1)
                        {
                            throw new SMCoreContracts.PelnetiaException(string.Format("internal error, assuming 1 return value , got {0} ", coll.Count));
                        }

                        // ManagementObjectCollection has no indexer, so the single row is copied
                        // into a one-element array.
                        var ar = new ManagementObject[1];
                        coll.CopyTo(ar, 0);

                        ManagementObject queryObj = ar[0];

                        ManagementBaseObject rProps = null;

                        // PrivateProperties is an embedded object, so it is read, changed and
                        // assigned back, and Put saves it to the cluster. DiskIDGuid is written
                        // with braces, e.g. "AB12-…" becomes "{AB12-…}".
                        rProps = (ManagementBaseObject)queryObj.Properties["PrivateProperties"].Value; // get properties from the object
                        rProps.Properties["DiskIDGuid"].Value = "{" + diskID + "}"; // setting the object properties
                        queryObj.Properties["PrivateProperties"].Value = rProps; // add properties to the object
                        queryObj.Put(); // save the object . 
                        queryObj.Dispose();
                    }
                }
                
                // A resource that does not come online within OnlineClusterResource's attempts
                // fails the whole add with a plain Exception, which the general catch logs and
                // rethrows.
                if (!OnlineClusterResource( resName ) )
                {
                    string exstr = "ClusterWrapper::AddPhysicalDiskResourceToResourceGroup called OnlineClusterResource failed.";
                    PelnetiaLogger.LogError(exstr);
                    throw new Exception(exstr);
                }

                retVal = true;
            }
            catch (ManagementException ex)
            {
                // Only a ManagementException whose Description, trimmed and compared without case,
                // is "The object already exists." is swallowed, leaving the return value false;
                // the event is written to the log either way.
                string errInfo = ex.ErrorInformation["Description"] as string;

                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Error, 20, 149, new String[] { errInfo });
                if (!errInfo.Trim().Equals("The object already exists.", StringComparison.OrdinalIgnoreCase))
                {
                    PelnetiaLogger.LogError(string.Format("ClusterWrapper::AddPhysicalDiskResourceToResourceGroup thrown an exception reason = {0}. Group = {1}, ResourceName = {2}, ex.ErrorInformation.Description = {3}.",
                                    ex.Message, input != null ? input["Group"] : null, input != null ? input["ResourceName"] : null, errInfo));
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Error, 20, 149, new String[] { ex.Message });
                PelnetiaLogger.LogError(string.Format("ClusterWrapper::AddPhysicalDiskResourceToResourceGroup thrown an exception reason = {0}. Group = {1}, ResourceName = {2}.",
                    ex.Message, input != null ? input["Group"] : null, input != null ? input["ResourceName"] : null));
                throw ex;
            }
            finally
            {
                if( input != null )
                    input.Dispose();

            }

            return retVal;
        }

        // SnapDrive Function: AddStorageResourceToClusteredSharedVolume
        // Description: 
        //      Function to create Add-ClusterSharedVolume cluster resource using Powershell cmdlet
        //      It does not use the WMI call available in the MSCluster. This API call is failed in
        //      some of the Win2k8 cases.
        // 
        // PowerShell Execution: Add-ClusterSharedVolume -Name <Windows cluster resource Name>
        //      
        // 
        // Function Syntax: 
        //      InputParams:
        //          Resource name
        //      return value
        //          True/false
        public bool AddStorageResourceToClusteredSharedVolume(string resName, string clusterName)
        {
            // Dump the input parameters
            PelnetiaLogger.LogTrace("AddStorageResourceToCSV called");
            // Both names are required. The runspace is opened through OpenRunSpace(clusterName),
            // and Add-ClusterSharedVolume gets no -Cluster argument, so it acts on the cluster of
            // the machine the runspace runs on.
            if ( String.IsNullOrEmpty(resName) || String.IsNullOrEmpty(clusterName))
            {
                PelnetiaLogger.LogTrace("Invalid cluster name or path");
                return false;
            }

            PelnetiaLogger.LogTrace(string.Format("clusterName: {0}, path: {1}", clusterName, resName));
            
            using (Runspace rs = OpenRunSpace(clusterName))
            {
                
                try
                {
                    // FailoverClusters is imported in its own pipeline first so the cluster
                    // cmdlets resolve in the later pipelines of the same runspace; the other
                    // cmdlet methods repeat this because each call opens a fresh runspace.
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    Pipeline addVolumePipeline = rs.CreatePipeline();
                    Command addSharedVolumeCmd = new Command("Add-ClusterSharedVolume");
                    addSharedVolumeCmd.Parameters.Add("Name", resName);
                    addVolumePipeline.Commands.Add(addSharedVolumeCmd);

                    var ClusterResults = addVolumePipeline.Invoke();
                    PipelineStateInfo psi = addVolumePipeline.PipelineStateInfo;
                    addVolumePipeline.Dispose();

                    // Success needs a Completed pipeline and at least one output object; a
                    // Completed pipeline with no output is logged and yields false.
                    if ( psi.State == PipelineState.Completed )
                    {
                        if ( ClusterResults.Count > 0 )
                        {
                            PelnetiaLogger.LogTrace("AddStorageResourceToCSV completed successfully");

                            string localHost = String.Empty;
                            // The new volume is moved to this host only when it is a cluster node;
                            // a move that returns false is ignored, and only a thrown exception
                            // stops the method.
                            if( IsLocalhostInServerCluster( clusterName, out localHost ) && 
                                MoveClusterSharedVolume( resName, localHost ) )
                            {
                                    PelnetiaLogger.LogTrace("AddStorageResourceToCSV with moving CSV to local host successfully");
                            }

                            // The resource must then come online; a failure throws inside the try,
                            // so the caller receives it wrapped as a shared-volume creation
                            // failure.
                            if (!OnlineClusterResource(resName))
                            {
                                string exstr = "AddStorageResourceToCSV called OnlineClusterResource failed.";
                                PelnetiaLogger.LogError(exstr);
                                throw new Exception(exstr);   
                            }
                            
                            return true;
                        }
                        else
                        {
                            PelnetiaLogger.LogError("AddStorageResourceToCSV completed with no CSV added.");
                        }
                    }
                    else 
                    {
                        PelnetiaLogger.LogError("AddStorageResourceToCSV executes Add-ClusterSharedVolume with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    // Every exception in this block, including the online failure above, is
                    // wrapped with the original kept as the inner exception.
                    SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException("Creation of clustered shared volume failed", ex);
                    PelnetiaLogger.LogError("Exception in AddStorageResourceToCSV - " + ex.Message);
                    throw pelnetiaEx;
                }
            }

            return false; 
        }

        // SnapDrive Function: RemoveFromCSV
        // Description: Function to move the clustered storage resource from CSV to normal cluster storage resource
        // 
        // PowerShell Execution: Remove-ClusterSharedVolume -Name <ClusterResourceName>
        //      
        // 
        // Function Syntax: 
        //      InputParams:
        //          Resource name  
        //      return value
        //          True/false
        public bool RemoveStorageResourceFromCSV(string resName, string clusterName)
        {
            // Only the resource name is required; -Cluster is added only when clusterName is
            // given, while the runspace is still opened through OpenRunSpace(clusterName).
            if (String.IsNullOrEmpty(resName))
            {
                PelnetiaLogger.LogError("RemoveStorageResourceFromCSV input resource name is empty");
                return false;
            }

            using (Runspace rs = OpenRunSpace(clusterName))
            {

                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    Pipeline removeVolumePipeline = rs.CreatePipeline();
                    Command removeClusterCSVCmd = new Command("Remove-ClusterSharedVolume");
                    removeClusterCSVCmd.Parameters.Add("Name", resName);
                    if (!String.IsNullOrEmpty(clusterName))
                    {
                        removeClusterCSVCmd.Parameters.Add("Cluster", clusterName);
                    }
                    removeVolumePipeline.Commands.Add(removeClusterCSVCmd);

                    removeVolumePipeline.Invoke();
                    PipelineStateInfo psi = removeVolumePipeline.PipelineStateInfo;
                    removeVolumePipeline.Dispose();

                    
                    // A Completed pipeline is taken as success without a follow-up query of the
                    // resource.
                    if ( psi.State == PipelineState.Completed )
                    {
                        PelnetiaLogger.LogTrace(string.Format("Resource '{0}' is removed from CSV on cluster '{1}'",
                                                         resName, clusterName));
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogError("RemoveStorageResourceFromCSV executes Remove-ClusterSharedVolume with incompleted state.");
                    }
                    
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogError("Exception in RemoveStorageResourceFromCSV - " + ex.Message);
                    throw ex;
                }
            }

            return false;
        }

        // SnapDrive Function: RemoveFromCluster
        // Description: Function to remove the clustered storage resource from the cluster
        // 
        // PowerShell Execution: Remove-ClusterResource -Name <ClusterResourceName> -Cluster <ClusterName> -Force
        //      
        // 
        // Function Syntax: 
        //      InputParams:
        //          Resource name  
        //      return value
        //          True/false

        public bool RemoveStorageResourceFromCluster(string resName)
        {
            // Removes resName with Remove-ClusterResource -Force and confirms the removal with
            // Get-ClusterResource, repeating up to 20 times with 500 ms pauses. Removal counts as
            // confirmed when the query returns nothing or a returned object has an empty State.
            // Returns false after 20 unconfirmed attempts, and an exception from any pipeline ends
            // the loop and is rethrown.
            bool retStatus = false;
            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    // Example: if every check still finds the resource, the loop runs with
                    // waitCount 0 to 19 and sleeps 500 ms after each attempt, about 10 s in all,
                    // and then returns false.
                    int waitCount = 0;
                    do
                    {
                        pipeLine = rs.CreatePipeline();
                        Command removeCmd = new Command("Remove-ClusterResource");
                        removeCmd.Parameters.Add("Name", resName);
                        // The resource is addressed on this wrapper's machine name for both the
                        // removal and the check.
                        removeCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                        removeCmd.Parameters.Add("Force", true);
                        pipeLine.Commands.Add(removeCmd);

                        pipeLine.Invoke();
                        PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                        pipeLine.Dispose();

                        // Remove-ClusterResource completes no matter if it succeeded or failed,
                        // so query the resource afterwards
                        if (psi.State == PipelineState.Completed)
                        {
                            pipeLine = rs.CreatePipeline();
                            Command checkResourceCmd = new Command("Get-ClusterResource");
                            checkResourceCmd.Parameters.Add("Name", resName);
                            checkResourceCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                            pipeLine.Commands.Add(checkResourceCmd);

                            var results = pipeLine.Invoke();
                            psi = pipeLine.PipelineStateInfo;
                            pipeLine.Dispose();
                            if (psi.State == PipelineState.Completed)
                            {
                                // No output means the resource is gone; otherwise the first object
                                // whose State text is empty confirms the removal.
                                if (results.Count > 0)
                                {
                                    foreach (PSObject psObj in results)
                                    {
                                        string state = psObj.Properties["State"].Value.ToString();
                                        if (String.IsNullOrEmpty(state))
                                        {
                                            retStatus = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    retStatus = true;
                                }

                                if (retStatus)
                                {
                                    PelnetiaLogger.LogTrace(string.Format("Resource '{0}' is removed from cluster '{1}'",
                                                            resName, m_strClusterMachineName));
                                }
                            }
                        }
                        else
                        {
                            PelnetiaLogger.LogError("RemoveStorageResourceFromCluster executes Remove-ClusterResource with incompleted state.");
                        }

                        // The pause follows every unconfirmed attempt, including the last one,
                        // before the loop condition is checked.
                        if (!retStatus)
                        {
                            Thread.Sleep(500);
                            PelnetiaLogger.LogTrace(string.Format("RemoveStorageResourceFromCluster retries Remove-ClusterResource for {0} time.", waitCount + 1));
                        }

                        if (retStatus)
                            break;

                        waitCount++;

                    } while (waitCount < 20);
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogError("Exception in RemoveStorageResourceFromCSV - " + ex.Message);
                    throw ex;
                }
            }
            return retStatus;
        }


        /// <summary>
        /// Remove cluster resource group
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public bool RemoveClusterResourceGroup(string groupName)
        { 
            // Removes the group together with its resources through Remove-ClusterGroup -Force
            // -RemoveResources. A Completed pipeline returns true, and exceptions are replaced by
            // a plain Exception carrying only the message, logged at trace level.
            PelnetiaLogger.LogTrace("RemoveClusterResourceGroup called with groupName = " + groupName);
            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    pipeLine = rs.CreatePipeline();
                    Command removeCmd = new Command("Remove-ClusterGroup");
                    removeCmd.Parameters.Add("Name", groupName);
                    removeCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    removeCmd.Parameters.Add("Force", true);
                    removeCmd.Parameters.Add("RemoveResources", true);
                    pipeLine.Commands.Add(removeCmd);

                    pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();
                    if (psi.State == PipelineState.Completed)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Resource group '{0}' is removed", groupName));
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace("RemoveClusterResourceGroup with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "RemoveClusterResourceGroup thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogTrace(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }

        /// <summary>
        /// move cluster resource group
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        public bool MoveClusterResourceGroup(string groupName, string NodeName)
        {
            // Moves groupName to NodeName with Move-ClusterGroup; both inputs are required, and a
            // Completed pipeline counts as success. Exceptions are rethrown as a plain Exception
            // with only the original message.
            if (string.IsNullOrEmpty(groupName) || string.IsNullOrEmpty(NodeName))
            {
                PelnetiaLogger.LogError("MoveClusterResourceGroup input params is invalid");
                return false;
            }

            PelnetiaLogger.LogTrace("MoveClusterResourceGroup called with groupName = " + groupName);

            using (Runspace rs = OpenRunSpace( m_strClusterMachineName))
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    pipeLine = rs.CreatePipeline();
                    Command moveCmd = new Command("Move-ClusterGroup");
                    moveCmd.Parameters.Add("Name", groupName);
                    moveCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    moveCmd.Parameters.Add("Node", NodeName);
                    pipeLine.Commands.Add(moveCmd);

                    var ClusterResults = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();
                    if (psi.State == PipelineState.Completed)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Resource group '{0}' is moved to node '{1}'", groupName, NodeName));
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogError("MoveClusterResourceGroup with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "MoveClusterResourceGroup thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogTrace(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }

        /// <summary>
        /// Suspend cluster resource
        /// </summary>
        /// <param name="resourcename"></param>
        /// <param name="volumeName"></param>
        /// <returns></returns>
        public bool SuspendClusterResource(string resourcename,string volumeName)
        {
            // Runs Suspend-ClusterResource on the target cluster, passing VolumeName only when it
            // is given. A Completed pipeline gives true and an incomplete one false, while
            // exceptions come back as a plain Exception carrying the message.
            if (string.IsNullOrEmpty(resourcename))
            {
                PelnetiaLogger.LogError("SuspendClusterResource resourcename is invalid");
                return false;
            }

            PelnetiaLogger.LogTrace(string.Format("SuspendClusterResource called with resource name = '{0}', cluster = {1}", resourcename, m_strClusterMachineName));

            using (Runspace rs = OpenRunSpace())
            {

                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    pipeLine = rs.CreatePipeline();
                    Command suspendCmd = new Command("Suspend-ClusterResource");
                    suspendCmd.Parameters.Add("Name", resourcename);
                    suspendCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    if (!String.IsNullOrEmpty(volumeName))
                    {
                        suspendCmd.Parameters.Add("VolumeName", volumeName);
                    }
                    pipeLine.Commands.Add(suspendCmd);

                    var ClusterResults = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();
                    if (psi.State == PipelineState.Completed)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Disabled cluster resource health monitoring on '{0}'.", resourcename));
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogError("SuspendClusterResource with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "SuspendClusterResource thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogTrace(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }

        /// <summary>
        /// Resume cluster resource
        /// </summary>
        /// <param name="resourcename"></param>
        /// <param name="volumeName"></param>
        /// <returns></returns>
        public bool ResumeClusterResource(string resourcename,string volumeName)
        {
            // Counterpart of SuspendClusterResource using Resume-ClusterResource, with the same
            // optional VolumeName and the same result rules.
            if (String.IsNullOrEmpty(resourcename))
            {
                PelnetiaLogger.LogError("ResumeClusterResource resourcename is invalid");
                return false;
            }

            PelnetiaLogger.LogTrace("ResumeClusterResource called with resource name = " + resourcename);

            using (Runspace rs = OpenRunSpace())
            {

                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    pipeLine = rs.CreatePipeline();
                    Command resumeCmd = new Command("Resume-ClusterResource");
                    resumeCmd.Parameters.Add("Name", resourcename);
                    resumeCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    if (!String.IsNullOrEmpty(volumeName))
                    {
                        resumeCmd.Parameters.Add("VolumeName", volumeName);
                    }
                    pipeLine.Commands.Add(resumeCmd);

                    var ClusterResults = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();
                    if (psi.State == PipelineState.Completed)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Enabled cluster resource health monitoring on '{0}'.", resourcename));
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogError("ResumeClusterResource with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "ResumeClusterResource thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogTrace(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }

        /// <summary>
        /// Offline cluster resource
        /// </summary>
        /// <param name="resourcename"></param>
        /// <returns></returns>
        public bool OfflineClusterResource(string resourcename)
        {
            // Takes the resource offline with Stop-ClusterResource and 300 as -Wait, so the call
            // may block for up to that many seconds before the state is read.
            if (string.IsNullOrEmpty(resourcename))
            {
                PelnetiaLogger.LogError("OfflineClusterResource resourcename is invalid");
                return false;
            }

            PelnetiaLogger.LogTrace("OfflineClusterResource called with groupName = " + resourcename);
            
            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();


                    int waitTimeInSeconds = 300;
 
                    pipeLine = rs.CreatePipeline();
                    Command offlineCmd = new Command("Stop-ClusterResource");
                    offlineCmd.Parameters.Add("Name", resourcename);
                    offlineCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    offlineCmd.Parameters.Add("Wait", waitTimeInSeconds);
                    pipeLine.Commands.Add(offlineCmd);

                    var ClusterResults = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();
                    if (psi.State == PipelineState.Completed)
                    {
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogError("OfflineClusterResource with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "OfflineClusterResource thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogTrace(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }

        /// <summary>
        /// Offline cluster resource group
        /// </summary>
        /// <param name="resourcegroup"></param>
        /// <returns></returns>
        public bool OfflineClusterGroup(string resourcegroup)
        {
            // Group counterpart of OfflineClusterResource: Stop-ClusterGroup with the same
            // 300-second -Wait and the same result rules.
            if (string.IsNullOrEmpty(resourcegroup))
            {
                PelnetiaLogger.LogError("OfflineClusterGroup resourcegroup name is invalid");
                return false;
            }

            PelnetiaLogger.LogTrace("OfflineClusterGroup called with groupName = " + resourcegroup);

            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();


                    int waitTimeInSeconds = 300;

                    pipeLine = rs.CreatePipeline();
                    Command offlineCmd = new Command("Stop-ClusterGroup");
                    offlineCmd.Parameters.Add("Name", resourcegroup);
                    offlineCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    offlineCmd.Parameters.Add("Wait", waitTimeInSeconds);
                    pipeLine.Commands.Add(offlineCmd);

                    var ClusterResults = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();

                    if (psi.State == PipelineState.Completed)
                    {
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogError("OfflineClusterGroup with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "OfflineClusterGroup thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogTrace(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }

        /// <summary>
        /// Online cluster resource group
        /// </summary>
        /// <param name="resourcegroup"></param>
        /// <returns></returns>
        public bool OnlineClusterGroup(string resourcegroup)
        {
            // Starts the group with Start-ClusterGroup and a 300-second -Wait; CreateResourceGroup
            // falls back to this when the WMI BringOnline call throws.
            if (string.IsNullOrEmpty(resourcegroup))
            {
                PelnetiaLogger.LogError("OnlineClusterGroup resourcegroup name is invalid");
                return false;
            }

            PelnetiaLogger.LogTrace("OnlineClusterGroup called with groupName = " + resourcegroup);

            using (Runspace rs = OpenRunSpace())
            {

                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();


                    int waitTimeInSeconds = 300;

                    pipeLine = rs.CreatePipeline();
                    Command onlineCmd = new Command("Start-ClusterGroup");
                    onlineCmd.Parameters.Add("Name", resourcegroup);
                    onlineCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    onlineCmd.Parameters.Add("Wait", waitTimeInSeconds);
                    pipeLine.Commands.Add(onlineCmd);

                    var ClusterResults = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();

                    if (psi.State == PipelineState.Completed)
                    {
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogError("OnlineClusterGroup with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "OnlineClusterGroup thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogTrace(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }

        /// <summary>
        /// Add cluster virtual machine role
        /// </summary>
        /// <param name="resourcename"></param>
        /// <returns></returns>
        public bool AddClusterVirtualMachineRole(string resourcename)
        {
            // Passes resourcename as -VirtualMachine to Add-ClusterVirtualMachineRole. A Completed
            // pipeline counts as success, and exceptions are logged at error level and rethrown as
            // a plain Exception.
            if (string.IsNullOrEmpty(resourcename))
            {
                PelnetiaLogger.LogError("AddClusterVirtualMachineRole resource name is invalid");
                return false;
            }

            PelnetiaLogger.LogTrace("AddClusterVirtualMachineRole called with resourcename = " + resourcename);

            using (Runspace rs = OpenRunSpace())
            {

                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    pipeLine = rs.CreatePipeline();
                    Command addCmd = new Command("Add-ClusterVirtualMachineRole");
                    addCmd.Parameters.Add("VirtualMachine", resourcename);
                    addCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    pipeLine.Commands.Add(addCmd);

                    var ClusterResults = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();

                    if (psi.State == PipelineState.Completed)
                    {
                        PelnetiaLogger.LogTrace("AddClusterVirtualMachineRole completed.");
                        return true;
                    }

                    PelnetiaLogger.LogError("AddClusterVirtualMachineRole with incompleted state.");
                }
                catch (Exception ex)
                {
                    string exstr = "AddClusterVirtualMachineRole thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogError(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }

        /// <summary>
        /// Move cluster resource
        /// </summary>
        /// <param name="resourcename"></param>
        /// <param name="resourcegroup"></param>
        /// <returns></returns>
        public bool MoveClusterResource(string resourcename, string resourcegroup)
        {
            // Moves resourcename into resourcegroup with Move-ClusterResource; if either input is
            // empty, false is returned without a log entry or a runspace.
            if (string.IsNullOrEmpty(resourcename) || string.IsNullOrEmpty(resourcegroup))
            {
                return false;
            }
            PelnetiaLogger.LogTrace("MoveClusterResource called with groupName = " + resourcegroup + " resource name = " + resourcename);

            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();
                    
                    pipeLine = rs.CreatePipeline();
                    Command moveCmd = new Command("Move-ClusterResource");
                    moveCmd.Parameters.Add("Name", resourcename);
                    moveCmd.Parameters.Add("Group", resourcegroup);
                    moveCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    pipeLine.Commands.Add(moveCmd);
                    
                    pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();
                    if (psi.State == PipelineState.Completed)
                    {
                        PelnetiaLogger.LogTrace(string.Format( "Moved '{0}' to group '{1}'", resourcename, resourcegroup));
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogError("MoveClusterResource with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "MoveClusterResource thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogError(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }


        /// <summary>
        /// Move cluster shared volume
        /// </summary>
        /// <param name="resourcename"></param>
        /// <param name="nodename"></param>
        /// <returns></returns>
        public bool MoveClusterSharedVolume(string resourcename, string nodename)
        {
            // Moves the shared volume to nodename with Move-ClusterSharedVolume, which gets no
            // -Cluster argument, so the cluster is that of the runspace's machine. Empty inputs
            // return false quietly, and AddStorageResourceToClusteredSharedVolume ignores a false
            // result.
            if (string.IsNullOrEmpty(resourcename) || string.IsNullOrEmpty(nodename))
            {
                return false;
            }
            PelnetiaLogger.LogTrace("MoveClusterSharedVolume called with resource name = " + resourcename + " node name = " +  nodename);

            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    pipeLine = rs.CreatePipeline();
                    Command moveCmd = new Command("Move-ClusterSharedVolume");
                    moveCmd.Parameters.Add("Name", resourcename);
                    moveCmd.Parameters.Add("Node", nodename);
                    pipeLine.Commands.Add(moveCmd);

                    pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();
                    if (psi.State == PipelineState.Completed)
                    {
                        PelnetiaLogger.LogTrace(string.Format("'{0}' is moved to node {1}.", resourcename, nodename));
                        return true;
                    }
                    else
                    {
                        PelnetiaLogger.LogError("MoveClusterSharedVolume with incompleted state.");
                    }
                }
                catch (Exception ex)
                {

                    string exstr = "MoveClusterSharedVolume thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogError(exstr);
                    throw pelnetiaEx;
                }
            }
            return false;
        }

        /// <summary>
        /// Online cluster resource 
        /// </summary>
        /// <param name="resName"></param>
        /// <returns></returns>
        public bool OnlineClusterResource(string resName)
        {
            // Brings resName online in up to 3 attempts, each running Start-ClusterResource and
            // then Get-ClusterResource. An attempt succeeds when a returned object's State is
            // exactly "Online" or the query returns nothing. After a failed attempt the
            // available-storage group may be moved to another node before the next try. Returns
            // false after three failed attempts; exceptions outside the repair step are rethrown
            // as a plain Exception.
            PelnetiaLogger.LogTrace("OnlineClusterResource called with resource name = " + resName);
            bool RetVal = false;

            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    // 300 seconds are passed as -Wait to every Start-ClusterResource call.
                    var resourceWaitTime = (300);
                    int waitCount = 0;
                    do
                    {
                        PelnetiaLogger.LogTrace(string.Format("ClusterWrapper::OnlineClusterResource: invoking Start-ClusterResource with Name = {0}, Cluster = {1}.", resName, m_strClusterMachineName));
                        pipeLine = rs.CreatePipeline();
                        Command onlineCmd = new Command("Start-ClusterResource");
                        onlineCmd.Parameters.Add("Name", resName);
                        onlineCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                        onlineCmd.Parameters.Add("Wait", resourceWaitTime);
                        pipeLine.Commands.Add(onlineCmd);
                        pipeLine.Invoke();

                        PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                        pipeLine.Dispose();
                        if (psi.State == PipelineState.Completed)
                        {
                            // The pipeline may complete while the resource is not online yet,
                            // so check the state reported by Get-ClusterResource.
                            PelnetiaLogger.LogTrace(string.Format("ClusterWrapper::OnlineClusterResource: invoking Get-ClusterResource with Name = {0}, Cluster = {1}.", resName, m_strClusterMachineName));
                            pipeLine = rs.CreatePipeline();
                            Command getClusterResCmd = new Command("Get-ClusterResource");
                            getClusterResCmd.Parameters.Add("Name", resName);
                            getClusterResCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                            pipeLine.Commands.Add(getClusterResCmd);
                            var results = pipeLine.Invoke();
                            psi = pipeLine.PipelineStateInfo;
                            pipeLine.Dispose();

                            if (psi.State == PipelineState.Completed)
                            {
                                if (results.Count > 0)
                                {
                                    foreach (PSObject psObj in results)
                                    {
                                        var state = psObj.Properties["State"].Value.ToString();
                                        PelnetiaLogger.LogTrace(string.Format("ClusterWrapper::OnlineClusterResource: psobj.Properties[State] expected to be 'Online' and it is = '{0}'.", state));
                                        // A case-sensitive match on the state text; any other text
                                        // fails this attempt.
                                        if (state.Equals("Online"))
                                        {
                                            RetVal = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    RetVal = true;
                                }
                            }
                        }
                        else
                        {
                            PelnetiaLogger.LogError("OnlineClusterResource with incompleted state.");
                        }

                        if (!RetVal)
                        {
                            PelnetiaLogger.LogTrace(string.Format("OnlineClusterResource retries Start-ClusterResource for {0} time.", waitCount+1));

                            // Errors while preparing the retry are only logged, so that the original
                            // Start-ClusterResource outcome is what the caller sees. It is retried 3 times.
                            try
                            {
                                // Example: if node B owns the available-storage group and node A
                                // owns the cluster group, the storage group is moved to A and the
                                // code waits for it. If both groups are on A and this host C is a
                                // node, the storage group is moved to C instead.
                                var oldOwner = GetResourceGroupOwner(m_strClusterMachineName, ResourceTypes._cluster_available_storage_group);
                                var clusterGrpOwner = GetResourceGroupOwner(m_strClusterMachineName, ResourceTypes._cluster_resource_group);

                                if (!GeneralUtilities.IsHostTheSame(oldOwner,clusterGrpOwner))
                                {
                                    PelnetiaLogger.LogTrace(string.Format("Calling MoveClusterResourceGroup because Available Storage owner {0} is different from Cluster Group owner {1} for cluster machine {2}.", oldOwner, clusterGrpOwner, m_strClusterMachineName));
                                    if ( MoveClusterResourceGroup( ResourceTypes._cluster_available_storage_group, clusterGrpOwner ) )
                                    { 
                                        // The wait returns after at most twelve polls even if the
                                        // group never comes online, and the next attempt starts
                                        // regardless.
                                        WaitForAvailableStorageResourceGroupToBeOnline();
                                    }
                                }
                                else
                                {
                                    var localHost = String.Empty;
                            
                                    // If the owner of available storage resource group is different from the localhost,
                                    // move the volume back to the localhost
                                    // 
                                    if (IsLocalhostInServerCluster(m_strClusterMachineName, out localHost))
                                    {
                                        if (!GeneralUtilities.IsHostTheSame(localHost, clusterGrpOwner))
                                        {
                                            PelnetiaLogger.LogTrace(string.Format("Calling MoveClusterResourceGroup because Available Storage owner {0} is different from localhoat {1} for cluster machine {2}.", oldOwner, localHost, m_strClusterMachineName));
                                            if ( MoveClusterResourceGroup( ResourceTypes._cluster_available_storage_group, localHost ) )
                                            { 
                                                WaitForAvailableStorageResourceGroupToBeOnline();
                                            }
                                        }
                                    }
                                }    
                            }
                            catch(Exception retryEx)
                            {
                                PelnetiaLogger.LogError(string.Format("OnlineClusterResource retry loop has thrown an exception {0}.", retryEx.Message));
                            }
                        }

                        if (RetVal)
                            break;

                        // increase wait count
                        waitCount++;

                    } while (waitCount < 3);
                }
                catch (Exception ex)
                {
                    string exstr = string.Format("Exception in onlining cluster resource. Reason = {0}.", ex.Message);
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogError(exstr);
                    throw pelnetiaEx;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Polls GetClusterGroups every 10 s, up to 12 times, until the available-storage group,
        /// matched by exact name, reports online. The sleep comes before each check, so even a
        /// group that is already online costs 10 s, and the outcome is not returned. Exceptions
        /// from GetClusterGroups propagate to the caller.
        /// </summary>
        private void WaitForAvailableStorageResourceGroupToBeOnline()
        {
            int waitCount = 12;
            bool availGroupOnline = false;

            do
            {
                Thread.Sleep(10000);
                List<ClusterGroup> lstClusGroups = GetClusterGroups();
                // Groups are examined only when more than one is listed.
                if( lstClusGroups.Count > 1 )
                {
                    foreach( ClusterGroup clusGrp in lstClusGroups )
                    {
                        if(clusGrp.strName.Equals( ResourceTypes._cluster_available_storage_group)
                            && clusGrp.state == SMCoreContracts.SdClusterResourceState.ClusterResourceOnline)
                        {
                            availGroupOnline = true;
                            break;
                        }
                    }
                }
                if(availGroupOnline)
                {
                    break;
                }
            } while (--waitCount > 0);
            return; 
        }

        /// <summary>
        /// Get all cluster groups
        /// </summary>
        /// <returns></returns>
        public List<ClusterGroup> GetClusterGroups()
        {
            // Lists every group with Get-ClusterGroup, building a ClusterGroup from each object's
            // OwnerNode, Name and State text. An incomplete pipeline gives an empty list, and a
            // null property value throws and surfaces as a plain Exception.
            PelnetiaLogger.LogTrace("GetClusterGroups called ");
            List<ClusterGroup> lstClusterGroup = new List<ClusterGroup>();
            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    pipeLine = rs.CreatePipeline();
                    //Get the cluster groups
                    Command getClusterGroupCmd = new Command("Get-ClusterGroup");
                    getClusterGroupCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    pipeLine.Commands.Add(getClusterGroupCmd);
                    var ClusterResults = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();

                    if (psi.State == PipelineState.Completed)
                    {
                        foreach (PSObject psObj in ClusterResults)
                        {
                            var host = psObj.Properties["OwnerNode"].Value.ToString();
                            var groupName = psObj.Properties["Name"].Value.ToString();
                            ClusterGroup cg = new ClusterGroup(groupName, host);
                            var state = psObj.Properties["State"].Value.ToString();
                            cg.state = ClusterGroup.GetClusterGroupState(state);

                            lstClusterGroup.Add(cg);
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogError("GetClusterGroups with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "GetClusterGroups thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogTrace(exstr);
                    throw pelnetiaEx;
                }
            }
            return lstClusterGroup;
        }

        /// <summary>
        /// Get cluster group information. Use this method instead of the method GetClusterGroups 
        /// to reduce overhead in case we are trying to get the cluster group information of a single
        /// resource group. 
        /// </summary>
        /// <returns></returns>
        public ClusterGroup GetClusterGroupInfo(string resourceGroup)
        {
            // Single-group version of GetClusterGroups: returns null for an empty name, otherwise
            // the first object from Get-ClusterGroup -Name. An empty result makes First() throw,
            // and that error, like the incomplete-pipeline error, is replaced by a plain Exception
            // with only the message. The finally closes and disposes the runspace before the using
            // block disposes it again.
            PelnetiaLogger.LogBeginFunction();
            if( String.IsNullOrEmpty(resourceGroup) )
            {
                PelnetiaLogger.LogError("Empty resource group specified");
                return null; 
            }
            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    pipeLine = rs.CreatePipeline();
                    Command getClusterGroupCmd = new Command("Get-ClusterGroup");
                    getClusterGroupCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    getClusterGroupCmd.Parameters.Add("Name", resourceGroup);

                    pipeLine.Commands.Add(getClusterGroupCmd);
                    var clusterResults = pipeLine.Invoke();

                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();

                    if (psi.State == PipelineState.Completed)
                    {
                        PSObject psObj = clusterResults.First();
                        var host = psObj.Properties["OwnerNode"].Value.ToString();
                        var groupName = psObj.Properties["Name"].Value.ToString();
                        ClusterGroup cg = new ClusterGroup(groupName, host);
                        var state = psObj.Properties["State"].Value.ToString();
                        cg.state = ClusterGroup.GetClusterGroupState(state);
                        return cg;
                    }
                    else
                    {
                        SMCoreContracts.PelnetiaException pelnetiaEx = new SMCoreContracts.PelnetiaException("Failed to execute get-clustergroup");
                        PelnetiaLogger.LogError(pelnetiaEx);
                        throw pelnetiaEx;
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "GetClusterGroups thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogTrace(exstr);
                    throw pelnetiaEx;
                }
                finally
                {
                    if (rs != null)
                    {
                        rs.Close();
                        rs.Dispose(); 
                    }
                }
            }
        }

        /// <summary>
        /// Get cluster quorum resource name and quorum type. 
        /// </summary>
        /// <param name="strQuorumResourceName"></param>
        /// <param name="strQuorumType"></param>
        public void GetClusterQuorumProperties(out string strQuorumResourceName, out string strQuorumType)
        {
            // Reads QuorumResource and QuorumType from Get-ClusterQuorum. With several output
            // objects the last non-null values win, and missing values leave empty strings.
            PelnetiaLogger.LogTrace("GetClusterQuorumProperties called ");
            strQuorumResourceName = string.Empty;
            strQuorumType = string.Empty;
            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command importCmd = new Command("Import-Module");
                    importCmd.Parameters.Add("Name", "FailoverClusters");
                    pipeLine.Commands.Add(importCmd);
                    pipeLine.Invoke();
                    pipeLine.Dispose();

                    pipeLine = rs.CreatePipeline();
                    Command getClusterQuorumCmd = new Command("Get-ClusterQuorum");
                    getClusterQuorumCmd.Parameters.Add("Cluster", m_strClusterMachineName);
                    pipeLine.Commands.Add(getClusterQuorumCmd);
                    var ClusterResults = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    pipeLine.Dispose();

                    if (psi.State == PipelineState.Completed)
                    {
                        foreach (PSObject psObj in ClusterResults)
                        {
                            if (psObj.Properties["QuorumResource"].Value != null)
                            {
                                strQuorumResourceName = psObj.Properties["QuorumResource"].Value.ToString();
                            }

                            if (psObj.Properties["QuorumType"].Value != null)
                            {
                                strQuorumType = psObj.Properties["QuorumType"].Value.ToString();
                            }
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogError("GetClusterQuorumProperties with incompleted state.");
                    }
                }
                catch (Exception ex)
                {
                    string exstr = "GetClusterQuorumProperties thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogError(exstr);
                    throw pelnetiaEx;
                }
                finally
                {
                    if (rs != null)
                    {
                        rs.Close();
                        rs.Dispose();
                    }
                }
            }
        }

        public string GetCSVReparsePointFromClusterDiskname(string clusterDiskName)
        {
            // Returns the FriendlyVolumeName of the first volume of the shared volume named
            // clusterDiskName, retrying while no name has been found. Only names starting with
            // "cluster disk", ignoring case, are looked up, and others return an empty string at
            // once. Every failure is logged and swallowed, so an empty string is the only failure
            // signal.
            string csvReparsePoint = String.Empty;
            try
            {
                PelnetiaLogger.LogBeginFunction();
            
                if (String.IsNullOrEmpty(clusterDiskName) ||
                    !clusterDiskName.StartsWith("cluster disk", StringComparison.OrdinalIgnoreCase))
                {
                    return csvReparsePoint;
                }

                // The retry limit and pause come from configuration. The counter is compared
                // before it is incremented, so a limit of 3 gives 4 attempts, each failed one
                // followed by a pause.
                long lMaxRetryFileExist = ConfigManager.GetConfigSettingMaxRetryFileExist();
                int iRetryTimeMilli = ConfigManager.GetConfigSettingRetryInterval();
                long RetryCounter = 0;
                do
                {
                    // A new runspace is opened for every attempt.
                    using (Runspace rs = OpenRunSpace())
                    {
                        try
                        {
                            Pipeline pipeLine = rs.CreatePipeline();
                            Command importCmd = new Command("Import-Module");
                            importCmd.Parameters.Add("Name", "FailoverClusters");
                            pipeLine.Commands.Add(importCmd);
                            pipeLine.Invoke();
                            pipeLine.Dispose();

                            pipeLine = rs.CreatePipeline();
                            Command moveCmd = new Command("Get-ClusterSharedVolume");
                            moveCmd.Parameters.Add("Name", clusterDiskName);
                                  
                            pipeLine.Commands.Add(moveCmd);
                            var results = pipeLine.Invoke();
                            PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                            if (psi.State == PipelineState.Completed)
                            {
                                // Success needs an empty error stream and at least one result. The
                                // first result's SharedVolumeInfo is read by reflection and its
                                // first entry's FriendlyVolumeName through dynamic, so a missing
                                // property or entry throws and is logged by the catch below.
                                if (pipeLine.Error.Count == 0 && results.Count > 0)
                                {
                                    PSObject obj = results[0];
                                    if (obj != null)
                                    {
                                        object dobj = obj.BaseObject;
                                        var ob = dobj.GetType().GetProperty("SharedVolumeInfo");
                                        dynamic shared_volume_info = ob.GetValue(dobj);
                                        var csvObject = shared_volume_info[0];

                                        csvReparsePoint = csvObject.FriendlyVolumeName;
                                        
                                        PelnetiaLogger.LogInfo(string.Format("Found FriendlyVolumeName {0}", csvReparsePoint));
                                    }
                                }
                                else
                                {
                                    // Otherwise the first error record is logged when it can be
                                    // read as a PSObject.
                                    var err = pipeLine.Error.Read() as PSObject;
                                    if (err != null)
                                    {
                                        PelnetiaLogger.LogError(string.Format("GetCSVReparsePointFromClusterDiskname failed {0}", err.ToString()));
                                    }
                                }
                            }
                            else
                            {
                                PelnetiaLogger.LogError("GetCSVReparsePointFromClusterDiskname with incompleted state.");
                            }
                            pipeLine.Dispose();
                        }
                        catch (Exception ex)
                        {
                            // A failed attempt is only logged, and the loop goes on to the next
                            // attempt.
                            string exstr = "GetCSVReparsePointFromClusterDiskname thrown an exception reason = " + ex.Message;
                            PelnetiaLogger.LogError(exstr);
                        }
                    }

                    if (!String.IsNullOrEmpty(csvReparsePoint))
                    {
                        break;
                    }

                    PelnetiaLogger.LogWarning(string.Format("CSV match not found, retrying {0}", RetryCounter));

                    Thread.Sleep(iRetryTimeMilli);

                    if (!String.IsNullOrEmpty(csvReparsePoint))
                    {
                        break;
                    }

                } while (RetryCounter++ < lMaxRetryFileExist);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogWarning("CSV query exception " + ex.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return csvReparsePoint;
        }

        public bool RenameCSVReparsePoint(string clusterCSVDefaultName, string newName)
        {
            // Renames the shared volume's folder with Rename-Item. newName must begin with the
            // path GetDefaultCSVPath returns, compared without case. The current path comes from
            // GetCSVReparsePointFromClusterDiskname with its retries, and an empty result gives
            // false. A current path already equal to newName returns true without renaming.
            string csvReparsePoint = SnapDrive.HostUtilities.GeneralUtilities.GetDefaultCSVPath();
            if (!newName.StartsWith(csvReparsePoint, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            
            csvReparsePoint = GetCSVReparsePointFromClusterDiskname(clusterCSVDefaultName);
            if (String.IsNullOrEmpty(csvReparsePoint))
            {
                return false;
            }

            if (csvReparsePoint.Equals(newName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            
            // Rename-Item is a core cmdlet, so this method imports no module.
            using (Runspace rs = OpenRunSpace())
            {
                try
                {
                    Pipeline pipeLine = rs.CreatePipeline();
                    Command moveCmd = new Command("Rename-Item");
                    moveCmd.Parameters.Add("Path", csvReparsePoint);
                    moveCmd.Parameters.Add("NewName", newName);

                    pipeLine.Commands.Add(moveCmd);
                    var results = pipeLine.Invoke();
                    PipelineStateInfo psi = pipeLine.PipelineStateInfo;
                    if (psi.State == PipelineState.Completed)
                    {
                        // True when the error stream is empty or some output was produced; with
                        // errors and no output, a first error readable as a PSObject gives false.
                        if ((pipeLine.Error.Count == 0) || (results.Count > 0))
                        {
                            return true;
                        }
                        else
                        {
                            var err = pipeLine.Error.Read() as PSObject;
                            if (err != null)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogError("RenameCSVReparsePoint with incompleted state.");
                    }
                    pipeLine.Dispose();
                }
                catch (Exception ex)
                {
                    string exstr = "RenameCSVReparsePoint thrown an exception reason = " + ex.Message;
                    Exception pelnetiaEx = new Exception(exstr);
                    PelnetiaLogger.LogError(exstr);
                    throw pelnetiaEx;
                }
            }
            // Also reached when the pipeline did not complete, or when the first error could not
            // be read as a PSObject, and both cases return true.
            return true;
        }

        /// <summary>
        /// Open a PowerShell runspace on the cluster machine
        /// </summary>
        /// <returns>Runspace</returns>
        Runspace OpenRunSpace()
        {
            // Uses the target machine name held by this wrapper.
            return OpenRunSpace(m_strClusterMachineName);
        }

        /// <summary>
        /// Open a local or remote PowerShell runspace
        /// </summary>
        /// <returns>Runspace</returns>
        Runspace OpenRunSpace(string serverName)
        {
            // IsLocalhostInServerCluster does not read its server argument: it checks whether this
            // host is a node of the local machine's cluster, and when it is, a local runspace is
            // used whatever serverName is. The runspace is opened before being returned, and
            // callers dispose it through their using blocks.
            Runspace rs = null;
            try
            {
                // A local runspace is used when this host is a node of the cluster,
                // otherwise a WSMan connection to the server is opened.
                string localhost = String.Empty;

                if (IsLocalhostInServerCluster(serverName, out localhost))
                {
                    rs = RunspaceFactory.CreateRunspace();
                }
                else
                {
                    // Example: serverName "node2" connects over HTTP to node2 on port 5985 at the
                    // wsman path, using Kerberos, with Negotiate set for proxy authentication.
                    WSManConnectionInfo ConnectionInfoPS = new WSManConnectionInfo(new Uri("http://" + serverName + ":5985/wsman"));
                    ConnectionInfoPS.AuthenticationMechanism = AuthenticationMechanism.Kerberos;
                    ConnectionInfoPS.ProxyAuthentication = AuthenticationMechanism.Negotiate;
                    rs = RunspaceFactory.CreateRunspace(ConnectionInfoPS);
                }

                if (rs != null)
                {
                    rs.Open();
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError("Exception in OpenRunSpace - " + e.Message);
                throw e;
            }
            return rs;
        }

        public bool IsLocalhostInServerCluster(string server, out string localhost)
        {
            // Returns true when this host's name, from Dns.GetHostName, matches one of the local
            // machine's cluster nodes according to IsHostTheSame. The server argument is not read,
            // localhost is set even when the result is false, and a machine that is not a cluster
            // node yields false.
            localhost = Dns.GetHostName();
            ClusterWrapper clusterWrapper = new ClusterWrapper();
            string clustername = string.Empty;
            List<string> nodes = new List<string>();

            var isCluster = clusterWrapper.IsClusterSystem(out clustername, out nodes);

            if (isCluster)
            {
                foreach (var node in nodes)
                {
                    if (GeneralUtilities.IsHostTheSame(localhost, node))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool HasClusterSystemConnection( params string[] servers )
        {
            // Returns true only when the local machine belongs to a cluster whose node list, with
            // the cluster name added, contains every server exactly once and also matches this
            // host. Names are compared as lower-case FQDNs from Dns.GetHostEntry, and a name that
            // does not resolve throws out of this method.
            if ( ( servers != null ) && ( servers.Length > 0 ) )
            {
                string localhost = Dns.GetHostEntry( "localhost" ).HostName; // gets FQDN, NetBIOS returns only name . 
                var clusterWrapper = new ClusterWrapper( localhost );

                string clustername = null;
                var nodes = new List<string>();

                var isCluster = clusterWrapper.IsClusterSystem( out clustername, out nodes );

                if ( ( ( nodes != null ) && ( nodes.Count > 0 ) ) && isCluster )
                {
                    // Convert all objects to the same formats (FQDN with lower case)
                    nodes = nodes.Select( node => Dns.GetHostEntry( node ).HostName.ToLower() ).ToList();
                    servers = servers.Select( node => Dns.GetHostEntry( node ).HostName.ToLower() ).ToArray();
                    clustername = clustername.ToLower();
                    if( !string.IsNullOrEmpty( clustername ) )
                    {
                        nodes.Add( Dns.GetHostEntry( clustername ).HostName);
                    }
                    // Intersect yields distinct names, so its count equals servers.Length only
                    // when every server is listed and none repeats. For example, nodes A and B
                    // with servers {A, B} give 2 and pass, while servers {A, A} give 1 and fail.
                    // Once the count matches, the second clause fails whenever servers contains
                    // the lower-cased cluster name as WMI reported it.
                    var isOK = nodes.Intersect( servers );

                    if ( ( isOK == null ) || ( isOK.Count() != servers.Length ) ||
                            ( ( isOK.Count() != ( servers.Length - 1 ) ) && servers.Contains( clustername ) ) )
                    {
                        return false;
                    } 
                    
                    // This host must match one of the listed entries, which include the cluster
                    // name's FQDN appended above.
                    var result = nodes.Find( node => SnapDrive.HostUtilities.GeneralUtilities.IsHostTheSame( localhost, node ) );// returns FQDN name
                    return !string.IsNullOrEmpty( result ) ;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks strHost with a new wrapper. When isClusterHost is false the discovery result is
        /// returned as is; when it is true, that result is kept only if HostsHaveTheSameIPAddress
        /// reports that the cluster name and strHost share an address.
        /// </summary>
        public static bool IsClusterSystem(string strHost, bool isClusterHost, out string clusterName, out List<string> lstNodes)
        { 
            ClusterWrapper wrapper = new ClusterWrapper(strHost);
            PelnetiaLogger.LogTrace("Checking if {0} is a cluster system..." + strHost);

            var bCluster = wrapper.IsClusterSystem(out clusterName, out lstNodes);

            if (!isClusterHost)
                return bCluster;

            // second check if its the local host
            return (bCluster) && (GeneralUtilities.HostsHaveTheSameIPAddress(clusterName, strHost));
        }

        /// <summary>
        /// These three redirected-access methods each build a ClusterResourceWrapper for server and
        /// pass the call straight through, giving server both to the wrapper and to its method.
        /// </summary>
        public bool TurnOnCSVRedirectedAccess(string server, string csvReparsePoint)
        {
            ClusterResourceWrapper crw = new ClusterResourceWrapper(server);
            return (crw.TurnOnCSVRedirectedAccess(server, csvReparsePoint));
        }

        public void TurnOffCSVRedirectedAccess(string server, string csvReparsePoint)
        {
            ClusterResourceWrapper crw = new ClusterResourceWrapper(server);
            crw.TurnOffCSVRedirectedAccess(server, csvReparsePoint);
        }

        public bool IsCSVRedirectedAccessOn(string server, string csvReparsePoint)
        {
            ClusterResourceWrapper crw = new ClusterResourceWrapper(server);
            return (crw.IsCSVRedirectedAccessOn(server, csvReparsePoint));
        }
    }
}
