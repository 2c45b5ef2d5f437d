/*
 * Sends an EMS autosupport log entry to a storage controller by running the
 * Invoke-NcEmsAutosupportLog cmdlet. The method checks the request, resolves the storage system
 * id, takes a pooled connection, builds the cmdlet from the request fields, and records the
 * outcome through the GenerateSendEmsAutoSupportResult extension. Only errors while building and
 * running the cmdlet are caught and turned into an MD_UNKNOWN result. A missing connection, or any
 * exception from the lookup or pool, leaves the method as an exception.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Infrastructure;
using System;
using System.Collections.Generic;
using System.Management.Automation.Runspaces;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Defines the methods to manage EMS Autosupport.
    /// </summary>
    public class EmsAutosupportServiceProvider : SDEmsAutoSupportManagement
    {
        /// <summary>
        /// Service used to send message for Autosupport request.
        /// </summary>
        /// <param name="request">
        ///     The <see cref="SendEmsAutoSupportRequest"/> request object containing the information  
        ///     needed for sending EMS AutoSupport.
        /// </param>
        /// <returns>
        ///     The <see cref="SendEmsAutoSupportResponse"/> response object containing the status of the EMS AutoSupport send.
        /// </returns>
        public SendEmsAutoSupportResponse SendEmsAutoSupport(SendEmsAutoSupportRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                var response = new SendEmsAutoSupportResponse();
                response.Result.SDError = MESSAGE_DEF.MD_OK;
                response.StorageSystem = null != request ? request.StorageSystem : null; //# for logging

                // Same test as the IsValid extension: a null request or an empty StorageSystem
                // returns MD_ERROR without throwing.
                if (null == request || string.IsNullOrEmpty(request.StorageSystem))
                {
                    response.Result.SDError = MESSAGE_DEF.MD_ERROR;

                    response.Result.Message = SDResources.EMSAUTOS_THEREQUEST_455;
                    PelnetiaLogger.LogCriticalError("The request for sending ems autosupport is invalid.");

                    return response;
                }

                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                // An unknown or invalid storage system also returns MD_ERROR directly, with the
                // storage system named in the message.
                if ((null == storageSystemId) || !storageSystemId.IsValid)
                {
                    response.Result.SDError = MESSAGE_DEF.MD_ERROR;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                PelnetiaLogger.LogTrace("StorageSystemId: " + storageSystemId.Identity);

                PelnetiaLogger.LogTrace("Getting a connection from pool");
                using (var pelnetiaHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    // No catch covers this throw: the using disposes the handle, the outer finally
                    // logs the end, and the exception reaches the caller.
                    if (null == pelnetiaHandle || null == pelnetiaHandle.Instance)
                    {
                        var exceptionMsg = string.Format(SDResources.CIFSSERV_ERRORFAILE_228, request.StorageSystem);
                        var resolutionMsg = SDResources.CIFSSERV_RESOLUTION_229;
                        var pelnetiaException = new PelnetiaException(exceptionMsg, resolutionMsg);
                        PelnetiaLogger.LogCriticalError(pelnetiaException.ToString());
                        throw pelnetiaException;
                    }

                    var controller = pelnetiaHandle.Instance;

                    try
                    {
                        var command = new Command("Invoke-NcEmsAutosupportLog");
                        command.Parameters.Add("Controller", controller.StorageSystem);
                        command.Parameters.Add("AppVersion", request.ApplicationVersion);
                        command.Parameters.Add("ComputerName", request.ComputerName);
                        command.Parameters.Add("Category", request.Category);
                        command.Parameters.Add("EventId", request.EventId);
                        command.Parameters.Add("EventSource", request.EventSource);
                        command.Parameters.Add("EventDescription", request.EventDescription);
                        command.Parameters.Add("LogLevel", request.LogLevel);
                        // The GenerateAutosupport switch is added only when AutoSupport holds
                        // true; null or false leaves it off.
                        if (request.AutoSupport.GetValueOrDefault() && request.AutoSupport.HasValue)
                        {
                            command.Parameters.Add("GenerateAutosupport");
                        }
                        PelnetiaLogger.LogTrace("Command starts: Invoke-NcEmsAutosupportLog - " + request);

                        controller.PSInvoker.RunCommand(command);

                        PelnetiaLogger.LogTrace(string.Format("Command completes: Invoke-NcEmsAutosupportLog"));

                        // With no message argument, the extension sets MD_OK and an empty message
                        // and traces the success.
                        response.GenerateSendEmsAutoSupportResult(request);
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogCriticalError(string.Format("Failed to send ems autosupport message to {0}.", request.StorageSystem), ex);
                        var exceptionMsg = string.Format(SDResources.EMSAUTOS_FAILEDTOSE_456, request.StorageSystem);
                        var pelnetiaException = new PelnetiaException(exceptionMsg, ex);

                        // Result is filled first and then passed back as the message, so the
                        // extension copies the same code and text onto itself and only adds the
                        // failure trace.
                        response.Result.SDError = MESSAGE_DEF.MD_UNKNOWN;
                        response.Result.Message = pelnetiaException.ToString();
                        response.GenerateSendEmsAutoSupportResult(request, response.Result);
                    }
                    finally
                    {
                        // Runs on both outcomes, logging the response after its result has been
                        // set.
                        PelnetiaLogger.LogTrace("Response: " + response);
                    }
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
