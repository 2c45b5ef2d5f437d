/*
 * Checks two ways the core groups host resources by storage system. ResourceGraphHelper must split
 * one resource graph into a graph per vserver, folding vserver names that differ only in case.
 * SnapshotDiscoveryHelper must refuse to build a graph for SMB shares when one of them is missing
 * on the system. The first test builds its graphs in memory; the second defines a system through
 * CoreStorageSystems so that the core can reach it.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.StandIn;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using Xunit;

namespace SnapManager.Tests.P020
{
    public class ResourceGraphGroupingTests
    {
        /// <summary>
        /// Builds a one-footprint graph for a LUN path host resource whose LUN sits on the given
        /// volume and vserver, and uses the same host object as both the dictionary key and the
        /// graph root.
        /// </summary>
        private static KeyValuePair<SDStorageResource, SDStorageObjectGraph> Disk(string mount, string vserver, string volume)
        {
            var host = new SDStorageResource { ResourceType = ResourceType.SDStorageLunPath, ResourceName = mount };
            var lun = new SDStorageSystemLUN { Volume = new SDStorageVolume(volume, vserver) };
            var graph = new SDStorageObjectGraph(host, new[] { new SDStorageFootprint(host, lun) });
            return new KeyValuePair<SDStorageResource, SDStorageObjectGraph>(host, graph);
        }

        [Fact]
        public void HostResourcesAreGroupedByTheirStorageSystemWhateverItsCase()
        {
            var graph = new Dictionary<SDStorageResource, SDStorageObjectGraph>();
            // "SVM1" and "svm1" differ only in case, so E:\ and F:\ are expected under one key;
            // three disks give two groups.
            foreach (var d in new[] { Disk(@"E:\", "SVM1", "vol_e"), Disk(@"F:\", "svm1", "vol_f"), Disk(@"G:\", "svm2", "vol_g") })
                graph.Add(d.Key, d.Value);

            var grouped = ResourceGraphHelper.GetResourceGraphInfoPerStorageSystem(new ResourceGraphInfo(graph));

            // The key kept is the lower-case "svm1", not the "SVM1" of the first disk.
            Assert.Equal(new[] { "svm1", "svm2" }, grouped.StorageSystemResourceGraph.Keys.OrderBy(k => k));
            Assert.Equal(new[] { @"E:\", @"F:\" },
                grouped.StorageSystemResourceGraph["svm1"].ResourceGraph.Keys.Select(r => r.ResourceName).OrderBy(n => n));
            Assert.Equal(new[] { @"G:\" },
                grouped.StorageSystemResourceGraph["svm2"].ResourceGraph.Keys.Select(r => r.ResourceName));
            // vol_e is expected with vserver "svm1" although it was built with "SVM1", so the
            // returned volumes carry the grouped name.
            Assert.Equal(new[] { "svm1:vol_e", "svm1:vol_f", "svm2:vol_g" },
                grouped.GetStorageVolumes().Select(v => v.Vserver + ":" + v.Name).OrderBy(s => s));
        }

        [Fact]
        public void ShareThatIsNotFoundStopsTheGraphOfTheShares()
        {
            string name = CoreStorageSystems.UniqueName("p020-graph");
            StorageSystem system = CoreStorageSystems.AddOntap(name);
            // The CIFS server name comes from the last 8 characters of the unique name,
            // upper-cased; "p020-graph-1a2b3c4d" gives "CIFS1A2B3C4D", so each run gets its own
            // server.
            string server = "CIFS" + name.Substring(name.Length - 8).ToUpperInvariant();
            system.SetCifsServer(server, "example.local");
            system.AddAggregate("aggr1", 1L << 40);
            system.AddVolume("vol1", "aggr1", 10L << 30, "/vol1");
            // Only share1 is created; share2 is asked for below but never added, so building the
            // graph must throw PelnetiaException.
            system.AddCifsShare("share1", "/vol1");
            var shares = new[] { @"\\" + server + @"\share1", @"\\" + server + @"\share2" }
                .Select(s => new SDStorageResource { ResourceType = ResourceType.SDSMBShare, ResourceName = s }).ToArray();

            Assert.Throws<PelnetiaException>(() => SnapshotDiscoveryHelper.GetStorageSystemIndexedGraph(shares));
        }
    }
}
