using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Microsoft.Win32;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService;
using SnapMgrCoreService.Logs;
using SnapMgrCoreService.Workflows.Activities;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// SMCore asks the plug-in services, started as their README says, at their contracts' routes:
    /// the SQL plug-in (mono-service on GaldaLorSnapManager014.exe, on localhost:809) and the SnapDrive
    /// service's plug-in (on localhost:810).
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

        /// <summary>
        /// SMCore hands a SQL schedule's enable or disable to the SQL plug-in (on the port written where PluginHelper
        /// reads it) and reads its data-contract reply: the plug-in's refusal reaches the caller.
        /// </summary>
        [Fact]
        public void TheSqlPluginsRefusalOfASchedulerTaskActionReachesTheCaller()
        {
            const string parameters = @"System\CurrentControlSet\Services\SMSQL\Parameters";
            Registry.LocalMachine.CreateSubKey(parameters).SetValue("Port", 809);
            var request = new SmSetSchedulerTaskActionRequest { TaskAction = SmSchedulerAction.Enable };
            request.Scheduler.Add(new SmSchedule { AppType = true, TaskName = "ds_bkp" });
            request.HostEx.HostName = Environment.MachineName;
            request.UserOperationContext.User.Token = "token";
            try
            {
                SnapManager.Tests.P007.SnapDriveServiceTests.RunMonoService("-m:SCSQLPluginService GaldaLorSnapManager014.exe", null, service =>
                {
                    // Asked again until the plug-in has opened its hosts (or has exited, or 60 s have passed).
                    SmSetSchedulerTaskActionResponse response;
                    DateTime giveUp = DateTime.Now.AddSeconds(60);
                    do
                    {
                        Thread.Sleep(500);
                        response = new ProtectionGroupService().SchedulerTaskAction(request);
                    }
                    while (!response.Result.Failed() && !service.HasExited && DateTime.Now < giveUp);

                    // The request names no SQL instance for the schedule.
                    Assert.Equal("Invalid Input: SchedulerSQLInstance is null", response.Result._message);
                });
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"System\CurrentControlSet\Services\SMSQL", false);
            }
        }

        /// <summary>
        /// SMCore's "Query Host Information" asks the SnapDrive service's plug-in (started as its README says)
        /// over HTTP, on the port written where PluginHelper reads it, and reads its XML reply.
        /// </summary>
        [Fact]
        public void QueryHostInformationReachesTheSnapDrivePlugin()
        {
            const string parameters = @"System\CurrentControlSet\Services\SDW\Parameters";
            Registry.LocalMachine.CreateSubKey(parameters).SetValue("Port", 810);
            string directory = Path.GetDirectoryName(typeof(PluginRouteTests).Assembly.Location);
            try
            {
                SnapManager.Tests.P007.SnapDriveServiceTests.RunMonoService("-d:" + directory + " SnapDriveService.exe", null, service =>
                {
                    SMResult result;
                    DateTime giveUp = DateTime.Now.AddSeconds(60);
                    do
                    {
                        Thread.Sleep(500);
                        result = new GetCloneHostInfoActivity().Execute(new SmWorkflowContext(), new SmGetHostInfoRequest { Host = Environment.MachineName });
                    }
                    while (result.Message == "Null response from GetHostInfo" && !service.HasExited && DateTime.Now < giveUp);

                    // The plug-in's host came back; it names no initiator here (iSCSI and FC are looked up over WMI).
                    Assert.Equal("Could not get initiator information from host", result.Message);
                });
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"System\CurrentControlSet\Services\SDW", false);
            }
        }

        /// <summary>
        /// SMCore's LogCore fetches a plug-in's logs at the plug-in's endpoint (GetLogs below the address that
        /// DiscoverPlugin reports): the SnapDrive service's log manager answers there with the zip of its logs.
        /// </summary>
        [Fact]
        public void PluginLogsOfTheSnapDrivePluginAreZippedByTheSnapDriveService()
        {
            string directory = Path.GetDirectoryName(typeof(PluginRouteTests).Assembly.Location);
            SnapManager.Tests.P007.SnapDriveServiceTests.RunMonoService("-d:" + directory + " SnapDriveService.exe", null, service =>
            {
                string zip = null;
                DateTime giveUp = DateTime.Now.AddSeconds(60);
                while (zip == null)
                {
                    Thread.Sleep(500);
                    try
                    {
                        zip = new StreamReader(new LogCore().GetPluginLogsZipAsync("SDW", "http://localhost:810/SnapDrivePlugIn").Result).ReadToEnd();
                    }
                    catch (AggregateException) when (!service.HasExited && DateTime.Now < giveUp)
                    {
                    }
                }

                Assert.Contains("SnapDrive.log", zip);
            });
        }
    }
}
