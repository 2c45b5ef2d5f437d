/*
 * Runs New-SdVolume with -WhatIf in a PowerShell runspace against a system made by Storage.Connect
 * and checks that no volume appears on that system.
 */
using System;
using System.Management.Automation.Runspaces;
using SnapManager.Tests.P022;
using Xunit;

namespace SnapManager.Tests.P025
{
    public class NewSdVolumeTests
    {
        [Fact]
        public void NewSdVolumeWithWhatIfCreatesNoVolume()
        {
            string name;
            var system = Storage.Connect("p025-whatif", out name);
            // USE_SDPS is set for the pipeline and cleared in finally, so later tests in the same
            // process do not see it.
            Environment.SetEnvironmentVariable("USE_SDPS", "true");
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; New-SdVolume -Name vol_wi -Aggregate " + Storage.Aggregate + " -Size 10g -StorageSystem " + name + " -JunctionPath /vol_wi -WhatIf").Invoke();
                    Assert.False(system.HasVolume("vol_wi"));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("USE_SDPS", null);
            }
        }
    }
}
