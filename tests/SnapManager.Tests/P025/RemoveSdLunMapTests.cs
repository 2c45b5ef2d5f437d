using System;
using System.IO;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using SnapDrive.Client.PSModule;
using Xunit;

namespace SnapManager.Tests.P025
{
    public class RemoveSdLunMapTests
    {
        [Fact]
        public void WithASessionTheLunMappingIsDeletedThroughTheWebApi()
        {
            // Integrated mode: the installer's uninstall key, the server URL and the module's configuration file.
            const string integrated = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{3F29BA2D-F761-4A6C-AC76-EB07B5D1B713}";
            const string server = @"SOFTWARE\GaldaLor\SCW";
            int port = new Random().Next(20000, 60000);
            string configuration = Path.Combine(SdCmdlet.AssemblyDirectory, "SnapDriveConfiguration.xml");
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            listener.Start();
            try
            {
                Registry.LocalMachine.CreateSubKey(integrated).Close();
                Registry.LocalMachine.CreateSubKey(server).SetValue("SMS Target Url", "http://localhost:" + port);
                File.WriteAllText(configuration, "<SnapDriveConfiguration><EnableStandAloneCommand>1</EnableStandAloneCommand><SMSIntegrationConfiguration>" +
                    "<SMSCmdLetConfiguration><SMWebCallTimeOutMinute>1</SMWebCallTimeOutMinute><CommandKey /></SMSCmdLetConfiguration></SMSIntegrationConfiguration></SnapDriveConfiguration>");
                Task<string> called = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] reply = Encoding.UTF8.GetBytes("{\"Result\":{\"SDError\":0}}");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                    return context.Request.HttpMethod + " " + context.Request.RawUrl;
                });
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Remove-SdLunMap -StorageSystem svm1 -LunPath /vol/vol1/lun1 -Igroup ig1 -Session token1 -Confirm:$false").Invoke();
                }
                Assert.True(called.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal("POST /api/LunManagement/DeleteLUNMapping", called.Result);
            }
            finally
            {
                listener.Close();
                File.Delete(configuration);
                Registry.LocalMachine.DeleteSubKeyTree(integrated, false);
                Registry.LocalMachine.DeleteSubKeyTree(server, false);
            }
        }
    }
}
