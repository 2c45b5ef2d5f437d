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
    public class GetSdIgroupTests
    {
        [Fact]
        public void GetSdIgroupWritesEachIgroupAsItsOwnObject()
        {
            string name;
            Storage.Connect("p025-igroup", out name);
            IgroupManagement igroups = StorageServiceProviderFactory.GetIgroupManager(name);
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig1", Protocol = "iscsi", Type = "windows" });
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig2", Protocol = "iscsi", Type = "windows" });
            // Process-wide, so it is set only around the runspace calls and cleared in finally.
            Environment.SetEnvironmentVariable("USE_SDPS", "true");
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    var output = runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Get-SdIgroup -StorageSystem " + name).Invoke();
                    // Each igroup must come out as its own pipeline object, or the cast to IGroup
                    // fails. Names are sorted because the output order is not asserted.
                    Assert.Equal(new[] { "ig1", "ig2" }, output.Select(o => ((IGroup)o.BaseObject).InitiatorGroupName).OrderBy(n => n));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("USE_SDPS", null);
            }
        }
    }
}
