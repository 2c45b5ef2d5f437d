/*
 * Workflow step that calls a plugin's DiscoverResources endpoint. It stores the response in the
 * workflow context under DISCOVER_RESOURCES and under a key formed from the plugin code plus
 * "_DISCOVER_RESOURCES". When the plugin code is not Common, the request is taken first from that
 * plugin key. Otherwise, or when nothing is found, the request is generated from the incoming
 * request and written under that same key. The plugin key therefore holds the request before the
 * call and the response after a successful one. A missing or empty resource list is reported as
 * error -1.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using System;
using SnapMgrCoreResource;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Common
{
    public class DiscoverResourcesActivity : SmBaseActivity
    {
        public DiscoverResourcesActivity()
        {
            Name = "Discovering Resources";
        }

        /// <summary>
        /// The display name comes from the plugin's activity handler rather than a fixed string.
        /// </summary>
        public DiscoverResourcesActivity(SmPluginCode pluginCode)
        {
            SmActivityPluginCode = pluginCode;
            Name = PluginActivityHandlerFactory.GetPluginActivityHandler(SmActivityPluginCode).GetDiscoveryDisplayString();
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("DiscoverResourcesActivity Started");
            Result = new SMResult();

            try
            {
                // The endpoint is chosen by plugin code, and /DiscoverResources is appended to it
                // below.
                string endPointURL = SmWorkflowHelper.GetEndPointURL(workflowContext, request, SmActivityPluginCode);

                SmDiscoverResourcesRequest discoverRequest;
                discoverRequest = GetDiscoveryRequest(workflowContext, request);
                string discoverResourceEndPointURL;
                SmDiscoverResourcesResponse response = null;
                discoverResourceEndPointURL = String.Format("{0}/DiscoverResources", endPointURL);
                response = this.InvokePlugin<SmDiscoverResourcesRequest, SmDiscoverResourcesResponse >
                        (discoverRequest, Constants.HTTP_POST, discoverResourceEndPointURL, workflowContext, false);

                // A response whose Resources is null still passes as success. Only a missing
                // response or an empty, non-null list fails.
                if (response == null || (response.Resources != null && response.Resources.Count == 0))
                {
                    LogUtility.WriteLog("Discover resource enumeration returns null or empty");
                    Result._message = SnapMgrResourceAccessor.GetString("DISCOVER_RESOURCE");
                    Result._errorCode = -1;
                    return Result;
                }

                // The generic key is what DiscoverSqlResourcesActivity checks to skip rediscovery.
                // The plugin-specific key replaces the request stored there earlier.
                workflowContext.Set("DISCOVER_RESOURCES", response);
                workflowContext.Set(SmActivityPluginCode.ToString() + "_DISCOVER_RESOURCES", response);

                LogUtility.WriteLog("DiscoverResourcesActivity invoked successfully" + Name);

            }
            catch (Exception ex)
            {
                Result = SmExceptionHandler.ToResult(ex, "Execute");
            }
            return Result;
        }

        private SmDiscoverResourcesRequest GetDiscoveryRequest(SmWorkflowContext workflowContext, SmRequest request)
        {
            SmDiscoverResourcesRequest discoverRequest;

            // With the Common plugin code the request is always regenerated, never read from the
            // context.
            if (!SmActivityPluginCode.Equals(SmPluginCode.Common))
            {
                string key = SmActivityPluginCode.ToString() + "_DISCOVER_RESOURCES";
                LogUtility.WriteLog("checking key in context store " + key);

                // A null from the context store is treated as nothing cached, which leads to
                // generation below.
                discoverRequest = workflowContext.Get<SmDiscoverResourcesRequest>(key);
                if (discoverRequest != null)
                {
                    return discoverRequest;
                }
                LogUtility.WriteLog("key not found in context store");
            }

            discoverRequest = SmWorkflowHelper.GenerateDiscoverResourcesRequest(request);
            workflowContext.Set(SmActivityPluginCode.ToString() + "_DISCOVER_RESOURCES", discoverRequest);

            return discoverRequest;
        }

    }
}
