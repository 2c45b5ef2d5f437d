/*
 * Sends an EMS autosupport message for a storage system and returns an
 * SDAdminSendAutosupportResponse, turning caught exceptions into error responses rather than
 * rethrowing them. SendEmsAutosupport validates the request first. When the named storage system
 * is unknown or in Classic mode, it forwards the request unchanged to a legacy admin service over
 * net.tcp. Otherwise it builds an SMCoreContracts request and passes it to the EMS/ASUP storage
 * provider. The target system comes from the request's name, or from the resource graph of its
 * storage resource when the name is empty. The two Generate methods convert provider results and
 * exceptions into responses, and failures outside the legacy branch also write an error event log
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Proxy;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public static class EmsAutosupportManager
    {
        /// <summary>
        /// Validation runs inside the try, so an invalid request produces an error response from
        /// the PelnetiaException handler instead of an exception to the caller.
        /// </summary>
        public static SDAdminSendAutosupportResponse SendEmsAutosupport(SDAdminSendAutosupportRequest request)
        {
            SDAdminSendAutosupportResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ValidateRequest(request);

                //call legacy if storagesystem is classic
                SDStorageSystemId _ss = null;
                if(!String.IsNullOrEmpty(request.StorageSystemName))
                {
                    _ss = StorageSystemManager.GetStorageSystemId(request.StorageSystemName);
                    // A lookup that returns null is treated like a Classic-mode system, so any
                    // name that does not resolve goes to the legacy service. Routing is decided
                    // only when a name is given; a request naming only a storage resource always
                    // takes the provider path.
                    if (_ss == null || ((_ss != null) && (_ss.Mode == "Classic")))
                    {
                        try
                        {
                           // The proxy targets localhost on port 808 using the v_10 SDAdmin
                           // endpoint format, and the using block disposes the client whether or
                           // not the call throws.
                           using( var client = SdProxyFactory.GetAdminProxy("localhost", 808, "net.tcp://{0}:{1}/SnapDrive/SDAdmin/v_10"))
                            {
                                PelnetiaLogger.LogInfo("Calling legacy API to send EMS Autosupport message");
                                response = client.Proxy.SDAdminSendAutosupport(request);
                            } 

                        }catch(Exception ex)
                        {
                            // Exception thrown if legacy don't serve this API.
                            PelnetiaLogger.LogTrace("Catch a Exception when sending Ems Autosupport message to leagacy.");
                            // Any failure here, including the legacy service not offering this
                            // call, becomes an error response; unlike the outer handlers, this
                            // branch writes no error event.
                            response = GenerateErrorResponse(request, ex);
                        }
                        // Returning here still runs the outer finally, so LogEndFunction is logged
                        // for this branch as well.
                        return response;
                    }
                }

                SMCoreContracts.SendEmsAutoSupportRequest sendEmsRequest = new SendEmsAutoSupportRequest();
                if (!String.IsNullOrEmpty(request.StorageSystemName))
                {
                    sendEmsRequest.StorageSystem = request.StorageSystemName;
                }
                else
                {
                    // With no name given, the single storage resource is wrapped in a list so the
                    // resource graph helpers can work out which storage system holds it.
                    List<SDStorageResource> storageResources = new List<SDStorageResource>();
                    storageResources.Add(request.StorageResource);
                    ResourceGraphInfo resourceGraphInfo = ResourceGraphHelper.GetResourceGraphInfo(storageResources, false);
                    StorageSystemResourceGraphInfo storageSystemResourceGraphInfo = ResourceGraphHelper.GetResourceGraphInfoPerStorageSystem(resourceGraphInfo);


                    if (storageSystemResourceGraphInfo != null &&
                        storageSystemResourceGraphInfo.StorageSystemResourceGraph != null &&
                        storageSystemResourceGraphInfo.StorageSystemResourceGraph.Count() > 0)
                    {
                        // Only the key of the first entry is used, so a resource whose graph spans
                        // several storage systems sends the message to just one of them.
                        sendEmsRequest.StorageSystem = storageSystemResourceGraphInfo.StorageSystemResourceGraph.First().Key;
                    }
                    else
                    {
                        // An unresolvable storage system is raised as a PelnetiaException, which
                        // the handler below converts into a response keeping that exception's own
                        // code and text.
                        PelnetiaException exception = new PelnetiaException(SDResources.EMSAUTOS_ERRORFAILE_372, SDResources.BACKUPHE_PLEASECHEC_339);
                        PelnetiaLogger.LogError(exception.ToString());
                        throw exception;
                    }
                }

                // The fields are copied one to one from the autosupport message, which
                // ValidateRequest has already checked is not null.
                sendEmsRequest.ApplicationVersion = request.AutosupportMessage.AppVersion;
                sendEmsRequest.EventSource = request.AutosupportMessage.EventSource;
                sendEmsRequest.EventDescription = request.AutosupportMessage.EventDesc;
                sendEmsRequest.EventId = request.AutosupportMessage.EventID;
                sendEmsRequest.Category = request.AutosupportMessage.Category;
                sendEmsRequest.LogLevel = request.AutosupportMessage.LogLevel;
                sendEmsRequest.AutoSupport = request.AutosupportMessage.MessageGenerated;
                // The sender is identified by this host's machine name, not by anything in the
                // request.
                sendEmsRequest.ComputerName = System.Environment.MachineName;

                // Call storage provider level interface.
                SendEmsAutoSupportResponse result = StorageServiceProviderFactory.EmsAsupManagementServiceProvider.SendEmsAutoSupport(sendEmsRequest);
                response = GenerateSendEmsAutosupportResponse(result);

                PelnetiaLogger.LogTrace(String.Format("SendEmsAutosupport: Vservser = '{0}', Response = {1}", sendEmsRequest.StorageSystem, result.ToString()));
                // Success is recorded as an information event whose text is the target storage
                // system name.
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, (int)PelnetiaEventId.EmsAutosupport, (int)SdPelnetiaTaskCategory.EmsAutosupport, sendEmsRequest.StorageSystem);
             }
            catch ( PelnetiaException ex )
            {
                PelnetiaLogger.LogTrace("Catch a PelnetiaException when sending Ems Autosupport message.");
                response = GenerateErrorResponse(request, ex);
                // The event text is the event description when one is available. The null checks
                // are needed because this handler also catches validation failures caused by a
                // null request or message.
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Error, (int)PelnetiaEventId.EmsAutosupport, (int)SdPelnetiaTaskCategory.EmsAutosupport, (request != null && request.AutosupportMessage != null) ? request.AutosupportMessage.EventDesc : null);
            }
            catch( Exception ex )
            {
                PelnetiaLogger.LogTrace("Catch a Exception when sending Ems Autosupport message.");
                // Other exceptions, for example from the provider call or the resource graph
                // helpers, take the same route but are mapped by the non-Pelnetia branch of
                // GenerateErrorResponse.
                response = GenerateErrorResponse(request, ex);
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Error, (int)PelnetiaEventId.EmsAutosupport, (int)SdPelnetiaTaskCategory.EmsAutosupport, (request != null && request.AutosupportMessage != null) ? request.AutosupportMessage.EventDesc : null);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        //Generate a response object for SendEmsAutosupport API
        public static SDAdminSendAutosupportResponse GenerateSendEmsAutosupportResponse(SMCoreContracts.SendEmsAutoSupportResponse sendEmsResponse)
        {
            // Copies only the error code from the provider result. A nonzero code also gets a
            // message made of a fixed resource prefix, a newline and the provider's text, so
            // SDError 5 with text X yields prefix, newline, X. Code 0 leaves Message.Message
            // unset.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDAdminSendAutosupportResponse response = new SDAdminSendAutosupportResponse();
                response.Message = new SDMessage();
                response.Message.SDError = sendEmsResponse.Result.SDError;
                if (response.Message.SDError != 0)
                {
                    response.Message.Message = SDResources.EMSAUTOS_ERRORSENDI_373 + Environment.NewLine + sendEmsResponse.Result.Message;
                }

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        // Generate a error response object
        public static SDAdminSendAutosupportResponse GenerateErrorResponse( SDAdminSendAutosupportRequest request, Exception ex )
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDAdminSendAutosupportResponse response = new SDAdminSendAutosupportResponse();
                // An PelnetiaException keeps its own code and text through its SDMessage conversion.
                // Any other exception is reported with the fixed code 102 and a description taken
                // from the exception.
                if( ex is PelnetiaException )
                {
                    response.Message = (SDMessage)(PelnetiaException)ex;
                }
                else
                {
                    response.Message = new SDMessage();
                    response.Message.SDError = 102;
                    response.Message.Message = PelnetiaException.GetErrorDescription( ex, false );
                }

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Rejects a request that is null, has no autosupport message, or has neither a storage
        /// resource nor a storage system name. When only the resource is given, its ResourceName
        /// must also be non-empty. Both checks throw the same PelnetiaException. For example, an
        /// empty name with a resource whose ResourceName is "" passes the first check but fails the
        /// second.
        /// </summary>
        private static void ValidateRequest( SDAdminSendAutosupportRequest request )
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if( ( request == null ) || ( request.StorageResource == null && String.IsNullOrEmpty( request.StorageSystemName ) )
                    || ( request.AutosupportMessage == null ) )
                {
                    PelnetiaException exception = new PelnetiaException( SDResources.EMSAUTOS_ERRORINVAL_374, SDResources.BACKUPHE_PLEASECHEC_339 );
                    PelnetiaLogger.LogError( exception.ToString() );
                    throw exception;
                }

                if (String.IsNullOrEmpty(request.StorageSystemName) &&
                    request.StorageResource != null &&
                    string.IsNullOrEmpty( request.StorageResource.ResourceName ))
                {
                    PelnetiaException exception = new PelnetiaException(SDResources.EMSAUTOS_ERRORINVAL_374, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(exception.ToString());
                    throw exception;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
