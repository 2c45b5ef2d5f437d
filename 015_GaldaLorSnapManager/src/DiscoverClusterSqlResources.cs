/*
 * Registers SQL Server availability groups and failover cluster instances (FCIs) found on cluster
 * nodes in the shared workflow context. Execute groups the availability-group resources by owner
 * node. For each owner, EnumerateOneHostAGs adds the group entries, points HOSTFQDN at that node,
 * runs DiscoverSqlInstaces to fill SQLINSTANCES, and asks each running, reachable instance to
 * enumerate its groups. HOSTFQDN and SQLINSTANCES are swapped and then put back around each node,
 * so the per-node passes must run one after another. FCIs are then added to SQLINSTANCES under the
 * request's host name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaLor.SmSqlSMO;
using SnapMgrContracts.Workflow;


using SMCoreContracts;
using System.Net;
using SnapMgrHelper;
using System.Management;
using System.Text.RegularExpressions;
using SnapMgrContracts;
using System.Diagnostics;
using System.Reflection;

namespace GaldaLor.SnapManager
{
    internal class DiscoverClusterSqlResources : SmActivity
    {
        /// <summary>
        /// Availability-group cluster resources; strOwner on each names the node that owns it, and
        /// null means no availability-group pass runs.
        /// </summary>
        List<SMClusterResource> lstAgResources;
        /// <summary>
        /// Shared with DiscoverSqlInstaces and added to SQLINSTANCES during each owner node's pass
        /// as well as in Execute.
        /// </summary>
        List<SmSQLServerInstance> fciInstances;

        public DiscoverClusterSqlResources()
        {
            this.Name = "Discover Cluster Resources";
        }
        /// <summary>
        /// Used when cluster resources are known; only the parameterless constructor sets Name.
        /// </summary>
        public DiscoverClusterSqlResources(List<SMClusterResource> lstAgRes, List<SmSQLServerInstance> lstFciInst)
        {
            lstAgResources = lstAgRes;
            fciInstances = lstFciInst;
        }

        /// <summary>
        /// Handed to every w_EnumerateAGsOfInstance call, so its contents build up across all owner
        /// nodes for this activity object.
        /// </summary>
        Dictionary<string, SmSQLServerInstance> d_InstanceObject = new Dictionary<string, SmSQLServerInstance>();
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogManager.Log(SnapMgrContracts.eLogLevel.Verbose, Name);

            var rtnResult = new SMResult();

            // Without HOSTNAME in the context the activity fails with error code 1 before any
            // discovery.
            if (!workflowContext.Contains(SmSqlHelper.HOSTNAME))
            {
                rtnResult._errorCode = 1;
                return rtnResult;
            }
            try
            {
                workflowContext.Get<string>(SmSqlHelper.HOSTNAME);
                if (null != lstAgResources)
                {
                    // Example: AG1 and AG2 owned by NODE1 and AG3 owned by NODE2 give two calls,
                    // one with AG1 and AG2 for NODE1 and one with AG3 for NODE2.
                    lstAgResources.GroupBy(res => res.strOwner).Select(g => new { key = g.Key, value = g.Select(agRes => agRes.strName) })
                   .ForEach(g => EnumerateOneHostAGs(g.value, g.key, workflowContext, d_InstanceObject));
                }

                var instances = workflowContext[SmSqlHelper.SQLINSTANCES] as List<SmSQLServerInstance>;
                // fciInstances is null when the parameterless constructor was used.
                if (null != fciInstances && fciInstances.Count > 0)
                {
                    fciInstances.ForEach(inst =>
                    {
                        // Each FCI takes the request's host name and uses its own name as Id
                        // before it joins the shared instance list.
                        inst.Host = request.HostEx.HostName;
                        inst.Id = inst.Name;
                        instances.Add(inst);
                    });
                }

                // With no cluster input of either kind, the result goes back with no error set.
                if(null == lstAgResources && (null == fciInstances || fciInstances.Count <= 0))
                {
                    return rtnResult;
                }
            }

            catch (Exception ex)
            {
                // Any exception from grouping, the DNS lookup, nested discovery or SMO enumeration
                // lands here and turns the result into an error with code -1.
                SmSqlHelper.LogExceptionMessage(ex);

                // All AGS are not enumerated successfully.
                SmSqlHelper.ReturnErrorResult(rtnResult,
                    "Failed during availability group enumeration.", -1);
            }
            return rtnResult;
        }

        public override SMResult Cancel(SmRequest request)
        {
            // Cancelling is not supported; callers get NotSupportedException.
            throw new NotSupportedException();
        }

        void EnumerateOneHostAGs(IEnumerable<String> AGNames, String OwnerNode, SmWorkflowContext workflowContext, Dictionary<string, SmSQLServerInstance> d_InstanceObject)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Start : " + MethodBase.GetCurrentMethod().Name);
            // The group list comes from the context and is changed in place, so entries added here
            // are visible to later workflow steps.
            List<SmSqlAvailabilityGroup> AGs = workflowContext[SmSqlHelper.AVAILABILITYGROUP] as List<SmSqlAvailabilityGroup>;
            String hostFqdn = workflowContext[SmSqlHelper.HOSTFQDN] as String;
            // Resolves the owner node name through DNS; a lookup failure throws and is caught in
            // Execute.
            String fqdn = Dns.GetHostEntry(OwnerNode).HostName;

            AGNames.ForEach(agName =>
            {
                var smSqlAvailabilityGroup = new SmSqlAvailabilityGroup();
                smSqlAvailabilityGroup.Type = "SQL Availability Group";
                smSqlAvailabilityGroup.Name = agName;
                smSqlAvailabilityGroup.Owner = OwnerNode;
                //for AG temporarily set fqdn to display in Getstatus dialog
                smSqlAvailabilityGroup.Host = fqdn;

                //Save AG in the Workflow context
                AGs.Add(smSqlAvailabilityGroup);
            });

            // Points discovery at the owner node; the original FQDN is put back at the end.
            workflowContext[SmSqlHelper.HOSTFQDN] = fqdn;
            // Maps keys to the credentials last used for them; GetSmAuthentication checks it for
            // each running instance.
            Dictionary<string, SmAuth> dict_RecentCredentialsForInstancesInUse = workflowContext[SmSqlHelper.SMOBJECTvsSMAUTH] as Dictionary<string, SmAuth>;
            // Discover Instances on this host. To get the local instance names
            new DiscoverSqlInstaces(lstAgResources, fciInstances).Execute(workflowContext, null);

            // Read after the nested discovery, so it holds what was found on this node, plus the
            // FCIs added next.
            List<SmSQLServerInstance> AppInstances = workflowContext[SmSqlHelper.SQLINSTANCES] as List<SmSQLServerInstance>;
            fciInstances.ForEach(inst =>
            {
                AppInstances.Add(inst);
            });

            foreach (var instance in AppInstances)
            {
                LogUtility.WriteLog(eLogLevel.Verbose, " Method Name : " + MethodBase.GetCurrentMethod().Name + " Instance Name : " + instance.Name);
                SmoDb smoInstance = null;
                // Only instances whose service state equals the running marker are connected to;
                // any others are skipped and get no Reason.
                if(instance.ServiceState.Equals(SmSqlHelper.SERVICERUNNING))
                {
                    SmAuth oPrevUsedAuth = SmSqlHelper.GetSmAuthentication(workflowContext, instance, dict_RecentCredentialsForInstancesInUse);
                    smoInstance = new SmoDb(instance.Name, oPrevUsedAuth);
                    if (smoInstance.IsConnected())
                    {
                        // Hands the context's group list, the owner node's FQDN and the
                        // activity-wide dictionary to the SMO enumeration.
                        smoInstance.w_EnumerateAGsOfInstance(AGs, fqdn, d_InstanceObject);
                    }
                    else
                    {
                        LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Warning, "The SQL Instance " + instance.Name + " is either in stopped state or the user does not have required permission");
                        // A failed connection is recorded on the instance instead of being thrown,
                        // so the remaining instances are still tried.
                        instance.Reason = SmErrors.SM_SQL_FAILED_TO_ENUMERATE_DB;
                    }
                }
                
            }
            // Empties SQLINSTANCES so that the next owner node's DiscoverSqlInstaces call finds an
            // empty list and enumerates instead of validating.
            workflowContext[SmSqlHelper.SQLINSTANCES] = new List<SmSQLServerInstance>();
            // Puts back the HOSTFQDN saved on entry.
            workflowContext[SmSqlHelper.HOSTFQDN] = hostFqdn;
            LogUtility.WriteLog(eLogLevel.Verbose, "End : " + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Queries the SQL Server services on each owner node of the FCIs over WMI, using the
        /// requester's credentials, and copies the matching service's state onto each FCI.
        /// </summary>
        private void EnumerateFciResources(SmRequest request, List<SmSQLServerInstance> fciInstances)
        {
            if (fciInstances == null)
            {
                throw new System.NullReferenceException("No FCI Instances");
            }

            // Owners equal to the empty string are left out, and Distinct means each node is
            // queried only once.
            var fciHosts = fciInstances.Where(fciIns => fciIns.Owner != string.Empty)
                                .Select(fciIns => fciIns.Owner).Distinct();

            var dictHostName_serviceObj = new Dictionary<string, ManagementObjectCollection>();

            foreach (var fciHostName in fciHosts)
            {
                var objCIMV2 = new CIMV2Wrapper(fciHostName);
                ManagementObjectCollection services = objCIMV2.GetServicesOfDisplayNameUsingCredentails(SmSqlHelper.SQLSRVDISPLAYNAME, request.UserOperationContext.User.Auth.UserName, request.UserOperationContext.User.Auth.Passpharse);
                dictHostName_serviceObj.Add(fciHostName, services);
            }
            foreach (SmSQLServerInstance fci in fciInstances)
            {
                // The instance name is compared, ignoring case under the current culture, with the
                // name taken from each service's resource name; the first match wins and ends the
                // scan.
                string smInstanceName = SmSqlHelper.ExtractName(fci.Name, true);
                ManagementObjectCollection spMangObjColl;
                if (dictHostName_serviceObj.ContainsKey(fci.Owner))
                {
                    dictHostName_serviceObj.TryGetValue(fci.Owner, out spMangObjColl);
                    if (null != spMangObjColl)
                    {
                        foreach (ManagementBaseObject item in spMangObjColl)
                        {
                            ManagementObject itemObj = (ManagementObject)item;
                            string resourceName = string.Empty;
                            string serviceState = string.Empty;
                            SmoDb.GetSqlServiceDetails(itemObj, out resourceName, out serviceState);
                            string resourceName2 = SmSqlHelper.ExtractInstanceNameFromResourceName(resourceName);
                            if (smInstanceName.Equals(resourceName2, StringComparison.CurrentCultureIgnoreCase))
                            {
                                fci.ServiceState = serviceState;
                                LogManager.Log(eLogLevel.Warning,
                                 "sql server [{0}] instance state {1} InstanceOwner {2}", fci.Name, serviceState, fci.Owner);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
