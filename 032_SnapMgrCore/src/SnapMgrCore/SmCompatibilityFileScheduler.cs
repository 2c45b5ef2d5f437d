/*
 * Reads and writes a Windows Task Scheduler task that runs smjoblauncher.exe with a compatibility
 * file sync command on a monthly trigger. A schedule choice is stored as the number of months of
 * the year covered by the task's first trigger: reading counts those months and turns the count
 * into a CFShcheduleChoice value, and writing creates the task if it is missing and then rebuilds
 * or disables that trigger. Each registration uses the user's stored credentials, decrypted
 * through SmEncryption, and the launcher's command line carries a non-expiring token generated for
 * that user.
 */
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Configuration;
using System.Net.Http;

using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrCoreResource;
using SnapManager.Rbac;

namespace SnapMgrCore
{
    public class SmCompatibilityFileScheduler
    {
        /// <summary>
        /// The task name used by SetSyncCFScheduledTask; GetSyncCFScheduledTask reads whichever
        /// name it is given.
        /// </summary>
        public static readonly String SyncCFScheduledTaskName = "SnapCenterCompatibilityFileSyncSchedule";

        public CFShcheduleChoice GetSyncCFScheduledTask(String schedulerName)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    Task t = ts.GetTask(schedulerName);
                    if (t != null)
                    {
                        if (t.Definition.Triggers.Count > 0)
                        {
                            // Only the first trigger is examined, and it must be a MonthlyTrigger.
                            if (t.Definition.Triggers[0] is MonthlyTrigger)
                            {
                                Trigger tr = t.Definition.Triggers[0];
                                // A disabled trigger means Never, whichever months it still lists.
                                if (!tr.Enabled)
                                {
                                    return CFShcheduleChoice.Never;
                                }
                                int count = 1;
                                MonthsOfTheYear months = ((MonthlyTrigger)tr).MonthsOfYear;
                                count = CountNumberOfMonths(months);
                                try
                                {
                                    // The month count is read as the numeric value of the choice;
                                    // for example, Feb, May, Aug and Nov give 4, and a full year
                                    // gives 12; a parse failure falls back to AUTO.
                                    return (CFShcheduleChoice)Enum.Parse(typeof(CFShcheduleChoice), count.ToString());
                                }
                                catch (Exception)
                                {
                                    return CFShcheduleChoice.AUTO;
                                }
                            }
                            else
                            {
                                throw new Exception(String.Format(MessageConstants.CFScheduleTaskTriggerNotMonthlyTrigger, schedulerName));
                            }
                        }
                        else
                        {
                            throw new Exception(String.Format(MessageConstants.CFScheduleTaskNoTrigger, schedulerName));
                        }
                    }
                    else
                    {
                        throw new Exception(String.Format(MessageConstants.CFScheduleTaskNotFound, schedulerName));
                    }

                }
            }
            catch (Exception ex)
            {
                // A missing task, a task with no trigger, a non-monthly first trigger or any other
                // failure is logged and then rethrown to the caller.
                LogUtility.WriteLog(eLogLevel.Error, string.Format(MessageConstants.CFScheduleGetTaskException, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        public CFShcheduleChoice SetSyncCFScheduledTask(CFShcheduleChoice choiceToSet, SmUserOperationContext userOperationContext)
        {
            CFShcheduleChoice newChoice = CFShcheduleChoice.AUTO;
            using (TaskService ts = new TaskService())
            {
                Task cfScheduledTask = ts.GetTask(SyncCFScheduledTaskName);
                if (cfScheduledTask != null)
                {
                    updateSyncCFSchedule(ts, cfScheduledTask, choiceToSet, userOperationContext);
                }
                else
                {
                    // A newly created task already runs in every month, so it is updated only when
                    // a choice other than AUTO was asked for.
                    Task sCFScheduledTask = createNewSyncCFSchedule(ts, SyncCFScheduledTaskName, userOperationContext);
                    if (CFShcheduleChoice.AUTO != choiceToSet)
                    {
                        updateSyncCFSchedule(ts, sCFScheduledTask, choiceToSet, userOperationContext);
                    }
                }
            }
            return newChoice;

        }

        private void updateSyncCFSchedule(TaskService taskService, Task cfScheduledTask, CFShcheduleChoice choiceToSet, SmUserOperationContext userOperationContext)
        {
            if (cfScheduledTask.Definition.Triggers.Count > 0)
            {
                if (cfScheduledTask.Definition.Triggers[0] is MonthlyTrigger)
                {
                    Trigger tr = cfScheduledTask.Definition.Triggers[0];
                    // Never only disables the existing trigger and keeps its months.
                    if (choiceToSet == CFShcheduleChoice.Never)
                    {
                        tr.Enabled = false;
                    }
                    else
                    {
                        // Any other choice replaces the first trigger with a new monthly trigger
                        // that starts at 1 AM today and fires on the last day of each chosen
                        // month; DaysOfMonth is emptied so that only the last-day rule applies.
                        cfScheduledTask.Definition.Triggers.RemoveAt(0);
                        var mt = new MonthlyTrigger(1, MonthsOfTheYear.AllMonths)
                        {
                            StartBoundary = DateTime.Today + TimeSpan.FromHours(1)
                        };
                        mt.MonthsOfYear = getMonthsToRun(choiceToSet);
                        mt.DaysOfMonth = new int[0];
                        mt.RunOnLastDayOfMonth = true;
                        cfScheduledTask.Definition.Triggers.Add(mt);
                    }
                    SmAuth auth = userOperationContext.User.Auth;
                    // The password is decrypted using the lower-cased user name together with the
                    // stored passphrase.
                    String AdminPW = SmEncryption.Decrypt(auth.UserName.ToLower(), auth.Passpharse);
                    // Changes to the definition take effect only when the task is registered
                    // again; CreateOrUpdate overwrites the existing task under the same name.
                    taskService.RootFolder.RegisterTaskDefinition(SyncCFScheduledTaskName, cfScheduledTask.Definition, TaskCreation.CreateOrUpdate, auth.UserName, AdminPW, TaskLogonType.Password);
                }
                else
                {
                    throw new Exception(String.Format(MessageConstants.CFScheduleTaskTriggerNotMonthlyTrigger, SyncCFScheduledTaskName));
                }
            }
            else
            {

                throw new Exception(String.Format(MessageConstants.CFScheduleTaskNoTrigger, SyncCFScheduledTaskName));
            }
        }

        private Task createNewSyncCFSchedule(TaskService taskService, String schedulerName, SmUserOperationContext userOperationContext)
        {
            TaskDefinition td = taskService.NewTask();
            td.RegistrationInfo.Description = "SnapCenter compatibility file sync schedule";

            // Add trigger
            var mt = new MonthlyTrigger(1, MonthsOfTheYear.AllMonths)
            {
                StartBoundary = DateTime.Today + TimeSpan.FromHours(1)
            };
            // A new schedule runs on the last day of every month, which is what AUTO means when
            // read back.
            mt.MonthsOfYear = MonthsOfTheYear.AllMonths;
            mt.DaysOfMonth = new int[0];
            mt.RunOnLastDayOfMonth = true;
            td.Triggers.Add(mt);
            td.Principal.LogonType = TaskLogonType.Password;

            String workingDirectory = String.Empty;
            // The same call provides the launcher's arguments and the install directory used as
            // its working directory.
            String scheduledParameter = ConstructScheduledJobParameter(userOperationContext, out workingDirectory);

            // The executable path is built by joining the install directory and the relative bin
            // path as plain strings.
            String cmdPath = workingDirectory + "bin\\smjoblauncher.exe";
            td.Actions.Add(new ExecAction(cmdPath, scheduledParameter, workingDirectory));

            // The task is allowed to start when the machine is busy and when it runs on battery.
            td.Settings.RunOnlyIfIdle = false;
            td.Settings.DisallowStartIfOnBatteries = false;
            SmAuth auth = userOperationContext.User.Auth;
            String password = SmEncryption.Decrypt(auth.UserName.ToLower(), auth.Passpharse);
            return taskService.RootFolder.RegisterTaskDefinition(schedulerName, td, TaskCreation.CreateOrUpdate, auth.UserName, password, TaskLogonType.Password);
        }

        private MonthsOfTheYear getMonthsToRun(CFShcheduleChoice choiceToSet)
        {
            if (CFShcheduleChoice.AUTO == choiceToSet)
                return MonthsOfTheYear.AllMonths;

            MonthsOfTheYear newMonthsChoice;
            // The choice's numeric value is the number of runs per year, and the runs are spaced
            // 12 / times months apart using integer division.
            int times = Convert.ToInt32(choiceToSet.ToString("d"));
            int interval = 1;
            int currentMonth = DateTime.Today.Month;
            DateTime currentDay = DateTime.Today;

            if (times != 0)
            {
                // Counting starts one interval after today; for example, with times 4 in May the
                // interval is 3 and the months are Aug, Nov, Feb and May.
                interval = (12 / times);
                currentDay = currentDay.AddMonths(interval);
                newMonthsChoice = convertToMonthToTheYear(currentDay.Month);

                for (var i = 1; i < times; i++)
                {
                    currentDay = currentDay.AddMonths(interval);
                    // Each month flag is OR-ed into the set, and the result is cast through short
                    // back to the flags enum.
                    newMonthsChoice = (MonthsOfTheYear)(short)(newMonthsChoice | convertToMonthToTheYear(currentDay.Month));
                }
            }
            else
            {
                // A value of zero selects every month.
                newMonthsChoice = MonthsOfTheYear.AllMonths;
            }

            return newMonthsChoice;

        }
        private MonthsOfTheYear convertToMonthToTheYear(int month)
        {
            switch (month)
            {
                case 1:
                    return MonthsOfTheYear.January;
                case 2:
                    return MonthsOfTheYear.February;
                case 3:
                    return MonthsOfTheYear.March;
                case 4:
                    return MonthsOfTheYear.April;
                case 5:
                    return MonthsOfTheYear.May;
                case 6:
                    return MonthsOfTheYear.June;
                case 7:
                    return MonthsOfTheYear.July;
                case 8:
                    return MonthsOfTheYear.August;
                case 9:
                    return MonthsOfTheYear.September;
                case 10:
                    return MonthsOfTheYear.October;
                case 11:
                    return MonthsOfTheYear.November;
                case 12:
                default:
                    // Months out of range also map to December; AddMonths always yields a month
                    // from 1 to 12, so only 12 reaches this branch.
                    return MonthsOfTheYear.December;
            }
        }

        private int CountNumberOfMonths(MonthsOfTheYear months)
        {
            string[] choices = Enum.GetNames(typeof(MonthsOfTheYear));
            int times = 0;

            // 4095 has its low twelve bits set and counts directly as 12.
            if (4095 == (int)months)
                return 12;

            // Each enum name is tested as a flag; the composite AllMonths would match only a full
            // set, and a full set has already returned above, so only single months are counted.
            foreach (String item in choices)
            {
                if (months.HasFlag((MonthsOfTheYear)Enum.Parse(typeof(MonthsOfTheYear), item)))
                    times++;
            }

            return times;
        }

        public static String ConstructScheduledJobParameter(SmUserOperationContext userOperationContext, out String workingDirectory)
        {
            workingDirectory = String.Empty;
            String runningParameters = String.Empty;
            try
            {
                SnapMgrContracts.LogUtility.WriteLog("Sync compatibility file ConstructScheduledJobParameter is called");
                // The flag is set on the caller's user object before the token is generated, so
                // the scheduled task's token does not expire.
                userOperationContext.User.TokenNeverExpires = true;

                String token = SnapManager.Rbac.SmSecurity.GenerateToken(userOperationContext);
                // The launcher receives a Get-SmCompatibilityFile command with the token quoted as
                // its -Auth value.
                runningParameters = string.Format(" Get-SmCompatibilityFile -Auth '{0}'", token);

                // The SMSServerURL app setting is appended as -SMSBaseUrl only when it is present
                // and non-empty.
                String SMSBaseUrl = System.Configuration.ConfigurationManager.AppSettings["SMSServerURL"];
                if (!string.IsNullOrEmpty(SMSBaseUrl))
                {
                    runningParameters = runningParameters + " -SMSBaseUrl " + SMSBaseUrl;
                }

                workingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // The token is masked before the parameters are written to the log.
                String loggedParameters = String.IsNullOrEmpty(token) ? runningParameters : runningParameters.Replace(token, "*****");
                SnapMgrContracts.LogUtility.WriteLog(String.Format("Sync compatibility file ConstructScheduledJobParameter returned:{0} and Install path:{1}", loggedParameters, workingDirectory));

            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, String.Format("Sync compatibility file ConstructScheduledJobParameter has thrown an exception. Message:{0}, stacktrace:{1}", ex.Message, ex.StackTrace));
                // The failure is logged and then rethrown to the caller.
                throw ex;
            }

            return runningParameters;
        }
    }

}
