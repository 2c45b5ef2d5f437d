/*
 * Collects licensed-feature information per storage system and merges the results of several
 * lookups into one response. GetSDLicenseInfo takes its input as object and casts it to
 * GetSDLicenseInputData. In Classic mode it asks the local SDAdmin service over net.tcp about
 * every listed system in one call; otherwise it queries one storage system's feature status
 * through the license management provider. Each call returns a ConcurrentBag, and GenerateResponse
 * combines the bags from a list of tasks into a StorageLicenseInfo. It flags an internal error
 * when a task is unfinished or empty, or when any system entry carries an error. Exceptions in
 * GetSDLicenseInfo are logged, and the bag built so far is returned.
 */
namespace SnapDrive.Pelnetia.Core
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using SMCoreContracts;

    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Proxy;

    /// <summary>
    /// Utility class for License Manager feature
    /// </summary>
    public class LicenseManagerHelper
    {
        /// <summary>
        /// Get SD license info from storage system
        /// </summary>
        /// <param name="inputData">The input data in GetSDLicenseInputData type, containing storage system list and storage system id.</param>
        /// <returns>Bag of storage system licensing information containing feature info and the result of querying from the specified storage system.</returns>
        public static ConcurrentBag<StorageSystemLicensingInfo> GetSDLicenseInfo(object inputData)
        {
            // Used only in the non-Classic branch.
            IEnumerable<SDLicenseInfo> featureInfoList = null;

            ConcurrentBag<StorageSystemLicensingInfo> storageSystemLicensingInfoList = new ConcurrentBag<StorageSystemLicensingInfo>();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                GetSDLicenseInputData input = inputData as GetSDLicenseInputData;
                // A null or wrongly typed input yields an empty bag, which GenerateResponse then
                // reports as a failed task.
                if (input == null)
                {
                    PelnetiaLogger.LogTrace("Error: Getting license info task input data is null.");
                    return storageSystemLicensingInfoList;
                }

                PelnetiaLogger.LogTrace("Getting LicenseInfo..");

                // A case-sensitive exact match, so "classic", null or any other value takes the
                // storage-system-id branch.
                if (input.Mode == "Classic")
                {
                    // The channel goes to localhost on port 808 and is disposed by the using block
                    // even when the call throws.
                    using (SdChannel<SMCoreContracts.SDAdmin_v10Channel> adminProxy = SdProxyFactory.GetAdminProxy("localhost", 808, "net.tcp://{0}:{1}/SnapDrive/SDAdmin/v_10"))
                    {
                        SDAdminProductListInfoRequest request = new SDAdminProductListInfoRequest();
                        // A null StorageSystemList makes ToArray throw; the outer catch logs it
                        // and the bag stays empty.
                        request.ProductNames = input.StorageSystemList.ToArray();
                        SDAdminProductListInfoResponse response = adminProxy.Proxy.SDAdminProductListInfo(request);

                        // On success there is one entry per returned product, which need not equal
                        // the list of requested systems. On failure, every requested name gets an
                        // SDAPI_INTERNAL_ERROR entry instead.
                        if (response != null && response.Message.SDError == 0)
                        {
                            foreach (var productInfo in response.Products)
                            {
                                var storageSystemLicensingInfo = new StorageSystemLicensingInfo();
                                storageSystemLicensingInfo.Result.SDError = 0;
                                storageSystemLicensingInfo.StorageSystemId = productInfo.ProductName;
                                if (productInfo.Licenses != null)
                                {
                                    storageSystemLicensingInfo.FeatureInfo = productInfo.Licenses.ToList();
                                }
                                else
                                {
                                    // A product with no license list still gets an entry, carrying
                                    // an error code and message, with FeatureInfo left unset.
                                    storageSystemLicensingInfo.Result.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                                    storageSystemLicensingInfo.Result.Message = string.Format("No feature status exists on {0}", productInfo.ProductName);
                                }
                                storageSystemLicensingInfoList.Add(storageSystemLicensingInfo);
                            }
                        }
                        else
                        {
                            foreach (var hostname in input.StorageSystemList)
                            {
                                var storageSystemLicensingInfo = new StorageSystemLicensingInfo();
                                storageSystemLicensingInfo.StorageSystemId = hostname;
                                // Unlike the product path, no Message is set here; only the error
                                // code and the log record the failure.
                                storageSystemLicensingInfo.Result.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                                storageSystemLicensingInfoList.Add(storageSystemLicensingInfo);
                                PelnetiaLogger.LogError(string.Format("No feature status exists on {0}", hostname));
                            }
                        }
                    }
                }
                else
                {
                    //Get LicensingInfo from PELNETIA code with Storage System
                    var storageSystemLicensingInfo = new StorageSystemLicensingInfo();
                    // The entry starts as successful. Any failed result later replaces its whole
                    // Result with the response-level Result, and later successful results do not
                    // restore it.
                    storageSystemLicensingInfo.Result.SDError = 0;
                    SDStorageSystemId storageSystemId = input.storageSystemId;

                    // A null storageSystemId throws here; it is caught below and yields an empty
                    // bag.
                    GetStorageFeatureStatusRequest getStorageFeatureStatusRequest = new GetStorageFeatureStatusRequest(storageSystemId.Identity);
                    GetStorageFeatureStatusResponse getStorageFeatureStatusResponse = StorageServiceProviderFactory.LicenseManagementServiceProvider.GetStorageFeatureStatus(getStorageFeatureStatusRequest);

                    List<StorageFeatureStatusInfo> storageFeatureStatusInfoList = new List<StorageFeatureStatusInfo>();

                    foreach (var result in getStorageFeatureStatusResponse.StorageFeatureStatusResults)
                    {
                        if (result.SDError == (int)SDAPIErrors.SDAPI_SUCCESS)
                        {
                            StorageFeatureStatusInfo featureInfo = result.featureInfo;
                            // Successful results that lack a feature name or status are skipped
                            // without marking any error.
                            if (featureInfo == null || string.IsNullOrEmpty(featureInfo.FeatureName) || string.IsNullOrEmpty(featureInfo.Status))
                            {
                                PelnetiaLogger.LogTrace(string.Format("No feature status exists on {0}", storageSystemId));
                                continue;
                            }

                            PelnetiaLogger.LogTrace(string.Format("{0} feature: {1} - {2}", storageSystemId, featureInfo.FeatureName, featureInfo.Status));

                            //Only the status of "on"/"available" means the features are licensed
                            if (string.Compare(result.featureInfo.Status, "on", true) == 0 ||
                                string.Compare(result.featureInfo.Status, "available", true) == 0)
                            {
                                // The string.Compare call ignores case, so "ON" or "Available"
                                // also qualify, while statuses such as "off" are dropped without
                                // error.
                                storageFeatureStatusInfoList.Add(result.featureInfo);
                            }
                        }
                        else
                        {
                            // For example, results [success "on", failure] give an entry that
                            // holds the "on" feature together with the response's error Result.
                            storageSystemLicensingInfo.Result = getStorageFeatureStatusResponse.Result;
                            PelnetiaLogger.LogTrace(string.Format("Error to get feature status from {0}", storageSystemId));
                        }
                    }

                    // Select is deferred and only runs when ToList materializes it two lines
                    // below.
                    featureInfoList = storageFeatureStatusInfoList.Select(featureInfo => StorageFeatureStatusInfo.GetSDLicenseInfo(featureInfo));
                    storageSystemLicensingInfo.StorageSystemId = storageSystemId.Identity;
                    storageSystemLicensingInfo.FeatureInfo = featureInfoList.ToList();
                    storageSystemLicensingInfoList.Add(storageSystemLicensingInfo);
                }

                // In the non-Classic branch this count is at most one.
                PelnetiaLogger.LogTrace(string.Format("storageSystemLicensingInfoList.Count = {0}", storageSystemLicensingInfoList.Count()));
            }
            catch (Exception ex)
            {
                // Entries added before the exception stay in the returned bag.
                PelnetiaLogger.LogError(string.Format("Getting license info task catches Exception. Details: {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return storageSystemLicensingInfoList;
        }

        /// <summary>
        /// Reading task.Result blocks until each task finishes and rethrows a faulted task's
        /// exception as AggregateException. Nothing here catches it.
        /// </summary>
        public static StorageLicenseInfo GenerateResponse(List<Task<ConcurrentBag<StorageSystemLicensingInfo>>> enumerationTaskList)
        {
            StorageLicenseInfo response = new StorageLicenseInfo();
            response.Result.SDError = 0;

            List<StorageSystemLicensingInfo> errorNodeList = new List<StorageSystemLicensingInfo>();
            foreach (var task in enumerationTaskList)
            {
                // IsCompleted is false only for a task still running at this moment; faulted and
                // cancelled tasks count as completed.
                if (!task.IsCompleted)
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                    response.Result.Message = "License info task failed";
                    PelnetiaLogger.LogError("License info task failed");
                }
                if (task.Result == null || task.Result.Count <= 0)
                {
                    response.Result.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                    response.Result.Message = "License info task failed";
                    PelnetiaLogger.LogError("License info task failed");
                }

                // Keeps every entry with a non-zero SDError so that its id can be named in the
                // final message. All entries, good or bad, still go into the response list.
                errorNodeList.AddRange(task.Result.Select(storageSystemLicensingInfo => storageSystemLicensingInfo).Where(storageSystemLicensingInfo => storageSystemLicensingInfo.Result.SDError != 0));
                
                response.StorageSystemLicensingInfoList.AddRange(task.Result);
            }

            // This message replaces any earlier "License info task failed" message. Aggregate
            // prepends each next id, so ids A, B, C become "C,B,A".
            if (errorNodeList.Count > 0)
            {
                response.Result.SDError = (int)SDAPIErrors.SDAPI_INTERNAL_ERROR;
                response.Result.Message = string.Format("Error to get feature status from {0}",
                    errorNodeList.Select(systemLicenseInfo => systemLicenseInfo.StorageSystemId)
                    .Aggregate((systemid, next) => next + "," + systemid));
            }

            return response;
        }
    }
}
