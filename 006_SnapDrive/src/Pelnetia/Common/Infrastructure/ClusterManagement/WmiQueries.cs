namespace SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement
{
    /// <summary>
    /// WMI scopes, queries and object paths of the failover cluster (root\MSCluster) and CIMv2 lookups.
    /// </summary>
    public static class WmiQueries
    {
        public const string _wql_cluster = WmiHelper.WqlCluster;

        public const string _wql_cluster_nodes = WmiHelper.WqlClusterNodes;

        /// <summary>Disks that can be added to the cluster.</summary>
        public const string _wql_available_disk = "SELECT * FROM MSCluster_AvailableDisk";

        /// <summary>An available disk by its Id (the GPT GUID or the MBR signature).</summary>
        public const string cluster_available_disk_get = "MSCluster_AvailableDisk.Id=\"{0}\"";

        /// <summary>A resource group by name.</summary>
        public const string _wql_resgroupexist = "SELECT * FROM MSCluster_ResourceGroup WHERE Name = '{0}'";

        /// <summary>Resource groups by group type.</summary>
        public const string _wql_resgroupname = "SELECT * FROM MSCluster_ResourceGroup WHERE GroupType = {0}";

        /// <summary>The group type of the Available Storage group.</summary>
        public const string Available_Storage_GroupType = "2";

        /// <summary>A resource by name.</summary>
        public const string _wql_res_name = "SELECT * FROM MSCluster_Resource WHERE Name = '{0}'";

        /// <summary>Resources by resource type.</summary>
        public const string _wql_res_type = "SELECT * FROM MSCluster_Resource WHERE Type = '{0}'";

        /// <summary>All cluster shared volumes.</summary>
        public const string _wql_csv = "SELECT * FROM MSCluster_ClusterSharedVolume";

        /// <summary>A Windows server feature by name.</summary>
        public const string _wql_win32_server_feature = "SELECT * FROM Win32_ServerFeature WHERE Name = '{0}'";

        public static string _scope_cluster(string machine)
        {
            return WmiHelper.ScopeCluster(machine);
        }

        public static string _scope_win32(string machine)
        {
            return WmiHelper.ScopeCimV2(machine);
        }

        /// <summary>
        /// The association rows of a resource and its owner nodes; PartComponent is the node path.
        /// </summary>
        public static string _wql_csv_res_owner(string resourceName)
        {
            return string.Format("SELECT * FROM MSCluster_ResourceToPossibleOwner WHERE GroupComponent = 'MSCluster_Resource.Name=\"{0}\"'",
                resourceName.Replace("\\", "\\\\"));
        }

        /// <summary>
        /// Takes the node name out of a node object path, e.g. \\H\root\MSCluster:MSCluster_Node.Name="N1" gives N1;
        /// a value without a Name key is returned as it is.
        /// </summary>
        public static string _Trim_OwnerNode(string ownerKey)
        {
            if (string.IsNullOrEmpty(ownerKey))
            {
                return string.Empty;
            }
            const string key = "Name=\"";
            int start = ownerKey.IndexOf(key, System.StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                return ownerKey;
            }
            start += key.Length;
            int end = ownerKey.IndexOf('"', start);
            return end < 0 ? ownerKey.Substring(start) : ownerKey.Substring(start, end - start);
        }
    }

    /// <summary>
    /// Cluster resource types and well-known group names.
    /// </summary>
    public static class ResourceTypes
    {
        public const string _disk = WmiHelper.PhysicalDisk;
        public const string _cluster_available_storage_group = "Available Storage";
        public const string _cluster_resource_group = "Cluster Group";
    }
}
