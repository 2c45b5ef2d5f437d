using System.Collections.Generic;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;
namespace SnapManager.Tests.P022
{
    public class Scratch
    {
        [Fact]
        public void Debug()
        {
            string name;
            var system = Storage.Connect("p022-x", out name);
            var igroups = StorageServiceProviderFactory.GetIgroupManager(name);
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig1", Protocol = "iscsi", Type = "windows" });
            var a = igroups.AddInitiatorToIgroup(new AddInitiatorToIgroupRequest("ig1", new List<string> { "iqn.a", "iqn.b" }, name));
            var rn = igroups.RenameIgroup(new RenameIgroupRequest(name) { IgroupName = "ig1", NewIgroupName = "hosts" });
            var r = igroups.GetIgroup(new GetIgroupRequest(name, new List<string> { "iqn.b" }, null));
            Assert.True(false, a.Result.SDError + a.Result.Message + rn.Result.SDError + rn.Result.Message + (r.Igroups == null) + " / " + r.Result.SDError + " " + r.Result.Message + (r.Result is System.Exception ? ((System.Exception)(object)r.Result).ToString() : ""));
        }
    }
}
