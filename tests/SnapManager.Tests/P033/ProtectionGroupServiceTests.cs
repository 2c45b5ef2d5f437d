using System;
using System.IO;
using Microsoft.Win32.TaskScheduler;
using SnapMgrContracts;
using SnapMgrCoreService;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// SMCore lists the scheduled tasks of its host (from the Task Scheduler stand-in, a folder of its own here).
    /// </summary>
    public class ProtectionGroupServiceTests
    {
        [Fact]
        public void ARequestForAClusterHostListsThisHostsOwnTasks()
        {
            WithTheNightlyTask(() =>
            {
                var request = new SmGetSchedulerRequest();
                request.HostEx.HostName = Environment.MachineName;
                request.HostEx.ClusterHost = true;

                // The cluster lookup (over WMI) finds no other node here.
                SmGetSchedulerResponse response = new ProtectionGroupService().GetSchedulers(request);

                Assert.False(response.Result.Failed(), response.Result._message);
                Assert.Equal("SnapCenter_pg1_nightly", Assert.Single(response.SchedulerInfo).SchedulerName);
            });
        }

        /// <summary>Runs the test with the task SnapCenter_pg1_nightly registered in a Task Scheduler folder of its own.</summary>
        internal static void WithTheNightlyTask(System.Action test)
        {
            string folder = Path.Combine(Path.GetTempPath(), "P033-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(TaskService.FolderVariable, folder);
            try
            {
                using (var service = new TaskService())
                {
                    service.RootFolder.RegisterTaskDefinition("SnapCenter_pg1_nightly", service.NewTask(), TaskCreation.Create, "user", "password", TaskLogonType.Password);
                }
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable(TaskService.FolderVariable, null);
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
