/*
 * Implements the host-side calls of IHostManagement. Each public method takes a request contract,
 * does local work or forwards the request to a plugin over HTTP, and returns a response object
 * that carries a result code and message instead of throwing. Plugin calls are routed by
 * SmPluginCode, which picks the URL, the plugin path segment and the Windows service name; when a
 * plugin call fails, DiscoverPlugin falls back to querying the local service controller.
 * Job-scoped calls set the log job context first and close the job log in finally, so each job id
 * opened for logging is also closed. A lazily created static job manager is shared by all
 * instances and receives restarted jobs, and ConfigureService can rewrite the process config file
 * and refresh its appSettings section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using JobManager;

using SMCoreContracts;
using SMCoreContracts.Logs;
using SMCoreContracts.Virtualization;

using SmJobsHelper;

using SnapMgrContracts;
using SnapMgrContracts.Workflow;

using SnapMgrCoreService.Workflows;
using SnapMgrCoreService.Workflows.Activities.Common;

using SnapMgrCoreResource;

using SnapMgrHelper;

namespace SnapMgrCoreService
{
    /// <summary>
    /// Host management service calls
    /// </summary>
    [Serializable]    
    public partial class HostManagementService : SmServiceProvider, IHostManagement
    {
        #region SmHostManagement Service Call

        /// <summary>
        /// To get the host information
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmGetHostResponse GetHostInfo(SmGetHostRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "GetHostInfo called");
            SmGetHostResponse response = new SmGetHostResponse();
            try
            {
                // A missing request or HostEx returns the freshly built response untouched: no
                // hosts are added and this method sets no error code.
                if (request == null || request.HostEx == null)
                {
                    return response;
                }
                // poHost collects the BIOS id, hypervisor type and cluster data from the steps
                // below, and it is the single host this method adds to the response.
                SmHost poHost = new SmHost();
                // Get host config from SDW
                if (SmCacheService.IsSDWPresent())
                {
                    // The SDW plugin is asked about the local machine name through
                    // RestAdapter.InvokeUrl over http on localhost, not about the HostName given
                    // in the request.
                    SmGetHostInfoRequest sdRequest = new SmGetHostInfoRequest();
                    sdRequest.Host = Environment.MachineName;
                    SmGetHostInfoResponse sdResponse = RestAdapter.InvokeUrl<SmGetHostInfoRequest, SmGetHostInfoResponse>(sdRequest, SmPluginCode.SDW, "SnapDrivePlugIn", "GetHostInfo",
                                                                                 "http", "localhost", false, true);
                    // A non-zero plugin error code ends the call with -1 and the plugin's message,
                    // while a null reply is not treated as an error and leaves poHost without BIOS
                    // and hypervisor data.
                    if (sdResponse != null && sdResponse.Result.ErrorCode != 0)
                    {
                        LogUtility.WriteLog("Failed to get Host Information " + sdResponse.Result.Message);
                        response.Result.Set(-1, sdResponse.Result.Message);
                        return response;
                    }

                    // Only Hosts[0] is read. If the reply lists several hosts the rest are
                    // ignored, and if it lists none the two fields keep their defaults.
                    if (sdResponse != null && sdResponse.HostInfo != null && sdResponse.HostInfo.Hosts != null && sdResponse.HostInfo.Hosts.Count() > 0)
                    {
                        poHost.HostBIOSID = sdResponse.HostInfo.Hosts[0].HostBIOSID;
                        poHost.HypervisorType = sdResponse.HostInfo.Hosts[0].HypervisorType;
                    }
                }

                // For a non-cluster request the WMI cluster probe is skipped, and the host goes
                // back with only the SDW-derived fields.
                if (!request.HostEx.ClusterHost)
                {
                    response.HostInfo.Hosts.Add(poHost);
                    return response;
                }
                
                // The cluster probe targets request.HostEx.HostName, which may differ from the
                // Environment.MachineName used for the SDW query above.
                SMWMIClusterWrapper cluster = new SMWMIClusterWrapper(request.HostEx.HostName);
                string clusterName;
                List<string> members;
                // When WMI does not report a cluster, poHost is still returned, but ClusterHost is
                // not set here and nothing is added to Members.
                if (cluster.IsClusterSystemUsingWMI(out clusterName, out members))
                {
                    poHost.ClusterName = clusterName;
                    poHost.ClusterHost = true;
                    poHost.ClusterName = clusterName;
                    poHost.Members.AddRange(members);
                }

                response.HostInfo.Hosts.Add(poHost);

                return response;
            }
            catch (Exception ex)
            {
                // Any exception becomes a resource message formatted around the exception text and
                // is passed to SmExceptionHandler. The result's error code is not set in this
                // branch.
                string errorMsg = string.Format(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_HOST_RESOURCE_NOT_FOUND), ex.Message);
                response.Result.Message = errorMsg;
                SmExceptionHandler.ProcessSmError(errorMsg);
                return response;
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "GetHostInfo finished execution");
            }
        }

        #endregion

        #region SMPlugin Service call

        /// <summary>
        /// To get the plugin information
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmDiscoverPluginResponse DiscoverPlugin(SmDiscoverPluginRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "DiscoverPlugin called");
            SmDiscoverPluginResponse response = new SmDiscoverPluginResponse();
            // A null request gives back an empty response with no plugins and no error.
            if (request == null)
            {
                return response;
            }
            
            // When the caller names no plugins, the list is filled with the SDW and SMSQL plugins
            // whose ports PluginHelper finds locally. A plugin without a port is left out, so the
            // loop below may run zero times.
            if (request.Plugins == null || (request.Plugins != null && request.Plugins.Count <= 0))
            {
                if (request.Plugins == null)
                {
                    // The new list is stored on the request itself, so these defaulted entries are
                    // also part of the request posted to each plugin's DiscoverPlugin endpoint.
                    request.Plugins = new System.Collections.Generic.List<SmPluginInfo>();
                }

                string portSnapDrive = PluginHelper.GetPort(SmPluginCode.SDW);
                if (!string.IsNullOrEmpty(portSnapDrive))
                {
                    // Convert.ToUInt16 throws on a port string that is not a number from 0 to
                    // 65535. This code is outside the per-plugin try, so such an exception leaves
                    // the method.
                    request.Plugins.Add(new SmPluginInfo
                    {
                        Port = Convert.ToUInt16(portSnapDrive),
                        PluginCode = SmPluginCode.SDW,
                    });
                }

                string portSqlPlugin = PluginHelper.GetPort(SmPluginCode.SMSQL);
                if (!string.IsNullOrEmpty(portSqlPlugin))
                {
                    request.Plugins.Add(new SmPluginInfo
                    {
                        Port = Convert.ToUInt16(portSqlPlugin),
                        PluginCode = SmPluginCode.SMSQL,
                    });
                }
            }

            // Each plugin is handled in its own try block. A failing plugin sets the overall
            // Result to -1 and the loop goes on; later successes do not clear that error.
            foreach (SmPluginInfo poPlugin in request.Plugins)
            {
                // url stays empty for DPCore and for any code without a case, which sends that
                // plugin to the else branch that adds a bare entry.
                string url = string.Empty, pluginName = string.Empty, serviceName = string.Empty;
                
                
                // poPluginInfo is a fresh record, not the request's entry. It carries only the
                // plugin code and, on fallback, the service status and name, so ports from the
                // request are not echoed back.
                SmPluginInfo poPluginInfo = new SmPluginInfo();
                try
                {
                    // SMCore uses https with request.Host. SMSQL and SDW use http with
                    // request.HostEx, and the two DataOntap codes use http with request.Host.
                    // serviceName is set only for SMSQL and SDW, so only those two can use the
                    // service-status fallback below.
                    switch (poPlugin.PluginCode)
                    {
                        case SmPluginCode.SMCore:
                            url = string.Format("{0}://{1}:{2}/scbr/smcoreplugin/discoverPlugin", "https", request.Host.HostName, poPlugin.Port);
                            poPluginInfo.PluginCode = SmPluginCode.SMCore;
                            break;
                        case SmPluginCode.SMSQL:
                            // A zero SMSQL port is replaced with 809. The change is written into
                            // the request's own plugin entry, so it also appears in the request
                            // posted to this and later plugins.
                            if (poPlugin.Port == 0)
                            {
                                poPlugin.Port = 809;
                            }
                            pluginName = "SqlManagementService";
                            url = string.Format("http://{0}:{1}/{2}/DiscoverPlugin", request.HostEx.HostName, poPlugin.Port, pluginName);
                            poPluginInfo.PluginCode = SmPluginCode.SMSQL;
                            serviceName = "SCSQLPluginService";
                            break;
                        case SmPluginCode.SdDataOntap:
                            pluginName = "SMCorePlugin_SMO";
                            url = string.Format("http://{0}:{1}/{2}/DiscoverPlugin", request.Host.HostName, poPlugin.Port, pluginName);
                            poPluginInfo.PluginCode = SmPluginCode.SdDataOntap;
                            break;
                        case SmPluginCode.SqlPluginDataOntap:
                            pluginName = "SMCorePlugin_SDU";
                            url = string.Format("http://{0}:{1}/{2}/DiscoverPlugin", request.Host.HostName, poPlugin.Port, pluginName);
                            poPluginInfo.PluginCode = SmPluginCode.SqlPluginDataOntap;
                            break;
                        case SmPluginCode.SDW:
                            if (poPlugin.Port == 0)
                            {
                                // For SDW a zero port is looked up again through PluginHelper. A
                                // port string that is not a number makes Convert.ToUInt16 throw,
                                // and the outer catch turns that into the -1 result for this
                                // plugin.
                                poPlugin.Port = Convert.ToUInt16(PluginHelper.GetPort(SmPluginCode.SDW));
                            }
                            pluginName = "SnapDrivePlugIn";
                            url = string.Format("http://{0}:{1}/{2}/DiscoverPlugin", request.HostEx.HostName, poPlugin.Port, pluginName);
                            poPluginInfo.PluginCode = SmPluginCode.SDW;
                            serviceName = "SCWPluginService";
                            break;
                        // DPCore sets nothing, so it reaches the else branch with an entry whose
                        // PluginCode was never assigned here.
                        case SmPluginCode.DPCore:
                            break;
                    }
                    if (!string.IsNullOrEmpty(url))
                    {
                        LogUtility.WriteLog("URL: " + url);
                        SmDiscoverPluginResponse discoverPluginResponse = new SmDiscoverPluginResponse();
                        try
                        {
                            // The whole request, with every plugin entry, is posted as XML. Only a
                            // zero ErrorCode adds the returned plugins, each marked Running; a
                            // non-zero code adds nothing and leaves the overall Result unchanged.
                            discoverPluginResponse = RestAdapter.InvokeXML<SmDiscoverPluginRequest, SmDiscoverPluginResponse>(request, "POST", url, false, false, false);
                            if ((discoverPluginResponse).Result.ErrorCode == 0)
                            {
                                discoverPluginResponse.Plugins.ForEach(p => p.ServiceStatus = SmServiceControllerStatus.Running);
                                response.Plugins.AddRange(discoverPluginResponse.Plugins);
                            }
                        }
                        catch (Exception ex)
                        {
                            //We will now check if the service is running and send that status back.
                            SmPluginInfo pluginInfo = checkPluginServiceStatus(serviceName);

                            // The fallback reads the plugin's Windows service state. If the
                            // service is found in any state other than Unavailable, that state is
                            // reported instead of failing; for example, a stopped SDW service is
                            // returned with its stopped status.
                            if (pluginInfo != null && pluginInfo.ServiceStatus != SmServiceControllerStatus.Unavailable)
                            {
                                poPluginInfo.ServiceStatus = pluginInfo.ServiceStatus;
                                poPluginInfo.ServiceName = pluginInfo.ServiceName;
                                response.Plugins.Add(poPluginInfo);
                            }
                            else
                            {
                                // Otherwise the caught exception is rethrown to the per-plugin
                                // catch, which marks the whole response -1 and logs the stack
                                // trace.
                                throw ex;
                            }
                            continue;
                        }
                    }
                    else
                    {
                        // Plugins without a URL are listed with no discovery call and no service
                        // status.
                        response.Plugins.Add(poPluginInfo);
                    }
                }
                catch (Exception ex)
                {
                    // The message uses the IDS_HOST_RESOURCE_NOT_FOUND resource text with this
                    // plugin's exception message filled in.
                    response.Result.Set(-1, string.Format(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_HOST_RESOURCE_NOT_FOUND), ex.Message));
                    LogUtility.WriteLog(eLogLevel.Verbose, string.Format("DiscoverPlugin: Exception: {0}; StackTrace: {1}", ex.Message, ex.StackTrace));
                }
            }
            LogUtility.WriteLog(eLogLevel.Verbose, "DiscoverPlugin finished execution");
            return response;
        }

        /// <summary>
        /// Reads a Windows service's current state by name and maps it to SmServiceControllerStatus
        /// by enum member name, so both enums must use the same names for the states that occur. An
        /// empty name skips the lookup and returns a record with no service name. A service that
        /// does not exist makes the Status read throw, and that exception reaches DiscoverPlugin's
        /// per-plugin catch.
        /// </summary>
        private SmPluginInfo checkPluginServiceStatus(string pluginServiceName)
        {
            SmPluginInfo pluginInfo = new SmPluginInfo();
            if (!string.IsNullOrEmpty(pluginServiceName))
            {
                System.ServiceProcess.ServiceController service = new System.ServiceProcess.ServiceController(pluginServiceName);
                pluginInfo.ServiceStatus = (SmServiceControllerStatus)Enum.Parse(typeof(SmServiceControllerStatus), service.Status.ToString());
                pluginInfo.ServiceName = service.ServiceName;
            }
            return pluginInfo;
        }

        /// <summary>
        /// Copies the SDW plugin's name, version and install path from an install-configuration
        /// reply into a new SmPluginInfo. Both sdResponse and its SDPlugin must be non-null.
        /// </summary>
        private SmPluginInfo GenerateSDWResponse(SDGetInstallConfigurationResponse sdResponse)
        {
            SmPluginInfo Response = new SmPluginInfo
            {
                PluginName = sdResponse.SDPlugin.PluginName,
                PluginVersion = sdResponse.SDPlugin.PluginVersion,
                InstallPath = sdResponse.SDPlugin.InstallPath,
            };
            return Response;
        }

        #endregion

        #region Discover Resources Service Call

        /// <summary>
        /// DiscoverResources
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmDiscoverResourcesResponse DiscoverResources(SmDiscoverResourcesRequest request)
        {
            SmDiscoverResourcesResponse response = new SmDiscoverResourcesResponse();
            // jobId falls back to -1 when there is no request or no job, so logging still has an
            // id to open and close.
            long jobId = request == null ? -1 : (request.Job == null ? -1 : request.Job.Id);
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Verbose, "DiscoverResources called");
                // A missing or empty ResourceInfo returns null instead of a response object. The
                // finally block still closes the job log.
                if (request.ResourceInfo == null || !request.ResourceInfo.Any())
                {
                    return null;
                }
                // Only the first ResourceInfo entry decides the route. A request that mixes plugin
                // codes is handled entirely by the path chosen for its first entry.
                if ((request.ResourceInfo.First().PluginCode == SmPluginCode.SdDataOntap) || (request.ResourceInfo.First().PluginCode == SmPluginCode.SqlPluginDataOntap))
                {
                    // For the two DataOntap codes the request is serialized with XmlSerializer,
                    // without an XML declaration, and posted as a UTF-8 XML string through
                    // WebClient.
                    XmlSerializer serializer = new XmlSerializer(typeof(SmDiscoverResourcesRequest));
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.OmitXmlDeclaration = true;
                    StringWriter writer = new StringWriter();
                    XmlWriter outputWriter = XmlWriter.Create(writer, settings);
                    serializer.Serialize(outputWriter, request);
                    WebClient webclient = new WebClient();
                    webclient.Headers["Content-type"] = "application/xml";
                    webclient.Headers["Accept"] = "application/xml";
                    webclient.Encoding = Encoding.UTF8;
                    string sPlugin = "SMCorePlugin_smo";
                    if (request.ResourceInfo.First().PluginCode == SmPluginCode.SqlPluginDataOntap)
                        sPlugin = "SMCorePlugin_SDU";
                    // The port on the request's HostEx is set to 9090 before the URL is built,
                    // overwriting whatever the caller sent. The path segment is SMCorePlugin_smo
                    // or SMCorePlugin_SDU, chosen by plugin code.
                    request.HostEx.Port = "9090";
                    string url = string.Format("http://{0}:{1}/{2}/DiscoverResources", request.HostEx.HostName, request.HostEx.Port, sPlugin);
                    // UploadString throws on HTTP or connection errors. The outer catch then
                    // stores the converted error on the response created at the top.
                    string result = webclient.UploadString(url, "POST", writer.ToString());
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(SmDiscoverResourcesResponse));
                    MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(result));
                    // The reply text is parsed back into an SmDiscoverResourcesResponse and
                    // returned as it is, without checking its result code.
                    response = (SmDiscoverResourcesResponse)xmlSerializer.Deserialize(memStream);
                    return response;
                }
                else if (request.ResourceInfo.First().PluginCode == SmPluginCode.SDW)
                {
                    // An SDW request whose first resource is an SdVirtualDisk is forwarded, with
                    // HostName set to this machine's fully qualified name, to
                    // HypervisorService.svc through SmsRestHelper.Post. That reply is returned
                    // directly.
                    if (request.ResourceInfo.First().Resources != null && request.ResourceInfo.First().Resources.Any() && request.ResourceInfo.First().Resources.First() is SdVirtualDisk)
                    {
                        LogUtility.WriteLog(eLogLevel.Info, "DiscoverResources: SDW request to get storage footprint for Virtual Disk(s)");

                        // We need to set the hostname since we are redirecting the call to the SDW
                        request.HostEx.HostName = SmConfigurationManager.GetFullyQualifiedMachineName();
                        return SmsRestHelper.Post<SmDiscoverResourcesRequest, SmDiscoverResourcesResponse>(request, "HypervisorService.svc", "DiscoverResources", false);
                    }

                    // Code specific to host discovery, which will leverage the existing SnapMgr functionality in
                    // StorageResolutionActivity

                    LogUtility.WriteLog(eLogLevel.Info, "Discover host disk(s).");
                    // Other SDW requests run StorageResolutionActivity directly against a fresh
                    // workflow context. The activity reports back both through its SMResult and
                    // through data it stores in the context.
                    SmWorkflowContext context = new SmWorkflowContext();
                    StorageResolutionActivity activity = new StorageResolutionActivity();
                    SMResult result = activity.Execute(context, request);

                    // A failed result is copied into the response, but any storage groups found in
                    // the context are still added below. The response can therefore carry both an
                    // error and partial resources.
                    if (result.Failed())
                    {
                        response.Result = result;
                    }

                    // If the activity did not store anything under
                    // DISCOVER_RESOURCES_STORAGEFOOTPRINT, the response has no Resources entries.
                    if (context.Contains("DISCOVER_RESOURCES_STORAGEFOOTPRINT"))
                    {
                        List<SmAppFileStorageGroup> fileStorageGroups = context.Get<List<SmAppFileStorageGroup>>("DISCOVER_RESOURCES_STORAGEFOOTPRINT");
                        if (fileStorageGroups != null)
                        {
                            SmResourceResult smResResult = new SmResourceResult
                            {
                                PluginCode = SmPluginCode.SDW
                            };

                            // Each storage group becomes one SmObjectOperationResult target, all
                            // under a single SDW SmResourceResult; for example, three groups give
                            // one resource result holding three operation results.
                            smResResult.OperationResults.AddRange(fileStorageGroups.Select(item => new SmObjectOperationResult { Target = item }));
                            response.Resources.Add(smResResult);
                        }
                    }
                }
                else
                {
                    // Every other plugin code goes through DiscoverResourcesWorkflow, which is
                    // initialized with the request before Execute. The workflow is expected to
                    // place its answer in the context under DISCOVER_RESOURCES.
                    DiscoverResourcesWorkflow workflow = new DiscoverResourcesWorkflow();
                   
                    workflow.Initialize(request);
                    
                    workflow.Execute(request);
                    
                    // If that key is missing, response stays the object created at the top of the
                    // method.
                    if (workflow.WorkflowContext.Contains("DISCOVER_RESOURCES"))
                    {
                        response = workflow.WorkflowContext.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");
                    }
                    
                    // Check if anything has failed.
                    if (workflow.ActivityResults.Any(item => item.Value.Failed()))
                    {
                        // NULL check just in case someone tries to err out in an activity without adding a new SmDiscoverResourcesResponse to the context.
                        response = response ?? new SmDiscoverResourcesResponse();

                        // Update the SM Core Response with the error messages from the problem activity
                        workflow.ActivityResults.ForEach(result => response.Result.Update(result.Value._message, -1));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any branch, including the forwarding calls, are converted by
                // SmExceptionHandler.ToResult. The result is stored on whichever response object
                // the variable holds at that point.
                response.Result = SmExceptionHandler.ToResult(ex, "DiscoverResources");
            }
            finally
            {
                // CloseJobFile runs on every exit, including the early null return, and pairs with
                // the SetJobContext call at the start of the try.
                LogUtility.CloseJobFile(jobId);
            }
            return response;
        }        

        #endregion

        #region Configurator Service calls

        /// <summary>
        /// 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SmConfigureServiceResponse ConfigureService(SmConfigureServiceRequest request)
        {
            SmConfigureServiceResponse response = new SmConfigureServiceResponse();
            try
            {
                LogUtility.WriteLog("Enter ConfigureService");
                // TARGET_URL entries that have a value rewrite the SMSServerURL setting through
                // UpdateConfig. Every matching entry is applied in order, so with duplicates the
                // last value wins.
                List<SmKeyValue> kvlist = request.Properties.Data;
                if (kvlist != null && kvlist.Count() > 0)
                {
                    foreach (SmKeyValue keyValue in kvlist)
                    {
                        if (keyValue.Key == "TARGET_URL")
                        {
                            // Update the server URL in the config file
                            if (!string.IsNullOrEmpty(keyValue.Value))
                            {
                                LogUtility.WriteLog("Key is" + keyValue.Key);
                                LogUtility.WriteLog("Value is" + keyValue.Value);
                                UpdateConfig(keyValue.Value);
                            }
                        }
                    }
                }                
                
                // Service call to snapdriveplugin
                if (SmCacheService.IsSDWPresent())
                {
                    // When SDW is present, the request is forwarded unchanged to the local
                    // SnapDrivePlugIn ConfigureService, using the port from the first SDW_PORT
                    // entry.
                    SmKeyValue keyValue = request.Properties.Data.Where(p => p.Key == "SDW_PORT").FirstOrDefault();
                    // Without that port the method returns early with no error set, and any config
                    // update above has already been applied.
                    if (keyValue == null || string.IsNullOrEmpty(keyValue.Value))
                    {
                        string message = "There is no snapdrive port present. Cannot make SnapDrivePlugIn ConfigureService";
                        LogUtility.WriteLog(message);
                        return response;
                    }
                    string url = string.Format("http://localhost:{0}/SnapDrivePlugIn/ConfigureService", keyValue.Value);
                    try
                    {
                        // The plugin's reply is discarded and its exceptions are only logged, so
                        // the returned response does not show whether the forward succeeded.
                        RestAdapter.Invoke<SmConfigureServiceRequest, SmConfigureServiceResponse>(request, "POST", url, false, false);
                    }
                    catch (Exception ex)
                    {
                        LogUtility.WriteLog(eLogLevel.Error, ex.Message);
                    }
                }
                LogUtility.WriteLog("Exit ConfigureService");
            }
            catch (Exception ex)
            {
                // Failures in reading the properties or updating the config file come back as -1
                // with the exception message.
                LogUtility.WriteLog(eLogLevel.Error, "ConfigureService failed : " + ex.Message);
                response.Result.Message = ex.Message;
                response.Result.ErrorCode = -1;
            }
            return response;
        }

        #endregion

        #region JOB Service call

        /// <summary>
        /// Posts the status update through the request's own Post method and returns a new
        /// response. Exceptions from Post are not caught here and go to the caller.
        /// </summary>
        public SmUpdateJobStatusResponse UpdateJobStatus(SmUpdateJobStatusRequest request)
        {
            SmUpdateJobStatusResponse response = new SmUpdateJobStatusResponse();
            LogUtility.WriteLog(eLogLevel.Verbose, "UpdateJobStatus called");
            request.Post();
            LogUtility.WriteLog(eLogLevel.Verbose, "UpdateJobStatus done");
            return response;
        }

        public SmCancelJobResponse CancelJob(SmCancelJobRequest request)
        {
            SmCancelJobResponse response = new SmCancelJobResponse();

            return response;
        }
        #endregion

        #region Restart worker service

        /// <summary>
        /// Hands the restart request to the shared static job manager, which queues it for
        /// processing. The response echoes the request's job and reports an error only when
        /// queueing throws. request.Job must be non-null, because its Id is read before the try.
        /// </summary>
        public SmRestartJobResponse RestartJob(SmRestartJobRequest request)
        {
            SmRestartJobResponse response = new SmRestartJobResponse()
            {
                Job     = request.Job

            };

            long jobId = request.Job.Id;
            try
            {
                LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "Restarting job {0}", jobId);

                // Enqueue the job to be extended on another thread.
                JobManager.AddJob(request);
            }
            catch (Exception ex)
            {
                response.Result.Set(-1, ex.Message);
            }
            finally
            {
                LogUtility.CloseJobFile(jobId);
            }
            return response;
        }

        #endregion

        #region Older to ne

        public SmGetJobStatusResponse GetJobStatus(SmGetJobStatusRequest request)
        {
            return new SmGetJobStatusResponse { Result = new SMResult("Operation completed successfully", 0) };
        }

        public SmResponse ExecuteOperation(SmRequest request)
        {
            return null;
        }

        /// <summary>
        /// One job manager is shared by every instance of this service and is created on first use
        /// by the Lazy field below.
        /// </summary>
        public static JobManager.SmJobManager JobManager
        {
            get { return _sJobManager.Value; }
        }

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the manager once, even with concurrent first
        /// calls. The manager is bound to the local queue path .\private$\jobq and uses
        /// SmJobManagerConsumer as its consumer.
        /// </summary>
        private static Lazy<JobManager.SmJobManager> _sJobManager = new Lazy<JobManager.SmJobManager>(() => new SmJobManager(".\\private$\\jobq", new SmJobManagerConsumer()));


        #endregion
        #region New Core Service

        /// <summary>
        /// Builds a SnapshotLocator that carries only the snapshot name. A null input gives a
        /// locator with no name rather than null.
        /// </summary>
        public static SnapshotLocator ConvertSnapshotLocator(SmSnapshotLocator snapshotLocator)
        {
            SnapshotLocator convertedLocator = new SnapshotLocator();
            if (snapshotLocator != null)
            {
                convertedLocator.SnapshotName = snapshotLocator.SnapshotName;
            }

            return convertedLocator;
        }

        #endregion

        #region Mount/Unmount Service call

        public SmMountResponse Mount(SmMountRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Mount Clone Called");
            SmMountResponse response = new SmMountResponse();
            try
            {
                // Take the pre-R7.1 contract and convert it to the 7.1 contract
                MountCloneRequest mountCloneRequest = new MountCloneRequest();
                // The older SmMountRequest is mapped field by field onto a MountCloneRequest:
                // clone info, resources, snapshot and host, plus the caller's job when one is
                // given.
                mountCloneRequest.MountCloneInfo = request.MountRequest.MountCloneInfo;
                mountCloneRequest.Resources = request.MountRequest.Resources;
                mountCloneRequest.Snapshot = request.MountRequest.Snapshot;
                mountCloneRequest.HostEx = request.HostEx;
                if (request != null && request.Job != null)
                {
                    mountCloneRequest.Job = new SmJob();
                    mountCloneRequest.Job = request.Job;
                }
                
                MountCloneResponse svcResponse = null;
                LogUtility.WriteLog("Invoking Mount Clone Snapshot");
                
                SnapDrive.Pelnetia.Core.Storage.SnapshotManagementServiceProvider provider = new SnapDrive.Pelnetia.Core.Storage.SnapshotManagementServiceProvider();
                // The mount runs in-process through SnapshotManagementServiceProvider. A reply of
                // another type makes the as-cast null, which leaves the response without results
                // and without an error.
                svcResponse = provider.MountSnapshot(mountCloneRequest) as MountCloneResponse;
                LogUtility.WriteLog("Completed Mount Clone Snapshot");

                if (svcResponse != null)
                {
                    response.MountResponse.MountResults = svcResponse.MountResults;
                    // The provider's SDError code and message are copied straight into Result, so
                    // a non-zero SDError reaches the caller unchanged.
                    response.Result.ErrorCode = svcResponse.Result.SDError;
                    response.Result.Message = svcResponse.Result.Message;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become -1 with the IDS_MOUNT_ERROR resource text formatted around the
                // exception message.
                string errorMsg = string.Format(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_MOUNT_ERROR), ex.Message);
                response.Result.Message = errorMsg;
                response.Result.ErrorCode = -1;
                return response;
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Mount Clone Completed");
            }
            return response;
        }

        public SmUnmountResponse Unmount(SmUnmountRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Unmount Clone Called");
            SmUnmountResponse response = new SmUnmountResponse();
            try
            {
                // Mirrors Mount: the clone resource and host are copied onto a
                // DismountCloneRequest, and the job is attached before DismountSnapshot is called.
                var dismountCloneRequest = new DismountCloneRequest();
                dismountCloneRequest.CloneResource = request.UnmountRequest.CloneResource;
                dismountCloneRequest.HostEx = request.HostEx;

                DismountCloneResponse unmountResponse = null;
                LogUtility.WriteLog("Invoking Unmount Clone Snapshot");
                SnapDrive.Pelnetia.Core.Storage.SnapshotManagementServiceProvider provider = new SnapDrive.Pelnetia.Core.Storage.SnapshotManagementServiceProvider();
                if (request != null && request.Job != null)
                {
                    dismountCloneRequest.Job = new SmJob();
                    dismountCloneRequest.Job = request.Job;
                }
                unmountResponse = provider.DismountSnapshot(dismountCloneRequest) as DismountCloneResponse;
                LogUtility.WriteLog("Completed Unmount Clone Snapshot");

                if (unmountResponse != null)
                {
                    response.UnmountResponse.MountResults = unmountResponse.MountResults;
                    // As in Mount, the provider's SDError and message become the response Result,
                    // and the mount results are passed back unchanged.
                    response.Result.ErrorCode = unmountResponse.Result.SDError;
                    response.Result.Message = unmountResponse.Result.Message;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become -1 with the IDS_UNMOUNT_ERROR resource text formatted around
                // the exception message.
                string errorMsg = string.Format(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_UNMOUNT_ERROR), ex.Message);
                response.Result.Message = errorMsg;
                response.Result.ErrorCode = -1;
                return response;
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Unmount Clone Completed");
            }
            return response;
        }

        #endregion

        #region SMCore Service calls

        public SmGetHostPluginStatusResponse GetHostPluginStatus(SmGetHostPluginStatusRequest request)
        {
            LogUtility.WriteLog("Enter GetHostPluginStatus");
            SmGetHostPluginStatusResponse response = new SmGetHostPluginStatusResponse();
            System.ServiceProcess.ServiceController service = null;
            try
            {
                // Without a request or HostEx the call fails at once with -1 and a fixed message.
                if (request == null || request.HostEx == null)
                {
                    response.Result.Message = "Invalid GetHostPluginStatus";
                    response.Result.ErrorCode = -1;
                    return response;
                }
                List<SmPluginInfo> poPluginInfoList = new List<SmPluginInfo>();
                // Each plugin entry is updated with its Windows service state. A service that
                // cannot be queried is marked Unavailable instead of failing the whole call; a
                // null HostPluginInfos list ends in the outer catch with -1.
                foreach (SmPluginInfo poPluginInfo in request.HostEx.HostPluginInfos)
                {
                    // poPluginInfoRes is the same object as the request's entry, not a copy, so
                    // the request's list is changed as well.
                    SmPluginInfo poPluginInfoRes = poPluginInfo;
                    try
                    {
                        service = new System.ServiceProcess.ServiceController(poPluginInfo.ServiceName);
                        poPluginInfoRes.ServiceStatus = (SmServiceControllerStatus)Enum.Parse(typeof(SmServiceControllerStatus), service.Status.ToString());
                        // ServiceName is replaced by the name the service controller reports for
                        // that service.
                        poPluginInfoRes.ServiceName = service.ServiceName;
                    }
                    catch (Exception ex)
                    {
                        poPluginInfoRes.ServiceStatus = SmServiceControllerStatus.Unavailable;
                        LogUtility.WriteLog(eLogLevel.Verbose, ex.Message);
                    }
                    poPluginInfoList.Add(poPluginInfoRes);
                }
                // All entries, including those marked Unavailable, are returned in the same order
                // as in the request.
                response.PluginInfos.AddRange(poPluginInfoList);
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                response.Result.ErrorCode = -1;
            }
            LogUtility.WriteLog("Exit GetHostPluginStatus");
            return response;
        }

        public SmSetHostPluginStatusResponse SetHostPluginStatus(SmSetHostPluginStatusRequest request)
        {
            LogUtility.WriteLog("Enter SetHostPluginStatus");
            SmSetHostPluginStatusResponse response = new SmSetHostPluginStatusResponse();
            try
            {
                System.ServiceProcess.ServiceController service = null;
                // Applies Start, Stop or Pause to the named Windows service. ServiceController
                // returns once the command is sent, without waiting for the new state, and any
                // other action value does nothing.
                service = new System.ServiceProcess.ServiceController(request.PluginInfo.ServiceName);
                if (request.PluginInfo.PluginServiceAction == SmPluginServiceAction.Start)
                {
                    service.Start();
                }
                if (request.PluginInfo.PluginServiceAction == SmPluginServiceAction.Stop)
                {
                    service.Stop();
                }
                if (request.PluginInfo.PluginServiceAction == SmPluginServiceAction.Pause)
                {
                    service.Pause();
                }
            }
            catch (Exception ex)
            {
                // Errors such as a missing service or a state change the service refuses come back
                // as -1 with the exception message.
                response.Result.Message = ex.Message;
                response.Result.ErrorCode = -1;
            }
            LogUtility.WriteLog("Exit SetHostPluginStatus");
            return response;
        }

        public SmGetClusterResourcesOwnerResponse GetClusterResourcesOwner(SmGetClusterResourcesOwnerRequest request)
        {
            LogUtility.WriteLog("Enter GetClusterResourcesOwner");
            SmGetClusterResourcesOwnerResponse response = new SmGetClusterResourcesOwnerResponse();
            // An empty or missing resource list is rejected with -1 before any plugin is
            // contacted.
            if (request == null || request.Resources == null || !request.Resources.Any())
            {
                response.Result.Set(-1, "Invalid request");
                LogUtility.WriteLog("GetClusterResourcesOwner failed = " + response.Result.Message );
                return response;
            }
            try
            {
                SmPluginCode eCode = request.PluginCode;                
                // Only SMSQL is handled: the request goes to the local SqlManagementService and
                // its reply replaces the response. Other codes are only logged, and the empty
                // response is returned with no error.
                if (eCode == SmPluginCode.SMSQL)
                {
                    response = RestAdapter.InvokeUrl<SmGetClusterResourcesOwnerRequest, SmGetClusterResourcesOwnerResponse>(request, SmPluginCode.SMSQL, "SqlManagementService", "GetClusterResourcesOwner", "http", "localhost", false, true);
                }
                else
                {
                    LogUtility.WriteLog("Invalid plugin code");
                }
            }
            catch (Exception ex)
            {
                response.Result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error,  "GetClusterResourcesOwner failed = " + response.Result.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit GetClusterResourcesOwner");
            }
            return response;
        }

        #endregion
        
        #region Logs Service Calls

        /// <summary>
        /// Updates the SMSServerURL setting in the application's config file
        /// </summary>
        /// <param name="value"></param>
        private void UpdateConfig(string value)
        {
            LogUtility.WriteLog("Enter UpdateConfig");
            // Create a new xmldocument and open .config file.
            XmlDocument doc = new XmlDocument();
            // The current AppDomain's config file is loaded as XML, edited and saved back in
            // place, so the process needs write access to that file.
            doc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

            // Within appSettings, the first entry whose first attribute value is SMSServerURL gets
            // its second attribute replaced. This relies on the attribute order being key then
            // value, and no entry is added when none matches.
            XmlElement root = doc.DocumentElement;

            // Check all child nodes 
            foreach (XmlNode xe in root)
            {
                // If the node name is  "appSettings"
                if (xe.Name.Equals("appSettings"))
                {
                    // Then get all child nodes of "appSettings".
                    foreach (XmlNode xn in xe.ChildNodes)
                    {
                        // And if you find any attribute key with value SMSServerURL
                        if (xn.Attributes != null && xn.Attributes.Count > 0 && xn.Attributes[0].Value.Equals("SMSServerURL"))
                        {
                            //Set that value
                            xn.Attributes[1].Value = value;
                            // Break from foreach loop.
                            break;
                        }
                    }
                }
            }
            // Save the .config file.
            doc.Save(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            //Just Refresh the Appsetttings Section, so that the Updated URL can be called
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            // After the section refresh, the server version is cached again on a background task
            // so the new URL is used without delaying the caller. Exceptions from that task are
            // not observed here.
            System.Threading.Tasks.Task.Run(() =>
            {
                SmCacheService service = new SmCacheService();
                service.CacheServerVersion();
            });
            LogUtility.WriteLog("Exit UpdateConfig");
        }
        #endregion

        #region FileExplorer Service calls

        public SmGetDirectoriesResponse GetDirectories(SmGetDirectoriesRequest request)
        {
            LogUtility.WriteLog("Enter GetDirectories");
            SmGetDirectoriesResponse response = new SmGetDirectoriesResponse();
            // A missing request, a missing path object or an empty path string is rejected with -1
            // before the file system is touched.
            if (request == null || (request.Path == null) || string.IsNullOrEmpty(request.Path.Path))
            {
                response.Result.Set(-1, "Invalid request");
                LogUtility.WriteLog(eLogLevel.Error, "GetDirectories failed = " + response.Result.Message);
                return response;
            }
            try
            {
                // Only the immediate subdirectories are listed, not deeper levels. A path that
                // does not exist or cannot be read ends in the catch with -1.
                string[] directories = System.IO.Directory.GetDirectories(request.Path.Path);

                // The input path's length is cut from the front of each result to leave relative
                // names. For example, Path C:\Data with child C:\Data\Logs gives \Logs, while Path
                // C:\Data\ gives Logs.
                response.Directories.AddRange(directories.Select(item => { item = item.Remove(0, request.Path.Path.Length); return new SmPath { Path = item }; }));

            }
            catch(Exception ex)
            {
                response.Result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "GetDirectories failed = " + response.Result.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit GetDirectories");
            }
            return response;
        }

        #endregion

        public SmGetDomainResponse GetDomain(SmGetDomainRequest request)
        {
            SmGetDomainResponse response = new SmGetDomainResponse();
            try
            {
                // The domain is the local computer's DNS domain name as reported by
                // IPGlobalProperties, whatever the request contains.
                response.Domain = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch(Exception ex)
            {
                response.Result.Message = ex.Message;
                response.Result.ErrorCode = -1;
            }

            return response;
        }

        #region GetVersion
        public SmGetVersionResponse GetVersion(SmGetVersionRequest request)
        {
            var response = new SmGetVersionResponse();
            try
            {
                // The version reported is the file version read from the executing assembly's file
                // on disk, not the assembly version attribute.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.Diagnostics.FileVersionInfo fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
                response.PluginVersion = fileVersion.FileVersion;
            }
            catch (Exception ex)
            {
                response.Result.Message = ex.Message;
                response.Result.ErrorCode = -1;
            }
            return response;
        }

        #endregion

    }
}
