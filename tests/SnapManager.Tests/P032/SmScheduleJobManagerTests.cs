/*
 * Drives SmScheduleJobManager's create, modify, pause, delete and list calls and reads the
 * registered task back through TaskService. The constructor points TaskService.FolderVariable at a
 * new temp folder for each test. Dispose clears the variable and deletes the folder, so one test's
 * tasks are not seen by the next. Request always builds the same host, user, group and policy and
 * names the task SnapCenter_pg1_nightly, so Registered can look the task up by that name whatever
 * schedule a test passes.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32.TaskScheduler;
using SMCoreContracts;
using SnapManager.Rbac;
using SnapMgrContracts;
using SnapMgrCore;
using Xunit;

namespace SnapManager.Tests.P032
{
    /// <summary>
    /// The tasks that SmScheduleJobManager registers for a policy, read back from the Task
    /// Scheduler stand-in (a folder of its own per test).
    /// </summary>
    public class SmScheduleJobManagerTests : IDisposable
    {
        private readonly string taskFolder;

        public SmScheduleJobManagerTests()
        {
            taskFolder = Path.Combine(Path.GetTempPath(), "P032-" + Guid.NewGuid().ToString("N"));
            // Each TaskService created during the test, including the manager's, works in this
            // folder.
            Environment.SetEnvironmentVariable(TaskService.FolderVariable, taskFolder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(TaskService.FolderVariable, null);
            if (Directory.Exists(taskFolder))
            {
                Directory.Delete(taskFolder, true);
            }
        }

        private static SmCreateScheduleJobRequest Request(SmSchedule schedule)
        {
            var request = new SmCreateScheduleJobRequest();
            request.HostEx.HostName = "host1";
            request.UserOperationContext.User.Name = "admin";
            request.Group.Name = "pg1";
            request.Policy.Name = "nightly";
            request.Policy.PolicyType = SmPolicyType.Backup;
            schedule.TaskName = "SnapCenter_pg1_nightly";
            schedule.UserName = "Admin";
            schedule.Password = SmEncryption.Encrypt("admin", "secret");
            request.Policy.Schedule = schedule;
            return request;
        }

        /// <summary>
        /// Returns null when no task of that name exists; the refusal and delete tests rely on
        /// this.
        /// </summary>
        private static Task Registered()
        {
            using (var ts = new TaskService())
            {
                return ts.GetTask("SnapCenter_pg1_nightly");
            }
        }

        [Fact]
        public void DailyPolicyRegistersADailyTaskThatLaunchesTheBackupWithANeverExpiringToken()
        {
            var start = new DateTime(2030, 1, 1, 22, 0, 0);
            var response = new SmScheduleJobManager().CreateJob(Request(new SmSchedule
            {
                SchedulerType = SmSchedulerType.Daily,
                StartTime = start,
                DaysInterval = 2,
                IntervalDuration = 30,
            }));

            // The manager's message is passed to Assert.False so that a failure shows its reason.
            Assert.False(response.Result.Failed(), response.Result._message);
            Task task = Registered();
            // A daily schedule maps to exactly one DailyTrigger. StartTime becomes StartBoundary,
            // DaysInterval 2 runs every other day, and IntervalDuration 30 is read as minutes for
            // the repetition interval.
            var trigger = Assert.IsType<DailyTrigger>(Assert.Single(task.Definition.Triggers));
            Assert.Equal(start, trigger.StartBoundary);
            Assert.Equal(2, trigger.DaysInterval);
            Assert.Equal(TimeSpan.FromMinutes(30), trigger.Repetition.Interval);
            var action = Assert.IsType<ExecAction>(Assert.Single(task.Definition.Actions));
            // The task itself only launches smjoblauncher.exe with the schedule name. The full
            // New-SmBackup command, with its auth token, dataset and policy, is kept in the
            // definition's Data.
            Assert.Equal("smjoblauncher.exe", action.Path);
            Assert.Equal(" New-SmBackup -ScheduleName \"SnapCenter_pg1_nightly\"", action.Arguments);
            Assert.StartsWith(" New-SmBackup -Auth '", task.Definition.Data);
            Assert.EndsWith("' -DatasetName 'pg1' -Policy 'nightly' -IsScheduled $true -ScheduleName 'SnapCenter_pg1_nightly'", task.Definition.Data);

            // The scheduled token never expires.
            string data = task.Definition.Data;
            // Cuts out the token between "-Auth '" and the next quote. For " New-SmBackup -Auth
            // 'abc' ...", tokenStart lands on 'a' and the length is 3.
            int tokenStart = data.IndexOf("-Auth '") + "-Auth '".Length;
            string token = data.Substring(tokenStart, data.IndexOf('\'', tokenStart) - tokenStart);
            SmUserOperationContext context = SmSecurity.RetrieveUserFromToken(token);
            Assert.Equal("admin", context.User.Name);
            // A TokenTime more than ten years ahead counts as never expiring, unlike the one-day
            // limit on ordinary tokens.
            Assert.True(context.User.TokenTime > DateTime.UtcNow.AddYears(10));
        }

        [Fact]
        public void HourlyPolicyRepeatsEveryGivenNumberOfHours()
        {
            new SmScheduleJobManager().CreateJob(Request(new SmSchedule
            {
                SchedulerType = SmSchedulerType.Hourly,
                StartTime = new DateTime(2030, 1, 1, 0, 30, 0),
                RepeatTask_Every_Hour = 4,
            }));

            // An hourly schedule becomes a TimeTrigger whose repetition interval is
            // RepeatTask_Every_Hour hours, here 4.
            var trigger = Assert.IsType<TimeTrigger>(Assert.Single(Registered().Definition.Triggers));
            Assert.Equal(TimeSpan.FromHours(4), trigger.Repetition.Interval);
        }

        [Fact]
        public void WeeklyPolicyRunsOnTheListedDays()
        {
            new SmScheduleJobManager().CreateJob(Request(new SmSchedule
            {
                SchedulerType = SmSchedulerType.Weekly,
                StartTime = new DateTime(2030, 1, 1, 1, 0, 0),
                DaysOfTheWeek = "monday,Friday",
            }));

            // Day names are comma-separated and matched regardless of case, as "monday" shows, and
            // are combined into one DaysOfTheWeek flag value.
            var trigger = Assert.IsType<WeeklyTrigger>(Assert.Single(Registered().Definition.Triggers));
            Assert.Equal(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, trigger.DaysOfWeek);
        }

        [Fact]
        public void WeeklyPolicyWithoutDaysIsRefusedAndNothingIsRegistered()
        {
            // Without DaysOfTheWeek, the weekly request fails with FAILED and a message asking for
            // the days, and no task is left registered.
            var response = new SmScheduleJobManager().CreateJob(Request(new SmSchedule { SchedulerType = SmSchedulerType.Weekly }));

            Assert.Equal((int)SnapMgrCore.ErrorCodes.FAILED, response.Result._errorCode);
            Assert.StartsWith("Please specify DaysOfTheWeek", response.Result._message);
            Assert.Null(Registered());
        }

        [Fact]
        public void MonthlyFrequencyStepsFromTheStartMonth()
        {
            new SmScheduleJobManager().CreateJob(Request(new SmSchedule
            {
                SchedulerType = SmSchedulerType.Monthly,
                StartTime = new DateTime(2030, 2, 10, 3, 0, 0),
                DaysoftheMonth = "1,15",
                MonthsofTheYear = "January",
                MonthlyFrequency = 3,
            }));

            var trigger = Assert.IsType<MonthlyTrigger>(Assert.Single(Registered().Definition.Triggers));
            // MonthsofTheYear's January has no effect when MonthlyFrequency is set. Starting in
            // February and stepping 3 months gives February, May, August and November.
            Assert.Equal(MonthsOfTheYear.February | MonthsOfTheYear.May | MonthsOfTheYear.August | MonthsOfTheYear.November, trigger.MonthsOfYear);
            // DaysoftheMonth "1,15" becomes the day list 1 and 15.
            Assert.Equal(new[] { 1, 15 }, trigger.DaysOfMonth);
        }

        [Fact]
        public void MonthlyFrequencyWrapsIntoTheNextYearUnderAnyCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // A German culture is set for the create call only, so the month stepping must not
            // depend on the thread's culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                new SmScheduleJobManager().CreateJob(Request(new SmSchedule
                {
                    SchedulerType = SmSchedulerType.Monthly,
                    StartTime = new DateTime(2030, 11, 10, 3, 0, 0),
                    DaysoftheMonth = "1",
                    MonthsofTheYear = "January",
                    MonthlyFrequency = 3,
                }));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            var trigger = Assert.IsType<MonthlyTrigger>(Assert.Single(Registered().Definition.Triggers));
            // From November, steps of 3 wrap past December: November, February, May, August. The
            // order of the flags in the assertion does not matter.
            Assert.Equal(MonthsOfTheYear.November | MonthsOfTheYear.February | MonthsOfTheYear.May | MonthsOfTheYear.August, trigger.MonthsOfYear);
        }

        [Fact]
        public void ModifyingAScheduleReplacesTheTask()
        {
            var manager = new SmScheduleJobManager();
            manager.CreateJob(Request(new SmSchedule { SchedulerType = SmSchedulerType.Daily }));
            var modify = new SmModifyScheduleJobRequest();
            var weekly = Request(new SmSchedule { SchedulerType = SmSchedulerType.Weekly, DaysOfTheWeek = "Sunday" });
            // The modify request copies host, user, group and policy from a freshly built weekly
            // request, so it names the same task as the daily one.
            modify.HostEx = weekly.HostEx;
            modify.UserOperationContext = weekly.UserOperationContext;
            modify.Group = weekly.Group;
            modify.Policy = weekly.Policy;

            var response = manager.ModifyScheduleJobs(modify);

            Assert.False(response.Result.Failed(), response.Result._message);
            // A single WeeklyTrigger for Sunday shows the daily task was replaced rather than
            // given a second trigger.
            var trigger = Assert.IsType<WeeklyTrigger>(Assert.Single(Registered().Definition.Triggers));
            Assert.Equal(DaysOfTheWeek.Sunday, trigger.DaysOfWeek);
        }

        [Fact]
        public void ModifyingToAScheduleThatCannotBeCreatedReportsTheFailure()
        {
            var manager = new SmScheduleJobManager();
            manager.CreateJob(Request(new SmSchedule { SchedulerType = SmSchedulerType.Daily }));
            var weekly = Request(new SmSchedule { SchedulerType = SmSchedulerType.Weekly });
            var modify = new SmModifyScheduleJobRequest { HostEx = weekly.HostEx, UserOperationContext = weekly.UserOperationContext, Group = weekly.Group, Policy = weekly.Policy };

            var response = manager.ModifyScheduleJobs(modify);

            // When the new schedule cannot be built, the creator's refusal message reaches the
            // modify response.
            Assert.StartsWith("Please specify DaysOfTheWeek", response.Result._message);
        }

        [Fact]
        public void PausingAScheduleDisablesItsTask()
        {
            var manager = new SmScheduleJobManager();
            var create = Request(new SmSchedule { SchedulerType = SmSchedulerType.Daily });
            manager.CreateJob(create);
            // Only the host and the schedule, which carries the task name, are filled in. Disable
            // must turn the task's Enabled setting off while GetSchedulerJobs still lists the
            // task.
            var pause = new SmSetSchedulerTaskActionRequest { TaskAction = SmSchedulerAction.Disable };
            pause.HostEx.HostName = "host1";
            pause.Scheduler.Add(create.Policy.Schedule);

            manager.ExecuteTaskAction(pause);

            Assert.False(Registered().Definition.Settings.Enabled);
            Assert.Equal("SnapCenter_pg1_nightly", manager.GetSchedulerJobs().Single().SchedulerName);
        }

        [Fact]
        public void DeletingAJobRemovesItsTask()
        {
            var manager = new SmScheduleJobManager();
            var create = Request(new SmSchedule { SchedulerType = SmSchedulerType.Daily });
            manager.CreateJob(create);

            // Deletion needs only the host and the schedule that names the task.
            manager.DeleteJob(new SmDeleteScheduleJobRequest { HostEx = create.HostEx, Schedule = create.Policy.Schedule });

            Assert.Null(Registered());
        }
    }
}
