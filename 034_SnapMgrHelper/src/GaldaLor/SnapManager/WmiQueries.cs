namespace GaldaLor.SnapManager
{
    /// <summary>
    /// The WMI scopes and queries of the cluster and service lookups.
    /// </summary>
    public static class WmiQueries
    {
        public const string RootNamespace = @"root\cimv2";

        public const string ClusterNamespace = @"root\MSCluster";

        public const string _wql_cluster = "SELECT * FROM MSCluster_Cluster";

        public const string _wql_cluster_nodes = "SELECT * FROM MSCluster_Node";

        public static string _scope_cimv2(string machine)
        {
            return string.Format(@"\\{0}\{1}", machine, RootNamespace);
        }

        public static string _scope_cluster(string machine)
        {
            return string.Format(@"\\{0}\{1}", machine, ClusterNamespace);
        }

        public static string _wql_servicesLikeDisplayName(string displayName)
        {
            return string.Format("SELECT * FROM Win32_Service WHERE DisplayName LIKE '%{0}%'", displayName.Replace("'", "\\'"));
        }
    }

    /// <summary>
    /// Connects to a WMI namespace of a host, as the current user or with the given credentials.
    /// </summary>
    public static class WMIHelper
    {
        public static System.Management.ManagementScope ConnectToNamespace(string host, string wmiNamespace)
        {
            var scope = new System.Management.ManagementScope(string.Format(@"\\{0}\{1}", host, wmiNamespace));
            scope.Connect();
            return scope;
        }

        public static System.Management.ManagementScope ConnectToNamespaceWithCredentals(string host, string wmiNamespace, string user, string password)
        {
            var options = new System.Management.ConnectionOptions
            {
                Username = user,
                Password = password,
                Impersonation = System.Management.ImpersonationLevel.Impersonate,
                EnablePrivileges = true
            };
            var scope = new System.Management.ManagementScope(string.Format(@"\\{0}\{1}", host, wmiNamespace), options);
            scope.Connect();
            return scope;
        }
    }

    /// <summary>
    /// A searcher for a WMI query in a scope given by its path.
    /// </summary>
    public static class SmWmiConnection
    {
        public static System.Management.ManagementObjectSearcher GetSearcher(string scope, string query)
        {
            return new System.Management.ManagementObjectSearcher(scope, query);
        }
    }
}
