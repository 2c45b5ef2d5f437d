/*
 * Answers a storage feature-status request. It checks the request, finds the storage system
 * identity, takes a pooled storage connection and runs the Get-NcFeatureStatus PowerShell command
 * against that controller. The GenerateGetStorageFeatureStatusResult extension turns the returned
 * records into the response. Once the response has been built, failures are reported through its
 * SDError and Message instead of being thrown, and begin and end function logging surround the
 * whole call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C;
using DataONTAP.C.Types.Feature;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using System.Management.Automation.Runspaces;


namespace SnapDrive.Pelnetia.Core.Storage
{
    public class LicenseManagementServiceProvider : SMCoreContracts.SDLicenseManagement
    { 
         public SMCoreContracts.GetStorageFeatureStatusResponse GetStorageFeatureStatus(SMCoreContracts.GetStorageFeatureStatusRequest request) 
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                var response = new SMCoreContracts.GetStorageFeatureStatusResponse();
                // The code starts as SUCCESS and is overwritten by each failure branch; the
                // extension can also set a failure code when no features come back.
                response.Result.SDError = (int) SDErrors.SUCCESS;

                try
                {
                    // Same test as the IsValid extension. An invalid request returns at once with
                    // INVALID_REQ_FEATURE_STATUS, and the outer finally still logs the end of the
                    // function.
                    if (request == null || String.IsNullOrEmpty(request.StorageSystemId))
                    {
                        response.Result.SDError = (int)SDErrors.INVALID_REQ_FEATURE_STATUS;
                        response.Result.Message = Resources.SDResources.INVALID_REQ_FEATURE_STATUS;
                        PelnetiaLogger.LogCriticalError(response.Result.Message);
                        return response;
                    }

                    PelnetiaLogger.LogTrace("Looking up StoragesystemId");

                    var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystemId);

                    // A missing or invalid identity also ends with INVALID_REQ_FEATURE_STATUS, but
                    // its message names the storage system given in the request.
                    if ((null == storageSystemId) || (!storageSystemId.IsValid))
                    {
                        response.Result.SDError = (int)SDErrors.INVALID_REQ_FEATURE_STATUS;
                        response.Result.Message = string.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227,
                                                                 request.StorageSystemId);
                        PelnetiaLogger.LogCriticalError(response.Result.Message);
                        return response;
                    }

                    PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                    PelnetiaLogger.LogTrace("Getting a connection from pool");

                    // The pool item is disposed when the block ends, whether the command succeeds
                    // or throws.
                    using (var poolItem = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                    {
                        if (poolItem == null || poolItem.Instance == null)
                        {
                            var connExc = new SMCoreContracts.PelnetiaException(
                                                    String.Format(Resources.SDResources.CIFSSERV_ERRORFAILE_228,
                                                                  request.StorageSystemId),
                                                    Resources.SDResources.CIFSSERV_RESOLUTION_229);
                            PelnetiaLogger.LogCriticalError(connExc.ToString());
                            // The catch below catches this exception, so the caller gets
                            // GET_STORAGE_FEATURE_STATUS_FAILED in the response instead of the
                            // exception.
                            throw connExc;
                        }

                        var connection = poolItem.Instance;
                        var command = new Command("Get-NcFeatureStatus");
                        // Controller is bound to the pooled connection's storage system, so the
                        // command runs against the controller that was looked up.
                        command.Parameters.Add("Controller", connection.StorageSystem);

                        PelnetiaLogger.LogTrace("invoking command");

                        IEnumerable<ManagedFeatureStatusInfo> output = connection.PSInvoker.RunCommand<ManagedFeatureStatusInfo>(command);

                        PelnetiaLogger.LogTrace("invoking command-done");

                        response.GenerateGetStorageFeatureStatusResult(output,request);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the lookup, the pool, the command or the result building
                    // ends up here. The original exception is wrapped and its text becomes
                    // Message, while any entries the extension had already added stay in the
                    // response.
                    response.Result.SDError = (int) SDErrors.GET_STORAGE_FEATURE_STATUS_FAILED;
                    PelnetiaLogger.LogError("Error: Failed to get storage feature status information", ex);
                    var pelnetiaExc = new SMCoreContracts.PelnetiaException(Resources.SDResources.FAILED_GET_STORAGE_FEATURE_STATUS, ex);
                    response.Result.Message = pelnetiaExc.ToString();
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

    }
}
