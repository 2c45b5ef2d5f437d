/*
 * Resolves storage footprints for an application plugin whose earlier discovery already put
 * storage groups in the workflow context, then attaches those groups to the plugin's database
 * resources. Execute reuses the base filter, hypervisor discovery and DiskId merge before
 * distributing the groups, so the attached footprints already include any virtual-disk storage
 * resources. The handler for the application plugin code supplies the resources, and they are
 * stored under CORRELATED_SNAPSHOT_PLUGIN_RESOURCES.
 */
using SMCoreContracts;
using SMCoreContracts.Virtualization;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Activities.Common;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrCoreService.Workflows.Common
{
    public class SMOStorageResolutionActivity : StorageResolutionActivity
    {
        private SmPluginCode appPluginCode;
        public SMOStorageResolutionActivity()
        {
            Name = "Storage Discovery";
        }

        /// <summary>
        /// The base parameterless constructor runs first, so Name is set here as well. The
        /// parameterless constructor above leaves appPluginCode at its default value.
        /// </summary>
        public SMOStorageResolutionActivity(SmPluginCode smPluginCode, SmPluginCode appPluginCode)
        {
            this.SmActivityPluginCode = smPluginCode;
            this.appPluginCode = appPluginCode;
        }

        /// <summary>
        /// Unlike the base, this path requires a DISCOVER_RESOURCES response in the context and
        /// takes its operation targets as ready-made storage groups instead of querying the host.
        /// </summary>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("StorageResolutionActivity Started");
            Result = new SMResult();

            try
            {
                var discoverResourcesResponse = workflowContext.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");
                if(discoverResourcesResponse==null)
                {
                    throw new ArgumentException("No resources found to resolve storage footprint");
                }

                UpdateJobStatusHelper.RegisterHostPluginInteraction(request, SmActivityPluginCode,
                    UpdateStatusMode.UpdateSync);

                var appFileStorageGroups = GetStorageFootprint(discoverResourcesResponse);

                var pluginResources = PluginActivityHandlerFactory.GetPluginActivityHandler(appPluginCode).GetPluginResources(workflowContext);

                var appFileResults = FilterVirtualDisksResources(appFileStorageGroups);

                if (appFileResults != null && appFileResults.Any())
                {
                    UpdateJobStatusHelper.RegisterHostPluginInteraction(request, SmPluginCode.VSC,
                        UpdateStatusMode.UpdateSync);

                    var response = DiscoverVirtualResources(appFileResults, workflowContext, request);
                    if (response.Result != null && response.Result.Failed())
                    {
                        Result = response.Result;
                        return Result;
                    }

                    UpdateStorageFootprint(appFileStorageGroups, response);
                }

                // Runs after the merge, so each footprint handed to a database already holds its
                // virtual-disk storage resources.
                SetStorageFootprint(pluginResources, appFileStorageGroups);

                workflowContext.Set("CORRELATED_SNAPSHOT_PLUGIN_RESOURCES", pluginResources);
            }
            catch (Exception ex)
            {
                // On an exception, only the message is copied into Result and logged; no context
                // key is set.
                Result._message=ex.Message;
                LogUtility.WriteLog(eLogLevel.Error, "StorageResolutionActivity failed to execute " + ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("StorageResolutionActivity Done");
            }

            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each target is cast directly, so a target that is not a storage group throws
        /// InvalidCastException. A null resource list yields an empty list.
        /// </summary>
        private List<SmAppFileStorageGroup> GetStorageFootprint(SmDiscoverResourcesResponse response)
        {
            var storageGroups = new List<SmAppFileStorageGroup>();

            if (response.Resources != null)
            {
                response.Resources.ForEach(item =>
                item.OperationResults.ForEach(result => { storageGroups.Add((SmAppFileStorageGroup)result.Target); }));
            }
            return storageGroups;
        }

        /// <summary>
        /// Each target must be an SmOracleDb. Each of its files is matched by Path to a source
        /// group, and the files are then bucketed by that group's host resource name. Files a and b
        /// on resource X and file c on Y give two groups: X with a and b, and Y with c. Files with
        /// no match are skipped.
        /// </summary>
        private void SetStorageFootprint(List<SmObjectOperationResult> operationResults, 
            List<SmAppFileStorageGroup> appFileStorageGroups)
        {

            operationResults.ForEach(operationResult =>
            {
                var appPlugDatabase = (SmOracleDb)operationResult.Target;
                SmAppFile[] fileCollectionArray = appPlugDatabase.arrayOfSmAppFile;
                if (fileCollectionArray == null || !fileCollectionArray.Any())
                {
                    LogUtility.WriteLog("SetStorageFootprint - Invalid GetFileList response");
                    return;
                }

                var targetAppFileStorageGroups = new List<SmAppFileStorageGroup>();
                fileCollectionArray.ForEach(file =>
                {
                    SmAppFileStorageGroup storageFileGroup = null;
                    appFileStorageGroups.ForEach(item =>
                    {
                        // ForEach keeps overwriting the match, so when a path appears in several
                        // groups the last one wins.
                        if (item.Files.Find(appFile => appFile.Path == file.Path) != null)
                        {
                            storageFileGroup = item;
                        }
                    });

                    if (storageFileGroup == null)
                    {
                        LogUtility.WriteLog("SetStorageFootprint - Invalid AppFileStorageGroups response");
                        return;
                    }

                    // Buckets by host resource name, not by group, so two source groups on the
                    // same resource merge into one target group that uses the first one's
                    // footprint.
                    var selectedItem = targetAppFileStorageGroups.Find(item => item.StorageFootPrint.HostResource.ResourceName.Equals(storageFileGroup.StorageFootPrint.HostResource.ResourceName));

                    if (selectedItem != null)
                    {
                        selectedItem.Files.Add(file);
                        return;
                    }

                    var targetAppFileStorageGroup = new SmAppFileStorageGroup();
                    targetAppFileStorageGroup.StorageFootPrint = storageFileGroup.StorageFootPrint;
                    targetAppFileStorageGroup.Files.Add(file);
                    targetAppFileStorageGroups.Add(targetAppFileStorageGroup);
                });

                appPlugDatabase.AppFileStorageGroups.AddRange(targetAppFileStorageGroups);
            });
        }
    }
}
