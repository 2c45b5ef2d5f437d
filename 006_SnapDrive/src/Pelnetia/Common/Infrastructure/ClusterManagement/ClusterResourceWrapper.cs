using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using SMCoreContracts;
using SnapDrive.HostUtilities.ClusApi;
using SnapDrive.Pelnetia.Common.Infrastructure.CIM;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement
{
    /// <summary>
    /// Reads cluster resources, groups and cluster shared volumes of one cluster machine through WMI, and
    /// switches the redirected access of a cluster shared volume through the cluster API.
    /// </summary>
    public class ClusterResourceWrapper
    {
        protected string m_strMachine;
        protected string _scope_cluster;

        /// <summary>
        /// The local cluster.
        /// </summary>
        public ClusterResourceWrapper()
            : this(null)
        {
        }

        public ClusterResourceWrapper(string strMachine)
        {
            m_strMachine = strMachine;
            _scope_cluster = WmiQueries._scope_cluster(strMachine);
        }

        /// <summary>
        /// All resources of a type.
        /// </summary>
        public void GetResourceData(string resourceType, out List<ClusterResource> lstResources)
        {
            GetResourceData(resourceType, string.Empty, string.Empty, false, out lstResources);
        }

        /// <summary>
        /// Resources of a type whose property (a private property when bPrivate) equals the value, ignoring
        /// case; an empty property name takes every resource of the type.
        /// </summary>
        public void GetResourceData(string resourceType, string propertyName, string propertyValue, bool bPrivate,
            out List<ClusterResource> lstResources)
        {
            lstResources = new List<ClusterResource>();
            foreach (ClusterResource res in Query(string.Format(WmiQueries._wql_res_type, Escape(resourceType))))
            {
                if (!string.IsNullOrEmpty(propertyName))
                {
                    CIMProperty value;
                    var map = bPrivate ? res._priv_props : res._props;
                    if (!map.TryGetValue(propertyName, out value) || value.Value == null ||
                        !string.Equals(value.Value.ToString(), propertyValue, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                }
                lstResources.Add(res);
            }
        }

        /// <summary>
        /// The resource of a name, when its type is resourceType (any type for null or empty); null when
        /// there is none.
        /// </summary>
        public void GetResourceData(string resourceName, string resourceType, out ClusterResource resource)
        {
            resource = Query(string.Format(WmiQueries._wql_res_name, Escape(resourceName)))
                .FirstOrDefault(res => string.IsNullOrEmpty(resourceType) ||
                    string.Equals(res.GetResProperty<string>("Type", false), resourceType, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// All cluster shared volumes with their owners.
        /// </summary>
        public void GetCSVResourceData(out List<ClusterCSVResource> lstCSVResources)
        {
            lstCSVResources = new List<ClusterCSVResource>();
            using (var searcher = WmiHelper.GetSearcher(_scope_cluster, WmiQueries._wql_csv))
            using (var collection = searcher.Get())
            {
                foreach (ManagementObject mo in collection)
                {
                    using (mo)
                    {
                        var csv = new ClusterCSVResource(m_strMachine);
                        csv.Initialize(mo);
                        lstCSVResources.Add(csv);
                    }
                }
            }
        }

        /// <summary>
        /// The node owning a resource group, or null when the group is not found.
        /// </summary>
        public string GetGroupOwner(string resourceGroup)
        {
            using (var searcher = WmiHelper.GetSearcher(_scope_cluster, string.Format(WmiQueries._wql_resgroupexist, Escape(resourceGroup))))
            using (var collection = searcher.Get())
            {
                foreach (ManagementObject mo in collection)
                {
                    using (mo)
                    {
                        return mo.Properties["OwnerNode"].Value as string;
                    }
                }
            }
            PelnetiaLogger.LogTrace(string.Format("Resource group '{0}' not found on '{1}'", resourceGroup, m_strMachine));
            return null;
        }

        /// <summary>
        /// Turns off direct I/O of the cluster shared volume mounted at the reparse point; true when it
        /// was done.
        /// </summary>
        public bool TurnOnCSVRedirectedAccess(string server, string csvReparsePoint)
        {
            return WithSharedVolume(csvReparsePoint, res =>
            {
                res.DisableCsvDirectIo();
                return true;
            });
        }

        public void TurnOffCSVRedirectedAccess(string server, string csvReparsePoint)
        {
            WithSharedVolume(csvReparsePoint, res =>
            {
                res.EnableCsvDirectIo();
                return true;
            });
        }

        /// <summary>
        /// True when the cluster shared volume at the reparse point has no direct I/O.
        /// </summary>
        public bool IsCSVRedirectedAccessOn(string server, string csvReparsePoint)
        {
            const uint VolumeStateNoDirectIO = 1;
            return WithSharedVolume(csvReparsePoint, res =>
                res.GetCsvInfo().Any(info => (info.FaultState & VolumeStateNoDirectIO) != 0));
        }

        private bool WithSharedVolume(string csvReparsePoint, Func<Resource, bool> action)
        {
            string path = (csvReparsePoint ?? string.Empty).TrimEnd('\\');
            using (Cluster cluster = Cluster.Open())
            {
                if (cluster == null)
                {
                    PelnetiaException ex = new PelnetiaException("Unable to open the cluster.");
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }
                foreach (string name in cluster.GetClusterSharedVolumeNames().ToList())
                {
                    Resource res = cluster.GetResource(name);
                    if (res == null)
                    {
                        continue;
                    }
                    var infos = res.GetCsvInfo();
                    if (infos != null && infos.Any(info =>
                        string.Equals((info.szVolumeFriendlyName ?? string.Empty).TrimEnd('\\'), path, StringComparison.OrdinalIgnoreCase)))
                    {
                        return action(res);
                    }
                }
            }
            PelnetiaLogger.LogTrace(string.Format("No cluster shared volume at '{0}'", csvReparsePoint));
            return false;
        }

        private IEnumerable<ClusterResource> Query(string query)
        {
            var resources = new List<ClusterResource>();
            using (var searcher = WmiHelper.GetSearcher(_scope_cluster, query))
            using (var collection = searcher.Get())
            {
                foreach (ManagementObject mo in collection)
                {
                    using (mo)
                    {
                        var res = new ClusterResource(m_strMachine);
                        res.Initialize(mo);
                        resources.Add(res);
                    }
                }
            }
            return resources;
        }

        private static string Escape(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
