/*
 * Exercises the job list of the SmSqlJobManager singleton: which job kinds may run together,
 * duplicate ids, stale jobs and the database count limit. Every test shares that one list, so each
 * uses its own id range (1501, 1511, 1521 and so on) and removes its ids in finally. A call to
 * IsConflictingJobRunning that answers CanExecute also leaves the job listed, which is why later
 * calls in the same test are refused. Private methods are reached through reflection by name, so
 * renaming them breaks these tests only at run time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GaldaLor.SnapManager;
using SMCoreContracts;
using Xunit;

namespace SnapManager.Tests.P015
{
    public class SmSqlJobManagerTests
    {
        private static readonly SmSqlJobManager Manager = SmSqlJobManager.Instance;

        /// <summary>
        /// One backup component, the Sales database as a SQL Database object, so every request
        /// built below names the same database.
        /// </summary>
        private static List<SmBackupComponentInfo> Components()
        {
            return new List<SmBackupComponentInfo>
            {
                new SmBackupComponentInfo { ComponentObject = new SmObject("Sales", "SQL Database") }
            };
        }

        /// <summary>
        /// Wraps a recovery of the Sales component in a can-execute request, with the same job on
        /// the recovery and the wrapper.
        /// </summary>
        private static SmCanExecuteRequest Restore(long jobId)
        {
            var restore = new SmRecoveryRequest { Job = new SmJob { Id = jobId } };
            restore.BackupInfo = new SmBackupInfo { PrimaryBackup = new SmBackup { BackupComponents = Components() } };
            return new SmCanExecuteRequest { Request = restore, Job = restore.Job };
        }

        /// <summary>
        /// Takes a create-clone request or a verify request, which the parameter type shows is an
        /// SmCreateCloneRequest, adds the job id and one backup of Sales, and wraps it.
        /// </summary>
        private static SmCanExecuteRequest Clone(SmCreateCloneRequest clone, long jobId)
        {
            clone.Job = new SmJob { Id = jobId };
            clone.Backups.Add(new SmBackupInfo { PrimaryBackup = new SmBackup { BackupComponents = Components() } });
            return new SmCanExecuteRequest { Request = clone, Job = clone.Job };
        }

        [Fact]
        public void ARestoreHoldsOffEveryOtherJobUntilItIsRemoved()
        {
            try
            {
                Assert.True(Manager.IsConflictingJobRunning(Restore(1501)).CanExecute);
                // With restore 1501 listed, a clone, a verification and a second restore are all
                // refused.
                Assert.False(Manager.IsConflictingJobRunning(Clone(new SmCreateCloneRequest(), 1502)).CanExecute);
                Assert.False(Manager.IsConflictingJobRunning(Clone(new SmVerifyBackupRequest(), 1503)).CanExecute);
                Assert.False(Manager.IsConflictingJobRunning(Restore(1504)).CanExecute);

                // Only once the restore leaves the list does the clone get through; 1502 is then
                // listed, hence its removal in finally.
                Manager.RemoveJobFromList(1501);

                Assert.True(Manager.IsConflictingJobRunning(Clone(new SmCreateCloneRequest(), 1502)).CanExecute);
            }
            finally
            {
                Manager.RemoveJobFromList(1501);
                Manager.RemoveJobFromList(1502);
            }
        }

        [Fact]
        public void ClonesAndVerificationsRunSideBySideButHoldOffARestore()
        {
            try
            {
                Assert.True(Manager.IsConflictingJobRunning(Clone(new SmCreateCloneRequest(), 1511)).CanExecute);
                Assert.True(Manager.IsConflictingJobRunning(Clone(new SmVerifyBackupRequest(), 1512)).CanExecute);
                // The verify request is recorded as a Verification job, not a Clone, though it was
                // built by the same helper.
                Assert.Equal(SmSqlJobTypeEnum.Verification, Manager.GetSmSqlJob(1512).JobType);

                // A restore is refused while either clone-type job is listed.
                Assert.False(Manager.IsConflictingJobRunning(Restore(1513)).CanExecute);
            }
            finally
            {
                Manager.RemoveJobFromList(1511);
                Manager.RemoveJobFromList(1512);
            }
        }

        [Fact]
        public void AJobIdIsQueuedOnlyOnce()
        {
            var job = new SmSqlRequest(new SmRequest { Job = new SmJob { Id = 1521 } }, SmSqlJobTypeEnum.Clone, new List<SmObjectOperationResult>());
            try
            {
                Manager.AddJobInList(job);
                // A second add of the same id 1521 throws ArgumentException instead of being
                // ignored.
                Assert.Throws<ArgumentException>(() => Manager.AddJobInList(job));
            }
            finally
            {
                Manager.RemoveJobFromList(1521);
            }
        }

        [Fact]
        public void AJobRunningLongerThanTheLimitNoLongerHoldsOffOthers()
        {
            var stale = new SmSqlRequest(new SmRequest { Job = new SmJob { Id = 1531 } }, SmSqlJobTypeEnum.Restore, new List<SmObjectOperationResult>());
            // Back-dates the start by RUNNING_JOB_TIMEOUT plus one minutes, so the job is just
            // past the limit.
            stale.StartTime = DateTime.Now.AddMinutes(-(SmSqlHelper.RUNNING_JOB_TIMEOUT + 1));
            try
            {
                Manager.AddJobInList(stale);

                // The stale restore no longer blocks a clone, and the check drops it from the
                // list, so the lookup of 1531 then gives null.
                Assert.True(Manager.IsConflictingJobRunning(Clone(new SmCreateCloneRequest(), 1532)).CanExecute);
                Assert.Null(Manager.GetSmSqlJob(1531));
            }
            finally
            {
                Manager.RemoveJobFromList(1531);
                Manager.RemoveJobFromList(1532);
            }
        }

        [Fact]
        public void DatabasesOfRunningJobsCountTowardsTheLimitButAnIdleHostTakesAnyJob()
        {
            // The private limit check takes a limit and a database count, in that order as used
            // below.
            var isUnderLimit = typeof(SmSqlJobManager).GetMethod("IsUnderMaxDbLimit", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<int, int, bool> underLimit = (limit, count) => (bool)isUnderLimit.Invoke(Manager, new object[] { limit, count });

            // With no jobs listed, 50 databases pass a limit of 35: an idle host takes a job of
            // any size.
            Assert.True(underLimit(35, 50));

            // Twenty distinct database targets for a running full backup.
            var running = new List<SmObjectOperationResult>();
            for (int i = 0; i < 20; i++)
            {
                running.Add(new SmObjectOperationResult { Target = new SmSqlDb { Name = "db" + i } });
            }
            try
            {
                Manager.AddJobInList(new SmSqlRequest(new SmRequest { Job = new SmJob { Id = 1541 } }, SmSqlJobTypeEnum.FullBackup, running));

                // 20 running plus 15 new is 35 and passes a limit of 35; 20 plus 16 is 36 and
                // fails, so a total equal to the limit still counts as under it.
                Assert.True(underLimit(35, 15));
                Assert.False(underLimit(35, 16));
            }
            finally
            {
                Manager.RemoveJobFromList(1541);
            }
        }

        [Fact]
        public void ABackupIsCheckedAgainstARunningCloneOfNonDatabaseObjects()
        {
            var isConflictingDbJobRunning = typeof(SmSqlJobManager).GetMethod("IsConflictingDbJobRunning", BindingFlags.Instance | BindingFlags.NonPublic);
            var backup = new List<SmObjectOperationResult> { new SmObjectOperationResult { Target = new SmSqlDb { Name = "Sales", SQLInstance = "HOST1" } } };
            try
            {
                Assert.True(Manager.IsConflictingJobRunning(Clone(new SmCreateCloneRequest(), 1551)).CanExecute);

                // The listed clone's components are plain SmObject values, not SmSqlDb, and
                // checking the Sales backup against them returns false.
                Assert.False((bool)isConflictingDbJobRunning.Invoke(Manager, new object[] { backup }));
            }
            finally
            {
                Manager.RemoveJobFromList(1551);
            }
        }
    }
}
