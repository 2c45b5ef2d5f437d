/*
 * Tests volume provisioning and removal through ProvisioningManager on systems made by
 * Storage.Connect. Settings builds a request for the shared aggregate with a junction path of
 * /name and a 10 percent snap reserve. The tests cover a normal provision and removal,
 * provisioning with snapdiff on, refusal to remove a volume that is a SnapMirror source, and
 * refusal to provision a volume larger than the aggregate.
 */
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>New-SdVolume and Remove-SdVolume.</summary>
    public class VolumeTests
    {
        private static VolumeSettings Settings(string storageSystem, string name, string size)
        {
            // SnapReserve is a percentage of the size, which is why the test expects SizeTotal to
            // be 90 percent of the requested size.
            return new VolumeSettings { StorageSystem = storageSystem, Name = name, Aggregate = Storage.Aggregate, Size = size, JunctionPath = "/" + name, SnapReserve = 10 };
        }

        [Fact]
        public void VolumeIsProvisionedWithItsSettingsAndRemoved()
        {
            string name;
            var system = Storage.Connect("p022-vol", out name);

            var provisioned = new ProvisioningManager().ProvisionVolume(new ProvisionVolumeRequest(Settings(name, "vol_a", "20g")));
            Assert.Equal(0, provisioned.Result.SDError);
            var listed = StorageServiceProviderFactory.VolumeManagementServiceProvider.GetVolumes(new GetVolumesRequest { StorageSystemId = name, Volumes = new List<string> { "vol_a" } });
            SDStorageVolume volume = listed.GetVolumesResult.Single().Volume;
            Assert.Equal("/vol_a", volume.JunctionPath);
            // 20g is 21474836480 bytes. With 10 percent reserved, SizeTotal is 21474836480 × 90 /
            // 100 = 19327352832.
            Assert.Equal(20UL * 1024 * 1024 * 1024 * 90 / 100, volume.SizeTotal);

            // Remove-SdVolume: unmounted from its junction, taken offline, then destroyed.
            var removed = new ProvisioningManager().RemoveVolume(new SDGetRemoveVolumeRequest { StorageSystem = name, Name = "vol_a" });
            Assert.Equal(0, removed.Result.SDError);
            Assert.False(system.HasVolume("vol_a"));
        }

        [Fact]
        public void VolumeWithSnapdiffIsProvisioned()
        {
            string name;
            var system = Storage.Connect("p022-vol", out name);
            var settings = Settings(name, "vol_s", "10g");
            settings.EnableSnapdiff = true;

            var provisioned = new ProvisioningManager().ProvisionVolume(new ProvisionVolumeRequest(settings));

            Assert.Equal(0, provisioned.Result.SDError);
            Assert.True(system.HasVolume("vol_s"));
        }

        [Fact]
        public void MirroredVolumeIsNotRemoved()
        {
            string source, destination;
            var primary = Storage.Connect("p022-vol", out source);
            var secondary = Storage.Connect("p022-vol", out destination);
            primary.AddVolume("vol_m", Storage.Aggregate, 10 * Storage.GB, "/vol_m");
            secondary.AddVolume("vol_m_dst", Storage.Aggregate, 10 * Storage.GB, null);
            DataONTAP.StandIn.StorageSystems.CreateSnapmirror(primary, "vol_m", secondary, "vol_m_dst", "MirrorAllSnapshots", null);

            // vol_m is the source of a SnapMirror relation to the second system. Removal is
            // expected to fail and to leave the volume in place.
            var removed = new ProvisioningManager().RemoveVolume(new SDGetRemoveVolumeRequest { StorageSystem = source, Name = "vol_m" });

            Assert.NotEqual(0, removed.Result.SDError);
            Assert.True(primary.HasVolume("vol_m"));
        }

        [Fact]
        public void VolumeLargerThanItsAggregateIsNotProvisioned()
        {
            string name;
            var system = Storage.Connect("p022-vol", out name);

            // 2t is 2048 GB, more than the 1024 GB aggregate that Storage.Connect creates, so
            // provisioning fails and leaves no volume behind.
            var provisioned = new ProvisioningManager().ProvisionVolume(new ProvisionVolumeRequest(Settings(name, "vol_b", "2t")));

            Assert.NotEqual(0, provisioned.Result.SDError);
            Assert.False(system.HasVolume("vol_b"));
        }
    }
}
