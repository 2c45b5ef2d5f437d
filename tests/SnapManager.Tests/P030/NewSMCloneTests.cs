using System.Linq;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.Tests.PSmServer;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P030
{
    public class NewSMCloneTests : ServerTests
    {
        public NewSMCloneTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void ACloneOfABackupIsMountedUnderTheGivenPath()
        {
            using (var service = new HostService())
            {
                var plugins = new SmDiscoverPluginResponse();
                plugins.Plugins.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMSQL, Port = 809 });
                service.Replies["/SMCoreHostManagementService/DiscoverPlugin"] = SmSerializer.Serialize(plugins, true);
                service.Replies["/SnapMgrCloneMgmtService/CreateClone"] = SmSerializer.Serialize(new SmCreateCloneResponse(), true);
                server.Run(string.Format("Add-SmHost -HostName 127.0.0.1 -Port {0} -OSType Windows -DoNotAddClusterNodes -DiscoverPlugins", service.Port));
                server.Run("Add-SmPolicy -PolicyName mntpol -PolicyType Backup -PluginPolicyType MSFT_SQL -SqlBackupType FullBackup");
                server.Run("Add-SmBackupDataset -DatasetName mntds -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'} -Policies mntpol");
                var register = new SmRegisterBackupRequest { BackupInfo = new SmBackupInfo { PrimaryBackup = new SmBackup { BackupName = "mnt_1", ProtectionGroupName = "mntds" } }, TargetServerUrl = server.Url };
                register.UserOperationContext.User.Token = PSCmdLetBase.Token;
                SmsRestHelper.Post<SmRegisterBackupRequest, SmRegisterBackupResponse>(register, "BackupMetadataService.svc", "RegisterBackups");
                server.Run("Add-SmPolicy -PolicyName mntclone -PolicyType Clone -PluginPolicyType MSFT_SQL -BackupPolicyName mntpol");

                server.Run("New-SmClone -BackupName mnt_1 -Policy mntclone -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'} -CloneToInstance '127.0.0.1\\SQL1' -AssignMountPointUnderPath 'C:\\mnt'");

                var forwarded = service.Received<SmCreateCloneRequest>("/SnapMgrCloneMgmtService/CreateClone");
                Assert.Equal("C:\\mnt", ((SmCloneConfiguration)forwarded.CloneConfiguration).CloneConfigurationFileSystem.AssignMountPointUnderPath);
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
            }
        }

        [Fact]
        public void WithoutASessionTheAuthTokenCarriesACloneOfAnArchivedBackup()
        {
            using (var service = new HostService())
            {
                var plugins = new SmDiscoverPluginResponse();
                plugins.Plugins.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMSQL, Port = 809 });
                service.Replies["/SMCoreHostManagementService/DiscoverPlugin"] = SmSerializer.Serialize(plugins, true);
                service.Replies["/SnapMgrCloneMgmtService/CreateClone"] = SmSerializer.Serialize(new SmCreateCloneResponse(), true);
                server.Run(string.Format("Add-SmHost -HostName 127.0.0.1 -Port {0} -OSType Windows -DoNotAddClusterNodes -DiscoverPlugins", service.Port));
                server.Run("Add-SmPolicy -PolicyName authpol -PolicyType Backup -PluginPolicyType MSFT_SQL -SqlBackupType FullBackup");
                server.Run("Add-SmBackupDataset -DatasetName authds -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'} -Policies authpol");
                var component = new SmBackupComponentInfo { ComponentObject = new SmSqlDb { Name = "sales", SQLInstance = "127.0.0.1\\SQL1" } };
                var snapshot = new SmSnapshotInfo { SnapshotLocator = new SmSnapshotLocator { SnapshotName = "auth_snap" } };
                snapshot.SnapshotLocator.SnapshotInfos.Add(new SmSnapshotLocatorInfo { Storage = "svm1", Volume = "vol1", HasMirror = true });
                component.SmSnapshots.Add(snapshot);
                var backup = new SmBackup { BackupName = "auth_1", ProtectionGroupName = "authds" };
                backup.BackupComponents.Add(component);
                var register = new SmRegisterBackupRequest { BackupInfo = new SmBackupInfo { PrimaryBackup = backup }, TargetServerUrl = server.Url };
                register.UserOperationContext.User.Token = PSCmdLetBase.Token;
                SmsRestHelper.Post<SmRegisterBackupRequest, SmRegisterBackupResponse>(register, "BackupMetadataService.svc", "RegisterBackups");
                server.Run("Add-SmPolicy -PolicyName authclone -PolicyType Clone -PluginPolicyType MSFT_SQL -BackupPolicyName authpol");

                // As a scheduled task runs it: no session, the token given with -Auth.
                string token = PSCmdLetBase.Token;
                PSCmdLetBase.Token = null;
                try
                {
                    server.Run("New-SmClone -BackupName auth_1 -Policy authclone -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'} -CloneToInstance '127.0.0.1\\SQL1' -ArchivedLocators @{Primary='svm1:vol1'; Secondary='svm2:vol1_mirror'} -Auth '" + token + "'");
                }
                finally
                {
                    PSCmdLetBase.Token = token;
                }

                Assert.Equal("authclone", service.Received<SmCreateCloneRequest>("/SnapMgrCloneMgmtService/CreateClone").Policy.Name);
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
            }
        }
    }
}
