/*
 * A replication strategy that needs no preparation: it reports that no pre-replication processing
 * is required, and PrepareForReplication returns without touching the request.
 */
namespace SnapDrive.Pelnetia.Core.Replication
{

    using SMCoreContracts;

    using SnapDrive.Pelnetia.Common.Infrastructure.Utils;

    public class CIFSReplicationStrategy:IReplicationStrategy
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
