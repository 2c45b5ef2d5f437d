using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using SMCoreContracts;
using SnapDrive.Proxy;
using Xunit;

namespace SnapManager.Tests.P007
{
    /// <summary>
    /// The SnapDrive service started as its README says (mono-service on SnapDriveService.exe, whose
    /// OnStart opens the hosts of its configuration), called through the SnapDrive proxy on the port
    /// the proxy dials (808 while WebServiceTCPPort is not set).
    /// </summary>
    public class SnapDriveServiceTests
    {
        [Fact]
        public void WebServicesInfoComesFromTheAdminHost()
        {
            string directory = Path.GetDirectoryName(typeof(SnapDriveServiceTests).Assembly.Location);
            string lockFile = Path.Combine(Path.GetTempPath(), "SnapDriveService.P007." + Guid.NewGuid().ToString("N") + ".lock");
            var start = new ProcessStartInfo("mono-service", string.Format("--no-daemon -l:{0} -d:{1} SnapDriveService.exe", lockFile, directory))
            {
                UseShellExecute = false,
                WorkingDirectory = directory
            };
            using (Process service = Process.Start(start))
            {
                try
                {
                    SDAdminGetWebServicesInfoResponse response = Call(service);

                    Assert.NotNull(response.SnapDriveVersion);
                    var admin = response.WebServicesInfo.Single(info => info.ServiceName == "Administration Service");
                    Assert.Equal(new[] { "SDAdmin_v10", "SDAdmin" }, admin.Interfaces.Select(i => i.InterfaceName));
                    Assert.EndsWith("/SnapDrive/SDAdminInfo", admin.Interfaces[1].URLForInterface.Single());
                }
                finally
                {
                    // As the README stops it: SIGTERM, on which mono-service runs OnStop.
                    using (Process kill = Process.Start("sh", "-c \"kill " + service.Id + "\""))
                    {
                        kill.WaitForExit();
                    }
                    if (!service.WaitForExit(30000))
                    {
                        service.Kill();
                    }
                    File.Delete(lockFile);
                }
            }
        }

        /// <summary>
        /// Retries until the service has opened its hosts (or has exited, or 60 s have passed).
        /// </summary>
        private static SDAdminGetWebServicesInfoResponse Call(Process service)
        {
            DateTime giveUp = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try
                {
                    using (var proxy = SdProxyFactory.GetSDAdminInfoProxy("localhost"))
                    {
                        return proxy.Proxy.SDAdminGetWebServicesInfo(new SDAdminGetWebServicesInfoRequest());
                    }
                }
                catch (PelnetiaException)
                {
                    if (service.HasExited || DateTime.Now > giveUp)
                    {
                        throw;
                    }
                    Thread.Sleep(500);
                }
            }
        }
    }
}
