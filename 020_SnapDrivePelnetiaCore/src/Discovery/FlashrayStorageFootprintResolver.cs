using System.Collections.Concurrent;
using System.Collections.Generic;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Discovery
{
    /// <summary>
    /// Resolver class to get the storage footprint Details of the volume objects for flashray
    /// </summary>
    public class FlashrayStorageFootprintResolver : IStorageFootprintResolver
    {
        /// <summary>
        /// Sets the storage information to the volumes.
        /// </summary>
        /// <param name="resourceObjectGraphs">Reference to the Resource and object graph dictionary</param>
        public void SetStorageDetailInfo(Dictionary<SDStorageResource, SDStorageObjectGraph> resourceObjectGraphs, bool getFlexCloneLevel)
        {
        }
    }
}
