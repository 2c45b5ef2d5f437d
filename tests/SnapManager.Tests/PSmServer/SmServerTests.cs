/*
 * Holds the shared server fixture, an HTTP host whose answers each test sets, and tests of the Sm*
 * commands against the server. The fixture starts the server on a free loopback port and opens one
 * runspace with the module imported. Each test's constructor opens a session whose token is
 * static; disposing the fixture clears it. A test that needs a host starts a HostService,
 * registers it with Add-SmHost on the listener's port, and removes it in finally while the
 * listener still answers. Host call-backs are posted by the test itself with SmsRestHelper,
 * carrying the forwarded request's operation context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Security;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Microsoft.Win32.TaskScheduler;
using SMCoreContracts;
using SnapMgrCoreService;
using SnapManager.PSModule;
using SnapManager.Rbac;
using SnapManager.SMSProxy;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.PSmServer
{
    /// <summary>
    /// The management server stand-in on a free local port with one account, and a runspace of the
    /// PowerShell stand-in with the Sm* snap-in loaded.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// The one account the server is started with; Connect with any other user or password is
        /// expected to fail.
        /// </summary>
        public const string User = "smadmin";
        public const string Password = "Secret1!";
        private readonly ServiceHost host;
        private readonly Runspace runspace;

        /// <summary>
        /// The URL must exist before the server starts on it, and the module is imported only once
        /// the runspace is open.
        /// </summary>
        public ServerFixture()
        {
            Url = "http://localhost:" + FreePort();
            host = SmServer.Program.Start(Url, User, Password);
            runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();
            Run("Import-Module SmPSSnapin");
        }

        public string Url { get; private set; }

        /// <summary>
        /// Binding port 0 lets the OS pick a free loopback port, which is read back and released
        /// for the caller; the server and each HostService get their ports this way.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs a command line; a terminating error is thrown, other errors land in Errors.
        /// </summary>
        public Collection<PSObject> Run(string script)
        {
            // Invoke throws on a terminating error, and then Errors keeps the previous call's
            // value; otherwise it is replaced by this call's non-terminating errors.
            Pipeline pipeline = runspace.CreatePipeline(script);
            Collection<PSObject> output = pipeline.Invoke();
            Errors = pipeline.Error.ReadToEnd();
            return output;
        }

        public Collection<PSObject> RunCommand(Command command)
        {
            // Parameters added to a Command keep their .NET types, such as enums, PSCredential and
            // PluginCode objects, instead of being parsed from script text.
            Pipeline pipeline = runspace.CreatePipeline();
            pipeline.Commands.Add(command);
            Collection<PSObject> output = pipeline.Invoke();
            Errors = pipeline.Error.ReadToEnd();
            return output;
        }

        public Collection<object> Errors { get; private set; }

        public T[] Objects<T>(string script)
        {
            // BaseObject unwraps each PSObject and OfType drops output of other types, so a
            // command writing mixed objects can be read one type at a time; an unmatched type
            // gives an empty array, not an error.
            return Run(script).Select(o => o.BaseObject).OfType<T>().ToArray();
        }

        public void Connect(string user, string password, string role = null)
        {
            var command = new Command("Open-SmConnection");
            // SMSbaseUrl points the session at this fixture's server; RoleName is sent only when
            // given.
            command.Parameters.Add("Credential", Credential(user, password));
            command.Parameters.Add("SMSbaseUrl", Url);
            if (role != null) command.Parameters.Add("RoleName", role);
            RunCommand(command);
        }

        /// <summary>
        /// Add-SmRunAs (or Set-SmRunAs) of a Windows account.
        /// </summary>
        public void RunAs(string verb, string name, string user)
        {
            var command = new Command(verb + "-SmRunAs");
            command.Parameters.Add("Name", name);
            command.Parameters.Add("AuthMode", SmAuthMode.Windows);
            // The account's password is fixed; tests only read back the user name and an empty
            // passphrase.
            command.Parameters.Add("Credential", Credential(user, "pw"));
            RunCommand(command);
        }

        public static PSCredential Credential(string user, string password)
        {
            var secure = new SecureString();
            // Appends each character in turn; an empty password gives an empty SecureString.
            password.ToList().ForEach(secure.AppendChar);
            return new PSCredential(user, secure);
        }

        /// <summary>
        /// Add-SmStorageConnection of an SVM over HTTPS, as vsadmin with the password netpw.
        /// </summary>
        public void AddStorageConnection(string svm)
        {
            var command = new Command("Add-SmStorageConnection");
            command.Parameters.Add("SVM", svm);
            command.Parameters.Add("Protocol", ConnectProtocol.Https);
            command.Parameters.Add("Credential", Credential("vsadmin", "netpw"));
            RunCommand(command);
        }

        public void Dispose()
        {
            // Token and the base URL are static, so they are reset here; otherwise test classes
            // run later in the process would inherit this server's session and address.
            PSCmdLetBase.Token = null;
            RestAdapter.SetSMSBaseUrl(string.Empty);
            runspace.Close();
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
        /// <summary>
        /// Fixed reply bodies by path; they are checked before Handlers, so a path in both gets the
        /// fixed reply.
        /// </summary>
        public readonly Dictionary<string, string> Replies = new Dictionary<string, string>();
        /// <summary>
        /// Computed replies by path, each given the raw request body; used when the answer depends
        /// on the request or must run code while the server waits.
        /// </summary>
        public readonly Dictionary<string, Func<string, string>> Handlers = new Dictionary<string, Func<string, string>>();
        /// <summary>
        /// Every request's path and body in arrival order; the listener thread adds and Received
        /// reads under a lock on the list.
        /// </summary>
        public readonly List<Tuple<string, string>> Requests = new List<Tuple<string, string>>();

        public HostService()
        {
            Port = ServerFixture.FreePort();
            listener.Prefixes.Add(string.Format("http://*:{0}/", Port));
            listener.Start();
            // A default empty host answer, so Add-SmHost works in tests that set nothing else.
            Replies["/SMCoreHostManagementService/GetHostInfo"] = SmSerializer.Serialize(new SmGetHostResponse(), true);
            // A background thread serves one request at a time and does not keep the test process
            // alive.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener, which ends the loop.
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    string path = context.Request.Url.AbsolutePath;
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        body = reader.ReadToEnd();
                        // Recorded before the reply is built and sent, so when the server's
                        // command returns, Received can already find it.
                        lock (Requests) Requests.Add(Tuple.Create(path, body));
                    }
                    // Fixed reply first, then handler, else an empty body; DiscoverPlugin, for
                    // example, gets an empty reply unless a test sets one.
                    string reply = Replies.ContainsKey(path) ? Replies[path] : Handlers.ContainsKey(path) ? Handlers[path](body) : string.Empty;
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    // Replies are XML from SmSerializer, while requests arrive as JSON.
                    context.Response.ContentType = "application/xml";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        /// <summary>
        /// The last request to path, waited for a few seconds.
        /// </summary>
        public T Received<T>(string path)
        {
            // Polls up to 100 times, sleeping 100 ms after each miss, so about ten seconds at
            // most; the latest matching request wins when a path was called more than once.
            string body = null;
            for (int wait = 0; body == null && wait < 100; wait++)
            {
                lock (Requests) body = Requests.LastOrDefault(r => r.Item1 == path)?.Item2;
                if (body == null) Thread.Sleep(100);
            }
            // If nothing arrived, body stays null and Encoding.GetBytes throws
            // ArgumentNullException, failing the test.
            return Json<T>(body);
        }

        public static T Json<T>(string body)
        {
            // Requests are read with the data contract JSON serializer, so T must be the request's
            // data contract type.
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(body)));
        }

        public void Dispose()
        {
            // Closing the listener also ends the serving thread at its next GetContext.
            listener.Close();
        }
    }

    /// <summary>
    /// Tests of the Sm* commands against the server of the fixture, a session open in each.
    /// </summary>
    public abstract class ServerTests : IClassFixture<ServerFixture>
    {
        protected readonly ServerFixture server;

        protected ServerTests(ServerFixture server)
        {
            this.server = server;
            // xUnit constructs the class once per test, so every test starts with its own session
            // on the shared server.
            server.Connect(ServerFixture.User, ServerFixture.Password);
        }
    }

    /// <summary>
    /// The Sm* commands against the management server stand-in, one test a group of commands.
    /// </summary>
    public class SmServerTests : ServerTests
    {
        public SmServerTests(ServerFixture server) : base(server)
        {
        }

        /// <summary>
        /// Add-SmPolicy (or Set-SmPolicy) of a backup policy keeping count backups; the plug-in code
        /// goes as the object the command's parameter takes.
        /// </summary>
        private void Policy(string verb, string name, int count)
        {
            // DeleteBackupInExcess comes back as the policy's RetentionCount, which the policy and
            // backup tests read.
            var command = new Command(verb + "-SmPolicy");
            command.Parameters.Add("PolicyName", name);
            command.Parameters.Add("PolicyType", SmPolicyType.Backup);
            command.Parameters.Add("PluginPolicyType", new PluginCode("SCW"));
            command.Parameters.Add("DeleteBackupInExcess", count);
            server.RunCommand(command);
        }

        private void AddHost(HostService service, string name)
        {
            // Registers the host at the listener's port without its cluster nodes.
            server.Run(string.Format("Add-SmHost -HostName {0} -Port {1} -OSType Windows -DoNotAddClusterNodes", name, service.Port));
        }

        [Fact]
        public void OpenSmConnectionGivesASessionOnlyForTheConfiguredAccountAndItsRole()
        {
            // Clearing the token first lets the Null check below show that none of the three
            // failing attempts left a session.
            PSCmdLetBase.Token = null;
            Assert.Throws<CmdletInvocationException>(() => server.Connect(ServerFixture.User, "wrong"));
            Assert.Throws<CmdletInvocationException>(() => server.Connect("other", ServerFixture.Password));
            Assert.Throws<CmdletInvocationException>(() => server.Connect(ServerFixture.User, ServerFixture.Password, "NoSuchRole"));
            Assert.Null(PSCmdLetBase.Token);

            server.Connect(ServerFixture.User, ServerFixture.Password);

            Assert.False(string.IsNullOrEmpty(PSCmdLetBase.Token));
            Assert.NotEmpty(server.Objects<SmRole>("Get-SmRole"));
            // A token the server never issued must be refused on the next command.
            PSCmdLetBase.Token = "forged";
            Assert.Throws<CmdletInvocationException>(() => server.Run("Get-SmRole"));
        }

        [Fact]
        public void RolesAreCreatedAssignedChangedAndRemoved()
        {
            // 'backup:create,read' is one object with two codes, read back as read then create;
            // the role starts with alice assigned.
            server.Run("New-SmRole -Name Operators -Description ops -Permissions 'backup:create,read' -AssignedUsers corp\\alice");
            // A role name already in use is refused.
            Assert.Throws<CmdletInvocationException>(() => server.Run("New-SmRole -Name Operators"));
            server.Run("Add-SmUserToRole -RoleName Operators -UserName corp\\bob");
            server.Run("Set-SmRole -Name Operators -Description operators");

            Assert.Equal("operators", server.Objects<SmRole>("Get-SmRole -Name Operators").Single().Description);
            Assert.Equal(new[] { "read", "create" }, server.Objects<SmRoleAttribute>("Get-SmRoleAssignedPermission -RoleName Operators").Select(a => a.AttribCode));
            // Users are compared as domain\name, or as the bare name when the domain is empty.
            Assert.Equal(new[] { "corp\\alice", "corp\\bob" },
                server.Objects<SmUser>("Get-SmAssignedUsers -RoleName Operators").Select(u => string.IsNullOrEmpty(u.Domain) ? u.Name : u.Domain + "\\" + u.Name));

            server.Run("Remove-SmRole -Name Operators");
            // Getting a removed role by name is an error, not an empty result.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Get-SmRole -Name Operators"));
        }

        [Fact]
        public void RunAsAccountsAreKeptWithoutHandingBackTheirPassphrase()
        {
            server.RunAs("Add", "sqlrun", "corp\\svc");
            // The same Run As name cannot be added twice.
            Assert.Throws<CmdletInvocationException>(() => server.RunAs("Add", "sqlrun", "corp\\svc"));
            // Get-SmRunAs writes the accounts as one collection.
            SmAuth found = server.Objects<IEnumerable<SmAuth>>("Get-SmRunAs -Name sqlrun").Single().Single();
            Assert.Equal("corp\\svc", found.UserName);
            Assert.True(string.IsNullOrEmpty(found.Passpharse));

            server.Run("Remove-SmRunAs -Name sqlrun");
            // Getting a removed account is an error.
            Assert.Throws<CmdletInvocationException>(() => server.Run("Get-SmRunAs -Name sqlrun"));
        }

        [Fact]
        public void HostsAreRegisteredThroughTheirSMCoreServiceAndGetTheStorageConnections()
        {
            // Nothing listens on a fresh free port, so adding a host there fails.
            Assert.Throws<CmdletInvocationException>(() =>
                server.Run(string.Format("Add-SmHost -HostName localhost -Port {0} -OSType Windows", ServerFixture.FreePort())));

            using (var service = new HostService())
            {
                var plugins = new SmDiscoverPluginResponse();
                plugins.Plugins.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMSQL, Port = 809 });
                service.Replies["/SMCoreHostManagementService/DiscoverPlugin"] = SmSerializer.Serialize(plugins, true);
                server.Run(string.Format("Add-SmHost -HostName localhost -Port {0} -OSType Windows -DoNotAddClusterNodes -DiscoverPlugins", service.Port));
                // Add-SmHost first asks GetHostInfo, then DiscoverPlugin because of
                // -DiscoverPlugins, and nothing else.
                Assert.Equal(new[] { "/SMCoreHostManagementService/GetHostInfo", "/SMCoreHostManagementService/DiscoverPlugin" }, service.Requests.Select(r => r.Item1));
                SmHost added = server.Objects<SmHost>("Get-SmHost -HostNames localhost").Single();
                Assert.Equal(SmPluginCode.SMSQL, added.HostPluginInfos.Single().PluginCode);

                // A new storage connection is handed on: the host is asked to fetch the server's connections.
                service.Replies["/SMCoreCacheService/GetStorageConnection"] = SmSerializer.Serialize(new SmGetStorageConnectionResponse(), true);
                server.AddStorageConnection("svm1");
                // Received waits until the server's call reaches the host and yields the operation
                // context the host would use to fetch.
                SmGetStorageConnectionRequest fetch = service.Received<SmGetStorageConnectionRequest>("/SMCoreCacheService/GetStorageConnection");
                Assert.Equal("svm1", server.Objects<SDStorageSystemId>("Get-SmStorageConnection -SVM svm1").Single().Name);
                // What the host then fetches: the passphrase encrypted under the storage user.
                SDStorageSystemId sent = ProxyFactory.StorageProxy.GetStorageConnection(new SmGetStorageConnectionRequest { UserOperationContext = fetch.UserOperationContext })
                    .StorageContext.Single(c => c.StorageConnection.Name == "svm1").StorageConnection;
                // Decrypting with the storage user name as key must give back the password
                // AddStorageConnection set.
                Assert.Equal("netpw", SmEncryption.Decrypt("vsadmin", sent.Passphrase));

                server.Run("Remove-SmHost -HostNames localhost");
                Assert.Empty(server.Objects<SmHost>("Get-SmHost -HostNames localhost"));
                // A second removal of the same host is an error.
                Assert.Throws<CmdletInvocationException>(() => server.Run("Remove-SmHost -HostNames localhost"));
            }
        }

        [Fact]
        public void GetSmResourcesGivesTheHostsAnswerWhileTheHostReportsBackDuringTheCall()
        {
            // The machine's fully qualified DNS name, which the wildcard listener also answers.
            string name = Dns.GetHostEntry(Dns.GetHostName()).HostName;
            using (var service = new HostService())
            try
            {
                AddHost(service, name);
                // The host's SMCore service posts the job status of its discovery before it answers; the answer
                // holds the database only if that post was served meanwhile.
                service.Handlers["/SMCoreHostManagementService/DiscoverResources"] = body =>
                {
                    var status = new SmUpdateJobStatusRequest { TargetServerUrl = HostService.Json<SmDiscoverResourcesRequest>(body).TargetServerUrl };
                    var answer = new SmDiscoverResourcesResponse();
                    // The post runs on its own task and goes to the server, not to this listener,
                    // whose only thread is busy in this handler.
                    var post = System.Threading.Tasks.Task.Run(() =>
                        SmsRestHelper.Post<SmUpdateJobStatusRequest, SmUpdateJobStatusResponse>(status, "JobStatusService.svc", "UpdateJobStatus"));
                    // If the server does not serve the post within ten seconds, the answer stays
                    // empty and the Single below fails.
                    if (post.Wait(10000))
                    {
                        var result = new SmResourceResult { PluginCode = SmPluginCode.SMSQL };
                        result.OperationResults.Add(new SmObjectOperationResult { Target = new SmObject("sales", SmObjectType.SQL_Database.ToString()) });
                        answer.Resources.Add(result);
                    }
                    return SmSerializer.Serialize(answer, true);
                };

                // The command is expected to pass on the one SQL result from the host's answer.
                SmResourceResult found = server.Objects<SmResourceResult>("Get-SmResources -HostName " + name + " -PluginCode MSFT_SQL").Single();

                Assert.Equal("sales", found.OperationResults.Single().Target.Name);
            }
            finally
            {
                server.Run("Remove-SmHost -HostNames " + name);
            }
        }

        [Fact]
        public void PoliciesAreAddedChangedCopiedAndRemoved()
        {
            // Add with 3, Set to 7, then a copy: the copy must carry 7, the count after Set.
            Policy("Add", "daily", 3);
            Policy("Set", "daily", 7);
            server.Run("Copy-SmPolicy -PolicyName daily -NewPolicyName weekly");

            Assert.Equal(7, server.Objects<SmBackupPolicy>("Get-SmPolicy -PolicyName weekly").Single().RetentionCount);

            // Removing the copy leaves the original.
            server.Run("Remove-SmPolicy -PolicyNames weekly");
            Assert.Empty(server.Objects<SmPolicy>("Get-SmPolicy -PolicyName weekly"));
            Assert.Single(server.Objects<SmPolicy>("Get-SmPolicy -PolicyName daily"));
        }

        [Fact]
        public void DatasetsAreAddedWithExistingPoliciesChangedAndRemoved()
        {
            Policy("Add", "ds-policy", 3);
            // A dataset naming a policy that does not exist is refused.
            Assert.Throws<CmdletInvocationException>(() =>
                server.Run("Add-SmBackupDataset -DatasetName dsbad -Resources @{Host='host1'; Type='Volume'; Names='G:'} -Policies none"));

            server.Run("Add-SmBackupDataset -DatasetName ds1 -Description first -Resources @{Host='host1'; Type='Volume'; Names='G:'} -Policies ds-policy");
            server.Run("Set-SmBackupDataset -DatasetName ds1 -Description second");

            // Get-SmDataset writes the group, its policies and its host names as separate objects,
            // picked apart by type below.
            Collection<PSObject> found = server.Run("Get-SmDataset -DatasetName ds1");
            Assert.Equal("second", found.Select(o => o.BaseObject).OfType<SmProtectionGroup>().Single().Description);
            Assert.Equal("ds-policy", found.Select(o => o.BaseObject).OfType<SmPolicy>().Single().Name);
            Assert.Contains("host1", found.Select(o => o.BaseObject).OfType<string>());

            server.Run("Remove-SmBackupDataset -DataSetNames ds1");
            Assert.Throws<CmdletInvocationException>(() => server.Run("Get-SmDataset -DatasetName ds1"));
        }

        [Fact]
        public void ABackupRunsOnTheDatasetsHostAndIsListedOnceTheHostRegistersIt()
        {
            using (var service = new HostService())
            try
            {
                AddHost(service, "127.0.0.1");
                Policy("Add", "bk-policy", 3);
                server.Run("Add-SmBackupDataset -DatasetName bkds -Resources @{Host='127.0.0.1'; Type='Volume'; Names='G:'} -Policies bk-policy");
                // Set after registration; Add-SmHost needs only the default GetHostInfo reply.
                service.Replies["/ProtectionService/CreateBackup"] = SmSerializer.Serialize(new SmCreateBackupResponse(), true);

                SmJob job = server.Objects<SmJob>("New-SmBackup -DatasetName bkds -Policy bk-policy").Single();

                // The forwarded request must carry the dataset, the policy's retention 3, the job
                // New-SmBackup returned and the server URL the host calls back.
                var forwarded = service.Received<SmCreateBackupRequest>("/ProtectionService/CreateBackup");
                Assert.Equal("bkds", forwarded.ProtectionGroup.Name);
                Assert.Equal(3, ((SmBackupPolicy)forwarded.Policy).RetentionCount);
                Assert.Equal(job.Id, forwarded.Job.Id);
                Assert.Equal(server.Url, forwarded.TargetServerUrl);

                // The host's call-backs, as its SMCore service makes them.
                var backup = new SmBackupInfo { PrimaryBackup = new SmBackup { BackupName = "bkds_host_01" } };
                var register = new SmRegisterBackupRequest { BackupInfo = backup, Job = forwarded.Job, UserOperationContext = forwarded.UserOperationContext, TargetServerUrl = forwarded.TargetServerUrl };
                // Both call-backs must answer error code 0; the backup is listed and the summary
                // reads Completed only after them.
                Assert.Equal(0, SmsRestHelper.Post<SmRegisterBackupRequest, SmRegisterBackupResponse>(register, "BackupMetadataService.svc", "RegisterBackups").Result._errorCode);
                SmUpdateJobStatusRequest done = forwarded.Job.UpdateJobStatus(100, SmJobStatus.Completed, endTime: DateTime.Now);
                done.TargetServerUrl = forwarded.TargetServerUrl;
                Assert.Equal(0, SmsRestHelper.Post<SmUpdateJobStatusRequest, SmUpdateJobStatusResponse>(done, "JobStatusService.svc", "UpdateJobStatus").Result._errorCode);

                Assert.Equal("bkds_host_01", server.Objects<SnapManager.PSModule.BackupInfo>("Get-SmBackup -BackupName bkds_host_01").Single().BackupName);
                // The summary also names the policy the job ran under.
                SmJobSummary summary = server.Objects<SmJobSummary>("Get-SmJobSummaryReport -JobId " + job.Id).Single();
                Assert.Equal("Completed", summary.Status);
                Assert.Equal("bk-policy", summary.PolicyName);
            }
            finally
            {
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
            }
        }

        [Fact]
        public void AScheduledPolicyOfADatasetRunsByTheJobLauncherFromTheTaskItsHostRegistered()
        {
            // A task folder of its own for this test, set through TaskService's environment
            // variable and deleted in finally.
            string tasks = Path.Combine(Path.GetTempPath(), "PSmServer-tasks-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(TaskService.FolderVariable, tasks);
            using (var service = new HostService())
            try
            {
                // The host's SMCore policy service registers the task, in this process.
                service.Handlers["/SMCorePolicyService/CreatePolicy"] = body =>
                    SmSerializer.Serialize(new PolicyManagementService().CreatePolicy(HostService.Json<SmCreatePolicyRequest>(body)), true);
                service.Replies["/ProtectionService/CreateBackup"] = SmSerializer.Serialize(new SmCreateBackupResponse(), true);
                AddHost(service, "127.0.0.1");
                server.RunAs("Add", "scheduler", "svc");
                var policy = new Command("Add-SmPolicy");
                policy.Parameters.Add("PolicyName", "nightly");
                policy.Parameters.Add("PolicyType", SmPolicyType.Backup);
                policy.Parameters.Add("PluginPolicyType", new PluginCode("SCW"));
                policy.Parameters.Add("ScheduleType", SmSchedulerType.Daily);
                // Server as the scheduler type, the same value the command tests pass as
                // -SchedulerType Server.
                policy.Parameters.Add("SchedulerType", SmAuthMode.Server);
                server.RunCommand(policy);

                // The scheduler Run As account is given to the dataset; the task is named after
                // dataset and policy, nightds_nightly.
                server.Run("Add-SmBackupDataset -DatasetName nightds -Resources @{Host='127.0.0.1'; Type='Volume'; Names='G:'} -Policies nightly -SchedulerRunAsName scheduler");

                // Runs the registered task through the job launcher against the server's port; 0
                // is expected as the exit code.
                int exitCode = SnapManager.Tests.P005.SmJobLauncherTests.Launch(new Uri(server.Url).Port, tasks, "New-SmBackup", "-ScheduleName", "nightds_nightly");
                Assert.Equal(0, exitCode);
                var forwarded = service.Received<SmCreateBackupRequest>("/ProtectionService/CreateBackup");
                Assert.Equal("nightds", forwarded.ProtectionGroup.Name);
                SmJobSummary summary = server.Objects<SmJobSummary>("Get-SmJobSummaryReport -JobId " + forwarded.Job.Id).Single();
                Assert.Equal("nightly", summary.PolicyName);
                // A backup started by the schedule is marked as scheduled in its summary.
                Assert.True(summary.IsScheduled);
            }
            finally
            {
                // Host removal first, while the listener still answers, then the folder setting is
                // cleared and the folder deleted.
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
                Environment.SetEnvironmentVariable(TaskService.FolderVariable, null);
                if (Directory.Exists(tasks)) Directory.Delete(tasks, true);
            }
        }

        [Fact]
        public void ABackupWhoseHostEndsItWithoutAResultIsReportedFailed()
        {
            using (var service = new HostService())
            try
            {
                AddHost(service, "127.0.0.1");
                Policy("Add", "end-policy", 3);
                server.Run("Add-SmBackupDataset -DatasetName endds -Resources @{Host='127.0.0.1'; Type='Volume'; Names='G:'} -Policies end-policy");
                service.Replies["/ProtectionService/CreateBackup"] = SmSerializer.Serialize(new SmCreateBackupResponse(), true);

                SmJob job = server.Objects<SmJob>("New-SmBackup -DatasetName endds -Policy end-policy").Single();
                var forwarded = service.Received<SmCreateBackupRequest>("/ProtectionService/CreateBackup");

                // The host's handler, its workflow having failed before any status was posted, only marks its part done.
                var complete = new SmMarkJobCompleteRequest { JobId = job.Id, HostId = forwarded.HostEx.HostId, TargetServerUrl = forwarded.TargetServerUrl };
                Assert.Equal(0, SmsRestHelper.Post<SmMarkJobCompleteRequest, SmResponse>(complete, "JobStatusService.svc", "MarkJobComplete").Result._errorCode);

                // With no result from the host, the server is expected to close the job as Failed
                // and name the host in JobError.
                SmJobSummary summary = server.Objects<SmJobSummary>("Get-SmJobSummaryReport -JobId " + job.Id).Single();
                Assert.Equal("Failed", summary.Status);
                Assert.Contains("127.0.0.1", summary.JobError);
            }
            finally
            {
                server.Run("Remove-SmHost -HostNames 127.0.0.1");
            }
        }

        [Fact]
        public void ABackupOfADatasetWhoseHostIsUnknownFailsWithoutAJobRun()
        {
            Policy("Add", "lost-policy", 3);
            // The dataset is accepted though its host is not registered; the backup then fails at
            // once, and the message names the missing host.
            server.Run("Add-SmBackupDataset -DatasetName lostds -Resources @{Host='nohost'; Type='Volume'; Names='G:'} -Policies lost-policy");

            var error = Assert.Throws<CmdletInvocationException>(() => server.Run("New-SmBackup -DatasetName lostds -Policy lost-policy"));
            Assert.Contains("nohost", error.Message);
        }
    }
}
