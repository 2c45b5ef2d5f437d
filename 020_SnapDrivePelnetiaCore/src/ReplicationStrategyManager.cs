/*
 * Chooses a replication strategy for a snapmirror update request. Directory resources get the CIFS
 * strategy; every other request, including one with no resource, gets the SAN strategy.
 */
namespace SnapDrive.Pelnetia.Core
{
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
    using SnapDrive.Pelnetia.Core.Replication;

    public static class ReplicationStrategyManager
    {
        /// <summary>
        /// Both strategies are single shared static instances, so every caller receives the same
        /// object.
        /// </summary>
        private static CIFSReplicationStrategy cifsReplicationStrategy = new CIFSReplicationStrategy();
        private static SANReplicationStrategy sanReplicationStrategy = new SANReplicationStrategy();

        public static IReplicationStrategy GetReplicationStrategy(SDSnapmirrorUpdateRequest sdSnapmirrorUpdateRequest)
        {
            if (sdSnapmirrorUpdateRequest.SDStorageResource != null &&
                sdSnapmirrorUpdateRequest.SDStorageResource.ResourceType == ResourceType.SDDirectory)
            {
                return cifsReplicationStrategy;
            }

            return sanReplicationStrategy;
        }
    }
}
