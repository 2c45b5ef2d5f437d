/*
 * Runs as a workflow step that discovers the databases on every SQL Server instance found earlier
 * in the workflow, including the instances that host availability group replicas. Execute reads
 * the instances, the database list, the auth object and the availability groups from the workflow
 * context. It merges the instances with the replica instances, validates any databases already
 * listed, and then enumerates all instances in parallel. The discovered databases are appended to
 * the database list held in the context, so later steps see them there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SMCoreContracts;
using GaldaLor.SmSqlSMO;
using SnapMgrHelper;

namespace GaldaLor.SnapManager
{
    class DiscoverSqlDatabases : SmActivity
    {
        public DiscoverSqlDatabases()
        {
            // This name is also what Execute writes to the log when the step starts.
            Name = "Discovering SQL databases";
        }

        /// <summary>
        /// Execute method for DiscoverSqlDatabases activity, expects the following things from workflow context or global state
        /// 1. Available SQL Instances filled by DiscoverSqlServicesIsntances activiy.
        /// 2. Database map, it has the mapping information from database id to database (filled for back ups only).
        /// 3. logged in auth object
        /// </summary>
        /// <param name="workflowContext"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, Name);
            var result = new SMResult();
            // Only the instance and database keys are checked. The auth and availability group
            // entries are read without a check.
            if (!workflowContext.Contains(SmSqlHelper.SQLINSTANCES) || !workflowContext.Contains(SmSqlHelper.DATABASES))
            {
                return SmSqlHelper.ReturnErrorResult(result, "Discovery Workflow context uninitialized...", -1);
            }

            var sqlInstances = workflowContext[SmSqlHelper.SQLINSTANCES] as List<SmSQLServerInstance>;
            var sqlDbs = workflowContext[SmSqlHelper.DATABASES] as List<SmSqlDb>;
            var smAuth = workflowContext[SmSqlHelper.LOGGED_IN_USER_AUTH] as SmAuth;
            var availabilityGroups = workflowContext[SmSqlHelper.AVAILABILITYGROUP] as List<SmSqlAvailabilityGroup>;

            var allsqlInstances  = UpdateSqlInstance(sqlInstances, availabilityGroups, request);
            Dictionary<string, string> logDirectoryPaths = SmSqlHelper.GetLogDirectoryPath(request);

            try
            {
                // A pre-filled database list, as used for backups, is validated against the log
                // directory mapping before the new databases are added to it.
                if (sqlDbs != null && sqlDbs.Count > 0)
                {
                    SmoDb.ValidateDatabases(sqlDbs, smAuth, logDirectoryPaths);
                }

                if (allsqlInstances != null && allsqlInstances.Count > 0)
                {
                    EnumerateAllDatabases(allsqlInstances, smAuth, logDirectoryPaths, workflowContext);
                    // The new databases are added to the same list object that the context holds,
                    // so no write back to the context is needed.
                    allsqlInstances.ForEach(inst => sqlDbs.AddRange(inst.Databases));
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the discovery timeout, is logged, and result is handed to
                // ReturnErrorResult before it is returned.
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(result, "Failed during Sql databases enumeration.", -1);
            }
            return result;
        }

        /// <summary>
        /// Method responsible for enumerating database objects from all the sql instances in parallel.
        /// </summary>
        /// <param name="sqlInstances">all sqlinstance objects, that needs databases enumeration</param>
        /// <param name="smAuth">authentication credential.</param>
        /// <param name="logDirMapping">mapping table for database and its transaction log location.</param>
        private static void EnumerateAllDatabases(List<SmSQLServerInstance> sqlInstances, SmAuth smAuth, Dictionary<string, string> logDirMapping, SnapMgrContracts.Workflow.SmWorkflowContext workflowContext)
        {
        
            try
            {
                var dic_smAuthVsSmobject = workflowContext[SmSqlHelper.SMOBJECTvsSMAUTH] as Dictionary<string, SmAuth>;
                List<Task> tasks = new List<Task>();
                sqlInstances.ForEach(inst =>
                {
                    tasks.Add(
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, "Enumerating databases of sql instance: [{0}]", inst.Name);
                                if (string.Compare(inst.ServiceState, SmSqlHelper.SERVICERUNNING, StringComparison.CurrentCultureIgnoreCase) != 0)
                                {
                                    SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, "SQL Server " + inst.Name + " is not running...");
                                    return;
                                }
                                
                                // Credentials are chosen per instance from the context's
                                // object-to-auth dictionary, so instances may use different
                                // logins.
                                var authobj = SmSqlHelper.GetSmAuthentication(workflowContext, inst, dic_smAuthVsSmobject);
                                {
                                    var smo = new SmoDb(inst.Name, authobj);
                                    inst.Version = smo.GetVersion();

                                    var transactionLogDir = string.Empty;
                                    // The log directory is looked up by the name that ExtractName
                                    // returns for the instance. If it is not found, enumeration
                                    // still goes ahead with an empty log directory.
                                    var availabilityGroupReplica = SmSqlHelper.ExtractName(inst.Name, false);

                                    if (logDirMapping != null && logDirMapping.ContainsKey(availabilityGroupReplica))
                                    {
                                        transactionLogDir = logDirMapping[availabilityGroupReplica];
                                    }
                                    else
                                    {
                                        SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, "could not find log directory for: [{0}]", availabilityGroupReplica);
                                    }
                                        inst.Databases = smo.EnumerateDatabases(inst.Host, transactionLogDir);
                                }
                            }
                            catch (Exception ex)
                            {
                                SmSqlHelper.LogExceptionMessage(ex);
                                SmSqlHelper.ReturnErrorResult(null, "Failed to enumerate instance " + inst.Name, -1);
                                inst.Reason = SmErrors.SM_SQL_FAILED_TO_ENUMERATE_DB;
                            }
                        })
                        );
                });

                var waitTimespan = TimeSpan.FromMinutes(SmSqlHelper.DATABASES_DISCOVERY_TIMEOUT);
                // A timeout is passed on to the caller, which then reports an error result;
                // tasks still running keep running.
                if (!Task.WaitAll(tasks.ToArray(), waitTimespan))
                {
                    throw new TimeoutException("Databases discovery wait timed out");
                }
              
            }
            catch (TimeoutException)
            {
                // A timeout is rethrown so Execute can report it. Other exceptions are logged and
                // swallowed here.
                throw;
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(null, "Failed during availability group enumeration.", -1);
            }
          
        }

        /// <summary>
        /// Returns the discovered instances plus every replica instance, each name once. Each
        /// availability group gets the request's host name, and its Id is set to its own name. A
        /// replica whose instance name matches a discovered instance, ignoring case, is pointed at
        /// that same object, so the databases filled in during enumeration are also visible through
        /// the group. For example, instances [SQL1] and replicas SQL1 and SQL2 give SQL1, SQL1,
        /// SQL2, which the grouping reduces to SQL1 and SQL2. The first entry of each name is kept,
        /// so discovered instances win.
        /// </summary>
        private static List<SmSQLServerInstance> UpdateSqlInstance(List<SmSQLServerInstance> sqlInstances, List<SmSqlAvailabilityGroup> availabilityGroups, SmRequest request)
        {
            var allSqlInstances = new List<SmSQLServerInstance>();
            sqlInstances.ForEach(inst => allSqlInstances.Add(inst));
            if (availabilityGroups != null && availabilityGroups.Count > 0)
            {
                availabilityGroups.ForEach(Ag =>
                {
                    Ag.Host = request.HostEx.HostName;
                    Ag.Id = Ag.Name;
                    Ag.Replicas.ForEach(replica =>
                    {
                        sqlInstances.ForEach(inst =>
                        {
                            if (inst.Name.Equals(replica.Instance.Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                replica.Instance = inst;

                            }
                        });
                        allSqlInstances.Add(replica.Instance);

                    });

                });
            }
            allSqlInstances = allSqlInstances.GroupBy(inst => 
                inst.Name).Select(insta =>            
                   insta.First()
            ).ToList();
            return allSqlInstances;
        }


        /// <summary>
        /// This step cannot be cancelled, and any cancel request throws.
        /// </summary>
        public override SMResult Cancel(SmRequest request)
        {
            throw new NotSupportedException();
        }
    }
}
