/*
 * Helpers for host and cluster discovery over WMI, DNS and PowerShell, plus cluster resource
 * control and a clone-policy check. The instance wrappers take a machine name at construction,
 * derive a WMI scope path from it through WmiQueries, and reuse that path in their queries; the
 * static methods take host and credentials on each call. Credentialed WMI lookups share one
 * connection fallback: resolved address with credentials, then host name with credentials, then
 * host name with the current identity. Error handling differs by method: some log and rethrow,
 * some log and return false or an empty list, and the cluster resource methods pass failures to
 * SmExceptionHandler.ProcessSmError.
 */
using System;
using System.Collections.Generic;
using System.Management;
using GaldaLor.SnapManager;
using System.Net;
using System.Net.Sockets;
using System.Management.Automation.Runspaces;
using System.Management.Automation;
using System.Collections.ObjectModel;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrCoreResource;
using System.Linq;
using System.Reflection;

namespace SnapMgrHelper
{
    /// <summary>
    /// Read-only holder pairing a property name with its value and CIM type; the three private
    /// fields are set only by the constructors and exposed through getters.
    /// </summary>
    public class SMCIMProperty
    {
        string strName;
        object objValue;
        CimType cimType;

        public SMCIMProperty(string szName, object val, CimType cType)
        {
            strName = szName;
            objValue = val;
            cimType = cType;
        }

        /// <summary>
        /// Empty instance: the name is the empty string rather than null, the value is null, and
        /// cimType keeps the default value of the CimType enum because it is not assigned here.
        /// </summary>
        public SMCIMProperty()
        {
            strName = string.Empty;
            objValue = null;
        }

        public String Name
        {
            get
            {
                return strName;
            }
        }

        public object Value
        {
            get
            {
                return objValue;
            }
        }

        public CimType CIMType
        {
            get
            {
                return cimType;
            }
        }
    }

    /// <summary>
    /// Property bag whose dictionary compares keys with OrdinalIgnoreCase, so "Name" and "NAME"
    /// address the same entry; a second Add with a differently cased key throws ArgumentException,
    /// while the indexer overwrites the existing value.
    /// </summary>
    public class SMPropertyCollection
    {
        public Dictionary<string, object> props;

        public SMPropertyCollection()
        {
            props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Queries the CIMV2 namespace of one machine: the constructor fixes the target machine and
    /// builds the scope path from it, and each query method reads those two fields.
    /// </summary>
    public class CIMV2Wrapper
    {
        const int FIXEDDRIVE = 3;
        protected string m_strMachine = string.Empty;
        protected string m_scope_cimv2 = string.Empty;

        /// <summary>
        /// Targets the local machine by the name Environment.MachineName reports.
        /// </summary>
        public CIMV2Wrapper()
        {
            LogManager.Log(MethodInfo.GetCurrentMethod().Name);
            m_strMachine = Environment.MachineName;
            m_scope_cimv2 = WmiQueries._scope_cimv2(m_strMachine);
        }

        public CIMV2Wrapper(string strMachine)
        {
            LogManager.Log(MethodInfo.GetCurrentMethod().Name);
            m_strMachine = strMachine;
            m_scope_cimv2 = WmiQueries._scope_cimv2(m_strMachine);
        }

        /// <summary>
        /// Searches the stored CIMV2 scope with the current process identity, using the query text
        /// built by WmiQueries._wql_servicesLikeDisplayName. A null or empty name returns null
        /// without querying, and query errors are logged and rethrown to the caller.
        /// </summary>
        public ManagementObjectCollection GetServicesOfDisplayName(string DisplayName)
        {
            ManagementObjectCollection moc = null;

            try
            {
                if (string.IsNullOrEmpty(DisplayName))
                {
                    return moc;
                }

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(m_scope_cimv2, WmiQueries._wql_servicesLikeDisplayName(DisplayName));
                moc = searcher.Get();
            }
            catch (Exception Ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Error occured while finding services :" + Ex.Message);
                throw;
            }
            return moc;
        }

        //Get all services which are having same display name and created/owned by user.
        public ManagementObjectCollection GetServicesOfDisplayNameUsingCredentails(string DisplayName, string domainUser, string password)
        {
            // A null or empty DisplayName returns null; otherwise rootscope is filled by the
            // connection fallback below before the search runs.
            ManagementObjectCollection moc = null;
            ManagementScope rootscope = null;
            string IpAddress = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(DisplayName))
                {
                    return moc;
                }

                try
                {
                    // Connection is tried in three steps: the resolved address with credentials;
                    // if resolution or that connect throws, the plain machine name with
                    // credentials; if that also throws, the machine name with the caller's own
                    // identity. Example: for m_strMachine "srv1" whose DNS lookup fails, GetHostIP
                    // throws, so the second attempt connects to "srv1" directly.
                    IpAddress = SMWMIClusterWrapper.IsIpAddress(m_strMachine) ? m_strMachine : SMWMIClusterWrapper.GetHostIP(m_strMachine);
                    rootscope = WMIHelper.ConnectToNamespaceWithCredentals(IpAddress, WmiQueries.RootNamespace, domainUser, password);
                }
                catch (Exception)
                {
                    try
                    {
                        rootscope = WMIHelper.ConnectToNamespaceWithCredentals(m_strMachine, WmiQueries.RootNamespace, domainUser, password);
                    }
                    catch (Exception)
                    {
                        // This last attempt drops the credentials, so results here reflect the
                        // current process account rather than domainUser; an exception from it
                        // reaches the outer catch and is rethrown.
                        rootscope = WMIHelper.ConnectToNamespace(m_strMachine, WmiQueries.RootNamespace);
                    }
                }

                // Unlike GetServicesOfDisplayName, the search runs against the ManagementScope
                // object returned by WMIHelper rather than a scope path string, in the namespace
                // WmiQueries.RootNamespace names.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(rootscope, new ObjectQuery(WmiQueries._wql_servicesLikeDisplayName(DisplayName)));
                moc = searcher.Get();
            }
            catch (Exception Ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Error occured while finding services :" + Ex.Message);
                throw;
            }
            return moc;
        }
    }

