/*
 * Creates one storage snapshot per storage system for the objects a backup workflow is working on.
 * Execute takes the per-object results stored earlier in the workflow context and skips objects
 * already marked failed. It maps each remaining object's storage footprint to storage system and
 * volume names and groups the volumes by storage system. GetStorageResource turns NAS directories
 * into storage system directories, caching lookups in a dictionary that lives for one Execute
 * call. A snapshot failure is written to the activity result and appended to every object result
 * in the affected group.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Proxy;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrCoreService.Workflows.Common.Backup
{
    public class SnapshotActivity : SmActivity
    {
        public SnapshotActivity()
        {
            Name = "Creating Snapshot";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("SnapshotActivity Begin");
            List<SmObjectOperationResult> operationResults = null;
            try
            {
                // Get Objects on which operation is to be performed 
                SetObjectOperationResults(ref operationResults, workflowContext, request);

                // Shared by the whole query below, so each NAS directory is resolved through the
                // storage proxy once per run rather than once per footprint entry.
                Dictionary<SDNASDir, SDStorageSystemDirectory> storageResourceMapping = new Dictionary<SDNASDir, SDStorageSystemDirectory>();
                // Keeps objects whose result is null or not failed, expands each into its storage
                // system resources, and drops entries missing a storage system or volume name. For
                // example, objects A on sys1/vol1, B on sys1/vol2 and C on sys2/vol1 give two
                // groups: sys1 holding A and B, sys2 holding C. ToList runs the query once, so any
                // proxy lookups happen here.
                var storageGroups = (from resource in operationResults
                                     where resource.Result == null || !(resource.Result.Failed())
                                     from storageFootprint in resource.Target.GetStorageFootprint()
                                     from sdstorageResource in storageFootprint.StorageSystemResources
                                     let storageResource = GetStorageResource(sdstorageResource, storageResourceMapping)
                                     let storageVolumeName = storageResource.GetStorageVolume()
                                     let storageSystemName = storageResource.GetStorageSystem()
                                     where !string.IsNullOrEmpty(storageSystemName) && !string.IsNullOrEmpty(storageVolumeName)
                                     group new { VolumeName = storageVolumeName, Resource = resource } by new { StorageName = storageSystemName } into storageGroup
                                     select storageGroup).ToList();
                if (storageGroups.Any())
                {
                    foreach (var storageGroup in storageGroups)
                    {
                        // Every storage system gets the same snapshot name, read from the workflow
                        // context.
                        string snapshotName = workflowContext.Get<string>("BackupName");
                        // Distinct because several objects can sit on one volume; two objects on
                        // vol1 send vol1 only once.
                        List<string> storageVolumes = (from item in storageGroup
                                                       select item.VolumeName).Distinct().ToList();
                        LogUtility.WriteLog(string.Format("SnapshotActivity - Create snapshot ({0}) on storage ({1}) volumes ({2})", snapshotName, storageGroup.Key.StorageName, string.Join(",", storageVolumes)));

                        // Invoke Subsystem APIs to create snapshot on storage volume 
                        CreateSnapshotRequest snapshotRequest = new CreateSnapshotRequest();
                        snapshotRequest.Snapshot = snapshotName;
                        snapshotRequest.StorageVolumes = storageVolumes;
                        snapshotRequest.StorageSystemId = storageGroup.Key.StorageName;
                        snapshotRequest.UserOperationContext = request.UserOperationContext;
                        // The job is copied only when the request carries one.
                        if (request != null && request.Job != null)
                        {
                            snapshotRequest.Job = request.Job;
                        }

                        LogUtility.WriteLog("Create Snapshot - Begin");
                        // One call per storage system; a failure in one group is recorded and the
                        // loop goes on to the next group.
                        CreateSnapshotResponse snapshotResponse = new SnapshotManagementServiceProvider().CreateSnapshot(snapshotRequest);
                        LogUtility.WriteLog("Create Snapshot - End");

                        // Only a non-zero SDError counts as a failure here.
                        if (snapshotResponse != null && snapshotResponse.Result != null && snapshotResponse.Result.SDError != 0)
                        {

                            // The message starts with the overall error when one is given, then
                            // adds one clause for each volume that reported its own message.
                            string message = string.Empty;
                            if (!string.IsNullOrEmpty(snapshotResponse.Result.Message))
                            {
                                message = string.Format(
                                   "Create snapshot '{0}' failed: {1}. ",
                                   snapshotName,
                                   snapshotResponse.Result.Message);
                            }

                            if (snapshotResponse.SnapshotResults != null)
                            {
                                snapshotResponse.SnapshotResults.ForEach(
                                    item =>
                                    {
                                        if (!string.IsNullOrEmpty(item.Message))
                                        {
                                            message += string.Format("Failed in volume '{0}', {1}", item.StorageVolume,
                                                item.Message);
                                        }
                                    });
                            }

                            Result.Update(message, -1);

                            // update subsystem error 
                            storageGroup.ForEach(item =>
                                {
                                    item.Resource.Result = item.Resource.Result ?? new SMResult();
                                    item.Resource.Result._message += Result._message;
                                });
                        }
                        else
                        {
                            LogUtility.WriteLog("Snapshot created successfully");
                        }
                    }
                }
                else
                {
                    // With no object yielding both a storage system and a volume name, the
                    // activity fails with the storage footprint message; the finally block still
                    // logs completion.
                    Result.Set(-1, SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("STORAGEFOOTPRINT_FAILED"));
                    return Result;
                }
            }
            catch (System.Exception exc)
            {
                Result = SmExceptionHandler.ToResult(exc);
            }
            finally
            {
                LogUtility.WriteLog("SnapshotActivity Done");
            }

            return Result;
        }

        /// <summary>
        /// For SMSQL requests the list comes from the "GroupedResources" entry; other plugins take
        /// the operation results of the first resource in the discovery response. The list is
        /// returned through the ref parameter and left unchanged when no discovery response is
        /// stored.
        /// </summary>
        public static void SetObjectOperationResults(ref List<SmObjectOperationResult> operationResults, SmWorkflowContext context, SmRequest request)
        {
            if (request.PluginCode == SmPluginCode.SMSQL)
            {
                operationResults = context.Get<List<SmObjectOperationResult>>("GroupedResources");
                return;
            }

            SmDiscoverResourcesResponse discoverResourcesResponse = context.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");
            if (discoverResourcesResponse != null)
            {
                // if this workflow is started componentwise this object can be null
                operationResults = discoverResourcesResponse.Resources[0].OperationResults;
            }
        }

        /// <summary>
        /// Non-NAS resources are returned unchanged. A NAS directory is looked up in the mapping
        /// first; on a miss the storage resolution proxy is asked, and the storage system resource
        /// of each result, cast to a directory, is stored for that NAS directory and returned.
        /// </summary>
        public static SDStorageResource GetStorageResource(SDStorageResource storageResource, Dictionary<SDNASDir, SDStorageSystemDirectory> storageResourceMapping)
        {
            SDNASDir resource = storageResource as SDNASDir;
            if (resource == null)
            {
                return storageResource;
            }

            SDStorageSystemDirectory systemDirectory;
            if (storageResourceMapping.TryGetValue(resource, out systemDirectory))
            {
                return systemDirectory;
            }

            var request = new SMCoreContracts.Storage.SDGetStorageRequest(new[] { storageResource });
            SMCoreContracts.Storage.SDGetStorageResponse response = SdProxyFactory.GetStorageResolutionProxy().Proxy.SDGetStorage(request);
            foreach (SMCoreContracts.Storage.SDGetStorageResult getStorageResult in response.GetStorageResults)
            {
                systemDirectory = getStorageResult.StorageObjectGraph.GetStorageSystemResource() as SDStorageSystemDirectory;
                storageResourceMapping.Add(resource, systemDirectory);
            }

            return systemDirectory;
        }
    }
}
