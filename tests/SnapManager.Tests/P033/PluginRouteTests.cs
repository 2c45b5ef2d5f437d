using System;
using System.Linq;
using System.Net;
using System.Threading;
using SMCoreContracts;
using SnapMgrCoreService;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// SMCore's resource discovery asks the SQL plug-in service, started as its README says
    /// (mono-service on GaldaLorSnapManager014.exe, on localhost:809), at its contract's route.
    /// </summary>
    public class PluginRouteTests
    {
        [Fact]
        public void DiscoverResourcesReachesTheSqlPluginsDiscoverResources()
        {
            var request = new SmDiscoverResourcesRequest { HostEx = new SmHost { HostName = Dns.GetHostName() } };
            request.ResourceInfo.Add(new SmDiscoverResourceInfo { PluginCode = SmPluginCode.SMSQL });
            request.UserOperationContext.User.Token = "token";
            request.UserOperationContext.User.Auth = new SmAuth { AuthMode = SmAuthMode.Windows, UserName = "admin", Passpharse = "secret" };
            SnapManager.Tests.P007.SnapDriveServiceTests.RunMonoService("-m:SCSQLPluginService GaldaLorSnapManager014.exe", null, service =>
            {
                // Asked again until the plug-in has opened its hosts (or has exited, or 60 s have passed).
                SmDiscoverResourcesResponse response;
                DateTime giveUp = DateTime.Now.AddSeconds(60);
                do
                {
                    Thread.Sleep(500);
                    response = new HostManagementService().DiscoverResources(request);
                }
                while (!response.Resources.Any() && !service.HasExited && DateTime.Now < giveUp);

                // Only the plug-in's own answer carries its resource result (no SQL Server here, so it lists none).
                Assert.Equal(SmPluginCode.SMSQL, Assert.Single(response.Resources).PluginCode);
            });
        }
    }
}
