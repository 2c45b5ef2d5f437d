/*
 * Loads startup caches for the SnapDrive web service. InitializeCache first calls
 * HostToStorageConverter.Initialize, then InitializeRBACCache, and only then sets
 * EMSHelper.cacheInitialized. InitializeRBACCache reads the SMCore port and protocol from the
 * local registry and builds a localhost URL. It POSTs an empty SmGetStorageConnectionRequest
 * through RestClient and logs either the failure details or each returned storage connection. Both
 * methods log and absorb every exception, so neither ever throws to its caller.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using SnapDrive.Pelnetia.Core;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Service
{
    #region SDServiceManagerHelper

    /// <summary>
    /// Utilility methods for Service manager.
    /// </summary>
    public static class SDServiceManagerHelper
    {
        #region Fetch RBAC Storage cache

        /// <summary>
        /// Returns nothing and reports problems only through the log, so a caller cannot tell
        /// whether the storage connections were fetched.
        /// </summary>
        public static void InitializeRBACCache()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SmGetStorageConnectionRequest getStorageConnectionRequest = new SmGetStorageConnectionRequest();

                string smsCorePortFromRegistry = RegistryManager.GetLocalRegistryValue("SOFTWARE\\GaldaLor\\SCW", "SMCore Port");
                string smsCoreProtocol = RegistryManager.GetLocalRegistryValue("SOFTWARE\\GaldaLor\\SCW", "SMCore Protocol");

                smsCoreProtocol = String.IsNullOrEmpty(smsCoreProtocol) ? "http" : smsCoreProtocol;

                // Without a port no URL can be built, so the method exits quietly before any call;
                // the finally block still logs the function end.
                if (String.IsNullOrEmpty(smsCorePortFromRegistry))
                {
                    return;
                }

                string smsCoreUrl = $"{smsCoreProtocol}://localhost:{smsCorePortFromRegistry}";
                var smsCoreServiceUri = $"{smsCoreUrl}//{"SMCoreCacheService"}//{"GetStorageConnection"}";

                PelnetiaLogger.LogTrace($"Making a rest call to {smsCoreServiceUri}");
                var getStorageConnectionResponse = RestClient.Invoke<SmGetStorageConnectionRequest, SmGetStorageConnectionResponse>
                        (getStorageConnectionRequest, "POST", smsCoreServiceUri, true);

                // A null response, a null Result or a nonzero _errorCode all count as failure; the
                // server's message is logged only when it is present.
                if (getStorageConnectionResponse == null || getStorageConnectionResponse.Result == null ||
                    getStorageConnectionResponse.Result._errorCode != 0)
                {
                    PelnetiaLogger.LogError("Cannot retrieve storage connection setting from SMS server.");

                    if (getStorageConnectionResponse != null && getStorageConnectionResponse.Result != null &&
                        !String.IsNullOrEmpty(getStorageConnectionResponse.Result._message))
                    {
                        PelnetiaLogger.LogError($"Response error: {getStorageConnectionResponse.Result._message}");
                    }
                }

                // Success means a non-null Result with _errorCode zero; a null or empty
                // StorageContext list still counts as success but logs nothing more.
                if(getStorageConnectionResponse != null && getStorageConnectionResponse.Result != null &&
                    getStorageConnectionResponse.Result._errorCode == 0)
                {
                    // We have valid response and also contains atlest one valid storage 
                    if (getStorageConnectionResponse.StorageContext != null && getStorageConnectionResponse.StorageContext.Count > 0)
                    {
                        // A null StorageConnection would make ToString throw, which ends the loop
                        // and is logged by the catch below.
                        foreach (SmStorageContext context in getStorageConnectionResponse.StorageContext)
                        {
                            PelnetiaLogger.LogTrace($"Added storage {context.StorageConnection.ToString()} to RBAC Cache.");
                        }

                        PelnetiaLogger.LogTrace($"Successfully Initialized the RBAC Cache.");
                    }
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion Fetch RBAC Storage cache  
    
        public static void InitializeCache(object stateInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace("Initialize Host to Storage Cache");
                HostToStorageConverter.Initialize();

                PelnetiaLogger.LogTrace("Initialize RBAC Storage Cache");
                InitializeRBACCache();

                // This flag is set even if the RBAC fetch failed or returned early, because
                // InitializeRBACCache absorbs its own errors; only an exception from
                // HostToStorageConverter.Initialize leaves it unset.
                EMSHelper.cacheInitialized = true;

            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError("An error occured while initializing cache in SnapDrive webservice", e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }

    #endregion SDServiceManagerHelper
}
