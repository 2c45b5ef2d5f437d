/*
 * Run Remove-SmTenant in a fresh PowerShell runspace whose REST calls go to a local HostService,
 * and check the tenant name in the DeleteTenant request that service recorded.
 */
using System.Management.Automation.Runspaces;
using SMCoreContracts;
using SnapManager.PSModule;
using SnapManager.Tests.PSmServer;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P030
{
    public class PSRemoveTenantTests
    {
        [Fact]
        public void RemoveSmTenantAsksTheServerToDeleteTheNamedTenant()
        {
            // The management server as far as the command talks to it: it answers DeleteTenant and keeps the request.
            using (var server = new HostService())
            using (Runspace runspace = RunspaceFactory.CreateRunspace())
            {
                // The reply and the lookup at the end use the same double-slashed path as their
                // key.
                server.Replies["//RbacService.svc//DeleteTenant"] = SmSerializer.Serialize(new SmDeleteTenantResponse(), true);
                // The base URL and the token are process-wide, so the finally block resets both,
                // whether or not the pipeline throws.
                RestAdapter.SetSMSBaseUrl("http://localhost:" + server.Port);
                PSCmdLetBase.Token = "session1";
                try
                {
                    runspace.Open();
                    // -Confirm:$false lets the removal go ahead without a prompt.
                    runspace.CreatePipeline("Import-Module SmPSSnapin; Remove-SmTenant -Name tenant1 -Confirm:$false").Invoke();
                }
                finally
                {
                    PSCmdLetBase.Token = null;
                    RestAdapter.SetSMSBaseUrl(string.Empty);
                }
                Assert.Equal("tenant1", server.Received<SmDeleteTenantRequest>("//RbacService.svc//DeleteTenant").Tenant.Name);
            }
        }
    }
}
