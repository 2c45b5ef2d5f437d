/*
 * Finds which SQL Server database backups on this host can be migrated, and lists the disabled SQL
 * Agent and Task Scheduler backup jobs. GetMigratableResources checks for the base registry entry
 * and runs cluster and host discovery. It then collects snapinfo paths from the local and cluster
 * registry paths and reads backup metadata grouped by backup name. That metadata is regrouped per
 * database, and only each database's newest backup is kept. Discovery results, instance lists,
 * backup metadata and the final response are cached in instance fields that are filled only while
 * null, so later calls reuse them. GetSqlCurrentGenEnabledJobs iterates _lstSqlServerInstances, so
 * it needs GetMigratableResources to have filled that list first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Agent;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using GaldaLor.SmSqlSMO;
using SmSqlSMO;
using SMCoreContracts;
using SMCoreContracts.Migration;
using SnapMgrContracts;
using SnapMgrHelper;

namespace GaldaLor.SnapManager.SmSqlMigrator
{
    /// <summary>
    /// To Get list of 
    /// 1. Migratable Backups 
    /// 2. Metadata on Resources on agent
    /// </summary>
    public partial class SqlMigrationManager
    {
        /// <summary>
        /// Errors are reported through response.Result rather than thrown, and any exception inside
        /// the try becomes a generic failure. The two early returns skip the final assignment to
        /// _smGetMigratableResourcesResponse, so only responses that reach the end are cached.
        /// </summary>
        public SmGetMigratableResourcesResponse GetMigratableResources(SmGetMigratableResourcesRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "GetMigratableResourcesy StartTime :" + DateTime.Now);
            SmGetMigratableResourcesResponse response = new SmGetMigratableResourcesResponse();
            response.Result = new SMResult();
            response.NonMigratableResources = new List<SmNonMigratableData>();
            response.MigratableResources = new List<SmObject>();


            LogUtility.WriteLog(eLogLevel.Verbose, "Inside GetMigratableResources");

            // A request without a job uses -1, and the same id is used both to set the log context
            // and to close the job file in the finally block.
            long jobId = request.Job != null ? request.Job.Id : -1;

            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Verbose, "GetMigratableResources start");

                SmCanMigrateResponse registryResponse = null;
                GetBaseSqlRegistry(out registryResponse);

                // With no migratable base product registry entry, nothing else is discovered. The
                // finally block still closes the job file on this return.
                if (registryResponse.Result._errorCode != (int)SmSQLCoreHelper.SM_ERROR.NoError)
                {
                    SmSqlHelper.ReturnErrorResult(response.Result, "GetMigratableBackups failed as can't find Migratable SMSQL Product Installed.");
                    return response;
                }

                //discover cluster resources
                if (_smDiscoverClusterResourcesResponse == null)
                    _smDiscoverClusterResourcesResponse = GetSqlDiscoveredResouces(request.UserOperationContext.User.Auth, true);

                //discover host resources
                if (_smDiscoverHostResourcesResponse == null)
                    _smDiscoverHostResourcesResponse = GetSqlDiscoveredResouces(request.UserOperationContext.User.Auth, false);

                // This and the neighbouring discovery steps run only while their field is null, so
                // discovery happens once per manager instance. GetHostAndClusterDiscoveryCombined
                // returns nothing, and the combined field read on the next lines is the result it
                // leaves behind.
                if (_smDiscoverClusterAndHstResourcesResponse == null)
                    GetHostAndClusterDiscoveryCombined();

                if (_lstSqlServerInstances == null)
                    _lstSqlServerInstances = GetAllSqlServerInstancesOnthisHost(_smDiscoverClusterAndHstResourcesResponse);

                // An empty instance list ends the call with an error before any registry or
                // snapinfo work is done.
                if (_lstSqlServerInstances.Count == 0)
                {
                    SmSqlHelper.ReturnErrorResult(response.Result, "GetMigratableResources failed as No sql Server instance found on the Host");
                    return response;
                }

                // FCI instances are picked out of the full discovered instance list and cached
                // alongside it.
                if (_lstFCIInstances == null)
                    _lstFCIInstances = GetAllFCIInstnaces(_lstSqlServerInstances);

                // Local snapinfo paths may come back null. That is handled below when cluster
                // paths are merged and again in GetBackupNameWithBackupMetadataList.
                List<string> sqlSnapInfoPaths = GetSnapInfoPaths(RegistryPath);

                // This reuses registryResponse as the out target and overwrites the earlier
                // check's result. Only a non-null key matters here.
                RegistryKey baseClusterSqlRegistry = GetBaseClusterSqlRegistry(out registryResponse);

                if (baseClusterSqlRegistry != null)
                {
                    List<string> clustersnapInfopaths = GetSnapInfoPaths(ClusterRegistryPath);
                    // A null local list is replaced by an empty one so cluster paths can be
                    // appended. For example, local null and cluster [A, B] gives [A, B].
                    if (sqlSnapInfoPaths == null)
                        sqlSnapInfoPaths = new List<string>();
                    if (clustersnapInfopaths != null)
                        sqlSnapInfoPaths.AddRange(clustersnapInfopaths);
                }

                //Dictionary of backup Name and its BackupMetadata by referring to snapinfo file from Registry Key
                if (_dicbackupNameBackupMetadatas == null)
                    _dicbackupNameBackupMetadatas = GetBackupNameWithBackupMetadataList(sqlSnapInfoPaths, request.UserOperationContext.User.Auth);

                //Get Backup per DBs based on backupName--Backupmetadata found to above step
                Dictionary<string, List<SMSQLBackupMetadata>> dicBackupmetadata = GetDBBackupMetadataList(_dicbackupNameBackupMetadatas);
                // This holds one entry per "Instance\Database" key and stays null only when the
                // regrouped dictionary is null.
                Dictionary<string, SMSQLBackupMetadata> dicdbBackupmetadata = null;

                //Take the last backup per DB
                if (dicBackupmetadata != null)
                {
                    dicdbBackupmetadata = new Dictionary<string, SMSQLBackupMetadata>();
                    foreach (System.Collections.Generic.KeyValuePair<string, List<SMSQLBackupMetadata>> pair in dicBackupmetadata)
                    {
                        // First() yields the newest backup because GetDBBackupMetadataList sorts
                        // each list by backupTime in descending order. It never throws here, since
                        // every list is created with one element.
                        dicdbBackupmetadata.Add(pair.Key, pair.Value.First());
                    }
                }
                if (dicdbBackupmetadata != null)
                {
                    // Each newest backup becomes an SmObject through Transform, and later steps
                    // cast these objects to SmSqlDb.
                    response.MigratableResources = (dicdbBackupmetadata.Values.ToList().Select(dbMetadata => dbMetadata.Transform())).ToList();

                    //BugId:1072528 If a host is decommissioned , no need to show the associated details
                    List<SmObject> HostDecommisssiondbs = response.MigratableResources.FindAll(p => !_lstSqlServerInstances.Exists(Q => Q.Name.ToLower() == ((SmSqlDb)p).SQLInstance.ToLower())).ToList();
                    // Databases are split by whether their SQLInstance matches a discovered
                    // instance name, ignoring case, so "HOST\INST1" matches "host\inst1". The
                    // non-matching half was captured just above; only the matching half stays
                    // migratable.
                    response.MigratableResources = response.MigratableResources.FindAll(p => _lstSqlServerInstances.Exists(Q => Q.Name.ToLower() == ((SmSqlDb)p).SQLInstance.ToLower())).ToList();

                    //List of all SQl DB InstanceName which are deleted but the Backup is still present
                    _deletedInstances = HostDecommisssiondbs.Select(p => ((SmSqlDb)p).SQLInstance).ToList<string>();
                    // One entry is added per non-matching database rather than per instance. Three
                    // backed-up databases of a removed INST2 give three identical INST2 entries.
                    response.NonMigratableResources = new List<SmNonMigratableData>();

                    foreach (string deletedinstance in _deletedInstances)
                    {
                        var nonMigratableData = new SmNonMigratableData();
                        nonMigratableData.Name = deletedinstance;
                        nonMigratableData.FailureReason = deletedinstance + " being deleted.";
                        nonMigratableData.Description = "Backups of the DB's of instance " + deletedinstance;
                        response.NonMigratableResources.Add(nonMigratableData);
                    }

                    // These checks run over the newest backup of every database, including
                    // databases of instances that were just filtered out. A DbSqlVersion of 9 or
                    // less trips the error below. A non-numeric value makes int.Parse throw, which
                    // the catch turns into a generic failure.
                    bool lowerVersionSqlDbExists = dicdbBackupmetadata.Values.ToList().Exists(p => p.DbMetadatalList.Exists(q => int.Parse(q.DbSqlVersion) <= 9));
                    // A null clone level counts as not cloned. Any parsed value of 1 or more marks
                    // the host as having cloned databases.
                    bool clonedDbExists = dicdbBackupmetadata.Values.ToList().Exists(p => p.DbMetadatalList.Exists(q => q.DbCloneLevel != null && int.Parse(q.DbCloneLevel) >= 1));

                    // The cloned check is applied first and the version check second, and both can
                    // fire in one call.
                    if (clonedDbExists)
                        SmSqlHelper.ReturnErrorResult(response.Result, "GetMigratableResources failed as Host contains Cloned DBs");

                    if (lowerVersionSqlDbExists)
                        SmSqlHelper.ReturnErrorResult(response.Result, "GetMigratableResources failed as Host contains DBs of sql server 2005 or lower version");
                }
                // Log directory validation runs only when no earlier error was set, including the
                // case where no backup metadata existed at all.
                if (response.Result._errorCode == (int)SmSQLCoreHelper.SM_ERROR.NoError)
                {
                    // Instance names are collected without duplicates using exact, case-sensitive
                    // comparison, so two databases on INST1 add INST1 once.
                    List<string> listOfUniqueInstancesWithSnapshotEntries = new List<string>();
                    if (response.MigratableResources != null && response.MigratableResources.Count > 0)
                    {
                        LogManager.Log(eLogLevel.Verbose, "List of Databases which are available for Migration");
                        foreach (var migratableResource in response.MigratableResources)
                        {
                            var db = (SmSqlDb)migratableResource;
                            if (db != null)
                            {
                                LogManager.Log(eLogLevel.Verbose, (db.SQLInstance + "\\" + db.Name));
                                if (!listOfUniqueInstancesWithSnapshotEntries.Exists(p => p == db.SQLInstance))
                                {
                                    listOfUniqueInstancesWithSnapshotEntries.Add(db.SQLInstance);
                                }
                            }
                        }

                        // An empty string means every relevant instance has a usable log
                        // directory. Any other text becomes the error result.
                        string logPathErrorMessage = ValidateLogDirectoryPathConfiguration(listOfUniqueInstancesWithSnapshotEntries, request);
                        if (!string.IsNullOrEmpty(logPathErrorMessage))
                        {
                            LogManager.Log(eLogLevel.Verbose, logPathErrorMessage);
                            SmSqlHelper.ReturnErrorResult(response.Result, logPathErrorMessage);
                        }
                    }
                    else
                    {
                        LogManager.Log(eLogLevel.Verbose, "No Databases are available for Migration");
                    }
                }

                // When nothing is migratable, the code looks for an FCI whose Owner equals this
                // machine's DNS host name. If none is found it sets the message to the literal
                // "FCI" and leaves the error code unchanged.
                if (response.MigratableResources.Count == 0)
                {
                    if (_lstFCIInstances != null)
                    {
                        bool bfciPresent = false;
                        foreach (SmSQLServerInstance instance in _lstFCIInstances)
                        {
                            if (instance.Owner == Dns.GetHostName())
                            {
                                bfciPresent = true;
                                break;
                            }
                        }
                        if (!bfciPresent)
                            response.Result._message = "FCI";
                    }
                }
            }
            catch (Exception e)
            {
                // Parse failures, discovery failures and snapinfo read failures all end up here as
                // one generic error after the exception is logged.
                SmSqlHelper.LogExceptionMessage(e);
                SmSqlHelper.ReturnErrorResult(response.Result, "GetMigratableResources failed");
            }
            finally
            {
                // This runs on the early returns too, so the job log file is always closed for
                // jobId.
                LogManager.Log(eLogLevel.Verbose, "GetMigratableResources Done");
                LogUtility.CloseJobFile(jobId);
            }
            // The response is cached even when it carries the generic failure from the catch
            // block.
            _smGetMigratableResourcesResponse = response;
            return response;
        }

        #region FetchSchedules

        /// <summary>
        /// Builds one message listing every relevant instance whose log directory is missing from
        /// the configured dictionary or absent on disk, and returns an empty string when none fail.
        /// With INST1 and INST2 failing, the result is the fixed prefix followed by " INST1 &amp;
        /// INST2 .". There is a space before the period because only the final ampersand is
        /// trimmed.
        /// </summary>
        private string ValidateLogDirectoryPathConfiguration(List<string> sqlInstancesWithMigratableDBs, SmMigrationRequest request)
        {
            string errorString = string.Empty;

            //Get LogDirectoryPath Configured in Registry and compare them
            //if absent , fail this on behalf of instances
            //For Recovery we need LogDirectoryPath
            Dictionary<string, string> logDirectoryDictionary = SmSqlHelper.GetLogDirectoryPath(request);
            foreach (string smsqlInstance in sqlInstancesWithMigratableDBs)
            {
                // Instances found in neither the discovered instance list nor the FCI list are
                // skipped, so they never produce an error.
                if (!_lstSqlServerInstances.Exists(P => P.Name.ToLower() == smsqlInstance.ToLower()) && !_lstFCIInstances.Exists(P => P.Name.ToLower() == smsqlInstance.ToLower()))
                {
                    continue;
                }
                // The dictionary lookup uses the name as reduced by SmSqlHelper.ExtractName, so
                // the dictionary keys must use that same form. The full instance name is still the
                // one written into the message.
                string inInstanceNameWithoutHostName = SmSqlHelper.ExtractName(smsqlInstance, false);
                if (!logDirectoryDictionary.Keys.Contains(inInstanceNameWithoutHostName))
                {
                    if (string.IsNullOrEmpty(errorString))
                        errorString = "Log Directory Path not set or not present for  Instance";
                    errorString = errorString + " " + smsqlInstance + " &";
                }
                else
                {
                    string logDirectoryPath = string.Empty;
                    if (logDirectoryDictionary.Keys.Contains(inInstanceNameWithoutHostName))
                        logDirectoryPath = logDirectoryDictionary[inInstanceNameWithoutHostName];
                    // A configured but empty path fails here as well, because Directory.Exists
                    // returns false for an empty string.
                    if (!Directory.Exists(logDirectoryPath) || string.IsNullOrWhiteSpace(logDirectoryPath))
                    {
                        if (string.IsNullOrEmpty(errorString))
                            errorString = "Log Directory Path not set or not present for  Instance";
                        errorString = errorString + " " + smsqlInstance + " &";
                    }
                }
            }
            if (!string.IsNullOrEmpty(errorString))
            {
                // Only the trailing ampersand is removed, and a period is appended after the
                // remaining space.
                if (errorString.EndsWith("&"))
                    errorString = errorString.Substring(0, errorString.Length - 1);
                errorString += ".";
            }

            return errorString;
        }

        /// <summary>
        /// Connects to each discovered instance through SmoRestore and reads its SQL Agent jobs. It
        /// keeps only jobs that are disabled yet have a schedule and a step, and sorts them by the
        /// text of their first step's command. The result always has the three keys "SQLBACKUP",
        /// "SQLVERIFY" and "SQLBACKUPVERIFY", and any of their lists may be empty.
        /// </summary>
        private Dictionary<string, List<object>> GetSqlCurrentGenEnabledJobs(SmAuth userAuths)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "GetSqlCurrentGenEnabledJobs start");
            Dictionary<string, List<object>> sqlCurJobsList = new Dictionary<string, List<object>>();
            List<Object> lstSqlBackupCurrentGenSqlJobs = new List<object>();
            List<Object> lstSqlBackupVerifyCurrentGenSqlJobs = new List<object>();
            List<Object> lstSqlBackupVerificationCurrentGenSqlJobs = new List<object>();


            foreach (SmSQLServerInstance sqlInstance in _lstSqlServerInstances)
            {
                // Each instance has its own try, so an instance that cannot be reached is only
                // logged, its jobs are left out and the loop continues.
                try
                {
                    SmoRestore restore = new SmoRestore(sqlInstance.Name, userAuths);
                    Server sqlInstanceServer = restore.GetServer();


                    //Query Sql Agent Jobs
                    JobServer sqlJobServer = sqlInstanceServer.JobServer;
                    LogManager.Log(eLogLevel.Verbose, "Fetch jobs for Instance " + sqlInstance.Name);
                    LogManager.Log(eLogLevel.Verbose, "Job Found =" + sqlJobServer.Jobs.Count);

                    foreach (Job sqlagentJob in sqlJobServer.Jobs)
                    {
                        // Only disabled jobs that still have a schedule and at least one step are
                        // classified. All matching is substring matching on the lowercased first
                        // step command.
                        if (sqlagentJob.IsEnabled == false && sqlagentJob.HasSchedule == true && sqlagentJob.HasStep == true)
                        {
                            // Parsing Jobs
                            if (sqlagentJob.JobSteps != null &&
                            sqlagentJob.JobSteps.Count > 0 &&
                            sqlagentJob.JobSteps[0].Command != null &&
                            sqlagentJob.JobSteps[0].Command.ToLower().Contains("new-backup") &&
                            //COndition to check if its an SMSQL job 
                            sqlagentJob.JobSteps[0].Command.ToLower().Contains("smsqljoblauncher") &&
                            (sqlagentJob.JobSteps[0].Command.ToLower().Contains("-ver") || sqlagentJob.JobSteps[0].Command.ToLower().Contains("-verify"))
                            && !(sqlagentJob.JobSteps[0].Command.ToLower().Contains("-g "))
                            && !(sqlagentJob.JobSteps[0].Command.ToLower().Contains("-federatedgroups")))
                            {
                                // This branch must be tested before the plain backup branch,
                                // because any command it accepts would also pass that branch.
                                // Commands with "-g " or "-federatedgroups" are excluded. For
                                // example, "smsqljoblauncher new-backup -svr S1 -ver" lands in
                                // SQLBACKUPVERIFY.
                                lstSqlBackupVerifyCurrentGenSqlJobs.Add(sqlagentJob);
                                LogUtility.WriteLog(eLogLevel.Verbose, "SQL Backup With Verification JOB : " + sqlagentJob.JobSteps[0].Command);
                            }
                            else if (sqlagentJob.JobSteps != null && sqlagentJob.JobSteps.Count > 0 &&
                              sqlagentJob.JobSteps[0].Command != null &&
                              sqlagentJob.JobSteps[0].Command.ToLower().Contains("new-backup") &&
                              //COndition to check if its an SMSQL job
                              sqlagentJob.JobSteps[0].Command.ToLower().Contains("smsqljoblauncher")

                              && !(sqlagentJob.JobSteps[0].Command.ToLower().Contains("-g "))
                              && !(sqlagentJob.JobSteps[0].Command.ToLower().Contains("-federatedgroups"))
                              )
                            {
                                // A launcher new-backup command with no "-ver" text lands here,
                                // and group or federated-group commands are still excluded.
                                lstSqlBackupCurrentGenSqlJobs.Add(sqlagentJob);
                                LogUtility.WriteLog(eLogLevel.Verbose, "SQL Backup JOB : " + sqlagentJob.JobSteps[0].Command);
                            }
                            else if (sqlagentJob.JobSteps != null && sqlagentJob.JobSteps.Count > 0 &&
                              sqlagentJob.JobSteps[0].Command != null &&
                              sqlagentJob.JobSteps[0].Command.ToLower().Contains("verify-backup") &&
                             !(sqlagentJob.JobSteps[0].Command.ToLower().Contains("-g "))
                             && !(sqlagentJob.JobSteps[0].Command.ToLower().Contains("-federatedgroups")))
                            {
                                // Unlike the two branches above, a verify-backup command is
                                // accepted without the smsqljoblauncher text.
                                lstSqlBackupVerificationCurrentGenSqlJobs.Add(sqlagentJob);
                                LogUtility.WriteLog(eLogLevel.Verbose, "SQL Verification JOB : " + sqlagentJob.JobSteps[0].Command);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtility.WriteLog(eLogLevel.Verbose, "GetSqlCurrentGenEnabledJobs:Caugth Exception while processing Jobs for Sql Server " + sqlInstance.Name);
                    LogUtility.WriteLog(eLogLevel.Verbose, "GetSqlCurrentGenEnabledJobs Exception:" + e.Message);
                }
            }// End foreach(SmSQLServerInstance sqlInstance in _lstSqlServerInstances)

            sqlCurJobsList.Add("SQLBACKUP", lstSqlBackupCurrentGenSqlJobs);
            sqlCurJobsList.Add("SQLVERIFY", lstSqlBackupVerificationCurrentGenSqlJobs);
            sqlCurJobsList.Add("SQLBACKUPVERIFY", lstSqlBackupVerifyCurrentGenSqlJobs);

            LogUtility.WriteLog(eLogLevel.Verbose, "GetSqlCurrentGenEnabledJobs End");
            return sqlCurJobsList;
        }

        /// <summary>
        /// Runs cluster enumeration first so that its fciInstances are available to pass into the
        /// SMO instance enumeration for the host named by resolving "LocalHost". It then appends
        /// those FCI instances to the caller's list, so the list passed in is modified in place.
        /// </summary>
        private static void GetSqlInstancesNotDBs(SmAuth userAuths, List<SmSQLServerInstance> lstSqlserverInstances)
        {
            SqlDiscoveryWorkflow sqlDiscoveryWorkflow = new SqlDiscoveryWorkflow();
            sqlDiscoveryWorkflow.PerformClusterEnumeration(userAuths);
            SmoDb.EnumerateAllSqlInstances(Dns.GetHostEntry("LocalHost").HostName, userAuths, lstSqlserverInstances, sqlDiscoveryWorkflow.fciInstances);
            if (sqlDiscoveryWorkflow.fciInstances != null)
                lstSqlserverInstances.AddRange(sqlDiscoveryWorkflow.fciInstances);
        }

        /// <summary>
        /// Scans Task Scheduler on this machine for tasks whose names start with a letter or digit.
        /// It keeps disabled tasks that have actions and triggers and whose first action text
        /// contains smsqljoblauncher, then sorts them into the three buckets "WINDOWSBACKUP",
        /// "WINDOWSVERIFY" and "WINDOWSBACKUPVERIFY".
        /// </summary>
        private Dictionary<string, List<object>> GetWindowsSchedulerEnabledJobs()
        {
            LogManager.Log(eLogLevel.Verbose, "GetWindowsSchedulerEnabledJobs start");
            Dictionary<string, List<object>> windowsEnabledTasks = new Dictionary<string, List<object>>();
            string computerName = Dns.GetHostName();

            TaskService ts = new TaskService(computerName);
            Task[] lstTasks = ts.FindAllTasks(new Regex("^[a-zA-Z0-9]"));
            // Get ALL tasks


            int enabledTasksCount = lstTasks.Length;
            // This count covers every task matched by the name pattern, before the disabled and
            // launcher filters are applied.
            LogManager.Log(eLogLevel.Verbose, "Job Found in windows Scheduler =" + enabledTasksCount);

            List<Object> lstWindowsBackupEnabledJobs = new List<object>();
            List<Object> lstWindowsVerifyEnabledJobs = new List<object>();
            List<Object> lstWindowsBackupVerifyEnabledJobs = new List<object>();

            foreach (Task enabledTask in lstTasks)
            {
                if (enabledTask.Definition != null && enabledTask.Definition.Actions != null && enabledTask.Definition.Actions.Count > 0 && enabledTask.Definition.Triggers != null && !enabledTask.Enabled)
                {
                    // Only the text of the first action is examined, and the tests below compare
                    // it after lowercasing.
                    string taskArg = enabledTask.Definition.Actions[0].ToString();
                    if (taskArg.ToLower().Contains("smsqljoblauncher"))
                    {
                        if (taskArg.ToLower().Contains("new-backup"))
                        {
                            // The continue keeps a backup-with-verify task from also being added
                            // to the plain backup list below.
                            if (taskArg.ToLower().Contains("-ver") || taskArg.ToLower().Contains("-verify"))
                            {
                                lstWindowsBackupVerifyEnabledJobs.Add(enabledTask);
                                LogUtility.WriteLog(eLogLevel.Verbose, "Windows Scheduler Backup with Verify JOB : " + taskArg);
                                continue;
                            }
                        }

                        // Unlike the SQL Agent scan, tasks here are not excluded for "-g " or
                        // "-federatedgroups", while the smsqljoblauncher text is required for
                        // verify-backup tasks too.
                        if (taskArg.ToLower().Contains("new-backup"))
                        {
                            lstWindowsBackupEnabledJobs.Add(enabledTask);
                            LogUtility.WriteLog(eLogLevel.Verbose, "Windows Scheduler Backup JOB : " + taskArg);
                        }
                        else if (taskArg.ToLower().Contains("verify-backup"))
                        {
                            lstWindowsVerifyEnabledJobs.Add(enabledTask);
                            LogUtility.WriteLog(eLogLevel.Verbose, "Windows Scheduler Verification JOB : " + taskArg);
                        }
                    }
                }
            }

            windowsEnabledTasks.Add("WINDOWSBACKUP", lstWindowsBackupEnabledJobs);
            windowsEnabledTasks.Add("WINDOWSVERIFY", lstWindowsVerifyEnabledJobs);
            windowsEnabledTasks.Add("WINDOWSBACKUPVERIFY", lstWindowsBackupVerifyEnabledJobs);

            LogManager.Log(eLogLevel.Verbose, "GetWindowsSchedulerEnabledJobs End");
            return windowsEnabledTasks;
        }

        /// <summary>
        /// Returns the command parameter along with its tokens for"New-Backup" command
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public string[] GetCommandTokenValueForBackupCommands(string command)
        {
            // Drops everything up to and including the first "new-backup" (ignoring case) and
            // splits the rest at a space followed by a hyphen or an en dash. It keeps each segment
            // whose leading word appears in the token table, then re-prefixes it with "-". If svr
            // and d are known tokens, "... new-backup -svr S1 –d DB1 -zz 1" gives ["new-backup",
            // "-svr S1", "-d DB1"].
            LogUtility.WriteLog(eLogLevel.Verbose, "GetCommandTokenValueForBackupCommands Started.");
            //Provides the command tokens [i.e smsql cmd parameters
            string[,] ExistingStringWords = SmsqlScriptTokenProvider.getTokensForBackups();
            List<string> wordList = new List<string>();
            string[] seperator = new string[] { " –", " -" };

            command = command.Substring(command.IndexOf("new-backup", StringComparison.CurrentCultureIgnoreCase) + "new-backup".Length);

            string[] commandTokens = command.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
            // When only separators or nothing follows new-backup, null is returned instead of an
            // array.
            if (commandTokens.Length <= 0)
                return null;

            wordList.Add("new-backup");

            foreach (string aCommandToken in commandTokens)
            {
                string trimmedStr = aCommandToken.Trim();
                // The token name is the text before the index returned for a space. When that
                // index is not positive, the whole trimmed segment is treated as the name.
                int tempIndex = trimmedStr.FindIndex(' ');
                string commandToken;
                if (tempIndex > 0)
                    commandToken = trimmedStr.Substring(0, tempIndex);
                else
                    commandToken = trimmedStr;

                // Enumerating a two-dimensional array with foreach visits every cell row by row,
                // so a word in any column of the table counts as a known token.
                foreach (string tokenFromList in ExistingStringWords)
                {
                    if (tokenFromList.Equals(commandToken, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The whole segment, including its value, is kept, and whichever dash
                        // preceded it is normalised to a hyphen.
                        wordList.Add("-" + trimmedStr);
                        break;
                    }
                }
            }

            LogUtility.WriteLog(eLogLevel.Verbose, "GetCommandTokenValueForBackupCommands Completed.");
            return wordList.ToArray();
        }

        #endregion FetchSchedules

        #region Methods

        /// <summary>
        /// Constructs a dictionary of backupname and list of Backupmetadata when we say backupname we refer to unique name of SMSQL backup like __recent_ etc.
        /// snapInfoPathList -- list of all the backupname found in Registry
        /// auth -- authorisation to read from snapinfo file
        /// Dictionary key -- backupName
        /// Dictionary Value -- list of backup metadata for the backupname
        /// </summary>
        private Dictionary<string, List<SMSQLBackupMetadata>> GetBackupNameWithBackupMetadataList(List<string> snapInfoPathList, SmAuth auth)
        {
            // Each mapping string holds a snapinfo path and a snap directory separated by '|'.
            // Backups with no database entries are dropped, and a backup name whose backups are
            // all dropped is left out of the result.
            LogManager.Log(eLogLevel.Verbose, "GetBackupNameWithBackupMetadataList start");
            Dictionary<string, List<string>> registeredSqlBackupSLMMap = null;
            Dictionary<string, List<SMSQLBackupMetadata>> backupNameWithBackupMetadatas = new Dictionary<string, List<SMSQLBackupMetadata>>();


            if (snapInfoPathList != null && snapInfoPathList.Count > 0)
            {
                //BackupSML contains multiple paths of snapinfo file
                //construct the path to the nested SnapInfo(.smsapinfo) file & add them to a List
                //Each SnapInfo File corresponds to each backup
                registeredSqlBackupSLMMap = GetBackupSMLMap(snapInfoPathList);
            }

            if (registeredSqlBackupSLMMap != null && registeredSqlBackupSLMMap.Count > 0)
            {
                foreach (var item in registeredSqlBackupSLMMap)
                {
                    // These flags are set once per backup name, not per mapping string. After one
                    // path under a "__recent" directory is seen, later paths in the same group are
                    // also read with isRecent set and that directory name.
                    bool isRecent = false;
                    string recentBackup = string.Empty;
                    List<SMSQLBackupMetadata> backupMetadataList = new List<SMSQLBackupMetadata>();

                    foreach (string mappingStr in item.Value)
                    {
                        // A mapping without '|' makes the [1] lookup below throw, and the
                        // exception reaches the caller's catch. For example,
                        // "C:\SI\__recent_x\a|D:\snap" yields path "C:\SI\__recent_x\a" and
                        // directory "D:\snap".
                        string snapInfoPath = mappingStr.Split('|')[0];
                        string[] directories = snapInfoPath.Split('\\');
                        foreach (string directory in directories)
                        {
                            // The last path segment containing "__recent" wins if several do.
                            if (directory.Contains("__recent"))
                            {
                                recentBackup = directory;
                                isRecent = true;
                            }
                        }
                        SMSQLBackupMetadata backupMetadata = GetBackupMetadata(snapInfoPath, auth, isRecent, recentBackup);

                        //Since Each snapinfo file has the backup name and the backup metadata associated with it
                        if (backupMetadata != null)
                        {
                            // Each database entry is stamped with the snapinfo file it came from
                            // and the snap directory registered for it, so those values travel
                            // with it after regrouping.
                            foreach (SMSQLDatabaseMetadata databaseMetadata in backupMetadata.DbMetadatalList)
                            {
                                databaseMetadata.smlFilePath = snapInfoPath;
                                databaseMetadata.SnapDirectoryPathfromRegistory = mappingStr.Split('|')[1];
                            }
                            if (backupMetadata.DbMetadatalList != null && backupMetadata.DbMetadatalList.Count > 0)
                                backupMetadataList.Add(backupMetadata);
                        }
                    }

                    //Constructing Map of backup name & Backup metadata
                    if (backupMetadataList != null && backupMetadataList.Count > 0)
                        backupNameWithBackupMetadatas.Add(item.Key, backupMetadataList);
                }
            }
            LogManager.Log(eLogLevel.Verbose, "GetBackupNameWithBackupMetadataList End");
            return backupNameWithBackupMetadatas;
        }

        //Merge All the snapinfo for Each DataBase
        //Dictinary Key -- <InstanceName>"//"<Database name>
        //Value of Dictionary is <Backupmetadata> for each <Database>
        private Dictionary<string, List<SMSQLBackupMetadata>> GetDBBackupMetadataList(Dictionary<string, List<SMSQLBackupMetadata>> backup_backupMetadatas)
        {
            // Splits each multi-database backup into single-database copies keyed
            // "Instance\Database", skipping entries already marked Migrated, and sorts each key's
            // list newest first. If backup A at t1 holds DB1 and DB2 and backup B at t2 (later
            // than t1) holds DB1, the result is INST\DB1 = [B, A] and INST\DB2 = [A].
            LogManager.Log(eLogLevel.Verbose, "GetDBBackupMetadataList Started");
            var dbBackupMetadatas = new Dictionary<string, List<SMSQLBackupMetadata>>();
            List<SMSQLBackupMetadata> listBackupMetadata = null;
            foreach (var backup_backupMetadata in backup_backupMetadatas)
            {
                foreach (SMSQLBackupMetadata backupMetadata in backup_backupMetadata.Value)
                {
                    if (backupMetadata.DbMetadatalList != null && backupMetadata.DbMetadatalList.Count > 0)
                    {
                        foreach (SMSQLDatabaseMetadata dbMetadata in backupMetadata.DbMetadatalList)
                        {
                            if (!dbMetadata.Migrated)
                            {
                                // The drive and volume lists are copied into new lists per
                                // database copy. The other members, such as Volume_UUID_Mapping
                                // and pluginPolicy, are shared with the source backup object.
                                var MetadatawithDbMetadata = new SMSQLBackupMetadata()
                                {
                                    backupTime = backupMetadata.backupTime,
                                    DbMetadatalList = new List<SMSQLDatabaseMetadata>(),
                                    HostName = backupMetadata.HostName,
                                    RetentionLevel = backupMetadata.RetentionLevel,
                                    SnapShotName = backupMetadata.SnapShotName,
                                    VldDrivesList = new List<VldDrive>(backupMetadata.VldDrivesList),
                                    VolumeList = new List<Volume>(backupMetadata.VolumeList),
                                    pluginPolicy = backupMetadata.pluginPolicy,
                                    isArchieved = backupMetadata.isArchieved,
                                    Volume_UUID_Mapping = backupMetadata.Volume_UUID_Mapping
                                };
                                MetadatawithDbMetadata.DbMetadatalList.Clear();
                                MetadatawithDbMetadata.DbMetadatalList.Add(dbMetadata);
                                // Keys use the dictionary's default case-sensitive comparison, so
                                // instance or database names that differ only in case form
                                // separate groups.
                                var dbMetadataInstanceNameWithDbname = dbMetadata.InstanceName + "\\" + dbMetadata.DatabaseName;
                                if (dbBackupMetadatas.ContainsKey(dbMetadataInstanceNameWithDbname))
                                {
                                    listBackupMetadata = dbBackupMetadatas[dbMetadataInstanceNameWithDbname];
                                    listBackupMetadata.Add(MetadatawithDbMetadata);
                                }
                                else
                                {
                                    listBackupMetadata = new List<SMSQLBackupMetadata> { MetadatawithDbMetadata };
                                    dbBackupMetadatas.Add(dbMetadataInstanceNameWithDbname, listBackupMetadata);
                                }
                            }
                        }
                    }
                }
            }
            //Sort each DBBackupMetadataList based on the DateTime in Descending Order
            List<string> keys = dbBackupMetadatas.Keys.ToList();
            // The loop walks a snapshot of the keys because replacing a value through the indexer
            // while enumerating Keys would invalidate that enumeration. OrderByDescending is
            // stable, so backups with equal times keep the order in which they were added.
            foreach (var dbname in keys)
            {
                listBackupMetadata = dbBackupMetadatas[dbname];
                dbBackupMetadatas[dbname] = listBackupMetadata
                    .OrderByDescending(x => x.backupTime)
                    .ToList();
            }
            LogManager.Log(eLogLevel.Verbose, "GetDBBackupMetadataList End");
            return dbBackupMetadatas;
        }

        #endregion Methods
    }
}
