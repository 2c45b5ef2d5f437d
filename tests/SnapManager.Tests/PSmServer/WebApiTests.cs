/*
 * Runs snap-in commands against the shared server fixture and checks each one with a later
 * read-back command. Log settings, the log archive and the EMS target are each written and then
 * queried. The repository test protects the repository, adds a policy afterwards, restores the
 * backup and expects that policy to be gone. Repository builds the shared host, auth mode and
 * credential parameters that both repository commands need.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;
using SMCoreContracts;
using SMCoreContracts.Logs;
using SmPSSnapin;
using Xunit;

namespace SnapManager.Tests.PSmServer
{
    /// <summary>
    /// The logs, data collection EMS and repository commands, through the management server stand-in's Web API.
    /// </summary>
    public class WebApiTests : ServerTests
    {
        public WebApiTests(ServerFixture server) : base(server)
        {
        }

        /// <summary>
        /// A repository command for the repository on dbhost, as sa.
        /// </summary>
        private static Command Repository(string verb)
        {
            // Each call builds a fresh Command, so parameters added in one test never reach
            // another.
            var command = new Command(verb);
            command.Parameters.Add("HostName", "dbhost");
            command.Parameters.Add("AuthMode", SmAuthMode.SQL);
            command.Parameters.Add("InstanceCredential", ServerFixture.Credential("sa", "dbpw"));
            return command;
        }

        [Fact]
        public void ServerLogSettingsAreSetAndReadBack()
        {
            server.Run("Set-SmLogSettings -Server -MaxFileSize 1048576 -MaxSizeRollBackups 3 -JobLogsMaxFileSize 10485760 -LogLevel Debug");
            // Get-SmLogSettings returns one list of settings as a single object, hence the double
            // Single: exactly one output, holding exactly one entry.
            Assert.Equal(LogLevel.Debug, server.Objects<List<LogSettings>>("Get-SmLogSettings -Server").Single().Single().LogLevel);
        }

        [Fact]
        public void GetSmLogsSavesTheServerLogsAsAZip()
        {
            string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            server.Run("Get-SmLogs -Path " + zip + " -ServerLogs");
            // Reading the zip as text works because a zip stores its entry names uncompressed, so
            // the log file name appears in the raw bytes.
            Assert.Contains("SmServer.log", File.ReadAllText(zip));
            File.Delete(zip);
        }

        [Fact]
        public void TheDataCollectionEmsTargetIsSetAndReadBack()
        {
            server.AddStorageConnection("emssvm");
            server.Run("Set-SmDataCollectionEmsTarget -Target emssvm");
            Assert.Equal("emssvm", server.Run("Get-SmDataCollectionEmsTarget").Single().Properties["Target"].Value);
        }

        [Fact]
        public void RestoringARepositoryBackupTakesBackWhatCameAfterIt()
        {
            Command protect = Repository("Protect-SmRepository");
            protect.Parameters.Add("Path", "C:\\repo");
            protect.Parameters.Add("ScheduleType", RepositoryMgmtSmSchedulerType.Daily);
            server.RunCommand(protect);
            // This policy is added after the protect, so it comes after the backup and the restore
            // should take it away.
            server.Run("Add-SmPolicy -PolicyName repo-later -PolicyType Backup -PluginPolicyType SCW");

            Command restore = Repository("Restore-SmRepositoryBackup");
            // Single throws unless exactly one backup name for dbhost has this prefix.
            restore.Parameters.Add("BackupName", server.Objects<string>("Get-SmRepositoryBackups -Hostname dbhost").Single(b => b.StartsWith("DS_SC_Repository_dbhost_")));
            server.RunCommand(restore);
            Assert.Empty(server.Objects<SmPolicy>("Get-SmPolicy -PolicyName repo-later"));
        }
    }
}
