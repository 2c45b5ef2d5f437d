/*
 * Tests SqlMigrationManager, which turns backup record files and job command lines into
 * SMCoreContracts policies, backups and datasets. Public methods are called directly. Private ones
 * (GetBackupMetadata, GetPoliciesFromJob, getVerificationServerDetail,
 * getStringDatasetFromProtectionGroup, BreakTransactionLogBackups) are found by reflection with
 * instance, non-public binding and invoked with arguments matching their parameters. Files are
 * written under a per-test temporary root that Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GaldaLor.SnapManager.SmSqlMigrator;
using SMCoreContracts;
using SMCoreContracts.Migration;
using Xunit;

namespace SnapManager.Tests.P013
{
    public class MigrationParserTests : IDisposable
    {
        /// <summary>
        /// Each instance gets a new Guid; xUnit creates one instance per test and calls Dispose
        /// after it, so tests never share files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "P013_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        private string Write(string relativePath, string text)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Parent folders are created first, and the text is written as UTF-16
            // (Encoding.Unicode), which is the encoding every record file here is given.
            File.WriteAllText(path, text, Encoding.Unicode);
            return path;
        }

        [Fact]
        public void EachBackupFolderUnderAGroupFolderMapsToItsRecordFiles()
        {
            // Only Set1 qualifies, because it sits under the FG__ folder and holds .sml files.
            // NoRecords is under FG__ but has none, and Set2 has a record but sits under Other.
            string first = Write(Path.Combine("SQL__HOST1", "DB__Sales", "FG__", "Set1", "SnapInfo_1.sml"), "");
            string second = Write(Path.Combine("SQL__HOST1", "DB__Sales", "FG__", "Set1", "SnapInfo_2.sml"), "");
            Write(Path.Combine("SQL__HOST1", "DB__Sales", "FG__", "NoRecords", "notes.txt"), "");
            Write(Path.Combine("SQL__HOST1", "DB__Sales", "Other", "Set2", "SnapInfo_3.sml"), "");

            var map = new SqlMigrationManager().GetBackupSMLMap(new List<string> { root });

            var entry = Assert.Single(map);
            Assert.EndsWith("Set1", entry.Key);
            // Each value is the record path and the searched root joined by '|'; ordinal sorting
            // makes the check independent of file enumeration order.
            Assert.Equal(new[] { first + "|" + root, second + "|" + root }, entry.Value.OrderBy(v => v, StringComparer.Ordinal));
        }

        [Fact]
        public void ABackupRecordMarkedMigratedIsLeftOut()
        {
            string sml = Write("SnapInfo.sml", "SnapShot Name=03-15-2012_14.05.09\r\nHost Name=HOST1\r\nMIGRATED=2012-03-16 10:00:00.000\r\n");
            var getBackupMetadata = typeof(SqlMigrationManager).GetMethod("GetBackupMetadata", BindingFlags.Instance | BindingFlags.NonPublic);

            // The record ends with a MIGRATED line, and for such a record the metadata method
            // returns null instead of a backup.
            Assert.Null(getBackupMetadata.Invoke(new SqlMigrationManager(), new object[] { sml, new SmAuth(), false, string.Empty }));
        }

        [Fact]
        public void ABackupJobCommandKeepsOnlyTheKnownParameters()
        {
            // The executable name and -unknown x are dropped, and the -d value keeps its commas
            // and quotes as one token. The en dash in –lb comes back as a plain hyphen.
            var tokens = new SqlMigrationManager().GetCommandTokenValueForBackupCommands(
                "SmsqlJobLauncher.exe new-backup -svr 'HOST1' -d 'HOST1\\INST1', 1, 'Sales' -unknown x –lb");

            Assert.Equal(new[] { "new-backup", "-svr 'HOST1'", "-d 'HOST1\\INST1', 1, 'Sales'", "-lb" }, tokens);
        }

        [Fact]
        public void ABackupJobsCopyOfLogBackupsToAShareIsKeptInItsPolicy()
        {
            var manager = new SqlMigrationManager();
            var tokens = manager.GetCommandTokenValueForBackupCommands(
                "SmsqlJobLauncher.exe new-backup -svr 'HOST1' -d 'HOST1\\INST1', 1, 'Sales' -cpylgbkshare COPYLOG_TOSHARE");
            // The tokens from the public parser feed the private policy builder, with SQLBACKUP as
            // the job type.
            var getPolicies = typeof(SqlMigrationManager).GetMethod("GetPoliciesFromJob", BindingFlags.Instance | BindingFlags.NonPublic);

            var policy = (SmPolicy)getPolicies.Invoke(manager, new object[] { tokens, "SQLBACKUP" });

            var sqlPolicy = (SmSqlPolicy)policy.AppPolicies[0];
            Assert.True(sqlPolicy.CopyLogToShare);
            // The switch's COPYLOG_TOSHARE value gives CopyLogToShare true and the AllDbs share
            // type.
            Assert.Equal(SmSqlCopyToShareType.AllDbs, sqlPolicy.CopyLogToShareType);
        }

        [Fact]
        public void AVerificationJobsServerInstanceAndMountPointRebuildItsVerificationServer()
        {
            var manager = new SqlMigrationManager();
            var getPolicies = typeof(SqlMigrationManager).GetMethod("GetPoliciesFromJob", BindingFlags.Instance | BindingFlags.NonPublic);
            var getServer = typeof(SqlMigrationManager).GetMethod("getVerificationServerDetail", BindingFlags.Instance | BindingFlags.NonPublic);

            // Tokens are given ready-made, and the policy built for SQLVERIFY is then passed to
            // the verification server method.
            var policy = getPolicies.Invoke(manager, new object[] { new[] { "new-verification", "-svr 'HOST1'", "-verInst 'HOST2\\INST2'", "-mpdir 'C:\\MP'" }, "SQLVERIFY" });
            var server = (SmVerificationServer)getServer.Invoke(manager, new object[] { policy });

            Assert.NotNull(server);
            // -svr gives Host, -verInst the server name and -mpdir the mount directory; with a
            // mount directory given, MountUseDrvAvail stays false.
            Assert.Equal(new[] { "HOST1", "HOST2\\INST2", "C:\\MP" }, new[] { server.Host, server.VerificationServerName, server.MountPointDir });
            Assert.False(server.MountUseDrvAvail);
        }

        [Fact]
        public void AGroupsDatasetHoldsTheDatabasesOfEveryHostMapping()
        {
            Func<string, string, SmSqlDb> db = (instance, name) => new SmSqlDb { Name = name, SQLInstance = instance, Type = "SQL Database" };
            var group = new SmProtectionGroup
            {
                HostResourceMaping = new List<SmHostResourceMapping>
                {
                    new SmHostResourceMapping { HostName = "NODE1", AppObjects = new List<SmObject> { db("INST1", "Sales") } },
                    new SmHostResourceMapping { HostName = "NODE2", AppObjects = new List<SmObject> { db("INST2", "Stock") } }
                }
            };
            var getDataset = typeof(SqlMigrationManager).GetMethod("getStringDatasetFromProtectionGroup", BindingFlags.Instance | BindingFlags.NonPublic);

            var dataset = getDataset.Invoke(new SqlMigrationManager(), new object[] { group, new List<SmSqlDb> { db("INST1", "Sales"), db("INST2", "Stock") } });

            // Each database is written as instance\name, and the databases of both host mappings
            // are joined by '$'.
            Assert.Equal("INST1\\Sales$INST2\\Stock", dataset);
        }

        [Fact]
        public void TheLogBackupsOfEveryComponentBecomeBackupsOfTheirOwn()
        {
            Func<string, SmSqlBackupComponentInfo> component = name => new SmSqlBackupComponentInfo
            {
                ComponentObject = new SmSqlDb { Name = name },
                LogBackups = new List<SmSqlBackupInfo> { new SmSqlBackupInfo { Name = name + ".TRB" } }
            };
            var group = new SmMigratableBackupGroup();
            group.SmBackup = new List<SmBackup> { new SmBackup { BackupName = "bk1" } };
            // One backup holds two components, each with a single log backup named after its
            // database.
            group.SmBackup[0].BackupComponents.Add(component("Sales"));
            group.SmBackup[0].BackupComponents.Add(component("Stock"));
            var breakLogBackups = typeof(SqlMigrationManager).GetMethod("BreakTransactionLogBackups", BindingFlags.Instance | BindingFlags.NonPublic);

            breakLogBackups.Invoke(new SqlMigrationManager(), new object[] { new List<SmMigratableBackupGroup> { group } });

            // Reading index 0 of each backup shows that the single backup became two, in component
            // order, each led by a component with one log backup.
            Assert.Equal(new[] { "Sales.TRB", "Stock.TRB" },
                group.SmBackup.Select(b => ((SmSqlBackupComponentInfo)b.BackupComponents[0]).LogBackups.Single().Name));
        }
    }
}
