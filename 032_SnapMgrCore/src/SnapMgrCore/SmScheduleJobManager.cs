/*
 * Turns schedule policies into Windows Task Scheduler tasks and manages them afterwards, using the
 * Microsoft.Win32.TaskScheduler library against the local scheduler. Creating or modifying a job
 * first deletes any task with the same name, then has CreateTransactionalJob build a trigger from
 * the schedule type and register a task that runs smjoblauncher.exe.
 * ConstructScheduledJobParameter builds the command-line arguments and the full cmdlet command,
 * which includes a non-expiring auth token and is stored in the task's Data field. Other members
 * list tasks, read one task's state, delete tasks, and enable or disable tasks, forwarding
 * SQL-plugin schedules to that plugin over REST.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32.TaskScheduler;
using System.Configuration;
using SnapManager.Rbac;
using System.IO;
using System.Globalization;
using System.Diagnostics;
using SnapMgrContracts;
using SMCoreContracts;

namespace SnapMgrCore
{
    /// <summary>
    /// Holds no fields, so every call opens and disposes its own TaskService, and instances share
    /// no state.
    /// </summary>
    public class SmScheduleJobManager
    {
        #region Public Methods

        /// <summary>
        /// API for scheduling a job.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmCreateScheduleJobResponse CreateJob(SmCreateScheduleJobRequest request)
        {
            SmCreateScheduleJobResponse response = new SmCreateScheduleJobResponse();
            try
            {
                SnapMgrHelper.LogManager.Log("CreateJob Entered");
                // Group, Policy and Policy.Schedule are checked here, but the task name is only
                // checked later by DeleteJob and CreateTransactionalJob.
                if (request == null ||
                    request.Group == null ||
                    request.Policy == null ||
                    request.Policy.Schedule == null)
                {
                    response.Result._message = "Invalid Input: The schedule job request is not valid";
                    response.Result._errorCode = (int)ErrorCodes.FAILED;
                    return response;
                }

                // Remove any existing job with the same name before creating it.
                SmDeleteScheduleJobRequest deleteScheduleJobRequest = new SmDeleteScheduleJobRequest();
                // The delete request reuses the caller's host and schedule, so the delete targets
                // the task name that is about to be registered.
                deleteScheduleJobRequest.HostEx = request.HostEx;
                deleteScheduleJobRequest.Schedule = request.Policy.Schedule;
                // The delete response is discarded, so a rejected delete request still lets
                // creation go ahead; only an exception from DeleteJob stops it, landing in the
                // catch below.
                DeleteJob(deleteScheduleJobRequest);
                // Failures inside CreateTransactionalJob come back in the returned SMResult rather
                // than as exceptions, so they replace Result here without reaching the catch.
                response.Result = CreateTransactionalJob(request);
            }
            catch (Exception ex)
            {
                // Any exception becomes a FAILED result with the message, so callers get a
                // response object rather than an exception.
                string message = string.Format("CreateJob thrown an exception. Reason = {0}", ex.Message);
                SnapMgrHelper.LogManager.Log(message);
                response.Result._message = message;
                response.Result._errorCode = (int)ErrorCodes.FAILED;
            }

            SnapMgrHelper.LogManager.Log("CreateJob Finished");
            return response;
        }

        /// <summary>
        /// API for re-Scheduling a job.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmModifyScheduleJobResponse ModifyScheduleJobs(SmModifyScheduleJobRequest request)
        {
            SmModifyScheduleJobResponse response = new SmModifyScheduleJobResponse();
            SnapMgrHelper.LogManager.Log("ModifyScheduleJobs Entered");
            // Unlike CreateJob, this validation sits outside the try, so a failed check returns
            // before the entry log is paired with a finish log.
            if (request == null ||
                request.Group == null ||
                request.Policy == null ||
                request.Policy.Schedule == null)
            {
                response.Result._message = "Invalid Input: The Modify Schedule request is not valid.";
                response.Result._errorCode = (int)ErrorCodes.FAILED;
                return response;
            }

            // Modification is a delete followed by a fresh create, not an in-place update of the
            // existing task definition.
            try
            {                
                // Delete and Re-Creates the job.
                SmDeleteScheduleJobRequest deleteScheduleJobRequest = new SmDeleteScheduleJobRequest();
                deleteScheduleJobRequest.HostEx = request.HostEx;
                deleteScheduleJobRequest.Schedule = request.Policy.Schedule;
                // As in CreateJob, the delete response is ignored and only an exception from
                // DeleteJob aborts the modify.
                this.DeleteJob(deleteScheduleJobRequest);  
              
                // A new create request is built because CreateTransactionalJob takes the create
                // type; UserOperationContext must be copied across since
                // ConstructScheduledJobParameter uses it to generate the task's auth token.
                SmCreateScheduleJobRequest requestToCreateJob = new SmCreateScheduleJobRequest();
                requestToCreateJob.Group = request.Group;
                requestToCreateJob.Policy = request.Policy;
                requestToCreateJob.HostEx = request.HostEx;
                requestToCreateJob.UserOperationContext = request.UserOperationContext;
                response.Result = CreateTransactionalJob(requestToCreateJob);          
            }
            catch (Exception ex)
            {
                // This path returns early, so "ModifyScheduleJobs Finished" is logged only after a
                // path without exceptions.
                string message = string.Format("An error occurred while executing the Modify schedule jobs operation, reason : {0}", ex.Message);
                SnapMgrHelper.LogManager.Log(message);
                response.Result._message = message;
                response.Result._errorCode = (int)ErrorCodes.FAILED;
                return response;
            }

            SnapMgrHelper.LogManager.Log("ModifyScheduleJobs Finished");
            return response;
        }

        /// <summary>
        /// API to get all the scheduled jobs.
        /// </summary>
        /// <returns></returns>
        public List<SmSchedulerInfo> GetSchedulerJobs()
        {
            // The list is returned empty rather than null when no task matches.
            List<SmSchedulerInfo> schedulers = new List<SmSchedulerInfo>();
            try
            {
                using (TaskService ts = new TaskService())
                {
                    // The regular expression is unanchored, so any task whose name contains a
                    // match anywhere is returned; the true argument makes the search include
                    // subfolders, not only the root folder.
                    Task[] tasks = ts.FindAllTasks(new Regex("SnapCenter*"), true);
                    // A null result from FindAllTasks is treated the same as no matches.
                    if (tasks == null)
                    {
                        return schedulers;
                    }
                    
                    // Only the task name is filled in; run times and state are read per task by
                    // GetSchedulerJob.
                    tasks.ForEach(task => schedulers.Add(new SmSchedulerInfo { SchedulerName = task.Name }));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return schedulers;
        }

        /// <summary>
        /// Method to get selected scheduler info.
        /// </summary>
        /// <param name="schedulerName"></param>
        /// <returns></returns>
        public SmSchedulerInfo GetSchedulerJob(string schedulerName)
        {
            // Stays null when the name is null or empty or when the scheduler returns no task, so
            // callers must handle a null result.
            SmSchedulerInfo scheduler = null;
            try
            {
                using (TaskService ts = new TaskService())
                {
                    if (!string.IsNullOrEmpty(schedulerName))
                    {
                        // The name is used as a task path, so it resolves from the scheduler's
                        // root folder.
                        Task task = ts.GetTask(schedulerName);
                        if (task != null)
                        {
                            scheduler = new SmSchedulerInfo();
                            scheduler.SchedulerName = schedulerName;
                            scheduler.NextRunTime = task.NextRunTime;
                            scheduler.LastRunTime = task.LastRunTime;
                            // The library's task state enum is turned into its name string, for
                            // example "Ready" or "Running".
                            scheduler.State = task.State.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return scheduler;
        }

        /// <summary>
        /// API to delete job.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmDeleteScheduleJobResponse DeleteJob(SmDeleteScheduleJobRequest request)
        {
            SmDeleteScheduleJobResponse response = new SmDeleteScheduleJobResponse();
            // A task name and host name are both required; the host name is only used for logging,
            // as the task is always looked up on the local scheduler.
            if (request == null || request.Schedule == null || string.IsNullOrEmpty(request.Schedule.TaskName) ||
             request.HostEx.HostName == null || string.IsNullOrEmpty(request.HostEx.HostName))
            {
                response.Result._message = "Invalid Input: The schedule job request is not valid.";
                response.Result._errorCode = (int)ErrorCodes.FAILED;
                return response;
            }
            string hostname = request.HostEx.HostName;
            LogUtility.WriteLog(string.Format("DeleteJob called for hostname = {0} jobname = {1}", hostname, request.Schedule.TaskName));
            try
            {
                using (TaskService ts = new TaskService())
                {
                    // The registered-task lookup is tried first, and the file-based fallback below
                    // only runs when it returns null.
                    Task task = ts.GetTask(request.Schedule.TaskName);
                    if (task != null)
                    {
                        // The task is removed by the same name it was looked up with, from the
                        // root folder.
                        ts.RootFolder.DeleteTask(request.Schedule.TaskName, true);
                    }
                    else
                    {
                        //Workaround to delete Tasks
                        string tasksFolder = @"C:\Windows\System32\Tasks\";
                        // When the scheduler returns no task, the task's definition file under the
                        // System32 Tasks folder is deleted directly; GetFullPath collapses
                        // segments such as "..", so a name like "..\x" resolves to
                        // C:\Windows\System32\x.
                        string taskFile = Path.GetFullPath(string.Format(@"{0}{1}", tasksFolder, request.Schedule.TaskName));
                        // The prefix test rejects any resolved path outside the Tasks folder, and
                        // the existence test makes a missing file a silent no-op.
                        if (taskFile.StartsWith(tasksFolder, StringComparison.OrdinalIgnoreCase) && File.Exists(taskFile))
                        {
                            File.Delete(taskFile);
                        }
                    }
                }    
            }
            catch (Exception ex)
            {
                // The exception is logged with its stack trace and rethrown, which makes CreateJob
                // and ModifyScheduleJobs abort before creating anything.
                LogUtility.WriteLog(string.Format("DeleteJob returned an exception {0}{1}", ex.Message, ex.StackTrace));
                throw ex;
            }
            return response;
        }
        /// <summary>
        /// Enables or disables each listed schedule in turn; it stops at the first failure, so
        /// schedules earlier in the list stay changed and later ones are untouched.
        /// </summary>
        public SmSetSchedulerTaskActionResponse ExecuteTaskAction(SmSetSchedulerTaskActionRequest request)
        {
            SmSetSchedulerTaskActionResponse response = new SmSetSchedulerTaskActionResponse();
            // At least one schedule and a host name are required; the host name only appears in
            // the log lines.
            if (request == null || request.Scheduler == null || request.Scheduler.Count() == 0 || request.HostEx.HostName == null || string.IsNullOrEmpty(request.HostEx.HostName))
            {
                response.Result._message = "Invalid Input: The schedule job request is not valid.";
                response.Result._errorCode = (int)ErrorCodes.FAILED;
                return response;
            }
            string hostname = request.HostEx.HostName;
            try
            {
                LogUtility.WriteLog(string.Format("ExecuteTaskAction starts"));
                // Each schedule is handled on its own, and the handling depends on its AppType
                // flag.
                foreach (SmSchedule smShedule in request.Scheduler)
                {
                    LogUtility.WriteLog(string.Format("For hostname = {0} jobname = {1}, task action = {2}", hostname, smShedule.TaskName, request.TaskAction.ToString()));
                    // Schedules with AppType true belong to the SQL plugin and are changed through
                    // that plugin's service instead of the local Task Scheduler.
                    if (smShedule.AppType == true)
                    {                        
                        LogUtility.WriteLog(string.Format("Changing SQL scheduler: {0}", smShedule.TaskName));
                        // A one-schedule request is sent per item, so a list with three SQL
                        // schedules makes three separate REST calls.
                        SmSetSchedulerTaskActionRequest spRequest = new SmSetSchedulerTaskActionRequest();
                        spRequest.Scheduler.Add(smShedule);
                        spRequest.TaskAction = request.TaskAction;                     
                        spRequest.UserOperationContext = request.UserOperationContext;
                        // The call goes to the plugin's SchedulerTaskAction operation on localhost
                        // over http, returning the plugin's response type.
                        SmSetSchedulerTaskActionResponse spResponse = SnapMgrHelper.RestAdapter.InvokeUrl<SmSetSchedulerTaskActionRequest, SmSetSchedulerTaskActionResponse>(spRequest,
                                                                                                                  SmPluginCode.SMSQL,
                                                                                                                  "SqlManagementService",
                                                                                                                  "SchedulerTaskAction",
                                                                                                                  "http",
                                                                                                                   "localhost",
                                                                                                                   false,
                                                                                                                   true);
                        // A null response counts as success; only a non-null response with a code
                        // other than SUCCESS is turned into an exception, which the outer catch
                        // logs and rethrows.
                        if (spResponse != null && spResponse.Result._errorCode != (int)ErrorCodes.SUCCESS)
                        {
                            LogUtility.WriteLog(string.Format("ExecuteTaskAction for SQL plugin returned an exception {0}{1}", spResponse.Result._message, spResponse.Result._errorCode));                            
                            throw new Exception(spResponse.Result._message);
                        }
                    }
                    else
                    {                                                                     
                        LogUtility.WriteLog(string.Format("Changing Windows scheduler: {0}", smShedule.TaskName));                        
                        // The stored password is decrypted with the lowercased user name as the
                        // key, the same way CreateTransactionalJob decrypts it before registering.
                        string password = SmEncryption.Decrypt(smShedule.UserName.ToLower(), smShedule.Password);
                        using (TaskService ts = new TaskService())
                        {
                            // The task is looked up by name in the root folder only, matching
                            // where CreateTransactionalJob registers tasks.
                            Task task = ts.RootFolder.Tasks[smShedule.TaskName];
                            if (task != null)
                            {
                                // Only Enable and Disable change the definition; any other action
                                // re-registers it unchanged.
                                if (request.TaskAction == SmSchedulerAction.Enable)
                                {
                                    task.Definition.Settings.Enabled = true;
                                }
                                else if (request.TaskAction == SmSchedulerAction.Disable)
                                {
                                    task.Definition.Settings.Enabled = false;
                                }
                                // The definition must be registered again for the Enabled change
                                // to take effect, and password logon needs the user name and
                                // decrypted password each time.
                                ts.RootFolder.RegisterTaskDefinition(task.Path, task.Definition, TaskCreation.Update, smShedule.UserName, password, TaskLogonType.Password, null);
                            }
                        }                                              
                    }  
                }
            }
            catch (Exception ex)
            {
                // The log records the failure before rethrowing, so the caller sees the exception
                // and no response.
                LogUtility.WriteLog(string.Format("ExecuteTaskAction returned an exception {0}{1}", ex.Message, ex.StackTrace));
                throw ex;
            }
            return response;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Internal method to construct a job and submit to job scheduler.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static SMResult CreateTransactionalJob(SmCreateScheduleJobRequest request)
        {
            // The fresh SMResult is returned unchanged on success; each failure path sets _message
            // and FAILED on it.
            SMResult result = new SMResult();
            TaskDefinition td = null;
            string workingDirectory = null;
            string cmdArguments = string.Empty;
            // The host name is read before the try and is used only in log lines and the failure
            // message; registration always targets the local scheduler.
            string hostName = request.HostEx.HostName;
            try
            {
                LogUtility.WriteLog(string.Format("CreateJob called for hostname = {0} jobname = {1}", request.HostEx.HostName, request.Policy.Schedule.TaskName));
                // Without a task name the task could not be registered, so this returns a failure
                // before any parameters are built.
                if (request.Policy == null ||
                request.Policy.Schedule == null ||
                string.IsNullOrEmpty(request.Policy.Schedule.TaskName))
                {
                    result._message = "CreateJob returning because the task name is empty/or null";
                    result._errorCode = (int)ErrorCodes.FAILED;
                    return result;
                }

                // Builds the command-line arguments, working directory and full command string in
                // one call; an exception thrown there lands in the catch below as a FAILED result.
                string taskContext = ConstructScheduledJobParameter(request, out workingDirectory, out cmdArguments);
                using (TaskService ts = new TaskService())
                {
                    // A new, unregistered definition; nothing is saved until
                    // RegisterTaskDefinition at the end.
                    td = ts.NewTask();
                    Trigger trigger = null;
                    // Each schedule type adds exactly one trigger; any other SchedulerType adds
                    // none, so the task is registered without a trigger.
                    switch (request.Policy.Schedule.SchedulerType)
                    {
                        case SmSchedulerType.OneTime:
                            #region Once
                            // A one-time run uses a plain TimeTrigger with no repetition.
                            trigger = new TimeTrigger();
                            if (request.Policy.Schedule.StartTime != null)
                            {
                                trigger.StartBoundary = (DateTime)request.Policy.Schedule.StartTime;
                            }
                            else
                            {
                                // With no start time, the single run is placed one minute from
                                // now, for example a request at 10:00 runs at 10:01.
                                trigger.StartBoundary = DateTime.Now.AddMinutes(1);
                            }
                            // The end time is optional for every schedule type; when absent, the
                            // trigger has no end boundary.
                            if (request.Policy.Schedule.EndTime != null)
                            {
                                trigger.EndBoundary = (DateTime)request.Policy.Schedule.EndTime;
                            }
                            td.Triggers.Add(trigger);
                            #endregion
                            break;
                        case SmSchedulerType.Hourly:
                            #region Hourly
                            trigger = new TimeTrigger();
                            if (request.Policy.Schedule.StartTime != null)
                            {
                                trigger.StartBoundary = (DateTime)request.Policy.Schedule.StartTime;
                            }
                            if (request.Policy.Schedule.EndTime != null)
                            {
                                trigger.EndBoundary = (DateTime)request.Policy.Schedule.EndTime;
                            }
                            // Hourly is a TimeTrigger that repeats; a null or zero
                            // RepeatTask_Every_Hour falls back to one hour.
                            if ((request.Policy.Schedule.RepeatTask_Every_Hour == 0) || (request.Policy.Schedule.RepeatTask_Every_Hour == null))
                            {
                                trigger.Repetition.Interval = TimeSpan.FromHours(1);
                            }
                            else
                            {
                                // For example RepeatTask_Every_Hour = 4 gives a repetition
                                // interval of four hours from the start boundary.
                                trigger.Repetition.Interval = TimeSpan.FromHours(request.Policy.Schedule.RepeatTask_Every_Hour == null ? 1 : (long)request.Policy.Schedule.RepeatTask_Every_Hour);
                            }
                            td.Triggers.Add(trigger);
                            #endregion
                            break;

                        case SmSchedulerType.Daily:
                            #region Daily
                            // Starts as every day; DaysInterval below can widen this, for example
                            // 3 runs every third day.
                            DailyTrigger dailyTrigger = new DailyTrigger(1);
                            if (request.Policy.Schedule.StartTime != null)
                            {
                                dailyTrigger.StartBoundary = (DateTime)request.Policy.Schedule.StartTime;
                            }
                            if (request.Policy.Schedule.EndTime != null)
                            {
                                dailyTrigger.EndBoundary = (DateTime)request.Policy.Schedule.EndTime;
                            }
                            // The nullable value is cast to short, so it must fit that range.
                            if (request.Policy.Schedule.DaysInterval != null)
                            {
                                dailyTrigger.DaysInterval = (short)request.Policy.Schedule.DaysInterval;
                            }
                            
                            // IntervalDuration is in minutes and repeats the run within each
                            // active day, for example 30 runs every half hour; zero or null leaves
                            // no repetition.
                            if (request.Policy.Schedule.IntervalDuration != null)
                            {
                                if (request.Policy.Schedule.IntervalDuration != 0 || request.Policy.Schedule.IntervalDuration == null)
                                {
                                    dailyTrigger.Repetition.Interval = TimeSpan.FromMinutes((long)request.Policy.Schedule.IntervalDuration);
                                }
                            }
                            td.Triggers.Add(dailyTrigger);
                            #endregion
                            break;

                        case SmSchedulerType.Weekly:
                            #region Weekly
                            // Weekly schedules need at least one day name, otherwise a FAILED
                            // result is returned before any trigger is added.
                            if (string.IsNullOrEmpty(request.Policy.Schedule.DaysOfTheWeek))
                            {
                                result._message = "Please specify DaysOfTheWeek Ex: DaysOfTheWeek= Monday,Tuesday";
                                result._errorCode = (int)ErrorCodes.FAILED;
                                return result;
                            }
                            // Monday is only a placeholder; the parsed days below replace it.
                            WeeklyTrigger weeklyTrigger = new WeeklyTrigger(DaysOfTheWeek.Monday, 1);
                            if (request.Policy.Schedule.StartTime != null)
                            {
                                weeklyTrigger.StartBoundary = (DateTime)request.Policy.Schedule.StartTime;
                            }
                            if (request.Policy.Schedule.EndTime != null)
                            {
                                weeklyTrigger.EndBoundary = (DateTime)request.Policy.Schedule.EndTime;
                            }
                            // For example "Monday,Tuesday" splits into two names that are parsed
                            // case-insensitively and combined as flags.
                            string[] listOfWeeks = request.Policy.Schedule.DaysOfTheWeek.Split(new char[]{ ',' });
                            if (listOfWeeks != null && listOfWeeks.Count() > 0)
                            {
                                // The first name replaces the placeholder Monday and the rest are
                                // ORed in; an unknown name makes Enum.Parse throw, which the outer
                                // catch turns into a FAILED result.
                                weeklyTrigger.DaysOfWeek = (DaysOfTheWeek)Enum.Parse(typeof(DaysOfTheWeek), listOfWeeks[0],true);
                                for (int index = 1; index < listOfWeeks.Length; index++)
                                {
                                    weeklyTrigger.DaysOfWeek = weeklyTrigger.DaysOfWeek | (DaysOfTheWeek)Enum.Parse(typeof(DaysOfTheWeek), listOfWeeks[index],true);
                                }                                
                            }

                            // Same minute-based repetition as the daily case: set only when
                            // IntervalDuration is present and non-zero.
                            if ((request.Policy.Schedule.IntervalDuration != null) && ((request.Policy.Schedule.IntervalDuration != 0) || (request.Policy.Schedule.IntervalDuration == null)))
                            {
                                weeklyTrigger.Repetition.Interval = TimeSpan.FromMinutes((long)request.Policy.Schedule.IntervalDuration);
                            } 
                            td.Triggers.Add(weeklyTrigger);
                            #endregion
                            break;
                        case SmSchedulerType.Monthly:
                            #region Monthly
                            // Both the day list and the month list must be present, even when
                            // MonthlyFrequency later replaces the month list.
                            if (string.IsNullOrEmpty(request.Policy.Schedule.DaysoftheMonth))
                            {
                                result._message = "Please specify DaysoftheMonth Ex: DaysoftheMonth= 1,2";
                                result._errorCode = (int)ErrorCodes.FAILED;
                                return result;
                            }

                            if (string.IsNullOrEmpty(request.Policy.Schedule.MonthsofTheYear))
                            {
                                result._message = "Please specify MonthsofTheYear Ex: MonthsofTheYear= January,February";
                                result._errorCode = (int)ErrorCodes.FAILED;
                                return result;
                            }
                            // Day 1 of every month is only a starting value; the parsed days and
                            // months overwrite it.
                            MonthlyTrigger monthlyTrigger = new MonthlyTrigger(1, MonthsOfTheYear.AllMonths);
                            if (request.Policy.Schedule.StartTime.HasValue)
                            {
                                monthlyTrigger.StartBoundary = request.Policy.Schedule.StartTime.GetValueOrDefault();
                            }
                            if (request.Policy.Schedule.EndTime.HasValue)
                            {
                                monthlyTrigger.EndBoundary = request.Policy.Schedule.EndTime.GetValueOrDefault();
                            }
                            // For example "1,15" becomes the days {1, 15}; a non-numeric entry
                            // makes int.Parse throw, ending in a FAILED result.
                            string[] listOfDays = request.Policy.Schedule.DaysoftheMonth.Split(new char[] { ',' });
                            if (listOfDays != null && listOfDays.Count() > 0)
                            {
                                int[] intDaysOfMonth = Array.ConvertAll(listOfDays,new Converter<string,int>(int.Parse));
                                monthlyTrigger.DaysOfMonth = intDaysOfMonth;
                            }
                            
                            string[] listOfMonths = null;
                            // A non-zero MonthlyFrequency derives the months from the start month
                            // and ignores MonthsofTheYear; a null or zero frequency uses the given
                            // month names.
                            if (request.Policy.Schedule.MonthlyFrequency != null && ((request.Policy.Schedule.MonthlyFrequency != 0) || (request.Policy.Schedule.MonthlyFrequency == null)))
                            {
                                // StartTime.Value throws when StartTime is null, so a
                                // frequency-based monthly schedule needs a start time or ends as a
                                // FAILED result.
                                int currentMonth = request.Policy.Schedule.StartTime.Value.Month;
                                int counter = currentMonth;
                                string commaSeparatedString = string.Empty;
                                // Counter steps through 0..11 by the frequency, so a frequency of
                                // 3 gives offsets 0, 3, 6 and 9.
                                for (counter = 0; counter < 12; counter += (int)(request.Policy.Schedule.MonthlyFrequency))
                                {
                                    // Offsets wrap around the year, for example start month 11
                                    // with frequency 3 gives (10+0)%12+1=11, (10+3)%12+1=2, 5 and
                                    // 8, that is November, February, May and August.
                                    commaSeparatedString = commaSeparatedString + CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName((currentMonth - 1 + counter) % 12 + 1) + ",";
                                }
                                commaSeparatedString = commaSeparatedString.TrimEnd(new char[] { ',' });
                                listOfMonths = commaSeparatedString.Split(new char[] { ',' });
                            }                            
                            else
                            {
                                // Month names come from the request, for example
                                // "January,February", and are parsed the same case-insensitive way
                                // as the derived ones.
                                listOfMonths = request.Policy.Schedule.MonthsofTheYear.Split(new char[] { ',' });
                            }

                            if (listOfMonths != null && listOfMonths.Count() > 0)
                            {
                                // The invariant-culture English month names produced above match
                                // the enum names, so both paths parse the same way.
                                monthlyTrigger.MonthsOfYear = (MonthsOfTheYear)Enum.Parse(typeof(MonthsOfTheYear), listOfMonths[0], true);
                                for (int index = 1; index < listOfMonths.Length; index++)
                                {
                                    monthlyTrigger.MonthsOfYear = monthlyTrigger.MonthsOfYear | (MonthsOfTheYear)Enum.Parse(typeof(MonthsOfTheYear), listOfMonths[index], true);
                                }
                            }

                            // Optional repetition in minutes within each run day, applied only
                            // when the value is non-zero.
                            if (request.Policy.Schedule.IntervalDuration != null)
                            {
                                if ((request.Policy.Schedule.IntervalDuration != 0) || (request.Policy.Schedule.IntervalDuration == null))
                                {
                                    monthlyTrigger.Repetition.Interval = TimeSpan.FromMinutes((long)request.Policy.Schedule.IntervalDuration);
                                }
                            }
                            td.Triggers.Add(monthlyTrigger);
                            #endregion
                            break;
                    }
                    // The task runs smjoblauncher.exe with the short argument string, for example
                    // " New-SmBackup -ScheduleName \"name\"", from the installation's base
                    // directory.
                    td.Actions.Add(new ExecAction("smjoblauncher.exe", cmdArguments, workingDirectory));
                    // The full command, including the auth token, travels with the task definition
                    // in its Data field rather than on the command line.
                    td.Data = taskContext;
                    // The password is decrypted with the lowercased user name as the key, matching
                    // ExecuteTaskAction.
                    string password = SmEncryption.Decrypt(request.Policy.Schedule.UserName.ToLower(), request.Policy.Schedule.Password);
                    // CreateOrUpdate under the given account with password logon lets the task run
                    // whether or not that user is logged on; bad credentials surface here as an
                    // exception.
                    ts.RootFolder.RegisterTaskDefinition(request.Policy.Schedule.TaskName, td, TaskCreation.CreateOrUpdate, request.Policy.Schedule.UserName, password, TaskLogonType.Password, null);
                }
                                                       
                LogUtility.WriteLog(string.Format("saving job name = {0} in host = {1}", request.Policy.Schedule.TaskName, hostName));                
            }
            catch (Exception ex)
            {
                // Every failure in this method, including registration and parsing errors, is
                // reported with the same credentials-oriented message plus the exception text.
                string message = string.Format("Scheduling Job on Host failed. Please check  credentials : {0}, reason : {1}", hostName, ex.Message); 
                result._message = message;
                result._errorCode = (int)ErrorCodes.FAILED;
                LogUtility.WriteLog(message);
            }
            return result;
        }

        /// <summary>
        /// Internal method to construct a job parameter.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static string ConstructScheduledJobParameter(SmRequest request, string protectionGroupName, SmPolicy policy, out string workingDirectory, out string cmdArguments)
        {
            // Both out values start empty, so they are defined even when this method throws.
            workingDirectory = string.Empty;
            string result = string.Empty;
            cmdArguments = string.Empty;
            try
            {
                // Every input used below must be present, as well as a non-empty group name; the
                // exception is logged and rethrown by the catch at the end.
                if (request == null || request.HostEx == null ||
                    request.UserOperationContext == null || string.IsNullOrEmpty(protectionGroupName) ||
                    policy == null || policy.Name == null || policy.Schedule == null)
                {
                    throw new Exception("Invalid input for creating scheduled parameters");
                }

                LogUtility.WriteLog("ConstructScheduledJobParameter called");
                // Generate the security token that never expires as this is a scheduled job
                request.UserOperationContext.User.TokenNeverExpires = true;
                // TokenNeverExpires is set on the caller's context before the token is generated,
                // so the stored command stays usable for every later run; the caller's context
                // keeps the flag afterwards.
                string sauthToken = SmSecurity.GenerateToken(request.UserOperationContext);

                // Doubling single quotes keeps each value inside its single-quoted argument, for
                // example O'Brien becomes 'O''Brien'.
                string datasetName = EscapeSingleQuotes(protectionGroupName);
                string policyName = EscapeSingleQuotes(policy.Name);
                string clusterName = EscapeSingleQuotes(request.HostEx.ClusterName);

                // Only Backup, Clone and Verification produce a command; any other policy type
                // leaves both the command and cmdArguments empty apart from the suffixes added
                // below.
                switch (policy.PolicyType)
                {
                    case SmPolicyType.Backup:
                        if (request.HostEx.ClusterHost)
                        {
                            result = string.Format(" New-SmBackup -Auth '{0}' -DatasetName '{1}' -Policy '{2}' -IsScheduled $true -ClusterName '{3}'", sauthToken, datasetName, policyName, clusterName);
                        }
                        else
                        {
                            result = string.Format(" New-SmBackup -Auth '{0}' -DatasetName '{1}' -Policy '{2}' -IsScheduled $true", sauthToken, datasetName, policyName);
                        }
                        // cmdArguments carries only the cmdlet name plus the schedule name,
                        // without the token; the full command is returned separately.
                        cmdArguments = " New-SmBackup";
                        break;
                    case SmPolicyType.Clone:
                        if (request.HostEx.ClusterHost)
                        {
                            result = string.Format(" New-SmClone -Auth '{0}' -DatasetName '{1}' -Policy '{2}' -IsScheduled $true -ClusterName '{3}'", sauthToken, datasetName, policyName, clusterName);
                        }
                        else
                        {
                            result = string.Format(" New-SmClone -Auth '{0}' -DatasetName '{1}' -Policy '{2}' -IsScheduled $true", sauthToken, datasetName, policyName);
                        }
                        cmdArguments = " New-SmClone";
                        break;
                    case SmPolicyType.Verification:
                        // Extra backup policy names are added only when the request is a
                        // verification request with a non-empty list.
                        string backupPolicyNames = string.Empty;
                        SmVerifyBackupRequest verificationRequest = request as SmVerifyBackupRequest;
                        if(verificationRequest != null && verificationRequest.BackupPolicyNames != null && verificationRequest.BackupPolicyNames.Count > 0)
                        {
                            // For example the names A and B give " -BackupPolicies 'A', 'B'", each
                            // escaped and quoted separately.
                            backupPolicyNames = " -BackupPolicies " + string.Join(", ", verificationRequest.BackupPolicyNames.Select(name => "'" + EscapeSingleQuotes(name) + "'"));
                        }
                        if (request.HostEx.ClusterHost)
                        {
                            // In the cluster form the backup-policy text is argument {4} because
                            // {3} holds the cluster name.
                            result = string.Format(" Invoke-SmBackupVerification -DatasetName '{1}' -VerificationPolicy '{2}'{4} -IsScheduled $true -ClusterName '{3}' -Auth '{0}'", sauthToken, datasetName, policyName, clusterName, backupPolicyNames);
                        }
                        else
                        {
                            // In the non-cluster form there is no cluster name, so the
                            // backup-policy text moves to argument {3}.
                            result = string.Format(" Invoke-SmBackupVerification -DatasetName '{1}' -VerificationPolicy '{2}'{3} -IsScheduled $true -Auth '{0}'", sauthToken, datasetName, policyName, backupPolicyNames);
                        }
                        cmdArguments = " Invoke-SmBackupVerification";
                        break;
                }
                // The server URL comes from the SMSServerURL application setting and is appended
                // unquoted only when configured.
                string smsBaseUrl = ConfigurationManager.AppSettings["SMSServerURL"];
                if (!string.IsNullOrEmpty(smsBaseUrl))
                {
                    result = result + " -SMSBaseUrl " + smsBaseUrl;
                }

                // The NLB flag is added only for schedules whose AppType is not true, even when
                // the host has NLB enabled.
                if ((policy.Schedule.AppType != true) && (request.HostEx.IsNLBEnabled == true))
                {
                    result += string.Format(" -IsNLBHost $true");
                }

                // The schedule name goes into both outputs: single-quoted and escaped in the
                // command, and double-quoted as given in cmdArguments.
                if (!string.IsNullOrEmpty(policy.Schedule.TaskName))
                {
                    result += string.Format(" -ScheduleName '{0}'", EscapeSingleQuotes(policy.Schedule.TaskName));
                    cmdArguments = cmdArguments + string.Format(" -ScheduleName \"{0}\"", policy.Schedule.TaskName);
                }
                // The base directory of the running application is used as the task's working
                // directory, where smjoblauncher.exe is started.
                workingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                LogUtility.WriteLog(string.Format("ConstructScheduledJobParameter returned = {0} and Install path = {1}", cmdArguments, workingDirectory));
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(string.Format("ConstructScheduledJobParameter has thrown an exception reason = {0}", ex.Message));
                // Callers receive the exception; CreateTransactionalJob turns it into a FAILED
                // result.
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Adapter for create requests that takes the group name and policy from the request;
        /// request.Group is read before any null check.
        /// </summary>
        public static string ConstructScheduledJobParameter(SmCreateScheduleJobRequest request, out string workingDirectory, out string cmdArguments)
        {
            return ConstructScheduledJobParameter(request, request.Group.Name, request.Policy, out workingDirectory, out cmdArguments);
        }

        /// <summary>
        /// Null passes through as null, so a missing cluster name inserts an empty value into the
        /// cluster argument.
        /// </summary>
        private static string EscapeSingleQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
