using System.Collections.Generic;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using Xunit;

namespace SnapManager.Tests.P020
{
    public class ReplicationHelperTests
    {
        [Fact]
        public void AMirrorUpdateOfAVolumeWithoutRelationshipIsReportedAsFailed()
        {
            var name = CoreStorageSystems.UniqueName("p020-repl");
            var system = CoreStorageSystems.AddOntap(name);
            // A 10 GiB aggregate (10 shifted left 30 bits, in bytes) holding a 1 GiB volume at
            // /vol1.
            system.AddAggregate("aggr1", 10L << 30);
            system.AddVolume("vol1", "aggr1", 1L << 30, "/vol1");

            var host = new SDStorageResource { ResourceType = ResourceType.SDStorageLunPath, ResourceName = @"E:\" };
            var lun = new SDStorageSystemLUN { Volume = new SDStorageVolume("vol1", name) };
            var graph = new Dictionary<SDStorageResource, SDStorageObjectGraph>
            {
                { host, new SDStorageObjectGraph(host, new[] { new SDStorageFootprint(host, lun) }) },
            };
            // Regroups the per-resource graph by storage system, the form the mirror update takes.
            var graphInfo = ResourceGraphHelper.GetResourceGraphInfoPerStorageSystem(new ResourceGraphInfo(graph));

            var e = Assert.Throws<PelnetiaException>(() => ReplicationHelper.UpdateMirrorsForResourceGraph(graphInfo, "nightly"));
            // Only the REPLICAT_NOSNAPSHOT key in the message is checked, not its full wording.
            Assert.Contains("REPLICAT_NOSNAPSHOT", e.Message);
        }
    }
}
