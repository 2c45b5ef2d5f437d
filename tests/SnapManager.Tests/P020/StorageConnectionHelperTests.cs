/*
 * Checks how ProcessConfigurationResult folds per-setting outcomes of a save into one overall
 * message and a result list. One setting carries a LastError, the other none; the overall error
 * becomes 105 while each result keeps its own code and text.
 */
using System.Collections.Generic;
using System.Security;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Core;
using Xunit;

namespace SnapManager.Tests.P020
{
    public class StorageConnectionHelperTests
    {
        private static SettingStorageConnection Setting(string name)
        {
            var password = new SecureString();
            foreach (char c in CoreStorageSystems.Password) password.AppendChar(c);
            return new SettingStorageConnection(name, CoreStorageSystems.User, password, 443, ConnectProtocol.Https, 60000);
        }

        [Fact]
        public void AFailedSettingKeepsItsOwnErrorWhenAnotherSucceeds()
        {
            var failed = Setting("p020-conn-a");
            // LastError takes a message, a second text and code 1234; its code and message are
            // expected back on the first result.
            failed.LastError = new PelnetiaException("cannot reach p020-conn-a", "check the name", 1234);
            var saved = Setting("p020-conn-b");
            var overall = new SDMessage { SDError = 0, Message = "ok" };
            var results = new List<SDConfigurationSettingResult>();

            // Settings and their data go in the same order, and the results come out in that
            // order.
            StorageConnectionHelper.ProcessConfigurationResult(ref overall, ref results, null, "save",
                new List<SettingStorageConnection> { failed, saved },
                new[] { failed.Data, saved.Data });

            Assert.Equal(105, overall.SDError);
            Assert.Equal(1234, results[0].Result.SDError);
            Assert.Contains("cannot reach p020-conn-a", results[0].Result.Message);
            Assert.Equal(0, results[1].Result.SDError);
        }
    }
}
