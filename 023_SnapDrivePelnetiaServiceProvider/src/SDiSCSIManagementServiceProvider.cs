/*
 * Offers four iSCSI operations on top of iSCSIManagement: listing initiator sessions, listing
 * targets, connecting a target and disconnecting one. Each turns failures into an SDError_Failure
 * message. Connect and disconnect retry the inner call using a configured count and sleep
 * interval. After each failure they check the local host's sessions through
 * IsIscsiTargetNodeConnected, which itself calls SDGetiSCSIInitiator. If a session now exists
 * (connect) or is gone (disconnect), the retry loop ends as a success. Connect also refuses up
 * front when a matching session already exists.
 */
namespace SnapDrive.Pelnetia.ServiceProviders
{
    using SMCoreContracts;
    using SMCoreContracts.iSCSIManagement;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core;
    using SnapDrive.Pelnetia.Core.Host;
    using SnapDrive.Resources;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Implementation class for the IiSCSIManagement interface.
    /// </summary>
    public class SDiSCSIManagementServiceProvider : IiSCSIManagement
    {
        /// <summary>
        /// Also serves as the session source for IsIscsiTargetNodeConnected, which relies on
        /// iSCSIInitiatorSessions staying null when nothing is found.
        /// </summary>
        public SDGetiSCSIInitiatorResponse SDGetiSCSIInitiator(SDGetiSCSIInitiatorRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            List<iSCSIInitiatorSession> iscsiInitiatorSessions = null;
            // A null request throws before the try, skipping the finally's end-of-function and
            // end-of-job logging.
            if (request == null)
            {
                throw new ArgumentNullException(SDResources.REQUEST_CANNOT_BE_NULL);
            }

            SDGetiSCSIInitiatorResponse response = new SDGetiSCSIInitiatorResponse();
            try
            {
                iSCSIManagement inner = new iSCSIManagement();

                iscsiInitiatorSessions = inner.SDGetiSCSIInitiator(request);

                if(iscsiInitiatorSessions != null)
                {
                    // The list is created only when the inner call returned something, so callers
                    // must handle a null iSCSIInitiatorSessions.
                    response.iSCSIInitiatorSessions = new List<iSCSIInitiatorSession>();
                    response.iSCSIInitiatorSessions.AddRange(iscsiInitiatorSessions);
                }
                
                response.Message = new SDMessage();
                response.Message.SDError = SDCode.SD_SUCCESS;
                response.Message.Message = SDResources.SDVIRTUA_SUCCESSFUL_515;
            }
            catch (PelnetiaException ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDGET_ISCSI_INITIATORS_FAILED, ex.Description);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to retrieve the iscsi initiators, exception: {0}", ex.Description), ex);
            }
            catch (Exception ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDGET_ISCSI_INITIATORS_EXCEPTION, ex.Message);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to retrieve the iscsi initiators, unknown exception: {0}", ex.Message), ex);
            }
            finally
            {
                // The response holds its own list, separate from the local one released here, so
                // the returned sessions survive.
                iscsiInitiatorSessions = iscsiInitiatorSessions.Release();
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// Same flow as SDGetiSCSIInitiator, but for targets: null request throws outside the try,
        /// and success always creates the response list.
        /// </summary>
        public SDGetiSCSITargetResponse SDGetiSCSITarget(SDGetiSCSITargetRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            List<iSCSITarget> iscsiTargets = null;
            if (request == null)
            {
                throw new ArgumentNullException(SDResources.REQUEST_CANNOT_BE_NULL);
            }

            SDGetiSCSITargetResponse response = new SDGetiSCSITargetResponse();

            try
            {
                iSCSIManagement iscsiManagement = new iSCSIManagement();

                iscsiTargets = iscsiManagement.SDGetiSCSITarget(request);

                response.iSCSITargets = new List<iSCSITarget>();
                response.iSCSITargets.AddRange(iscsiTargets);

                response.Message = new SDMessage();
                response.Message.SDError = SDCode.SD_SUCCESS;
                response.Message.Message = SDResources.SDGET_ISCSI_TARGETS_SUCCESSFUL;
            }
            catch (PelnetiaException ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDGET_ISCSI_TARGETS_FAILED, ex.Description);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to retrieve the iscsi targets, exception: {0}", ex.Description), ex);
            }
            catch (Exception ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDGET_ISCSI_TARGETS_EXCEPTION, ex.Message);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to retrieve the iscsi targets, unknown exception: {0}", ex.Message), ex);
            }
            finally
            {
                iscsiTargets = iscsiTargets.Release();
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// Unlike the other public methods, the null check is inside the try, so a null request
        /// becomes a failure response through the generic catch instead of escaping.
        /// </summary>
        public SDConnectiSCSITargetResponse SDConnectiSCSITarget(SDConnectiSCSITargetRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            iSCSISession iscsiSession = null;
            SDConnectiSCSITargetResponse response = new SDConnectiSCSITargetResponse();

            try
            {
                if (request == null)
                {
                    throw new ArgumentNullException(SDResources.REQUEST_CANNOT_BE_NULL);
                }

                string hostName = String.IsNullOrEmpty(request.HostName) ? Environment.MachineName : request.HostName;
                // The host name is used only for the event log entry; the request itself carries
                // the connection details.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 9, 140, hostName);
 
                // Refuses to connect when a session to the same node and portal already exists;
                // this surfaces as an PelnetiaException failure message.
                if (IsIscsiTargetNodeConnected(request.NodeAddress, request.TargetPortalAddress))
                {
                    PelnetiaException ex = new PelnetiaException(string.Format(SDResources.SDCONNECT_ISCSI_TARGET_ALREADY_EXIST, request.NodeAddress));
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                iSCSIManagement iscsiManagement = new iSCSIManagement();
                // Thread.Sleep takes milliseconds, so the interval setting is read as milliseconds
                // and cast to int.
                long maxRetrys = ConfigManager.GetConfigSettingIscsiMaxRetryFileExist();
                long retryInterval = ConfigManager.GetConfigSettingIscsiRetryInterval();
                int retry = 0;
                string msg = null;
                // The body runs for retry = 0 through maxRetrys, i.e. up to maxRetrys + 1
                // attempts. With maxRetrys = 2, attempts run at retry 0, 1 and 2; a third failure
                // makes ++retry equal 3, the loop ends and the check below throws.
                do
                {
                    try
                    {
                        iscsiSession = iscsiManagement.SDConnectiSCSITarget(request);
                        break;
                    }
                    catch (Exception e)
                    {
                        msg = e.Message;
                        PelnetiaLogger.LogTrace(string.Format("Failed to connect to iscsi target, exception: {0} retry: {1}", msg, retry));
                        Thread.Sleep((int)retryInterval);
                        // If a session to the node and portal now exists, the loop ends with retry
                        // still within range. The method then reports success, but iscsiSession is
                        // whatever the last successful assignment left, null if none.
                        if (IsIscsiTargetNodeConnected(request.NodeAddress, request.TargetPortalAddress))
                        {
                            PelnetiaLogger.LogTrace(string.Format("iSCSI Target Node Address '{0}' is now connected.", request.NodeAddress));
                            break;
                        }
                    }
                } while (++retry <= maxRetrys);

                // Retry exceeds the limit only when every attempt failed and no session appeared.
                // The last message is rethrown as a plain Exception, so it is reported through the
                // generic catch with the EXCEPTION resource.
                if (retry > maxRetrys)
                {
                    throw new Exception(msg);
                }

                response.iSCSISession = new iSCSISession();

                response.iSCSISession = iscsiSession;

                response.Message = new SDMessage();
                response.Message.SDError = SDCode.SD_SUCCESS;
                response.Message.Message = SDResources.SDCONNECT_ISCSI_TARGET_SUCCESSFUL;
            }
            catch (PelnetiaException ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDCONNECT_ISCSI_TARGET_FAILED, ex.Description);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to connect to iscsi target, exception: {0}", ex.Description), ex);
            }
            catch (Exception ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDCONNECT_ISCSI_TARGET_EXCEPTION, ex.Message);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to connect to iscsi target, unknown exception: {0}", ex.Message), ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// A null request throws before the try. Otherwise the retry loop mirrors
        /// SDConnectiSCSITarget, with the loop's exit condition reversed.
        /// </summary>
        public SDDisconnectiSCSITargetResponse SDDisconnectiSCSITarget(SDDisconnectiSCSITargetRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            if (request == null)
            {
                throw new ArgumentNullException(SDResources.REQUEST_CANNOT_BE_NULL);
            }

            SDDisconnectiSCSITargetResponse response = new SDDisconnectiSCSITargetResponse();

            string hostName = String.IsNullOrEmpty(request.HostName) ? Environment.MachineName : request.HostName;
            PelnetiaLogger.LogEvent(EventLogEntryType.Information, 9, 141, hostName);

            try
            {
                iSCSIManagement iscsiManagement = new iSCSIManagement();
                // These are the same count and millisecond-interval settings that connect uses, so
                // both operations make up to maxRetrys + 1 attempts.
                long maxRetrys = ConfigManager.GetConfigSettingIscsiMaxRetryFileExist();
                long retryInterval = ConfigManager.GetConfigSettingIscsiRetryInterval();
                int retry = 0;
                string msg = null;
                do
                {
                    try
                    {
                        iscsiManagement.SDDisconnectiSCSITarget(request);
                        break;
                    }
                    catch (Exception e)
                    {
                        msg = e.Message;
                        PelnetiaLogger.LogTrace(string.Format("Failed to disconnect to iscsi target, exception: {0} retry: {1}", msg, retry));
                        Thread.Sleep((int)retryInterval);
                        // Only the node address is passed, so the portal is ignored: retrying
                        // continues while any session to that node remains. When none remains, the
                        // loop ends and success is reported.
                        if (!IsIscsiTargetNodeConnected(request.TargetNodeAddress))
                        {
                            PelnetiaLogger.LogTrace(string.Format("iSCSI Target Node Address '{0}' is now disconnected", request.TargetNodeAddress));
                            break;
                        }
                    }
                } while (++retry <= maxRetrys);

                if (retry > maxRetrys)
                {
                    throw new Exception(msg);
                }

                response.Message = new SDMessage();
                response.Message.SDError = SDCode.SD_SUCCESS;
                response.Message.Message = SDResources.SDDISCONNECT_ISCSI_TARGET_SUCCESSFUL;
            }
            catch (PelnetiaException ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDDISCONNECT_ISCSI_TARGET_FAILED, ex.Description);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to disconnect iscsi target, exception: {0}", ex.Description), ex);
            }
            catch (Exception ex)
            {
                response.Message = new SDMessage();
                response.Message.Message = String.Format(SDResources.SDDISCONNECT_ISCSI_TARGET_EXCEPTION, ex.Message);
                response.Message.SDError = SDCode.SDError_Failure;
                PelnetiaLogger.LogCriticalError(String.Format("Failed to disconnect iscsi target, unknown exception: {0}", ex.Message), ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
                PelnetiaLogger.EndJobLogging();
            }

            return response;
        }

        /// <summary>
        /// Asks SDGetiSCSIInitiator for the local machine's sessions, so each check also runs that
        /// method's logging and EndJobLogging. It returns true when any session's node address
        /// matches, ignoring case under the current culture. If a portal is given, one of that
        /// session's connections must also match the target address. When the lookup fails,
        /// SDGetiSCSIInitiator leaves the sessions null, which yields false, and any exception here
        /// also yields false.
        /// </summary>
        private bool IsIscsiTargetNodeConnected(string iscsiTargetNodeAddress, string iscsiTargetPortalAddress = null)
        {
            bool connected = false;

            SDGetiSCSIInitiatorRequest iscsiInitiatorRequest = new SDGetiSCSIInitiatorRequest();
            SDGetiSCSIInitiatorResponse iscsiInitiatorResponse = null;
            try
            {
                iscsiInitiatorRequest.HostName = System.Environment.MachineName;
                iscsiInitiatorResponse = SDGetiSCSIInitiator(iscsiInitiatorRequest);

                if (iscsiInitiatorResponse.iSCSIInitiatorSessions != null)
                {
                    if (iscsiInitiatorResponse.iSCSIInitiatorSessions.Select(x => x).Where
                        (x => x.TargetNodeAddress.Equals(iscsiTargetNodeAddress, StringComparison.CurrentCultureIgnoreCase) &&
                        (String.IsNullOrEmpty(iscsiTargetPortalAddress) || x.ConnectionInformations.Exists(c => c.TargetAddress.Equals(iscsiTargetPortalAddress, StringComparison.CurrentCultureIgnoreCase)))).Count() > 0)
                    {
                        // A match is logged at critical-error level whether it comes from the
                        // pre-connect check or from a retry check.
                        PelnetiaLogger.LogCriticalError(string.Format("ISCSI session found with the iscsiTargetNodeAddress {0}" + (String.IsNullOrEmpty(iscsiTargetPortalAddress) ? "" : String.Format(" and iscsiTargetPortalAddress : {0}", iscsiTargetPortalAddress)), iscsiTargetNodeAddress));
                        connected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogTrace(string.Format("caught exception '{0}'", ex.Message));
                return false;
            }
            finally
            {
                iscsiInitiatorRequest.Release();
                iscsiInitiatorResponse.Release();
            }

            return connected;
        }
    }
}
