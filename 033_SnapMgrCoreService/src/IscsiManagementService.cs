/*
 * Wraps four iSCSI operations behind the service contract: connecting and disconnecting a target,
 * and reading the initiator and the target. Each method creates its own
 * SDiSCSIManagementServiceProvider, passes the request through unchanged and returns whatever that
 * provider returns. When the provider throws, the method returns the default response it built
 * before the call instead. That response carries the exception text in Message and, for a
 * PelnetiaException, the numeric error code in SDError. The class holds no fields, so the methods
 * share no state and can be called in any order.
 */
using SMCoreContracts;
using SnapManager.Log;
using SnapMgrHelper;
using System;
namespace SnapMgrCoreService
{
    public class IscsiManagementService : SmServiceProvider, IiSCSIManagement
    {
        public SDConnectiSCSITargetResponse SDConnectiSCSITarget(SDConnectiSCSITargetRequest request)
        {
            // If the provider call throws, this object is the one returned, since the assignment
            // inside the try never happens.
            SDConnectiSCSITargetResponse response = new SDConnectiSCSITargetResponse();

            try
            {
                // A failed connect is reported in response.Message rather than thrown. SDError is
                // set only when an PelnetiaException was raised.
                SnapDrive.Pelnetia.ServiceProviders.SDiSCSIManagementServiceProvider iscsiProvider = new SnapDrive.Pelnetia.ServiceProviders.SDiSCSIManagementServiceProvider();
                response = iscsiProvider.SDConnectiSCSITarget(request);                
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
        /// <summary>
        /// Has the same shape as SDConnectiSCSITarget: a new provider per call, its response passed
        /// straight through, and exceptions turned into Message text plus SDError when the
        /// exception is a PelnetiaException.
        /// </summary>
        public SDDisconnectiSCSITargetResponse SDDisconnectiSCSITarget(SDDisconnectiSCSITargetRequest request)
        {
            SDDisconnectiSCSITargetResponse response = new SDDisconnectiSCSITargetResponse();

            try
            {
                // A fresh provider instance is created on each call; none is kept on the service
                // between requests.
                SnapDrive.Pelnetia.ServiceProviders.SDiSCSIManagementServiceProvider iscsiProvider = new SnapDrive.Pelnetia.ServiceProviders.SDiSCSIManagementServiceProvider();
                response = iscsiProvider.SDDisconnectiSCSITarget(request);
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
        /// <summary>
        /// Reads the host's iSCSI initiator through a new provider. On any exception the default
        /// response carries the error text instead of initiator data.
        /// </summary>
        public SDGetiSCSIInitiatorResponse SDGetiSCSIInitiator(SDGetiSCSIInitiatorRequest request)
        {
            SDGetiSCSIInitiatorResponse response = new SDGetiSCSIInitiatorResponse();

            try
            {
                SnapDrive.Pelnetia.ServiceProviders.SDiSCSIManagementServiceProvider iscsiProvider = new SnapDrive.Pelnetia.ServiceProviders.SDiSCSIManagementServiceProvider();
                response = iscsiProvider.SDGetiSCSIInitiator(request);
            }
            catch (PelnetiaException pelnetia)
            {
                response.Message.Message = pelnetia.Message;
                response.Message.SDError = (int)pelnetia.ErrorCode;
                return response;
            }
            catch (Exception ex)
            {
                // Non-Pelnetia exceptions carry no error code, so SDError keeps whatever value the
                // response's constructor gave it.
                response.Message.Message = ex.Message;
                return response;
            }
            return response;   
        }

        /// <summary>
        /// Looks up the iSCSI target through a new provider, with the same exception-to-Message
        /// handling as the other methods in this class.
        /// </summary>
        public SDGetiSCSITargetResponse SDGetiSCSITarget(SDGetiSCSITargetRequest request)
        {
            SDGetiSCSITargetResponse response = new SDGetiSCSITargetResponse();


            try
            {
                // A failed target lookup returns the default response. Message is always set, and
                // SDError only for PelnetiaException.
                SnapDrive.Pelnetia.ServiceProviders.SDiSCSIManagementServiceProvider iscsiProvider = new SnapDrive.Pelnetia.ServiceProviders.SDiSCSIManagementServiceProvider();
                response = iscsiProvider.SDGetiSCSITarget(request);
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
