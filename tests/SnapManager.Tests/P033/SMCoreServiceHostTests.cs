/*
 * Start the SMCore service host once for the test class, inside its own application domain, and
 * call it over HTTP at localhost:8145. Through IClassFixture, the fixture starts the host before
 * the first test and Dispose stops it after the last. The tests cover a host-management call, the
 * Web API's input check, RunScripts, and a storage-connection lookup against a management server
 * started on port 8146.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.ServiceProcess;
using SMCoreContracts;
using SMCoreServiceHost;
using SnapMgrContracts;
using SnapMgrHelper;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// Runs the SMCore service's OnStart in an application domain that reads the service's own
    /// SMCoreServiceHost.exe.config, so every provider opens its host from the shipped endpoints
    /// and the Web API opens on ServicesBaseAddress; OnStop closes them again.
    /// </summary>
    public class SMCoreServiceFixture : IDisposable
    {
        /// <summary>
        /// Because the class is a MarshalByRefObject, the test domain calls it through a proxy
        /// while the service host stays in the new domain.
        /// </summary>
        public class Service : MarshalByRefObject
        {
            private ServiceBase host;

            public void Start()
            {
                host = new SnapMgrServiceHost();
                // OnStart and OnStop are protected, so they are reached by reflection; OnStart
                // gets an empty argument array.
                Invoke("OnStart", new object[] { new string[0] });
            }

            public void Stop()
            {
                Invoke("OnStop", null);
            }

            private void Invoke(string method, object[] args)
            {
                // The method is looked up on ServiceBase, and Invoke dispatches it virtually to
                // SnapMgrServiceHost's override.
                typeof(ServiceBase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(host, args);
            }
        }

        private readonly AppDomain domain;
        private readonly Service service;

        public SMCoreServiceFixture()
        {
            string directory = Path.GetDirectoryName(typeof(SMCoreServiceFixture).Assembly.Location);
            // ConfigurationFile makes the new domain read the service's own config instead of the
            // test runner's.
            var setup = new AppDomainSetup
            {
                ApplicationBase = directory,
                ConfigurationFile = Path.Combine(directory, "SMCoreServiceHost.exe.config")
            };
            domain = AppDomain.CreateDomain("SMCoreService", null, setup);
            // CreateInstanceAndUnwrap returns a proxy, so Start runs inside the new domain.
            service = (Service)domain.CreateInstanceAndUnwrap(typeof(Service).Assembly.FullName, typeof(Service).FullName);
            service.Start();
        }

        public void Dispose()
        {
            // Stop runs before Unload so the service's hosts close while their domain still
            // exists.
            service.Stop();
            AppDomain.Unload(domain);
        }
    }

    public class SMCoreServiceHostTests : IClassFixture<SMCoreServiceFixture>
    {
        [Fact]
        public void GetVersionAnswersFromTheHostManagementService()
        {
            var response = RestAdapter.Invoke<SmGetVersionRequest, SmGetVersionResponse>(new SmGetVersionRequest(), "POST",
                "http://localhost:8145/SMCoreHostManagementService/GetVersion", true);

            Assert.False(response.Result.Failed(), response.Result.Message);
            Assert.False(string.IsNullOrEmpty(response.PluginVersion));
        }

        [Fact]
        public void WebApiRefusesLogSettingsRequestWithoutSettings()
        {
            var client = new WebClient();
            client.Headers["Content-type"] = "application/json";
            // The body {} carries no LogSettings; WebClient raises the 400 reply as a WebException
            // with the response attached.
            var error = Assert.Throws<WebException>(() => client.UploadString("http://localhost:8145/services/Logs/SetLogSettings", "POST", "{}"));

            var reply = (HttpWebResponse)error.Response;
            Assert.Equal(HttpStatusCode.BadRequest, reply.StatusCode);
            Assert.Contains("request.LogSettings must not be null", new StreamReader(reply.GetResponseStream()).ReadToEnd());
        }

        [Fact]
        public void RunScriptsStartsTheScriptWithEachOfItsArguments()
        {
            string folder = Path.Combine(Path.GetTempPath(), "SMCoreRunScripts");
            Directory.CreateDirectory(folder);
            string script = Path.Combine(folder, "pre.sh");
            string output = Path.Combine(folder, "pre.out");
            // The script writes each argument it receives on a line of its own, using printf
            // '%s\n' "$@".
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$@\" > " + output + "\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            // Any output left by an earlier run is deleted, so the check only sees what this run
            // wrote.
            File.Delete(output);

            // The expected split is R&D kept whole with its ampersand and "Q1 sales" as one
            // argument. WaitForScriptCompletion makes sure the output file is written before the
            // response returns.
            var request = new SmRunScriptsRequest { Script = script, Arguments = "R&D \"Q1 sales\"", WaitForScriptCompletion = true, TimeOut = 20000 };
            var response = RestAdapter.Invoke<SmRunScriptsRequest, SmRunScriptsResponse>(request, "POST",
                "http://localhost:8145/SMCoreConfigurationService/RunScripts");

            Assert.False(response.Result.Failed(), response.Result.Message);
            // Two lines mean exactly two arguments reached the script.
            Assert.Equal(new[] { "R&D", "Q1 sales" }, File.ReadAllLines(output));
        }

        [Fact]
        public void StorageConnectionsThatTheServerRefusesComeBackAsItsError()
        {
            // The management server stand-in at the service's SMSServerURL, where this request holds no session.
            var server = SmServer.Program.Start("http://localhost:8146", "smadmin", "Secret1!");
            try
            {
                var response = RestAdapter.Invoke<SmGetStorageConnectionRequest, SmGetStorageConnectionResponse>(new SmGetStorageConnectionRequest(), "POST",
                    "http://localhost:8145/SMCoreCacheService/GetStorageConnection", true);

                Assert.True(response.Result.Failed());
                Assert.Contains("No valid session", response.Result.Message);
            }
            finally
            {
                // The management server is closed even when an assertion fails.
                server.Close();
            }
        }
    }
}
