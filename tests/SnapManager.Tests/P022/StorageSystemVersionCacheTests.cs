/*
 * Checks that StorageSystemVersionCache keys its entries by the whole system name, so a system
 * whose name begins with another cached name gets its own version.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>The storage system version that discovery and restore read once per system.</summary>
    public class StorageSystemVersionCacheTests
    {
        [Fact]
        public void SystemWhoseNameBeginsAnotherCachedOneGetsItsOwnVersion()
        {
            string name, longer;
            Storage.Connect("p022-ver", out name);
            // Connect appends "-" and eight characters to the prefix, so longer starts with name;
            // its ONTAPI minor version is set to 30.
            Storage.Connect(name, out longer).OntapiMinorVersion = 30;

            // Asking for longer first puts it in the cache before name is looked up.
            Assert.Equal(30, StorageSystemVersionCache.GetStorageSystemVersion(longer).MinorVersion);
            StorageSystemVersion version = StorageSystemVersionCache.GetStorageSystemVersion(name);

            // The expected 180, not longer's 30, shows that name got its own entry.
            Assert.Equal(180, version.MinorVersion);
        }
    }
}