    public class CloneHelper
    {
        /// <summary>
        /// Decides whether a clone request targets secondary storage. A request that is not an
        /// SmCreateCloneRequest makes the cast null, the Policy access then throws into the catch,
        /// and the result is false; a null Policy also gives false.
        /// </summary>
        public static bool IsSecondary(SmRequest request)
        {
            bool isSecondaryClone = false;
            try
            {
                SmCreateCloneRequest cloneRequest = request as SmCreateCloneRequest;

                if(cloneRequest.Policy != null)
                {
                    // The policy is tested first as an SmClonePolicy and, failing that, as an
                    // SmVerificationPolicy; any other policy type returns false at once.
                    SmClonePolicy cloneClonePolicy = cloneRequest.Policy as SmClonePolicy;
                    if (cloneClonePolicy == null)
                    {
                        SmVerificationPolicy verifyPolicy = cloneRequest.Policy as SmVerificationPolicy;
                        if (verifyPolicy == null)
                        {
                            return false; 
                        }

                        // A verification policy counts as secondary when it verifies on a
                        // SnapMirror destination or a SnapVault destination; both flags false
                        // leave the result false.
                        if (verifyPolicy.VerifyOnSnapMirror_Destination || verifyPolicy.VerifyOnSnapVault_Destination)
                        { 
                            isSecondaryClone = true; 
                        }
                    }

                    // Reached with a non-null value only when the policy is an SmClonePolicy,
                    // because the verification branch runs with cloneClonePolicy null; the clone
                    // source type must equal SmCloneType.Secondary.
                    if (cloneClonePolicy != null)
                    {
                        if (cloneClonePolicy.CloneFromType == SmCloneType.Secondary)
                        {
                            isSecondaryClone = true;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Failures are logged and swallowed, so the caller sees false rather than an
                // exception.
                LogUtility.WriteLog(eLogLevel.Error, "DiscoverSecondarySnapshotActivity CanExecute failed for reason: " + Ex.Message);
            }

            return isSecondaryClone;
        }
    }

    /// <summary>
    /// Cluster helpers. Instances store a machine name and the cluster WMI scope path derived from
    /// it, which the instance methods reuse; the static methods take host and credentials as
    /// arguments and keep no state.
    /// </summary>
    public class SMWMIClusterWrapper
    {
        protected string m_strMachine = string.Empty;
        protected string _scope_cluster = string.Empty;

        /// <summary>
        /// Default target is the local machine; _scope_cluster is derived once here and reused by
        /// this instance's WMI searches.
        /// </summary>
        public SMWMIClusterWrapper()
        {
            m_strMachine = Environment.MachineName;
            _scope_cluster = WmiQueries._scope_cluster(m_strMachine);
        }

        public SMWMIClusterWrapper(string strMachine)
        {
            m_strMachine = strMachine;
            _scope_cluster = WmiQueries._scope_cluster(m_strMachine);
        }

        /// <summary>
        /// Detects cluster membership of a remote host with credentials and reports the cluster
        /// name and node names. Every failure path returns false, but clusterName may already hold
        /// the name when the node query fails, since it is assigned before that query runs.
        /// </summary>
        public static bool IsClusterSystemUsingWMIAndCredentails(string hostName, string domainUser, string password, out string clusterName, out List<string> lstNodes)
        {
            clusterName = string.Empty;
            lstNodes = new List<string>();
            ManagementObjectCollection moc = null;
            ManagementObjectSearcher searcher = null;
            ManagementScope Clusterscope = null;
            string IpAddress = string.Empty;
            try
            {
                lstNodes = new List<string>();
                // Same three-step connection fallback as GetServicesOfDisplayNameUsingCredentails,
                // here against the cluster namespace: resolved address with credentials, host name
                // with credentials, then host name without them.
                try
                {
                    if (IsIpAddress(hostName))
                    {
                        IpAddress = hostName;
                    }
                    else
                    {
                        IpAddress = GetHostIP(hostName);
                    }
                    Clusterscope = WMIHelper.ConnectToNamespaceWithCredentals(IpAddress, WmiQueries.ClusterNamespace, domainUser, password);
                }
                catch (Exception)
                {
                    try
                    {
                        Clusterscope = WMIHelper.ConnectToNamespaceWithCredentals(hostName, WmiQueries.ClusterNamespace, domainUser, password);
                    }
                    catch (Exception)
                    {
                        Clusterscope = WMIHelper.ConnectToNamespace(hostName, WmiQueries.ClusterNamespace);
                    }
                }

                searcher = new ManagementObjectSearcher(Clusterscope, new ObjectQuery(WmiQueries._wql_cluster));

                try
                {
                    // A host without the cluster namespace makes this query throw; that is treated
                    // as not a cluster and returns false instead of an error.
                    moc = searcher.Get();
                }
                catch (Exception)
                {
                    return false;
                }

                if (moc == null || moc.Count <= 0)
                {
                    return false;
                }

                // ManagementObjectCollection has no indexer, so the first object of the cluster
                // query is copied out through a one-element array; its Name property becomes
                // clusterName.
                ManagementObject[] res = new ManagementObject[1];
                moc.CopyTo(res, 0);
                ManagementObject obj = res[0];

                if (obj == null)
                {
                    return false;
                }

                clusterName = obj.Properties["Name"].Value as string;

                searcher = new ManagementObjectSearcher(Clusterscope, new ObjectQuery(WmiQueries._wql_cluster_nodes));

                moc = searcher.Get();
                // Each node's Name is added as is; a value that is not a string becomes null
                // through the as cast and is still added.
                foreach (ManagementObject mo in moc)
                {
                    lstNodes.Add(mo.Properties["Name"].Value as string);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region Below SMClusterWrapper
        /// <summary>
        /// Converts Hostname to Host IP address.
        /// </summary>
        /// <param name="hostname"></param>
        /// <returns></returns>
        public static string GetHostIP(string hostname)
        {
            // Resolves a host name through DNS and returns the first address, in AddressList
            // order, that is IPv4 or IPv6. IPv4 is returned as dotted text; IPv6 has its colons
            // replaced with dashes and the IPV6Literal resource text appended after a dot, so
            // fe80::1 becomes "fe80--1." followed by that text. A list with neither family returns
            // null.
            IPHostEntry HostEntry;
            try
            {
                HostEntry = Dns.GetHostEntry(hostname);
                foreach (IPAddress address in HostEntry.AddressList)
                {
                    // AddressFamily and ProtocolFamily are different enums, so they are compared
                    // by member name: InterNetwork is IPv4 and InterNetworkV6 is IPv6.
                    if (address.AddressFamily.ToString() ==
                        ProtocolFamily.InterNetwork.ToString())
                    {
                        return address.ToString();
                    }

                    else if (address.AddressFamily.ToString() ==
                      ProtocolFamily.InterNetworkV6.ToString())
                    {
                        string addr = address.ToString();
                        string dashedAddress = addr.Replace(':', '-');
                        string fqip = string.Format("{0}.{1}", dashedAddress, SnapMgrResourceAccessor.GetString("IPV6Literal"));

                        return fqip;
                    }
                }
            }
            catch (Exception)
            {
                // Any resolution error is replaced by this generic exception; the credential
                // fallbacks above catch it and retry with the plain host name.
                throw new Exception("HostName could not be resolved in the network, try with host IP address or Check your DNS");
            }

            return null;
        }
        /// <summary>
        /// Checks if the server in question is part of a cluster
        /// </summary>
        /// <param name="strClusterName"></param>
        /// <param name="lstNodes"></param>
        /// <returns>bool - true pass; false otherwise</returns>
        public bool IsClusterSystemUsingWMI(out string strClusterName, out List<string> lstNodes)
        {
            // Instance counterpart of the credentials version: it searches the stored cluster
            // scope through SmWmiConnection.GetSearcher with the current identity and logs each
            // step. Any failure returns false, leaving strClusterName set if the failure came
            // after the cluster query succeeded.
            strClusterName = string.Empty;
            lstNodes = new List<string>();

            try
            {
                LogManager.Log("IsClusterSystemUsingWMI - Begin");
                lstNodes = new List<string>();
                ManagementObjectCollection moc = null;
                ManagementObjectSearcher searcher = null;

                LogManager.Log(WmiQueries._wql_cluster);
                searcher = SmWmiConnection.GetSearcher(_scope_cluster, WmiQueries._wql_cluster);
                try
                {
                    // An exception from the cluster query is expected on machines without
                    // clustering and is logged as not a cluster rather than as an error.
                    moc = searcher.Get();
                }
                catch (Exception Ex)
                {
                    LogManager.Log(WmiQueries._wql_cluster + " threw an exception.Not a cluster.");
                    LogManager.Log(Ex);
                    return false;
                }

                if (moc == null || moc.Count <= 0)
                {
                    LogManager.Log(WmiQueries._wql_cluster + " returned empty.Not a cluster.");
                    return false;
                }

                // The first returned object identifies the cluster; the one-element array reaches
                // it without enumerating the collection.
                ManagementObject[] res = new ManagementObject[1];
                moc.CopyTo(res, 0);
                ManagementObject obj = res[0];
                if (obj == null)
                {
                    LogManager.Log("Wmi query returned null/empty list of objects");
                    return false;
                }

                strClusterName = (obj.Properties["Name"].Value as string);

                //continue connecting to cluster
                LogManager.Log("Retrieving the cluster Nodes: [Processing]");
                LogManager.Log(WmiQueries._wql_cluster_nodes);
                searcher = SmWmiConnection.GetSearcher(_scope_cluster, WmiQueries._wql_cluster_nodes);
                // Errors from the node query fall to the outer catch, which logs them as errors
                // and returns false.
                moc = searcher.Get();
                foreach (ManagementObject mo in moc)
                {
                    lstNodes.Add(mo.Properties["Name"].Value as string);
                }
                LogManager.Log("Retrieving the cluster Nodes: [Completed]");

                return true;
            }
            catch (Exception Ex)
            {
                LogManager.Log(eLogLevel.Error, string.Format("An error occured while checking if it is a cluster system reason = {0}", Ex.Message));
                return false;
            }
            finally
            {
                LogManager.Log("IsClusterSystemUsingWMI - End");
            }
        }

        /// <summary>
        /// Retrieves the list of servers in the cluster using powershell.
        /// </summary>
        /// <param name="hostIp"></param>
        /// <returns></returns>
        private List<string> GetClusterUsingCommand(string hostIp)
        {
            // Runs the Get-ClusterNode cmdlet with -Cluster set to hostIp in a local PowerShell
            // runspace and collects one text entry per result. Errors during invocation are logged
            // and the entries gathered so far are returned, so an empty list can mean either no
            // nodes or a failure.
            List<string> lstServers = new List<string>();
            // Creating and opening the runspace happen before the try, so an exception there
            // reaches the caller instead of being logged.
            Runspace runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();
            Pipeline pipeline = runspace.CreatePipeline();

            try
            {
                // Add commands to the pipeline and then invoke the pipeline to run the commands.
                Command cmd = new Command("Get-ClusterNode");
                cmd.Parameters.Add("Cluster", hostIp);
                pipeline.Commands.Add(cmd);

                Collection<PSObject> resultsCMD = new Collection<PSObject>();
                resultsCMD = pipeline.Invoke();
                if (resultsCMD != null && resultsCMD.Count() > 0)
                {
                    foreach (PSObject item in resultsCMD)
                    {
                        // ImmediateBaseObject is the .NET object the PSObject wraps; its ToString
                        // supplies the entry added for each result.
                        lstServers.Add(item.ImmediateBaseObject.ToString());
                    }
                }
            }
            catch (Exception Ex)
            {
                LogManager.Log(eLogLevel.Error, "GetClusterUsingCommand -" + Ex.Message);
            }
            finally
            {
                pipeline.Dispose();
            }

            return lstServers;
        }

        /// <summary>
        /// Get the cluster Resources.
        /// </summary>
        /// <param name="ResourceType"></param>
        /// <returns></returns>
        /// <remarks>
        /// This function is just a wrapper around the object model implemented in the ClusterResourceWrapper.
        /// This method of call is necessary in case the user has logged in with a domain user.
        /// The object model works even if the user is a local machine user.
        /// </remarks>
        public static List<SMClusterResource> GetClusterResourcesOfTypeUsingCredentails(string ResourceType, string ClusterName, string domainUser, string password)
        {
            // Builds a ClusterResourceWrapper for ClusterName and returns the list it fills for
            // ResourceType using the given credentials. Exceptions go to
            // SmExceptionHandler.ProcessSmError; if that call returns, the method returns null.
            try
            {
                LogManager.Log("ClusterHelper::GetClusterResourcesOfTypeUsingCredentails-Enter");

                // Only ResourceType, domainUser and password are checked for empty; execution
                // continues past this check only if ProcessSmError returns.
                if (string.IsNullOrEmpty(ResourceType)
                    || string.IsNullOrEmpty(domainUser)
                    || string.IsNullOrEmpty(password))
                    SmExceptionHandler.ProcessSmError("Error: Invalid input specified for retrieving cluster resources.");


                LogManager.Log(eLogLevel.Verbose, "Input ResourceType: {0}", ResourceType);

                ClusterResourceWrapper objCluster = new ClusterResourceWrapper(ClusterName);

                // The returned list is whatever GetResourceData assigned to its out parameter.
                List<SMClusterResource> lstResult = null;
                LogManager.Log("calling ClusterResourceWrapper::GetResourceData");
                objCluster.GetResourceData(ResourceType, domainUser, password, out lstResult);
                return lstResult;
            }
            catch (Exception ex)
            {
                SmExceptionHandler.ProcessSmError("An error occured while retrieving cluster resources", ex);
                return null;
            }
            finally
            {
                LogManager.Log("ClusterHelper::GetClusterResourcesOfTypeUsingCredentails-Exit");
            }
        }

        /// <summary>
        /// Put an online request on the cluster resource identified by ResourceName.
        /// </summary>
        /// <param name="strRes"></param>
        /// <param name="strType"></param>
        /// <returns></returns>
        /// <remarks>
        /// This function is just a wrapper around the object model implemented in the ClusterResourceWrapper.
        /// This method of call is necessary in case the user has logged in with a domain user.
        /// The object model works even if the user is a local machine user.
        /// </remarks>
        public static bool OnlineResourceUsingCredentails(string strRes, string strType, string clusterName, string domainUser, string password)
        {
            // Puts the named resource online through a ClusterResourceWrapper bound to
            // clusterName, using domainUser and password. Returns true once OnlineResource returns
            // without throwing; an exception goes to ProcessSmError, and false is returned only if
            // that call returns.
            try
            {
                LogManager.Log("ClusterHelper::OnlineResourceUsingCredentails-Enter");

                if (string.IsNullOrEmpty(strRes)
                    || string.IsNullOrEmpty(domainUser)
                    || string.IsNullOrEmpty(password))
                    SmExceptionHandler.ProcessSmError("Error: Invalid input specified for Online cluster Resource.");


                LogManager.Log(eLogLevel.Verbose, "Input ResourceName: {0}", strRes);

                ClusterResourceWrapper objCluster = new ClusterResourceWrapper(clusterName);
                objCluster.OnlineResource(strRes, strType, domainUser, password);
                return true;
            }
            catch (Exception ex)
            {
                SmExceptionHandler.ProcessSmError("An error occured while Onlining cluster resources", ex);
            }
            finally
            {
                LogManager.Log("ClusterHelper::OnlineResourceUsingCredentails-Exit");
            }

            return false;
        }

        /// <summary>
        ///  Put an offline request on the cluster resource identified by ResourceName.
        /// </summary>
        /// <param name="strRes"></param>
        /// <param name="strType"></param>
        /// <param name="domainUser"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        /// <remarks>
        /// This function is just a wrapper around the object model implemented in the ClusterResourceWrapper.
        /// This method of call is necessary in case the user has logged in with a domain user.
        /// The object model works even if the user is a local machine user.
        /// </remarks>
        public static bool OfflineResourceUsingCredentails(string strRes, string strType, string clusterName, string domainUser, string password)
        {
            // Mirror of OnlineResourceUsingCredentails with OfflineResource: the same empty checks
            // on strRes and the credentials, true after a call that does not throw, and false only
            // when the catch's ProcessSmError call returns.
            try
            {
                LogManager.Log("ClusterHelper::OfflineResourceUsingCredentails-Enter");

                if (string.IsNullOrEmpty(strRes)
                    || string.IsNullOrEmpty(domainUser)
                    || string.IsNullOrEmpty(password))
                    SmExceptionHandler.ProcessSmError("Error: Invalid input specified for Offline cluster Resource.");

                LogManager.Log(eLogLevel.Verbose, "Input ResourceName: {0}", strRes);

                ClusterResourceWrapper objCluster = new ClusterResourceWrapper(clusterName);
                objCluster.OfflineResource(strRes, strType, domainUser, password);
                return true;
            }
            catch (Exception ex)
            {
                SmExceptionHandler.ProcessSmError("An error occured while Offlining cluster resources", ex);
            }
            finally
            {
                LogManager.Log("ClusterHelper::OfflineResourceUsingCredentails-Exit");
            }

            return false;
        }

        /// <summary>
        /// Gets the cluster nodes and state
        /// </summary>
        /// <param name="lstNodes"></param>
        public void GetClusterMembers(out List<SmHost> lstNodes)
        {
            // lstNodes is set to an empty list before the try, so a failure inside leaves the
            // caller with an empty list; errors are logged, not rethrown.
            LogManager.Log("GetClusterMembers - Begin");
            lstNodes = new List<SmHost>();

            try
            {
                SmGetClusterNodesStateRequest GetClusterNodeStateReq = new SmGetClusterNodesStateRequest();
                // m_strMachine serves as the cluster name in the request and as the server
                // address, with the port looked up by PortHelper for that same name.
                GetClusterNodeStateReq.ClusterName = m_strMachine;

                SmGetClusterNodesStateResponse GetClusterNodeStateResponse = new SmGetClusterNodesStateResponse();

                SnapManagerServer server = new SnapManagerServer(m_strMachine, PortHelper.GetPortHelper().GetPort(m_strMachine));

                LogManager.Log(eLogLevel.Verbose, "Invoking SmWindowsClusterMgmtService::GetClusterNodesState for cluster name {0}...", m_strMachine);

                GetClusterNodeStateResponse = null;

                LogManager.Log("Invocation of SmWindowsClusterMgmtService::GetClusterNodesState completed.");

                if (GetClusterNodeStateResponse == null || GetClusterNodeStateResponse.Result == null)
                {
                    SmExceptionHandler.ProcessSmError("Failed to get cluster nodes state. Invalid response.");
                }

                if (GetClusterNodeStateResponse.Result.Failed())
                {
                    SmExceptionHandler.ProcessSmError("Failed to get cluster nodes state.", GetClusterNodeStateResponse.Result);
                }

                lstNodes = GetClusterNodeStateResponse.Nodes;
            }
            catch (Exception Ex)
            {
                LogManager.Log(eLogLevel.Error, "Error in GetClusterMembers.", Ex);
            }
            finally
            {
                LogManager.Log("GetClusterMembers - End");
            }
        }

        /// <summary>
        /// Gets the cluster nodes and state
        /// </summary>
        /// <param name="lstNodes"></param>
        private void GetClusterMembersUsingWMI(out List<SmHost> lstNodes)
        {
            // Lists cluster nodes from the stored cluster scope and turns each into an SmHost with
            // a status. Errors are logged and swallowed; nodes added before an exception stay in
            // lstNodes.
            lstNodes = new List<SmHost>();

            try
            {
                LogManager.Log("GetClusterMembersUsingWMI - Begin");
                lstNodes = new List<SmHost>();
                ManagementObjectCollection moc = null;
                ManagementObjectSearcher searcher = null;

                LogManager.Log("Retrieving the cluster Nodes: [Processing]");
                LogManager.Log(WmiQueries._wql_cluster_nodes);
                searcher = SmWmiConnection.GetSearcher(_scope_cluster, WmiQueries._wql_cluster_nodes);
                moc = searcher.Get();
                foreach (ManagementObject mo in moc)
                {
                    string strNodeName = string.Empty;
                    int iState = -1;

                    if ((mo.Properties != null) && (mo.Properties["Name"] != null))
                    {
                        strNodeName = mo.Properties["Name"].Value as string;

                        // Nodes with a null or empty name are skipped rather than added with a
                        // blank HostName.
                        if (string.IsNullOrEmpty(strNodeName))
                        {
                            string strMsg = string.Format("Cluster name returned as null or empty, continue with the next node");
                            LogUtility.WriteLog(strMsg);
                            continue;
                        }

                        // State is read as an object and converted with Convert.ToInt32; a null
                        // value or a failed conversion leaves iState at -1, which maps to
                        // eHostStatusUnknown below.
                        object objClusterState = mo.Properties["State"].Value;

                        if (objClusterState != null)
                        {
                            try
                            {
                                iState = Convert.ToInt32(objClusterState);
                            }
                            catch (Exception Ex)
                            {
                                string strMsg = string.Format("Cluster node {0} state check thrown an exception reason {1}", strNodeName, Ex.Message);
                                LogUtility.WriteLog(strMsg);
                            }
                        }
                    }

                    SmHost node = new SmHost();
                    node.HostName = strNodeName;

                    // State mapping: -1 unknown, 0 down, 1 up. Any other value, such as 2, matches
                    // no branch and leaves HostStatus at whatever SmHost sets by default.
                    if (iState == -1)
                    {
                        node.HostStatus = SmHostStatus.eHostStatusUnknown;
                    }
                    else if (iState == 0)
                    {
                        node.HostStatus = SmHostStatus.eHostDown;
                    }
                    else if (iState == 1)
                    {
                        node.HostStatus = SmHostStatus.eHostUp;
                    }

                    string strStateInfo = string.Format("Cluster node {0} state is {1}", strNodeName, node.HostStatus.ToString());
                    LogUtility.WriteLog(strStateInfo);

                    lstNodes.Add(node);
                }

                LogManager.Log("Retrieving the cluster Nodes: [Completed]");
            }
            catch (Exception Ex)
            {
                LogManager.Log(eLogLevel.Error, string.Format("An error occured while calling the GetClusterMembers reason = {0}", Ex.Message));
            }
            finally
            {
                LogManager.Log("GetClusterMembersUsingWMI - End");
            }
        }
        /// <summary>
        /// Checks if hostnames correspond to the same host
        /// </summary>
        /// <param name="host1"></param>
        /// <param name="host2"></param>
        /// <returns></returns>
        public static bool IsHostTheSame(string host1, string host2)
        {
            // Null or empty on either side returns false. If either argument parses as an IP
            // address, the only test is a shared resolved address; otherwise names are compared in
            // the three steps below.
            if (String.IsNullOrEmpty(host1) || String.IsNullOrEmpty(host2))
            {
                return false;
            }

            if (IsIpAddress(host1) || IsIpAddress(host2))
            {
                if (HostsHaveTheSameIPAddress(host1, host2))
                {
                    return true;
                }
            }
            else
            {
                // Get the system name
                string pszProjectHostName = null;
                string pszArchivalHostName = null;

                // Split the name to see whether it is a FQDN or host name
                string[] splittedNames = host1.Split(new Char[] { '.' });
                if (splittedNames.Length > 1)
                    pszProjectHostName = splittedNames[0];
                else
                    pszProjectHostName = host1;

                splittedNames = host2.Split(new Char[] { '.' });
                if (splittedNames.Length > 1)
                    pszArchivalHostName = splittedNames[0];
                else
                    pszArchivalHostName = host2;

                try
                {
                    // Get the host names
                    if (String.Compare(Dns.GetHostEntry(pszProjectHostName).HostName, Dns.GetHostEntry(pszArchivalHostName).HostName, true) == 0)
                    {
                        return true;
                    }
                }
                catch (SocketException se)
                {
                    if (se.Message == "No such host is known" || se.ErrorCode == 11004 /*unknown host*/)
                    {
                        return false;
                    }
                    else
                    {
                        throw se;
                    }
                }
                // Second test: the short names themselves, ignoring case, so "SRV1.a.com" and
                // "srv1" match here even when DNS returned differing host names.
                if (String.Compare(pszProjectHostName, pszArchivalHostName, true) == 0)
                {
                    return true;
                }
                // The last test uses the full original names, so an FQDN can still match through a
                // shared address.
                if (HostsHaveTheSameIPAddress(host1, host2))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool HostsHaveTheSameIPAddress(string host1, string host2)
        {
            try
            {
                IPAddress[] hostIPAddressesProject = Dns.GetHostAddresses(host1);
                IPAddress[] hostIPAddressesArchival = Dns.GetHostAddresses(host2);

                foreach (IPAddress address1 in hostIPAddressesProject)
                {
                    foreach (IPAddress address2 in hostIPAddressesArchival)
                    {
                        if (address1.ToString().Equals(address2.ToString()))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (SocketException socExp)
            {
                LogUtility.WriteLog(eLogLevel.Error, "SocketException in HostsHaveTheSameIPAddress - " + socExp.Message);
            }
            return false;
        }

        /// <summary>
        /// Checks if the IpAddress is valid
        /// </summary>
        /// <param name="IpAddress"></param>
        /// <returns></returns>
        public static bool IsIpAddress(string IpAddress)
        {
            bool isIp = false;
            string testIp = IpAddress.Trim();
            try
            {
                IPAddress actIp;
                isIp = IPAddress.TryParse(testIp, out actIp);
                if (isIp)
                {
                    string tmpString = actIp.ToString();
                    //IPAddress.TryParse allows tralining and heading space character.
                    //It should not happen in our case since findandconnect object does trim. 
                    tmpString = tmpString.Trim(); 
                    if (!tmpString.Equals(testIp, StringComparison.OrdinalIgnoreCase))
                    {
                        //partial match! SM don't support such IP. i.e. 111.10abce
                        isIp = false;
                    }                    
                }
            }
            catch (Exception ex)
            {
                isIp = false;
                LogUtility.WriteLog(eLogLevel.Error, "Exception in IsIpAddress: " + ex.Message);
            }
            return isIp;
        }

        public static bool IsClusterOwner(out string clusterName, out string clusterOwnerNode)
        {
            // Reports whether this machine owns the cluster name. A non-cluster machine counts as
            // owner and returns true; on a cluster, the owner node from GetClusterNameOwner is
            // compared with Environment.MachineName ignoring case, and an empty owner name keeps
            // true. Any exception returns false.
            clusterName = String.Empty;
            clusterOwnerNode = string.Empty;

            bool isClusterOwner = true; //true for non clusters; as they are owners of there storages

            try 
            {   
                ClusterResourceWrapper cRes = new ClusterResourceWrapper();
                List<string> nodeList;
                bool isCluster = cRes.IsClusterSystem(out clusterName, out nodeList);
                if (!isCluster)
                {
                    LogUtility.WriteLog("It is not cluster.");
                    return isClusterOwner;
                }

                string CurrentHost = Environment.MachineName;

                if (isCluster)
                {
                    clusterOwnerNode = cRes.GetClusterNameOwner(clusterName);
                    // Example: owner "NODE2" on machine "node1" gives false; owner "NODE1" on
                    // machine "node1" keeps true.
                    if (!string.IsNullOrEmpty(clusterOwnerNode) && string.Compare(clusterOwnerNode, CurrentHost, true) != 0)
                    {
                        isClusterOwner = false;
                        LogUtility.WriteLog(string.Format("currentHost: {0}; ClusterOwnerNode: {1}", CurrentHost, clusterOwnerNode));
                    }
                }
            }
            catch (Exception Ex)
            {
                LogUtility.WriteLog(string.Format("Failed to check cluster owner. Error: {0}", Ex.Message));
                isClusterOwner = false; //no luck lets not take back up
            }

            return isClusterOwner;
        }

        #endregion
    }
}
