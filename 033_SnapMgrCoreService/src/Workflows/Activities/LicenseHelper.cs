/*
 * Two static storage helpers that report problems through an SMResult with code -1 and otherwise
 * return it untouched. CheckStorageLicense turns storage system addresses into IDs, fetches their
 * licensing info and checks it for per-system errors and for the snapdrive_windows feature.
 * GetUniqueStorageNames takes the discovery response saved earlier in the workflow context and
 * reduces the discovered resources to the distinct names of the storage systems behind them.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using SMCoreContracts;
using SnapDrive.Pelnetia.Core;
using SnapMgrHelper;
using SnapDrive.Pelnetia.Core.Storage;
using SnapMgrCoreService.Workflows.Common.Backup;
using SnapMgrContracts;

namespace SnapMgrCoreService.Workflows.Activities
{
    public static class LicenseHelper
    {   
        public static SMResult CheckStorageLicense(List<string> storageSystems)  
        {
            string sdwkey = "snapdrive_windows";
            SMResult result = new SMResult();
            var sdStorageSystemIds = new List<SDStorageSystemId>();
            // The address-to-ID lookup runs before the try block, so an exception from it is not
            // turned into a license failure result.
            foreach (var sAdress in storageSystems)
            {
                SDStorageSystemId sdstorageSystemId = StorageSystemManager.GetStorageSystemId(sAdress);
                sdStorageSystemIds.Add(sdstorageSystemId);
            }
            
            try
            {
                StorageLicenseInfo licenseInfo = LicenseManager.GetLicenseInfo(sdStorageSystemIds);

                if (licenseInfo == null)
                {
                    result.Set(-1, SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("STORAGE_LICENSE_NOTFOUND"));
                    return result;
                }

                List<string> ip = new List<string>();
                if (licenseInfo != null && licenseInfo.StorageSystemLicensingInfoList != null && licenseInfo.StorageSystemLicensingInfoList.Count > 0)
                {
                    // Collects the IDs of storage systems whose license query reported a nonzero
                    // SDError. Example: if only the second of two systems errored, the message is
                    // that system's ID alone; if both errored, it is the two IDs joined by ", ".
                    ip.AddRange(licenseInfo.StorageSystemLicensingInfoList
                        .Select(storageSystemLicensingInfo => storageSystemLicensingInfo)
                        .Where(storageSystemLicensingInfo => storageSystemLicensingInfo.Result.SDError != 0)
                        .Select(p => p.StorageSystemId));
                    
                    if(ip.Count() > 0)
                        result.Set(-1, String.Join(", ", ip.ToArray()));
                    var sdLicenseInfoList = licenseInfo.StorageSystemLicensingInfoList
                        .Select(p => p.FeatureInfo)
                        .ToList();
                    if (sdLicenseInfoList != null && sdLicenseInfoList.Count() > 0)
                    {
                        // Only the first storage system's feature list is searched for the
                        // snapdrive_windows feature; a missing feature overwrites any earlier
                        // ID-list message with the not-found text.
                        var test = sdLicenseInfoList[0].Where(p => p.FeatureName == sdwkey).FirstOrDefault();
                        if (test==null)
                            result.Set(-1, SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("STORAGE_LICENSE_NOTFOUND"));
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(ex.Message);
                // Any exception in the lookup is logged and reported as the same not-found
                // failure, so the caller never sees the original message.
                result.Set(-1, SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("STORAGE_LICENSE_NOTFOUND"));
            }
            return result;
        }

        /// <summary>
        /// On success the ref list is replaced with distinct names; on any failure it is left
        /// unchanged and the result carries -1.
        /// </summary>
        public static SMResult GetUniqueStorageNames(SnapMgrContracts.Workflow.SmWorkflowContext workflowContext, SmRequest request, ref List<string>StorageNames)
        {
            List<SmObjectOperationResult> discoverFootPrintResults = null;
            SMResult result = new SMResult();            

            try
            {
                var discoverResourceResult =
                    workflowContext.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");

                if (discoverResourceResult != null)
                {
                    // Only the first discovered resource's operation results are examined.
                    discoverFootPrintResults = discoverResourceResult.Resources[0].OperationResults;
                }

                // One mapping dictionary is passed to every GetStorageResource call in the query
                // below.
                var storageResourceMapping = new Dictionary<SDNASDir, SDStorageSystemDirectory>();

                LogUtility.WriteLog("Finding  storage names");
                // Results whose Result has failed are skipped, while a null Result counts as
                // success. Each remaining target's footprint is flattened to its storage-system
                // resources, and entries with a null or empty storage system name are dropped.
                var out3 = (from resource in discoverFootPrintResults.Where(resource => resource.Result == null || !resource.Result.Failed())
                            from storageFootprint in resource.Target.GetStorageFootprint()
                            from sdstorageResource in storageFootprint.StorageSystemResources
                            let storageResource = Workflows.Common.Backup.SnapshotActivity.GetStorageResource(sdstorageResource, storageResourceMapping)
                            let storageSystemName = storageResource.GetStorageSystem()
                            where !string.IsNullOrEmpty(storageSystemName)
                            select new
                            {
                                StorageName = storageSystemName
                            }).ToList();
                if (!out3.Any())
                {
                    LogUtility.WriteLog("storage foot print failed");
                    result.Set(-1, SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("STORAGEFOOTPRINT_FAILED"));
                    return result;
                }
                // Example: three resources on svm1, svm1 and svm2 yield the two names svm1 and
                // svm2.
                StorageNames = out3.Select(p => p.StorageName).Distinct().ToList();
                LogUtility.WriteLog("Storage names found");
                return result;
            }
            catch (Exception ex)
            {                
                // Exceptions surface as -1 with the exception text, unlike CheckStorageLicense,
                // which substitutes a fixed message.
                result.Set(-1, ex.Message);
            }
            return result;
        }
    }
}
