/*
 * Supports snap disconnect. ValidateRequest rejects an empty request and rewrites its resource
 * list in place before the disconnect runs. GenerateErrorResponse turns any exception into a
 * disconnect response whose message ends with a check-logs hint and is also written to the event
 * log.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;

namespace SnapDrive.Pelnetia.Core
{
    public class SnapDisconnectHelpers
    {
        /// <summary>
        /// Validates the snap disconnect request
        /// </summary>
        /// <param name="request"></param>
        public static void ValidateRequest(SMCoreContracts.SDSnapshotDisconnectRequest1 request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null request, a null list or an empty list throws a PelnetiaException built
                // from the invalid-input resource texts.
                if (request == null || request.StorageResources == null || request.StorageResources.Count() <= 0)
                {
                    SMCoreContracts.PelnetiaException invalidInput = new SMCoreContracts.PelnetiaException(SDResources.SNAPCONNECT_INVALID_INPUT, SDResources.SNAPCONNECT_VALIDATE_INPUT);
                    PelnetiaLogger.LogError("Error: Invalid input specified for snap disconnect operation");
                    throw invalidInput;
                }
                // Validate for cifs share path
                var updatedResourcesList = new List<SMCoreContracts.SDStorageResource>();
                // Only SMB shares and virtual disks are kept, and each SMB share is replaced by
                // the share CifsShareUtils resolves from its name. Any other type is dropped
                // without error, so the rewritten list can be empty even after validation passes.
                foreach (var resource in request.StorageResources)
                {
                    if (resource.ResourceType == SMCoreContracts.ResourceType.SDSMBShare)
                    {
                        updatedResourcesList.Add(CifsShareUtils.GetCifsShare(resource.ResourceName));
                    }
                    else if (resource.ResourceType == SMCoreContracts.ResourceType.SDVirtualDisk)
                    {
                        updatedResourcesList.Add(resource);
                    }
                }
                // The caller's request object is changed, so later steps see only the filtered
                // list.
                request.StorageResources = updatedResourcesList.ToArray();
                PelnetiaLogger.LogTrace("Validated SDSnapshotDisconnectRequest1");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Generates error response
        /// </summary>
        /// <param name="request"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static SMCoreContracts.SDSnapshotDisconnectResponse1 GenerateErrorResponse(SMCoreContracts.SDSnapshotDisconnectRequest1 request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SMCoreContracts.SDSnapshotDisconnectResponse1 response = new SMCoreContracts.SDSnapshotDisconnectResponse1();
                SMCoreContracts.PelnetiaException pelnetiaException = ex as SMCoreContracts.PelnetiaException;
                if (pelnetiaException != null)
                {
                    // An PelnetiaException already carries its error code and text, so its message is
                    // reused as is.
                    response.Message = (SMCoreContracts.SDMessage)pelnetiaException;
                }
                else
                {
                    // Any other exception gets error code -1, with the disconnect-failed text
                    // followed by the exception's description.
                    response.Message = new SMCoreContracts.SDMessage();
                    response.Message.SDError = -1;
                    response.Message.Message = string.Format("{0}{1}{2}", SDResources.SNAPDISCONNECT_FAILED, Environment.NewLine, SMCoreContracts.PelnetiaException.GetErrorDescription(ex));
                }
                // Both branches end with the check-logs line appended, and the final text is also
                // logged as an Error event.
                response.Message.Message = response.Message.Message + Environment.NewLine + SDResources.CHECK_LOGS;
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 5L, 125L, response.Message.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
