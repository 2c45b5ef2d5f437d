/*
 * Sends an unquiesce request for a backup's resources to the plugin endpoint and stores the
 * plugin's response in the workflow context. The plugin code given at construction selects both
 * the display name and the handler that supplies the resources. Execute builds the request from
 * the incoming backup request and posts it to the plugin's UnQuiesce path. Exceptions do not leave
 * Execute: they become a -1 result carrying the exception message.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using System.Collections.Generic;

namespace SnapMgrCoreService.Workflows.Common.Backup
{
    public class UnquiesceActivity : SmBaseActivity
    {
        public UnquiesceActivity()
        {
            Name = "Unquiescing Applications";
        }

        public UnquiesceActivity(SmPluginCode pluginCode)
            : base()
        {
            this.SmActivityPluginCode = pluginCode;
            // The handler's display string replaces the fixed name that the parameterless
            // constructor sets.
            Name = PluginActivityHandlerFactory.GetPluginActivityHandler(SmActivityPluginCode).GetUnquiesceDisplayString();
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("UnquiesceActivity Started");
            // A fresh result for each run, so an earlier run's error does not carry over.
            Result = new SMResult();
            try
            {
                SmUnQuiesceResponse response;

                // Get Plugin Code
                SmPluginCode pluginTypeValue = workflowContext.Get<SmPluginCode>("PluginCode");

                // Get Endpoint for Plugin
                string plugingAccessPoint = SmWorkflowHelper.GetEndPointURL(workflowContext, request, SmActivityPluginCode);
                string uri = string.Format("{0}/UnQuiesce", plugingAccessPoint);

                // The cast expects a backup request; any other request type throws here and ends
                // as a -1 result in the catch block.
                var backupRequest = (SmCreateBackupRequest)request;
                // RequestID falls back to 0 when the request has no job.
                var unQuiesceRequest = new SmUnQuiesceRequest
                {
                    Job = request.Job,
                    HostEx = request.HostEx,
                    Policy = backupRequest.Policy,
                    Context = backupRequest.Context,
                    ProtectionGroup = backupRequest.ProtectionGroup,
                    UserOperationContext = request.UserOperationContext,
                    RequestID = request.Job == null ? 0 : request.Job.Id
                };

                // Resources come from the plugin handler, not from the incoming request.
                List<SmObjectOperationResult> operationResults = PluginActivityHandlerFactory.GetPluginActivityHandler(SmActivityPluginCode).GetPluginResources(workflowContext);
                unQuiesceRequest.Resources.AddRange(operationResults);        

                response = this.InvokePlugin<SmUnQuiesceRequest, SmUnQuiesceResponse>(unQuiesceRequest, "POST", uri, workflowContext);
                workflowContext.Set(typeof(SmQuiesceResponse).Name, response);
            }
            catch (System.Exception exc)
            {
                Result.Set(-1, exc.Message);
                LogUtility.WriteLog(eLogLevel.Error, "UnquiesceActivity failed to execute " + exc.Message);
            }

            LogUtility.WriteLog("Finished Invoking " + Name);
            return Result;
        }

    }
}
