/*
 * Manages SQL Server Agent jobs that run scheduled policy commands: it creates, recreates,
 * deletes, alters and lists them. Each public entry point gets credentials from
 * SmSqlHelper.GetSqlAccess and builds an SmoJobAgent bound to the scheduler SQL instance's Id,
 * then hands the job operation to that agent. Creation follows a fixed order: it checks for
 * Windows-mode run-as credentials, makes sure SQL Server Agent is running, creates a Windows
 * proxy, builds the command line from request context, and then creates the job. For a standalone
 * instance the agent is a local Windows service; for a clustered instance it is a cluster
 * resource. On clustered instances, create, delete and alter act only when IsFCIOwner reports that
 * the local host is the active node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapMgrContracts;
using System.Runtime.Remoting.Messaging;
using SMCoreContracts;
using SmSqlSMO;
using SnapMgrHelper;
using System.ServiceProcess;
using System.Net;
namespace GaldaLor.SnapManager.Schedule
{
    /// <summary>
    /// Stateless helpers; every call builds its own SmoJobAgent, so nothing is shared between
    /// calls.
    /// </summary>
    public static class SqlScheduleJobManager
    {
        /// <summary>
        /// Returns an SMResult that is set to error code -1 only when starting the agent fails; an
        /// invalid request throws instead.
        /// </summary>
        public static SMCoreContracts.SMResult CreateScheduleJob(SMCoreContracts.SmCreatePolicyRequest request)
        {
            SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose, "CreateScheduleJob start");
            SMResult result = new SMResult();

            var instanceToSchedule = request.Policy.Schedule.SchedulerSQLInstance;
            // The instance must exist and have a non-blank Id, because the Id is what SmoJobAgent
            // connects to.
            if (instanceToSchedule == null || String.IsNullOrWhiteSpace(instanceToSchedule.Id))
            {
                throw new ArgumentException("SqlInstnace is null or empty");
            }

            // A null AuthMode falls back to SQL, so a schedule without an explicit mode is
            // rejected by the check below.
            SMCoreContracts.SmAuth FCIAuth = new SMCoreContracts.SmAuth() { UserName = request.Policy.Schedule.UserName, Passpharse = request.Policy.Schedule.Password, AuthMode = request.Policy.Schedule.AuthMode ?? SmAuthMode.SQL };
            
            // These schedule credentials are used only for the job proxy; cluster calls use the
            // caller's credentials instead.
            if (FCIAuth.AuthMode != SmAuthMode.Windows)
            {
                throw new  Exception("Windows RunAs account not found");
            }

            SMCoreContracts.SmAuth dbCred = SmSqlHelper.GetSqlAccess(request, instanceToSchedule);
            global::SmSqlSMO.SmoJobAgent smoJobAgent = new global::SmSqlSMO.SmoJobAgent(instanceToSchedule.Id, dbCred, SmSqlHelper.SQL_QUERY_TIMEOUT);
            

            //validate request
            if (request.UserOperationContext.User.Auth == null || request.UserOperationContext.User.Auth.AuthMode != SmAuthMode.Windows)
            {
                // The caller's own Auth must be Windows mode, because StartSQLAgent passes it on
                // as the account for cluster WMI calls.
                throw new ArgumentException("Invalid Input: request is not valid ");
            }

            // Returns early when the agent could not be started, or when a clustered instance is
            // not owned by this node. In the second case StartFCIAgent leaves result untouched, so
            // the caller receives a success result and no job is created.
            if (!StartSQLAgent(instanceToSchedule, result, smoJobAgent, request.UserOperationContext.User.Auth))
            {
                return result;
            }

            //Get windows proxy account
            string proxyAccountName = null;
            // The proxy name comes back through the out parameter and is passed to CreateJob along
            // with the command.
            smoJobAgent.CreateWindowsUserProxy(FCIAuth.UserName, FCIAuth.Passpharse, out proxyAccountName);
            
            //Create command to be scheduled
            string jobCommand = ConstructScheduledJobCommand(request);
            
            //Create job 
            smoJobAgent.CreateJob(request, jobCommand, proxyAccountName);

            return result;
        }
        /// <summary>
        /// check whether sqlagent service is started or not, if not start the sqlagent service
        /// </summary>
        /// <param name="sqlInstance"></param>
        /// <param name="result"></param>
        /// <param name="smoJobAgent"></param>
        /// <returns></returns>
        static bool StartSQLAgent(SmObject sqlInstance, SMResult result, SmoJobAgent smoJobAgent, SMCoreContracts.SmAuth FCIAuth)
        {
            try
            {
                // Clustered instances are handled through the cluster rather than the local
                // Service Control Manager.
                if (smoJobAgent.IsClusteredSqlServer())
                {
                    return StartFCIAgent(FCIAuth, sqlInstance, result, smoJobAgent);
                }
                
                SnapMgrContracts.LogUtility.WriteLog( eLogLevel.Verbose,
                    "Trying to start SQL Server Agent...");

                // The service name depends on whether the Id differs from its extracted instance
                // name. When the Id equals that name, the default-instance agent service is used.
                // Otherwise the service name is the named-instance prefix followed by the instance
                // name.
                var instanceName = SmSqlHelper.GetInstanceName(sqlInstance.Id);
                var szServiceName = string.Empty;

                if (sqlInstance.Id.Equals(instanceName))
                {
                    szServiceName = SmSqlHelper.DEFAULINSTANCETAGENT;
                }
                else
                {
                    szServiceName = SmSqlHelper.NAMEDINSTANCEAGENT + instanceName;
                }

                // Both sides are upper-cased, so the service name is matched without regard to
                // case.
                ServiceController sqlAgent =
                    ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.ToUpper() == szServiceName.ToUpper());

                if (sqlAgent == null)
                    throw new Exception("Not able to find SQL Agent Service for " + sqlInstance.Id + " in the machine.");
                // Any state other than Running, such as Stopped or StartPending, leads to a Start
                // call.
                if (sqlAgent.Status != ServiceControllerStatus.Running)
                {
                    SnapMgrContracts.LogUtility.WriteLog( eLogLevel.Verbose, "Starting SQL Agent service " + sqlAgent.DisplayName + "...");
                    // 60000 ms is 60 seconds. WaitForStatus throws a timeout exception if Running
                    // is not reached by then, and the catch below turns it into a -1 result.
                    TimeSpan timeout = TimeSpan.FromMilliseconds(60000);
                    sqlAgent.Start();
                    sqlAgent.WaitForStatus(ServiceControllerStatus.Running, timeout);

                    SnapMgrContracts.LogUtility.WriteLog( eLogLevel.Verbose, "SQL Server Agent started successfully.");
                }
                else
                {
                    SnapMgrContracts.LogUtility.WriteLog( eLogLevel.Verbose , "SQL Server Agent is already in running state.");
                }
                return true;
            }

            catch (Exception ex)
            {
                // Any failure, whether a missing service, a start error or a timeout, becomes
                // error code -1 with the exception message, and the method returns false.
                result.Set(-1, ex.Message);
                SnapMgrContracts.LogUtility.WriteLog( eLogLevel.Error, ex.Message);
            }
            return false;
        }


        /// <summary>
        /// Start SQL agent on FCI node
        /// </summary>
        /// <param name="FCIAuth"></param>
        /// <param name="sqlInstance"></param>
        /// <param name="result"></param>
        /// <param name="smoJobAgent"></param>
        /// <returns></returns>
        static bool StartFCIAgent(SMCoreContracts.SmAuth FCIAuth, SMCoreContracts.SmObject sqlInstance, SMResult result, SmoJobAgent smoJobAgent)
        {
            //Check whether this is the current FCI owner or not
            if (!IsFCIOwner(smoJobAgent))
            {
                // Returns false without setting result, so a non-owner node skips creation
                // silently and does not report an error.
                SnapMgrContracts.LogUtility.WriteLog( eLogLevel.Verbose,"This is not the Active FCI node so skipping SQL Schedule job creation.");
                return false;
            }

            SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose,
                    "Trying to Bring SQL Server Agent Online on FCI...");
            try
            {
                string clusterName;
                // IsClusterNode supplies the cluster name that all the WMI queries below run
                // against.
                if (!SmSqlSMO.SMOHelper.IsClusterNode(out clusterName))
                {
                    throw new Exception("Failed to get ClusterName");
                }

                // Fetches every network-name resource in the cluster, using the supplied Windows
                // credentials.
                List<SMClusterResource> fciNetworkResources = SMWMIClusterWrapper.GetClusterResourcesOfTypeUsingCredentails(
                                                                ResourceTypes._network,
                                                                clusterName,
                                                                FCIAuth.UserName,
                                                                FCIAuth.Passpharse);

                // This empty list is replaced at once by the query result.
                List<SMClusterResource> fciAgents = new List<SMClusterResource>();

                //As of today, there is no provision to do a targeted extraction of resources on a FCI. 
                fciAgents =
                    SMWMIClusterWrapper.GetClusterResourcesOfTypeUsingCredentails(ResourceTypes._sqlagent,
                                                                            clusterName,
                                                                            FCIAuth.UserName,
                                                                            FCIAuth.Passpharse);

                // The network name is taken from the instance Id; without it no resource group can
                // be matched.
                string networkName = SmSqlHelper.ExtractName(sqlInstance.Id, false);
                if (string.IsNullOrWhiteSpace(networkName))
                {
                    throw new Exception("Failed to online SQL Server Agent on FCI. Network name not found");
                }

                // Picks the first network resource whose name contains the network name as a
                // substring.
                SMClusterResource fciNetwork =
                    fciNetworkResources.FirstOrDefault(fciNtk => fciNtk.strName.Contains(networkName));

                // The agent resource is chosen by sharing the network resource's group. If no
                // network matched, the predicate is false for every entry, so fciAgent is null and
                // the next check throws.
                SMClusterResource fciAgent =
                    fciAgents.FirstOrDefault(fciInst => ((fciNetwork != null) && (fciInst.strResGroup.Equals(fciNetwork.strResGroup))));

                if (fciAgent == null)
                {
                    throw new Exception("Failed to online SQL Server Agent on FCI. FCI instance not found.");
                }

                if (fciAgent.state != SMClusterResourceState.ClusterResourceOnline)
                {
                    // Only an agent resource that is not already online is brought online; a false
                    // return is turned into an exception.
                    bool success = SMWMIClusterWrapper.OnlineResourceUsingCredentails(fciAgent.strName,
                                                                                        ResourceTypes._sqlagent, 
                                                                                        clusterName, 
                                                                                        FCIAuth.UserName, 
                                                                                        FCIAuth.Passpharse);

                    if (!success)
                    {
                        throw new Exception("Failed to online SQL Server Agent on FCI.");
                    }

                    LogUtility.WriteLog(eLogLevel.Verbose,
                                        "SQL Server Agent on FCI started.");

                    LogUtility.WriteLog(eLogLevel.Verbose,
                        "Bringing Online SQL Server Agent finished on FCI.");
                }
                else
                {
                    LogUtility.WriteLog(eLogLevel.Verbose,
                                        "SQL Server Agent is already Online on FCI.");
                }

                return true;
            }
            catch (Exception ex)
            {
                result.Set(-1, ex.Message);
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, ex.Message);
            }
            return false;
        }



        /// <summary>
        /// Compares the physical NetBIOS name reported through the SQL connection with the local
        /// DNS host name, ignoring case. A match means the instance is currently running on this
        /// machine.
        /// </summary>
        static bool IsFCIOwner(SmoJobAgent smoJobAgent)
        {
            var fciOwner = smoJobAgent.GetComputerNamePhysicalNetBIOS();

            if (fciOwner.ToUpper().Equals(Dns.GetHostName().ToUpper()))
                return true;
              
            return false;
        }

        /// <summary>
        /// All three context keys must be present. For example, path C:\Tools, name launcher.exe
        /// and command run -x give C:\Tools\launcher.exe "run -x". The keys are checked in
        /// Context.Context.Data, but their values are read through the Context indexer.
        /// </summary>
        static string ConstructScheduledJobCommand(SMCoreContracts.SmCreatePolicyRequest request)
        {
            if (request.Context.Context.Data.Exists(x => x.Key == "SchedulerJobLauncherAppPath"))
            {
                if (request.Context.Context.Data.Exists(x => x.Key == "SchedulerJobLauncherAppName"))
                {
                    if (request.Context.Context.Data.Exists(x => x.Key == "SchedulerJobLauncherCommand"))
                    {
                        string jobCommand = string.Format("{0}\\{1} \"{2}\"",
                            request.Context["SchedulerJobLauncherAppPath"].Value,
                            request.Context["SchedulerJobLauncherAppName"].Value,
                            request.Context["SchedulerJobLauncherCommand"].Value);

                        return jobCommand;
                    }
                }
            }

            // Reached when any one of the three keys is absent.
            throw new ArgumentException("Missing context input for job command");

        }
        /// <summary>
        /// Deletes the job for each policy that has a schedule with AppType set to true; a null
        /// AppType counts as false. Policies are processed in order, so an early return leaves jobs
        /// from earlier policies already deleted.
        /// </summary>
        public static SMResult DeleteScheduleJob(SMCoreContracts.SmDeletePolicyRequest request)
        {
            SMResult result = new SMResult();

            foreach (var p in request.Policies)
            {
                if (p.Schedule != null)
                {
                    if (p.Schedule.AppType.GetValueOrDefault())
                    {
                        // An empty task name stops the whole loop with error -1 and returns that
                        // result instead of throwing.
                        if (string.IsNullOrEmpty(p.Schedule.TaskName))
                        {
                            result._message = "Invalid Input: The schedule job request is not valid.";
                            result._errorCode = -1;
                            return result;
                        }
                        else
                        {
                            var instanceToSchedule = p.Schedule.SchedulerSQLInstance;
                            if (instanceToSchedule == null)
                            {
                                // A missing instance throws, unlike the empty task name above,
                                // which returns an error result.
                                throw new ArgumentException("SqlInstnace name is null or empty");

                            }

                            SMCoreContracts.SmAuth dbCred = SmSqlHelper.GetSqlAccess(request, instanceToSchedule);
                            global::SmSqlSMO.SmoJobAgent smoJobAgent = new global::SmSqlSMO.SmoJobAgent(instanceToSchedule.Id, dbCred, SmSqlHelper.SQL_QUERY_TIMEOUT);

                            if (smoJobAgent.IsClusteredSqlServer())
                            {
                                if (!IsFCIOwner(smoJobAgent))
                                {
                                    SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose, "This is not the Active FCI node so skipping SQL Schedule job deletion.");
                                    // On a cluster, non-owner nodes skip this policy and move on
                                    // to the next one.
                                    continue;
                                }
                            }

                            smoJobAgent.DeleteJob(p.Schedule.TaskName);
                        }
                    }

                }

            }

            return result;

        }

        /// <summary>
        /// Copies the policy, user context and context into a create request and runs the full
        /// create path, including its credential checks and agent start.
        /// </summary>
        public static SMResult ModifyScheduleJob(SMCoreContracts.SmModifyPolicyRequest request)
        {
            SMCoreContracts.SmCreatePolicyRequest createRequest = new SMCoreContracts.SmCreatePolicyRequest()
            {
                Policy = request.Policy ,
                UserOperationContext = request.UserOperationContext,
                Context = request.Context
            };

            return CreateScheduleJob(createRequest);
        }

        /// <summary>
        /// Applies request.TaskAction to the job named by each schedule's TaskName. Errors
        /// propagate as exceptions, because nothing is caught here.
        /// </summary>
        public static void AlterScheduledJob(SnapMgrContracts.SmSetSchedulerTaskActionRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "AlterScheduledJob start");
             SMCoreContracts.SMResult result = new SMCoreContracts.SMResult();

                foreach ( SMCoreContracts.SmSchedule schedule  in request.Scheduler)    
                {
                     SMCoreContracts.SmObject sqlInstance = schedule.SchedulerSQLInstance;
                     if (sqlInstance == null)
                     {
                         // Throws at the first schedule without an instance; schedules before it
                         // have already been altered.
                         throw new ArgumentException("Invalid Input: SchedulerSQLInstance is null");
                     }

                     SMCoreContracts.SmAuth dbCred = SmSqlHelper.GetSqlAccess(request, sqlInstance);
                     global::SmSqlSMO.SmoJobAgent smoJobAgent = new global::SmSqlSMO.SmoJobAgent(sqlInstance.Id, dbCred, SmSqlHelper.SQL_QUERY_TIMEOUT);

                     if (smoJobAgent.IsClusteredSqlServer())
                     {
                        if (!IsFCIOwner(smoJobAgent))
                        {
                            SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose, "This is not the Active FCI node so skipping SQL Schedule altering job.");
                            // Non-owner cluster nodes skip this schedule and continue with the
                            // rest.
                            continue;
                        }
                     }

                     smoJobAgent.AlterJob(schedule.TaskName, request.TaskAction);
                    
                }
        }

        /// <summary>
        /// Fills the caller's response.SchedulerInfo list, which must already exist; no owner check
        /// is made, so any node can list jobs.
        /// </summary>
        public static void GetSchedulers(SnapMgrContracts.SmGetSchedulerRequest request, SnapMgrContracts.SmGetSchedulerResponse response)
        {

            SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose, "GetSchedulers start");
            SMCoreContracts.SmAuth dbCred = SmSqlHelper.GetSqlAccess(request, request.SchedulerSQLInstance);
            global::SmSqlSMO.SmoJobAgent smoJobAgent = new global::SmSqlSMO.SmoJobAgent(request.SchedulerSQLInstance.Id, dbCred, SmSqlHelper.SQL_QUERY_TIMEOUT);

            // A null or empty name lists every job; otherwise only the named job is looked up.
            if (String.IsNullOrEmpty(request.SchedulerName))
            {
                var schedulerInfo = smoJobAgent.GetSchedulerJobs();
                response.SchedulerInfo.AddRange(schedulerInfo);
            }
            else
            {
                var schedulerInfo = smoJobAgent.GetSchedulerJob(request.SchedulerName);
                // When the named job is not found, nothing is added and the response list stays as
                // it was.
                if (schedulerInfo != null)
                {
                    response.SchedulerInfo.Add(schedulerInfo);
                }
            }
        }

    }
}
