/*
 * Answers a request for a storage system's version by validating the requested system name,
 * resolving it to an identifier, borrowing a pooled storage connection and running the
 * Get-NcSystemOntapiVersion PowerShell command against that controller. The major and minor
 * numbers of the first result are copied into the response. Bad input and failed command runs come
 * back as a response carrying an error code and message. A missing pooled connection is thrown as
 * an exception instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation.Runspaces;

using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
namespace SnapDrive.Pelnetia.Core.Storage
{
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Common.PowerShell;
    using SnapDrive.Resources;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation.Runspaces;

    public class SystemManagementServiceProvider : SDSystemManagement
    {
        public GetStorageSystemVersionResponse GetStorageSystemVersion(GetStorageSystemVersionRequest request)
        {
			try
			{
                PelnetiaLogger.LogBeginFunction();

                GetStorageSystemVersionResponse response = new GetStorageSystemVersionResponse();
                // The response starts out as success, and each failure path overwrites SDError and
                // Message.
                response.Result.SDError = (int)ResultCodes.Success;

                // The requested name is echoed back on every path; a null request leaves it null.
                response.StorageSystem = null != request ? request.StorageSystem : null;

                if (null == request || string.IsNullOrEmpty(request.StorageSystem))
                {
                    response.Result.SDError = (int)ResultCodes.INPUT_ERROR;
                    response.Result.Message = SDResources.SNAPSHOT_INPUTERROR_261;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                // An unresolvable or invalid identifier ends with INPUT_ERROR before any
                // connection is requested from the pool.
                if (null == storageSystemId || true != storageSystemId.IsValid)
                {
                    response.Result.SDError = (int)ResultCodes.INPUT_ERROR;
                    response.Result.Message = String.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                PelnetiaLogger.LogTrace("StorageSystemId: " + storageSystemId.Identity);

                PelnetiaLogger.LogTrace("Getting a connection from pool");

                // The handle is disposed when this block exits, including when the exception below
                // is thrown.
                using (PelnetiaObjectHandle<StorageConnection> connectionHandle = 
                    PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (connectionHandle == null || connectionHandle.Instance == null)
                    {
                        PelnetiaException pelnetiaException = new PelnetiaException(String.Format(SDResources.CIFSSERV_ERRORFAILE_228, request.StorageSystem), SDResources.CIFSSERV_RESOLUTION_229);
                        PelnetiaLogger.LogCriticalError(pelnetiaException.ToString());
                        // This throw is outside the inner try, so it leaves the method instead of
                        // becoming an error response; the outer finally still logs the function
                        // end.
                        throw pelnetiaException;
                    }

                    StorageConnection connection = connectionHandle.Instance;

                    try
                    {
                        Command command = new Command("Get-NcSystemOntapiVersion");
                        command.Parameters.Add("Controller", connection.StorageSystem);

                        PelnetiaLogger.LogTrace(String.Format("Command starts: Get-NcSystemOntapiVersion - {0}", request.ToString()));
                        IEnumerable<System.Management.Automation.PSObject> commandResults = connection.PSInvoker.RunCommand(command);
                        PelnetiaLogger.LogTrace(String.Format("Command completes: Get-NcSystemOntapiVersion"));

                        // Because this throw is inside the inner try, it is caught below and
                        // reported as SnapDriveError rather than propagating.
                        if (commandResults == null)
                        {
                            throw new PelnetiaException(String.Format(SDResources.CIFSSERV_FAILEDTOGE_220, storageSystemId.Name));
                        }

                        
                            // Only the first result is read. If the command returns an empty
                            // sequence, the versions keep their defaults and the result stays
                            // Success.
                            foreach (System.Management.Automation.PSObject result in commandResults)
                            {
                                // Values go through Int64 before narrowing to int, so a property
                                // value of 9 becomes 9; a missing property or an unconvertible
                                // value throws and is handled by the catch.
                                response.MajorVersion = (int)Convert.ToInt64(result.Properties["MajorVersion"].Value);
                                response.MinorVersion = (int)Convert.ToInt64(result.Properties["MinorVersion"].Value);
                                break;
                            }
                    }
                    catch (Exception e)
                    {
                        string message = String.Format("Failed to get storage system version to {0}.", request.StorageSystem);
                        PelnetiaLogger.LogCriticalError(message, e);

                        PelnetiaException exp = new PelnetiaException(message, e);
                        // The failure is recorded in the response, which is still returned
                        // normally after the using block.
                        response.Result.SDError = (int)ResultCodes.SnapDriveError;
                        response.Result.Message = exp.ToString();
                    }
                    finally
                    {
                        // The final response is logged for both the success and the error
                        // outcomes.
                        PelnetiaLogger.LogTrace("Response: " + response.ToString());
                    }
                }
                return response;
			}
			finally
			{
                // This runs on every exit, including the early input-error returns and the thrown
                // connection exception.
                PelnetiaLogger.LogEndFunction();
			}
        }
    }
}
