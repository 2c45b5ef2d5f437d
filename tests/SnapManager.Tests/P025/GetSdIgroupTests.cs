/*
 * Tests Get-SdIgroup in two modes. Against a connected system with USE_SDPS set, it must write
 * each IGroup as its own object. With -Session, IntegratedMode points the module at a local
 * HttpListener; a background task answers one request with JSON, gzip-compressed when the request
 * asks for it, and the cmdlet must decode that reply into the single igroup ig1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SMCoreContracts;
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
                    // Each output item's BaseObject must cast to IGroup, so one collection object
                    // would fail here; the names are sorted because the answer's order is not
                    // fixed.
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
            using (var integrated = new IntegratedMode())
            {
                // Serves exactly one request; GetContext blocks until the cmdlet calls, so the
                // task is started before the pipeline runs.
                Task.Run(() =>
                {
                    // A server that honours the request's Accept-Encoding: gzip.
                    HttpListenerContext context = integrated.Listener.GetContext();
                    byte[] reply = Encoding.UTF8.GetBytes("{\"Result\":{\"SDError\":0},\"Igroups\":[{\"InitiatorGroupName\":\"ig1\"}]}");
                    context.Response.ContentType = "application/json";
                    // Compresses only when Accept-Encoding names gzip, and then sets
                    // Content-Encoding; a request that does not ask gets plain JSON, and the test
                    // expects ig1 either way.
                    if ((context.Request.Headers["Accept-Encoding"] ?? string.Empty).Contains("gzip"))
                    {
                        var compressed = new MemoryStream();
                        // The GZipStream is disposed before ToArray so that its final block is
                        // flushed into compressed.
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
                    // svm1 and token1 exist nowhere else: with -Session the call goes to the
                    // listener, which answers whatever it is asked.
                    var output = runspace.CreatePipeline("Import-Module SnapDriveClientPSModule; Get-SdIgroup -StorageSystem svm1 -Session token1").Invoke();
                    // Single() also checks that exactly one object was written.
                    Assert.Equal("ig1", ((IGroup)output.Single().BaseObject).InitiatorGroupName);
                }
            }
        }
    }
}
