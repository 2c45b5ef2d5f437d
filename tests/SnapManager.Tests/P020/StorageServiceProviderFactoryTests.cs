/*
 * Checks that the provider factory picks LUN and igroup providers by the OS type cached for a
 * storage system: ONTAP gets the ONTAP providers, FlashRay the FlashRay ones, and a name never
 * added is refused with PelnetiaException.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P020
{
    public class StorageServiceProviderFactoryTests
    {
        [Fact]
        public void OntapSystemGetsTheOntapLunAndIgroupProviders()
        {
            var name = CoreStorageSystems.UniqueName("p020-ontap");
            CoreStorageSystems.AddOntap(name);

            // A setting added without an OS type is recorded as DataOntap.
            Assert.Equal(StorageSystemOSType.DataOntap, StorageSystemManager.GetStorageSystemId(name).StorageSystemOSType);
            Assert.IsType<LUNManagementServiceProvider>(StorageServiceProviderFactory.GetLunManagementManager(name));
            Assert.IsType<IgroupManagementServiceProvider>(StorageServiceProviderFactory.GetIgroupManager(name));
        }

        [Fact]
        public void FlashraySystemGetsTheFlashrayProviders()
        {
            var name = CoreStorageSystems.UniqueName("p020-flash");
            CoreStorageSystems.AddFlashray(name);

            // Nothing answers at the FlashRay address, so the choice rests on the setting's OS
            // type alone.
            Assert.IsType<FlashRayLUNManagementServiceProvider>(StorageServiceProviderFactory.GetLunManagementManager(name));
            Assert.IsType<FlashRayIgroupManagementServiceProvider>(StorageServiceProviderFactory.GetIgroupManager(name));
        }

        [Fact]
        public void UnknownSystemIsRefused()
        {
            var name = CoreStorageSystems.UniqueName("p020-none");

            // The name was never added, so both lookups throw.
            Assert.Throws<PelnetiaException>(() => StorageServiceProviderFactory.GetLunManagementManager(name));
            Assert.Throws<PelnetiaException>(() => StorageServiceProviderFactory.GetIgroupManager(name));
        }
    }
}
