/*
 * Exercises the core's LUN mapping and igroup management against a system that Storage.Connect
 * defines and connects under a unique name. Each test gets LunManagement and IgroupManagement for
 * that name from StorageServiceProviderFactory and reads success as SDError 0. The tests cover LUN
 * IDs within an igroup, renaming and removing an igroup, choosing or creating an igroup from the
 * iSCSI sessions of a mount's initiators, and the error from binding to a missing port set.
 */
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>New-SdLunMap, Get-SdLunMap, Remove-SdLunMap and the igroup commands.</summary>
    public class LunMapTests
    {
        private const string Host1 = "iqn.1991-05.com.microsoft:host1";
        private const string Host2 = "iqn.1991-05.com.microsoft:host2";

        /// <summary>
        /// Connects a new system, adds vol1 on the shared aggregate and creates a 1g LUN at each
        /// path, asserting that each creation succeeds; the system name comes back through name
        /// because every later call must target the same system.
        /// </summary>
        private static LunManagement Luns(out string name, params string[] paths)
        {
            var system = Storage.Connect("p022-map", out name);
            system.AddVolume("vol1", Storage.Aggregate, 10 * Storage.GB, "/vol1");
            LunManagement luns = StorageServiceProviderFactory.GetLunManagementManager(name);
            foreach (string path in paths)
                Assert.Equal(0, luns.CreateLUN(new CreateLunRequest { StorageSystem = name, Path = path, Size = "1g" }).Result.SDError);
            return luns;
        }

        private static List<LunMapping> Maps(LunManagement luns, string name, string igroup, params string[] paths)
        {
            // Either filter may be left out: with a null igroup and paths it lists every map of
            // those paths, and with an igroup and no paths it lists every LUN mapped to that
            // igroup.
            var response = luns.GetLunMappingInfo(new GetLunMappingInfoRequest(name) { Path = paths.ToList(), iGroupName = igroup });
            Assert.Equal(0, response.Result.SDError);
            // Sorted by path so that the assertions do not depend on the order the system answers
            // in.
            return response.LunMappingInfo.OrderBy(m => m.Path).ToList();
        }

        [Fact]
        public void LunsOfAnIgroupTakeTheirOwnLunIdsUntilUnmapped()
        {
            string name;
            LunManagement luns = Luns(out name, "/vol/vol1/lun1", "/vol/vol1/lun2");
            IgroupManagement igroups = StorageServiceProviderFactory.GetIgroupManager(name);
            var created = igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig1", Protocol = "iscsi", Type = "windows", Initiators = new List<string> { Host1 } });
            Assert.Equal(0, created.Result.SDError);
            // ig2 is created without initiators; only its maps matter, so its result is not
            // checked.
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig2", Protocol = "iscsi", Type = "windows" });

            var mapped = luns.CreateLUNMapping(new CreateLunMappingRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Igroup = "ig1" });
            Assert.Equal(0, mapped.Result.SDError);
            Assert.Equal("/vol/vol1/lun1", mapped.LunInfo.LunPath);
            luns.CreateLUNMapping(new CreateLunMappingRequest { StorageSystem = name, Path = "/vol/vol1/lun2", Igroup = "ig1" });
            luns.CreateLUNMapping(new CreateLunMappingRequest { StorageSystem = name, Path = "/vol/vol1/lun2", Igroup = "ig2" });

            // Within ig1 the LUN IDs follow mapping order, starting at 0: lun1 gets 0 and lun2
            // gets 1. Mapping lun2 into ig2 takes no ID from ig1.
            Assert.Equal(new[] { "/vol/vol1/lun1:0", "/vol/vol1/lun2:1" }, Maps(luns, name, "ig1").Select(m => m.Path + ":" + m.LunId));
            Assert.Equal(new[] { "ig1", "ig2" }, Maps(luns, name, null, "/vol/vol1/lun2").Select(m => m.InitiatorGroup).OrderBy(g => g));
            // Asked with a LUN path, GetIgroup returns only the igroups that map that LUN; lun1 is
            // mapped only into ig1.
            var ofLun1 = igroups.GetIgroup(new GetIgroupRequest(name, "/vol/vol1/lun1"));
            IGroup igroup = Assert.Single(ofLun1.Igroups);
            Assert.Equal("ig1", igroup.InitiatorGroupName);
            Assert.Equal(new[] { Host1 }, igroup.Initiators);

            Assert.Equal(0, luns.DeleteLUNMapping(new DeleteLunMappingRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Igroup = "ig1" }).Result.SDError);
            // After lun1 is unmapped, lun2 keeps ID 1; the remaining IDs are not renumbered.
            Assert.Equal(new[] { "/vol/vol1/lun2:1" }, Maps(luns, name, "ig1").Select(m => m.Path + ":" + m.LunId));
            // Deleting the same map a second time fails with a nonzero SDError.
            Assert.NotEqual(0, luns.DeleteLUNMapping(new DeleteLunMappingRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Igroup = "ig1" }).Result.SDError);
        }

        [Fact]
        public void IgroupIsRenamedWithItsMapsAndRemovedOnceUnmapped()
        {
            string name;
            LunManagement luns = Luns(out name, "/vol/vol1/lun1");
            IgroupManagement igroups = StorageServiceProviderFactory.GetIgroupManager(name);
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig1", Protocol = "iscsi", Type = "windows" });
            Assert.Equal(0, igroups.AddInitiatorToIgroup(new AddInitiatorToIgroupRequest("ig1", new List<string> { Host1, Host2 }, name)).Result.SDError);
            luns.CreateLUNMapping(new CreateLunMappingRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Igroup = "ig1" });

            // The rename carries the existing map along, so lun1's map then reports "hosts".
            Assert.Equal(0, igroups.RenameIgroup(new RenameIgroupRequest(name) { IgroupName = "ig1", NewIgroupName = "hosts" }).Result.SDError);
            Assert.Equal("hosts", Assert.Single(Maps(luns, name, null, "/vol/vol1/lun1")).InitiatorGroup);
            // A lookup by the single initiator Host2 still finds the renamed igroup, with both
            // initiators.
            IGroup renamed = Assert.Single(igroups.GetIgroup(new GetIgroupRequest(name, new List<string> { Host2 }, null)).Igroups);
            Assert.Equal(new[] { Host1, Host2 }, renamed.Initiators);

            // Removal fails while the igroup still maps a LUN; once the map is deleted, the same
            // removal succeeds.
            Assert.NotEqual(0, igroups.RemoveIgroup(new RemoveIgroupRequest(name) { IgroupName = "hosts" }).Result.SDError);
            luns.DeleteLUNMapping(new DeleteLunMappingRequest { StorageSystem = name, Path = "/vol/vol1/lun1", Igroup = "hosts" });
            Assert.Equal(0, igroups.RemoveIgroup(new RemoveIgroupRequest(name) { IgroupName = "hosts" }).Result.SDError);
            var left = igroups.GetIgroup(new GetIgroupRequest(name));
            Assert.Equal(0, left.Result.SDError);
            // With no igroups left, the list is null rather than empty, while SDError stays 0.
            Assert.Null(left.Igroups);
        }

        [Fact]
        public void IgroupIsChosenOrMadeForTheInitiatorLoggedInOverIscsi()
        {
            string name;
            var system = Storage.Connect("p022-map", out name);
            IgroupManagement igroups = StorageServiceProviderFactory.GetIgroupManager(name);
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig1", Protocol = "iscsi", Type = "windows", Initiators = new List<string> { Host1 } });
            // Host2 is listed before Host1 so that the expected choice follows the sessions, not
            // list order; with CheckInitiatorSession set, only initiators logged in over iSCSI are
            // expected to count.
            var mount = new SANMountInfo { CheckInitiatorSession = true, Initiators = new List<SmInitiator> { new SmInitiator(Host2), new SmInitiator(Host1) } };
            var request = new IdentifyIgroupRequest(new SmRequestBase()) { SanMountInfo = mount, StorageSystemName = name };

            // No initiator has a session yet, so no igroup can be chosen and IdentifyIgroup
            // throws.
            Assert.Throws<PelnetiaException>(() => IGroupHelper.IdentifyIgroup(request));

            system.AddIscsiSession(Host1);
            // Host1 now has a session and ig1 already holds Host1, so ig1 is chosen.
            Assert.Equal("ig1", IGroupHelper.IdentifyIgroup(request));

            system.AddIscsiSession(Host2);
            // Drops Host1 from the mount, leaving Host2, which has a session but belongs to no
            // igroup; IdentifyIgroup must then create a new igroup.
            mount.Initiators.RemoveAt(1);
            string made = IGroupHelper.IdentifyIgroup(request);
            Assert.NotEqual("ig1", made);
            // Looks up the made igroup by the name passed as the third argument, and expects it to
            // hold only Host2.
            IGroup igroup = Assert.Single(igroups.GetIgroup(new GetIgroupRequest(name, null, new List<string> { made })).Igroups);
            Assert.Equal(new[] { Host2 }, igroup.Initiators);
        }

        [Fact]
        public void BindingAnIgroupToAMissingPortSetReportsTheControllersError()
        {
            string name;
            Storage.Connect("p022-map", out name);
            IgroupManagement igroups = StorageServiceProviderFactory.GetIgroupManager(name);
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig1", Protocol = "iscsi", Type = "windows" });

            // Port set ps1 was never created on the system.
            var bound = igroups.BindIgroupToPortset(new BindIgroupToPortSetRequest("ig1", "ps1", name));

            Assert.NotEqual(0, bound.Result.SDError);
            // The controller's own message comes through in Result.Message.
            Assert.Contains("Port set \"ps1\" does not exist", bound.Result.Message);
        }
    }
}
