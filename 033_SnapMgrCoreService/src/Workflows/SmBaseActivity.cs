/*
 * Base class that adds helpers for activities based on SmActivityPluginCode: picking a plugin's
 * host, endpoint and API name. It also posts XML requests while carrying an SmContext through the
 * workflow context under "WorkflowContext".
 */
using System;
using System.Configuration;

using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

using SMCoreContracts;

namespace SnapMgrCoreService.Workflows
{
    public abstract class SmBaseActivity : SmActivity
    {
        /// <summary>
        /// Copies the stored context onto the outgoing request, posts it, then stores the
        /// response's context back, even when that is null. Consecutive calls therefore pass the
        /// context along. The request must be an SmRequest when a context is stored, and the
        /// response must be an SmResponse; otherwise the casts yield null and a
        /// NullReferenceException follows.
        /// </summary>
        public TRes InvokePlugin<TReq, TRes>(TReq request, string methodType, string remoteURL, SmWorkflowContext workflowContext, bool dataContractSerializer = false)
        {
            SmContext context = workflowContext.Get<SmContext>("WorkflowContext");
            SmRequest subset = request as SmRequest;
            if (context != null)
            {
                subset.Context = context;
            }
            TRes response = RestAdapter.InvokeXML<TReq, TRes>(request, "POST", remoteURL, false, false, false);
            SmResponse responseSubset = response as SmResponse;
            workflowContext.Set("WorkflowContext", responseSubset.Context);
            return response;
        }

        public string GetPluginEndPoint()
        {
            return RestAdapter.GetPluginEndPoint(SmActivityPluginCode);
        }

        /// <summary>
        /// SDW and SMSQL plugins live on the local host; SMS uses the configured server URL; any other
        /// code throws.
        /// </summary>
        public string GetPluginHost()
        {
            switch (SmActivityPluginCode)
            {
                case SmPluginCode.SDW:
                    return "localhost";
                case SmPluginCode.SMS:
                    return ConfigurationManager.AppSettings["SMSServerURL"];
                case SmPluginCode.SMSQL:
                    return "localhost";
                default:
                    throw new NotImplementedException();
            }
        }

        public string GetPluginAPI()
        {
            // SDW gets "Clone"; every other code, including SMS and SMSQL, gets "CreateClone".
            if (SmActivityPluginCode.Equals(SmPluginCode.SDW))
                return "Clone";
            else
                return "CreateClone";
        }
        
    }
}
