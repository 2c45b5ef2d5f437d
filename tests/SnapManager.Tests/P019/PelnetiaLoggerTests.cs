/*
 * Checks that an entry logged on a thread tagged with a job id lands in that job's own file under
 * job_logs beside the test binaries, named SCW_ plus the id, and carries JOB_ plus the id.
 */
using System;
using System.IO;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using Xunit;

namespace SnapManager.Tests.P019
{
    public class PelnetiaLoggerTests
    {
        [Fact]
        public void EntryOfAJobThreadReachesTheJobsLogFile()
        {
            // A random id from 900000 to 999999 keeps a run from reading a file left by an earlier
            // one.
            long jobId = 900000 + new Random().Next(100000);
            ThreadLocalStorage.SetSmRequestBase(new SmRequestBase { Job = new SmJob { Id = jobId } });
            try
            {
                PelnetiaLogger.LogInfo("clone step finished", (Exception)null);
            }
            finally
            {
                // Untags the thread and ends the job's logging before the file is read, so later
                // tests on this thread are not tagged.
                ThreadLocalStorage.SetSmRequestBase(null);
                PelnetiaLogger.EndJobLogging(jobId);
            }

            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "job_logs", "SCW_" + jobId + ".log");
            string text = File.ReadAllText(file);
            File.Delete(file);
            Assert.Contains("clone step finished", text);
            Assert.Contains("JOB_" + jobId, text);
        }
    }
}
