using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Activities;
using SnapMgrCoreService.Workflows.Activities.Common;
using SnapMgrCoreService.Workflows.Activities.SMSQL.Backup;
using SnapMgrCoreService.Workflows.Common;
using System;
using System.Linq;

namespace SnapMgrCoreService.Workflows
{
    /// <summary>
    /// Workflow which discovers resources and resolves their storage.
    /// </summary>
    public class DiscoverResourcesWorkflow : SmWorkflow
    {
        // Setup workflow based on the request
        public override void Initialize(SmRequest request)
        {
           // Rejects any request type other than a discovery request before activities are added.
           SmDiscoverResourcesRequest discoverResourcesRequest = request as SmDiscoverResourcesRequest;

           if (discoverResourcesRequest == null)
           {
               throw new InvalidOperationException("Invalid request type passed");
           }

          // First perform the discovery
          Activities.Add(new DiscoverResourcesActivity());

          //Only SQL related
          if (discoverResourcesRequest.ResourceInfo.First().PluginCode == SmPluginCode.SMSQL)
          {
              // This branch adds SQL-specific storage resolution followed by validation of the
              // discovered resources.
              Activities.Add(new SQLStorageResolutionActivity());
              Activities.Add(new Activities.SMSQL.ValidateDiscoveredResourcesActivity());
          }
          else
          {
              Activities.Add(new StorageResolutionActivity());
          }


          // Setup the workflow context - Setting EndpointURL
          WorkflowContext.Set("EndPointURL", SmWorkflowHelper.InitializeURL(request));
        }
    }
}
