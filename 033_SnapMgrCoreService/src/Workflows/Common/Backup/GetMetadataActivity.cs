/*
 * Fetches backup metadata from the plugin the workflow targets and stores the response under
 * GET_METADATA for later backup steps. After resolving the plugin code, GetPluginInfo checks it
 * against the host's plugin list. Execute then uses one of four transports. For VSS it sends an
 * XML POST to a context endpoint. For SMO and OnCommand it sends an XML POST that carries the
 * plugin's resources. For SMSQL it makes a plugin URL call with the discovered databases. For VSC
 * it calls the server's HypervisorService. A null response or a null backup makes the step fail
 * with a resource-string message.
 */
using System;
using System.Collections.Generic;
using SnapMgrHelper;
using System.Configuration;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreResource;

namespace SnapMgrCoreService.Workflows.Common.Backup
{
    /// <summary>
    /// This is major step towards the backup phase. It makes the call to the registered plugin
    /// for getting the metadata.
    /// </summary>
    public class GetMetadataActivity : SmActivity
    {
        public GetMetadataActivity()
            : base()
        {
            Name = "Retrieving Metadata";
        }

        /// <summary>
        /// Private, so named instances are made only through the factory method below.
        /// </summary>
        private GetMetadataActivity(string name)
            : base()
        {
            Name = name;
        }

