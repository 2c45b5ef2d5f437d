using System.Collections.Generic;
using System.Collections.Concurrent;
using SnapDrive.Pelnetia.Core;

namespace SnapDrive.Pelnetia.Core.Restore
{
    // Vserver --> VolName --> LockedResources
    // * VserverName is the Key for this outermost Dictionary.
    public class VserverVolResourceDict : ConcurrentDictionary<string, VolResourceDict>
    { }

    // VolName --> LockedResources
    public class VolResourceDict : ConcurrentDictionary<string, List<SANRestoreResource>>
    { }
}
