using System.Collections.Generic;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;
using Xunit.Abstractions;
namespace SnapManager.Tests.P022
{
    public class Scratch
    {
        private readonly ITestOutputHelper o;
        public Scratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Debug()
        {
            string name;
            var system = Storage.Connect("p022-x", out name);
            system.AddVolume("vol1", Storage.Aggregate, 10 * Storage.GB, "/vol1");
            var luns = StorageServiceProviderFactory.GetLunManagementManager(name);
            luns.CreateLUN(new CreateLunRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Size = "1g" });
            var igroups = StorageServiceProviderFactory.GetIgroupManager(name);
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig1", Protocol = "iscsi", Type = "windows" });
            var m = luns.CreateLUNMapping(new CreateLunMappingRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Igroup = "ig1" });
            o.WriteLine("map " + m.Result.SDError + " " + m.Result.Message);
            var r = igroups.RemoveIgroup(new RemoveIgroupRequest(name) { IgroupName = "ig1" });
            Assert.True(false, "remove " + r.Result.SDError + " " + r.Result.Message + " map " + m.Result.SDError + m.Result.Message);
        }
    }
}
