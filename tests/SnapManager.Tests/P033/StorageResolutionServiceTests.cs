using Microsoft.Win32;
using SMCoreContracts.Storage;
using SnapMgrCoreService;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// SMCore's StorageResolutionService asks the SnapDrive service (net.tcp on localhost:808) for a host's storage
    /// when the SnapDrive plug-in is installed (its service key is there); here no SnapDrive service runs.
    /// </summary>
    public class StorageResolutionServiceTests
    {
        [Fact]
        public void AStorageLookupThatCannotReachSnapDriveComesBackAsAnError()
        {
            const string services = @"System\CurrentControlSet\Services\SCWPluginService";
            bool existed = Registry.LocalMachine.OpenSubKey(services) != null;
            Registry.LocalMachine.CreateSubKey(services);
            try
            {
                SDGetStorageResponse response = new StorageResolutionService().SDGetStorage(new SDGetStorageRequest());

                Assert.NotEqual(0, response.Result.SDError);
            }
            finally
            {
                if (!existed)
                {
                    Registry.LocalMachine.DeleteSubKeyTree(services, false);
                }
            }
        }
    }
}
