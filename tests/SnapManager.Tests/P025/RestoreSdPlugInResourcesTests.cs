/*
 * Checks that Restore-SdPlugInResource with Context prerestore runs only the pre-restore phase:
 * given a SnapInfo for a share this host cannot reach, it must write no error and pass the same
 * SnapInfo object through as its only output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation.Runspaces;
using SnapDrive.Client.PSModule;
using Xunit;

namespace SnapManager.Tests.P025
{
    public class RestoreSdPlugInResourcesTests
    {
        [Fact]
        public void PreRestoreContextRunsOnlyThePreRestorePhase()
        {
            Environment.SetEnvironmentVariable("USE_SDPS", "true");
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    // The module is imported in its own pipeline first, so the command can then be
                    // built with typed parameter objects.
                    runspace.CreatePipeline("Import-Module SnapDriveClientPSModule").Invoke();
                    // The restore phase would fail here: this host cannot reach the share.
                    var snapInfo = new SnapInfo { Snapshot = "snap1", FileSystem = @"\\p025-svm\share1", Files = new List<string> { @"\\p025-svm\share1\a.txt" } };
                    // Built as a Command rather than a script line, so that the SnapInfo and
                    // MappingInfo lists are passed as objects.
                    var restore = new Command("Restore-SdPlugInResource");
                    restore.Parameters.Add("SnapInfo", new List<SnapInfo> { snapInfo });
                    restore.Parameters.Add("MappingInfo", new List<MappingInfo> { new MappingInfo { Source = "disk1", Clone = "disk2" } });
                    restore.Parameters.Add("Context", "prerestore");
                    Pipeline pipeline = runspace.CreatePipeline();
                    pipeline.Commands.Add(restore);
                    var output = pipeline.Invoke();
                    // Reading the error stream makes a non-terminating error fail the test as
                    // well.
                    Assert.Empty(pipeline.Error.ReadToEnd());
                    // Assert.Same requires the very SnapInfo that went in, not an equal copy.
                    Assert.Same(snapInfo, output.Single().BaseObject);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("USE_SDPS", null);
            }
        }
    }
}
