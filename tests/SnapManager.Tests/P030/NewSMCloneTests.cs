using System.Linq;
using System.Management.Automation;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.Tests.PSmServer;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P030
{
    public class NewSMCloneTests : ServerTests
    {
        /// <summary>
        /// The fixture is passed on to ServerTests, whose server field runs every command below.
        /// </summary>
        public NewSMCloneTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void ACloneOfABackupIsMountedUnderTheGivenPath()
        {
            using (var service = new HostService())
            {
                // Only the backup's name is set here; the helper then sets its dataset name before
                // registering it.
                AddBackupOfTheSalesDatabase(service, "mnt", new SmBackup { BackupName = "mnt_1" });

                // The assertion below finds the -AssignMountPointUnderPath value inside the
                // file-system part of the forwarded clone configuration.
                server.Run("New-SmClone -BackupName mnt_1 -Policy mntclone -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'} -CloneToInstance '127.0.0.1\\SQL1' -AssignMountPointUnderPath 'C:\\mnt'");

                // Received gives back the body that the service got at the CreateClone path, as an
                // SmCreateCloneRequest.
                var forwarded = service.Received<SmCreateCloneRequest>("/SnapMgrCloneMgmtService/CreateClone");
                // The cast is needed to reach CloneConfigurationFileSystem through the
                // CloneConfiguration property.
                Assert.Equal("C:\\mnt", ((SmCloneConfiguration)forwarded.CloneConfiguration).CloneConfigurationFileSystem.AssignMountPointUnderPath);
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
            }
        }

        [Fact]
        public void WithoutASessionTheAuthTokenCarriesACloneOfAnArchivedBackup()
        {
            using (var service = new HostService())
            {
                AddArchivedBackupOfTheSalesDatabase(service, "auth");

                // As a scheduled task runs it: no session, the token given with -Auth.
                string token = PSCmdLetBase.Token;
                // With the static token cleared, the command has no session, so only the saved
                // token passed in -Auth can authenticate it.
                PSCmdLetBase.Token = null;
                try
                {
                    // The Primary locator svm1:vol1 matches the storage and volume of the snapshot
                    // that the archived-backup helper registers.
                    server.Run("New-SmClone -BackupName auth_1 -Policy authclone -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'} -CloneToInstance '127.0.0.1\\SQL1' -ArchivedLocators @{Primary='svm1:vol1'; Secondary='svm2:vol1_mirror'} -Auth '" + token + "'");
                }
                finally
                {
                    // PSCmdLetBase.Token is static and shared by later commands and tests, so it
                    // is restored even if the command throws.
                    PSCmdLetBase.Token = token;
                }

                // The policy name authclone can only come from this command's -Policy, so it shows
                // the forwarded request is this run's.
                Assert.Equal("authclone", service.Received<SmCreateCloneRequest>("/SnapMgrCloneMgmtService/CreateClone").Policy.Name);
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
            }
        }

        [Fact]
        public void ACloneOfAnArchivedBackupKeepsTheResourceNames()
        {
            using (var service = new HostService())
            {
                AddArchivedBackupOfTheSalesDatabase(service, "arch");

                server.Run("New-SmClone -BackupName arch_1 -Policy archclone -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'} -CloneToInstance '127.0.0.1\\SQL1' -ArchivedLocators @{Primary='svm1:vol1'; Secondary='svm2:vol1_mirror'}");

                var forwarded = service.Received<SmCreateCloneRequest>("/SnapMgrCloneMgmtService/CreateClone");
                // Both the resource and its app object must be single, and the name must be the
                // full instance-qualified name from -Resources rather than the bare database name
                // sales held by the backup component.
                Assert.Equal("127.0.0.1\\SQL1\\sales", ((SmCloneConfiguration)forwarded.CloneConfiguration).CloneConfigurationApplication.Resources.Single().AppObjects.Single().Name);
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
            }
        }

        [Fact]
        public void DeletingACloneThatDoesNotExistFails()
        {
            // No clone named nosuch is registered here, and the command's failure surfaces from
            // server.Run as a CmdletInvocationException.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Delete-SmClone -CloneName nosuch"));
        }

        [Fact]
        public void DeletingARegisteredCloneIsHandedToItsHost()
        {
            using (var service = new HostService())
            {
                // The host answers DeleteClone with a default response; no DiscoverPlugin reply is
                // needed, because this Add-SmHost leaves out -DiscoverPlugins.
                service.Replies["/SnapMgrCloneMgmtService/DeleteClone"] = SmSerializer.Serialize(new SmDeleteCloneResponse(), true);
                server.Run(string.Format("Add-SmHost -HostName 127.0.0.1 -Port {0} -OSType Windows -DoNotAddClusterNodes", service.Port));
                // The nested initializer sets Host on the CloneComponents object that the new
                // SmClone already holds. Registering the clone directly with the server ties
                // sales_del to host 127.0.0.1.
                var register = new SmRegisterCloneRequest { clone = new SmClone { CloneName = "sales_del", CloneComponents = { Host = "127.0.0.1" } }, TargetServerUrl = server.Url };
                SmsRestHelper.Post<SmRegisterCloneRequest, SmRegisterCloneResponse>(register, "CloneManagementService.svc", "RegisterClone");

                server.Run("Delete-SmClone -CloneName sales_del");

                // Exactly one clone, sales_del, must be in the delete request that reaches the
                // host.
                Assert.Equal("sales_del", service.Received<SmDeleteCloneRequest>("/SnapMgrCloneMgmtService/DeleteClone").clones.Single().CloneName);
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
            }
        }

        /// <summary>
        /// As AddBackupOfTheSalesDatabase, with the backup <prefix>_1 whose snapshot of svm1:vol1 has a mirror.
        /// </summary>
        private void AddArchivedBackupOfTheSalesDatabase(HostService service, string prefix)
        {
            var component = new SmBackupComponentInfo { ComponentObject = new SmSqlDb { Name = "sales", SQLInstance = "127.0.0.1\\SQL1" } };
            var snapshot = new SmSnapshotInfo { SnapshotLocator = new SmSnapshotLocator { SnapshotName = prefix + "_snap" } };
            // Storage svm1 and volume vol1 are the pair the tests pass as the Primary archived
            // locator svm1:vol1.
            snapshot.SnapshotLocator.SnapshotInfos.Add(new SmSnapshotLocatorInfo { Storage = "svm1", Volume = "vol1", HasMirror = true });
            component.SmSnapshots.Add(snapshot);
            var backup = new SmBackup { BackupName = prefix + "_1" };
            backup.BackupComponents.Add(component);
            AddBackupOfTheSalesDatabase(service, prefix, backup);
        }

        /// <summary>
        /// A host whose SMCore finds the SQL plug-in and answers CreateClone, with a backup policy, a dataset of its
        /// database SQL1\sales and a clone policy (named after the prefix), and the given backup of that dataset.
        /// </summary>
        private void AddBackupOfTheSalesDatabase(HostService service, string prefix, SmBackup backup)
        {
            var plugins = new SmDiscoverPluginResponse();
            // Discovery reports just the SQL plug-in, which matches the MSFT_SQL policies and the
            // SQL_Database resources used below.
            plugins.Plugins.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMSQL, Port = 809 });
            service.Replies["/SMCoreHostManagementService/DiscoverPlugin"] = SmSerializer.Serialize(plugins, true);
            service.Replies["/SnapMgrCloneMgmtService/CreateClone"] = SmSerializer.Serialize(new SmCreateCloneResponse(), true);
            // With -DiscoverPlugins, Add-SmHost asks the service's DiscoverPlugin path, so its
            // reply has to be set before this line.
            server.Run(string.Format("Add-SmHost -HostName 127.0.0.1 -Port {0} -OSType Windows -DoNotAddClusterNodes -DiscoverPlugins", service.Port));
            // For prefix mnt this creates the backup policy mntpol, which the dataset and the
            // clone policy below both name, so it has to exist first.
            server.Run(string.Format("Add-SmPolicy -PolicyName {0}pol -PolicyType Backup -PluginPolicyType MSFT_SQL -SqlBackupType FullBackup", prefix));
            // The doubled braces escape string.Format, so the command receives a literal @{...}
            // hashtable.
            server.Run(string.Format("Add-SmBackupDataset -DatasetName {0}ds -Resources @{{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'}} -Policies {0}pol", prefix));
            // For prefix mnt the backup is attached to the dataset mntds created above.
            backup.ProtectionGroupName = prefix + "ds";
            var register = new SmRegisterBackupRequest { BackupInfo = new SmBackupInfo { PrimaryBackup = backup }, TargetServerUrl = server.Url };
            // The registration carries the current session token, so the server handles it under
            // that session.
            register.UserOperationContext.User.Token = PSCmdLetBase.Token;
            SmsRestHelper.Post<SmRegisterBackupRequest, SmRegisterBackupResponse>(register, "BackupMetadataService.svc", "RegisterBackups");
            // The clone policy names the backup policy through -BackupPolicyName, so it is added
            // last; for prefix mnt it is mntclone.
            server.Run(string.Format("Add-SmPolicy -PolicyName {0}clone -PolicyType Clone -PluginPolicyType MSFT_SQL -BackupPolicyName {0}pol", prefix));
        }
    }
}
