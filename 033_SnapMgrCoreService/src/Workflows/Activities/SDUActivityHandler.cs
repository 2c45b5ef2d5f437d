/*
 * Turns the file-system plugin's discovery output into the list of host resources a workflow acts
 * on, and supplies the display strings for that plugin and its discovery, quiesce and unquiesce
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities
{
    class SDUActivityHandler : ISmPluginActivityHandler
    {
        public List<SmObjectOperationResult> GetPluginResources(SmWorkflowContext context)
        {
            List<SmObjectOperationResult> operationResults = new List<SmObjectOperationResult>();
            // Reads the discovery response stored in the context under the FileSystem plugin code
            // plus "_DISCOVER_RESOURCES"; only the first resource's operation results are walked.
            SmDiscoverResourcesResponse response = context.Get<SmDiscoverResourcesResponse>(SmPluginCode.FileSystem + "_DISCOVER_RESOURCES");
            foreach (SmObjectOperationResult result in response.Resources.First().OperationResults)
            {
                SmAppFileStorageGroup appFileGroup = result.Target as SmAppFileStorageGroup;
                // Each success becomes a new result whose target is the group's host resource. A
                // single failure throws, so no partial list is returned.
                if (result.Result._errorCode == 0)
                {
                    SmObjectOperationResult operationResult = new SmObjectOperationResult()
                    {
                        Target = appFileGroup.StorageFootPrint.HostResource
                    };
                    // SDU packs Host Resource Inside SmAppFileStorageGroup StorageFootPrints, FootPrint itself is not added to the list
                    operationResults.Add(operationResult);
                }
                else
                    throw new System.Exception("discovery failed for " + result.Target.ToString() +" skipping object");
            }
                return operationResults;
        }

        public string GetPluginDisplayString()
        {
            return "File-System";
        }
        public string GetDiscoveryDisplayString()
        {
            return "Discovering File-System";
        }

        public string GetQuiesceDisplayString()
        {
            return "Quiescing File-System";
        }

        public string GetUnquiesceDisplayString()
        {
            return "Unquiescing File-System";
        }
    }
}
