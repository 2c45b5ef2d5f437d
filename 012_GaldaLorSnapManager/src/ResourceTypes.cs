namespace GaldaLor.SnapManager
{
    /// <summary>
    /// Failover cluster resource types that the SQL plug-in looks up.
    /// </summary>
    public static class ResourceTypes
    {
        public const string _network = "Network Name";
        public const string _sqlserver = "SQL Server";
        public const string _sqlagent = "SQL Server Agent";
        public const string _sqlAg = "SQL Server Availability Group";
    }
}
