using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>Mount-SdClone and Dismount-SdClone of a volume exported over NFS, and the export rules they leave.</summary>
    public class CloneMountTests
    {
        [Fact]
        public void SnapshotIsMountedAsAnExportedCloneAndDismounted()
        {
            string name;
            var system = Storage.Connect("p022-clone", out name);
            system.SetFeature("flexclone", "on");
            system.AddVolume("vol_nfs", Storage.Aggregate, 10 * Storage.GB, "/vol_nfs");
            // db.dat is written before the snapshot and later.dat after it, so the clone must show
            // the first and not the second.
            system.WriteFile("vol_nfs", "/data/db.dat", 1024 * 1024);
            var snapshots = StorageServiceProviderFactory.SnapshotMgmtServiceProvider;
            snapshots.CreateSnapshot(new CreateSnapshotRequest(new List<string> { "vol_nfs" }, "backup1", name));
            system.WriteFile("vol_nfs", "/data/later.dat", 1024);
            var sys = new List<SmSecurityFlavor> { new SmSecurityFlavor("sys") };
            var rule = new ExportRule { ClientMatch = "127.0.0.1", Protocol = new[] { "nfs" }, ReadOnlySecurityFlavor = sys, ReadWriteSecurityFlavor = sys };

            var mounted = snapshots.MountSnapshot(new MountCloneRequest
            {
                Snapshot = new SnapshotLocator { SnapshotName = "backup1" },
                Resources = new List<CloneResource> { new CloneResource { Resource = new SDStorageVolume("vol_nfs", name) } },
                MountCloneInfo = new NFSMountInfo { ExportRule = rule },
            });

            Assert.Equal(0, mounted.Result.SDError);
            var clone = (SDStorageVolume)Assert.Single(mounted.MountResults).MountedResource.Clone;
            Assert.True(system.HasFile(clone.Name, "/data/db.dat"));
            Assert.False(system.HasFile(clone.Name, "/data/later.dat"));
            // Mounting adds exactly this client to the system's export rules.
            Assert.Equal(new[] { "127.0.0.1" }, Rules(name));

            // Dismounts by the clone name the mount returned, not the source volume.
            var dismounted = snapshots.DismountSnapshot(new DismountCloneRequest
            {
                CloneResource = new List<CloneResource> { new CloneResource { Resource = new SDStorageVolume(clone.Name, name) } },
            });

            Assert.Equal(0, dismounted.Result.SDError);
            Assert.False(system.HasVolume(clone.Name));
            // Dismount deletes the clone volume and removes the export rule it added; the snapshot
            // can then be removed without error.
            Assert.Empty(Rules(name));
            Assert.Equal(0, snapshots.RemoveSnapshot(new RemoveSnapshotRequest(new List<string> { "vol_nfs" }, "backup1", name)).Result.SDError);
        }

        [Fact]
        public void CloneIsNamedByTheAddressOfAnNfsInterface()
        {
            string name;
            var system = Storage.Connect("p022-clone", out name);
            system.SetFeature("flexclone", "on");
            system.AddNetInterface("lif_nfs", "10.0.22.5", "nfs");
            system.AddVolume("vol1", Storage.Aggregate, 10 * Storage.GB, "/vol1");
            var snapshots = StorageServiceProviderFactory.SnapshotMgmtServiceProvider;
            snapshots.CreateSnapshot(new CreateSnapshotRequest(new List<string> { "vol1" }, "backup1", name));
            var sys = new List<SmSecurityFlavor> { new SmSecurityFlavor("sys") };
            var rule = new ExportRule { ClientMatch = "127.0.0.1", Protocol = new[] { "nfs" }, ReadOnlySecurityFlavor = sys, ReadWriteSecurityFlavor = sys };

            var mounted = snapshots.MountSnapshot(new MountCloneRequest
            {
                Snapshot = new SnapshotLocator { SnapshotName = "backup1" },
                Resources = new List<CloneResource> { new CloneResource { Resource = new SDStorageVolume("vol1", name) } },
                MountCloneInfo = new NFSMountInfo { ExportRule = rule, GetLifDetails = true },
            });

            Assert.Equal(0, mounted.Result.SDError);
            var clone = (SDStorageVolume)Assert.Single(mounted.MountResults).MountedResource.Clone;
            Assert.Equal("10.0.22.5:/vol/" + clone.Name, clone.FullPath);
        }

        /// <summary>
        /// Lists the client match of each export rule on the named system; a null list from the
        /// provider counts as none.
        /// </summary>
        private static IEnumerable<string> Rules(string name)
        {
            var rules = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverExportRule(new GetVserverExportRuleRequest(new List<string> { name }));
            Assert.Equal(0, rules.Result.SDError);
            return (rules.ExportRuleList ?? new List<ExportRule>()).Select(r => r.ClientMatch).ToList();
        }
    }
}
