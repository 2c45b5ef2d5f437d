/*
 * Asks a plugin service to quiesce the applications of a backup request, as one activity of a
 * backup workflow. The constructor that takes a plugin code gets that plugin's handler and uses it
 * for the display name, and Execute uses the same handler to get the resources to quiesce. Execute
 * builds a quiesce request from the incoming backup request and posts it to the plugin endpoint's
 * Quiesce path. It then stores the response in the workflow context, keyed by the response type's
 * name. Any failure, thrown or reported, becomes a -1 result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SnapMgrContracts.Workflow;
using SnapMgrContracts;
using SnapMgrHelper;
using SMCoreContracts;

namespace SnapMgrCoreService.Workflows.Common.Backup
{
    /// <summary>
    /// Workflow Activity Class that Quiesces the applications which database needs to be quiesced.
    /// Steps performed by this activity:
    /// 1. Invoke Quiesce API exposed by the Plugin Service
    /// </summary>
    public class QuiesceActivity : SmBaseActivity
    {

        /// <summary>
        /// This form does not set the plugin code, so only the fixed display name is set here.
        /// </summary>
        public QuiesceActivity()
        {
            Name = "Quiescing Applications";
        }

        public QuiesceActivity(SmPluginCode pluginCode)
        {
            SmActivityPluginCode = pluginCode;
            this.Name = PluginActivityHandlerFactory.GetPluginActivityHandler(SmActivityPluginCode).GetQuiesceDisplayString();
        }

        /// <summary>
        /// Implements the Execute method of Activity.
        /// Retrieves the PluginService end point, Invokes quiesce operation exposed by the plugin service
        /// </summary>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("QuiesceActivity Begin");
            this.Result = new SMResult();

            try
            {
                SmQuiesceResponse quiesceResponse = null;
                workflowContext.Get<SmPluginCode>("PluginCode");

                var pluginServiceEndPointURL = SmWorkflowHelper.GetEndPointURL(workflowContext, request, SmActivityPluginCode);

                // Appends the operation name as one more path segment of the plugin service
                // endpoint.
                var quiesceURL = String.Format("{0}/{1}", pluginServiceEndPointURL, "Quiesce");

                // The cast throws for any request that is not a SmCreateBackupRequest, and the
                // catch below turns that into a -1 result.
                var inputRequest = (SmCreateBackupRequest)request;
                // RequestID falls back to 0 when the request carries no job.
                var quiesceRequest = new SmQuiesceRequest()
                {
                    Job = request.Job,
                    HostEx = request.HostEx,
                    Policy = inputRequest.Policy,
                    Context = inputRequest.Context,
                    ProtectionGroup = inputRequest.ProtectionGroup,
                    UserOperationContext = request.UserOperationContext,
                    RequestID = request.Job == null ? 0 : request.Job.Id
                };

                var quiesceResource = PluginActivityHandlerFactory.GetPluginActivityHandler(SmActivityPluginCode).GetPluginResources(workflowContext);
                quiesceRequest.Resources.AddRange(quiesceResource);
                quiesceResponse = InvokePlugin<SmQuiesceRequest, SmQuiesceResponse>(quiesceRequest, "POST", quiesceURL, workflowContext, false);

                // The response is stored before the failure check, so it is in the context even
                // when the plugin reported failure.
                workflowContext.Set(typeof(SmQuiesceResponse).Name, quiesceResponse);
                // A null Result counts as success. A null response throws here instead, and the
                // catch reports that as -1.
                if (quiesceResponse.Result != null && quiesceResponse.Result.Failed())
                {
                    this.Result.Set(-1, quiesceResponse.Result._message);
                    return this.Result;
                }

                LogUtility.WriteLog("Finished Invoking " + this.Name);
            }
            catch (Exception ex)
            {
                this.Result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "QuiesceActivity failed to execute " + ex.Message);
            }
            return this.Result;
        }
    }
}
