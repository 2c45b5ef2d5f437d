namespace SnapMgrContracts
{
    /// <summary>
    /// A failover cluster resource: its name, its group, the node that owns it and its state.
    /// </summary>
    public class SMClusterResource
    {
        public string strName;
        public string strResGroup;
        public string strOwner;
        public SMClusterResourceState state;
    }
}
