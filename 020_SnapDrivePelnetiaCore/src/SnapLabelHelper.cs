/*
 * Validates set-snapshot-label requests and turns failures of that operation into error responses.
 * ValidateRequest throws on bad input and only traces the label, while GenerateErrorResponse
 * builds the response message and writes it to the event log. Neither method keeps state between
 * calls.
 */
using System;
using System.Diagnostics;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public class SnapLabelHelper
    {
      /// <summary>
      /// Throws PelnetiaException when there are no snapshots or any snapshot locator is invalid; an
      /// empty label is allowed and clears the existing label.
      /// </summary>
      public static void ValidateRequest(SDSnapshotSetAttributesRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The checks short-circuit in order, so Snapshots is only counted and its locators
                // only tested once the request and the array are non-null. A single invalid
                // locator among many fails the whole request.
                if ((request == null) ||
                    (request.Snapshots == null) ||
                    (request.Snapshots.Count() <= 0) ||
                    (request.Snapshots.Select(snap => snap).Where(snap => !snap.IsSnapLocatorValid()).Count() > 0))
                {
                    PelnetiaException ex = new PelnetiaException(SDResources.SETLABEL_INVALIDINPUT, SDResources.SNAPCONNECT_VALIDATE_INPUT);
                    PelnetiaLogger.LogError("Error: Invalid input specified for set snap label operation");
                    throw ex;
                }

                if (String.IsNullOrEmpty(request.Label))
                {
                    PelnetiaLogger.LogTrace("Empty label=>Existing label will be reset");
                }
                else
                {
                    PelnetiaLogger.LogTrace("Label: " + request.Label);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Passes through the message of an PelnetiaException; otherwise uses SDError -1 with the
        /// exception description. The log hint is always appended and an event is written.
        /// </summary>
        public static SDSnapshotSetAttributesResponse GenerateErrorResponse(SDSnapshotSetAttributesRequest request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var response = new SDSnapshotSetAttributesResponse();
                var nsfex = ex as PelnetiaException;
                if (nsfex != null)
                {
                    response.Message = nsfex;
                }
                else
                {
                    response.Message = new SDMessage();
                    // The code here is -1, unlike the NotFound that DiscoveryHelper's error
                    // response uses for a non-Pelnetia exception.
                    response.Message.SDError = -1;
                    response.Message.Message = string.Format(
                        "{0}{1}{2}",
                        SDResources.SETLABEL_ERROR,
                        Environment.NewLine,
                        PelnetiaException.GetErrorDescription(ex, false));
                }
                response.Message.Message += Environment.NewLine + SDResources.CHECK_LOGS;
                // The full text, including the log hint, is written as an error event; unlike
                // DiscoveryHelper's error response, it is not also sent to LogError.
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 5, 126
                    , new string[] { response.Message.Message });
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
