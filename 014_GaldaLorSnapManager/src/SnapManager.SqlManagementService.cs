/*
 * Implements the SQL Server plugin service that a central core calls for discovery, snapshot
 * quiesce and unquiesce, pre/post script variables, clone creation and deletion, schedule
 * policies, log collection, backup verification and repository migration. Most methods follow one
 * frame: take the job id from request.Job, or LogUtility.NONE when there is none, set the log job
 * context, hand the work to a workflow or manager class, turn any exception into an error on the
 * response's Result, and close the job log file in finally. Calls share state through the
 * SmSqlJobManager singleton, keyed by job id. Quiesce stores its backup manager in the job's
 * SmSqlContext under BACKUPMANAGER, and UnQuiesce and GetScriptEnvironmentVariables read it back.
 * For a given job, Quiesce must therefore complete before either of them. Most methods report
 * failures in the response they return rather than throwing to the caller.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using SnapMgrContracts;
using SMCoreContracts;
using SMCoreContracts.Logs;
using SnapMgrHelper;
using GaldaLor.SnapManager.Backup;
using System.ServiceModel.Web;
using GaldaLor.SnapManager.Schedule;
using GaldaLor.SnapManager.Clone;
using GaldaLor.SnapManager.Logs;
using GaldaLor.SnapManager.Repository;
using GaldaLor.SnapManager.Verify;
using System.Reflection;

namespace GaldaLor.SnapManager
{
    /// <summary>
    /// One class implements several service contracts, and each public method is an independent
    /// entry point. The class declares no fields of its own. State that must survive from one call
    /// to the next for the same job is kept in SmSqlJobManager.Instance and the SmSqlContext of the
    /// job it holds.
    /// </summary>
    [Serializable()]
    public class SqlManagementService : SqlServiceBase, ISmSqlPlugin, ISMPlugin, ISMCoreBase, IGetLogs, ISnapMgrCloneService, ISmServiceProvider, ISMPolicy, ISetLogSettings
    {
        #region Plugin interface implementation

        /// <summary>
        /// Return information about potential plugins available, e.g. available resource for each plugin
        /// </summary>
        /// <param name="request">Generic request object; typically defines power user credentials</param>
        /// <returns>information about the plugin and resource available</returns>
        public SmDiscoverPluginResponse DiscoverPlugin(SmDiscoverPluginRequest request)
        {
            // A request without a Job logs under LogUtility.NONE. The same jobId is passed to
            // SetJobContext and to CloseJobFile in finally, so the log file selected for this call
            // is closed on every exit path.
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            // initialize DiscoverPlugin response
            SmDiscoverPluginResponse response = new SmDiscoverPluginResponse();
            // The list is created before the try block. If discovery fails, the caller still gets
            // a non-null, empty Plugins list next to the error result.
            response.Plugins = new List<SmPluginInfo>();
            
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "DiscoverPlugin start");

                // create DiscoveyPlugin response object
                SmPluginInfo plugin = new SmPluginInfo();
                // The plugin describes itself with the SMSQL code and a fixed endpoint and port.
                // Its name, service name and description come from SmSqlHelper constants.
                plugin.PluginCode = SmPluginCode.SMSQL;
                plugin.EndpointURI = "http://localhost:809/SqlManagementService";
                plugin.Port = 809;
                plugin.Resources = new List<SmPluginResource>();
                plugin.PluginName = SmSqlHelper.SmPluginName;
                plugin.ServiceName = SmSqlHelper.ServiceName;
                plugin.Description = SmSqlHelper.ServiceDescription;
                // The install path is the base directory of the running application domain. The
                // version is read from the registry by the helper, and a failure there lands in
                // the catch below.
                plugin.InstallPath = AppDomain.CurrentDomain.BaseDirectory;
                plugin.PluginVersion = SmSqlHelper.GetPlugInVersionFromRegistry();

                // Three resource types are advertised in a fixed order: availability group,
                // instance, database.
                plugin.Resources.Add(new SmPluginResource() { ResourceType = "SQL Availability Group" });
                plugin.Resources.Add(new SmPluginResource() { ResourceType = "SQL Instance" });
                plugin.Resources.Add(new SmPluginResource() { ResourceType = "SQL Database" });

                // The plugin is added only after every property is set. An exception above
                // therefore leaves Plugins empty instead of holding a half-filled entry.
                response.Plugins.Add(plugin);
            }
            catch (Exception ex)
            {
                // The exception is logged, and an error is written into response.Result, which is
                // still the default object created with the response.
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, @"DiscoverPlugin failed to execute", LogUtility.NONE);
            }
            finally 
            {
                // The finally block runs after the normal return and after the catch, so the Done
                // entry and CloseJobFile happen exactly once per call.
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, @"DiscoverPlugin Done");
                LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        /// <summary>
        /// Return all available resources for this plugin.
        /// Note that each resource may not be discovered completely in the first pass; the desover operation has to return on a reasonable time span
        /// The caller is then responsible to check which objects do not have complete information yet and to request discovery again at a later time.
        /// </summary>
        /// <param name="request">Generic request object; typically defines power user credentials</param>
        /// <returns>List of available resources</returns>
        public SmDiscoverResourcesResponse DiscoverResources(SmDiscoverResourcesRequest request)
        {
            // Same job-id rule as DiscoverPlugin: without a Job the call logs under
            // LogUtility.NONE.
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            SmDiscoverResourcesResponse response = new SmDiscoverResourcesResponse();
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "DiscoverResources start");

                // Only the first ResourceInfo entry is checked for the SMSQL plugin code. A null
                // or empty list is rejected as well. The ArgumentException is caught below and
                // becomes an error result, not a thrown fault to the caller.
                if (request.ResourceInfo == null || request.ResourceInfo.Count == 0 || request.ResourceInfo[0].PluginCode != SmPluginCode.SMSQL)
                {
                    throw new ArgumentException("Wrong plug-in name");
                }

                // check to see if this is being called during a Backup (PRE or POST scripts), if so, return our discovered databases instead of re-discovering them...
                if (request.Job != null)
                {
                    // The presence of request.Job is taken to mean the call comes from inside a
                    // running job, for example its pre or post scripts.
                    LogUtility.WriteLog(eLogLevel.Verbose, "DiscoverResources called during backup");
                    SmSqlJobManager jobManager = SmSqlJobManager.Instance;
                    // If the job manager has no job registered under this id, the code falls
                    // through to a full discovery as if no job were given.
                    SmSqlRequest job = jobManager.GetSmSqlJob(request.Job.Id);
                    if (job != null)
                    {
                        // The objects already recorded on the job are returned as the operation
                        // results, so scripts see the same databases the job is working on.
                        SmResourceResult result = new SmResourceResult()
                        {
                            PluginCode = SmPluginCode.SMSQL,
                            OperationResults = job.SmSqlObjects
                        };
                        response.Resources.Add(result);
                        // A fresh SMResult marks success. Returning here still runs the finally
                        // block that closes the job log.
                        response.Result = new SMResult();
                        return response;
                    }
                }

                // ok, must be a Create Policy or Validate Policy request...continue on...
                SqlDiscoveryWorkflow sqlDiscoveryWorkflow = new SqlDiscoveryWorkflow();
                {
                    // A new workflow object is created per call. Its DiscoverResource result is
                    // added as the single resource entry of the response.
                    SmResourceResult result = sqlDiscoveryWorkflow.DiscoverResource(request);
                    response.Resources.Add(result);
                    // If the workflow recorded an Error, that becomes the response result even
                    // though a resource entry was added; otherwise a fresh SMResult marks success.
                    response.Result = sqlDiscoveryWorkflow.Error ?? new SMResult();
                }
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, @"DiscoverResources failed to execute", LogUtility.NONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, @"DiscoverResources Done");
                LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        /// <summary>
        /// Quiese all selected resources (or the environment as a whole with all resources) in preparation to a snapshot created for each of them.
        /// All backup outside the central framework needs to be stoped.
        /// </summary>
        /// <param name="request">Defines which request to quiese; could include metadata such as log backup interval for a database etc.</param>
        /// <returns>Failure or success information</returns>
        public SmQuiesceResponse Quiesce(SmQuiesceRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;
            SmQuiesceResponse response = new SmQuiesceResponse();
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "Quiesce start");

                // An empty resource list is reported as an error rather than thrown. If a job is
                // given, it is also removed from the job manager, so nothing is left registered
                // for a later UnQuiesce under that id.
                if (0 == request.Resources.Count)
                {
                    SmSqlHelper.ReturnErrorResult(response.Result, @"Quiesce has got no smObjects...", LogUtility.NONE);
                    if (request.Job != null)
                    {
                        SmSqlJobManager jobManager = SmSqlJobManager.Instance;
                        jobManager.RemoveJobFromList(request.Job.Id);
                    }
                    return response;
                }

                // This pass only logs. Targets that are not SmSqlDb, such as instances or
                // availability groups, are silently skipped here.
                SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, @"Quiesce requested for [{0}] databases...", request.Resources.Count);
                request.Resources.ForEach((sor) =>
                    {
                        SmSqlDb smSqlDb = sor.Target as SmSqlDb;
                        if (smSqlDb != null)
                        {
                            SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, @"Database: [{0}]", smSqlDb.SQLInstance + @"\" + smSqlDb.Name);
                        }
                    }
                );

                // for Quiesce, we should really only be passed 1 target object (could be a database, an instance or an Availability Group)
                SmSqlPolicy policy = request.Policy.AppPolicies.Find(p => p as SmSqlPolicy != null) as SmSqlPolicy;
                if (policy == null)
                {
                    throw new ArgumentException(@"Sql policy not found...");
                }

                // The factory picks the concrete backup manager from the request and the SQL
                // policy, and that manager carries out the quiesce.
                BackupManagerBase bkupMgr = BackupManagerBase.GetBackupManger(request, policy);
                // The results list is created here and passed in, so the backup manager fills the
                // response's list directly.
                response.QuiesceResults = new List<SmObjectOperationResult>();

                //call to backup manager, it will execute SQL backup workflow
                bkupMgr.Quiesce(request, response.QuiesceResults);

                // squirrel away the filled out results (i.e. BackupManager and SmSqlObjects) to the current job; we'll process them in the unquiesce...
                SmSqlRequest sqlRequest = SmSqlJobManager.Instance.GetSmSqlJob(request.Job.Id);
                if (sqlRequest == null)
                {
                    throw new NullReferenceException(@"Could not find SmSql request in the queue...");
                }
                // The same manager instance is stored for UnQuiesce and
                // GetScriptEnvironmentVariables to read later. A second Quiesce under the same job
                // id replaces the stored manager.
                sqlRequest.SmSqlContext[SmSqlHelper.BACKUPMANAGER] = bkupMgr;
                // Returning inside try still runs the finally block. The return at the end of the
                // method is reached only after the catch.
                return response;
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, @"Quiesce failed to execute", LogUtility.NONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, @"Quiesce Done");
                LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        /// <summary>
        /// UnQuiesce the resources that was quiesced before with the Quiesce operation
        /// </summary>
        /// <param name="request">Defines which resources should be unquiesed</param>
        public SmUnQuiesceResponse UnQuiesce(SmUnQuiesceRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            SmUnQuiesceResponse response = new SmUnQuiesceResponse();
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "UnQuiesce start");

                SmSqlJobManager jobManager = SmSqlJobManager.Instance;
                // The job is found by id in the shared job manager. It must be the same job that
                // Quiesce stored its backup manager on.
                SmSqlRequest sqlRequest = jobManager.GetSmSqlJob(request.Job.Id);

                if (null == sqlRequest)
                {
                    // A missing job raises InvalidOperationException, which the catch turns into
                    // the generic UnQuiesce error result.
                    throw new InvalidOperationException();
                }
                // This reads the backup manager that Quiesce placed under BACKUPMANAGER, so
                // unquiesce runs on the very object that did the quiesce.
                BackupManagerBase bkupMgr = (BackupManagerBase)sqlRequest.SmSqlContext[SmSqlHelper.BACKUPMANAGER];

                // This is logging only, as in Quiesce. Only SmSqlDb targets are written to the
                // log.
                SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, @"UnQuiesce requested for [{0}] databases...", request.Resources.Count);
                request.Resources.ForEach((sor) =>
                    {
                        SmSqlDb smSqlDb = sor.Target as SmSqlDb;
                        if (smSqlDb != null)
                        {
                            SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, @"Database: [{0}]", smSqlDb.SQLInstance + @"\" + smSqlDb.Name);
                        }
                    }
                );

                // If the manager throws, the next line is skipped and UnquiesceResults stays
                // unfilled, while the catch records the error.
                bkupMgr.UnQuiesce(request);

                // The request's resources are echoed back as the results. Their content is
                // whatever the backup manager left in them during UnQuiesce.
                response.UnquiesceResults.AddRange(request.Resources);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, @"UnQuiesce failed to execute", LogUtility.NONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, @"UnQuiesce Done");
                LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        /// <summary>
        /// Check if any conflicting jobs are currently running
        /// </summary>
        /// <param name="request">Request object</param>
        /// <returns>response object</returns>
        public SmCanExecuteResponse CanExecute(SmCanExecuteRequest request)
        {
            // The call is delegated completely. There is no job log context and no try block here,
            // so anything the job manager throws reaches the caller.
            return SmSqlJobManager.Instance.IsConflictingJobRunning(request);
        }

        /// <summary>
        /// Return the environment variables which should be available to pre- and post scripts during a live snapshot creation
        /// </summary>
        /// <param name="request">Defines the prepost scripts for which the env variables should be determined</param>
        /// <returns>A string list with the required env variables for the post scripts if any</returns>
        public SmGetScriptEnvironmentVariablesResponse GetScriptEnvironmentVariables(SmGetScriptEnvironmentVariablesRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            // initialize response object and numerate its Context object with request's Context object
            SmGetScriptEnvironmentVariablesResponse response = new SmGetScriptEnvironmentVariablesResponse();
            // Every block below writes into request.Context, the same context that is handed back
            // on the response.
            response.Context = request.Context;
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "GetScriptEnvironmentVariables start");

                SmSqlJobManager jobManager = SmSqlJobManager.Instance;
                SmSqlRequest sqlRequest = jobManager.GetSmSqlJob(request.Job.Id);
                // If there is no job or no recorded objects, the context is returned unchanged and
                // no error is set.
                if (sqlRequest == null || sqlRequest.SmSqlObjects == null)
                {
                    return response;
                }
                // Each recorded target is cast to SmSqlDb. The lists built below read Name,
                // SQLInstance and LogDirectory from these entries.
                List<SmSqlDb> smSqlObjects = sqlRequest.SmSqlObjects.Select(res => res.Target as SmSqlDb).ToList();

                #region Available Script Variables
                #region SQL_DATABASE
                // Each block runs only when the caller's context already contains that variable's
                // key, so the key works as a request for the value. Values are written as one
                // quoted string. For databases A and B, strResult becomes "A,B,", the last
                // character is removed, and the context gets "\"A,B\"".
                if (request.Context.Context.Data.Exists(x => x.Key == SmSqlHelper.CMD_VAR_SQL_DATABASE))
                {
                    string strResult = string.Empty;
                    smSqlObjects.ForEach(db => strResult += db.Name + @",");
                    request.Context[SmSqlHelper.CMD_VAR_SQL_DATABASE, Types._str] = "\"" + strResult.Remove(strResult.Length - 1, 1) + "\"";
                }
                #endregion
                #region SQL_INSTANCE
                if (request.Context.Context.Data.Exists(x => x.Key == SmSqlHelper.CMD_VAR_SQL_INSTNACE))
                {
                    string strResult = string.Empty;
                    // Instances are de-duplicated before joining. The += inside the lambda changes
                    // only the lambda's copy of the name. For instances I1, I1 and I2 this builds
                    // "I1,I2," and writes "\"I1,I2\"".
                    smSqlObjects.Select(db => db.SQLInstance).Distinct().ToList().ForEach(inst => strResult += (inst += @",") );
                    request.Context[SmSqlHelper.CMD_VAR_SQL_INSTNACE, Types._str] = "\"" + strResult.Remove(strResult.Length - 1, 1) + "\"";
                }
                #endregion
                #region SQL_TARGETDB
                // This value is written only if the caller asked for it and some other step of the
                // job already stored it in the job's SmSqlContext.
                if (request.Context.Context.Data.Exists(x => x.Key == SmSqlHelper.CMD_VAR_SQL_TARGETDB)
                    &&
                    sqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_SQL_TARGETDB))
                {
                    // The stored value is a list of strings, joined with commas and then stripped
                    // of the trailing comma, the same way as the database names.
                    List<string> targetDbs = sqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_TARGETDB] as List<string>;
                    string strResult = string.Empty;
                    targetDbs.ForEach(db => strResult += db + @",");
                    request.Context[SmSqlHelper.CMD_VAR_SQL_TARGETDB, Types._str] = "\"" + strResult.Remove(strResult.Length - 1, 1) + "\"";
                }
                #endregion
                #region SQL_TARGETINST
                if (request.Context.Context.Data.Exists(x => x.Key == SmSqlHelper.CMD_VAR_SQL_TARGETINST)
                    &&
                    sqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_SQL_TARGETINST))
                {
                    // A single stored value is wrapped in quotes as it is, with no joining.
                    request.Context[SmSqlHelper.CMD_VAR_SQL_TARGETINST, Types._str] = "\"" + sqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_TARGETINST] + "\"";
                }
                #endregion
                #region SQL_LOGDIRECTORY
                if (request.Context.Context.Data.Exists(x => x.Key == SmSqlHelper.CMD_VAR_SQL_LOGDIRECTORY))
                {
                    // A log directory stored on the job takes precedence over the per-database
                    // LogDirectory values.
                    if (sqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_SQL_LOGDIRECTORY))
                    {
                        request.Context[SmSqlHelper.CMD_VAR_SQL_LOGDIRECTORY, Types._str] = "\"" + sqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_LOGDIRECTORY] + "\"";
                    }
                    else
                    {
                        string strResult = string.Empty;
                        // Without a stored value, the distinct log directories of the recorded
                        // databases are joined. Two databases sharing one directory give a single
                        // entry.
                        smSqlObjects.Select(db => db.LogDirectory).Distinct().ToList().ForEach(dir => strResult += (dir += @",") );
                        request.Context[SmSqlHelper.CMD_VAR_SQL_LOGDIRECTORY, Types._str] = "\"" + strResult.Remove(strResult.Length - 1, 1) + "\"";
                    }
                }
                #endregion
                #region SQL_BACKUPNAME
                // The backup name, like the values below, is copied only when both requested and
                // present in the job context.
                if (request.Context.Context.Data.Exists(x => x.Key == SmSqlHelper.CMD_VAR_BACKUP_NAME)
                    &&
                    sqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_BACKUP_NAME))
                {
                    request.Context[SmSqlHelper.CMD_VAR_BACKUP_NAME, Types._str] = "\"" + sqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_BACKUP_NAME] + "\"";
                }
                #endregion
                #region SQL_ SQL_LOGSNAPSHOT
                // The log snapshot value follows the same rule: requested and present in the job
                // context, then quoted.
                if (request.Context.Context.Data.Exists(x => x.Key == SmSqlHelper.CMD_VAR_SQL_LOGSNAPSHOT)
                    &&
                    sqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_SQL_LOGSNAPSHOT))
                {
                    request.Context[SmSqlHelper.CMD_VAR_SQL_LOGSNAPSHOT, Types._str] = "\"" + sqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_LOGSNAPSHOT] + "\"";
                }
                #endregion
                #region SQL_ SQL_STANDBYFILE
                // The standby file value follows the same rule: requested and present in the job
                // context, then quoted.
                if (request.Context.Context.Data.Exists(x => x.Key == SmSqlHelper.CMD_VAR_SQL_STANDBYFILE)
                    &&
                    sqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.CMD_VAR_SQL_STANDBYFILE))
                {
                    request.Context[SmSqlHelper.CMD_VAR_SQL_STANDBYFILE, Types._str] = "\"" + sqlRequest.SmSqlContext[SmSqlHelper.CMD_VAR_SQL_STANDBYFILE] + "\""; 
                }
                #endregion
                #region SQL_ SQL_LOGBACKUP
                // The log backup list can only be built after Quiesce has stored the backup
                // manager on the job.
                if ( request.Context.Context.Data.Exists( x => x.Key == SmSqlHelper.CMD_VAR_SQL_LOGBACKUP ) &&
                     sqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.BACKUPMANAGER) )
                {
                    BackupManagerBase bckUpManager = sqlRequest.SmSqlContext[SmSqlHelper.BACKUPMANAGER] as BackupManagerBase;
                    if(bckUpManager != null && bckUpManager.BackupList != null)
                    {
                        string logBckName = string.Empty;
                        // Only the first log backup of each component is used. Components that are
                        // not SmSqlBackupComponentInfo, or that have no log backups, are skipped.
                        // Two components whose first log backups are a.trn and b.trn in directory
                        // D:\L give "D:\L\a.trn,D:\L\b.trn".
                        bckUpManager.BackupList.ForEach(
                            bkupcmpInfo =>
                                {
                                    SmSqlBackupComponentInfo sqlBkupComponentInfo = bkupcmpInfo as SmSqlBackupComponentInfo;
                                    if( sqlBkupComponentInfo == null || sqlBkupComponentInfo.LogBackups == null)
                                    {
                                        return;
                                    }

                                    SmSqlBackupInfo sqlBackupInfo= sqlBkupComponentInfo.LogBackups.FirstOrDefault();
                                    if( sqlBackupInfo != null &&
                                        !string.IsNullOrEmpty(sqlBackupInfo.Name) &&
                                        !string.IsNullOrEmpty(sqlBackupInfo.Path))
                                    {
                                        // The comma is added only before the second and later
                                        // entries, so unlike the blocks above no trailing comma
                                        // has to be removed.
                                        if(!string.IsNullOrEmpty(logBckName))
                                        {
                                            logBckName += @",";
                                        }
                                        // Path.Combine joins the backup's directory and file name
                                        // with a separator where needed.
                                        logBckName += Path.Combine(sqlBackupInfo.Path, sqlBackupInfo.Name);
                                    }
                                } );
                        // If no component had a log backup with both a name and a path, the
                        // variable is left unset rather than set to an empty string.
                        if(!string.IsNullOrEmpty(logBckName))
                        {
                            request.Context[SmSqlHelper.CMD_VAR_SQL_LOGBACKUP, Types._str] = "\"" + logBckName + "\"";
                        }
                    }
                }
                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, @"GetScriptEnvironmentVariables failed to execute", LogUtility.NONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, @"GetScriptEnvironmentVariables Done");
                LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        #endregion

        #region ISMCoreBase Members

        /// <summary>
        /// Gets the ClusterResourcesOwner list.
        /// </summary>
        /// <param name="request">Get cluster resources request</param>
        /// <returns>Get cluster resources response</returns>
        public SmGetClusterResourcesOwnerResponse GetClusterResourcesOwner(SmGetClusterResourcesOwnerRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;
            SmGetClusterResourcesOwnerResponse response = new SmGetClusterResourcesOwnerResponse();
            try
            {
                LogUtility.SetJobContext(jobId);
                // The log entry is the current method's name, obtained through reflection.
                LogUtility.WriteLog(eLogLevel.Info, MethodBase.GetCurrentMethod().Name);
                var sqlDiscoveryWorkflow = new SqlDiscoveryWorkflow();
                // The workflow's response replaces the local one. If the workflow throws, the
                // catch writes the error into the original response object created above.
                response = sqlDiscoveryWorkflow.GetClusterResourceOwners(request);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, "GetClusterResourcesOwner failed to execute", LogUtility.NONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "GetClusterResourcesOwner Done");
                LogUtility.CloseJobFile(jobId);
            }
            return response;
        }
        #endregion

        #region ISMPluginGetLogs Members
        /// <summary>
        /// Gets zipped log files which have accumulated from this plug-in.
        /// This provides a facility for the SMCore service (which handles centralized log collection) to harvest logged information      
        /// from plug-ins.
        /// </summary>
        /// <returns>Stream containing the requested logs</returns>
        public Stream GetLogs(SmGetLogsRequest request)
        {
            // The stream stays null when collection fails, and the caller then receives null with
            // no error detail.
            Stream logZippedStream = null;
            try
            {
                // Log collection always runs under the NONE context. It is not tied to a job, and
                // this method does not call CloseJobFile.
                LogUtility.SetJobContext(LogUtility.NONE);
                LogUtility.WriteLog(eLogLevel.Info, "GetLogs Start");

                // IsAllLogsRequest is nullable, and only an explicit true collects every log. Null
                // or false falls through to a single-job collection.
                if (request.IsAllLogsRequest != null && request.IsAllLogsRequest.Value)
                {
                    logZippedStream = LogsCollector.GetAllLogsZip();
                }
                else
                {
                    // A single-job request needs a Job whose Id is not -1. Either failure is
                    // thrown here and ends up only in the log.
                    if (request.Job == null)
                    {
                        throw new NullReferenceException(@"The Job parameter is null");
                    }
                    if (request.Job.Id == -1)
                    {
                        throw new ArgumentException(@"Invalid Job Id");
                    }
                    logZippedStream = LogsCollector.GetJobLogZip(request.Job.Id);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged but not reported in any result, because this method
                // returns a raw stream instead of a response object.
                SmSqlHelper.LogExceptionMessage(ex);
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Info, "GetLogs Done");
            }

            // Set the content type to a zipped stream
            if (WebOperationContext.Current != null)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/zip";
            }

            return logZippedStream;
        }
        #endregion

        #region ISMCloneService Members

        /// <summary>
        /// Create a clone of a database from its backups
        /// </summary>
        public SmCreateCloneResponse CreateClone(SmCreateCloneRequest request)
        {
            // get job ID so you can json log this from child objects (appsSpecific, Windows etc)
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            // The response's Clones refers to the request's list, so the cloned databases added
            // below are written into the first entry of that list.
            SmCreateCloneResponse resp = new SmCreateCloneResponse();
            CloneManager cloneMgr = new CloneManager();
            resp.Clones = request.Clones;

            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, @"CreateClone start");
                // Only the first clone entry receives a fresh CloneObjects list, and every cloned
                // database from every backup is added to it.
                resp.Clones.FirstOrDefault().CloneObjects = new List<SmCloneObjectMapping>();
                request.Backups.ForEach(
                    (backup) =>
                        {
                            try
                            {
                                // We only want the Full Backup...
                                if (!backup.PrimaryBackup.BackupType.Equals("Full Backup", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    return;
                                }

                                backup.PrimaryBackup.BackupComponents.ForEach(
                                    bkupComponent =>
                                        {
                                            // this does the actual creation of the database...
                                            SmCloneObjectMapping cloneObject = cloneMgr.CreateClonedDatabase(request, bkupComponent as SmSqlBackupComponentInfo);
                                            if (cloneObject == null)
                                            {
                                                // A null mapping throws into the per-backup catch.
                                                // That stops the remaining components of this
                                                // backup, while later backups are still processed.
                                                throw new Exception(@"Failed to create cloned databases...");
                                            }

                                            // place database onto response...
                                            resp.Clones.FirstOrDefault().CloneObjects.Add(cloneObject);

                                            SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, @"cloned database [{0}] for the source database [{1}] is created successfully",
                                                                                            cloneObject.CloneObject.Name, cloneObject.SourceObject.Name);
                                        }
                                );
                            }
                            catch (Exception ex)
                            {
                                SmSqlHelper.LogExceptionMessage(ex);
                                // Only the first failure is recorded in the result. Later failures
                                // are logged but do not overwrite the earlier message.
                                if( !resp.Result.Failed() )
                                {
                                    SmSqlHelper.ReturnErrorResult(resp.Result, SmSqlHelper.GetExceptionMessage(ex), LogUtility.NONE);
                                }
                            }
                        }
                );
            }
            catch (Exception ex)
            {
                // The outer catch handles failures outside the per-backup handler, such as setting
                // up the first clone entry, and uses the raw exception message.
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(resp.Result, ex.Message, LogUtility.NONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, @"CreateClone Done...");
                LogUtility.CloseJobFile(jobId);
            }

            return resp;
        }

        /// <summary>
        /// Delete cloned databases from a SQL instance
        /// </summary>
        /// <param name="request">Delete clone request</param>
        /// <returns>Delete clone response</returns>
        public SmDeleteCloneResponse DeleteClone(SmDeleteCloneRequest request)
        {
            // get job ID so you can json log this from child objects (appsSpecific, Windows etc)
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            SmDeleteCloneResponse response = new SmDeleteCloneResponse();
            CloneManager cloneMgr = new CloneManager();
            // The flag starts true and is ANDed with each detach result, so a single failed detach
            // turns it false.
            bool bCloneDetached = true;

            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, @"DeleteClone start");

                // In the lifecycle case the method may return early without detaching anything,
                // and both early returns leave the result without an error.
                if (request.IsLifeCycle)
                {
                    SnapMgrHelper.LogManager.Log(eLogLevel.Info, "IsLifeCycle = {0}", request.IsLifeCycle);

                    // The below two scenarios check the cloned database with up-level(selected database) instance 
                    // and avoid detaching the cloned data base if matches with up-level instance.

                    // Sceanrio #1 ::if given up-level object is null. it raise an invalid access exception
                    // i.e .. when cloung the file group level dataset , user choose previous clone volume
                    // as a up-level object. At this time, < CloneToObjectDetails > would be null
                    if (request.CloneToObjectDetails == null || !request.clones.Any() || request.clones[0].CloneObjects == null)
                    {
                        // Without target details, clone entries or clone objects, there is nothing
                        // to compare against, so nothing is detached.
                        return response;
                    }

                    // Sceanrio #2 :: create a clone operation in snap manager for SQl(in Explore UI or 
                    // on demand clone creation) would be considered as clone . The purpose of two check
                    // to find given up-level matches with existing down-level. If "yes" , don't detach the 
                    // clone i.e. Assume that : LVolume1ForSqlbackupuser1 - LvClonebackupuser1 -SQLInstance1
                    // and given up-level instance "SQLInstance1" . Then there is no need to detach the clone .              
                    // i.e. don't need to detach the clone while up-level object is actual instance which has the 
                    // clone in it.
                    SmSqlDb cloneObject = request.clones[0].CloneObjects[0].CloneObject as SmSqlDb;
                    SmSQLServerInstance targetInstance = request.CloneToObjectDetails as SmSQLServerInstance;
                    // The clone's SQLInstance is compared with the target instance name using a
                    // plain case-sensitive string comparison. On a match the clone stays attached.
                    if (cloneObject != null && targetInstance != null && cloneObject.SQLInstance.Equals(targetInstance.Name))
                    {
                        return response;
                    }
                }
                // Every clone object of the first clone entry is detached. The &= operator always
                // evaluates its right side, so each detach is attempted even after an earlier one
                // failed.
                request.clones.FirstOrDefault().CloneObjects.ForEach(
                    cloneMap =>
                        {
                            bCloneDetached &= cloneMgr.DetachClonedDatabase(request, cloneMap);
                        }
                );

                if (!bCloneDetached)
                {
                    // Individual failures are collapsed into one summary error. Which databases
                    // failed is not reported here.
                    SmSqlHelper.ReturnErrorResult(response.Result, "Failed to detach one or more cloned databases...", LogUtility.NONE);
                }
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                // Failures outside the detach results themselves, such as a missing clone entry,
                // are reported with the exception's own message.
                SmSqlHelper.ReturnErrorResult(response.Result, ex.Message, LogUtility.NONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, @"DeleteClone Done...");
                LogUtility.CloseJobFile(jobId);
            }
            return response;
        }
        #endregion

        #region ISMPolicy Members

        /// <summary>
        /// create protection job and schedule it based on the user input
        /// </summary>
        public SmCreatePolicyResponse CreatePolicy(SmCreatePolicyRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;
            SmCreatePolicyResponse response = new SmCreatePolicyResponse();
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "CreatePolicy start");
                // backup job and backup schedule can not be null
                if ( request.Policy == null || request.Policy.Schedule == null ) 
                {
                    response.Result._message = "Invalid Input: The schedule job request is not valid";
                    response.Result._errorCode = Constants.GENERIC_NEGATIVE_ONE;
                    return response;
                }
                // The schedule manager's result replaces the default one, so its success or
                // failure is what the caller sees.
                response.Result = SqlScheduleJobManager.CreateScheduleJob(request);
            }
            catch ( Exception ex )
            {
                SmSqlHelper.LogExceptionMessage(ex);
                // This catch uses the specific SM_SQL_FAILED_TO_SCHEDULE code, while the other
                // policy methods use GENERIC_NEGATIVE_ONE.
                SmSqlHelper.ReturnErrorResult(response.Result, "CreatePolicy failed to execute", SmErrors.SM_SQL_FAILED_TO_SCHEDULE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "CreatePolicy Done");
                LogUtility.CloseJobFile(jobId);
            }
            return response;
        }

        /// <summary>
        /// delete the scheduled policy
        /// </summary>
        public SmDeletePolicyResponse DeletePolicy(SmDeletePolicyRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;
            SmDeletePolicyResponse response = new SmDeletePolicyResponse();
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "DeletePolicy start");
                // With a null or empty Policies list nothing is deleted, and Result stays as
                // constructed with the response.
                if( request.Policies != null && request.Policies.Any() )
                {
                    response.Result = SqlScheduleJobManager.DeleteScheduleJob(request);
                }
            }
            catch ( Exception ex )
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, "DeletePolicy failed to execute", Constants.GENERIC_NEGATIVE_ONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "DeletePolicy Done");
                LogUtility.CloseJobFile(jobId);
            }
            return response;
        }

        /// <summary>
        /// This is not required for the plug-in but phasing it off will break the UI
        /// so, just leaveing the term here...
        /// </summary>
        public SmGetPolicyResponse GetPolicy(SmGetPolicyRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Modify the scheduled job based on the user input
        /// </summary>
        public SmModifyPolicyResponse ModifyPolicy(SmModifyPolicyRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;
            SmModifyPolicyResponse response = new SmModifyPolicyResponse();
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "ModifyPolicy start");

                // backup job and backup schedule cannot be null
                if (request.Policy == null || request.Policy.Schedule == null )
                {
                    response.Result._message = "Invalid Input: Modify schedule job request is not valid";
                    response.Result._errorCode = Constants.GENERIC_NEGATIVE_ONE;
                    return response;
                }
                // As in CreatePolicy, the schedule manager's result becomes the response result.
                response.Result = SqlScheduleJobManager.ModifyScheduleJob(request);
            }
            catch ( Exception ex )
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, "ModifyPolicy failed to execute", Constants.GENERIC_NEGATIVE_ONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "ModifyPolicy Done");
                LogUtility.CloseJobFile(jobId);
            }
            return response;
        }

        /// <summary>
        /// This is not required for the plug-in but phasing it off will break the UI
        /// so, just leaveing the term here...
        /// </summary>
        public SmCancelJobResponse CancelJob(SmCancelJobResponse request)
        {
            throw new NotImplementedException();
        }

        public SmConfigureRoleRespone ConfigureRole(SmConfigureRoleRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This is not required for the plug-in but phasing it off will break the UI
        /// so, just leaving the term here...
        /// </summary>
        public SmConfigureServiceResponse ConfigureService(SmConfigureServiceRequest request)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Service Provider
        public SmMountResponse Mount(SmMountRequest request)
        {
            throw new NotImplementedException();
        }

        public SmUnmountResponse Unmount(SmUnmountRequest request)
        {
            throw new NotImplementedException();
        }

        public SmGetHostPluginStatusResponse GetHostPluginStatus(SmGetHostPluginStatusRequest request)
        {
            throw new NotImplementedException();
        }

        public SmSetHostPluginStatusResponse SetHostPluginStatus(SmSetHostPluginStatusRequest request)
        {
            throw new NotImplementedException();
        }

        public SmResponse ExecuteOperation(SmRequest request)
        {
            throw new NotImplementedException();
        }

        public SmGetJobStatusResponse GetJobStatus(SmGetJobStatusRequest request)
        {
            throw new NotImplementedException();
        }

        public SmRestartJobResponse RestartJob(SmRestartJobRequest request)
        {
            throw new NotImplementedException();
        }

        public SmCancelJobResponse CancelJob(SmCancelJobRequest request)
        {
            throw new NotImplementedException();
        }

        public SmCopyPolicyResponse CopyPolicy(SmCopyPolicyRequest request)
        {
            throw new NotImplementedException();
        }

        public List<SmKeyValue> GetAttachedPolicy()
        {
            throw new NotImplementedException();
        }

        public List<SmKeyValue> GetPolicyNames()
        {
            throw new NotImplementedException();
        }

        public List<SmKeyValue> GetPolicyNamesById(Int64 Id)
        {
            throw new NotImplementedException();
        }

        public List<SmKeyValue> GetPolicyNamesByName(String name)
        {
            throw new NotImplementedException();
        }

        public List<SmKeyValue> GetPolicyNamesByType(String type)
        {
            throw new NotImplementedException();
        }

        public SmGetDirectoriesResponse GetDirectories(SmGetDirectoriesRequest request)
        {
            throw new NotImplementedException();
        }

        public SmGetDomainResponse GetDomain(SmGetDomainRequest request)
        {
            throw new NotImplementedException();
        }

        public List<SmKeyValue> GetPolicyDetails(Int64 Id, String name, String type)
        {
            throw new NotImplementedException();
        }

        public List<SmKeyValue> GetPolicySchedulerDetails(String commaDelimitedNames, String type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Method to get the scheduler information of a given instance
        /// </summary>
        /// <param name="request">It contains the details of instancename,validation policy</param>        
        public SmGetSchedulerResponse GetSchedulers(SmGetSchedulerRequest request)
        {
            var response = new SmGetSchedulerResponse();

            // Validation happens before the job context is set, so an invalid request neither
            // writes to nor closes any job log.
            if (request == null || request.SchedulerSQLInstance == null)
            {
                response.Result._message = "Invalid Input: The get scheduler job request is not valid.";
                response.Result._errorCode = Constants.GENERIC_NEGATIVE_ONE;
                return response;
            }

            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "GetSchedulers start");

                // The schedule manager fills the response in place; no value is returned here.
                SqlScheduleJobManager.GetSchedulers(request, response);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, ex.Message, LogUtility.NONE);
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Info, "GetSchedulers Done");
                LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        public SmPostCloneResponse PostClone(SmPostCloneRequest request)
        {
            SmPostCloneResponse response = new SmPostCloneResponse();

            // No job log context is set here. The request, the response and the operation label go
            // straight to the job manager, which works on the response it is given.
            SmSqlJobManager.RemoveRunningJob(request, response, @"Clone");

            return response;
        }

        public SmvalidatePolicyResponse ValidatePolicy(SmvalidatePolicyRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Method to set the LOG service log settings. 
        /// </summary>
        /// <param name="request">Request with settings to be applied</param>
        /// <returns>Response with settings that were applied.</returns>
        public SmSetLogSettingsResponse SetLogSettings(SmSetLogSettingsRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            SmSetLogSettingsResponse response = new SmSetLogSettingsResponse();

            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "SetLogSettings start");

                // Null settings raise an ArgumentException, whose message the catch copies into
                // the result.
                if (request.LogSettings == null)
                {
                    throw new ArgumentException(@"SetLogSettings: request.LogSettings must not be null");
                }

                // The settings are handed to the log collector and then echoed back unchanged, so
                // the response shows exactly what was passed in.
                LogsCollector.SetLogSettings(request.LogSettings);
                response.LogSettings = request.LogSettings;
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                // The exception's message is used when it has one; otherwise the generic text is
                // used.
                SmSqlHelper.ReturnErrorResult(response.Result, string.IsNullOrEmpty(ex.Message) == false ? ex.Message : @"SetLogSettings failed to execute", LogUtility.NONE);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, @"SetLogSettings Done");
                LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        /// <summary>
        /// Method to verify sql backup on live database
        /// </summary>
        /// <param name="request">VerifyResourcesRequest object which contains request parameters</param>
        /// <returns>VerifyResourcesResponse object</returns>
        public SmVerifyResourcesResponse VerifyLiveDatabase(SmVerifyResourcesRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            var response = new SmVerifyResourcesResponse();

            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, @"VerifyLiveDatabase start");

                // The verify manager is built from the request and writes its outcome into the
                // response passed to it.
                var verifyManager = new VerifyManager(request);
                verifyManager.VerifyBackupOnLiveDB(response);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, "VerifyLiveDatabase failed to execute", LogUtility.NONE);
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Info, @"VerifyLiveDatabase Done");
                LogUtility.CloseJobFile(jobId);
            }
            return response;
        }

        /// <summary>
        /// Method for migrating the repository database.
        /// </summary>
        /// <param name="request">Request with repository name and server name.</param>
        /// <returns>Response with exception or success message.</returns>
        public SMResult MigrateRepositoryDataBase(SmProtectRepositoryRequest request)
        {
            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;

            // This method returns an SMResult directly, not a response wrapper. The migration's
            // result replaces it on success.
            var response = new SMResult();

            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, @"MigrateRepositoryDataBase start");
                response = MigrateRepository.RepositoryMigration(request);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                // On failure the error goes into the local result, which is the migration result
                // if the failure came after that assignment.
                SmSqlHelper.ReturnErrorResult(response, ex.Message, LogUtility.NONE);
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Info, @"MigrateRepositoryDataBase Done");
                LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        /// <summary>
        /// Enable or disable the scheduler.
        /// </summary>
        public SmSetSchedulerTaskActionResponse SchedulerTaskAction(SmSetSchedulerTaskActionRequest request)
        {
            var response = new SmSetSchedulerTaskActionResponse();

            // A null request, a null Scheduler list or an empty one is rejected before any logging
            // or job context is set.
            if (request == null || request.Scheduler == null || !request.Scheduler.Any())
            {
                response.Result._message = "Invalid Input: The schedule job request is not valid.";
                response.Result._errorCode = Constants.GENERIC_NEGATIVE_ONE;
                return response;
            }

            long jobId = (request.Job != null) ? request.Job.Id : LogUtility.NONE;
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, @"SchedulerTaskAction start");
                // Nothing is returned from the alteration, so Result stays as constructed unless
                // an exception is caught below.
                SqlScheduleJobManager.AlterScheduledJob(request);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, ex.Message, LogUtility.NONE);
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Info, @"SchedulerTaskAction Done");
                LogUtility.CloseJobFile(jobId);
            }

            return response;
        }


        #endregion
        public SmGetPolicyNamesResponse GetPolicyNames(SmGetPolicyNamesRequest request)
        {
            throw new NotImplementedException();
        }

        public SmGetPolicyNamesByTypeResponse GetPolicyNamesByType(SmGetPolicyNamesByTypeRequest request)
        {
            throw new NotImplementedException();
        }

        public SmGetPolicySchedulerDetailsResponse GetPolicySchedulerDetails(SmGetPolicySchedulerDetailsRequest request)
        {
            throw new NotImplementedException();
        }

        public SmGetVersionResponse GetVersion(SmGetVersionRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
