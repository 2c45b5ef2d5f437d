using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>New-SdLun, Get-SdLun, Remove-SdLun and the LUN size and attribute calls of the backup and expand jobs.</summary>
    public class LunTests
    {
        [Fact]
        public void LunIsCreatedFoundAndRemoved()
        {
            string name;
            var system = Storage.Connect("p022-lun", out name);
            system.AddVolume("vol1", Storage.Aggregate, 10 * Storage.GB, "/vol1");
            LunManagement luns = StorageServiceProviderFactory.GetLunManagementManager(name);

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
            Assert.Empty(luns.GetLUNs(new GetLunRequest { StorageSystem = name }).Luns);
            Assert.Equal(102, luns.GetLunInfo(new GetLunInfoRequest { StorageSystem = name, SerialNumber = lun.SerialNumber }).Result.SDError);
        }

        [Fact]
        public void LunGrowsWithinTheFreeSpaceOfItsVolume()
        {
            string name;
            var system = Storage.Connect("p022-lun", out name);
            // 10 GB with the 5 % snapshot reserve: 9.5 GB for data, 1 GB of it a file.
            system.AddVolume("vol1", Storage.Aggregate, 10 * Storage.GB, "/vol1");
            system.WriteFile("vol1", "/data.bin", Storage.GB);
            LunManagement luns = StorageServiceProviderFactory.GetLunManagementManager(name);
            luns.CreateLUN(new CreateLunRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Size = "4g" });

            var max = luns.GetLUNMaxSize(new GetLUNMaxSizeRequest { StorageSystem = name, Path = "/vol/vol1/lun1" });
            long free = 10 * Storage.GB * 95 / 100 - 5 * Storage.GB;
            Assert.Equal(4 * Storage.GB + free, max.SizeWithoutSnapshotReserve);
            Assert.Equal(4 * Storage.GB + free - (10 * Storage.GB * 95 / 100) * 5 / 100, max.SizeWithSnapshotReserve);

            Assert.Equal(0, luns.ResizeLUN(new ResizeLunRequest { StorageSystem = name, Path = "/vol/vol1/lun1", NewSize = 6 * (ulong)Storage.GB }).Result.SDError);
            Assert.Equal(6 * (ulong)Storage.GB, ((Lun)luns.GetLUNs(new GetLunRequest { StorageSystem = name }).Luns.Single()).Size);
            Assert.Equal(102, luns.ResizeLUN(new ResizeLunRequest { StorageSystem = name, Path = "/vol/vol1/lun1", NewSize = 12 * (ulong)Storage.GB }).Result.SDError);
        }

        [Fact]
        public void LunAttributeIsKeptOnTheLun()
        {
            string name;
            var system = Storage.Connect("p022-lun", out name);
            system.AddVolume("vol1", Storage.Aggregate, 10 * Storage.GB, "/vol1");
            LunManagement luns = StorageServiceProviderFactory.GetLunManagementManager(name);
            luns.CreateLUN(new CreateLunRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Size = "1g" });

            Assert.Null(luns.GetLUNAttribute(new GetLunAttributeRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Name = "backup" }).Value);
            luns.SetLUNAttribute(new SetLunAttributeRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Name = "backup", Value = "snap_1" });

            var attribute = luns.GetLUNAttribute(new GetLunAttributeRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Name = "backup" });
            Assert.Equal(0, attribute.Result.SDError);
            Assert.Equal("snap_1", attribute.Value);
        }
    }
}
