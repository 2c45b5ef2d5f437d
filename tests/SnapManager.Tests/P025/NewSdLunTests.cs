using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Xunit;

namespace SnapManager.Tests.P025
{
    public class NewSdLunTests
    {
        [Fact]
        public void NewSdLunWithoutSizeIsRefusedByItsBinding()
        {
            using (Runspace runspace = RunspaceFactory.CreateRunspace())
            {
                runspace.Open();
                Pipeline pipeline = runspace.CreatePipeline(
                    "Import-Module SnapDriveClientPSModule; New-SdLun -StorageSystem vs1 -LunPath /vol/vol1/lun1");
                var e = Assert.Throws<ParameterBindingException>(() => pipeline.Invoke());
                Assert.Contains("missing mandatory parameters: Size", e.Message);
            }
        }
    }
}
