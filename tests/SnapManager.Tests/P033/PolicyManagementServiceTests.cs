using System;
using Microsoft.Win32.TaskScheduler;
using SMCoreContracts;
using SnapMgrCoreService;
using Xunit;

namespace SnapManager.Tests.P033
{
    /// <summary>
    /// SMCore deletes the scheduled tasks of deleted policies (from the Task Scheduler stand-in, a folder of its own here).
    /// </summary>
    public class PolicyManagementServiceTests
    {
        [Fact]
        public void ADeletionWhoseFirstTaskCannotBeDeletedFailsThoughTheLastIsDeleted()
        {
            ProtectionGroupServiceTests.WithTheNightlyTask(() =>
            {
                var request = new SmDeletePolicyRequest();
                request.HostEx.HostName = Environment.MachineName;
                // The first policy's schedule names no task.
                request.Policies.Add(new SmPolicy { Schedule = new SmSchedule { TaskName = "" } });
                request.Policies.Add(new SmPolicy { Schedule = new SmSchedule { TaskName = "SnapCenter_pg1_nightly" } });

                SmDeletePolicyResponse response = new PolicyManagementService().DeletePolicy(request);

                Assert.True(response.Result.Failed());
                using (var service = new TaskService())
                {
                    Assert.Null(service.GetTask("SnapCenter_pg1_nightly"));
                }
            });
        }
    }
}
