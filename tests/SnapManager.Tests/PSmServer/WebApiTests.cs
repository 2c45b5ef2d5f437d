using System;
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
    /// The commands of the management server stand-in's Web API: logs, data collection EMS, repository backups.
    /// </summary>
    public class WebApiTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;

        public WebApiTests(ServerFixture server)
        {
            this.server = server;
            server.Connect(ServerFixture.User, ServerFixture.Password);
        }

        private Command Repository(string verb, string parameter, string value)
        {
            var command = new Command(verb);
            command.Parameters.Add(parameter, value);
            command.Parameters.Add("HostName", "dbhost");
            command.Parameters.Add("AuthMode", SmAuthMode.SQL);
            command.Parameters.Add("InstanceCredential", ServerFixture.Credential("sa", "dbpw"));
            if (verb == "Protect-SmRepository") command.Parameters.Add("ScheduleType", RepositoryMgmtSmSchedulerType.Daily);
            return command;
        }

        [Fact]
        public void LogSettingsLogsEmsSettingsAndRepositoryBackupsAreKeptAndReadBack()
        {
            server.Run("Set-SmLogSettings -Server -MaxFileSize 1048576 -MaxSizeRollBackups 3 -JobLogsMaxFileSize 10485760 -LogLevel Debug");
            Assert.Equal(LogLevel.Debug, server.Objects<System.Collections.Generic.List<LogSettings>>("Get-SmLogSettings -Server").Single().Single().LogLevel);
            // The server's log comes as a zip (the proxy posts no body), and the server answers on.
            string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            server.Run("Get-SmLogs -Path " + zip + " -ServerLogs");
            Assert.Equal("PK", new string(File.ReadAllText(zip).Take(2).ToArray()));
            File.Delete(zip);

            server.Run("Set-SmDataCollectionEmsTarget -Target emssvm");
            Assert.Contains("emssvm", server.Errors.Single().ToString());
            var connection = new Command("Add-SmStorageConnection");
            connection.Parameters.Add("SVM", "emssvm");
            connection.Parameters.Add("Protocol", ConnectProtocol.Https);
            connection.Parameters.Add("Credential", ServerFixture.Credential("vsadmin", "netpw"));
            server.RunCommand(connection);
            server.Run("Set-SmDataCollectionEmsTarget -Target emssvm");
            Assert.Equal("emssvm", server.Run("Get-SmDataCollectionEmsTarget").Single().Properties["Target"].Value);

            // Two backups of the repository; restoring the first takes back what came after it.
            server.RunCommand(Repository("Protect-SmRepository", "Path", "C:\\repo"));
            server.Run("Add-SmPolicy -PolicyName repo-later -PolicyType Backup -PluginPolicyType SCW");
            server.RunCommand(Repository("Protect-SmRepository", "Path", "C:\\repo"));
            string[] backups = server.Objects<string>("Get-SmRepositoryBackups -Hostname dbhost").Where(b => b.StartsWith("DS_SC_Repository_dbhost_")).ToArray();
            Assert.Equal(2, backups.Length);
            server.RunCommand(Repository("Restore-SmRepositoryBackup", "BackupName", backups[0]));
            Assert.Empty(server.Objects<SmPolicy>("Get-SmPolicy -PolicyName repo-later"));
        }
    }
}
