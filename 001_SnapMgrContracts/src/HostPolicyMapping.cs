namespace SnapMgrContracts
{
    /// <summary>
    /// Required to find all the policies against a given host
    /// Not a contract
    /// </summary>
    public class HostPolicyMapping
    {
        /// <summary>
        /// Members start non-null so the mapping can be filled in field by field.
        /// </summary>
        public HostPolicyMapping()
        {
            Host = new SMCoreContracts.SmHost();
            Policy = new SMCoreContracts.SmPolicy();
        }
        public SMCoreContracts.SmHost Host { get; set; }
        public SMCoreContracts.SmPolicy Policy { get; set; }
    }
}
