using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Microsoft.Win32.TaskScheduler;
using SMCoreContracts;
using SmPSSnapin;
using SnapMgrCoreService;
using SnapManager.PSModule;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.PSmServer
{
    /// <summary>
    /// The RunAs, permission, maintenance, plug-in, backup, restore, clone, verification, report and purge
    /// commands against the management server stand-in, a host's SMCore service answering beside it.
    /// </summary>
    public class SmServerCommandTests : IClassFixture<ServerFixture>, IDisposable
    {
        /// <summary>
        /// One server and runspace serve every test in this class, so each test uses its own role,
        /// policy and dataset names because earlier records stay on the server.
        /// </summary>
        private readonly ServerFixture server;
        /// <summary>
        /// Stays null in tests that never call Setup, which is how Dispose knows whether a host was
        /// registered.
        /// </summary>
        private HostService service;

        public SmServerCommandTests(ServerFixture server)
        {
            this.server = server;
            // xUnit builds the class once per test, so each test opens a fresh session and
            // replaces the static token of the one before.
            server.Connect(ServerFixture.User, ServerFixture.Password);
        }

        public void Dispose()
        {
            if (service != null)
            {
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
                service.Dispose();
            }
        }

        /// <summary>
        /// A host with the SQL plug-in (removed after the test), a backup policy and a dataset of two SQL databases on it.
        /// </summary>
        private void Setup(string dataset, string policy)
        {
            // Replies are filled before Add-SmHost because the server queries GetHostInfo and
            // DiscoverPlugin during that command.
            service = new HostService();
            var plugins = new SmDiscoverPluginResponse();
            // One SQL plug-in; Get-SmPluginConfiguration later expects exactly this entry, and
            // expects it gone after Uninstall-SmPlugin.
            plugins.Plugins.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMSQL, Port = 809 });
            service.Replies["/SMCoreHostManagementService/DiscoverPlugin"] = SmSerializer.Serialize(plugins, true);
            // Empty but well-formed responses let each forwarded operation succeed; tests check
            // what the host was sent, through Received, not what it answered.
            service.Replies["/ProtectionService/CreateBackup"] = SmSerializer.Serialize(new SmCreateBackupResponse(), true);
            service.Replies["/ProtectionService/UpdateBackup"] = SmSerializer.Serialize(new SmUpdateBackupResponse(), true);
            service.Replies["/ProtectionService/DeleteBackups"] = SmSerializer.Serialize(new SmDeleteBackupsResponse(), true);
            service.Replies["/ProtectionService/VerifyBackup"] = SmSerializer.Serialize(new SmVerifyBackupResponse(), true);
            service.Replies["/RecoveryService/RecoverAppObject"] = SmSerializer.Serialize(new SmRecoveryResponse(), true);
            service.Replies["/SnapMgrCloneMgmtService/CreateClone"] = SmSerializer.Serialize(new SmCreateCloneResponse(), true);
            service.Replies["/SMCorePolicyService/CreatePolicy"] = SmSerializer.Serialize(new SmCreatePolicyResponse(), true);
            service.Replies["/SMCorePolicyService/DeletePolicy"] = SmSerializer.Serialize(new SmDeletePolicyResponse(), true);
            // The port comes from this test's listener, so the server talks to this host;
            // -DiscoverPlugins makes it fetch the plug-in list set above.
            server.Run(string.Format("Add-SmHost -HostName 127.0.0.1 -Port {0} -OSType Windows -DoNotAddClusterNodes -DiscoverPlugins", service.Port));
            server.Run(string.Format("Add-SmPolicy -PolicyName {0} -PolicyType Backup -PluginPolicyType MSFT_SQL -SqlBackupType FullBackup", policy));
            server.Run(string.Format("Add-SmBackupDataset -DatasetName {0} -Resources @{{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales,127.0.0.1\\SQL1\\hr'}} -Policies {1}", dataset, policy));
        }

        /// <summary>
        /// New-SmBackup, the host registering the named backups and ending the job, as its SMCore service does.
        /// </summary>
        private SmJob Backup(string dataset, string policy, params string[] names)
        {
            SmJob job = server.Objects<SmJob>(string.Format("New-SmBackup -DatasetName {0} -Policy {1}", dataset, policy)).Single();
            // The forwarded request must arrive before registering, since its UserOperationContext
            // is what the registrations carry back to the server.
            var forwarded = service.Received<SmCreateBackupRequest>("/ProtectionService/CreateBackup");
            foreach (string name in names)
            {
                var backup = new SmBackup { BackupName = name };
                // Every registered backup names only sales as its component, whatever the backup
                // name; that is why the plug-in report later lists hr as not backed up.
                backup.BackupComponents.Add(new SmBackupComponentInfo { ComponentObject = new SmSqlDb { Name = "sales", SQLInstance = "127.0.0.1\\SQL1" } });
                // TargetServerUrl points SmsRestHelper at the fixture's server, and Job ties the
                // backup to the job New-SmBackup returned.
                var register = new SmRegisterBackupRequest { BackupInfo = new SmBackupInfo { PrimaryBackup = backup }, Job = job, UserOperationContext = forwarded.UserOperationContext, TargetServerUrl = server.Url };
                Assert.Equal(0, SmsRestHelper.Post<SmRegisterBackupRequest, SmRegisterBackupResponse>(register, "BackupMetadataService.svc", "RegisterBackups").Result._errorCode);
            }
            // Completion is posted after all registrations, at 100 percent; the backup report then
            // shows each registered backup as Completed.
            SmUpdateJobStatusRequest done = job.UpdateJobStatus(100, SmJobStatus.Completed, endTime: DateTime.Now);
            done.TargetServerUrl = server.Url;
            SmsRestHelper.Post<SmUpdateJobStatusRequest, SmUpdateJobStatusResponse>(done, "JobStatusService.svc", "UpdateJobStatus");
            // The job is returned so callers can query or purge it by Id.
            return job;
        }

        [Fact]
        public void RunAsAccountsPermissionsGroupsAndResourcesOfUsersAreChangedAndReadBack()
        {
            // Add then Set on the same name; only the second account is expected back.
            server.RunAs("Add", "permrun", "corp\\old");
            server.RunAs("Set", "permrun", "corp\\new");
            // The outer Single takes the one written object, the inner one the only account in it.
            Assert.Equal("corp\\new", server.Objects<IEnumerable<SmAuth>>("Get-SmRunAs -Name permrun").Single().Single().UserName);

            server.Run("New-SmRole -Name Auditors");
            // Permissions go as 'Object, code' strings; after 'Host, read' is removed the role
            // keeps one, read back as name and code, "DataSet update".
            server.Run("Add-SmPermissionToRole -RoleName Auditors -Permissions 'Host, read','DataSet, update'");
            server.Run("Remove-SmPermissionFromRole -RoleName Auditors -Permissions 'Host, read' -Confirm:$false");
            Assert.Equal(new[] { "DataSet update" }, server.Objects<SmRoleAttribute>("Get-SmRoleAssignedPermission -RoleName Auditors").Select(a => a.Name + " " + a.AttribCode));
            // The DataSet object must offer an update permission code.
            Assert.Contains(server.Objects<PSRolePermission>("Get-SmRolePermissions -Name DataSet"), p => p.PermissionCode == "update");
            // A role that does not exist is a terminating error.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Add-SmPermissionToRole -RoleName NoRole -Permissions 'Host, read'"));

            server.Run("Add-SmGroupToRole -Domain corp -Group dbas -RoleName Auditors");
            Assert.Equal("dbas", server.Objects<SmUser>("Get-SmAssignedGroups -RoleName Auditors").Single().Name);

            server.Run("Add-SmPolicy -PolicyName permpol -PolicyType Backup -PluginPolicyType SCW");
            server.Run("Add-SmResourceToUser -UserName corp\\alice -ResourceType Policy -ResourceNames permpol");
            server.Run("Remove-SmResourceFromUser -UserName corp\\alice -ResourceType Policy -ResourceNames permpol -Confirm:$false");
            // The second removal fails because the first already took the policy from the user.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Remove-SmResourceFromUser -UserName corp\\alice -ResourceType Policy -ResourceNames permpol -Confirm:$false"));
        }

        [Fact]
        public void MaintenancePluginsAndTheRepositoryAreKeptPerHostAndDataset()
        {
            Setup("mtds", "mtpol");
            // -Confirm:$false keeps the command from prompting inside the non-interactive
            // runspace.
            server.Run("Set-SmMaintenanceMode -HostNames 127.0.0.1 -MaintenanceStatus UnderMaintenance -Confirm:$false");
            Assert.Equal(SmMaintenanceStatus.UnderMaintenance, server.Objects<SmHost>("Get-SmHost -HostNames 127.0.0.1").First().HostMaintenanceStatus);
            server.Run("Set-SmDatasetMaintenance -DatasetName mtds -MaintenanceStatus UnderMaintenance -Confirm:$false");
            Assert.Equal(SmMaintenanceStatus.UnderMaintenance, server.Objects<SmProtectionGroup>("Get-SmDataset -DatasetName mtds").Single().MaintenanceStatus);

            // GetHostInfo is answered with a hypervisor type before Set-SmESXInfo, which is
            // expected to copy it into the server's host record.
            var esx = new SmGetHostResponse();
            esx.HostInfo.Hosts.Add(new SmHost { HostName = "127.0.0.1", HypervisorType = "VMware" });
            service.Replies["/SMCoreHostManagementService/GetHostInfo"] = SmSerializer.Serialize(esx, true);
            server.Run("Set-SmESXInfo -HostName 127.0.0.1");
            Assert.Equal("VMware", server.Objects<SmHost>("Get-SmHost -HostNames 127.0.0.1").First().HypervisorType);
            server.Run("Set-SmDownloadRepository -Path /srv/plugins");
            Assert.Equal("/srv/plugins", server.Objects<string>("Get-SmDownloadRepository").Single());
            // The command writes one list; Assert.Single then requires the one plug-in Setup
            // discovered.
            Assert.Single(server.Objects<List<SmPluginInfo>>("Get-SmPluginConfiguration -PluginCode MSFT_SQL -HostName 127.0.0.1").Single());

            server.Run("Uninstall-SmPlugin -HostNames 127.0.0.1 -PluginCode MSFT_SQL -Confirm:$false");
            Assert.Empty(server.Objects<List<SmPluginInfo>>("Get-SmPluginConfiguration -PluginCode MSFT_SQL -HostName 127.0.0.1").Single());
            // An unknown host name is rejected rather than ignored.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Set-SmMaintenanceMode -HostNames nohost -MaintenanceStatus Production"));
        }

        [Fact]
        public void ResourcesTakeRunAsAccountsAndTheHostsPluginServesAsVerificationServer()
        {
            Setup("rads", "radpol");
            server.RunAs("Add", "radrun", "corp\\sql");
            // One Run As account covers both the database and its instance; removing the instance
            // must leave only the database mapped.
            server.Run("Set-SmResourceRunAs -ResourceAuths @{RunAsId='radrun'; Names='127.0.0.1\\SQL1\\sales,127.0.0.1\\SQL1'}");
            server.Run("Remove-SmResourceRunAs -ResourceName '127.0.0.1\\SQL1'");
            // The same command writes both resource objects and account objects, so each line
            // filters by type.
            Assert.Equal("sales", server.Objects<SmObject>("Get-SmResourceRunAs -HostName 127.0.0.1").Single().Name);
            Assert.Equal("radrun", server.Objects<SmAuth>("Get-SmResourceRunAs -HostName 127.0.0.1").Single().RunAsName);
            // A database name the server does not know is rejected.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Set-SmResourceRunAs -ResourceAuths @{RunAsId='radrun'; Names='127.0.0.1\\SQL1\\nosuch'}"));

            server.Run("Add-SmVerificationServer -Name '127.0.0.1\\SQL1' -MountPointPath 'C:\\mnt'");
            server.Run("Add-SmVerificationServer -Name radverify -HostName 127.0.0.1 -MountPointPath 'C:\\mnt2' -MaxJobCount 2");
            server.Run("Remove-SmVerificationServer -Names radverify -Confirm:$false");
            PSVerificationServerInfo kept = server.Objects<PSVerificationServerInfo>("Get-SmVerificationServer").Single();
            Assert.Equal("127.0.0.1\\SQL1 127.0.0.1 C:\\mnt", string.Join(" ", kept.Name, kept.HostName, kept.DefaultMountPointFolder));
            // A verification server for plug-in code VSC is expected to be refused on this host,
            // which was set up with the SQL plug-in alone.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Add-SmVerificationServer -Name radvsc -HostName 127.0.0.1 -PluginCode VSC -MountPointPath 'C:\\mnt'"));
        }

        [Fact]
        public void BackupsAreRenamedAndRemovedOnTheirHostAndADatasetTakesItsScheduledTasksWithIt()
        {
            Setup("upds", "updpol");
            Backup("upds", "updpol", "upd_1", "upd_2");
            // The host receives the old name upd_1 in UpdateBackup, while the server afterwards
            // lists the backup under upd_monday.
            server.Run("Rename-SmBackup -BackupName upd_1 -NewBackupName upd_monday -PluginType MSFT_SQL");
            Assert.Equal("upd_1", service.Received<SmUpdateBackupRequest>("/ProtectionService/UpdateBackup").Backup.BackupName);
            Assert.Single(server.Objects<SnapManager.PSModule.BackupInfo>("Get-SmBackup -BackupName upd_monday"));

            // Both names go to the host in one DeleteBackups request, so Backups.Count is 2, and
            // upd_2 is gone from the server.
            server.Run("Remove-SmBackup -BackupNames upd_monday,upd_2 -Confirm:$false");
            Assert.Equal(2, service.Received<SmDeleteBackupsRequest>("/ProtectionService/DeleteBackups").Backups.Count);
            Assert.Empty(server.Objects<SnapManager.PSModule.BackupInfo>("Get-SmBackup -BackupName upd_2"));
            // Removing a backup that was already removed is an error.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Remove-SmBackup -BackupNames upd_2 -Confirm:$false"));

            // A daily policy scheduled by the server needs a Run As account for the dataset's
            // scheduler.
            server.Run("Add-SmPolicy -PolicyName updnightly -PolicyType Backup -PluginPolicyType SCW -ScheduleType Daily -SchedulerType Server");
            server.RunAs("Add", "updsched", "svc");
            server.Run("Add-SmBackupDataset -DatasetName upsched -Resources @{Host='127.0.0.1'; Type='Volume'; Names='G:'} -Policies updnightly -SchedulerRunAsName updsched");
            // Removing the dataset sends DeletePolicy for its schedule, whose task name joins
            // dataset and policy: upsched, an underscore and updnightly give upsched_updnightly.
            server.Run("Remove-SmBackupDataset -DataSetNames upsched");
            Assert.Equal("upsched_updnightly", service.Received<SmDeletePolicyRequest>("/SMCorePolicyService/DeletePolicy").Policies.Single().Schedule.TaskName);
        }

        [Fact]
        public void RestoreCloneAndVerificationAreHandedToTheBackupsHostWithTheSqlResourceTypes()
        {
            Setup("rcvds", "rcvpol");
            Backup("rcvds", "rcvpol", "rcv_1");
            SmJob restore = server.Objects<SmJob>("Restore-SmBackup -PluginCode MSFT_SQL -AppObjectId '127.0.0.1\\SQL1\\sales' -BackupName rcv_1").Single();
            Assert.Equal(restore.Id, service.Received<SmRecoveryRequest>("/RecoveryService/RecoverAppObject").Job.Id);

            server.Run("Add-SmPolicy -PolicyName rcvverify -PolicyType Verification -PluginPolicyType MSFT_SQL");
            // Verifying the dataset with a SQL verification policy picks up rcv_1, its only
            // backup.
            server.Run("Invoke-SmBackupVerification -DatasetName rcvds -VerificationPolicy rcvverify");
            var verify = service.Received<SmVerifyBackupRequest>("/ProtectionService/VerifyBackup");
            Assert.Equal("rcv_1", verify.Backups.Single().PrimaryBackup.BackupName);
            // The cast to SmSqlDb fails if the dataset's resources reach the host without their
            // SQL type; AppObjects[1] is the second resource of the first host mapping.
            Assert.Equal("127.0.0.1\\SQL1", ((SmSqlDb)verify.ProtectionGroup.HostResourceMaping[0].AppObjects[1]).SQLInstance);

            // A clone policy is tied to a backup policy, yet the clone request must carry the
            // clone policy's name.
            server.Run("Add-SmPolicy -PolicyName rcvclone -PolicyType Clone -PluginPolicyType MSFT_SQL -BackupPolicyName rcvpol");
            server.Run("New-SmClone -BackupName rcv_1 -Policy rcvclone -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'} -CloneToInstance '127.0.0.1\\SQL1'");
            Assert.Equal("rcvclone", service.Received<SmCreateCloneRequest>("/SnapMgrCloneMgmtService/CreateClone").Policy.Name);
            // Restoring a backup the server does not know is a terminating error.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Restore-SmBackup -PluginCode MSFT_SQL -AppObjectId x -BackupName nosuch"));
        }

        [Fact]
        public void RestoreCloneAndPluginReportsAreMadeFromTheJobsClonesAndBackups()
        {
            Setup("rptds", "rptpol");
            Backup("rptds", "rptpol", "rpt_1");
            SmJob restore = server.Objects<SmJob>("Restore-SmBackup -PluginCode MSFT_SQL -AppObjectId '127.0.0.1\\SQL1\\sales' -BackupName rpt_1").Single();
            // The restore report is filtered by resource: the sales restore appears for sales and
            // not for hr, though both belong to the dataset.
            Assert.Contains(server.Objects<SmRecoveryReport>("Get-SmRestoreReport -ResourceName '127.0.0.1\\SQL1\\sales'"), r => r.SmJobId == restore.Id);
            Assert.DoesNotContain(server.Objects<SmRecoveryReport>("Get-SmRestoreReport -ResourceName '127.0.0.1\\SQL1\\hr'"), r => r.SmJobId == restore.Id);

            server.Run("Add-SmPolicy -PolicyName rptclone -PolicyType Clone -PluginPolicyType MSFT_SQL -BackupPolicyName rptpol");
            // A clone dataset with no -Policies; New-SmClone then takes its backup through the
            // clone policy's backup policy rptpol, whose only backup is rpt_1.
            server.Run("Add-SmCloneDataSet -DataSetName rptclones -CloneToInstance '127.0.0.1\\SQL1' -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'}");
            SmJob lifecycle = server.Objects<SmJob>("New-SmClone -DatasetName rptclones -Policy rptclone").Single();
            var forwarded = service.Received<SmCreateCloneRequest>("/SnapMgrCloneMgmtService/CreateClone");
            Assert.Equal("rpt_1", forwarded.Backups.Single().PrimaryBackup.BackupName);
            // Registering the clone under the lifecycle job, with the forwarded context, is what
            // makes it appear in the clone report.
            var register = new SmRegisterCloneRequest
            {
                clone = new SmClone { CloneName = "sales_rpt", CloneComponents = { Host = "127.0.0.1" } }, JobID = lifecycle.Id,
                UserOperationContext = forwarded.UserOperationContext, TargetServerUrl = server.Url
            };
            SmsRestHelper.Post<SmRegisterCloneRequest, SmRegisterCloneResponse>(register, "CloneManagementService.svc", "RegisterClone");
            SmCloneReport clone = server.Objects<SmCloneReport>("Get-SmCloneReport -Dataset rptclones").Single();
            // The report joins three sources: the clone name, the host of its components, and the
            // backup policy named by the clone policy.
            Assert.Equal("sales_rpt on 127.0.0.1 from rptpol", clone.CloneName + " on " + clone.CloneHostName + " from " + clone.BackupPolicyName);
            Assert.Throws<CmdletInvocationException>(() => server.Run("New-SmClone -DatasetName nosuch -Policy rptclone"));

            // One backup was registered for the dataset, and its components name only sales, so hr
            // alone is listed as not backed up.
            var plugin = server.Objects<SmPluginBackupReportResponse>("Get-SmPluginReport -Plugin MSFT_SQL -Dataset rptds").Single();
            Assert.Equal(1, plugin.BackupCount);
            Assert.Equal(new[] { "127.0.0.1\\SQL1\\hr" }, plugin.NotBackedUpObjects.Select(o => o.Name));
        }

        [Fact]
        public void CloneDatasetTakesTheVerificationPoliciesThatSetSmCloneDataSetTakes()
        {
            Setup("clsrcds", "clbkpol");
            server.Run("Add-SmPolicy -PolicyName clverify1 -PolicyType Verification -PluginPolicyType MSFT_SQL");
            server.Run("Add-SmPolicy -PolicyName clverify2 -PolicyType Verification -PluginPolicyType MSFT_SQL");
            // One template for two datasets; doubled braces keep the hashtable after formatting.
            string clone = "Add-SmCloneDataSet -DataSetName {0} -Policies {1} -CloneToInstance '127.0.0.1\\SQL1' -Resources @{{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'}}";
            server.Run(string.Format(clone, "clds", "clverify1,clverify2"));
            // The verification policies are kept in the order given.
            Assert.Equal(new[] { "clverify1", "clverify2" }, server.Objects<SmProtectionGroup>("Get-SmDataset -DatasetName clds").Single().Policies.Select(p => p.Name));
            // A backup policy given to Add-SmCloneDataSet is refused.
            Assert.Throws<CmdletInvocationException>(() => server.Run(string.Format(clone, "clbkds", "clbkpol")));
        }

        [Fact]
        public void AScheduledCloneLifecycleOfAHostAddedWithItsClusterNodesRunsByTheJobLauncher()
        {
            // A task folder unique to this test, set through TaskService's environment variable,
            // so the scheduled task lands there.
            string tasks = Path.Combine(Path.GetTempPath(), "PSmServer-tasks-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(TaskService.FolderVariable, tasks);
            try
            {
                Setup("lcsrcds", "lcbkpol");
                Backup("lcsrcds", "lcbkpol", "lc_1");
                // The host added again as the README adds it (cluster nodes not left out), its SMCore services answering in this process.
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
                // HostService checks Replies before Handlers, so these two entries must go or the
                // handlers below would never run.
                service.Replies.Remove("/SMCoreHostManagementService/GetHostInfo");
                service.Replies.Remove("/SMCorePolicyService/CreatePolicy");
                // Each handler decodes the JSON request and runs the SMCore service class in this
                // process; CreatePolicy registers the schedule task in the folder set above.
                service.Handlers["/SMCoreHostManagementService/GetHostInfo"] = body => SmSerializer.Serialize(new HostManagementService().GetHostInfo(HostService.Json<SmGetHostRequest>(body)), true);
                service.Handlers["/SMCorePolicyService/CreatePolicy"] = body => SmSerializer.Serialize(new PolicyManagementService().CreatePolicy(HostService.Json<SmCreatePolicyRequest>(body)), true);
                // Its schedules in data contract order, as its WCF service answers (XmlSerializer's order would drop the next run time).
                service.Handlers["/SMProtectionGroupService/GetSchedulers"] = body =>
                    SmSerializer.WriteObject(new ProtectionGroupService().GetSchedulers(HostService.Json<SnapMgrContracts.SmGetSchedulerRequest>(body))).Replace("utf-16", "utf-8");
                // The host gets a new record, yet the backup lc_1 made before it was re-added must
                // still be found by the clone lifecycle.
                server.Run(string.Format("Add-SmHost -HostName 127.0.0.1 -Port {0} -OSType Windows", service.Port));
                server.RunAs("Add", "lcrunas", "svc");
                // Daily, every day, run by the server, with its clones deleted when the schedule
                // expires.
                server.Run("Add-SmPolicy -PolicyName lcclone -PolicyType Clone -PluginPolicyType MSFT_SQL -BackupPolicyName lcbkpol -ScheduleType Daily -DaysInterval 1 -SchedulerType Server -DeleteCloneOnScheduleExpiry");
                server.Run("Add-SmCloneDataSet -DataSetName lcclones -CloneToInstance '127.0.0.1\\SQL1' -Resources @{Host='127.0.0.1'; Type='SQL_Database'; Names='127.0.0.1\\SQL1\\sales'}");
                // -ScheduleOnly registers the schedule without running it; it is named
                // lcclones_lcclone after dataset and policy, the name the launcher is given.
                server.Run("Invoke-SmBackupVerification -DatasetName lcclones -VerificationPolicy lcclone -ScheduleOnly -SchedulerRunAsName lcrunas");

                // The launcher reaches the server on its port, reads the task from the test's
                // folder and runs New-SmClone by schedule name; exit code 0 is expected.
                Assert.Equal(0, SnapManager.Tests.P005.SmJobLauncherTests.Launch(new Uri(server.Url).Port, tasks, "New-SmClone", "-ScheduleName", "lcclones_lcclone"));
                var forwarded = service.Received<SmCreateCloneRequest>("/SnapMgrCloneMgmtService/CreateClone");
                // The scheduled clone must use the clone dataset and the backup lc_1.
                Assert.Equal("lcclones lc_1", forwarded.ProtectionGroup.Name + " " + forwarded.Backups.Single().PrimaryBackup.BackupName);
            }
            finally
            {
                // Cleared even when the test fails, so later tests do not point at the folder
                // deleted next.
                Environment.SetEnvironmentVariable(TaskService.FolderVariable, null);
                if (Directory.Exists(tasks)) Directory.Delete(tasks, true);
            }
        }

        [Fact]
        public void BackupReportsListTheRegisteredBackupsAndEndedJobsArePurged()
        {
            Setup("repds", "reppol");
            SmJob job = Backup("repds", "reppol", "rep_1", "rep_2");
            // Both backups of the one job, in registration order, each Completed through the job
            // status Backup posted.
            Assert.Equal(new[] { "rep_1 Completed", "rep_2 Completed" },
                server.Objects<SmBackupReport>("Get-SmBackupReport -Dataset repds").Select(r => r.BackupName + " " + r.Status));

            // Purging the job removes its summary; purging it again fails because it is gone.
            server.Run("Remove-SmJobs -JobId " + job.Id);
            Assert.Empty(server.Objects<SmJobSummary>("Get-SmJobSummaryReport -JobId " + job.Id));
            Assert.Throws<CmdletInvocationException>(() => server.Run("Remove-SmJobs -JobId " + job.Id));
        }
    }
}