        /// <summary>
        /// The display name comes from the plugin handler's unquiesce string. The plugin code set
        /// here makes Execute use this plugin instead of the context's PluginCode.
        /// </summary>
        public static GetMetadataActivity GetMetadataActivityForThePluginCode(SmPluginCode smPluginCode)
        {
            return new GetMetadataActivity(PluginActivityHandlerFactory.GetPluginActivityHandler(smPluginCode).GetUnquiesceDisplayString())
                                       {
                                           SmActivityPluginCode = smPluginCode
                                       };
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("GetMetadataActivity Begin");

            Result = new SMResult();
            try
            {
                // Job and HostEx use nested initializers, which fill the request's existing
                // objects instead of creating new ones. A null job or host on the incoming request
                // yields an id of 0.
                var getMetadataRequest = new SmGetMetadataRequest
                                             {
                                                 Context = request.Context,
                                                 UserOperationContext = request.UserOperationContext,
                                                 RequestID = request.Job == null ? 0 : request.Job.Id,
                                                 Job =
                                                     {
                                                         Id = request.Job == null ? 0 : request.Job.Id
                                                     },
                                                 HostEx =
                                                     {
                                                         HostName = ConfigurationManager.AppSettings["SMSServerURL"],
                                                         HostId = request.HostEx == null ? 0 : request.HostEx.HostId
                                                     }
                                             };
                // An activity made for a plugin uses that plugin's code; otherwise the context's
                // PluginCode is used, and with none the hypervisor path is used.
                var pluginCode = SmActivityPluginCode != SmPluginCode.eManageddPlugIn_FilerPreserve ? SmActivityPluginCode : workflowContext.GetValueOrDefault<SmPluginCode>("PluginCode", SmPluginCode.VSC);
                // Besides returning the info, GetPluginInfo writes an error into Result when the
                // host lacks the plugin.
                var pluginInfo = GetPluginInfo(request, pluginCode);
                SmGetMetadataResponse getMetadataResponse = null;

                // A plugin code that matches no case leaves the response null, which the check
                // below turns into a failure.
                switch (pluginInfo.PluginCode)
                {
                    case SmPluginCode.VssPluginCode:
                        //Execute post request
                        var endPointURL = workflowContext.Get<string>("EndPointURL");
                        var serviceURL = string.Format("{0}/backupMetadata", endPointURL);
                        getMetadataResponse =
                            RestAdapter.InvokeXML<SmGetMetadataRequest, SmGetMetadataResponse>(getMetadataRequest, "POST",
                                                                                               serviceURL);
                        break;
                    case SmPluginCode.SMO:
                    case SmPluginCode.OnCommandPluginCode:
                        // The endpoint and the resource handler are looked up with the activity's
                        // own SmActivityPluginCode, not the resolved pluginCode.
                        endPointURL = SmWorkflowHelper.GetEndPointURL(workflowContext, request, SmActivityPluginCode);
                        serviceURL = string.Format("{0}/GetMetadata", endPointURL);

                        //Get the Plugin resource
                        var pluginResources = PluginActivityHandlerFactory.GetPluginActivityHandler(SmActivityPluginCode).GetPluginResources(workflowContext);
                        pluginResources.ForEach(pluginResource =>
                        {
                            // Each target's Type is overwritten with its runtime class name before
                            // the target is added, so the receiver sees the concrete class of
                            // every object in AppObjects.
                            pluginResource.Target.Type = pluginResource.Target.GetType().Name;
                            getMetadataRequest.AppObjects.Add(pluginResource.Target);
                        });
                        getMetadataResponse =
                            RestAdapter.InvokeXML<SmGetMetadataRequest, SmGetMetadataResponse>(getMetadataRequest, "POST",
                                                                                               serviceURL);
                        break;
                    case SmPluginCode.SMSQL:
                        // The databases found during discovery are read from DISCOVER_RESOURCES
                        // and sent as the app objects.
                        var discoveredDbs = workflowContext.Get<List<SmObject>>("DISCOVER_RESOURCES");
                        getMetadataRequest.AppObjects.AddRange(discoveredDbs);
                        getMetadataResponse = RestAdapter.InvokeUrl<SmGetMetadataRequest, SmGetMetadataResponse>(
                            getMetadataRequest, SmPluginCode.SMSQL, "SqlProtectionService",
                            "GetMetadata");
                        break;
                    case SmPluginCode.VSC:
                        // VSC goes to the server's own service, not to a host plugin, so
                        // GetPluginInfo does no host lookup for it.
                        endPointURL = string.Format(@"{0}",
                            ConfigurationManager.AppSettings["SMSServerURL"]);

                        serviceURL = RestAdapter.ConfigureURL(endPointURL, "HypervisorService.svc",
                            "GetBackupMetadata", "localhost");
                        LogUtility.WriteLog("Invoking Service URL - " + serviceURL);
                        getMetadataResponse = RestAdapter.Invoke<SmGetMetadataRequest, SmGetMetadataResponse>
                            (getMetadataRequest, "POST", serviceURL, false, false);
                        LogUtility.WriteLog("Invoking Service successfully : " + serviceURL);
                        break;
                }

                // A missing response or backup fails the step.
                if (getMetadataResponse == null || getMetadataResponse.Backup == null)
                {
                    LogUtility.WriteLog("Get metadata returns null or empty");
                    Result._message = SnapMgrResourceAccessor.GetString("GET_METADATA");
                    Result._errorCode = -1;
                    return Result;
                }
                // The start time is stamped locally when the response arrives, replacing any value
                // the plugin sent.
                getMetadataResponse.Backup.Startime = DateTime.Now;

                workflowContext.Set("GET_METADATA", getMetadataResponse);
                LogUtility.WriteLog("GetMetadataActivity returned success");

            }
            catch (Exception ex)
            {
                Result.Set(-1, ex.Message);
                LogUtility.WriteLog("GetMetadataActivity failed to execute " + ex.Message);
            }
            // Unlike the other activities, this one has no finally block, so a failure logs no
            // closing line.
            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Resolves the plugin info for a code, and on a lookup failure also sets an error on
        /// Result.
        /// </summary>
        private SmPluginInfo GetPluginInfo(SmRequest request, SmPluginCode code)
        {
            var plugin = new SmPluginInfo();
            // VSC skips the host lookup and returns an info that holds only the code.
            if (code == SmPluginCode.VSC)
            {
                plugin.PluginCode = code;
                return plugin;
            }

            // With an empty host plugin list, the blank info created above is returned along with
            // the error.
            if (!request.HostEx.HostPluginInfos.Any())
            {
                Result.Set(-1, "Unable to find any plugin information");
                return plugin;
            }

            // The first host plugin whose code matches is used. With no match the result is null.
            plugin = request.HostEx.HostPluginInfos.FirstOrDefault(item => (item.PluginCode == code));

            if (plugin == null)
            {
                Result.Set(-1, "Unable to find plugin (" + code + ") information");
            }
            return plugin;
        }
    }
}
