/*
 * Validates or enumerates the SQL Server instances on the host named by HOSTFQDN in the context,
 * using the logged-in user's credentials also held there. If SQLINSTANCES already lists instances,
 * only their names are validated. If the list is empty, a full enumeration runs, with that list
 * and the FCI list passed along.
 */
using System;
using System.Collections.Generic;
using GaldaLor.SmSqlSMO;
using SnapMgrContracts.Workflow;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace GaldaLor.SnapManager
{
    internal class DiscoverSqlInstaces : SmActivity
    {
        private List<SMClusterResource> lstAgResources;
        /// <summary>
        /// Passed on to EnumerateAllSqlInstances only when no instances are known yet.
        /// </summary>
        private List<SmSQLServerInstance> lstFciInstances;
        public DiscoverSqlInstaces()
        {
            this.Name = "Discovering SQL instances";
        }

        public DiscoverSqlInstaces(List<SMClusterResource> lstAgRes, List<SmSQLServerInstance> lstFciRes)
        {
            lstAgResources = lstAgRes;
            lstFciInstances = lstFciRes;
        }
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogManager.Log(SnapMgrContracts.eLogLevel.Verbose, Name);
            SMResult rtnResult = new SMResult();

            // HOSTFQDN and SQLINSTANCES must both be in the context; if either is missing, an
            // error result with code -1 is returned.
            if (!workflowContext.Contains(SmSqlHelper.HOSTFQDN) ||
                 !workflowContext.Contains(SmSqlHelper.SQLINSTANCES))
            {
                return SmSqlHelper.ReturnErrorResult(rtnResult,
                    "Discovery Workflow context uninitialized...", -1);
            }
            var lstInstances = workflowContext[SmSqlHelper.SQLINSTANCES] as List<SmSQLServerInstance>;

            // Example: a list holding two instances sends those two names to ValidateSqlInstances,
            // while an empty list goes to EnumerateAllSqlInstances.
            if (lstInstances.Count > 0)
            {
                List<string> lstSqlInstances = new List<string>();
                lstInstances.ForEach(app => { lstSqlInstances.Add(app.Name); });
                rtnResult = SmoDb.ValidateSqlInstances(workflowContext.Get(SmSqlHelper.HOSTFQDN).ToString(), (SmAuth)workflowContext.Get(SmSqlHelper.LOGGED_IN_USER_AUTH), lstSqlInstances);
            }
            else
            {
                rtnResult = SmoDb.EnumerateAllSqlInstances(workflowContext.Get(SmSqlHelper.HOSTFQDN).ToString(), (SmAuth)workflowContext.Get(SmSqlHelper.LOGGED_IN_USER_AUTH), lstInstances, lstFciInstances);
            }

            return rtnResult;
        }
        
        /// <summary>
        /// Not cancellable; callers get NotSupportedException.
        /// </summary>
        public override SMResult Cancel(SmRequest request)
        {
            throw new NotSupportedException();
        }

    }
}
