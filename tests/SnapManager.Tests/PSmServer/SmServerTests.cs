using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using SMCoreContracts;
using SnapManager.Rbac;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.PSmServer
{
    /// <summary>
    /// The management server stand-in on a free local port, with one account, and a session of it.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string User = "smadmin";
        public const string Password = "Secret1!";
        private readonly ServiceHost host;

        public ServerFixture()
        {
            Url = "http://localhost:" + FreePort();
            host = SmServer.Program.Start(Url, User, Password);
            ProxyFactory.RegisterService();
            ServiceLocator.ServiceManager.UseWebService = true;
            SmLoginResponse login = ProxyFactory.RbacProxy.Login(LoginRequest(User, Password, null));
            Token = login.User.Token;
        }

        public string Url { get; private set; }
        public string Token { get; private set; }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A login request as Open-SmConnection builds it.
        /// </summary>
        public SmLoginRequest LoginRequest(string user, string password, string role)
        {
            var request = new SmLoginRequest { TargetServerUrl = Url };
            request.UserOperationContext.User = new SmUser
            {
                Name = user,
                RoleName = role,
                Passphrase = SmEncryption.Encrypt(user.ToLower(), password)
            };
            return request;
        }

        /// <summary>
        /// A request of the session, addressed to the server.
        /// </summary>
        public T Req<T>(T request) where T : SmRequestBase
        {
            request.TargetServerUrl = Url;
            request.UserOperationContext.User.Token = Token;
            return request;
        }

        public void Dispose()
        {
            host.Close();
        }
    }

    /// <summary>
    /// A host's SMCore service as far as the server talks to it: answers each path with the reply
    /// given for it and keeps the requests' paths and bodies.
    /// </summary>
    internal sealed class HostService : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, string> Replies = new Dictionary<string, string>();
        public readonly List<System.Collections.Generic.KeyValuePair<string, string>> Requests = new List<System.Collections.Generic.KeyValuePair<string, string>>();
        public Action<string> OnRequest;

        public HostService()
        {
            Port = ServerFixture.FreePort();
            listener.Prefixes.Add(string.Format("http://*:{0}/", Port));
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    string path = context.Request.Url.AbsolutePath;
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        lock (Requests) Requests.Add(new System.Collections.Generic.KeyValuePair<string, string>(path, reader.ReadToEnd()));
                    }
                    if (OnRequest != null) OnRequest(path);
                    byte[] bytes = Encoding.UTF8.GetBytes(Replies.ContainsKey(path) ? Replies[path] : string.Empty);
                    context.Response.ContentType = "application/xml";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class SmServerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;

        public SmServerTests(ServerFixture server)
        {
            this.server = server;
            ServiceLocator.ServiceManager.UseWebService = true;
        }

        private static string Reply<T>(T response)
        {
            return SmSerializer.Serialize(response, true);
        }

        private SmHost AddHost(HostService service, string name)
        {
            service.Replies["/SMCoreHostManagementService/GetHostInfo"] = Reply(new SmGetHostResponse());
            var request = server.Req(new SmRegisterHostsRequest());
            request.HostEx = new SmHost { HostName = name, Port = service.Port.ToString(), Type = "Host" };
            SmRegisterHostsResponse response = ProxyFactory.HostProxyManager.RegisterHost(request);
            Assert.Equal(0, response.Result._errorCode);
            return response.HostInfo.Hosts.Single();
        }

        private void AddPolicy(string name)
        {
            var request = server.Req(new SmCreatePolicyRequest());
            request.Policy = new SmBackupPolicy { Name = name, ApplyRetention = true, RetentionCount = 3, PolicyType = SmPolicyType.Backup };
            Assert.Equal(0, ProxyFactory.PolicyProxyManager.CreatePolicy(request).Result._errorCode);
        }

        private void AddDataset(string name, string policy, string host)
        {
            var request = server.Req(new SmCreateProtectionGroupRequest());
            request.ProtectionGroup = new SmProtectionGroup { Name = name, Description = "first" };
            request.ProtectionGroup.Policies.Add(new SmPolicy { Name = policy });
            request.ProtectionGroup.HostResourceMaping.Add(new SmHostResourceMapping { HostName = host, AppObjects = new List<SmObject> { new SmObject("G:", "Volume") } });
            SmCreateProtectionGroupResponse response = ProxyFactory.ProtectionProxyManager.CreateProtectionGroup(request);
            Assert.True(string.IsNullOrEmpty(response.Result._message), response.Result._message);
        }

        [Fact]
        public void LoginGivesASessionOnlyForTheConfiguredAccountAndItsRole()
        {
            Assert.NotEmpty(ProxyFactory.RbacProxy.Login(server.LoginRequest(ServerFixture.User, "wrong", null)).Result._message);
            Assert.NotEmpty(ProxyFactory.RbacProxy.Login(server.LoginRequest("other", ServerFixture.Password, null)).Result._message);
            Assert.NotEmpty(ProxyFactory.RbacProxy.Login(server.LoginRequest(ServerFixture.User, ServerFixture.Password, "NoSuchRole")).Result._message);

            var byUser = new SmGetRolesByUserRequest { TargetServerUrl = server.Url };
            byUser.User.Name = ServerFixture.User;
            string role = ProxyFactory.RbacProxy.GetRolesByUser(byUser).Roles.Single().Name;
            SmLoginResponse login = ProxyFactory.RbacProxy.Login(server.LoginRequest(ServerFixture.User, ServerFixture.Password, role));
            Assert.True(string.IsNullOrEmpty(login.Result._message), login.Result._message);
            Assert.False(string.IsNullOrEmpty(login.User.Token));

            // Without a session token the server answers nothing.
            var anonymous = new SmGetRoleRequest { TargetServerUrl = server.Url };
            SmGetRoleResponse refused = ProxyFactory.RbacProxy.GetRole(anonymous);
            Assert.NotEmpty(refused.Result._message);
            Assert.Empty(refused.Roles);
        }

        [Fact]
        public void RolesAreCreatedAssignedChangedAndRemoved()
        {
            var create = server.Req(new SmSetRoleCollectionRequest { IsNewRoleMode = true });
            create.RoleCollection.Role = new SmRole { Name = "Operators", Description = "ops" };
            create.RoleCollection.AssignedUsers.Add(new SmUser { Domain = "corp", Name = "alice", UserGroupObjectType = SmUserGroupObjectType.User });
            Assert.Equal(0, ProxyFactory.RbacProxy.SetRoleCollection(create).Result._errorCode);
            Assert.NotEmpty(ProxyFactory.RbacProxy.SetRoleCollection(create).Result._message);

            var assign = server.Req(new SmAssignUserToRoleRequest());
            assign.UserRoleInfos.Add(new SmUserRoleInfo { User = new SmUser { Name = "corp\\bob" }, Role = new SmRole { Name = "Operators" } });
            Assert.Equal(0, ProxyFactory.RbacProxy.AssignUserToRole(assign).Result._errorCode);

            var modify = server.Req(new SmSetRoleCollectionRequest());
            modify.RoleCollection.Role = new SmRole { Name = "Operators", Description = "operators" };
            Assert.Equal(0, ProxyFactory.RbacProxy.SetRoleCollection(modify).Result._errorCode);

            var get = server.Req(new SmGetRoleRequest());
            get.Role.Name = "Operators";
            Assert.Equal("operators", ProxyFactory.RbacProxy.GetRole(get).Roles.Single().Description);
            var users = server.Req(new SmGetAssignedUsersRequest { Role = new SmRole { Name = "Operators" } });
            Assert.Equal(new[] { "corp\\alice", "corp\\bob" },
                ProxyFactory.RbacProxy.GetAssignedUsers(users).Users.Select(u => string.IsNullOrEmpty(u.Domain) ? u.Name : u.Domain + "\\" + u.Name));

            var delete = server.Req(new SmDeleteRoleRequest());
            delete.Roles.Add(new SmRole { Name = "Operators" });
            Assert.Equal(0, ProxyFactory.RbacProxy.DeleteRole(delete).Result._errorCode);
            Assert.NotEmpty(ProxyFactory.RbacProxy.GetRole(get).Result._message);
            var byUser = new SmGetRolesByUserRequest { TargetServerUrl = server.Url };
            byUser.User.Name = "corp\\bob";
            Assert.Empty(ProxyFactory.RbacProxy.GetRolesByUser(byUser).Roles);
        }

        [Fact]
        public void RunAsAccountsAreKeptWithoutHandingBackTheirPassphrase()
        {
            var create = server.Req(new SmCreateRunAsAccountRequest());
            create.Auth = new SmAuth { RunAsName = "sqlrun", AuthMode = SmAuthMode.Windows, UserName = "corp\\svc", Passpharse = SmEncryption.Encrypt("corp\\svc", "pw") };
            Assert.Equal(0, ProxyFactory.RbacProxy.CreateRunAsAccount(create).Result._errorCode);
            Assert.NotEmpty(ProxyFactory.RbacProxy.CreateRunAsAccount(create).Result._message);

            var get = server.Req(new SmGetRunAsAccountRequest());
            get.Auth.RunAsName = "sqlrun";
            SmAuth found = ProxyFactory.RbacProxy.GetRunAsAccount(get).Auths.Single();
            Assert.Equal("corp\\svc", found.UserName);
            Assert.True(string.IsNullOrEmpty(found.Passpharse));

            var delete = server.Req(new SmDeleteRunAsAccountRequest());
            delete.Auth.RunAsName = "sqlrun";
            Assert.Equal(0, ProxyFactory.RbacProxy.DeleteRunAsAccount(delete).Result._errorCode);
            Assert.NotEmpty(ProxyFactory.RbacProxy.GetRunAsAccount(get).Result._message);
        }

        [Fact]
        public void HostsAreRegisteredThroughTheirSMCoreServiceAndGetTheStorageConnections()
        {
            var unreachable = server.Req(new SmRegisterHostsRequest());
            unreachable.HostEx = new SmHost { HostName = "localhost", Port = ServerFixture.FreePort().ToString() };
            Assert.NotEmpty(ProxyFactory.HostProxyManager.RegisterHost(unreachable).Result._message);

            using (var service = new HostService())
            {
                AddHost(service, "localhost");
                Assert.Equal("/SMCoreHostManagementService/GetHostInfo", service.Requests.Single().Key);
                var get = server.Req(new SmGetHostRequest());
                get.HostInfo.Hosts.Add(new SmHost { HostName = "localhost" });
                Assert.Equal("localhost", ProxyFactory.HostProxyManager.GetHosts(get).HostInfo.Hosts.Single().HostName);

                // A new storage connection is handed on: the host fetches it and decrypts it under the storage user.
                service.Replies["/SMCoreCacheService/GetStorageConnection"] = Reply(new SmGetStorageConnectionResponse());
                var add = server.Req(new SmAddStorageConnectionRequest());
                add.StorageConnection.Name = "svm1";
                add.StorageConnection.UserName = "vsadmin";
                add.StorageConnection.Passphrase = "netpw";
                Assert.Equal(0, ProxyFactory.StorageProxy.AddStorageConnection(add).Result._errorCode);
                Assert.Contains(service.Requests, r => r.Key == "/SMCoreCacheService/GetStorageConnection");
                SDStorageSystemId sent = ProxyFactory.StorageProxy.GetStorageConnection(server.Req(new SmGetStorageConnectionRequest())).StorageContext.Single().StorageConnection;
                Assert.Equal("netpw", SmEncryption.Decrypt("vsadmin", sent.Passphrase));

                var remove = server.Req(new SmUnRegisterHostsRequest());
                remove.HostInfo.Hosts.Add(new SmHost { HostName = "localhost" });
                Assert.Equal(0, ProxyFactory.HostProxyManager.UnRegisterHosts(remove).Result._errorCode);
                Assert.Empty(ProxyFactory.HostProxyManager.GetHosts(get).HostInfo.Hosts);
                Assert.NotEmpty(ProxyFactory.HostProxyManager.UnRegisterHosts(remove).Result._message);
            }
        }

        [Fact]
        public void PoliciesAreCreatedChangedCopiedValidatedAndRemoved()
        {
            AddPolicy("daily");
            var modify = server.Req(new SmModifyPolicyRequest());
            modify.Policy = new SmBackupPolicy { Name = "daily", ApplyRetention = true, RetentionCount = 7 };
            Assert.Equal(0, ProxyFactory.PolicyProxyManager.ModifyPolicy(modify).Result._errorCode);
            var copy = server.Req(new SmCopyPolicyRequest { NewPolicyName = "weekly" });
            copy.Policy.Name = "daily";
            Assert.Equal("weekly", ProxyFactory.PolicyProxyManager.CopyPolicy(copy).Policy.Name);

            var get = server.Req(new SmGetPolicyRequest());
            get.Policy.Name = "weekly";
            Assert.Equal(7, ((SmBackupPolicy)ProxyFactory.PolicyProxyManager.GetPolicy(get).PolicyInfo.Single()).RetentionCount);

            var validate = new SmvalidatePolicyRequest { TargetServerUrl = server.Url, Policies = new List<string> { "weekly", "none" } };
            SmvalidatePolicyResponse validated = ProxyFactory.PolicyProxyManager.ValidatePolicy(validate);
            Assert.Equal(new[] { "none" }, validated.Policies);
            Assert.Equal("weekly", validated.AvailablePolicies.Single().Name);

            var delete = server.Req(new SmDeletePolicyRequest());
            delete.Policies.Add(new SmPolicy { Name = "weekly" });
            Assert.Equal(0, ProxyFactory.PolicyProxyManager.DeletePolicy(delete).Result._errorCode);
            Assert.Empty(ProxyFactory.PolicyProxyManager.GetPolicy(get).PolicyInfo);
        }

        [Fact]
        public void DatasetsAreCreatedWithExistingPoliciesChangedAndRemoved()
        {
            AddPolicy("ds-policy");
            var bad = server.Req(new SmCreateProtectionGroupRequest());
            bad.ProtectionGroup = new SmProtectionGroup { Name = "ds-bad" };
            bad.ProtectionGroup.Policies.Add(new SmPolicy { Name = "none" });
            Assert.NotEmpty(ProxyFactory.ProtectionProxyManager.CreateProtectionGroup(bad).Result._message);

            AddDataset("ds1", "ds-policy", "host1");
            var modify = server.Req(new SmModifyProtectionGroupRequest { SkipPolicyModification = true });
            modify.ProtectionGroup = new SmProtectionGroup { Name = "ds1", Description = "second" };
            Assert.Equal(0, ProxyFactory.ProtectionProxyManager.ModifyProtectionGroup(modify).Result._errorCode);

            var get = server.Req(new SmGetProtectionGroupsRequest { ProtectionGroup = new SmProtectionGroup { Name = "ds1" } });
            SmProtectionGroup found = ProxyFactory.ProtectionProxyManager.GetProtectionGroups(get).ProtectionGroups.Single();
            Assert.Equal("second", found.Description);
            Assert.Equal(3, ((SmBackupPolicy)found.Policies.Single()).RetentionCount);
            Assert.Equal("host1", found.HostResourceMaping.Single().HostName);

            var delete = server.Req(new SmDeleteProtectionGroupRequest());
            delete.protectionGroups.Add(new SmProtectionGroup { Name = "ds1" });
            Assert.Equal(0, ProxyFactory.ProtectionProxyManager.DeleteProtectionGroup(delete).Result._errorCode);
            Assert.NotEmpty(ProxyFactory.ProtectionProxyManager.GetProtectionGroups(get).Result._message);
        }

        [Fact]
        public void ABackupRunsOnTheDatasetsHostAndIsListedOnceTheHostRegistersIt()
        {
            using (var service = new HostService())
            {
                AddHost(service, "127.0.0.1");
                AddPolicy("bk-policy");
                AddDataset("bk-ds", "bk-policy", "127.0.0.1");
                service.Replies["/ProtectionService/CreateBackup"] = Reply(new SmCreateBackupResponse());
                SmCreateBackupRequest forwarded = null;
                service.OnRequest = path =>
                {
                    if (path != "/ProtectionService/CreateBackup") return;
                    string body;
                    lock (service.Requests) body = service.Requests.Last().Value;
                    forwarded = (SmCreateBackupRequest)new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(SmCreateBackupRequest))
                        .ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(body)));
                };

                var request = server.Req(new SmCreateBackupRequest { ProtectionGroup = new SmProtectionGroup { Name = "bk-ds" }, Policy = new SmPolicy { Name = "bk-policy" } });
                SmCreateBackupResponse response = ProxyFactory.BackupProxy.CreateBackup(request);
                Assert.Equal(0, response.Result._errorCode);
                Assert.Equal("bk-ds", forwarded.ProtectionGroup.Name);
                Assert.Equal(3, ((SmBackupPolicy)forwarded.Policy).RetentionCount);
                Assert.Equal(response.Job.Id, forwarded.Job.Id);
                Assert.Equal(server.Url, forwarded.TargetServerUrl);

                // The host's call-backs, as the SMCore service makes them.
                var backup = new SmBackupInfo { PrimaryBackup = new SmBackup { BackupName = "bk-ds_host_01" } };
                var register = new SmRegisterBackupRequest { BackupInfo = backup, Job = forwarded.Job, UserOperationContext = forwarded.UserOperationContext, TargetServerUrl = forwarded.TargetServerUrl };
                Assert.Equal(0, SmsRestHelper.Post<SmRegisterBackupRequest, SmRegisterBackupResponse>(register, "BackupMetadataService.svc", "RegisterBackups").Result._errorCode);
                SmUpdateJobStatusRequest done = forwarded.Job.UpdateJobStatus(100, SmJobStatus.Completed, endTime: DateTime.Now);
                done.TargetServerUrl = forwarded.TargetServerUrl;
                Assert.Equal(0, SmsRestHelper.Post<SmUpdateJobStatusRequest, SmUpdateJobStatusResponse>(done, "JobStatusService.svc", "UpdateJobStatus").Result._errorCode);

                var get = server.Req(new SmGetBackupRequest());
                get.Backup.BackupName = "bk-ds_host_01";
                SmBackup listed = ProxyFactory.BackupProxy.GetBackups(get).Backups.Single();
                Assert.Equal("bk-ds", listed.ProtectionGroupName);
                Assert.Equal(response.Job.Id, listed.JobId);

                var report = server.Req(new SmCreateJobSummaryReportRequest { JobId = response.Job.Id });
                SmCreateJobSummaryReportResponse summary = ProxyFactory.ReportProxy.CreateJobSummaryReport(report);
                Assert.Equal(1, summary.SucceededJobsCount);
                Assert.Equal("bk-policy", summary.Jobs.Single().PolicyName);
            }
        }

        [Fact]
        public void ABackupOfADatasetWhoseHostIsUnknownFailsWithoutAJobRun()
        {
            AddPolicy("lost-policy");
            AddDataset("lost-ds", "lost-policy", "nohost");
            var request = server.Req(new SmCreateBackupRequest { ProtectionGroup = new SmProtectionGroup { Name = "lost-ds" }, Policy = new SmPolicy { Name = "lost-policy" } });
            SmCreateBackupResponse response = ProxyFactory.BackupProxy.CreateBackup(request);
            Assert.Contains("nohost", response.Result._message);
        }
    }
}
