/*
 * Builds proposed protection groups, each a dataset with its backup policies and schedules, from
 * existing SQL Server Agent jobs and Windows Task Scheduler tasks. GetProtectionGroups walks the
 * job dictionary and takes the command text from each job's first step or each task's first
 * action. It passes that text to GetProtectionGroupFromJob, which tokenises it, builds a dataset
 * and a policy, and attaches one policy per schedule produced by
 * GetSmScheduleFromWindowsAndSqlJobs. GetSqlDiscoveredResouces runs SQL discovery for the local
 * host or its cluster, and GetGaldalorManagedDBs keeps only the discovered databases also listed
 * as migratable. CompareDataset compares the SQL objects of two protection groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml.XPath;
using GaldaLor.SmSqlSMO;
using Microsoft.SqlServer.Management.Smo;
using SMCoreContracts;
using SMCoreContracts.Migration;
using SnapMgrContracts;
using SnapMgrHelper;
using Microsoft.Win32.TaskScheduler;
using Microsoft.SqlServer.Management.Smo.Agent;
using System.Globalization;
using SnapMgrContracts.Workflow;
using SmSqlMigrator;
using System.ServiceProcess;

namespace GaldaLor.SnapManager.SmSqlMigrator
{
    public partial class SqlMigrationManager
    {


        /// <summary>
        /// Returns true when two protection groups hold equivalent SQL objects, comparing names
        /// case-insensitively through ToLower. Only the first host resource mapping of each group
        /// is read, so both groups must have at least one mapping. Groups containing availability
        /// groups are compared by availability group name alone. Otherwise instances are compared
        /// by name, and databases by name together with their instance.
        /// </summary>
        private bool CompareDataset(SmProtectionGroup protectionGroup1, SmProtectionGroup protectionGroup2)
        {
            // Index 0 below assumes at least one mapping per group; any further mappings are not
            // compared.
            var source = protectionGroup1.HostResourceMaping;
            var target = protectionGroup2.HostResourceMaping;

            // Cheap early exit: lists of different total size can never match, so no name lookups
            // are done for them.
            if (source[0].AppObjects.Count != target[0].AppObjects.Count)
                return false;

            List<SmObject> sourceObjects = source[0].AppObjects;
            List<SmObject> targetObjects = target[0].AppObjects;

            // The type filter is repeated with ToLower on both sides so that "sql availability
            // group" and "SQL Availability Group" count alike. When both counts are zero, control
            // goes to the instance and database branch below.
            if (sourceObjects.Count(p => p.Type.ToLower() == "SQL Availability Group".ToLower()) != targetObjects.Count(p => p.Type.ToLower() == "SQL Availability Group".ToLower()))
                return false;

            List<SmObject> agSource = sourceObjects.FindAll(p => p.Type.ToLower() == "SQL Availability Group".ToLower());
            List<SmObject> agTarget = targetObjects.FindAll(p => p.Type.ToLower() == "SQL Availability Group".ToLower());

            // Availability group branch: once any AG is present, instances and databases are not
            // compared at all.
            if (agSource != null && agSource.Count() > 0)
            {
                foreach (SmObject agl in agSource)
                {
                    // Matching tests existence, not multiplicity. For example, source {AG1, AG1,
                    // AG2} and target {AG1, AG2, AG2} pass both this loop and the equal-count
                    // check above.
                    if (!agTarget.Exists(p => p.Name.ToLower() == agl.Name.ToLower()))
                        return false;
                }
                foreach (SmObject agl in agTarget)
                {
                    if (!agTarget.Exists(p => p.Name.ToLower() == agl.Name.ToLower()))
                        return false;
                }

                // Returns without reaching the instance and database checks in the else branch.
                if (agSource != null && agSource.Count() > 0)
                    return true;
            }
            else
            {
                // Instance counts and database counts must each agree before any names are looked
                // up.
                if (sourceObjects.Count(p => p.Type.ToLower() == "SQL Instance".ToLower()) != targetObjects.Count(p => p.Type.ToLower() == "SQL Instance".ToLower()))
                    return false;

                if (sourceObjects.Count(p => p.Type.ToLower() == "SQL Database".ToLower()) != targetObjects.Count(p => p.Type.ToLower() == "SQL Database".ToLower()))
                    return false;

                List<SmObject> sourceInstances = sourceObjects.FindAll(p => p.Type.ToLower() == "SQL Instance".ToLower());
                List<SmObject> targetInstances = targetObjects.FindAll(p => p.Type.ToLower() == "SQL Instance".ToLower());
                // Instance names are checked in both directions, so each side's names must all
                // appear on the other side. Equal counts plus two-way existence still accept
                // different duplicate patterns, as in the AG example above.
                foreach (SmObject instance in sourceInstances)
                {
                    if (!targetInstances.Exists(p => p.Name.ToLower() == instance.Name.ToLower()))
                        return false;
                }
                foreach (SmObject instance in targetInstances)
                {
                    if (!sourceInstances.Exists(p => p.Name.ToLower() == instance.Name.ToLower()))
                        return false;
                }

                List<SmObject> sourceDatabases = sourceObjects.FindAll(p => p.Type.ToLower() == "SQL Database".ToLower());
                List<SmObject> targetDatabases = targetObjects.FindAll(p => p.Type.ToLower() == "SQL Database".ToLower());

                // A database is identified by name plus owning instance. For example, "Sales" on
                // INST1 does not match "Sales" on INST2. The casts require every "SQL Database"
                // object on both sides to be an SmSqlDb.
                foreach (SmObject db in sourceDatabases)
                {
                    if (!targetDatabases.Exists(p => p.Name.ToLower() == db.Name.ToLower() && ((SmSqlDb)p).SQLInstance.ToLower() == ((SmSqlDb)db).SQLInstance.ToLower()))
                        return false;
                }
                foreach (SmObject db in targetDatabases)
                {
                    if (!sourceDatabases.Exists(p => p.Name.ToLower() == db.Name.ToLower() && ((SmSqlDb)p).SQLInstance.ToLower() == ((SmSqlDb)db).SQLInstance.ToLower()))
                        return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// This function gets all the databases which are mountable from the list of databases which are present in the commandlet
        /// The Ag and database combination is uniue
        /// The instance and database combination is unique
        /// </summary>
        private List<SmSqlDb> GetGaldalorManagedDBs(SmGetMigratableResourcesResponse migratableResources, SmDiscoverResourcesResponse discoverResoucesResponse)
        {
            // Collects databases from every operation result of every discovered resource.
            // Database targets are tested directly, and instance targets are expanded into their
            // Databases. An empty or null Resources list yields an empty result.
            List<SmSqlDb> databaseCollection = new List<SmSqlDb>();

            if (discoverResoucesResponse.Resources != null && discoverResoucesResponse.Resources.Count > 0)
            {
                foreach (SmResourceResult rResult in discoverResoucesResponse.Resources)
                {
                    foreach (SmObjectOperationResult ooResult in rResult.OperationResults)
                    {
                        // Type names are compared ignoring case under the current culture.
                        if (ooResult.Target.Type.Equals("SQL Database", StringComparison.CurrentCultureIgnoreCase))
                        {
                            SmSqlDb databaseDb = null;

                            databaseDb = (SmSqlDb)ooResult.Target;
                            // A database is kept only if some migratable resource has the same
                            // SQLInstance and Name, ignoring case. Casting p requires every
                            // migratable resource to be an SmSqlDb.
                            if (migratableResources.MigratableResources.Exists(p => ((SmSqlDb)p).SQLInstance.ToLower() == databaseDb.SQLInstance.ToLower() && ((SmObject)(SmSqlDb)p).Name.ToLower() == ((SmObject)databaseDb).Name.ToLower()))
                            {
                                databaseCollection.Add(databaseDb);
                            }
                        }

                        // Not an else branch: a target is tested against both type names, although
                        // a single Type string can match at most one of them.
                        if (ooResult.Target.Type.Equals("SQL Instance", StringComparison.CurrentCultureIgnoreCase))
                        {
                            SmSQLServerInstance instance = null;
                            instance = (SmSQLServerInstance)ooResult.Target;
                            // Each database under a discovered instance goes through the same
                            // instance-plus-name test as a directly discovered database.
                            foreach (SmSqlDb databaseDb in instance.Databases)
                            {
                                if (migratableResources.MigratableResources.Exists(p => ((SmSqlDb)p).SQLInstance.ToLower() == databaseDb.SQLInstance.ToLower() && ((SmObject)(SmSqlDb)p).Name.ToLower() == ((SmObject)databaseDb).Name.ToLower()))
                                {
                                    databaseCollection.Add(databaseDb);
                                }
                            }
                        }
                    }
                }
            }
            return databaseCollection;
        }

        /// <summary>
        /// This method discovers all the resources present on host
        /// </summary>
        private SmDiscoverResourcesResponse GetSqlDiscoveredResouces(SmAuth smAut, bool bPerformClusterDiscovery)
        {
            LogManager.Log(eLogLevel.Info, "GetSqlDiscoveredResouces Start");

            SmDiscoverResourcesResponse discoverResoucesResponse = new SmDiscoverResourcesResponse();
            SmDiscoverResourcesRequest discoverResourceRequest = new SmDiscoverResourcesRequest();
            // The caller's credentials go on the request's operation context so the discovery
            // workflow runs with them.
            discoverResourceRequest.UserOperationContext.User.Auth = smAut;
            string sClusterName = string.Empty;
            //Add SQl DiscoverResourceInfo
            discoverResourceRequest.ResourceInfo.Add(new SmDiscoverResourceInfo() { PluginCode = SmPluginCode.SMSQL });
            // Defaults to the local DNS host name; cluster discovery below replaces it with the
            // cluster name.
            discoverResourceRequest.HostEx.HostName = Dns.GetHostName();
            if (bPerformClusterDiscovery)
            {
                // SMOHelper.IsClusterNode reports whether this machine is a cluster node and gives
                // the cluster name through its out parameter.
                if (SMOHelper.IsClusterNode(out sClusterName))
                    discoverResourceRequest.HostEx.HostName = sClusterName;
                else
                {
                    // Cluster discovery was requested on a non-clustered host. The response
                    // returns with a new SMResult, and no discovery workflow is run.
                    discoverResoucesResponse.Result = new SMResult();
                    LogManager.Log(eLogLevel.Info, "GetSqlDiscoveredResouces Failed : This host is not part of cluster");
                    return discoverResoucesResponse; ;
                }
            }
            SqlDiscoveryWorkflow discoveryWf = new SqlDiscoveryWorkflow();
            // The workflow returns one SmResourceResult for the request, added as the response's
            // single resource entry.
            SmResourceResult rresult = discoveryWf.DiscoverResource(discoverResourceRequest);
            discoverResoucesResponse.Resources.Add(rresult);
            // update response object with result from  workflow
            discoverResoucesResponse.Result = discoveryWf.Error ?? new SMResult();

            LogManager.Log(eLogLevel.Info, "GetSqlDiscoveredResouces End");
            return discoverResoucesResponse;
        }

        /// <summary>
        /// This methodcreates a list of protection groups from the input commandlet which are to be created
        /// </summary>
        private List<SmProtectionGroup> GetProtectionGroups(Dictionary<string, List<object>> jobList, SmDiscoverResourcesResponse discoverResoucesResponse)
        {
            // Shared accumulator: GetProtectionGroupFromJob adds to it, and removes again, once
            // per job.
            List<SmProtectionGroup> proposedDatasetPolicies = new List<SmProtectionGroup>();
            string commandletToBeParsed = null;

            foreach (System.Collections.Generic.KeyValuePair<string, List<object>> job in jobList)
            {
                // The dictionary key picks how each value is cast. A key containing "sql" in any
                // case holds SMO Agent Jobs, and otherwise a key containing "windows" holds Task
                // Scheduler tasks. A key containing both words is handled as SQL, and keys with
                // neither are ignored.
                if (job.Key.ToLower().Contains("SQL".ToLower()))
                {
                    if (job.Value != null)
                    {
                        foreach (object sqlJob in job.Value)
                        {
                            // Only the first job step's command is parsed; any later steps are not
                            // read.
                            commandletToBeParsed = ((Job)(sqlJob)).JobSteps[0].Command;
                            GetProtectionGroupFromJob(discoverResoucesResponse, commandletToBeParsed, proposedDatasetPolicies, sqlJob, job.Key);
                        }
                    }
                }
                else if (job.Key.ToLower().Contains("WINDOWS".ToLower()))
                {
                    if (job.Value != null)
                    {
                        foreach (object windowsJob in job.Value)
                        {
                            // Tasks without any action or with a null trigger collection are
                            // skipped before their first action is read.
                            if (((Microsoft.Win32.TaskScheduler.Task)(windowsJob)).Definition.Actions != null && ((Microsoft.Win32.TaskScheduler.Task)(windowsJob)).Definition.Actions.Count > 0 &&
                                 ((Microsoft.Win32.TaskScheduler.Task)(windowsJob)).Definition.Triggers != null)
                            {
                                // The action's string form is parsed as the command text.
                                commandletToBeParsed = ((Microsoft.Win32.TaskScheduler.Task)(windowsJob)).Definition.Actions[0].ToString();
                                // The dictionary key is passed on as the job type used by
                                // GetPoliciesFromJob.
                                GetProtectionGroupFromJob(discoverResoucesResponse, commandletToBeParsed, proposedDatasetPolicies, windowsJob, job.Key);
                            }
                        }
                    }
                }
            }

            return proposedDatasetPolicies;
        }

        /// <summary>
        /// This method reads a command and constructs a dataset and its policies out of it, also created the schedules from the task ancd sql job objects to be critagorized in the policy 
        /// to be used during migation
        /// </summary>
        private void GetProtectionGroupFromJob(SmDiscoverResourcesResponse discoverResoucesResponse, string commanletTobeParced, List<SmProtectionGroup> proposedDatasetPolicies, object Job, string JobType)
        {
            LogManager.Log(eLogLevel.Info, "GetBackupProtectionGroup Start");
            LogManager.Log(eLogLevel.Info, string.Format("Commandlet to be parsed {0}", commanletTobeParced));
            LogManager.Log(eLogLevel.Info, string.Format("Job Type={0}", JobType));
            // The same token array feeds both the dataset builder and the policy builder below.
            string[] tokenisedBackupCommand = GetCommandTokenValueForBackupCommands(commanletTobeParced);
            SmPolicy policy = null;
            SmProtectionGroup proposedProtectionGroup = null;

            // Both switch spellings are tested on lowercased text, because "-availabilitygroup"
            // does not contain "-ag". Commands with neither switch go to the non-AG dataset
            // builder.
            if (!commanletTobeParced.ToLower().Contains("-ag") && !commanletTobeParced.ToLower().Contains("-AvailabilityGroup".ToLower()))
            {
                proposedProtectionGroup = GetDatasetFromJob(tokenisedBackupCommand, discoverResoucesResponse);
            }
            else
            {
                proposedProtectionGroup = GetDatasetFromAGJob(tokenisedBackupCommand, discoverResoucesResponse);
            }

            // No dataset could be built from this command, so nothing is added to the list.
            if (proposedProtectionGroup == null)
                return;
            if (proposedProtectionGroup.Policies == null)
                proposedProtectionGroup.Policies = new List<SmPolicy>();

            // Only a dataset with a non-empty Description is kept. Otherwise the method only logs
            // and ends.
            if (!string.IsNullOrEmpty(proposedProtectionGroup.Description))
            {
                // The group is added before schedules are read, so that it can be taken out again
                // if the job yields no usable schedule.
                proposedDatasetPolicies.Add(proposedProtectionGroup);
                // here we have created a dataset with an entity of type SmGetMigratableResourcesResponse. Now we need to go genearte policy which contains the entity of SmPolicy.
                policy = GetPoliciesFromJob(tokenisedBackupCommand, JobType);


                List<SmSchedule> smScheduleData = GetSmScheduleFromWindowsAndSqlJobs(Job);
                // Every trigger or schedule may be skipped, for example weekly intervals above one
                // week or monthly day-of-week rules, or there may be none. In that case the whole
                // group is dropped.
                if (smScheduleData.Count == 0)
                {
                    proposedDatasetPolicies.Remove(proposedProtectionGroup);
                    return;
                }
                // With exactly one schedule, the policy from GetPoliciesFromJob is used as is.
                if (smScheduleData.Count == 1)
                {
                    policy.Schedule = smScheduleData[0];
                    proposedProtectionGroup.Policies.Add(policy);
                }
                else
                {
                    // With several schedules, one new SmBackupPolicy is built per schedule from
                    // the parsed policy's settings, and the parsed policy itself is not added.
                    // Three Agent schedules, for example, give three policies that differ only in
                    // schedule.
                    List<SmPolicy> backupPolicyList = new List<SmPolicy>();
                    foreach (SmSchedule smSchedule in smScheduleData)
                    {
                        SmBackupPolicy bspolicy = new SmBackupPolicy();

                        bspolicy.AppPolicies = policy.AppPolicies;
                        bspolicy.Description = policy.Description;
                        bspolicy.PolicyType = policy.PolicyType;
                        // These casts require GetPoliciesFromJob to return an SmBackupPolicy
                        // whenever a job has more than one schedule.
                        bspolicy.ApplyRetention = ((SmBackupPolicy)policy).ApplyRetention;
                        bspolicy.ApplySnapvaultUpdate = ((SmBackupPolicy)policy).ApplySnapvaultUpdate;
                        bspolicy.RetentionCount = ((SmBackupPolicy)policy).RetentionCount;
                        bspolicy.RetentionDays = ((SmBackupPolicy)policy).RetentionDays;
                        bspolicy.SnapVaultLabel = ((SmBackupPolicy)policy).SnapVaultLabel;
                        bspolicy.ApplySnapMirrorUpdate = ((SmBackupPolicy)policy).ApplySnapMirrorUpdate;
                        bspolicy.PluginPolicyType = ((SmBackupPolicy)policy).PluginPolicyType;
                        bspolicy.PostScriptArguments = ((SmBackupPolicy)policy).PostScriptArguments;
                        bspolicy.PostScriptPath = ((SmBackupPolicy)policy).PostScriptPath;
                        bspolicy.PreScriptArguments = ((SmBackupPolicy)policy).PreScriptArguments;
                        // Each generated policy has an empty Name.
                        bspolicy.Name = String.Empty;
                        // A fresh SmSchedule is filled by copySchedule, so each generated policy
                        // owns its own schedule object rather than one from the list.
                        bspolicy.Schedule = new SmSchedule();
                        copySchedule(bspolicy.Schedule, smSchedule);
                        backupPolicyList.Add(bspolicy);
                    }
                    proposedProtectionGroup.Policies.AddRange(backupPolicyList);
                }
            }

            LogManager.Log(eLogLevel.Info, "GetBackupProtectionGroup End");
        }
        /// <summary>
        /// Copies schedule settings field by field from smSchedule into newSchedule; the caller
        /// creates newSchedule.
        /// </summary>
        private void copySchedule(SmSchedule newSchedule, SmSchedule smSchedule)
        {
            newSchedule.IntervalDuration = smSchedule.IntervalDuration;
            newSchedule.DaysInterval = smSchedule.DaysInterval;
            newSchedule.DaysOfTheWeek = smSchedule.DaysOfTheWeek;
            newSchedule.DaysoftheMonth = smSchedule.DaysoftheMonth;
            newSchedule.EndTime = smSchedule.EndTime;
            newSchedule.MonthsofTheYear = smSchedule.MonthsofTheYear;
            newSchedule.RepeatTask_Every_Hour = smSchedule.RepeatTask_Every_Hour;
            newSchedule.StartTime = smSchedule.StartTime;
            newSchedule.SchedulerType = smSchedule.SchedulerType;
            newSchedule.LocalScheduler = smSchedule.LocalScheduler;
            newSchedule.AppType = smSchedule.AppType;
            newSchedule.SchedulerSQLInstance = smSchedule.SchedulerSQLInstance;
            newSchedule.IntervalDuration = smSchedule.IntervalDuration;
            newSchedule.MonthlyFrequency = smSchedule.MonthlyFrequency;
        }


        /// <summary>
        /// This method gets the schedules from sql jobs or windows sql tasks
        /// </summary>
        private List<SmSchedule> GetSmScheduleFromWindowsAndSqlJobs(object backupJob)
        {
            LogManager.Log(eLogLevel.Info, "GetSMScheduleFromWindowsAndSqlJobs Start");
            // The job kind is chosen from the last segment of the runtime type name. "Task" in any
            // case means a Task Scheduler task, and every other type is cast to an SMO Agent Job.
            Type objectType = backupJob.GetType();
            string[] split = objectType.ToString().Split('.');
            string type = split[split.Length - 1];

            List<SmSchedule> smScheduleData = new List<SmSchedule>();
            if (type.ToLower() == "Task".ToLower())
            {
                Microsoft.Win32.TaskScheduler.Task windowsJob = (Microsoft.Win32.TaskScheduler.Task)backupJob;
                if (windowsJob.Definition.Triggers != null && windowsJob.Definition.Triggers.Count > 0)
                {
                    // Each trigger becomes at most one SmSchedule.
                    foreach (Microsoft.Win32.TaskScheduler.Trigger trigger in windowsJob.Definition.Triggers)
                    {
                        SmSchedule smSchedule = new SmSchedule();

                        // Time triggers map to Hourly with only their start and end boundaries.
                        // The repetition block below sits in the else branch, so it is not read
                        // for them.
                        if (TaskTriggerType.Time == trigger.TriggerType)
                        {
                            smSchedule.SchedulerType = SmSchedulerType.Hourly;
                            smSchedule.StartTime = trigger.StartBoundary;
                            smSchedule.EndTime = trigger.EndBoundary;
                        }
                        else
                        {
                            if (TaskTriggerType.Daily == trigger.TriggerType)
                            {
                                smSchedule.SchedulerType = SmSchedulerType.Daily;
                                smSchedule.StartTime = trigger.StartBoundary;
                                smSchedule.EndTime = trigger.EndBoundary;
                                // DaysInterval means every N days, for example 2 for every other
                                // day.
                                smSchedule.DaysInterval = Convert.ToInt16(((DailyTrigger)trigger).DaysInterval);
                            }
                            else if (TaskTriggerType.Weekly == trigger.TriggerType)
                            {
                                // The weekly trigger is cast once because its interval and days
                                // are read below.
                                WeeklyTrigger weeklyTrigger = (WeeklyTrigger)trigger;

                                //As we are not providing any options to specify number of weeks in the gui.
                                if (weeklyTrigger.WeeksInterval > 1)
                                {
                                    continue;
                                }

                                smSchedule.SchedulerType = SmSchedulerType.Weekly;
                                smSchedule.StartTime = trigger.StartBoundary;
                                smSchedule.EndTime = trigger.EndBoundary;
                                // The days flags are turned into text and their spaces removed.
                                // For example, "Monday, Friday" becomes "Monday,Friday".
                                smSchedule.DaysOfTheWeek = weeklyTrigger.DaysOfWeek.ToString();
                                smSchedule.DaysOfTheWeek = smSchedule.DaysOfTheWeek.Replace(" ", "");
                            }
                            else if (TaskTriggerType.Monthly == trigger.TriggerType ||
                                    TaskTriggerType.MonthlyDOW == trigger.TriggerType)
                            {
                                if (TaskTriggerType.Monthly == trigger.TriggerType)
                                {
                                    MonthlyTrigger monthlyTrigger = (MonthlyTrigger)trigger;

                                    smSchedule.SchedulerType = SmSchedulerType.Monthly;
                                    smSchedule.StartTime = trigger.StartBoundary;
                                    smSchedule.EndTime = trigger.EndBoundary;

                                    // The days of the month are joined with commas, so days 1 and
                                    // 15 give "1,15".
                                    smSchedule.DaysoftheMonth = EnumerableExtensions.AsDelimitedString(monthlyTrigger.DaysOfMonth.ToArray(), ",");
                                    //Ex: January, February
                                    smSchedule.MonthsofTheYear = monthlyTrigger.MonthsOfYear.ToString();
                                    // "AllMonths" is expanded into the twelve month names so later
                                    // code sees explicit months.
                                    if (smSchedule.MonthsofTheYear.Equals("AllMonths"))
                                    {
                                        smSchedule.MonthsofTheYear = "January,February,March,April,May,June,July,August,September,October,November,December";
                                    }
                                }
                                else if (TaskTriggerType.MonthlyDOW == trigger.TriggerType)
                                {
                                    // Monthly day-of-week triggers produce no schedule.
                                    continue;
                                }
                            }

                            // The repetition interval becomes IntervalDuration in minutes from its
                            // Hours and Minutes components. For example, an interval of 1 hour 30
                            // minutes gives 60 + 30 = 90.
                            if (trigger.Repetition.IsSet())
                            {
                                //Interval/Duration
                                int totalMinutes = 0;

                                totalMinutes += trigger.Repetition.Interval.Hours * 60;
                                totalMinutes += trigger.Repetition.Interval.Minutes;

                                smSchedule.IntervalDuration = totalMinutes;
                            }
                        }

                        // Task Scheduler schedules are marked with AppType false, whereas Agent
                        // schedules below use true.
                        smSchedule.AppType = false;
                        smSchedule.LocalScheduler = false;

                        smScheduleData.Add(smSchedule);
                    }
                }
            }
            else 
            //Sql Job
            {
                // Each Agent JobSchedule becomes at most one SmSchedule.
                Job sqlJob = (Job)backupJob;
                if (sqlJob.JobSchedules != null && sqlJob.JobSchedules.Count > 0)
                {
                    foreach(Microsoft.SqlServer.Management.Smo.Agent.JobSchedule jobSchedule in sqlJob.JobSchedules)
                    {
                        SmSchedule smSchedule = new SmSchedule();

                        // Start and end combine the active date's year, month and day with the
                        // active time of day, to the second.
                        smSchedule.StartTime = new System.DateTime(jobSchedule.ActiveStartDate.Year, jobSchedule.ActiveStartDate.Month, jobSchedule.ActiveStartDate.Day,
                                    jobSchedule.ActiveStartTimeOfDay.Hours, jobSchedule.ActiveStartTimeOfDay.Minutes, jobSchedule.ActiveStartTimeOfDay.Seconds);
                        smSchedule.EndTime = new System.DateTime(jobSchedule.ActiveEndDate.Year, jobSchedule.ActiveEndDate.Month, jobSchedule.ActiveEndDate.Day, jobSchedule.ActiveEndTimeOfDay.Hours, jobSchedule.ActiveEndTimeOfDay.Minutes, jobSchedule.ActiveEndTimeOfDay.Seconds);
                        // The schedule records the job's parent object name as the Id of its SQL
                        // instance.
                        smSchedule.SchedulerSQLInstance = new SmSQLServerInstance() { Id = sqlJob.Parent.Name };
                        smSchedule.AppType = true;
                        smSchedule.LocalScheduler = false;

                        // One-time Agent schedules map to Hourly and skip the sub-day interval
                        // handling below.
                        if (jobSchedule.FrequencyTypes == FrequencyTypes.OneTime)
                        {
                            smSchedule.SchedulerType = SmSchedulerType.Hourly;
                        }
                        else
                        {
                            if (jobSchedule.FrequencyTypes == FrequencyTypes.Daily)
                            {
                                smSchedule.SchedulerType = SmSchedulerType.Daily;
                                // For daily Agent schedules, FrequencyInterval is the every-N-days
                                // count, narrowed to short.
                                smSchedule.DaysInterval = (short)jobSchedule.FrequencyInterval;
                            }
                            else if (jobSchedule.FrequencyTypes == FrequencyTypes.Weekly)
                            {
                                // The type is set before the recurrence check, but a skipped
                                // schedule is never added.
                                smSchedule.SchedulerType = SmSchedulerType.Weekly;

                                if (jobSchedule.FrequencyRecurrenceFactor > 1)
                                {
                                    //We are not supporting more than on week interval, so we are skipping this date as part schedule.
                                    continue;
                                }
                                //|https://msdn.microsoft.com/en-us/library/ms175575.aspx|
                                string daysOfWeek = GetDaysofWeek(jobSchedule.FrequencyInterval);

                                // FrequencyInterval holds the weekly day bits here. GetDaysofWeek
                                // turns them into day names, and the spaces are removed to match
                                // the Task Scheduler format.
                                smSchedule.DaysOfTheWeek = daysOfWeek.Replace(" ", "");
                            }
                            else if(jobSchedule.FrequencyTypes == FrequencyTypes.Monthly)
                            {
                                smSchedule.SchedulerType = SmSchedulerType.Monthly;
                                // For monthly Agent schedules, FrequencyInterval is one day of the
                                // month, written with invariant culture, for example "15".
                                smSchedule.DaysoftheMonth = jobSchedule.FrequencyInterval.ToString(CultureInfo.InvariantCulture);
                                // The recurrence factor is the every-N-months count, for example 3
                                // for quarterly.
                                smSchedule.MonthlyFrequency = jobSchedule.FrequencyRecurrenceFactor;
                            } 
                            else if(jobSchedule.FrequencyTypes == FrequencyTypes.MonthlyRelative)
                            {
                                // Monthly relative schedules, such as the first Monday, produce no
                                // schedule.
                                continue;
                            }

                            // Hourly sub-day repetition sets both the hour count and its value in
                            // minutes. For example, every 2 hours gives RepeatTask_Every_Hour 2
                            // and IntervalDuration 120.
                            if (jobSchedule.FrequencySubDayTypes == FrequencySubDayTypes.Hour)
                            {
                                smSchedule.RepeatTask_Every_Hour = jobSchedule.FrequencySubDayInterval;
                                smSchedule.IntervalDuration = jobSchedule.FrequencySubDayInterval * 60;
                            }
                            else if (jobSchedule.FrequencySubDayTypes == FrequencySubDayTypes.Minute)
                            {
                                // Minute sub-day repetition stores the minutes directly; other
                                // sub-day types leave IntervalDuration unset.
                                smSchedule.IntervalDuration = jobSchedule.FrequencySubDayInterval;
                            }
                        }

                        // Frequency types not matched above are still added, with only the fields
                        // set before the branch.
                        smScheduleData.Add(smSchedule);
                    }
                }
            }

            // The list may be empty; GetProtectionGroupFromJob then drops the whole group.
            return smScheduleData;
        }
    }
}
