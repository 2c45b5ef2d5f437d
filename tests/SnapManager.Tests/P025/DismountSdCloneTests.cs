/*
 * Runs Mount-SdClone and then Dismount-SdClone in a PowerShell runspace and asks the system
 * whether the clone volume is still there. Without -WhatIf the clone must be gone; with -WhatIf it
 * must stay.
 */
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
            Assert.False(CloneStaysAfterDismount("p025-clone", ""));
        }

        [Fact]
        public void DismountSdCloneWithWhatIfLeavesTheClone()
        {
            Assert.True(CloneStaysAfterDismount("p025-whatif", " -WhatIf"));
        }

        /// <summary>Mounts a clone of a snapshot with Mount-SdClone, dismounts it with the given parameters and tells whether its volume is still there.</summary>
        private static bool CloneStaysAfterDismount(string systemName, string dismountParameters)
        {
            string name;
            var system = Storage.Connect(systemName, out name);
            system.SetFeature("flexclone", "on");
            system.AddVolume("vol_nfs", Storage.Aggregate, 10 * Storage.GB, "/vol_nfs");
            // Snapshot backup1 of vol_nfs is the one that Mount-SdClone clones below.
            StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateSnapshot(new CreateSnapshotRequest(new List<string> { "vol_nfs" }, "backup1", name));
            // USE_SDPS is set only while the runspace runs and is cleared in finally, so that it
            // does not reach other tests in the process.
            Environment.SetEnvironmentVariable("USE_SDPS", "true");
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    // The module is imported in the same pipeline; the single output's BaseObject
                    // is the MountedResource, whose Clone.Name is the new volume.
                    var mounted = (MountedResource)runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Mount-SdClone -SourcePath " + name + ":/vol/vol_nfs -Snapshot backup1")
                        .Invoke().Single().BaseObject;
                    string clone = mounted.Clone.Name;
                    // The clone must exist before the dismount, or its absence afterwards would
                    // prove nothing.
                    Assert.True(system.HasVolume(clone));

                    // The clone path takes the same system:/vol/... form as -SourcePath; the
                    // parameters are appended as they are, so they need their own leading space.
                    runspace.CreatePipeline("Dismount-SdClone -ClonePath " + name + ":/vol/" + clone + dismountParameters).Invoke();
                    return system.HasVolume(clone);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("USE_SDPS", null);
            }
        }
    }
}
