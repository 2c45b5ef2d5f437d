/*
 * Handles scheduler queries and scheduler actions for the protection group service. A scheduler
 * query that names a SQL Server instance goes to the SQL plugin over REST. Any other query lists
 * the local schedule job manager's jobs. When the query is the first one on a cluster node, it is
 * also sent over REST to each other node that WMI reports, and their jobs are added to the list.
 * Task actions are passed to the schedule job manager. Both operations catch exceptions and return
 * them as a failed result on the response instead of throwing.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;
using SnapMgrCore;
using System;
using System.Collections.Generic;
using System.Security;

namespace SnapMgrCoreService
{
    /// <summary>
    /// ProtectionGroupService
    /// </summary>
    public class ProtectionGroupService: SmServiceProvider, IProtectionGroup
    {
        /// <summary>
        /// Create ProtectionGroup on DataFabric
        /// </summary>
        /// <param name="request">protection group name</param>
        /// <returns></returns>
        public SmCreateProtectionGroupResponse CreateProtectionGroup(SmCreateProtectionGroupRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// DeleteProtectionGroup
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmDeleteProtectionGroupResponse DeleteProtectionGroup(SmDeleteProtectionGroupRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Modify the Protection Group
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmModifyProtectionGroupResponse ModifyProtectionGroup (SmModifyProtectionGroupRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// AttachPolicy
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmAttachPolicyResponse AttachPolicy(SmAttachPolicyRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// DetachPolicy
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmDetachPolicyResponse DetachPolicy(SmDetachPolicyRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// SetDatasetMaintenanceMode
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmSetDatasetMaintenanceModeResponse SetDatasetMaintenanceMode(SmSetDatasetMaintenanceModeRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// GetProtectionGroups
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmGetProtectionGroupsResponse GetProtectionGroups(SmGetProtectionGroupsRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// GetDatasetJobDetails
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmGetDatasetJobDetailsResponse GetDatasetJobDetails(SmGetDatasetJobDetailsRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Get all SnapManager database backup schedulers
        /// </summary>
        /// <returns>SmGetSchedulerResponse</returns>
        public SmGetSchedulerResponse GetSchedulers(SmGetSchedulerRequest request)
        {
            // The response is created before the try, so jobs gathered before an exception are
            // still returned along with the error result.
            SmGetSchedulerResponse resultResponse = new SmGetSchedulerResponse();
            // Only the WMI cluster check fills tempClusterName and remoteHostsName. If that check
            // is skipped, isRemoteHosts stays false and the per-node loop further down does not
            // run.
            string tempClusterName = string.Empty;
            List<string> remoteHostsName = null;
            bool isRemoteHosts = false;  
            
            try
            {
                // SQL scheduler
                if (request.SchedulerSQLInstance != null)
                {
                    LogUtility.WriteLog(eLogLevel.Info, "Get schedulers from SQL Server Instance: " + request.SchedulerSQLInstance.Id);

                    // A named SQL instance hands the whole request to the SQL plugin's management
                    // service and returns that answer as is, with no local or cluster lookup.
                    return RestAdapter.InvokeUrl<SmGetSchedulerRequest, SmGetSchedulerResponse>(request, SmPluginCode.SMSQL, SMIDs.SqlManagementService, "GetSchedulers");
                }

                // Only a request flagged as a cluster host that was not forwarded from another
                // node runs WMI discovery. Forwarded requests skip it.
                if (request.HostEx.ClusterHost && request.RequestForward == false)
                {
                    isRemoteHosts = SMWMIClusterWrapper.IsClusterSystemUsingWMIAndCredentails(request.HostEx.HostName, request.HostEx.UserName, request.HostEx.Passphrase, out tempClusterName, out remoteHostsName);
                    // The flag is overwritten with the WMI answer, so a host flagged as a cluster
                    // that WMI does not confirm is treated as standalone from here on.
                    request.HostEx.ClusterHost = isRemoteHosts;
                    request.HostEx.ClusterName = tempClusterName;
                }

                {
                    // This node's own jobs are listed on every request; on an original cluster
                    // request the loop below adds those of the other nodes.
                    SmScheduleJobManager smScheduleJobMgr = new SmScheduleJobManager();
                    // A null or empty SchedulerName lists every local job. A name that matches no
                    // job adds nothing and does not fail.
                    if (string.IsNullOrEmpty(request.SchedulerName))
                    {
                        var schedulers = smScheduleJobMgr.GetSchedulerJobs();
                        resultResponse.SchedulerInfo.AddRange(schedulers);
                    }
                    else
                    {
                        var scheduler = smScheduleJobMgr.GetSchedulerJob(request.SchedulerName);
                        if (scheduler != null)
                            resultResponse.SchedulerInfo.Add(scheduler);
                    }
                }

                // The jobs of other nodes are collected only on the original request and only when
                // WMI reported a cluster with remote nodes.
                if (!request.RequestForward)
                {
                    if (isRemoteHosts)
                    {
                        foreach (string remoteHost in remoteHostsName)
                        {
                            // Each node gets a new request that carries only its host name, the
                            // caller's operation context and the same scheduler filter.
                            SmGetSchedulerRequest remoteRequest = new SmGetSchedulerRequest();
                            remoteRequest.HostEx.HostName = remoteHost;
                            remoteRequest.UserOperationContext = request.UserOperationContext;
                            remoteRequest.SchedulerName = request.SchedulerName;

                            // The node that is the local host is skipped because its jobs were
                            // already added above.
                            if (!SMWMIClusterWrapper.IsHostTheSame(SMConstants.LocalHost, remoteRequest.HostEx.HostName))
                            {
                                request.RequestForward = true;

                                // The URL is built from the node's host name and points at this
                                // same service's GetSchedulers method.
                                string remoteUrl = RestAdapter.ConfigureURLSmCore(remoteRequest, "SMProtectionGroupService", SMAPIMethods.GetSchedulers);
                                LogUtility.WriteLog(string.Format("Remote URL for for getting scheduler information {0}", remoteUrl));

                                SmGetSchedulerResponse remoteResponse = RestAdapter.Invoke<SmGetSchedulerRequest, SmGetSchedulerResponse>(remoteRequest, RestMethod.POST, remoteUrl);

                                // A null reply from a node is ignored and the loop moves to the
                                // next node. An exception, however, jumps to the catch, which ends
                                // the loop and keeps the jobs collected so far.
                                if (remoteResponse != null)
                                { resultResponse.SchedulerInfo.AddRange(remoteResponse.SchedulerInfo); }

                                LogUtility.WriteLog(string.Format("End calling GetSchedulers for {0}", remoteUrl));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is labelled with the operation name and stored on the partially
                // filled response.
                resultResponse.Result = ex.ToResult("GetSchedulers");
            }
         
            return resultResponse;
        }

        /// <summary>
        /// Perform action like Enable, Disable or Delete to SnapManager Scheduler
        /// </summary>
        /// <param name="request">Action type</param>
        /// <returns>SmSetSchedulerTaskActionResponse</returns>
        public SmSetSchedulerTaskActionResponse SchedulerTaskAction(SmSetSchedulerTaskActionRequest request)
        {
            // If ExecuteTaskAction throws, this new response is the one the catch block fills in
            // and returns.
            SmSetSchedulerTaskActionResponse resultResponse = new SmSetSchedulerTaskActionResponse();
            
            try
            {
                LogUtility.WriteLog(string.Format("Start calling SchedulerTaskAction"));
                SmScheduleJobManager smScheduleJobMgr = new SmScheduleJobManager();
                // On success, the manager's own response replaces the placeholder completely.
                resultResponse = smScheduleJobMgr.ExecuteTaskAction(request);

                LogUtility.WriteLog(string.Format("End calling SchedulerTaskAction"));
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(ex.Message);
                // An error code that is already set is kept. A zero code becomes -1 so that the
                // caller always sees a nonzero code on an exception.
                if (resultResponse.Result._errorCode == 0)
                {
                    resultResponse.Result._errorCode = -1;
                }
                resultResponse.Result._message = ex.Message;
            }
            return resultResponse;
        }
        
        /// <summary>
        /// Get the list of Dataset names
        /// </summary>
        /// <returns></returns>
        public List<SmKeyValue> GetDataSetNames(SmRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Get the list of Dataset names along with PG name
        /// </summary>
        /// <returns></returns>
        public SmGetDataSetLiteResponse GetDataSetLite(SmGetDataSetLiteRequest request)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Copy multiple database backup schedulers
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmCopySchedulesResponse CopySchedules(SmCopySchedulesRequest request)
        {
            throw new System.NotImplementedException();
        }


    }
}
