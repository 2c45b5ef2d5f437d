/*
 * Resolves the port string for a host name from a cached table keyed by the upper-case name. One
 * shared instance, created lazily by GetPortHelper, seeds the table with localhost and the machine
 * name, both mapped to the registry's web-service port or to the default. On a lookup miss,
 * GetPort drops every cached entry except those from AddPort and rebuilds: UpdateLocalPort re-adds
 * the local names and, through a helper assembly loaded by reflection, the local cluster and its
 * nodes, and UpdateHostPorts adds each host from the host registration XML along with its cluster
 * nodes. Every write to the table is made while holding locker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SMCoreContracts;
using SnapMgrContracts;
using System.IO;
using System.Reflection;

namespace SnapMgrContracts
{
    public class PortHelper
    {
        /// <summary>
        /// The shared instance returned by GetPortHelper.
        /// </summary>
        private static PortHelper m_porthelper;
        /// <summary>
        /// Maps upper-case host names to port strings; entries are only added, never overwritten,
        /// so the first port recorded for a name wins until a miss clears the table.
        /// </summary>
        private Dictionary<string, string> m_hpList = new Dictionary<string, string>();
        /// <summary>
        /// Entries from AddPort, copied back into the table after a miss clears it, so they survive
        /// refreshes.
        /// </summary>
        private Dictionary<string, string> m_addedPorts = new Dictionary<string, string>();
        private Object locker = new Object();

        /// <summary>
        /// The port comes from the registry web-service value when present, else "808"; "LOCALHOST"
        /// and the upper-cased machine name both map to it.
        /// </summary>
        private PortHelper()
        {
            LogUtility.WriteLog("PortHelper  Created");

            string host = PortConstants.LOCALHOST;
            string port = PortConstants.DEFAULTPORT;

            object portObject = RegistryManager.ReadParametersValue(RegistryConstants.REG_KEY_PARAMETERS,
                RegistryConstants.REG_VALUE_WEBSERVICE_PORT, null);

            if (portObject != null)
            {
                port = portObject.ToString();
            }

            LogUtility.WriteLog(eLogLevel.Verbose, "localhost  port is set to " + port);

            string hostname;

            lock (locker)
            {
                //Add the local name in the list with Localhost port
                if (!m_hpList.ContainsKey(host.ToUpper()))
                {
                    m_hpList.Add(host.ToUpper(), port);
                }

                hostname = System.Environment.MachineName;
                //Add the local name in the list with Localhost port
                if (!m_hpList.ContainsKey(hostname.ToUpper()))
                {
                    m_hpList.Add(hostname.ToUpper(), port);
                }
            }
        }

        /// <summary>
        /// Adds a mapping only if the upper-cased name is new; an existing entry keeps its port,
        /// and the call is then not recorded in m_addedPorts.
        /// </summary>
        public void AddPort(string host, string port)
        {
            lock (locker)
            {
                if (!m_hpList.ContainsKey(host.ToUpper()))
                {
                    m_hpList.Add(host.ToUpper(), port);
                    m_addedPorts[host.ToUpper()] = port;
                }
            }
        }

        /// <summary>
        /// Re-reads the registry port and adds the local names if they are absent, which they are
        /// after a GetPort miss, so the fresh value is used. Then, if the local machine reports
        /// itself as a cluster, the cluster name and each node are mapped to that same local port.
        /// </summary>
        public void UpdateLocalPort()
        {
            LogUtility.WriteLog(string.Format("Updating localhost  port"));
            string host = PortConstants.LOCALHOST;
            string port = PortConstants.DEFAULTPORT;

            object portObject = RegistryManager.ReadParametersValue(RegistryConstants.REG_KEY_PARAMETERS,
                RegistryConstants.REG_VALUE_WEBSERVICE_PORT, null);

            if (portObject != null)
            {
                port = portObject.ToString();
            }

            LogUtility.WriteLog(eLogLevel.Verbose, "localhost  port is set to " + port);

            string hostname;
            lock (locker)
            {
                //Add the local name in the list with Localhost port
                if (!m_hpList.ContainsKey(host.ToUpper()))
                {
                    m_hpList.Add(host.ToUpper(), port);
                }

                hostname = System.Environment.MachineName;
                //Add the local name in the list with Localhost port
                if (!m_hpList.ContainsKey(hostname.ToUpper()))
                {
                    m_hpList.Add(hostname.ToUpper(), port);
                }
            }

            //Check if the local machine is a cluster
            string clusterName = "";
            List<string> nodes = new List<string>();
            // An empty host makes the helper be constructed with no arguments, so the local
            // machine is checked.
            bool isCluster = IsClusterSystemUsingReflection("",
                out clusterName, out nodes);

            if (isCluster)
            {
                //If port is not already added
                if (!m_hpList.ContainsKey(clusterName.ToUpper()))
                {
                    LogUtility.WriteLog("Cluster Name added " + clusterName.ToUpper() + " Port " + port);
                    lock (locker)
                    {
                        //Add the local cluster name in the list with localhost port
                        m_hpList.Add(clusterName.ToUpper(), port);
                    }
                }

                LogUtility.WriteLog(" Local system  is a clustered system. Adding nodes..");
                foreach (var node in nodes)
                {
                    if (!m_hpList.ContainsKey(node.ToUpper()))
                    {
                        LogUtility.WriteLog("Node added " + node.ToUpper() + " Port " + port);
                        lock (locker)
                        {
                            //Add the local node name in the list with localhost port
                            m_hpList.Add(node.ToUpper(), port);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Checks whether SMHV plugin used by SWS is cluster system
        ///  If yes, returns the cluster name and node list
        /// </summary>
        private bool IsClusterSystemUsingReflection(string hostToCheck, out string clusterName,
            out List<string> lstNodes)
        {
            // Loads SnapMgrHelper.dll, creates SMWMIClusterWrapper (passing hostToCheck as the one
            // constructor argument when it is not empty) and calls IsClusterSystem with two
            // by-reference slots. Reflection writes the out values back into the argument array,
            // which is where the cluster name and node list are read. Any failure is logged and
            // yields false with an empty name and an empty list.
            bool isClusterSystem = false;
            clusterName = string.Empty;
            lstNodes = new List<string>();

            try
            {

                string installPath = RegistryManager.SMHVInstalledPath;
                // GetDirectoryName strips the last path segment, so SMHVInstalledPath must be a
                // file path for the DLL to be looked up beside it.
                installPath = Path.GetDirectoryName(installPath);
                string rdmAssemblyFileName = "SnapMgrHelper.dll";
                installPath = Path.Combine(installPath, rdmAssemblyFileName);

                Assembly assem = Assembly.LoadFrom(installPath);
                Type type = assem.GetType("SnapMgrContracts.SMWMIClusterWrapper");

                // Query for constructor 
                object[] paraI = null;

                if (!String.IsNullOrEmpty(hostToCheck))
                {
                    paraI = new object[] { hostToCheck };
                }

                object classinstance = type.InvokeMember("",
                    BindingFlags.CreateInstance
                    | BindingFlags.Instance
                    | BindingFlags.Public,
                    Type.DefaultBinder, null, paraI);

                // Call Func
                paraI = new Object[2];
                object result = type.InvokeMember("IsClusterSystem",
                    BindingFlags.Public
                    | BindingFlags.InvokeMethod
                    | BindingFlags.Static
                    | BindingFlags.Instance,
                    Type.DefaultBinder, classinstance, paraI);

                // Convert.ToBoolean turns a null result into false.
                isClusterSystem = Convert.ToBoolean(result);
                if ((paraI != null) && (paraI.Length == 2))
                {
                    clusterName = (string)paraI[0];
                    lstNodes = (List<string>)paraI[1];
                }
                else
                {
                    LogUtility.WriteLog(eLogLevel.Error, "Incorrect out paramemeters.");
                }

            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("Failed to invoke IsClusterSystem using reflection. " + ex.Message);
            }

            return isClusterSystem;
        }

        /// <summary>
        /// Reads all registered hosts and maps each host name to its own port, then uses
        /// GetHostList to add either the host itself or, when it is a cluster whose reported name
        /// matches, its nodes, each with the same port. Errors from reading the registration file
        /// propagate to the caller.
        /// </summary>
        private void UpdateHostPorts()
        {
            List<string> lstHosts = new List<string>();
            List<SmHost> lshosts = GetHostObjectsList();
            foreach (SmHost host in lshosts)
            {
                LogUtility.WriteLog("Add Host:  " + host.HostName + ", updating the port list" +
                ", port: " +
                host.Port);
                lock (locker)
                {
                    if (!m_hpList.ContainsKey(host.HostName.ToUpper()))
                    {
                        m_hpList.Add(host.HostName.ToUpper(), host.Port);
                    }
                }

                List<string> lsHostStrings = new List<string>();

                GetHostList(host.HostName, lsHostStrings);
                foreach (string str in lsHostStrings)
                {
                    LogUtility.WriteLog("Add Host:  " + str + ", updating the port list" +
                ", port: " +
                host.Port);
                    lock (locker)
                    {
                        if (!m_hpList.ContainsKey(str.ToUpper()))
                        {
                            m_hpList.Add(str.ToUpper(), host.Port);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty or null host returns an empty string, not the default. A hit returns the cached
        /// port; a miss rebuilds the table and checks again, falling back to "808" if the name is
        /// still absent. E.g. if SmHosts.xml lists a cluster host "CLUS" on port 8145 whose helper
        /// reports nodes N1 and N2, GetPort("n1") misses, the rebuild maps N1 to 8145, and the
        /// second check returns it.
        /// </summary>
        public string GetPort(string host)
        {
            if (String.IsNullOrEmpty(host))
            {
                LogUtility.WriteLog(string.Format("GetPort: Get port for:  host name is empty or null"));
                return "";
            }
            string port = PortConstants.DEFAULTPORT;

            lock (locker)
            {
                if (m_hpList.ContainsKey(host.ToUpper()))
                {
                    port = m_hpList[host.ToUpper()];
                    return port;
                }
                else
                {
                    // A miss clears the whole cache, keeping only entries from AddPort, so it is
                    // rebuilt from the registry and the registration file instead of keeping stale entries.
                    m_hpList.Clear();
                    foreach (var kv in m_addedPorts)
                    {
                        m_hpList[kv.Key] = kv.Value;
                    }
                }
            }

            //In case of cloud EMS is running in the host and for that the localhost port has to be updated in the port list
            //so first update the local machine port
            //if no port entry is found, the complete port list will be refreshed to have the latest list
            LogUtility.WriteLog(eLogLevel.Verbose, "Refreshing port list because item  " + host + " not found");
            //Update localhost port
            UpdateLocalPort();
            //Update host ports
            try
            {
                // A missing or unreadable registration file is only logged, and the lookup falls
                // through to the second check.
                UpdateHostPorts();
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("Failed to update host ports. " + ex.Message);
            }

            // Check again
            LogUtility.WriteLog(eLogLevel.Verbose, "Port list updated ");
            lock (locker)
            {
                if (m_hpList.ContainsKey(host.ToUpper()))
                {
                    port = m_hpList[host.ToUpper()];
                    return port;
                }
            }

            LogUtility.WriteLog("ERROR:  Even after updating the host list failed to get port for host: " + host
                        + " returned default port  " + port);

            // Reached only when the rebuilt table also lacks the name; port still holds the
            // default.
            return port;
        }

        /// <summary>
        /// Creates the shared instance on the first call; later calls return that same object.
        /// </summary>
        public static PortHelper GetPortHelper()
        {
            if (m_porthelper == null)
            {
                m_porthelper = new PortHelper();
            }

            return m_porthelper;
        }

        /// <summary>
        /// Reads SmHosts.xml from the directory of the SMHV install path and returns its host list.
        /// Throws SmException when the file does not exist, and logs the exit in every case.
        /// </summary>
        public static List<SmHost> GetHostObjectsList()
        {
            List<SmHost> hosts = new List<SmHost>();
            try
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "PortHelper::GetHostObjectsList-Enter");
                string strHostScheduleCacheLocation = RegistryManager.SMHVInstalledPath;
                strHostScheduleCacheLocation = System.IO.Path.GetDirectoryName(strHostScheduleCacheLocation);
                string strHostsFileName = "SmHosts.xml";
                strHostScheduleCacheLocation = System.IO.Path.Combine(
                    strHostScheduleCacheLocation, strHostsFileName);

                LogUtility.WriteLog(eLogLevel.Verbose, "Checking if the host registration file exists ...");
                if (!File.Exists(strHostScheduleCacheLocation))
                {
                    throw new SmException("Error: The host registration information xml does not exist.");
                }

                LogUtility.WriteLog(eLogLevel.Verbose, "DeSerializing the host registration information ");
                SmHostInfo hostInfo = DeSerialize<SmHostInfo>(strHostScheduleCacheLocation);


                hosts = hostInfo.Hosts;

                return hosts;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "PortHelper::GetHostObjectsList-Exit");
            }
        }

        /// <summary>
        /// DeSerializes the specified XML document.
        /// </summary>
        /// <param name="strPath">The STR path.</param>
        /// <returns>T: Returns an object.</returns>
        private static T DeSerialize<T>(string strPath)
        {
            // DTDs are ignored and no XmlResolver is set, so reading does not fetch external
            // resources; the file is opened read-only.
            try
            {
                FileStream objFileStream = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                XmlSerializer objXmlSz = new XmlSerializer(typeof(T));
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                readerSettings.DtdProcessing = DtdProcessing.Ignore;
                readerSettings.XmlResolver = null;
                XmlReader objReader = XmlReader.Create(objFileStream, readerSettings);
                T objScheds = (T)objXmlSz.Deserialize(objReader);
                objFileStream.Close();
                objFileStream.Dispose();
                return objScheds;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills lstHosts with the host itself unless the host is a cluster whose reported name
        /// equals it (ignoring case); in that case its nodes are added instead, skipping exact
        /// duplicates.
        /// </summary>
        private void GetHostList(string strHost, List<string> lstHosts)
        {
            string strClusterName = string.Empty;
            List<string> lstNodes = null;
            bool clusterTrue = IsClusterSystemUsingReflection(strHost, out strClusterName, out lstNodes);

            // If the reflection call failed, clusterTrue is false and only the host itself is
            // added.
            if (!clusterTrue || (strClusterName.ToLower() != strHost.ToLower()))
            {
                LogUtility.WriteLog(eLogLevel.Warning, "Either the system {0} is not clustered or it is not same as the cluster name {1}.", strHost, strClusterName);
                lstHosts.Add(strHost);
                return;
            }

            foreach (string node in lstNodes)
            {
                if (!lstHosts.Contains(node))
                {
                    lstHosts.Add(node);
                }
            }
        }
    }
}
