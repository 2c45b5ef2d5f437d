/*
 * Determines over WMI whether a host belongs to a Windows failover cluster, by querying the
 * MSCLUSTER_CLUSTER class in a scope that WmiHelper.ScopeCluster builds from a host name. The
 * instance overload uses the host fixed by the constructor. When that host is a cluster, it also
 * reads the cluster name and then every node name from MSCLUSTER_NODE. The host-argument overload
 * ignores the instance host, only answers yes or no, and turns every failure into false. It shares
 * one static table across all instances, so an endpoint-mapper failure is logged as an error only
 * the first time per host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using System.Management;
using System.Web;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Collections;
using System.Xml.XPath;
using System.ServiceProcess;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    public class ClusterHelper
    {
        private const string ClusterQuery = "SELECT * FROM MSCLUSTER_CLUSTER";

        protected string ClusterHostName = string.Empty;
        protected string WmiScopeCluster = string.Empty;

        public ClusterHelper()
        {
            // With no host given, the scope is built for the local machine.
            ClusterHostName = Environment.MachineName;
            WmiScopeCluster = WmiHelper.ScopeCluster(ClusterHostName);
        }

        public ClusterHelper(string host)
        {
            // Both constructors derive the WMI scope once here, and the instance IsClusterSystem
            // overload reads only these two fields.
            this.ClusterHostName = host;
            this.WmiScopeCluster = WmiHelper.ScopeCluster(ClusterHostName);
        }

        /// <summary>
        /// Query failures on the cluster class mean "not a cluster" and return false, but a failure
        /// while listing nodes is rethrown as PelnetiaException. nodeList is empty whenever the result
        /// is false.
        /// </summary>
        public bool IsClusterSystem(out string clusterName, out List<string> nodeList)
        {
            clusterName = string.Empty;
            nodeList = new List<string>();
            PelnetiaLogger.LogBeginFunction();
            try
            {
                //now check it is a cluster system.
                using (ManagementObjectSearcher wmiservice = WmiHelper.GetSearcher(WmiScopeCluster, "SELECT * FROM MSCLUSTER_CLUSTER"))
                {
                    try
                    {
                        using (ManagementObjectCollection wmiclusterCollection = wmiservice.Get())
                        {
                            PelnetiaLogger.LogTrace("Accessing collection..");
                            // Reading Count on a ManagementObjectCollection runs the query. A host
                            // without the cluster class either returns an empty set or throws, and
                            // both cases end in false.
                            if (wmiclusterCollection == null || wmiclusterCollection.Count <= 0)
                            {
                                PelnetiaLogger.LogTrace(String.Format("WMI query '{0}' returned empty. Config is not a cluster.", ClusterQuery));
                                return false;
                            }
                            if (wmiclusterCollection.Count > 1)
                            {
                                PelnetiaLogger.LogWarning(String.Format("Expecting only 1 object, got {0}", wmiclusterCollection.Count));
                            }
                            PelnetiaLogger.LogTrace(String.Format("Config is a cluster."));
                            // Only the first cluster object is read, because the break leaves the
                            // loop once its name is taken. The warning above is the only trace of
                            // any extra objects.
                            foreach (ManagementObject wmiserviceInfo in wmiclusterCollection)
                            {
                                using (wmiserviceInfo)
                                {
                                    if (wmiserviceInfo == null)
                                    {
                                        PelnetiaLogger.LogTrace(String.Format("Wmi query returned null/empty list of objects."));
                                        return false;
                                    }
                                    clusterName = wmiserviceInfo.Properties["Name"].Value as String;
                                    PelnetiaLogger.LogTrace(String.Format("cluster name = {0}", clusterName));
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogTrace(String.Format("WMI query '{0}' threw exception '{1}'. Config is not a cluster.", ClusterQuery, ex.Message));
                        return false;
                    }
                }

                using (ManagementObjectSearcher nodes = WmiHelper.GetSearcher(WmiScopeCluster, "SELECT * FROM MSCLUSTER_NODE"))
                {
                    using (ManagementObjectCollection nodesFound = nodes.Get())
                    {
                        foreach (ManagementObject nodeInfo in nodesFound)
                        {
                            using (nodeInfo)
                            {
                                // A node whose Name is null is added to the list as null, but the
                                // trace line below then throws on ToString, and the outer catch
                                // turns that into a PelnetiaException.
                                nodeList.Add(nodeInfo.Properties["Name"].Value as String);
                                PelnetiaLogger.LogTrace(String.Format("cluster node = {0}", nodeInfo.Properties["Name"].Value.ToString()));
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                PelnetiaLogger.LogError(String.Format("An error occured while checking if it is a cluster system. reason = {0}", exc.Message));
                throw new PelnetiaException(exc);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Being static, this table is shared by every instance and lives for the process. Its keys
        /// are host strings exactly as passed, compared with default string equality, so
        /// differently cased names count as different hosts.
        /// </summary>
        private static Hashtable CheckedForCluster = new Hashtable();

        /// <summary>
        /// Unlike the other overload, this one builds its scope from the host argument, never
        /// throws and reads no names. A null or empty host returns false without running any query.
        /// </summary>
        public bool IsClusterSystem(string host)
        {
            PelnetiaLogger.LogBeginFunction();
            var isClusterConfig = false;
            ManagementObjectCollection wmiclusterCollection = null;
            // now check it is a cluster system.
            ManagementObjectSearcher wmiservice = null;
            try
            {
                PelnetiaLogger.LogTrace(String.Format("Host: {0}", host));
                if (string.IsNullOrEmpty(host))
                {
                    PelnetiaLogger.LogTrace(String.Format("Host is empty. Skip cluster check."));
                    return isClusterConfig;
                }
                using (wmiservice = WmiHelper.GetSearcher(WmiHelper.ScopeCluster(host), "SELECT * FROM MSCLUSTER_CLUSTER"))
                {
                    using (wmiclusterCollection = wmiservice.Get())
                    {
                        if (wmiclusterCollection == null || wmiclusterCollection.Count <= 0)
                        {
                            PelnetiaLogger.LogTrace(String.Format("WMI query '{0}' returned empty. Config is not a cluster.", ClusterQuery));
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(String.Format("Config is a cluster."));
                            isClusterConfig = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are sorted by message text. An endpoint-mapper failure is logged as an
                // error once per host, an invalid-namespace failure only at trace level, and
                // anything else as an error every time.
                if ((exc.Message).CaseInsensitiveContains("endpoints available from the endpoint mapper"))
                {
                    if (!ClusterHelper.CheckedForCluster.ContainsKey(host))
                    {
                        ClusterHelper.CheckedForCluster.Add(host, true);
                        PelnetiaLogger.LogError(String.Format(SDResources.FAILED_TO_GET_CLUSTER_SVC, host, exc.Message));
                    }
                }
                else if ((exc.Message).CaseInsensitiveContains("Invalid namespace"))
                {
                    PelnetiaLogger.LogTrace(String.Format(SDResources.FAILED_TO_CHECK_CLUSTER, exc.Message));
                }
                else
                {
                    PelnetiaLogger.LogError(String.Format(SDResources.FAILED_TO_CHECK_CLUSTER, exc.Message));
                }

            }
            finally
            {
                if (wmiclusterCollection != null)
                {
                    wmiclusterCollection.Dispose();
                }
                if (wmiservice != null)
                {
                    wmiservice.Dispose();
                }
                PelnetiaLogger.LogEndFunction();
            }
            // This line is reached both for a negative query result and for any caught exception,
            // so false does not tell "not a cluster" apart from "could not check".
            return isClusterConfig;
        }
    }
}
