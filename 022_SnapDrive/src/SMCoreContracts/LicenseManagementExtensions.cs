/*
 * Checks feature-status requests and turns the feature records returned for a storage system into
 * per-feature results on the response. GenerateGetStorageFeatureStatusResult runs after the
 * command has returned its records. It either marks the whole response as failed when nothing came
 * back, or adds one success entry per feature, with begin and end function logging around the
 * work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.Feature;
using SnapDrive.Pelnetia.Common.Logging;

namespace SMCoreContracts
{
    public static class LicenseManagementExtensions
    {
        /// <summary>
        /// A request is valid only when it exists and names a storage system; an empty
        /// StorageSystemId is rejected the same way as a null one.
        /// </summary>
        public static Boolean IsValid(this GetStorageFeatureStatusRequest request)
        {
            if (request == null || String.IsNullOrEmpty(request.StorageSystemId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Changes response in place. request must be non-null, because its StorageSystemId is read
        /// for the trace on both the empty path and the filled path.
        /// </summary>
        public static void GenerateGetStorageFeatureStatusResult(this GetStorageFeatureStatusResponse response,
            IEnumerable<ManagedFeatureStatusInfo> output, GetStorageFeatureStatusRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A null or empty sequence sets the failure code and message on the overall Result
                // and returns before any entry is added, so StorageFeatureStatusResults stays as
                // it was.
                if (output == null || output.Count() < 1)
                {
                    response.Result.SDError = (int)SDErrors.GET_STORAGE_FEATURE_STATUS_FAILED;
                    response.Result.Message = SnapDrive.Resources.SDResources.NO_FEATURES_EXIST;
                    PelnetiaLogger.LogTrace(
                        String.Format(
                            "Getting Storage Feature Status operation is failed. Error: {1}",
                            request.StorageSystemId, response.Result.SDError));
                    return;
                }

                foreach (var statusInfo in output)
                {
                    StorageFeatureStatusInfo StorageInfo = new StorageFeatureStatusInfo();
                    // Each as cast gives null instead of throwing when the value is not a string.
                    StorageInfo.FeatureName = statusInfo.FeatureName as String;
                    StorageInfo.Notes = statusInfo.Notes as String;
                    StorageInfo.Status = statusInfo.Status as String;

                    PelnetiaLogger.LogTrace(
                        string.Format("Feature: {0} is {1}. Note: {2}", StorageInfo.FeatureName,
                                      StorageInfo.Status,
                                      StorageInfo.Notes));
                    
                    // Each feature gets its own result marked SUCCESS, so three features produce
                    // three entries; the overall Result code is left unchanged here.
                    GetStorageFeatureStatusResult overAllResult = new GetStorageFeatureStatusResult
                    {
                        SDError = (int)SDErrors.SUCCESS,
                        featureInfo = StorageInfo
                    };
                    response.StorageFeatureStatusResults.Add(overAllResult);
                }   

                PelnetiaLogger.LogTrace(
                    String.Format(
                        "Storage Feature Status is successfully retrieved from {0}.",
                        request.StorageSystemId));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

    }
}
