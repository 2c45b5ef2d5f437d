/*
 * Declares one conversion from host resources to a dictionary of storage object graphs keyed by
 * resource, with two detail flags off by default.
 */
using System.Collections.Generic;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    interface IHostToStorageConverter
    {
        Dictionary<SDStorageResource, SDStorageObjectGraph> Convert(IEnumerable<SDStorageResource> hostResources, bool getDetailedInfo = false, bool getFlexCloneLevel = false);
    }
}
