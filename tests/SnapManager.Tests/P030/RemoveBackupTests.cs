/*
 * Registers a backup named kept_1 directly through the BackupMetadataService REST call, using the
 * cmdlets' token. It then runs Remove-SmBackup with both -Force and -WhatIf, and Get-SmBackup must
 * still find the backup.
 */
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.Tests.PSmServer;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P030
{
    public class RemoveBackupTests : ServerTests
    {
        public RemoveBackupTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void WhatIfWithForceKeepsTheBackup()
        {
            var register = new SmRegisterBackupRequest { BackupInfo = new SmBackupInfo { PrimaryBackup = new SmBackup { BackupName = "kept_1" } }, TargetServerUrl = server.Url };
            register.UserOperationContext.User.Token = PSCmdLetBase.Token;
            // A zero error code confirms the registration, so a missing backup later can only come
            // from the remove step.
            Assert.Equal(0, SmsRestHelper.Post<SmRegisterBackupRequest, SmRegisterBackupResponse>(register, "BackupMetadataService.svc", "RegisterBackups").Result._errorCode);

            server.Run("Remove-SmBackup -BackupNames kept_1 -Force -WhatIf");

            Assert.Single(server.Objects<SnapManager.PSModule.BackupInfo>("Get-SmBackup -BackupName kept_1"));
        }
    }
}
