using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using SMCoreContracts;
using SnapMgrCoreService;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// SMCore's cache service keeps a storage connection in its own store and, when the SnapDrive plug-in is installed
    /// (its service key is there), in the SnapDrive service's (started as its README says, on localhost:808).
    /// </summary>
    public class SmCacheServiceTests
    {
        [Fact]
        public void AConnectionThatSMCoreCannotSaveComesBackAsAnErrorThoughSnapDriveSavedIt()
        {
            const string services = @"System\CurrentControlSet\Services\SCWPluginService";
            bool existed = Registry.LocalMachine.OpenSubKey(services) != null;
            Registry.LocalMachine.CreateSubKey(services);
            // A storage system that only the SnapDrive service's stand-in knows, so SMCore's own check of it fails.
            byte[] b = Guid.NewGuid().ToByteArray();
            string name = string.Format("127.{0}.{1}.{2}", b[0], b[1], 1 + b[2] % 254);
            string standIn = Path.GetTempFileName();
            File.WriteAllText(standIn, string.Format("<StorageSystems><StorageSystem Name=\"{0}\" UserName=\"vsadmin\" Password=\"P033#pw\" /></StorageSystems>", name));
            var password = new System.Security.SecureString();
            foreach (char c in "P033#pw") password.AppendChar(c);
            var setting = new SDConfigurationStorageConnectionSetting { Name = name, UserName = "vsadmin", Port = 443, Protocol = ConnectProtocol.Https };
            setting.Password = PasswordEncyrptionHelper.EncryptPassword("vsadmin", password);
            setting.EncryptionType = SnapDrive.Pelnetia.Core.ConfigurationModeType.EncryptServerPassword;
            var request = new SDSetStorageConnectionRequest { settingsToSave = new[] { setting }, hostOnly = true };
            string directory = Path.GetDirectoryName(typeof(SmCacheServiceTests).Assembly.Location);
            string store = Path.Combine(directory, "StorageConnectionSettings.config");
            string stored = File.Exists(store) ? File.ReadAllText(store) : null;
            try
            {
                SnapManager.Tests.P007.SnapDriveServiceTests.RunMonoService("-d:" + directory + " SnapDriveService.exe",
                    start => start.EnvironmentVariables["DATAONTAP_STANDIN_CONFIG"] = standIn, service =>
                {
                    // Asked again until the SnapDrive service has saved it in its store (beside the tests, as is SMCore's
                    // here), or has exited, or 60 s have passed.
                    SDSetStorageConnectionResponse response;
                    DateTime giveUp = DateTime.Now.AddSeconds(60);
                    do
                    {
                        Thread.Sleep(500);
                        response = new SmCacheService().SetStorageConnection(request);
                    }
                    while (!(File.Exists(store) && File.ReadAllText(store).Contains(name)) && !service.HasExited && DateTime.Now < giveUp);

                    Assert.Contains(name, File.ReadAllText(store));
                    Assert.NotEqual(0, response.Result.SDError);
                });
            }
            finally
            {
                File.Delete(standIn);
                // The other tests find the store as it was.
                if (stored == null) File.Delete(store); else File.WriteAllText(store, stored);
                if (!existed)
                {
                    Registry.LocalMachine.DeleteSubKeyTree(services, false);
                }
            }
        }
    }
}
