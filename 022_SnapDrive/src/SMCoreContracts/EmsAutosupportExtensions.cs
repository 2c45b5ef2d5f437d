using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using System;

namespace SMCoreContracts
{
    /// <summary>
    /// Extension methods for EMS autosupport request and response.
    /// </summary>
    public static class EmsAutosupportExtensions
    {
        /// <summary>
        /// Validate send ems auto support request.
        /// </summary>
        /// <param name="request">
        ///     The <see cref="SendEmsAutoSupportRequest"/> request object containing 
        ///     the information about send ems auto support information.
        /// </param>
        /// <returns>
        ///     True if the input parameters inside the request object is valid.
        /// </returns>
        public static bool IsValid(this SendEmsAutoSupportRequest request)
        {
            // Only the storage system is required; every other field may be empty.
            if (null == request || String.IsNullOrEmpty(request.StorageSystem))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A extension method to generate a send ems autosupport result.
        /// </summary>
        /// <param name="response">
        /// a <see cref="SendEmsAutoSupportResponse"/> response object.
        ///     </param>
        /// <param name="request">
        ///  A <see cref="SendEmsAutoSupportRequest"/> request object.
        /// </param>
        /// <param name="sdMessage">
        ///     The <see cref="SDMessage"/> message occurred from powershell invoker.
        /// </param>
        public static void GenerateSendEmsAutoSupportResult(this SendEmsAutoSupportResponse response, SendEmsAutoSupportRequest request, SDMessage sdMessage = null)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A null request leaves the response unchanged.
                if (null != request)
                {
                    // A null message means success: the result becomes MD_OK with an empty
                    // message. Otherwise the error code and message are copied from it.
                    if (null == sdMessage)
                    {
                        response.Result.SDError = MESSAGE_DEF.MD_OK;
                        response.Result.Message = string.Empty;
                        PelnetiaLogger.LogTrace(string.Format("Ems Autosupport message is successfully sent to {0}.", request.StorageSystem));
                    }
                    else
                    {
                        // When the caller passes response.Result itself, this copy changes nothing
                        // and only the log line is added.
                        response.Result.SDError = sdMessage.SDError;
                        response.Result.Message = sdMessage.Message;
                        PelnetiaLogger.LogTrace(string.Format("Sending Ems Autosupport message to {0} is failed. Error: {1}", request.StorageSystem, response.Result.SDError));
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
