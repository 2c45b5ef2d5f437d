/*
 * Chooses the connect strategy for a request from the resource type of its first entry: an
 * SDStorageLunPath gives the SAN strategy, anything else the SMB one.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core
{
    public class SnapConnectStrategyManager
    {
        public static ISnapConnectStrategy GetSnapConnectStrategy(SDSnapshotConnectRequest1 request)
        {
            // A null access point on the first snapshot selects SMB; later snapshots are never
            // inspected.
            if (request.SnapshotConnectParams.SnapshotToConnect[0].AccessPoint != null
                && request.SnapshotConnectParams.SnapshotToConnect[0].AccessPoint.ResourceType == SMCoreContracts.ResourceType.SDStorageLunPath)
                return new SANSnapConnectStrategy();

            return new SMBSnapConnectStrategy();
        }

        public static ISnapConnectStrategy GetSnapConnectStrategy(SDSnapshotDisconnectRequest1 request)
        {
            // An empty StorageResources array throws here.
            if (request.StorageResources[0].ResourceType == SMCoreContracts.ResourceType.SDStorageLunPath)
                return new SANSnapConnectStrategy();

            return new SMBSnapConnectStrategy();
        }
    }
}
