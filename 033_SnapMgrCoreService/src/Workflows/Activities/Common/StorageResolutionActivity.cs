/*
 * Resolves the storage behind an application's files for a workflow step. Storage groups come
 * either from file lists already in the workflow context or from a fresh host active-storage
 * query. For groups backed by a virtual disk, the hypervisor service is asked for that disk's
 * storage layout, which is appended to the group's footprint. Execute runs these steps in order:
 * footprint discovery, filtering to virtual-disk groups, hypervisor discovery, merge by DiskId,
 * then storing the groups in the context under DISCOVER_RESOURCES_STORAGEFOOTPRINT. The filter,
 * hypervisor call and merge are also used by the derived SMOStorageResolutionActivity.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using SMCoreContracts;
using SMCoreContracts.Virtualization;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.Common
{
    public class StorageResolutionActivity : SmActivity
    {
        public StorageResolutionActivity()
        {
            Name = "Storage Discovery";
        }

        /// <summary>
        /// Registers the SDW interaction before host-side discovery, and the VSC interaction only
        /// when some group has a virtual disk to resolve. A failed hypervisor response becomes the
        /// activity result before the merge, and in that case the context key is left unset.
        /// </summary>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("StorageResolutionActivity Started");
            Result = new SMResult();

            try
            {
                UpdateJobStatusHelper.RegisterHostPluginInteraction(request, SmPluginCode.SDW,
                    UpdateStatusMode.UpdateSync);

                // Can return null when host disk discovery gives no response; that ends the
                // activity with a failed result.
                var appFileStorageGroups = DiscoverStorageFootprint(workflowContext, request);
                if (appFileStorageGroups == null)
                {
                    throw new Exception("Invalid host disk discover response.");
                }

                // Only groups whose footprint carries a virtual resource go to the hypervisor; the
                // others keep their host footprint as it is.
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

                    // The full list is passed, not the filtered one; groups without a virtual
                    // resource are skipped inside the merge.
                    UpdateStorageFootprint(appFileStorageGroups, response);
                }

                // Stored even when no group had a virtual disk; in that case the groups carry only
                // their host footprint.
                workflowContext.Set("DISCOVER_RESOURCES_STORAGEFOOTPRINT", appFileStorageGroups);
            }
            catch (Exception e)
            {
                // This catch also receives the null-discovery exception above and any cast or
                // duplicate-key failure from the merge, and turns each of them into the returned
                // result.
                Result = SmExceptionHandler.ToResult(e, "Execute");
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
        /// Uses a DISCOVER_RESOURCES response already in the context when one exists. Without one,
        /// it queries the host itself, which needs an SmDiscoverResourcesRequest with at least one
        /// ResourceInfo whose first entry uses the SDW code. Any other request throws.
        /// </summary>
        private List<SmAppFileStorageGroup> DiscoverStorageFootprint(SmWorkflowContext workflowContext,
            SmRequest request)
        {
            var response = workflowContext.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");
            if (response != null)
            {
                return DiscoverStorageFootprint(workflowContext, request, response.Resources);
            }

            var discoverRequest = request as SmDiscoverResourcesRequest;

            if (discoverRequest == null || discoverRequest.ResourceInfo == null ||
                !discoverRequest.ResourceInfo.Any())
            {
                throw new Exception("Invalid discover resources request");
            }

            // Only the first ResourceInfo entry's plugin code is checked; later entries are
            // ignored.
            if (discoverRequest.ResourceInfo.First().PluginCode == SmPluginCode.SDW)
            {
                var storageRetrieveService = new StorageResolutionService();

                // ExcludeSMB is set on the active-storage query, and the job and user context are
                // taken from the incoming request.
                var discoverResult =
                    storageRetrieveService.SDGetActiveStorages(new SDGetActiveStoragesRequest
                    {
                        ExcludeSMB = true,
                        Job = discoverRequest.Job,
                        UserOperationContext = discoverRequest.UserOperationContext
                    });

                if (discoverResult == null)
                {
                    LogUtility.WriteLog(eLogLevel.Error, "Invalid host disk discover response.");
                    return null;
                }

                // Each storage graph of each object graph becomes its own group. Distinct with the
                // DiskId comparer then keeps the first group for each virtual disk, so graphs on
                // disks D1, D1, D2 yield two groups. Groups without an SdVirtualDisk are never
                // equal to one another, so all of them are kept.
                return (from storageObjectGraph in discoverResult.StorageObjectGraphs
                    from storageGraph in storageObjectGraph.StorageGraph
                    select new SmAppFileStorageGroup
                    {
                        StorageFootPrint = storageGraph
                    })
                    .Distinct(new SmAppFileStorageGroupVirtualResourceComparer())
                    .ToList();
            }

            throw new Exception("Invalid plugin discover resources request");
        }

        #region Plugin Specific - Discover Storage Footprint
        /// <summary>
        /// Returns an empty list, not null, when there are no files, so Execute continues with
        /// nothing to filter instead of failing.
        /// </summary>
        private List<SmAppFileStorageGroup> DiscoverStorageFootprint(SmRequest request,
            List<SmObject> resources)
        {
            var storageGroups = new List<SmAppFileStorageGroup>();
            if (resources == null || !resources.Any())
            {
                return storageGroups;
            }

            storageGroups.AddRange(GetStorageFootprint(request, resources).ToList());

            return storageGroups;
        }

        /// <summary>
        /// Collects files from each operation result of the context's discovery response, using the
        /// context's GetFileListOption or ALL by default. A null Result counts as success; only a
        /// non-null failed Result skips its target.
        /// </summary>
        private List<SmAppFileStorageGroup> DiscoverStorageFootprint(SmWorkflowContext workflowContext,
            SmRequest request,
            List<SmResourceResult> resources)
        {
            var option = workflowContext.GetValueOrDefault("GetFileListOption",
                SmGetFileListOption.ALL);
            var appFiles = new List<SmObject>();

            resources.ForEach(resource =>
                resource.OperationResults.ForEach(operationResult =>
                {
                    if (operationResult.Result != null && operationResult.Result.Failed())
                    {
                        return;
                    }

                    appFiles.AddRange(operationResult.Target.GetFileList(option));
                }));

            return DiscoverStorageFootprint(request, appFiles);
        }

        /// <summary>
        /// Sends all collected files as one resource info in a single DiscoverResources request. A
        /// null response or a null resource list yields an empty list.
        /// </summary>
        private IEnumerable<SmAppFileStorageGroup> GetStorageFootprint(SmRequest request, List<SmObject> appFiles)
        {
            var resource = new SmDiscoverResourceInfo
            {
                Resources = appFiles
            };

            var discoverResourcesRequest = new SmDiscoverResourcesRequest
            {
                Job = request.Job,
                UserOperationContext = request.UserOperationContext,
                ResourceInfo = new List<SmDiscoverResourceInfo>
                {
                    resource
                }
            };

            // When this app setting is empty or absent, the SnapDrivePlugIn is called on localhost
            // over http. Otherwise an XML POST goes to the configured base address plus
            // /DiscoverResources.
            var discoverResources = ConfigurationManager.AppSettings["SnapDriveServicesBase"];

            var discoverResourcesResponse = string.IsNullOrEmpty(discoverResources)
                ? RestAdapter.InvokeUrl<SmDiscoverResourcesRequest, SmDiscoverResourcesResponse>(
                    discoverResourcesRequest, SmPluginCode.SDW, "SnapDrivePlugIn",
                    "DiscoverResources", "http", "localhost", false, true)
                : RestAdapter.InvokeXML<SmDiscoverResourcesRequest, SmDiscoverResourcesResponse>(
                    discoverResourcesRequest, "POST",
                    string.Format(discoverResources + @"/{0}", "DiscoverResources"), false, false, false);

            var storageGroups = new List<SmAppFileStorageGroup>();
            if (discoverResourcesResponse == null || discoverResourcesResponse.Resources == null)
            {
                return storageGroups;
            }

            // Each operation result target is cast directly, so a target of another type throws
            // InvalidCastException, which Execute turns into a failed result.
            discoverResourcesResponse.Resources.ForEach(item =>
                item.OperationResults.ForEach(result => { storageGroups.Add((SmAppFileStorageGroup) result.Target); }));

            return storageGroups;
        }
        #endregion

        #region Plugin Virtual specific

        /// <summary>
        /// Returns null for null input. Otherwise returns a new list holding only the groups whose
        /// footprint and virtual resource are both set.
        /// </summary>
        protected List<SmAppFileStorageGroup> FilterVirtualDisksResources(
            IEnumerable<SmAppFileStorageGroup> appFileStorageGroups)
        {
            return appFileStorageGroups == null
                ? null
                : appFileStorageGroups.Where(item => item.StorageFootPrint != null &&
                                                     item.StorageFootPrint.VirtualResource != null)
                    .ToList();
        }

        /// <summary>
        /// Gathers every group's virtual resource into one resource info and posts it to the
        /// hypervisor service's DiscoverResources. Exceptions are not rethrown: a null response, an
        /// empty resource list or a caught exception each come back as a response whose Result is
        /// set. Callers therefore check response.Result before merging.
        /// </summary>
        public static SmDiscoverResourcesResponse DiscoverVirtualResources(
            IEnumerable<SmAppFileStorageGroup> appFileStorageGroups,
            SmWorkflowContext context,
            SmRequest request)
        {
            try
            {
                var resourceInfo = new SmDiscoverResourceInfo();
                appFileStorageGroups.ForEach(item => { resourceInfo.Resources.Add(item.StorageFootPrint.VirtualResource); });
              
                var discoverRequest = new SmDiscoverResourcesRequest
                {
                    UserOperationContext = request.UserOperationContext,
                    RequestID = request.Job == null ? 0 : request.Job.Id,
                    ResourceInfo = new List<SmDiscoverResourceInfo>
                    {
                        resourceInfo
                    }
                };

                // A cluster host is addressed by this machine's fully qualified name; otherwise
                // the caller's HostId is copied.
                if (request.HostEx.ClusterHost)
                {
                    discoverRequest.HostEx.HostName = SmConfigurationManager.GetFullyQualifiedMachineName();
                    LogUtility.WriteLog("DiscoverVirtualResources: HostName is " + discoverRequest.HostEx.HostName);
                }
                else
                {
                    discoverRequest.HostEx.HostId = request.HostEx.HostId;
                    LogUtility.WriteLog("DiscoverVirtualResources : HostId is " + discoverRequest.HostEx.HostId);
                }

                var response = SmsRestHelper.Post<SmDiscoverResourcesRequest, SmDiscoverResourcesResponse>(discoverRequest, "HypervisorService.svc",
                    "DiscoverResources", true);

                if (response == null)
                {
                    response = new SmDiscoverResourcesResponse();
                    response.Result.Set(-1, "Unable to resolve storage footprint for virtual disks: Invalid response from hypervisor abstraction layer.");
                    return response;
                }

                // A failed result is only logged here and returned with the response. If the
                // resource list is also empty, its message is replaced below.
                if (response.Result != null && response.Result.Failed())
                {
                    LogUtility.WriteLog(eLogLevel.Error, response.Result._message);
                }

                if (response.Resources == null || !response.Resources.Any())
                {
                    response.Result.Set(-1, "Unable to resolve storage footprint for virtual disks: No resources found");
                    return response;
                }

                // Only backup-creation requests record the sent virtual resources under
                // IsVirtualized.
                if (request is SmCreateBackupRequest)
                {
                    context.Set("IsVirtualized", resourceInfo.Resources);
                }

                return response;
            }
            catch (Exception ex)
            {
                return new SmDiscoverResourcesResponse { Result = SmExceptionHandler.ToResult(ex, "DiscoverVirtualResources") };
            }
        }

        /// <summary>
        /// Indexes the disks from the first resource's operation results by DiskId. Each group
        /// backed by a virtual disk then gets the matched disk's storage system resources appended.
        /// A group on D1 whose hypervisor entry lists two storage system resources gains those two.
        /// Groups with no match or no storage layout are logged and left unchanged.
        /// </summary>
        protected void UpdateStorageFootprint(IEnumerable<SmAppFileStorageGroup> target,
            SmDiscoverResourcesResponse response)
        {
            if (response == null ||
                response.Resources == null ||
                !response.Resources.Any())
            {
                LogUtility.WriteLog(eLogLevel.Error, "Invalid response object");
                return;
            }

            // Targets that are not SdVirtualDisk are dropped by OfType. ToDictionary throws if two
            // disks share a DiskId or a DiskId is null.
            var indexedResources =
                response.Resources.First().OperationResults.Select(operationResult => operationResult.Target)
                    .OfType<SdVirtualDisk>()
                    .ToDictionary(disk => disk.DiskId);

            if (!indexedResources.Any())
            {
                throw new InvalidOperationException("Unable to find any virtual disk information");
            }

            target.ForEach(appFileStorageGroup =>
            {
                if (appFileStorageGroup.StorageFootPrint.VirtualResource == null)
                {
                    return;
                }

                // The virtual resource is cast, not tested, so a resource that is not an
                // SdVirtualDisk throws InvalidCastException.
                var virtualDisk = (SdVirtualDisk)appFileStorageGroup.StorageFootPrint.VirtualResource;
                LogUtility.WriteLog("Lookup by DiskId  : " + virtualDisk.DiskId);

                SdVirtualDisk disk;
                if (!indexedResources.TryGetValue(virtualDisk.DiskId, out disk))
                {
                    LogUtility.WriteLog("Unable to find virtual disk : " + virtualDisk.DiskId);
                    return;
                }

                if (disk.StorageLayout == null || disk.StorageLayout.StorageSystemResources == null ||
                    !disk.StorageLayout.StorageSystemResources.Any())
                {
                    LogUtility.WriteLog("Unable to find storage footprint for virtual disk : " + virtualDisk.DiskId);
                    return;
                }

                LogUtility.WriteLog(string.Format("Found storage layout ({0}) for DiskId ({1})",
                    disk.StorageLayout.StorageSystemResources.Count, virtualDisk.DiskId));

                // AddRange appends rather than replaces, so merging the same groups twice would
                // list those resources twice.
                appFileStorageGroup.StorageFootPrint.StorageSystemResources.AddRange(
                    disk.StorageLayout.StorageSystemResources);
            });
        }

        /// <summary>
        /// Two groups are equal only when both carry an SdVirtualDisk with the same DiskId; every
        /// other pair is unequal.
        /// </summary>
        internal class SmAppFileStorageGroupVirtualResourceComparer : IEqualityComparer<SmAppFileStorageGroup>
        {
            public bool Equals(SmAppFileStorageGroup x, SmAppFileStorageGroup y)
            {
                if (x != null && y != null && x.StorageFootPrint != null && y.StorageFootPrint != null &&
                    x.StorageFootPrint.VirtualResource != null && y.StorageFootPrint.VirtualResource != null)
                {
                    var xDisk = x.StorageFootPrint.VirtualResource as SdVirtualDisk;
                    var yDisk = y.StorageFootPrint.VirtualResource as SdVirtualDisk;
                    if (xDisk != null && yDisk != null)
                    {
                        return xDisk.DiskId == yDisk.DiskId;
                    }
                }

                return false;
            }

            /// <summary>
            /// Hashes by DiskId to agree with Equals, with 0 for a null group or a null DiskId.
            /// Groups without a disk fall back to their own hash, since Equals never matches them
            /// with another group.
            /// </summary>
            public int GetHashCode(SmAppFileStorageGroup obj)
            {
                if (obj == null)
                {
                    return 0;
                }

                var disk = obj.StorageFootPrint != null ? obj.StorageFootPrint.VirtualResource as SdVirtualDisk : null;
                if (disk != null)
                {
                    return disk.DiskId == null ? 0 : disk.DiskId.GetHashCode();
                }

                return obj.GetHashCode();
            }
        }
        #endregion
    }
}
