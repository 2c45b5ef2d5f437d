/*
 * Tests the snapshot service provider on two volumes of a fresh system. The tests take, rename and
 * remove a snapshot on both volumes, remove a snapshot that exists on only one volume, and set
 * then clear a SnapMirror label. TwoVolumes creates vol1 and vol2 from the shared Volumes list.
 * That list is also the volume list of each request and the expected sorted result. Assertions
 * check the system's own snapshot state through HasSnapshot and SnapshotNames, not only the
 * responses.
 */
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>The storage side of New-SdSnapshot, Rename-SdSnapshot, Remove-SdSnapshot and Set-SdSnapshot.</summary>
    public class SnapshotTests
    {
        /// <summary>
        /// Kept in sorted order, because results are sorted with OrderBy before they are compared
        /// with this list.
        /// </summary>
        private static readonly List<string> Volumes = new List<string> { "vol1", "vol2" };

        private static DataONTAP.StandIn.StorageSystem TwoVolumes(out string name)
        {
            var system = Storage.Connect("p022-snap", out name);
            foreach (string volume in Volumes)
                system.AddVolume(volume, Storage.Aggregate, 10 * Storage.GB, "/" + volume);
            return system;
        }

        [Fact]
        public void SnapshotIsTakenRenamedAndRemovedOnEveryVolume()
        {
            string name;
            var system = TwoVolumes(out name);
            var snapshots = StorageServiceProviderFactory.SnapshotMgmtServiceProvider;

            var created = snapshots.CreateSnapshot(new CreateSnapshotRequest(Volumes, "nightly", name));
            Assert.Equal(0, created.Result.SDError);
            // Per-volume results may come back in any order, so the volume names are sorted before
            // the comparison.
            Assert.Equal(Volumes, created.SnapshotResults.Select(r => r.StorageVolume).OrderBy(v => v));
            Assert.All(Volumes, v => Assert.True(system.HasSnapshot(v, "nightly")));

            var renamed = snapshots.RenameSnapshot(new RenameSnapshotRequest(Volumes, "nightly", "nightly_old", name));
            Assert.Equal(0, renamed.Result.SDError);
            // Each volume must hold only the new name; the old name must not remain next to it.
            Assert.All(Volumes, v => Assert.Equal(new[] { "nightly_old" }, system.SnapshotNames(v)));

            var removed = snapshots.RemoveSnapshot(new RemoveSnapshotRequest(Volumes, "nightly_old", name));
            Assert.Equal(0, removed.Result.SDError);
            Assert.All(Volumes, v => Assert.Empty(system.SnapshotNames(v)));
        }

        [Fact]
        public void SnapshotMissingOnOneVolumeIsRemovedFromTheOthers()
        {
            string name;
            var system = TwoVolumes(out name);
            var snapshots = StorageServiceProviderFactory.SnapshotMgmtServiceProvider;
            // Only vol1 gets the hourly snapshot, so the removal below fails on vol2.
            snapshots.CreateSnapshot(new CreateSnapshotRequest(new List<string> { "vol1" }, "hourly", name));

            var removed = snapshots.RemoveSnapshot(new RemoveSnapshotRequest(Volumes, "hourly", name));

            // The overall error is SnapshotRemoveFailed, while the per-volume results show vol1 at
            // 0 and vol2 failed. The snapshot on vol1 stays removed, as the last assertion checks.
            Assert.Equal((int)SDAPIErrors.SnapshotRemoveFailed, removed.Result.SDError);
            Assert.Equal(new[] { "vol1:0", "vol2:" + (int)SDAPIErrors.SnapshotRemoveFailed }, removed.SnapshotResults.OrderBy(r => r.StorageVolume).Select(r => r.StorageVolume + ":" + r.SDError));
            Assert.False(system.HasSnapshot("vol1", "hourly"));
        }

        [Fact]
        public void SnapshotLabelIsSetAndCleared()
        {
            string name;
            TwoVolumes(out name);
            var snapshots = StorageServiceProviderFactory.SnapshotMgmtServiceProvider;
            snapshots.CreateSnapshot(new CreateSnapshotRequest(new List<string> { "vol1" }, "weekly", name));
            var locator = new SnapshotLocator { StorageSystemName = name, StorageVolumeName = "vol1", SnapshotName = "weekly" };

            // For this call the error sits under SnapshotSetAttributesResult.Message rather than
            // under Result.
            Assert.Equal(0, snapshots.SetSnapshotLabel(new SetSnapshotLabelRequest(locator, "vault_weekly", new SmRequestBase())).SnapshotSetAttributesResult.Message.SDError);
            Assert.Equal("vault_weekly", Label(snapshots, name));

            // A null label clears the label, so Label then returns null.
            snapshots.SetSnapshotLabel(new SetSnapshotLabelRequest(locator, null, new SmRequestBase()));
            Assert.Null(Label(snapshots, name));
        }

        /// <summary>
        /// Looks up weekly on vol1, asserts that the lookup gives one volume result with one
        /// snapshot, and returns that snapshot's SnapmirrorLabel.
        /// </summary>
        private static string Label(SDSnapshotManagement snapshots, string name)
        {
            var listed = snapshots.GetSnapshot(new GetSnapshotRequest(name, new[] { "vol1" }, "weekly"));
            Assert.Equal(0, listed.Result.SDError);
            return listed.SnapshotResults.Single().Snapshots.Single().SnapmirrorLabel;
        }
    }
}
