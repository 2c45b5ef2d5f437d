using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation.Runspaces;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapManager.Tests.P022;
using Xunit;

namespace SnapManager.Tests.P025
{
    public class DismountSdCloneTests
    {
        [Fact]
        public void DismountSdCloneRemovesTheCloneThatMountSdCloneMade()
        {
            string name;
            var system = Storage.Connect("p025-clone", out name);
            system.SetFeature("flexclone", "on");
            system.AddVolume("vol_nfs", Storage.Aggregate, 10 * Storage.GB, "/vol_nfs");
            StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateSnapshot(new CreateSnapshotRequest(new List<string> { "vol_nfs" }, "backup1", name));
            Environment.SetEnvironmentVariable("USE_SDPS", "true");
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    var mounted = (MountedResource)runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Mount-SdClone -SourcePath " + name + ":/vol/vol_nfs -Snapshot backup1")
                        .Invoke().Single().BaseObject;
                    string clone = mounted.Clone.Name;
                    Assert.True(system.HasVolume(clone));

                    runspace.CreatePipeline("Dismount-SdClone -ClonePath " + name + ":/vol/" + clone).Invoke();
                    Assert.False(system.HasVolume(clone));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("USE_SDPS", null);
            }
        }

        [Fact]
        public void DismountSdCloneWithWhatIfLeavesTheClone()
        {
            string name;
            var system = Storage.Connect("p025-whatif", out name);
            system.SetFeature("flexclone", "on");
            system.AddVolume("vol_nfs", Storage.Aggregate, 10 * Storage.GB, "/vol_nfs");
            StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateSnapshot(new CreateSnapshotRequest(new List<string> { "vol_nfs" }, "backup1", name));
            Environment.SetEnvironmentVariable("USE_SDPS", "true");
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    var mounted = (MountedResource)runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Mount-SdClone -SourcePath " + name + ":/vol/vol_nfs -Snapshot backup1")
                        .Invoke().Single().BaseObject;
                    string clone = mounted.Clone.Name;

                    runspace.CreatePipeline("Dismount-SdClone -ClonePath " + name + ":/vol/" + clone + " -WhatIf").Invoke();
                    Assert.True(system.HasVolume(clone));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("USE_SDPS", null);
            }
        }
    }
}
