/*
 * Tests how the core maps an NFS export path to the volume behind it, by building an SDNASDir with
 * Export and reading its storage footprint. A path under nested junctions goes to the volume with
 * the longest matching junction. A path under no junction gives error 104.
 */
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>Get-SdNfsExport: the volume behind an export path reached through a data lif.</summary>
    public class NfsExportTests
    {
        /// <summary>
        /// The data lif passed in is the storage system name itself, so the footprint lookup
        /// reaches the system that Storage.Connect registered.
        /// </summary>
        private static SDNASDir Export(string dataLif, string exportPath)
        {
            return new SDNASDir { ResourceType = ResourceType.SDNASDir, ResourceName = exportPath, ExportPath = exportPath, DataPaths = new List<SmDataPath> { new SmDataPath(dataLif) } };
        }

        [Fact]
        public void ExportPathLiesInTheVolumeOfTheLongestJunction()
        {
            string name;
            var system = Storage.Connect("p022-nfs", out name);
            system.AddVolume("vol_n", Storage.Aggregate, 10 * Storage.GB, "/vol_n");
            // /vol_n/sub sits inside /vol_n, so /vol_n/sub/dir matches both junctions, and the
            // deeper one, vol_n_sub, is expected.
            system.AddVolume("vol_n_sub", Storage.Aggregate, 10 * Storage.GB, "/vol_n/sub");

            var dir = Export(name, "/vol_n/sub/dir");
            SDStorageObjectGraph graph = HostToStorageConverter.GetStorageFootprint(new SDStorageResource[] { dir })[dir];

            Assert.Equal("vol_n_sub", ((SDStorageVolume)graph.Graph.Single().StorageSystemResource).Name);
        }

        [Fact]
        public void ExportPathOutsideEveryVolumeIsAnError()
        {
            string name;
            Storage.Connect("p022-nfs", out name);

            var dir = Export(name, "/nothere");
            SDStorageObjectGraph graph = HostToStorageConverter.GetStorageFootprint(new SDStorageResource[] { dir })[dir];

            Assert.Equal(104, graph.ErrorCode);
        }
    }
}
