using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using SMCoreContracts;
using SnapDrive.Client.PSModule;
using SnapDrive.Pelnetia.Core.Storage;
using SnapManager.Tests.P022;
using Xunit;

namespace SnapManager.Tests.P025
{
    public class GetSdIgroupTests
    {
        [Fact]
        public void GetSdIgroupWritesEachIgroupAsItsOwnObject()
        {
            string name;
            Storage.Connect("p025-igroup", out name);
            IgroupManagement igroups = StorageServiceProviderFactory.GetIgroupManager(name);
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig1", Protocol = "iscsi", Type = "windows" });
            igroups.CreateIgroup(new CreateIgroupRequest { StorageSystem = name, Name = "ig2", Protocol = "iscsi", Type = "windows" });
            Environment.SetEnvironmentVariable("USE_SDPS", "true");
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    var output = runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Get-SdIgroup -StorageSystem " + name).Invoke();
                    Assert.Equal(new[] { "ig1", "ig2" }, output.Select(o => ((IGroup)o.BaseObject).InitiatorGroupName).OrderBy(n => n));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("USE_SDPS", null);
            }
        }

        [Fact]
        public void WithASessionTheIgroupsComeFromTheWebApisCompressedReply()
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
                ResetWebApiSettings();
                Registry.LocalMachine.CreateSubKey(integrated).Close();
                Registry.LocalMachine.CreateSubKey(server).SetValue("SMS Target Url", "http://localhost:" + port);
                File.WriteAllText(configuration, "<SnapDriveConfiguration><EnableStandAloneCommand>1</EnableStandAloneCommand><SMSIntegrationConfiguration>" +
                    "<SMSCmdLetConfiguration><SMWebCallTimeOutMinute>1</SMWebCallTimeOutMinute><CommandKey /></SMSCmdLetConfiguration></SMSIntegrationConfiguration></SnapDriveConfiguration>");
                Task.Run(() =>
                {
                    // A server that honours the request's Accept-Encoding: gzip.
                    HttpListenerContext context = listener.GetContext();
                    byte[] reply = Encoding.UTF8.GetBytes("{\"Result\":{\"SDError\":0},\"Igroups\":[{\"InitiatorGroupName\":\"ig1\"}]}");
                    context.Response.ContentType = "application/json";
                    if ((context.Request.Headers["Accept-Encoding"] ?? string.Empty).Contains("gzip"))
                    {
                        var compressed = new MemoryStream();
                        using (var gzip = new GZipStream(compressed, CompressionMode.Compress))
                        {
                            gzip.Write(reply, 0, reply.Length);
                        }
                        reply = compressed.ToArray();
                        context.Response.AddHeader("Content-Encoding", "gzip");
                    }
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    var output = runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Get-SdIgroup -StorageSystem svm1 -Session token1").Invoke();
                    Assert.Equal("ig1", ((IGroup)output.Single().BaseObject).InitiatorGroupName);
                }
            }
            finally
            {
                listener.Close();
                File.Delete(configuration);
                Registry.LocalMachine.DeleteSubKeyTree(integrated, false);
                Registry.LocalMachine.DeleteSubKeyTree(server, false);
                ResetWebApiSettings();
            }
        }

        /// <summary>
        /// The module keeps the configuration and the server URL of integrated mode for the process: read them anew.
        /// </summary>
        private static void ResetWebApiSettings()
        {
            foreach (string name in new[] { "SnapDriveConfig", "SMSbaseUrl", "SMSWebAPIconfiguration" })
            {
                typeof(SdCmdlet).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
    }
}
