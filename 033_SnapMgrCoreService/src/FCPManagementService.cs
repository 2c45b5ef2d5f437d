/*
 * Runs the FCP initiator query through the shared ServiceProviderFactory.FcpMgmtProvider. Any
 * exception becomes error text on the returned response, so callers always get a response instead
 * of an exception.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapMgrHelper;
using System;
namespace SnapMgrCoreService
{
    public class FCPManagementService : SmServiceProvider, IFCPManagement
    {
        public SDGetFCPInitiatorResponse SDGetFCPInitiator(SDGetFCPInitiatorRequest request)
        {
            // Built before the call so the catch blocks have an object to fill, because a throwing
            // provider never assigns its own response.
            SDGetFCPInitiatorResponse response = new SDGetFCPInitiatorResponse();
            try
            {
                // Errors are written to response.Message, with SDError set only for PelnetiaException.
                response = ServiceProviderFactory.FcpMgmtProvider.SDGetFCPInitiator(request);    
            }
            catch (PelnetiaException pelnetia)
            {
                response.Message.Message = pelnetia.Message;
                response.Message.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                response.Message.Message = ex.Message;
                return response;
            }
            return response;
        }
    }
}
