/*
 * Tests how the command line of a scheduled SQL job is built and what CreateScheduleJob demands of
 * the run-as account. The command comes from a private static method reached through reflection,
 * fed by three context keys: launcher path, launcher name and launcher command.
 */
using System;
using System.Reflection;
using GaldaLor.SnapManager.Schedule;
using SMCoreContracts;
using Xunit;

namespace SnapManager.Tests.P015
{
    public class SqlScheduleJobManagerTests
    {
        /// <summary>
        /// Invokes the private builder with a null target; reflection wraps any exception in
        /// TargetInvocationException, so the inner one is rethrown to let Assert.Throws see its
        /// real type.
        /// </summary>
        private static string JobCommand(SmCreatePolicyRequest request)
        {
            var construct = typeof(SqlScheduleJobManager).GetMethod("ConstructScheduledJobCommand", BindingFlags.Static | BindingFlags.NonPublic);
            try
            {
                return (string)construct.Invoke(null, new object[] { request });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Sets only the launcher path and name; each test adds or leaves out the command.
        /// </summary>
        private static SmCreatePolicyRequest Request()
        {
            var request = new SmCreatePolicyRequest { Context = new SmContext() };
            request.Context["SchedulerJobLauncherAppPath"] = new SmKeyValue { Value = @"C:\Program Files\Launcher" };
            request.Context["SchedulerJobLauncherAppName"] = new SmKeyValue { Value = "SmJobLauncher.exe" };
            return request;
        }

        [Fact]
        public void TheScheduledJobRunsTheLauncherWithTheQuotedCommand()
        {
            var request = Request();
            request.Context["SchedulerJobLauncherCommand"] = new SmKeyValue { Value = "New-SmBackup -Policy P1" };

            // Path and executable joined with a backslash, then a space, then the command wrapped
            // in double quotes.
            Assert.Equal(@"C:\Program Files\Launcher\SmJobLauncher.exe ""New-SmBackup -Policy P1""", JobCommand(request));
        }

        [Fact]
        public void AJobWithoutLauncherCommandIsRefused()
        {
            // With the launcher command key absent from the context, building fails with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => JobCommand(Request()));
        }

        [Fact]
        public void ASqlAgentJobNeedsAWindowsRunAsAccount()
        {
            // An SQL-authenticated account on instance HOST1\INST1; creation is refused, and
            // Assert.Throws demands the exact type Exception with this message.
            var request = new SmCreatePolicyRequest();
            request.Policy.Schedule = new SmSchedule
            {
                SchedulerSQLInstance = new SmObject { Id = @"HOST1\INST1" },
                UserName = "sa",
                AuthMode = SmAuthMode.SQL
            };

            var e = Assert.Throws<Exception>(() => SqlScheduleJobManager.CreateScheduleJob(request));
            Assert.Equal("Windows RunAs account not found", e.Message);
        }
    }
}
