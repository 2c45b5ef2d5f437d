/*
 * Checks that Remove-SdLunMap with -Session sends its delete to the web API: IntegratedMode points
 * the module at a local listener, and a task answers one request with success JSON and reports the
 * method and path it was sent.
 */
using System;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace SnapManager.Tests.P025
{
    public class RemoveSdLunMapTests
    {
        [Fact]
        public void WithASessionTheLunMappingIsDeletedThroughTheWebApi()
        {
            using (var integrated = new IntegratedMode())
            {
                // The task returns "METHOD path" for the request it served, so the test can check
                // both at once.
                Task<string> called = Task.Run(() =>
                {
                    HttpListenerContext context = integrated.Listener.GetContext();
                    byte[] reply = Encoding.UTF8.GetBytes("{\"Result\":{\"SDError\":0}}");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                    return context.Request.HttpMethod + " " + context.Request.RawUrl;
                });
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    // -Confirm:$false lets the removal run without a confirmation prompt.
                    runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Remove-SdLunMap -StorageSystem svm1 -LunPath /vol/vol1/lun1 -Igroup ig1 -Session token1 -Confirm:$false").Invoke();
                }
                // Waits at most 30 seconds; if the cmdlet never called, Wait returns false instead
                // of blocking on GetContext.
                Assert.True(called.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal("POST /api/LunManagement/DeleteLUNMapping", called.Result);
            }
        }
    }
}
