/*
 * Tests the SQL plugin's discovery answer and its migration check. The migration test writes a
 * real key under the 64-bit local machine hive, so it needs rights to write there, and it removes
 * the key in finally whatever the asserts do.
 */
using System.Linq;
using GaldaLor.SnapManager;
using Microsoft.Win32;
using SMCoreContracts;
using SMCoreContracts.Migration;
using Xunit;

namespace SnapManager.Tests.P014
{
    public class SqlPluginServiceTests
    {
        [Fact]
        public void DiscoverPluginDescribesTheSqlPluginAndItsEndpoint()
        {
            var response = new SqlManagementService().DiscoverPlugin(new SmDiscoverPluginRequest());

            var plugin = Assert.Single(response.Plugins);
            Assert.Equal("http://localhost:809/SqlManagementService", plugin.EndpointURI);
            Assert.Equal(809, plugin.Port);
            Assert.Equal("SCSQLPluginService", plugin.ServiceName);
            Assert.Equal(new[] { "SQL Availability Group", "SQL Instance", "SQL Database" }, plugin.Resources.Select(r => r.ResourceType));
        }

        [Fact]
        public void MigrationIsOfferedOnlyWhereTheLegacyProductIsRegistered()
        {
            const string key = @"SOFTWARE\GaldaLor\SnapManager for SQL Server";
            var service = new SqlMigrationService();
            var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

            // Runs before the key is created and expects no product and error code -1, so the
            // machine must not already have the key.
            var absent = service.CanMigrate(new SmCanMigrateRequest());
            Assert.False(absent.ProductFound);
            Assert.Equal(-1, absent.Result._errorCode);

            localMachine.CreateSubKey(key).Close();
            try
            {
                var present = service.CanMigrate(new SmCanMigrateRequest());
                Assert.True(present.ProductFound);
                Assert.Equal(0, present.Result._errorCode);
            }
            finally
            {
                // Passing false stops DeleteSubKeyTree from throwing if the key is already gone.
                localMachine.DeleteSubKeyTree(key, false);
            }
        }
    }
}
