/*
 * Fetches the Fibre Channel initiator ports of a host by handing the request to FCPManagement,
 * then wraps the result in a response whose SDMessage carries a success or failure code. A null
 * request throws. Any other failure is caught and becomes an SDError_Failure message built from
 * the exception text. The host name defaults to the local machine name, but it is used only for
 * logging; the request goes to FCPManagement unchanged. The finally block releases the local list
 * and closes both the function and the job logging.
 */
namespace SnapDrive.Pelnetia.ServiceProviders
{
    using SMCoreContracts;
    using SMCoreContracts.FCPManagement;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core;
    using SnapDrive.Pelnetia.Core.Host;
    using SnapDrive.Resources;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Implementation class for the IFCPManagement interface.
    /// </summary>
    public class SDFCPManagementServiceProvider : IFCPManagement
    {
        /// <summary>
        /// Method to get the FCP Initiator ports on a host Machine.
        /// </summary>
        /// <param name="request">SDGetFCPInitiatorRequest object containing the Host Machine name.</param>
        /// <returns> SDGetFCPInitiatorResponse with the list of FC Ports</returns>
        public SDGetFCPInitiatorResponse SDGetFCPInitiator(SDGetFCPInitiatorRequest request)
        {
            PelnetiaLogger.LogBeginFunction();

            List<FCFibrePortHBAAttribute> fcFibrePortHBAAttributes = null;
            // This check sits outside the try, so a null request leaves the method as an
            // ArgumentNullException instead of a failure response, and LogEndFunction and
            // EndJobLogging are skipped.
            if (request == null)
            {
                throw new ArgumentNullException(SDResources.REQUEST_CANNOT_BE_NULL);
            }

            SDGetFCPInitiatorResponse response = new SDGetFCPInitiatorResponse();

            // An empty or null HostName falls back to Environment.MachineName for the trace and
            // event entries only.
            string hostName = String.IsNullOrEmpty(request.HostName) ? Environment.MachineName : request.HostName;
            
            //Trace: starting to retrieve the fcp initiators for the given host
            PelnetiaLogger.LogTrace(String.Format("Get FCP Initiator on host {0}", hostName));
            PelnetiaLogger.LogEvent(EventLogEntryType.Information, 26, 142, hostName);

            try
            {
                FCPManagement inner = new FCPManagement();
                fcFibrePortHBAAttributes = inner.SDGetFCPInitiator(request);

                // On success the response list always exists: when the inner call returns null it
                // stays empty rather than null.
                response.FCFibrePortHBAAttributes = new List<FCFibrePortHBAAttribute>();
                if(fcFibrePortHBAAttributes != null)
                {
                    response.FCFibrePortHBAAttributes.AddRange(fcFibrePortHBAAttributes);
                }

                response.Message = new SDMessage();
                response.Message.SDError = SDCode.SD_SUCCESS;
                response.Message.Message = SDResources.SDGET_FCP_INITIATORS_SUCCESSFUL;
            }
            catch (PelnetiaException ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDGET_FCP_INITIATORS_FAILED, ex.Description);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to retrieve the fcp initiators, exception: {0}", ex.Description), ex);
            }
            catch (Exception ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDGET_FCP_INITIATORS_EXCEPTION, ex.Message);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to retrieve the fcp initiators, unknown exception: {0}", ex.Message), ex);
            }
            finally
            {
                // The results were copied into the response's own list, so releasing the local
                // list here leaves the returned data in place.
                fcFibrePortHBAAttributes = fcFibrePortHBAAttributes.Release();
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }
    }
}
