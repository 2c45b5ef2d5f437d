/*
 * Declares one step that adds further storage details to an existing map of resources to object
 * graphs, taking the clone level only when asked.
 */
using System.Collections.Generic;
using SMCoreContracts;


namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Retrieve the additional storage details.
    /// </summary>
    public interface IStorageFootprintResolver
    {
        void SetStorageDetailInfo(Dictionary<SDStorageResource, SDStorageObjectGraph> resourceObjectGraphs,
                                  bool getFlexCloneLevel = false);
    }
}
