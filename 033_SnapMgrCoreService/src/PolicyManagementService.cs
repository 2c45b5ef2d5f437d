/*
 * Creates, modifies and deletes backup policies, and all three public operations follow the same
 * path. On the first node to get a request, a host flagged as clustered is queried over WMI with
 * its credentials, and the answer rewrites the request's cluster flag and name. The local work
 * then goes one of two ways: a schedule with AppType true is sent to the SQL plugin's
 * SqlManagementService on localhost, and any other schedule becomes a job request for
 * SmScheduleJobManager. Last, only the first node sends a copy of the request to each other
 * cluster node. The copy is marked RequestForward, so a peer does its local step but does not fan
 * out again. Create and modify store job launcher details in the request Context before the plugin
 * call. Any exception becomes the response's Result.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrCore;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using Contracts;

namespace SnapMgrCoreService
{
    /// <summary>
    /// Service provider exposing policy create, modify and delete operations
    /// </summary>
    public partial class PolicyManagementService : SmServiceProvider, ISMPolicy
    {
        /// <summary>
        /// RequestForward tells the first node apart from a peer. A forwarded request skips both
        /// the cluster check and the fan-out, so the same request is never passed back around the
        /// cluster.
        /// </summary>
        public SmCreatePolicyResponse CreatePolicy(SmCreatePolicyRequest request)
        {
            // On the plugin path, this whole response object is replaced by the plugin's response,
            // not just its Result.
            var result = new SmCreatePolicyResponse();
            string clusterName = string.Empty;
            List<string> listofHosts = null;
            bool isClusterSetup = false;
            try
            {
                // The WMI answer overwrites ClusterHost. A host that the caller flagged as
                // clustered but that is not in a cluster is handled as a standalone host from here
                // on, and HostEx is passed on in that form.
                if (request.HostEx.ClusterHost && !request.RequestForward)
                {
                    // Cluster Check
                    isClusterSetup = SMWMIClusterWrapper.IsClusterSystemUsingWMIAndCredentails(request.HostEx.HostName, request.HostEx.UserName,
                                                                                 request.HostEx.Passphrase, out clusterName, out listofHosts);

                    request.HostEx.ClusterHost = isClusterSetup;
                    request.HostEx.ClusterName = clusterName;
                }

                // Only a non-null schedule with AppType true takes the plugin path. A null policy
                // or schedule falls to CreateScheduler, which returns null for it, so the response
                // keeps its default Result.
                if (request.Policy != null && request.Policy.Schedule != null && request.Policy.Schedule.AppType == true)
                {
                    // Creating SCJL info
                    SetScheduleJobLauncherAppDetails(request, request.ProtectionGroupName, request.Policy);
                    // The launcher name, command and path just written to request.Context travel
                    // to the plugin with the request.
                    result = RestAdapter.InvokeUrl<SmCreatePolicyRequest, SmCreatePolicyResponse>(request, (SmPluginCode)PluginCode.SQLPlugin,
                                                       "SqlManagementService", "CreatePolicy", "http", "localhost", false, true);
                }
                else
                {
                    // If the scheduler gives back null, the default Result stays in place.
                    var scheduleResult = CreateScheduler(request);
                    if (scheduleResult != null)
                    {
                        result.Result = scheduleResult;
                    }
                }

                // reaching here after send request to primary
                if (!request.RequestForward)
                {
                    // isClusterSetup can only be true when the cluster check ran on this call.
                    // Forwarded and standalone requests therefore end here.
                    if (isClusterSetup == true)
                    {
                        foreach (string host in listofHosts)
                        {
                            // For Each Neighbor, Create an Request
                            SmCreatePolicyRequest remoteRequest = new SmCreatePolicyRequest();
                            // Each peer gets a new request. Only the host name, the cluster flag
                            // and the cluster name are set on its HostEx, so the original UserName
                            // and Passphrase are not passed to peers.
                            remoteRequest.HostEx.HostName = host;
                            remoteRequest.HostEx.ClusterHost = true;
                            remoteRequest.HostEx.ClusterName = clusterName;

                            // The peer receives the same policy, group name and user operation
                            // context as the local call.
                            remoteRequest.Policy = request.Policy;
                            remoteRequest.ProtectionGroupName = request.ProtectionGroupName;
                            remoteRequest.UserOperationContext = request.UserOperationContext;
                            // The cluster list can include this machine. Its work was already done
                            // above, so that entry is skipped.
                            if (!SMWMIClusterWrapper.IsHostTheSame("localhost", remoteRequest.HostEx.HostName))
                            {
                                // With this flag set, the peer does its local step only and
                                // returns, which stops the fan-out after one level.
                                remoteRequest.RequestForward = true;
                                SmCreatePolicyResponse adapterResult;
                                // The URL is built from remoteRequest, whose HostName is the peer,
                                // and points at the peer's SMCorePolicyService CreatePolicy.
                                var remoteUrl = RestAdapter.ConfigureURLSmCore(remoteRequest, "SMCorePolicyService", "CreatePolicy", "");
                                LogUtility.WriteLog(string.Format("Remote URL for for CreatePolicy {0}", remoteUrl));
                                // Peers are called one after another. An exception from one call
                                // jumps to the catch, so the remaining peers are not contacted.
                                adapterResult = RestAdapter.Invoke<SmCreatePolicyRequest, SmCreatePolicyResponse>(remoteRequest, "POST", remoteUrl, false, false);
                                if (adapterResult != null && !result.Result.Failed())
                                {
                                    // A peer's result replaces only a successful one, so the
                                    // response reports the first failure, local or a peer's, else
                                    // the last peer that answered.
                                    result.Result = adapterResult.Result;
                                }
                                LogUtility.WriteLog(string.Format("End calling CreatePolicy for {0}", remoteUrl));
                            }
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                // This covers the WMI query, the local step and every peer call. The exception
                // replaces any Result set so far, and the caller gets a response rather than an
                // exception.
                result.Result = SmExceptionHandler.ToResult(ex, "CreatePolicy");
            }

            return result;
        }

        /// <summary>
        /// Turns the policy into a schedule job request for the local job manager. It returns null
        /// when the policy or its schedule is missing, or when the manager returns no response.
        /// </summary>
        private SMResult CreateScheduler(SmCreatePolicyRequest request)
        {
            SMResult result = null;

            if ((request.Policy == null) || (request.Policy.Schedule == null))
            {
                return result;
            }

            SmProtectionGroup group = new SmProtectionGroup();
            // The group carries only its name. No other protection group data is sent to the job
            // manager.
            group.Name = request.ProtectionGroupName;
            SmCreateScheduleJobRequest schedulerRequest = new SmCreateScheduleJobRequest();
            schedulerRequest.UserOperationContext = request.UserOperationContext;
            // This HostEx may already have its cluster flag and name rewritten by the cluster
            // check in CreatePolicy.
            schedulerRequest.HostEx = request.HostEx;
            schedulerRequest.Policy = request.Policy;
            schedulerRequest.Group = group;
            // A new job manager is made for each call, so no manager state is kept between policy
            // operations.
            SmScheduleJobManager schduleJobMgr = new SmScheduleJobManager();
            SmCreateScheduleJobResponse response = schduleJobMgr.CreateJob(schedulerRequest);
            if (response != null)
            {
                result = response.Result;
            }

            return result;
        }

        /// <summary>
        /// Works like CreatePolicy step for step. It differs only in the request and response
        /// types, the operation name ModifyPolicy used for the plugin and for peers, and its use of
        /// ModifyScheduler.
        /// </summary>
        public SmModifyPolicyResponse ModifyPolicy(SmModifyPolicyRequest request)
        {
            var result = new SmModifyPolicyResponse();
            string clusterName = string.Empty;
            List<string> listofHosts = null;
            bool isClusterSetup = false;
            try
            {
                // The check runs only when a non-forwarded request is flagged as clustered. The
                // WMI answer replaces the caller's flag and cluster name.
                if (request.HostEx.ClusterHost && !request.RequestForward)
                {
                    // Cluster Check
                    isClusterSetup = SMWMIClusterWrapper.IsClusterSystemUsingWMIAndCredentails(request.HostEx.HostName, request.HostEx.UserName,
                                                                                   request.HostEx.Passphrase, out clusterName, out listofHosts);

                    request.HostEx.ClusterHost = isClusterSetup;
                    request.HostEx.ClusterName = clusterName;
                }

                // When AppType is true, the plugin response replaces the whole response. Otherwise
                // the job manager path is used, and it yields null for a missing policy or
                // schedule.
                if (request.Policy != null && request.Policy.Schedule != null && request.Policy.Schedule.AppType == true)
                {
                    // Creating SCJL info
                    SetScheduleJobLauncherAppDetails(request, request.ProtectionGroupName, request.Policy);
                    result = RestAdapter.InvokeUrl<SmModifyPolicyRequest, SmModifyPolicyResponse>(request, (SmPluginCode)PluginCode.SQLPlugin,
                                                       "SqlManagementService", "ModifyPolicy", "http", "localhost", false, true);
                }
                else
                {
                    var scheduleResult = ModifyScheduler(request);
                    if (scheduleResult != null)
                    {
                        result.Result = scheduleResult;
                    }
                }

                // reaching here after send request to primary
                if (!request.RequestForward)
                {
                    if (isClusterSetup == true)
                    {
                        // Every node in the cluster list gets its own forwarded copy, except the
                        // one that matches this machine.
                        foreach (string host in listofHosts)
                        {
                            // For Each Neighbor, Create an Request
                            SmModifyPolicyRequest remoteRequest = new SmModifyPolicyRequest();
                            remoteRequest.HostEx.HostName = host;
                            remoteRequest.HostEx.ClusterHost = true;
                            remoteRequest.HostEx.ClusterName = clusterName;

                            remoteRequest.Policy = request.Policy;
                            remoteRequest.ProtectionGroupName = request.ProtectionGroupName;
                            remoteRequest.UserOperationContext = request.UserOperationContext;
                            if (!SMWMIClusterWrapper.IsHostTheSame("localhost", remoteRequest.HostEx.HostName))
                            {
                                // The forwarded flag makes the peer apply the change locally
                                // without calling its own peers.
                                remoteRequest.RequestForward = true;
                                SmModifyPolicyResponse adapterResult;
                                var remoteUrl = RestAdapter.ConfigureURLSmCore(remoteRequest, "SMCorePolicyService", "ModifyPolicy", "");
                                LogUtility.WriteLog(string.Format("Remote URL for for ModifyPolicy {0}", remoteUrl));
                                adapterResult = RestAdapter.Invoke<SmModifyPolicyRequest, SmModifyPolicyResponse>(remoteRequest, "POST", remoteUrl, false, false);
                                if (adapterResult != null && !result.Result.Failed())
                                {
                                    // A peer's result replaces only a successful one, so the first
                                    // failure is kept.
                                    result.Result = adapterResult.Result;
                                }
                                LogUtility.WriteLog(string.Format("End calling ModifyPolicy for {0}", remoteUrl));
                            }
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                // An exception anywhere above, including a peer call, becomes the Result and stops
                // any further peers from being called.
                result.Result = SmExceptionHandler.ToResult(ex, "ModifyPolicy");
            }

            return result;
        }

        /// <summary>
        /// Same shape as CreateScheduler, but it calls ModifyScheduleJobs. It returns null for a
        /// missing policy or schedule, or for a null manager response.
        /// </summary>
        private SMResult ModifyScheduler(SmModifyPolicyRequest request)
        {
            SMResult result = null;

            if ((request.Policy == null) || (request.Policy.Schedule == null))
            {
                return result;
            }

            SmProtectionGroup group = new SmProtectionGroup();
            group.Name = request.ProtectionGroupName;
            SmModifyScheduleJobRequest schedulerRequest = new SmModifyScheduleJobRequest();
            schedulerRequest.UserOperationContext = request.UserOperationContext;
            schedulerRequest.HostEx = request.HostEx;
            schedulerRequest.Policy = request.Policy;
            schedulerRequest.Group = group;
            SmScheduleJobManager schduleJobMgr = new SmScheduleJobManager();
            SmModifyScheduleJobResponse response = schduleJobMgr.ModifyScheduleJobs(schedulerRequest);
            if (response != null)
            {
                result = response.Result;
            }

            return result;
        }

        /// <summary>
        /// Follows the same cluster and fan-out path as create and modify, but works on a list of
        /// policies and sets no launcher details before the plugin call.
        /// </summary>
        public SmDeletePolicyResponse DeletePolicy(SmDeletePolicyRequest request)
        {
            var result = new SmDeletePolicyResponse();
            string clusterName = string.Empty;
            List<string> listofHosts = null;
            bool isClusterSetup = false;
            try
            {
                if (request.HostEx.ClusterHost && !request.RequestForward)
                {
                    // Cluster Check
                    isClusterSetup = SMWMIClusterWrapper.IsClusterSystemUsingWMIAndCredentails(request.HostEx.HostName, request.HostEx.UserName,
                                                                                   request.HostEx.Passphrase, out clusterName, out listofHosts);
                    request.HostEx.ClusterHost = isClusterSetup;
                    request.HostEx.ClusterName = clusterName;
                }

                // Only the first policy decides the path. For example, a list whose first schedule
                // has AppType true and whose second has AppType false is sent to the plugin in
                // full. A null or empty list goes to DeleteScheduler, which returns null.
                if (request.Policies != null && request.Policies.Any() && request.Policies.First().Schedule != null && request.Policies.First().Schedule.AppType == true)
                {
                    // Deleting SCJL info
                    result = RestAdapter.InvokeUrl<SmDeletePolicyRequest, SmDeletePolicyResponse>(request, (SmPluginCode)PluginCode.SQLPlugin,
                                                       "SqlManagementService", "DeletePolicy", "http", "localhost", false, true);
                }
                else
                {
                    // DeleteScheduler makes one job manager call per policy in the list.
                    var scheduleResult = DeleteScheduler(request);
                    if (scheduleResult != null)
                    {
                        result.Result = scheduleResult;
                    }
                }


                // reaching here after send request to primary
                if (!request.RequestForward)
                {
                    if (isClusterSetup == true)
                    {
                        foreach (string host in listofHosts)
                        {
                            // For Each Neighbor, Create an Request
                            SmDeletePolicyRequest remoteRequest = new SmDeletePolicyRequest();
                            remoteRequest.HostEx.HostName = host;
                            remoteRequest.HostEx.ClusterHost = true;
                            remoteRequest.HostEx.ClusterName = clusterName;
                            remoteRequest.ProtectionGroupName = request.ProtectionGroupName;
                            remoteRequest.UserOperationContext = request.UserOperationContext;
                            // The peer receives the whole policy list and makes the same path
                            // choice from its first entry.
                            remoteRequest.Policies = request.Policies;
                            if (!SMWMIClusterWrapper.IsHostTheSame("localhost", remoteRequest.HostEx.HostName))
                            {
                                // The copy is marked as forwarded so the peer deletes locally and
                                // does not fan out.
                                remoteRequest.RequestForward = true;
                                SmDeletePolicyResponse adapterResult;
                                var remoteUrl = RestAdapter.ConfigureURLSmCore(remoteRequest, "SMCorePolicyService", "DeletePolicy", "");
                                LogUtility.WriteLog(string.Format("Remote URL for for DeletePolicy {0}", remoteUrl));
                                adapterResult = RestAdapter.Invoke<SmDeletePolicyRequest, SmDeletePolicyResponse>(remoteRequest, "POST", remoteUrl, false, false);
                                if (adapterResult != null && !result.Result.Failed())
                                {
                                    // Like create and modify, a peer's result replaces only a
                                    // successful one.
                                    result.Result = adapterResult.Result;
                                }
                                LogUtility.WriteLog(string.Format("End calling DeletePolicy for {0}", remoteUrl));
                            }
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                // An exception replaces any Result gathered so far, and any peers not yet reached
                // are skipped.
                result.Result = SmExceptionHandler.ToResult(ex, "DeletePolicy");
            }

            return result;
        }

        /// <summary>
        /// Deletes one scheduler job per policy. It returns null for a null or empty list,
        /// otherwise the first failed job manager response, else the last one.
        /// </summary>
        private SMResult DeleteScheduler(SmDeletePolicyRequest request)
        {
            SMResult result = null;

            if ((request.Policies == null) || !request.Policies.Any())
            {
                return result;
            }
            // The result starts as a non-null SMResult so that Failed() can be called before the
            // first job response. If every response is null, this new object is what gets
            // returned.
            result = new SMResult();

            foreach (var policy in request.Policies)
            {
                SmDeleteScheduleJobRequest schedulerRequest = new SmDeleteScheduleJobRequest();
                schedulerRequest.UserOperationContext = request.UserOperationContext;
                schedulerRequest.HostEx = request.HostEx;
                // Only each policy's schedule is sent. For example, a list of two policies gives
                // two DeleteJob calls, each with a new job manager.
                schedulerRequest.Schedule = policy.Schedule;
                SmScheduleJobManager schduleJobMgr = new SmScheduleJobManager();
                SmDeleteScheduleJobResponse response = schduleJobMgr.DeleteJob(schedulerRequest);
                if (response != null && !result.Failed())
                {
                    // A later result replaces only a successful one, so the first failure is
                    // kept.
                    result = response.Result;
                }
            }

            return result;
        }

        /// <summary>
        /// Stores three string entries in request.Context: a fixed launcher executable name, plus
        /// the command and app path from ConstructScheduledJobParameter. A null request returns
        /// with nothing written.
        /// </summary>
        private void SetScheduleJobLauncherAppDetails(SmRequest request, string protectionGroupName, SmPolicy policy)
        {
            if (request == null)
            {
                return;
            }
            string commandWithArgs = string.Empty;

            // The launcher name is written before the command is built, so it is already in
            // request.Context when ConstructScheduledJobParameter receives the request.
            request.Context["SchedulerJobLauncherAppName", Types._str] = "smjoblauncher.exe";

            // Constructing the command
            string appPath;
            // The command is the return value and the app path comes back through the out
            // parameter. Both are written to the Context next.
            string command = SmScheduleJobManager.ConstructScheduledJobParameter(request, protectionGroupName, policy, out appPath, out commandWithArgs);

            request.Context["SchedulerJobLauncherCommand", Types._str] = command;
            request.Context["SchedulerJobLauncherAppPath", Types._str] = appPath;
        }
    }
}
