/*
 * Checks whether named features (licenses) are enabled on storage systems and collects license
 * details, choosing how to query by each system's mode. IsServiceLicensedOnStorageSystem validates
 * the request and picks an id for the system. It then either forwards the query to the local admin
 * service, or asks the feature-status provider and reduces the results with
 * GenerateIsServiceLicensedOnStorageSystemResponse. ValidateLicense uses the same reduction to
 * require every named license on each system and throws on the first miss. GetLicenseInfo runs
 * license lookups as parallel tasks. The two query methods turn exceptions into error responses,
 * while ValidateLicense lets them propagate.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Proxy;
using SMCoreContracts;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public static class LicenseManager
    {
        /// <summary>
        /// License names used by callers and by ValidateLicense. Feature matching in
        /// GenerateIsServiceLicensedOnStorageSystemResponse ignores case, but the Contains and
        /// Remove calls in ValidateLicense compare exactly.
        /// </summary>
        public const String SNAPDRIVE_WINDOWS = "snapdrive_windows";
        public const String SNAPRESTORE = "snaprestore";
        public const String FLEXCLONE = "flexclone";
        public const String SNAPMANAGERSUITE = "snapmanagersuite";

        #region Check License

        /// <summary>
        /// Never throws to the caller: validation failures, a missing identity and service errors
        /// all come back as a response whose Message holds the error. A successful query returns a
        /// response whose IsServiceLicensed tells the result.
        /// </summary>
        public static SDIsServiceLicensedOnStorageSystemResponse IsServiceLicensedOnStorageSystem(SDIsServiceLicensedOnStorageSystemRequest request)
        {
            // Stays null only if the chosen query path itself returns null, which is logged as an
            // error event below. Either catch replaces it with an error response.
            SDIsServiceLicensedOnStorageSystemResponse response = null;
            
            try
            {
                PelnetiaLogger.LogBeginFunction();

                ValidateRequest(request);

                GetStorageFeatureStatusRequest featureStatusRequest = new GetStorageFeatureStatusRequest();
                // When both are supplied, the IP address wins over the storage system name.
                if (!string.IsNullOrEmpty(request.StorageSystemIdentity.IPAddress))
                {
                    featureStatusRequest.StorageSystemId = request.StorageSystemIdentity.IPAddress;
                    PelnetiaLogger.LogTrace(string.Format("request.StorageSystemIdentity.IPAddress = {0}", request.StorageSystemIdentity.IPAddress));
                }
                else if(!string.IsNullOrEmpty(request.StorageSystemIdentity.StorageSystemName))
                {
                    featureStatusRequest.StorageSystemId = request.StorageSystemIdentity.StorageSystemName;
                    PelnetiaLogger.LogTrace(string.Format("request.StorageSystemIdentity.StorageSystemName = {0}", request.StorageSystemIdentity.StorageSystemName));
                }
                else
                {
                    PelnetiaException exception = new PelnetiaException(SDResources.INVALID_REQ_SERVICE_LICENSE, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError("Invalid service license request. Please check the specified input.");
                    throw exception;
                }

                PelnetiaLogger.LogTrace(string.Format("Check if {0} is licensed.", request.ServiceName));

                // Verify whether the storage system is Cluster mode or 7-mode and call the GetStorageFeatureStatus API
                SDStorageSystemId storageSysid = StorageSystemManager.GetStorageSystemId(featureStatusRequest.StorageSystemId);
                // The admin-service path is taken not only for systems that are not cluster mode
                // but also when the lookup returns no id or an empty identity. So an unresolved
                // system is still queried rather than rejected.
                if (storageSysid == null || string.IsNullOrEmpty(storageSysid.Identity) || !StorageSystemManager.IsStorageSystemCMode(storageSysid))
                {
                    PelnetiaLogger.LogTrace("Calling SDIsServiceLicensedOnStorageSystem in currentGen...");
                    // The channel is disposed by the using block once the single call returns,
                    // including when the call throws.
                    using (SdChannel<SDAdmin_v10Channel> channel = SdProxyFactory.GetAdminProxy("localhost", 808, "net.tcp://{0}:{1}/SnapDrive/SDAdmin/v_10"))
                    {
                        SDIsServiceLicensedOnStorageSystemRequest sDServiceRequest = new SDIsServiceLicensedOnStorageSystemRequest();
                        sDServiceRequest.ServiceName = request.ServiceName;
                        sDServiceRequest.StorageSystemIdentity = new StorageSystemIdentity();
                        // The chosen id goes into StorageSystemName even when it is an IP address.
                        // A fresh request is built so only the service name and this id are
                        // forwarded.
                        sDServiceRequest.StorageSystemIdentity.StorageSystemName = featureStatusRequest.StorageSystemId;

                        response = channel.Proxy.SDIsServiceLicensedOnStorageSystem(sDServiceRequest);
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("Calling SDIsServiceLicensedOnStorageSystem in NextGen...");
                    GetStorageFeatureStatusResponse featureStatusResponse = StorageServiceProviderFactory.LicenseManagementServiceProvider.GetStorageFeatureStatus(featureStatusRequest);

                    #region Trace
                    PelnetiaLogger.LogTrace(string.Format("IsServiceLicensedOnStorageSystem: Vservser = '{0}', Response = {1}",
                        featureStatusRequest.StorageSystemId, featureStatusResponse != null ? featureStatusResponse.ToString() : "unknown error"));

                    #endregion

                    // A one-element list means the reduction reports licensed as soon as one
                    // matching feature is on or available.
                    List<string> licenseNames = new List<String>();
                    licenseNames.Add(request.ServiceName);

                    response = GenerateIsServiceLicensedOnStorageSystemResponse(featureStatusRequest.StorageSystemId, licenseNames, featureStatusResponse);
                }

                if (response != null)
                {
                    PelnetiaLogger.LogTrace(string.Format("IsServiceLicensedOnStorageSystem: Vservser = '{0}', ServiceName = {1}, licensed = {2}",
                        featureStatusRequest.StorageSystemId, request.ServiceName, response.IsServiceLicensed ? "true" : "false"));

                    // A definite "not licensed" answer is logged as an information event, while a
                    // null response is logged as an error event below.
                    if (!response.IsServiceLicensed)
                    {
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 25L, 3221488157L,
                            new string[] { request.ServiceName, featureStatusRequest.StorageSystemId });
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace(string.Format("IsServiceLicensedOnStorageSystem: Vservser = '{0}', ServiceName = {1}, response = null",
                                featureStatusRequest.StorageSystemId, request.ServiceName));

                    PelnetiaLogger.LogEvent(EventLogEntryType.Error, 25L, 3221488156L,
                            new string[] { featureStatusRequest.StorageSystemId});
                }
            }
            catch (PelnetiaException e)
            {
                PelnetiaLogger.LogTrace("Catch a PelnetiaException when checking storage license.");
                // Failures from ValidateRequest arrive here and are returned with their own error
                // code. Any other exception becomes error 102 in the branch below.
                response = GenerateErrorResponse(request, e);
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace("Catch a Exception when checking storage license.");
                response = GenerateErrorResponse(request, e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Throws a PelnetiaException when the request is null, the service name is empty, or
        /// neither a storage system name nor an IP address is given. Returns normally otherwise.
        /// </summary>
        private static void ValidateRequest(SDIsServiceLicensedOnStorageSystemRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null || string.IsNullOrEmpty(request.ServiceName))
                {
                    PelnetiaException exception = new PelnetiaException(SDResources.INVALID_REQ_SERVICE_LICENSE, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError("Error: Invalid service license request. License Name is empty.");
                    throw exception;
                }

                if (request.StorageSystemIdentity == null || (string.IsNullOrEmpty(request.StorageSystemIdentity.StorageSystemName) && string.IsNullOrEmpty(request.StorageSystemIdentity.IPAddress)))
                {
                    PelnetiaException exception = new PelnetiaException(SDResources.INVALID_REQ_SERVICE_LICENSE, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError("Error: Invalid service license request. StorageSystemName and IPAddress are empty.");
                    throw exception;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Reports licensed only when the number of features that match a requested name and have
        /// status "on" or "available" reaches the number of requested names. Example: names
        /// [snaprestore, flexclone] with results snaprestore=on and flexclone=available gives count
        /// 1, then 2, which equals 2, so the result is true.
        /// </summary>
        private static SDIsServiceLicensedOnStorageSystemResponse GenerateIsServiceLicensedOnStorageSystemResponse(string storageSystem, List<string> serviceNames,  GetStorageFeatureStatusResponse getStorageFeatureStatusResponse)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SDIsServiceLicensedOnStorageSystemResponse response = new SDIsServiceLicensedOnStorageSystemResponse();
                response.Message = new SDMessage();
                // A nonzero top-level error skips the per-feature loop entirely, leaving
                // IsServiceLicensed false.
                response.Message.SDError = getStorageFeatureStatusResponse.Result.SDError;
                response.IsServiceLicensed = false;

                // Counts qualifying features across all results, not distinct names. The counter
                // is only compared to the list size.
                int count = 0;
                if (response.Message.SDError == 0)
                {
                    foreach (GetStorageFeatureStatusResult featureStatusResult in getStorageFeatureStatusResponse.StorageFeatureStatusResults)
                    {
                        if (featureStatusResult.SDError == 0)
                        {
                            StorageFeatureStatusInfo feature = featureStatusResult.featureInfo;

                            // Results with no feature info, name or status are skipped without
                            // counting, and without recording an error.
                            if (feature == null || string.IsNullOrEmpty(feature.FeatureName) || string.IsNullOrEmpty(feature.Status))
                            {
                                PelnetiaLogger.LogTrace(string.Format("No feature status exists on {0}", storageSystem));
                                continue;
                            }

                            PelnetiaLogger.LogTrace(string.Format("{0} feature: {1} - {2}", storageSystem, feature.FeatureName, feature.Status));

                            // The feature name is matched to the requested names ignoring case, so
                            // "SnapRestore" counts for "snaprestore".
                            IEnumerable<string> matchedNames = serviceNames.Where(serviceName => string.Compare(feature.FeatureName, serviceName, true) == 0);

                            if (matchedNames == null || matchedNames.Count() <= 0)
                            {
                                continue;
                            }

                            // Only the statuses "on" and "available" (any case) count as licensed.
                            // A matched feature with any other status is passed over.
                            if (string.Compare(feature.Status, "on", true) == 0 || string.Compare(feature.Status, "available", true) == 0)
                            {
                                count++;
                            }

                            // Stops at the first moment the count reaches the requested total, so
                            // later results are not examined.
                            if (count == serviceNames.Count())
                            {
                                response.IsServiceLicensed = true;
                                break;
                            }
                        }
                        else
                        {
                            // A failed per-feature result overwrites the response error and
                            // message, and the loop continues with the remaining results.
                            response.Message.SDError = featureStatusResult.SDError;
                            response.Message.Message = featureStatusResult.Message;

                            PelnetiaLogger.LogTrace(string.Format("Error to get feature status from {0}", storageSystem));
                        }
                    }
                }
                else
                {
                    // The localized failure text and the provider's own message are joined on
                    // separate lines.
                    response.Message.Message = SDResources.FAILED_GET_STORAGE_FEATURE_STATUS + Environment.NewLine + getStorageFeatureStatusResponse.Result.Message;
                }

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Builds the error response for IsServiceLicensedOnStorageSystem, and logs an error event
        /// on every call because the event is written in the finally block.
        /// </summary>
        private static SDIsServiceLicensedOnStorageSystemResponse GenerateErrorResponse(SDIsServiceLicensedOnStorageSystemRequest request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SDIsServiceLicensedOnStorageSystemResponse response = new SDIsServiceLicensedOnStorageSystemResponse();

                // The exception object itself is used as the response message, so its error code
                // and text pass through as they are.
                PelnetiaException pelnetiaException = ex as PelnetiaException;
                if (pelnetiaException != null)
                {
                    // An PelnetiaException is returned as the message unchanged, keeping its own error
                    // code.
                    response.Message = pelnetiaException;
                }
                else
                {
                    response.Message = new SDMessage();
                    // 102 is the code used here for any failure that is not an PelnetiaException.
                    // GetLicenseInfo uses the same code.
                    response.Message.SDError = 102;
                    response.Message.Message = PelnetiaException.GetErrorDescription(ex, false);
                }

                return response;
            }
            finally
            {
                // Runs even after the return above. A null request is reported as the text "null
                // request" so that the event always has an argument.
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 25L, 3221488158L,
                        new string[] { request!=null ? request.ServiceName: "null request" });
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion

        /// <summary>
        /// This method is used to get license information. This would fetch the license information on 
        /// all the storage systems specified in the input list.
        /// </summary>
        public static StorageLicenseInfo GetLicenseInfo(IEnumerable<SDStorageSystemId> SDStorageSystemIdList)
        {
            PelnetiaLogger.LogBeginFunction();
            // Created before the try block so a failure still returns an object, with only Result
            // filled in by the catch.
            StorageLicenseInfo response = new StorageLicenseInfo();
            List<string> storageSystemList = new List<string>();

            try
            {
                // Neither a null list nor an empty list throws to the caller. The exception raised
                // here is caught below and returned in Result.
                if (SDStorageSystemIdList == null ||  SDStorageSystemIdList.Count() < 1)
                {
                    PelnetiaException exception = new PelnetiaException(SDResources.INVALID_REQ_SERVICE_LICENSE, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError("Error: Invalid service license request. Please check the specified input.");
                    throw exception;
                }
                
                GetSDLicenseInputData input = null;
                List<Task<ConcurrentBag<StorageSystemLicensingInfo>>> taskList = new List<Task<ConcurrentBag<StorageSystemLicensingInfo>>>();
                Task<ConcurrentBag<StorageSystemLicensingInfo>> LicenseTask = null;

                foreach (SDStorageSystemId StorageSystemId in SDStorageSystemIdList)
                {
                    // Null entries are skipped silently. If every entry is null, no tasks are
                    // created and GenerateResponse receives an empty list.
                    if (StorageSystemId != null)
                    {
                        PelnetiaLogger.LogTrace(string.Format("storage system: {0}", StorageSystemId.Identity));
                        // Each cluster-mode system gets its own task. All other systems are
                        // collected by identity and share a single task below.
                        if (StorageSystemManager.IsStorageSystemCMode(StorageSystemId))
                        {
                            input = new GetSDLicenseInputData();
                            input.storageSystemId = StorageSystemId;
                            input.Mode = StorageSystemId.Mode;
                            // A new input object is made on each iteration and passed as the task
                            // state, so each task gets its own system rather than sharing the
                            // variable.
                            LicenseTask = new Task<ConcurrentBag<StorageSystemLicensingInfo>>((argument) => LicenseManagerHelper.GetSDLicenseInfo(argument), input);
                            taskList.Add(LicenseTask);
                        }
                        else
                        {
                            storageSystemList.Add(StorageSystemId.Identity);

                            PelnetiaLogger.LogTrace(string.Format("{0} is added to 7 Mode list", StorageSystemId.Identity));
                        }
                    }
                }

                // Example: for systems A (cluster mode), B and C (neither), the list holds A's
                // task plus one "Classic" task carrying [B, C], so two tasks run.
                if (storageSystemList.Count > 0)
                {
                    input = new GetSDLicenseInputData();
                    input.StorageSystemList = storageSystemList;
                    input.Mode = "Classic";
                    LicenseTask = new Task<ConcurrentBag<StorageSystemLicensingInfo>>((argument) => LicenseManagerHelper.GetSDLicenseInfo(argument), input);
                    taskList.Add(LicenseTask);
                }

                // The tasks are created unstarted, so they are all started here and then awaited
                // together. If any task faults, WaitAll throws an AggregateException. That is not
                // an PelnetiaException, so the catch reports it as error 102.
                Parallel.ForEach(taskList, (task1) => task1.Start());
                Task.WaitAll(taskList.ToArray());

                // Reached only when every task finished without fault, so GenerateResponse can
                // read each task's result.
                response = LicenseManagerHelper.GenerateResponse(taskList);
            }
            catch(Exception ex)
            {
                PelnetiaException pelnetiaException = ex as PelnetiaException;
                if (pelnetiaException != null)
                {
                    response.Result = pelnetiaException;
                }
                else
                {
                    response.Result = new SDMessage();
                    response.Result.SDError = 102;
                    response.Result.Message = PelnetiaException.GetErrorDescription(ex, false);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Requires every name in licenseNames to be licensed on each system in storageSystemList.
        /// It returns normally on success, and throws a PelnetiaException with code 1002 for the
        /// first system that fails. Exceptions are not caught here, so provider errors also reach
        /// the caller.
        /// </summary>
        public static void ValidateLicense(List<string> storageSystemList, List<string> licenseNames)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Empty or null input is logged but does not fail validation; the method simply
                // returns.
                if (storageSystemList == null || storageSystemList.Count() <= 0)
                {
                    PelnetiaLogger.LogError("storageSystemList is null/empty.");
                    return;
                }

                if (licenseNames == null || licenseNames.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Invalid license name.");
                    return;
                }

                // Joins the names for messages, for example [snaprestore, flexclone] becomes
                // "snaprestore, flexclone". The list is known to be non-empty here, so Aggregate
                // has a first element.
                String names = licenseNames.Aggregate((name, nameappend) => name + ", " + nameappend);
                PelnetiaLogger.LogTrace(string.Format("Validating '{0}' license(s)", names));

                if (licenseNames.Contains(SNAPDRIVE_WINDOWS))
                {
                    bool IsHostLicensed;
                    IsHostLicensed = CommonUtilityExtensions.IsLicensedOnHost();
                    if (IsHostLicensed)
                    {
                        PelnetiaLogger.LogTrace("The host side license is installed. Remove Snapdrive_windows license check on the storage system.");
                        // The caller's list is changed: snapdrive_windows is removed from it when
                        // the host holds that license, so it is no longer required on the storage
                        // systems.
                        licenseNames.Remove(SNAPDRIVE_WINDOWS);

                        if (licenseNames.Count == 0)
                        {
                            PelnetiaLogger.LogTrace("No license left to validate on the storage system.");
                            return;
                        }

                        names = licenseNames.Aggregate((name, nameappend) => name + ", " + nameappend);
                        PelnetiaLogger.LogTrace(string.Format("Validating '{0}' license(s) on the storage system.", names));
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace(string.Format("No {0} license check.", SNAPDRIVE_WINDOWS));
                }

                // Systems are checked in order, and the loop ends at the first unlicensed one
                // because the exception is thrown there. Empty entries are skipped.
                foreach (String storageSystem in storageSystemList)
                {
                    if (!string.IsNullOrEmpty(storageSystem))
                    {
                        GetStorageFeatureStatusRequest featureStatusRequest = new GetStorageFeatureStatusRequest();
                        featureStatusRequest.StorageSystemId = storageSystem;
                        // Every system is queried through the feature-status provider here,
                        // without the cluster-mode check used in IsServiceLicensedOnStorageSystem.
                        GetStorageFeatureStatusResponse featureStatusResponse = StorageServiceProviderFactory.LicenseManagementServiceProvider.GetStorageFeatureStatus(featureStatusRequest);
                        SDIsServiceLicensedOnStorageSystemResponse response = GenerateIsServiceLicensedOnStorageSystemResponse(featureStatusRequest.StorageSystemId, licenseNames, featureStatusResponse);

                        if (response == null || !response.IsServiceLicensed)
                        {
                            // Changes only the wording of the error. Example: "snaprestore,
                            // snapdrive_windows" becomes "snaprestore, snapdrive_windows or
                            // snapmanagersuite", while the check above still looked for
                            // snapdrive_windows alone.
                            if (names.IndexOf(SNAPDRIVE_WINDOWS) != -1)
                            {
                                string supportedLicenses = string.Format("{0} or {1}",SNAPDRIVE_WINDOWS, SNAPMANAGERSUITE);
                                names = names.Replace(SNAPDRIVE_WINDOWS, supportedLicenses);
                            }

                            string message = string.Format(SDResources.NO_SNAPRESTORE_LICENSE, names, storageSystem);
                            string resolution = string.Format(SDResources.ENSURE_SNAPRESTORE_LICENSE, names);

                            // Code 1002 marks a missing license. The same names and system text go
                            // into the message, the resolution, the critical log entry and the
                            // event.
                            PelnetiaException exception = new PelnetiaException(message, resolution, 1002);

                            PelnetiaLogger.LogCriticalError(string.Format("Please make sure '{0}' is licensed on the storage system {1}.", names, storageSystem));
                            PelnetiaLogger.LogEvent(EventLogEntryType.Error, 25L, 3221488157L,
                                new string[] { names, storageSystem });
                            
                            throw exception;
                        }

                        PelnetiaLogger.LogTrace(string.Format("'{0}' is licensed on {1}", names, storageSystem));
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

    }
}
