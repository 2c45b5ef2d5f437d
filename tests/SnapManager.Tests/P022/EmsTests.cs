/*
 * Tests two EMS paths of the core against a system made by Storage.Connect: sending an autosupport
 * message, and finding shadow-copy EMS messages by the text they contain. Each test makes its own
 * uniquely named system, so the EMS log it reads back holds only what that test wrote.
 */
using System;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Storage;
using Xunit;

namespace SnapManager.Tests.P022
{
    /// <summary>Invoke-SdEmsAutosupportLog and Get-SdCIFSShadowCopyEmsMessage.</summary>
    public class EmsTests
    {
        [Fact]
        public void AutosupportMessageIsLoggedOnTheStorageSystem()
        {
            string name;
            var system = Storage.Connect("p022-ems", out name);
            // The assertion below expects LogLevel 6 to produce an app.log.info entry whose text
            // carries the machine name, EventSource, AppVersion, EventID in parentheses, Category
            // and EventDesc.
            var message = new AutosupportMessage { AppVersion = "7.1", EventSource = "SnapDrive", Category = "Backup", EventDesc = "backup done", EventID = 4, LogLevel = 6 };

            var logged = EmsAutosupportManager.SendEmsAutosupport(new SDAdminSendAutosupportRequest(message, name, null));
            Assert.Equal(0, logged.Message.SDError);
            string entry = string.Format("app.log.info: {0}: SnapDrive: 7.1 (4) Backup: backup done", Environment.MachineName);
            Assert.Equal(new[] { entry }, system.EmsEntries());

            // With MessageGenerated set, the second send adds the same app.log entry again plus a
            // callhome entry that carries only the Category, so the log grows from one entry to
            // three.
            message.MessageGenerated = true;
            EmsAutosupportManager.SendEmsAutosupport(new SDAdminSendAutosupportRequest(message, name, null));
            Assert.Equal(new[] { entry, entry, "callhome.client.app.info: " + Environment.MachineName + ": Backup" }, system.EmsEntries());
        }

        [Fact]
        public void ShadowCopyMessagesAreFoundByTheirText()
        {
            string name;
            var system = Storage.Connect("p022-ems", out name);
            // Only the first message is expected to match. The third has 5e2f in its text but is
            // not a cifs.shadowcopy message, and the second names a different set.
            system.AddEmsMessage("cifs.shadowcopy.failure", "error", "Shadow copy set 5e2f failed: timeout");
            system.AddEmsMessage("cifs.shadowcopy.success", "info", "Shadow copy set 77a0 committed");
            system.AddEmsMessage("wafl.vol.full", "error", "Volume 5e2f is full");

            var found = StorageServiceProviderFactory.CIFSShadowCopyManagementServiceProvider.GetCifsShadowCopyEmsMessage(
                new GetCifsShadowCopyEmsMessageRequest(@"\\" + name + @"\share1", "5e2f", name));

            Assert.Equal(0, found.Result.SDError);
            ShadowCopyEmsInfo info = Assert.Single(found.ShadowCopyEmsInfoList);
            Assert.Equal("cifs.shadowcopy.failure", info.MessageName);
            Assert.Equal("error", info.Severity);
            Assert.Equal(name, info.StorageSystem);
        }
    }
}
