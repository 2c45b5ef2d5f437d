/*
 * Admission control for SQL plugin jobs: one process-wide instance keeps the running backup,
 * restore, clone and verification jobs and decides whether a new request may start.
 * IsConflictingJobRunning classifies the request, pulls out its SQL objects, drops timed-out
 * entries and checks type-level conflicts against a fixed table. For backups it then runs host
 * discovery, checks log directories, applies the database count limit and looks for overlapping
 * databases before it registers the job. A registered job stays in the list until RemoveRunningJob
 * or RemoveJobFromList is called with its id, or until the timeout prunes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaLor.SnapManager.Backup;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;
using Types = SnapMgrContracts.Types;

namespace GaldaLor.SnapManager
{
    /// <summary>
    /// Only the private constructor creates an instance, so callers share the single object exposed
    /// through Instance.
    /// </summary>
    public class SmSqlJobManager
    {
        #region ConstValues

        /// <summary>
        /// The lock is static and the manager is a singleton, so one lock guards the running list
        /// for every caller in the process.
        /// </summary>
        private static readonly object ObjMutex = new object();
        /// <summary>
        /// Used as the per-snapshot database cap when the SQL policy leaves MaxDbConcurrentBackup
        /// unset.
        /// </summary>
        private const int DatabasesPerGroup = 35;

        #endregion ConstValues

        #region GlobalVariables

        /// <summary>
        /// Built eagerly when the type is initialized, so Instance never returns null.
        /// </summary>
        private static readonly SmSqlJobManager SInstance = new SmSqlJobManager();

        /// <summary>
        /// Jobs admitted and not yet removed. AddJobInList rejects a duplicate, so each job id
        /// appears at most once.
        /// </summary>
        private List<SmSqlRequest> _runningJobs;
        /// <summary>
        /// Maps an incoming job type to the running types that block it. Restore is blocked by
        /// every type, including another Restore, while the other four types are blocked only by a
        /// running Restore.
        /// </summary>
        private readonly Dictionary<SmSqlJobTypeEnum, List<SmSqlJobTypeEnum>> _conflictHandler;

        #endregion GlobalVariables

        #region Entry : Through Remote service
        /// <summary>
        /// Returns CanExecute true only when the job was admitted and added to the running list, so
        /// the caller must later call RemoveRunningJob. A conflict returns false with no error
        /// result, while any exception returns false with an SM_DO_NOT_QUEUE error.
        /// </summary>
        public SmCanExecuteResponse IsConflictingJobRunning(SmCanExecuteRequest request)
        {
            // Falls back to -1 when there is no job, so the same id is used to open the log
            // context and to close it in finally.
            var jobId = request.Job != null ? request.Job.Id : -1;
            var response = new SmCanExecuteResponse { CanExecute = false };
            try
            {
                LogUtility.SetJobContext(jobId);

                LogUtility.WriteLog(eLogLevel.Info, "IsConflictingJobRunning start - for Job [{0}]",
                    request.Request.Job.Id);
                List<SmObject> sqlObjects = null;
                // Fills sqlObjects through the ref parameter and throws for an unrecognized type;
                // the catch below turns that into an error response.
                var jobType = GetJobTypeAndSqlObjectsFromRequest(request, ref sqlObjects);

                LogUtility.WriteLog(eLogLevel.Info, "Job [{0}] is of [{1}] operation...", request.Request.Job.Id, jobType.ToString());

                // Covers both a protection group with no objects and a restore or clone whose
                // backup components are empty.
                if(sqlObjects == null || sqlObjects.Count == 0)
                {
                    throw new ArgumentException("No resource is found in the request");
                }
                
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Number of sql objects received during CanExecute: " + sqlObjects.Count);
                // The cleanup, the conflict checks, discovery and registration all run under one
                // lock. Two concurrent requests therefore cannot both pass the checks and both
                // register.
                lock (ObjMutex)
                {
                    _runningJobs.ForEach(jb => LogUtility.WriteLog(eLogLevel.Info, "Job [{0}] of type [{1}] is running...", jb.SmRequest.Job.Id, jobType.ToString()));
                    // CleanupRunningJobs takes ObjMutex again; C# lock is re-entrant on the same
                    // thread, so this does not block.
                    CleanupRunningJobs();
                    // This yields the running jobs whose type is in the conflict list of the
                    // incoming type. A type with no entry in _conflictHandler, such as UnKnown,
                    // matches nothing.
                    var conflictingJobs = from handler in _conflictHandler
                                          where handler.Key == jobType
                                          from runningJob in _runningJobs
                                          where handler.Value.Contains(runningJob.JobType)
                                          select runningJob;
                    // The query is lazy, so Any and each First enumerate it again. Because this
                    // runs inside the lock, the list cannot change between those calls.
                    if (conflictingJobs.Any())
                    {
                        LogUtility.WriteLog(eLogLevel.Info, "Conflict job is running. Conflicting Job id: [{0}] type: [{1}]",
                            conflictingJobs.First().SmRequest.Job.Id, conflictingJobs.First().JobType);
                        // CanExecute is still false and no error result is set, so this is a
                        // conflict answer, not a failure.
                        return response;
                    }

                    SnapMgrHelper.LogManager.Log(eLogLevel.Info, "No Job level conflict");
                    // May set CanExecute to true and register the job, or leave it false when a
                    // backup hits the database limit or a database conflict.
                    CreateSmSqlJob(request, sqlObjects, response, jobType);
                }
            }
            catch (Exception e)
            {
                SmSqlHelper.LogExceptionMessage(e);
                // An empty exception message is replaced with a generic text, so the error result
                // always carries a message.
                SmSqlHelper.ReturnErrorResult(response.Result,
                    String.IsNullOrEmpty(e.Message) ? "IsConflictingJobRunning failed to execute" : e.Message,
                    SmErrors.SM_DO_NOT_QUEUE);
                response.CanExecute = false;
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info,
                    "IsConflictingJobRunning Done. CanExecute: " + response.CanExecute);
                // Runs on every path, including the early return on a type conflict, so the job
                // log file is always closed.
                LogUtility.CloseJobFile(jobId);
            }
            return response;

        }

        /// <summary>
        /// Backups go through discovery-based checks. Restore, clone and verification are admitted
        /// at once, with each request object wrapped as an operation result. A null objects list
        /// means a soft rejection, and then nothing is registered.
        /// </summary>
        private void CreateSmSqlJob(SmCanExecuteRequest request, List<SmObject> sqlObjects, SmCanExecuteResponse resp,
            SmSqlJobTypeEnum jobType)
        {
            List<SmObjectOperationResult> objects = null;
            // The && binds tighter than ||, so LogBackup enters this branch even when sqlObjects
            // is null; FullBackup needs sqlObjects non-null. A null list here is normally already
            // rejected by the caller before this is reached.
            if (sqlObjects != null && jobType == SmSqlJobTypeEnum.FullBackup || jobType == SmSqlJobTypeEnum.LogBackup)
            {
                objects = GetBackupJobObjects(request, sqlObjects, resp, jobType);
            }
            if (jobType == SmSqlJobTypeEnum.Restore || jobType == SmSqlJobTypeEnum.Clone || jobType == SmSqlJobTypeEnum.Verification)
            {
                objects = new List<SmObjectOperationResult>();
                // Restore, clone and verification skip discovery, so their entries keep the raw
                // objects from the request as targets.
                objects.AddRange((from db in sqlObjects select new SmObjectOperationResult { Target = db }).ToList());
                resp.CanExecute = true;
            }
            // AddJobInList throws on a duplicate job id. The caller's catch then resets CanExecute
            // to false, even though it was set true above.
            if (objects != null) AddJobInList(new SmSqlRequest(request.Request, jobType, objects));
        }

        /// <summary>
        /// Sets CanExecute true first and resets it on each rejection path. It returns null for a
        /// soft rejection (limit or database conflict) and throws for hard errors (nothing
        /// discovered, no selectable database, missing log directory).
        /// </summary>
        private List<SmObjectOperationResult> GetBackupJobObjects(SmCanExecuteRequest request, List<SmObject> sqlObjects,
            SmCanExecuteResponse resp, SmSqlJobTypeEnum jobType)
        {
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Getting backup job objects...");
            resp.CanExecute = true;
            // build discover resource request to discover the SQL resource(s) on the host
            var discoverRequest = new SmDiscoverResourcesRequest();
            discoverRequest.ResourceInfo.Add(new SmDiscoverResourceInfo { PluginCode = SmPluginCode.SMSQL });
            discoverRequest.HostEx = request.HostEx;
            discoverRequest.ResourceInfo[0].Resources = sqlObjects;
            discoverRequest.UserOperationContext = request.Request.UserOperationContext;
            // The bool is stored as its ToString text, "True" or "False", under the typed context
            // key.
            discoverRequest.Context["IsDiscoveryForBackup", Types._bool] = (request.Request is SmCreateBackupRequest).ToString();
            // call sql discovery to discover the sql db objects on host
            var sqlDiscovery = new SqlDiscoveryWorkflow();
            // Discovery runs while ObjMutex is held, so other admission and removal calls wait
            // until it returns.
            var sqlDiscoveryResult = sqlDiscovery.DiscoverResource(discoverRequest);

            if (sqlDiscoveryResult.OperationResults == null || sqlDiscoveryResult.OperationResults.Count <= 0)
            {
                resp.CanExecute = false;
                throw new Exception("No SQL resource is discovered on the host. Check SQL resource(s) state on the host");
            }
            // At least one discovered target must be an SmSqlDb with IsSelectable set; results of
            // other types do not count.
            var isBackupableDbExists = sqlDiscoveryResult.OperationResults.Any(b => ((b.Target as SmSqlDb) != null) && ((SmSqlDb)b.Target).IsSelectable);
            if (!isBackupableDbExists)
            {
                throw new Exception(
                    "No database found to be backed up for this user. Verify login has sysadmin rights and ensure databases are in a valid state.");
            }

            // Throws when any selectable database in a create-backup request lacks a log
            // directory, as gated by the policy type.
            ValidateLogDirectory(request, sqlDiscoveryResult);

            int maxDbPerSnapShot;
            // Only full backups, including CopyOnly policies mapped to FullBackup, are limited;
            // log backups skip the count.
            if (jobType == SmSqlJobTypeEnum.FullBackup)
            {
                // for verify operation from ASUP/softwareverify - dont check max db per snapshot
                maxDbPerSnapShot = GetMaxDBPerSnapShot(request);
                // The count passed is every discovery result, selectable or not.
                if (!(IsUnderMaxDbLimit(maxDbPerSnapShot, sqlDiscoveryResult.OperationResults.Count)))
                {
                    SnapMgrHelper.LogManager.Log(eLogLevel.Error, "Exceeded the max database limit...");
                    resp.CanExecute = false;
                    return null;
                }
            }
            
            // Applies to both full and log backups: a database already held by any running job
            // blocks the request.
            if (IsConflictingDbJobRunning(sqlDiscoveryResult.OperationResults))
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Error, "Conflicting DB job is running...");
                resp.CanExecute = false;
                return null;
            }
            // These results become the job's SmSqlObjects, which later requests count in
            // IsUnderMaxDbLimit and compare in IsConflictingDbJobRunning.
            return sqlDiscoveryResult.OperationResults;
        }

        /// <summary>
        /// Business logic validation to check whether user been subjected to configure the Log path for a particular backup operations
        /// "createBackupRequest.Policy.AppPolicies[0].SmSqlBackupType" - FULL/LogOnly
        /// If Policy has Log directory validation enabled then,
        /// (i.e.,) "sqlAppPolicy.ValidateLogbackup == true" then, we validate Log directory configured or not, if not throw an exception.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="sqlDiscoveryResult"></param>
        private static void ValidateLogDirectory(SmCanExecuteRequest request, SmResourceResult sqlDiscoveryResult)
        {
            var createBackupRequest = request.Request as SmCreateBackupRequest;
            if (createBackupRequest != null)
            {
                SmSqlPolicy sqlAppPolicy = createBackupRequest.Policy.AppPolicies.OfType<SmSqlPolicy>().FirstOrDefault();
                if (sqlAppPolicy != null)
                {

                    // True for Log or Full policies, or for a tail-log backup. A CopyOnly policy
                    // skips the check unless the request is a tail-log backup.
                    if ((sqlAppPolicy.SmSqlBackupType == SmSqlBackupType.LogBackup && sqlAppPolicy.SmSqlBackupType.HasValue)
                        || (sqlAppPolicy.SmSqlBackupType == SmSqlBackupType.FullBackup && sqlAppPolicy.SmSqlBackupType.HasValue)
                        || BackupManagerBase.IsTailLogbackup(request.Request))
                    {
                        // iterate over databases
                        sqlDiscoveryResult.OperationResults.ForEach(b =>
                        {
                            // The first selectable database with a null or empty LogDirectory
                            // throws out of ForEach, and the rest are not examined.
                            if (((b.Target as SmSqlDb) != null) && ((SmSqlDb)b.Target).IsSelectable && string.IsNullOrEmpty(((SmSqlDb)b.Target).LogDirectory))
                            {
                                throw new Exception("Log directory is not configured for the corresponding Host/FCI of SQL Instance: " + ((SmSqlDb)b.Target).SQLInstance);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Sums objects across running jobs of every type. With no running jobs any count passes.
        /// For example, with a limit of 35: running 0 and requested 50 passes; running 20 and
        /// requested 15 gives 35, which passes; requested 16 gives 36 &gt; 35, which fails.
        /// </summary>
        private bool IsUnderMaxDbLimit(int maxDbPerSnapShot, int dbCount)
        {
            var currentRunningDbCount = _runningJobs.Sum(runningJob => runningJob.SmSqlObjects.Count);
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Db count in requested Job: " + dbCount + ", DB count in running jobs: " + currentRunningDbCount);
            return (currentRunningDbCount == 0 || !(dbCount + currentRunningDbCount > maxDbPerSnapShot));
        }

        /// <summary>
        /// Compares every running object with every requested result and returns true at the first
        /// pair with the same Name and SQLInstance.
        /// </summary>
        private bool IsConflictingDbJobRunning(List<SmObjectOperationResult> operationResults)
        {
            foreach (var runningJob in _runningJobs)
            {
                foreach (var runningSqlObject in runningJob.SmSqlObjects)
                {
                    foreach (var operationResult in operationResults)
                    {
                        var sqlDb = operationResult.Target as SmSqlDb;
                        var mSqlDb = runningSqlObject.Target as SmSqlDb;
                        if (sqlDb == null && mSqlDb == null)
                        {
                            // Only the case where both targets are not databases throws. If
                            // exactly one of them is not a database, the pair is skipped.
                            throw new AggregateException();
                        }
                        if (sqlDb == null || mSqlDb == null)
                        {
                            continue;
                        }
                        
                        // String CompareTo is culture-sensitive and case-sensitive, so names
                        // differing only in case are treated as different databases.
                        if(sqlDb.Name.CompareTo(mSqlDb.Name) == 0 && sqlDb.SQLInstance.CompareTo(mSqlDb.SQLInstance) == 0)
                        {
                            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Conflicting DB job is running. Running Job ID: " + runningJob.SmRequest.Job.Id + " DB Name: " + mSqlDb.Name);
                            return true;
                        }
                    }
                }
            }
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "No DB level conflict");
            return false;
        }
        #endregion Entry : Through Remote service

        #region Helpers
        /// <summary>
        /// Each matching branch both sets the job type and fills sqlObjects. A request matching
        /// none of the branches leaves UnKnown, which throws.
        /// </summary>
        private SmSqlJobTypeEnum GetJobTypeAndSqlObjectsFromRequest(SmCanExecuteRequest request,
            ref List<SmObject> sqlObjects)
        {
            var jobType = SmSqlJobTypeEnum.UnKnown;

            // Step 1: Extract db mapping
            // Step 2: Find out the db from db mapping for the job based on argument type
            // Step 3: throw an exception if SmRequest cant be handled by service
            if (request != null && request.Request != null && request.Request is SmCreateBackupRequest)
            {
                var createBackupRequest = request.Request as SmCreateBackupRequest;
                // An incomplete protection group or policy leaves jobType as UnKnown, which is
                // rejected below as an unrecognized type.
                GetBackupJobType(createBackupRequest, ref jobType, ref sqlObjects);
            }
            if (request != null && request.Request != null && request.Request is SmRecoveryRequest)
            {
                // A fresh list is created, so restore objects are not appended to a list passed in
                // by the caller.
                sqlObjects = new List<SmObject>();
                GetRestoreObjects(request.Request as SmRecoveryRequest, ref jobType, ref sqlObjects);
            }

            if (request != null && request.Request != null && request.Request is SmCreateCloneRequest)
            {
                var createCloneRequest = request.Request as SmCreateCloneRequest;
                sqlObjects = new List<SmObject>();
                GetCloneObjects(createCloneRequest, ref jobType, ref sqlObjects);
                // A verify request is handled through the clone path to collect its objects, then
                // re-tagged so that it gets the Verification conflict rules.
                if(request.Request is SmVerifyBackupRequest)
                    jobType = SmSqlJobTypeEnum.Verification;
            }
            if (SmSqlJobTypeEnum.UnKnown == jobType)
                throw new ArgumentException("Unrecognized Job type");
            return jobType;
        }

        #region Validation : Backup create request

        /// <summary>
        /// sqlObjects comes from the first host mapping only and is set before the policy checks. A
        /// request with a mapping but no usable policy still yields objects while the type stays
        /// UnKnown.
        /// </summary>
        private void GetBackupJobType(SmCreateBackupRequest createBackupRequest, ref SmSqlJobTypeEnum jobType, ref List<SmObject> sqlObjects)
        {
            // validate request has protection group
            if (createBackupRequest.ProtectionGroup == null
                || createBackupRequest.ProtectionGroup.HostResourceMaping.Count <= 0)
            {
                return;
            }
            var sqlDb = createBackupRequest.ProtectionGroup.HostResourceMaping[0];
            sqlObjects = sqlDb.AppObjects;
            // validate request has policy
            if (createBackupRequest.Policy == null || createBackupRequest.Policy.AppPolicies.Count <= 0)
                return;
            var sqlAppPolicy = createBackupRequest.Policy.AppPolicies.OfType<SmSqlPolicy>().FirstOrDefault();
            if (sqlAppPolicy == null)
                return;
            switch (sqlAppPolicy.SmSqlBackupType)
            {
                // CopyOnly shares the FullBackup job type, so it gets the same conflict rules and
                // database limit.
                case SmSqlBackupType.CopyOnly:
                case SmSqlBackupType.FullBackup:
                    jobType = SmSqlJobTypeEnum.FullBackup;
                    break;

                case SmSqlBackupType.LogBackup:
                    jobType = SmSqlJobTypeEnum.LogBackup;
                    break;
                default:
                    // A null SmSqlBackupType or any value other than the three cases lands here.
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion Validation : Backup create request

        #region Validation : Restore Create Clone clone create request
        /// <summary>
        /// Sets the type to Clone and appends the component objects of every backup's primary
        /// backup. It throws ArgumentException when the first backup has no components.
        /// </summary>
        private void GetCloneObjects(SmCreateCloneRequest createCloneRequest, ref SmSqlJobTypeEnum jobType,
            ref List<SmObject> sqlObjects)
        {
            jobType = SmSqlJobTypeEnum.Clone;
            // The ref parameter is copied to a local because C# lambdas cannot capture ref
            // parameters; both refer to the same list.
            var objects = sqlObjects;
            if (createCloneRequest.Backups == null || createCloneRequest.Backups.Count == 0 || createCloneRequest.Backups.FirstOrDefault().PrimaryBackup == null || createCloneRequest.Backups.FirstOrDefault().PrimaryBackup.BackupComponents == null ||
                  createCloneRequest.Backups.FirstOrDefault().PrimaryBackup.BackupComponents.Count == 0)
            {
                throw new ArgumentException("Invalid clone request...");
            }
            createCloneRequest.Backups.ForEach(delegate(SmBackupInfo backup)
            {
                backup.PrimaryBackup.BackupComponents.ForEach(bc => objects.Add(bc.ComponentObject));
            });
        }

        private void GetRestoreObjects(SmRecoveryRequest request, ref SmSqlJobTypeEnum jobType,
            ref List<SmObject> sqlObjects)
        {
            jobType = SmSqlJobTypeEnum.Restore;
            // Copied to a local for the same reason: the lambda below cannot capture the ref
            // parameter directly.
            var objects = sqlObjects;
            // Unlike clone, an empty component list passes here; the caller then rejects it as
            // having no resources.
            if (request.BackupInfo == null || request.BackupInfo.PrimaryBackup == null || request.BackupInfo.PrimaryBackup.BackupComponents == null)
                throw new ArgumentException("Invalid restore request...");
            request.BackupInfo.PrimaryBackup.BackupComponents.ForEach(bc => objects.Add(bc.ComponentObject));
        }
        #endregion Validation : Restore Create Clone clone create request

        #region SmSqlRequestUtilities
        /// <summary>
        /// Returns the policy's MaxDbConcurrentBackup when it is set, otherwise 35. For example,
        /// null gives 35 and 10 gives 10. Non-backup requests and policies with no SQL policy also
        /// get 35.
        /// </summary>
        private int GetMaxDBPerSnapShot(SmCanExecuteRequest request)
        {
            var maxDbPerSnapShot = DatabasesPerGroup;
            var createBackupRequest = request.Request as SmCreateBackupRequest;
            if (createBackupRequest == null) return maxDbPerSnapShot;
            var sqlInfo = createBackupRequest.Policy.AppPolicies.OfType<SmSqlPolicy>().FirstOrDefault();
            if (sqlInfo == null) return maxDbPerSnapShot;
            maxDbPerSnapShot = sqlInfo.MaxDbConcurrentBackup ?? maxDbPerSnapShot;
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Max Db Per SnapShot is: {0}", maxDbPerSnapShot);
            return maxDbPerSnapShot;
        }

        /// <summary>
        /// Rejects a second entry with the same job id by throwing ArgumentException, which keeps
        /// ids unique in the running list.
        /// </summary>
        public void AddJobInList(SmSqlRequest request)
        {
            lock (ObjMutex)
            {
                var jobs = _runningJobs.Where(runningJob => runningJob.SmRequest.Job.Id == request.SmRequest.Job.Id);
                if (jobs.Any()) throw new ArgumentException("Job with same ID already present in the job queue");
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Adding Job with Id [{0}] to running queue...", request.SmRequest.Job.Id);
                _runningJobs.Add(request);
            }
        }

        /// <summary>
        /// An unknown id is only logged, so calling this twice for the same job is harmless.
        /// </summary>
        public void RemoveJobFromList(long id)
        {
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Removing Job with Id [{0}]....", id);
            lock (ObjMutex)
            {
                var smSqlRequest = _runningJobs.Find(r => r.SmRequest.Job.Id == id);
                if (smSqlRequest != null)
                {
                    _runningJobs.Remove(smSqlRequest);
                }
                else
                {
                    SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Could not find the job with JobId [{0}]....", id);
                }
            }
        }

        /// <summary>
        /// Drops entries whose StartTime is more than RUNNING_JOB_TIMEOUT minutes before the
        /// current local time. This frees slots left by jobs that never reached RemoveRunningJob.
        /// </summary>
        private void CleanupRunningJobs()
        {
            SnapMgrHelper.LogManager.Log(eLogLevel.Info, "CleanupRunningJobs start");
            lock (ObjMutex)
            {
                // FindAll builds a separate list, so removing entries below does not modify the
                // list being enumerated.
                var exceededWaitTime = _runningJobs.FindAll(r => DateTime.Now.Subtract(r.StartTime).TotalMinutes > SmSqlHelper.RUNNING_JOB_TIMEOUT);
                exceededWaitTime.ForEach(r =>
                {
                    _runningJobs.Remove(r);
                    SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Removing job [{0}] of type [{1}] as it is exceeded the configured time limit [{2}] minutes", r.SmRequest.Job.Id, r.JobType, SmSqlHelper.RUNNING_JOB_TIMEOUT);
                });
            }
        }

        /// <summary>
        /// Post-operation hook that releases the job's slot. Failures are written into the response
        /// with code -1 and are not rethrown.
        /// </summary>
        public static void RemoveRunningJob(SmRequest request, SmResponse response, string operation)
        {
            var jobid = request.Job != null ? request.Job.Id : -1;

            try
            {

                LogUtility.SetJobContext(jobid);
                LogUtility.WriteLog(eLogLevel.Info, "Cleanup - Post{0} start", operation);
                if (request.Job != null)
                    Instance.RemoveJobFromList(request.Job.Id);
            }
            catch (Exception e)
            {
                SmSqlHelper.LogExceptionMessage(e);
                SmSqlHelper.ReturnErrorResult(response.Result, "Cleanup - Post" + operation + " failed to execute", -1);
            }
            finally
            {

                LogUtility.WriteLog(eLogLevel.Info, "Cleanup - Post{0} Done", operation);
                LogUtility.CloseJobFile(jobid);
            }
        }
        #endregion SmSqlRequestUtilities

        #endregion Helpers

        /// <summary>
        /// Returns null when no running job has this id.
        /// </summary>
        public SmSqlRequest GetSmSqlJob(long id)
        {
            return _runningJobs.Find(item => item.SmRequest.Job.Id == id);
        }

        #region SmSqlJobManager

        /// <summary>
        /// Default c`tor.
        /// </summary>
        private SmSqlJobManager()
        {
            // Starts empty: every job enters through AddJobInList and leaves through removal or
            // timeout cleanup.
            _runningJobs = new List<SmSqlRequest>();

            _conflictHandler = new Dictionary<SmSqlJobTypeEnum, List<SmSqlJobTypeEnum>>{
                                { SmSqlJobTypeEnum.FullBackup, new List<SmSqlJobTypeEnum>{ SmSqlJobTypeEnum.Restore } },
                                { SmSqlJobTypeEnum.LogBackup, new List<SmSqlJobTypeEnum>{ SmSqlJobTypeEnum.Restore } },
                                { SmSqlJobTypeEnum.Clone, new List<SmSqlJobTypeEnum>{ SmSqlJobTypeEnum.Restore } },
                                { SmSqlJobTypeEnum.Verification, new List<SmSqlJobTypeEnum>{ SmSqlJobTypeEnum.Restore } },
                                { SmSqlJobTypeEnum.Restore, new List<SmSqlJobTypeEnum>{ 
                                                                        SmSqlJobTypeEnum.FullBackup,
                                                                        SmSqlJobTypeEnum.LogBackup, 
                                                                        SmSqlJobTypeEnum.Restore, 
                                                                        SmSqlJobTypeEnum.Clone,
                                                                        SmSqlJobTypeEnum.Verification} },
                            };
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value></value>
        public static SmSqlJobManager Instance
        {
            get
            {
                // Same instance on every call; there is no lazy creation or locking here.
                return SInstance;
            }
        }
        #endregion SmSqlJobManager
    }
}
