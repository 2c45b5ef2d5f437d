using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// class for snapshot connect cloning strategy manager
    /// </summary>
    public class SnapshotConnectCloningStrategyManager
    {
        /// <summary>
        /// Gets the cloning strategy.
        /// </summary>
        /// <param name="useSisClone"></param>
        /// <param name="graph"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public static SnapshotConnectCloneStrategy GetCloningStrategy(bool useSisClone,
                                            StorageSystemResourceGraphInfo graph, SDSnapshotConnectRequest1 request)
        {
            // False selects the flex clone strategy; true selects the sis clone strategy.
            if (!useSisClone)
            {
                return new SnapshotConnectFlexCloneStrategy(graph, request);

            } else {
                return new SnapshotConnectSisCloneStrategy(graph, request);
            }
        }
    }
}
