/*
 * Takes one LUN through creation, lookup by path, lookup by serial number and deletion, on a fresh
 * system with a 10 GB volume. The serial number returned at creation links the steps: it is
 * compared with the listed LUN and then used to find the path again. After deletion the same
 * serial lookup is expected to fail with error 102.
 */
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>New-SdLun, Get-SdLun and Remove-SdLun.</summary>
    public class LunTests
    {
        [Fact]
        public void LunIsCreatedFoundAndRemoved()
        {
            string name;
            var system = Storage.Connect("p022-lun", out name);
            system.AddVolume("vol1", Storage.Aggregate, 10 * Storage.GB, "/vol1");
            LunManagement luns = StorageServiceProviderFactory.GetLunManagementManager(name);

            // The size string "2g" is expected back as 2 × 1024³ = 2147483648 bytes, which matches
            // Storage.GB.
            var created = luns.CreateLUN(new CreateLunRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Size = "2g", OsType = "windows_gpt" });
            Assert.Equal(0, created.Result.SDError);
            Assert.Equal(2 * (ulong)Storage.GB, created.LunInfo.Size);
            Assert.Equal("windows_gpt", created.LunInfo.LunOsType);

            var listed = luns.GetLUNs(new GetLunRequest { StorageSystem = name, LunName = "/vol/vol1/lun1" });
            Lun lun = Assert.IsType<Lun>(Assert.Single(listed.Luns));
            Assert.Equal(created.LunInfo.SerialNumber, lun.SerialNumber);
            Assert.Equal("vol1", lun.Volume);

            var bySerial = luns.GetLunInfo(new GetLunInfoRequest { StorageSystem = name, SerialNumber = lun.SerialNumber });
            Assert.Equal("/vol/vol1/lun1", bySerial.LunInfo.LunPath);

            Assert.Equal(0, luns.DeleteLUN(new DeleteLunRequest { StorageSystem = name, Path = "/vol/vol1/lun1" }).Result.SDError);
            // With no LunName filter the listing covers every LUN on the system, and none remain
            // once lun1 is deleted.
            Assert.Empty(luns.GetLUNs(new GetLunRequest { StorageSystem = name }).Luns);
            Assert.Equal(102, luns.GetLunInfo(new GetLunInfoRequest { StorageSystem = name, SerialNumber = lun.SerialNumber }).Result.SDError);
        }
    }
}
