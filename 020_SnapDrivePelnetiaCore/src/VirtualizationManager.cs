/*
 * Reports whether the Hyper-V role is enabled by asking HyperVVMManagement and wrapping the answer
 * in a response that carries the flag and an SDMessage. A query that returns sets SDError to 0
 * with a success text. A query that throws sets FailureError with the exception text, so callers
 * read the outcome from the message rather than from an exception. A null request is not turned
 * into a response; it throws.
 */
namespace SnapDrive.Pelnetia.Core
{
    using SnapDrive.Pelnetia.Core.Storage;

    using SMCoreContracts;
    using SMCoreContracts.Virtualization;

    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;
    using System;
    using System.Globalization;
    using System.Security.Authentication;

    public static class VirtualizationManager
    {
        /// <summary>
        /// Error code written to SDError for every caught failure; a successful query leaves 0.
        /// </summary>
        private const int FailureError = 102;

        public static SDIsHyperVRoleEnabledResponse SDIsHyperVRoleEnabled(SDIsHyperVRoleEnabledRequest request)
        {
            PelnetiaLogger.LogBeginFunction();

            // Runs before the null check, so it happens even for a null request, and it sits
            // outside the try, so anything it throws reaches the caller unchanged.
            HostToStorageConverter.Initialize();

            // This check is outside the try, so the caller gets an ArgumentNullException instead
            // of a response carrying FailureError.
            if (request == null)
            {
                throw new ArgumentNullException(SDResources.SDVIRTUA_SDGETVIRTU_514);
            }

            SDIsHyperVRoleEnabledResponse response = new SDIsHyperVRoleEnabledResponse();

            try
            {
                HyperVVMManagement vmMan = new HyperVVMManagement();
                bool hyperVRoleEnabled = vmMan.SDIsHyperVRoleEnabled(request);
                PelnetiaLogger.LogTrace("hypervRoleEnabled = '" + hyperVRoleEnabled + "'");
                response.RoleEnabled = hyperVRoleEnabled;
                response.Message = new SDMessage();
                response.Message.SDError = 0;
                response.Message.Message = SDResources.SDVIRTUA_SUCCESSFUL_515;
            }
            catch (PelnetiaException e)
            {
                response.Message = new SDMessage();
                string msg = string.Format(CultureInfo.CurrentCulture, "Operation failed with exception: {0}", e.Description);
                response.Message.Message = msg;
                // Both catch blocks report FailureError. Only the message text tells a known
                // PelnetiaException apart from anything else.
                response.Message.SDError = FailureError;
                PelnetiaLogger.LogCriticalError(msg, e);
            }
            catch (Exception e)
            {
                response.Message = new SDMessage();
                string msg = string.Format(CultureInfo.CurrentCulture, "Operation failed with unknown exception: {0}", e.Message);
                response.Message.Message = msg;
                response.Message.SDError = FailureError;
                PelnetiaLogger.LogCriticalError(msg, e);
            }
            finally
            {
                // Runs on success and after either catch, matching the LogBeginFunction call at
                // entry.
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
    }
}
