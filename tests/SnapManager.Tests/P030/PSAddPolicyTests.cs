/*
 * Creates a SQL full-backup policy with -CreateLogFolderSnapshot:$false and reads it back with
 * Get-SmPolicy, checking that an explicit false switch value reaches the stored policy's flag.
 */
using System.Linq;
using SMCoreContracts;
using SnapManager.Tests.PSmServer;
using Xunit;

namespace SnapManager.Tests.P030
{
    public class PSAddPolicyTests : ServerTests
    {
        public PSAddPolicyTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void LogFolderSnapshotsAreTurnedOffBySwitchFalse()
        {
            server.Run("Add-SmPolicy -PolicyName nologfolder -PolicyType Backup -PluginPolicyType MSFT_SQL -SqlBackupType FullBackup -CreateLogFolderSnapshot:$false");

            Assert.False(server.Objects<SmSqlPolicy>("Get-SmPolicy -PolicyName nologfolder").Single().CreateLogFolderSnapshot);
        }
    }
}
