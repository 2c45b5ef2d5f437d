/*
 * Calls PruneBackups with one backup group and no SnapDrive snapshots or storage graphs. The
 * group's only backup has a component whose object is an SmSQLServerInstance rather than a
 * database. That component is skipped, as CreateLocators skips it, so the backup stays in the
 * group.
 */
using System.Linq;
using SMCoreContracts;
using SMCoreContracts.Migration;
using SnapMgrCoreService.Migration;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// PruneBackups as VerifySnapshots calls it with the plug-in's backup groups and SnapDrive's snapshots.
    /// </summary>
    public class MigrationSalClientTests
    {
        [Fact]
        public void PruneBackupsSkipsAComponentThatIsNoSqlDatabaseAsCreateLocatorsDoes()
        {
            var backup = new SmBackup { BackupName = "bk1", BackupType = "Full Backup" };
            backup.BackupComponents.Add(new SmBackupComponentInfo { ComponentObject = new SmSQLServerInstance() });
            var group = new SmMigratableBackupGroup { ProtectionGroup = new SmProtectionGroup { Name = "ds1" } };
            group.SmBackup.Add(backup);

            new MigrationSalClient().PruneBackups(new[] { group }.ToList(), new SDStorageSnapshot[0], new SDStorageObjectGraph[0]);

            // Assert.Same checks that the very same backup object remains in the group, not a
            // replacement.
            Assert.Same(backup, group.SmBackup.Single());
        }
    }
}
