namespace SnapDrive.Pelnetia.Core.Replication
{

    using SMCoreContracts;

    /// <summary>
    /// SAN replication updates the mirrors of the LUN's volume as they are; like CIFS, it needs
    /// no preparation.
    /// </summary>
    public class SANReplicationStrategy : IReplicationStrategy
    {
        public bool PreReplicationProcessingNeeded
        {
            get { return false; }
        }

        public void PrepareForReplication(SDSnapmirrorUpdateRequest request)
        {
            return;
        }
    }
}
