/*
 * Tests three PSHelper routines: turning permission text into role attributes, refusing permission
 * text without an operation, and ValidatePolicy's round trip to the policy service. The last test
 * serves a canned SmvalidatePolicyResponse from a one-shot local HTTP listener. It switches
 * ServiceLocator to its web-service path for the call and restores that flag afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using SMCoreContracts;
using SnapManager.Client.PSModule;
using SnapManager.PSModule;
using SnapManager.SMSProxy;
using SnapMgrContracts;
using Xunit;

namespace SnapManager.Tests.P030
{
    public class PSHelperTests
    {
        [Fact]
        public void PermissionTextBecomesOneRoleAttributePerOperation()
        {
            var request = new SmSetRoleCollectionRequest();

            PSHelper.GetRolePermissions("backup:create,read;reports:read", request);

            // Entries are split on ';' and operations on ','. The asserted order puts read before
            // create for backup:create,read, and reports:read becomes a DashBoard Allow attribute.
            Assert.Equal(new[] { "Backup read", "Backup create", "DashBoard Allow" },
                request.RoleCollection.RoleAttributes.Select(a => a.Name + " " + a.AttribCode).ToArray());
        }

        [Fact]
        public void PermissionWithoutOperationIsRefused()
        {
            var request = new SmSetRoleCollectionRequest();

            Exception e = Assert.Throws<Exception>(() => PSHelper.GetRolePermissions("backup", request));

            Assert.Equal("IDS_CMDLET_SYNTAX_PERMISSION", e.Message);
            // The refusal leaves the request's attribute list empty rather than partly filled.
            Assert.Empty(request.RoleCollection.RoleAttributes);
        }

        [Fact]
        public void ValidatePolicyReturnsTheNamesTheServerRejected()
        {
            var reply = new SmvalidatePolicyResponse();
            // A nonzero error code with two policy names makes the reply a rejection.
            // ValidatePolicy is expected to join those names with a comma, leaving out p3.
            reply.Result._errorCode = 1;
            reply.Policies.Add("p1");
            reply.Policies.Add("p2");

            // Runs ProxyFactory's static constructor first, so any setup it does happens before
            // UseWebService is saved and set, not during the call.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ProxyFactory).TypeHandle);
            bool useWebService = ServiceLocator.ServiceManager.UseWebService;
            ServiceLocator.ServiceManager.UseWebService = true;
            try
            {
                using (var server = new Server(reply))
                {
                    // IsScheduled together with SMSBaseUrl sends the call to that URL, here the
                    // local listener's port; the asserted Path shows it arrived there.
                    var cmdlet = new ScheduledCmdlet { IsScheduled = true, SMSBaseUrl = "http://localhost:" + server.Port };

                    string rejected = PSHelper.ValidatePolicy(new List<string> { "p1", "p2", "p3" }, SmPolicyType.SingleDataset, SmSqlBackupType.Clone, cmdlet);

                    Assert.Equal("p1,p2", rejected);
                    Assert.Equal("//PolicyManagementService.svc//ValidatePolicy", server.Path);
                }
            }
            finally
            {
                ServiceLocator.ServiceManager.UseWebService = useWebService;
            }
        }

        private sealed class ScheduledCmdlet : IScheduledCmdLet
        {
            public bool IsScheduled { get; set; }
            public string ClusterName { get; set; }
            public string SMSBaseUrl { get; set; }
            public bool IsNLBHost { get; set; }
            public string ScheduleName { get; set; }
        }

        /// <summary>Answers one POST with the reply, written as the server's data contract.</summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly Thread thread;

            public Server(object reply)
            {
                // Binding a TcpListener to port 0 lets the OS pick a free loopback port. It is
                // stopped at once so that HttpListener can take the same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var body = new MemoryStream();
                new DataContractSerializer(reply.GetType()).WriteObject(body, reply);
                listener.Prefixes.Add("http://localhost:" + Port + "/");
                listener.Start();
                // The thread answers a single request and then ends, recording its path first.
                // Being a background thread, it does not keep the process alive if no request
                // arrives.
                thread = new Thread(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    Path = context.Request.Url.AbsolutePath;
                    context.Response.ContentType = "application/xml";
                    context.Response.OutputStream.Write(body.ToArray(), 0, (int)body.Length);
                    context.Response.Close();
                }) { IsBackground = true };
                thread.Start();
            }

            public int Port { get; private set; }
            public string Path { get; private set; }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
