/*
 * Manages SQL Server Agent jobs through SMO so that a policy's schedule runs a command-shell step
 * under a Windows-user proxy. Callers are expected to create the proxy with CreateWindowsUserProxy
 * first, because CreateJob assigns the returned proxy name to its CmdExec step. CreateJob builds
 * the job and its step, then calls SetJobSchedules, which turns the policy's schedule type into
 * one shared JobSchedule attached to the job. The remaining methods drop, enable, disable and read
 * back jobs by name through the same Server.JobServer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Agent;
using SnapMgrContracts;
using SMCoreContracts;
using GaldaLor.SnapManager;
using GaldaLor.SmSqlSMO;
using SnapManager.Rbac;

namespace SmSqlSMO
{
    public class SmoJobAgent : SmoBase
    {
        public SmoJobAgent(string sqlInstance, SmAuth smAuth, int queryTimeout = 0)
            : base(sqlInstance, smAuth, queryTimeout)
        {

        }

        public string GetComputerNamePhysicalNetBIOS()
        {
            return Server.ComputerNamePhysicalNetBIOS;
        }

        /// <summary>
        /// The job name comes from the schedule's TaskName, and any existing job with that name is
        /// dropped first, so calling this again replaces the job rather than failing on a
        /// duplicate. The job must be created and targeted at this server before its step and
        /// schedule can be added. If any step throws, the partly built job is removed by its JobID
        /// and the exception is rethrown, so a failed call leaves no half-configured job behind.
        /// </summary>
        public void CreateJob(SmCreatePolicyRequest request, string command, string proxyName)
        {
            Job job = null;
            try
            {
                LogUtility.WriteLog(eLogLevel.Info, "CreateJob start");
                string jobName = request.Policy.Schedule.TaskName;
                JobServer jobsServer = Server.JobServer;

                if (jobsServer.Jobs.Contains(jobName)) jobsServer.Jobs[jobName].Drop();
                job = new Job(jobsServer, jobName);
                job.Create();
                job.ApplyToTargetServer(Server.Name);

                // The step runs the command through the CmdExec subsystem under the given proxy,
                // which is why the proxy is granted CmdExec in CreateWindowsUserProxy.
                var jStep = new JobStep(job, "Step 1")
                {
                    SubSystem = AgentSubSystem.CmdExec,
                    Command = command,
                    ProxyName = proxyName,
                };
                jStep.Create();

                SetJobSchedules(request, job);
            }
            catch (Exception e)
            {
                SmSqlHelper.LogExceptionMessage(e);
                if (job != null) Server.JobServer.RemoveJobByID(job.JobID);
                throw;
            }

            LogUtility.WriteLog(eLogLevel.Info, "CreateJob done");
        }

        /// <summary>
        /// Derives the credential and proxy name from the user name, e.g. "svc" gives "svc_proxy".
        /// If a server credential with that name already exists, the method returns at once with
        /// proxyName set and creates nothing, so repeated calls reuse the first proxy. The
        /// credential must be created before the proxy, because the proxy refers to it by name.
        /// </summary>
        public void CreateWindowsUserProxy(string userName, string passpharse, out string proxyName)
        {
            LogUtility.WriteLog(eLogLevel.Info, "CreateWindowsUserProxy start");
            var jobsServer = Server.JobServer;

            proxyName = string.Format("{0}_proxy", userName);

            if (Server.Credentials.Contains(proxyName)) return;

            var credential = new Credential(Server, proxyName);
            // The stored passphrase is decrypted by SmEncryption.Decrypt, with the user name
            // passed along, to get the password the credential is created with.
            var password = SmEncryption.Decrypt(userName, passpharse);

            credential.Create(userName, password);

            var proxyAccount = new ProxyAccount(jobsServer, proxyName)
            {
                CredentialName = proxyName,
                IsEnabled = true
            };

            proxyAccount.Create();
            proxyAccount.AddSubSystem(AgentSubSystem.CmdExec);

            LogUtility.WriteLog(eLogLevel.Info, "CreateWindowsUserProxy done");
        }

        /// <summary>
        /// Fills one schedule named "JobSchedule" according to the policy's SchedulerType, creates
        /// it on the server and attaches it to the job by its ID; the schedule must be created
        /// before AddSharedSchedule can refer to it. Where a case reads IntervalDuration, a value
        /// above 100 is taken as minutes and turned into whole hours by integer division (150 gives
        /// 2 hours), while 100 or less is used as a minute interval.
        /// </summary>
        private void SetJobSchedules(SmCreatePolicyRequest request, Job job)
        {
            LogUtility.WriteLog(eLogLevel.Info, "SetJobSchedules start");
            var jobScheduler = new JobSchedule(Server.JobServer, "JobSchedule");
            switch (request.Policy.Schedule.SchedulerType)
            {
                case SmSchedulerType.Hourly:
                    // Hourly is set up as a single run at StartTime, or one minute from now when
                    // no StartTime is given.
                    jobScheduler.FrequencyTypes = FrequencyTypes.OneTime;
                    jobScheduler.ActiveStartDate = request.Policy.Schedule.StartTime ?? DateTime.Now.AddMinutes(1);
                    jobScheduler.ActiveStartTimeOfDay = (request.Policy.Schedule.StartTime ?? DateTime.Now.AddMinutes(1)).TimeOfDay;
                    if (request.Policy.Schedule.EndTime != null)
                        jobScheduler.ActiveEndDate = request.Policy.Schedule.EndTime.GetValueOrDefault();
                    break;
                case SmSchedulerType.DailyMinutes:
                    jobScheduler.FrequencyTypes = FrequencyTypes.Daily;
                    // Repeats every day, with hourly repeats inside the day, at every
                    // RepeatTask_Every_Hour hours; null or 0 falls back to 1.
                    jobScheduler.FrequencySubDayTypes = FrequencySubDayTypes.Hour;
                    if (request.Policy.Schedule.StartTime != null)
                    {
                        jobScheduler.ActiveStartDate = request.Policy.Schedule.StartTime.GetValueOrDefault();
                        jobScheduler.ActiveStartTimeOfDay = request.Policy.Schedule.StartTime.GetValueOrDefault().TimeOfDay;
                        var endTimeOfDay = new TimeSpan(23, 59, 59);
                        jobScheduler.ActiveEndTimeOfDay = jobScheduler.ActiveStartTimeOfDay.Add(endTimeOfDay);
                    }
                    if (request.Policy.Schedule.EndTime != null)
                        jobScheduler.ActiveEndDate = request.Policy.Schedule.EndTime.GetValueOrDefault();
                    jobScheduler.FrequencyInterval = 1;
                    if (request.Policy.Schedule.RepeatTask_Every_Hour == null || request.Policy.Schedule.RepeatTask_Every_Hour ==0)
                        jobScheduler.FrequencySubDayInterval = 1;
                    else
                        jobScheduler.FrequencySubDayInterval = request.Policy.Schedule.RepeatTask_Every_Hour ?? 1;
                    break;
                case SmSchedulerType.Daily:
                    jobScheduler.FrequencyTypes = FrequencyTypes.Daily;
                    if (request.Policy.Schedule.StartTime != null)
                    {
                        jobScheduler.ActiveStartDate = request.Policy.Schedule.StartTime.GetValueOrDefault();
                        jobScheduler.ActiveStartTimeOfDay = request.Policy.Schedule.StartTime.GetValueOrDefault().TimeOfDay;
                        var endTimeOfDay = new TimeSpan(23, 59, 59);
                        jobScheduler.ActiveEndTimeOfDay = jobScheduler.ActiveStartTimeOfDay.Add(endTimeOfDay);
                    }
                    if (request.Policy.Schedule.EndTime != null)
                        jobScheduler.ActiveEndDate = request.Policy.Schedule.EndTime.GetValueOrDefault();
                    // DaysInterval sets the day step, e.g. 2 runs every other day; null gives
                    // every day.
                    jobScheduler.FrequencyInterval = request.Policy.Schedule.DaysInterval ?? 1;
                    if (request.Policy.Schedule.IntervalDuration != null && (request.Policy.Schedule.IntervalDuration != 0 || request.Policy.Schedule.IntervalDuration == null))
                        if (request.Policy.Schedule.IntervalDuration.Value > 100)
                        {
                            jobScheduler.FrequencySubDayTypes = FrequencySubDayTypes.Hour;
                            jobScheduler.FrequencySubDayInterval = request.Policy.Schedule.IntervalDuration.Value / 60;
                        }
                        else
                        {
                            jobScheduler.FrequencySubDayTypes = FrequencySubDayTypes.Minute;
                            jobScheduler.FrequencySubDayInterval = request.Policy.Schedule.IntervalDuration.Value;
                        }
                    break;
                case SmSchedulerType.Weekly:
                    {
                        jobScheduler.FrequencyTypes = FrequencyTypes.Weekly;
                        jobScheduler.FrequencyRecurrenceFactor = 1;
                        // A weekly schedule with no days is rejected before any schedule property
                        // is used.
                        if (string.IsNullOrEmpty(request.Policy.Schedule.DaysOfTheWeek))
                            throw new ArgumentException("Please specify DaysOfTheWeek Ex: DaysOfTheWeek= Monday,Tuesday");
                        if (request.Policy.Schedule.StartTime != null)
                        {
                            jobScheduler.ActiveStartDate = request.Policy.Schedule.StartTime.GetValueOrDefault();
                            jobScheduler.ActiveStartTimeOfDay = request.Policy.Schedule.StartTime.GetValueOrDefault().TimeOfDay;
                            var endTimeOfDay = new TimeSpan(23, 59, 59);
                            jobScheduler.ActiveEndTimeOfDay = jobScheduler.ActiveStartTimeOfDay.Add(endTimeOfDay);
                        }
                        if (request.Policy.Schedule.EndTime != null)
                            jobScheduler.ActiveEndDate = request.Policy.Schedule.EndTime.GetValueOrDefault();
                        // Each day name is parsed case-insensitively into SMO's WeekDays flags and
                        // the flags are summed into one mask, e.g. "Monday,Wednesday" gives 2 + 8
                        // = 10. An unknown day name makes Enum.Parse throw.
                        var dayOfTheWeeks = request.Policy.Schedule.DaysOfTheWeek.Split(',');
                        if (dayOfTheWeeks.Any())
                        {
                            jobScheduler.FrequencyInterval = (int)Enum.Parse(typeof(WeekDays), dayOfTheWeeks[0], true);
                            for (var i = 1; i < dayOfTheWeeks.Length; i++) jobScheduler.FrequencyInterval += (int)Enum.Parse(typeof(WeekDays), dayOfTheWeeks[i], true);
                        }
                        if (request.Policy.Schedule.IntervalDuration != null)
                            if (request.Policy.Schedule.IntervalDuration.Value > 100)
                            {
                                jobScheduler.FrequencySubDayTypes = FrequencySubDayTypes.Hour;
                                jobScheduler.FrequencySubDayInterval = request.Policy.Schedule.IntervalDuration.Value / 60;
                            }
                            else
                            {
                                jobScheduler.FrequencySubDayTypes = FrequencySubDayTypes.Minute;
                                jobScheduler.FrequencySubDayInterval = request.Policy.Schedule.IntervalDuration.Value;
                            }
                        break;
                    }
                case SmSchedulerType.Monthly:
                    {
                        jobScheduler.FrequencyTypes = FrequencyTypes.Monthly;
                        // MonthlyFrequency is the month step; null or 0 becomes 1, i.e. every
                        // month.
                        jobScheduler.FrequencyRecurrenceFactor = (request.Policy.Schedule.MonthlyFrequency ?? 1);
                        if (jobScheduler.FrequencyRecurrenceFactor == 0)
                            jobScheduler.FrequencyRecurrenceFactor = 1;
                        if (string.IsNullOrEmpty(request.Policy.Schedule.DaysoftheMonth))
                            throw new ArgumentException("Please specify DaysoftheMonth Ex: DaysoftheMonth= 1,2");
                        if (request.Policy.Schedule.StartTime != null)
                        {
                            jobScheduler.ActiveStartDate = request.Policy.Schedule.StartTime.GetValueOrDefault();
                            jobScheduler.ActiveStartTimeOfDay = request.Policy.Schedule.StartTime.GetValueOrDefault().TimeOfDay;
                            var endTimeOfDay = new TimeSpan(23, 59, 59);
                            jobScheduler.ActiveEndTimeOfDay = jobScheduler.ActiveStartTimeOfDay.Add(endTimeOfDay);
                        }
                        if (request.Policy.Schedule.EndTime != null)
                            jobScheduler.ActiveEndDate = request.Policy.Schedule.EndTime.GetValueOrDefault();
                        // The day list is parsed with int.Parse, so a non-numeric entry throws;
                        // only a single day is accepted, e.g. "1,2" is rejected, since one
                        // schedule holds one day of the month.
                        var daysoftheMonth = Array.ConvertAll(request.Policy.Schedule.DaysoftheMonth.Split(','), int.Parse);
                        if (daysoftheMonth.Count() > 1)
                            throw new ArgumentException("Sql schedule cannnot be set for more than one day in a monthly policy");
                        if (daysoftheMonth.Count() == 0)
                            throw new ArgumentException("Please specify DaysOfTheMonth");

                        jobScheduler.FrequencyInterval = daysoftheMonth[0];
                        if (request.Policy.Schedule.IntervalDuration != null)
                            if (request.Policy.Schedule.IntervalDuration.Value > 100)
                            {
                                jobScheduler.FrequencySubDayTypes = FrequencySubDayTypes.Hour;
                                jobScheduler.FrequencySubDayInterval = request.Policy.Schedule.IntervalDuration.Value / 60;
                            }
                            else
                            {
                                jobScheduler.FrequencySubDayTypes = FrequencySubDayTypes.Minute;
                                jobScheduler.FrequencySubDayInterval = request.Policy.Schedule.IntervalDuration.Value;
                            }
                        break;
                    }
            }
            jobScheduler.IsEnabled = true;
            jobScheduler.Create();
            job.AddSharedSchedule(jobScheduler.ID);

            LogUtility.WriteLog(eLogLevel.Info, "SetJobSchedules done");
        }

        /// <summary>
        /// Dropping a job that does not exist is a no-op, not an error.
        /// </summary>
        public void DeleteJob(string jobName)
        {
            LogUtility.WriteLog(eLogLevel.Info, "DeleteJob start");
            var jobsServer = Server.JobServer;
            if (jobsServer.Jobs.Contains(jobName)) jobsServer.Jobs[jobName].Drop();
        }

        /// <summary>
        /// An unknown job name returns without change. Actions other than Enable and Disable leave
        /// IsEnabled as it is, but Alter is still called.
        /// </summary>
        public void AlterJob(string jobName, SmSchedulerAction taskAction)
        {
            LogUtility.WriteLog(eLogLevel.Info, "AlterJob start");
            var jobsServer = Server.JobServer;
            if (!jobsServer.Jobs.Contains(jobName)) return;

            switch (taskAction)
            {
                case SmSchedulerAction.Enable:
                    jobsServer.Jobs[jobName].IsEnabled = true;
                    break;
                case SmSchedulerAction.Disable:
                    jobsServer.Jobs[jobName].IsEnabled = false;
                    break;
            }
            jobsServer.Jobs[jobName].Alter();
        }

        /// <summary>
        /// Only jobs whose names begin with "SnapCenter" (case-sensitive) are returned, each with
        /// its next and last run dates and its state as text.
        /// </summary>
        public List<SmSchedulerInfo> GetSchedulerJobs()
        {
            var jobsServer = Server.JobServer;
            return jobsServer.Jobs.Cast<Job>().Where(job => job.Name.StartsWith("SnapCenter"))
                .Select(job => new SmSchedulerInfo
                {
                    SchedulerName = job.Name,
                    NextRunTime = job.NextRunDate,
                    LastRunTime = job.LastRunDate,
                    State = job.State.ToString(),
                }).ToList();
        }

        /// <summary>
        /// Returns null rather than throwing when no job has that name.
        /// </summary>
        public SmSchedulerInfo GetSchedulerJob(string schedulerName)
        {
            var jobsServer = Server.JobServer;
            if (!jobsServer.Jobs.Contains(schedulerName)) return null;

            var smSchedulerInfo = new SmSchedulerInfo
            {
                SchedulerName = schedulerName,
                NextRunTime = jobsServer.Jobs[schedulerName].NextRunDate,
                LastRunTime = jobsServer.Jobs[schedulerName].LastRunDate,
                State = jobsServer.Jobs[schedulerName].State.ToString()
            };
            return smSchedulerInfo;
        }
    }
}
