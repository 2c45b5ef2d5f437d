using System;
using System.Collections.Generic;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Resource to restore --> the snapshot it is restored from.
    /// </summary>
    public class RestoreResourceDict : Dictionary<SDStorageResource, SnapshotLocator>
    { }

    /// <summary>
    /// SnapMirror snapshot --> the paths restored from it, so each snapshot is restored by one call.
    /// </summary>
    public class SnapMirrorRestoreSnapshotLocatorDic : Dictionary<SnapMirrorRestoreSnapshotLocator, List<string>>
    { }

    /// <summary>
    /// Names a snapshot on the SnapMirror source (secondary) and the volume it restores to. Two
    /// locators naming the same snapshot and destination are equal.
    /// </summary>
    public class SnapMirrorRestoreSnapshotLocator : IEquatable<SnapMirrorRestoreSnapshotLocator>
    {
        public string SourceVserverName { get; set; }
        public string SourceVolumeName { get; set; }
        public string SnapshotName { get; set; }
        public string VersionUuid { get; set; }
        public string DestinationVserverName { get; set; }
        public string DestinationVolumeName { get; set; }

        public bool Equals(SnapMirrorRestoreSnapshotLocator other)
        {
            return other != null
                && string.Equals(SourceVserverName, other.SourceVserverName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(SourceVolumeName, other.SourceVolumeName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(SnapshotName, other.SnapshotName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(VersionUuid, other.VersionUuid, StringComparison.OrdinalIgnoreCase)
                && string.Equals(DestinationVserverName, other.DestinationVserverName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(DestinationVolumeName, other.DestinationVolumeName, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SnapMirrorRestoreSnapshotLocator);
        }

        public override int GetHashCode()
        {
            return string.Join("|", SourceVserverName, SourceVolumeName, SnapshotName, VersionUuid,
                DestinationVserverName, DestinationVolumeName).ToUpperInvariant().GetHashCode();
        }
    }
}
