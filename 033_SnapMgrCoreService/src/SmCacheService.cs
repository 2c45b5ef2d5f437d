/*
 * Keeps storage-connection settings in two caches: a local one through
 * SDConfigurationServiceProvider and, when a plugin service registry key exists, a second one
 * reached through a configuration proxy on localhost port 808. Set and remove write to both caches
 * in that order and join their error messages. GetStorageConnection fetches connections from the
 * server named by the SMSServerURL app setting, re-encrypts each credential, and pushes each one
 * through SetStorageConnection. UpdateHostCache sends a host cache's connections to set or remove
 * and its role infos to SmCacheOperation. CacheServerVersion asks the same server for its version
 * and saves it into the executable's appSettings. The public instance methods catch and log
 * exceptions rather than throwing them.
 */
using System;
using SMCoreContracts;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Proxy;
using SnapManager.Log;
using SnapManager.Rbac;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService
{
    /// <summary>
    /// Service-facing entry point for host cache maintenance. It holds no fields, so each call
    /// works only from its request, app settings and the registry.
    /// </summary>
    public class SmCacheService : SmServiceProvider, ISmCacheService
    {
        #region --------public----------

        /// <summary>
        /// errMsg gathers messages from both caches, local first, joined with no separator.
        /// Example: the local save fails with "A" and the second fails with "B"; the local response
        /// is returned with message "AB" and the local error code.
        /// </summary>
        public SDSetStorageConnectionResponse SetStorageConnection(SDSetStorageConnectionRequest request)
        {
            String errMsg = String.Empty;
            LogUtility.WriteLog("Enter SetStorageConnection");
            SDSetStorageConnectionResponse response = new SDSetStorageConnectionResponse();
            try
            {
                //Set storage connection to cache in SMCore
                response = new SDConfigurationServiceProvider().SDSetStorageConnection(request);
                // A local failure is only logged and recorded here; it does not stop the write to
                // the second cache.
                if (response != null && response.Result.SDError != 0)
                {
                    LogUtility.WriteLog(eLogLevel.Error, response.Result.Message);
                    errMsg = response.Result.Message;
                }

                //Set storage connection to cache in SDW
                if (IsSDWPresent())
                {
                    LogUtility.WriteLog("Snapdrive present in the system");
                    // The using block disposes the proxy channel once the single call returns.
                    // Host and port are fixed, not taken from configuration.
                    using (var sdwChannel = SdProxyFactory.GetConfigurationProxy("localhost", 808))
                    {
                        LogUtility.WriteLog("GetConfigurationProxy");
                        // The second call's response replaces the local one only when the local
                        // save succeeded, so a local failure keeps its error code; both error
                        // messages are joined into the returned response.
                        var sdwResponse = sdwChannel.Proxy.SDSetStorageConnection(request);
                        if (sdwResponse != null && sdwResponse.Result.SDError != 0)
                        {
                            LogUtility.WriteLog(eLogLevel.Error, sdwResponse.Result.Message);
                            errMsg += sdwResponse.Result.Message;
                        }
                        if (response == null || response.Result.SDError == 0)
                        {
                            response = sdwResponse;
                        }
                    }
                }
                // If the second call returned null after a local success this throws, and the
                // catch only logs, so the caller gets null back.
                response.result.Message = errMsg;
                LogUtility.WriteLog("Exit SetStorageConnection");
            }
            catch (Exception ex)
            {
                // Only logs. The caller receives whichever response was assigned before the
                // exception, which can be null.
                LogUtility.WriteLog(ex.Message);
            }

            return response;
        }

        /// <summary>
        /// Returns nothing; its only lasting effect is the SnapCenterServerVersion app setting. A
        /// missing SMSServerURL or an unusable URL ends the method early with a warning.
        /// </summary>
        public void CacheServerVersion()
        {
            try
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Starting CacheServerVersion");
                string smcUrl = System.Configuration.ConfigurationManager.AppSettings.Get("SMSServerURL");

                if (String.IsNullOrWhiteSpace(smcUrl))
                {
                    LogUtility.WriteLog(eLogLevel.Warning, "Unable to call CacheServerVersion, SMCore SMSServerURL not configured");
                    return;
                }

                // Builds the GetVersion operation URL on HostService.svc from the configured base
                // URL, passing "localhost" to the helper.
                string serviceUrl = RestAdapter.ConfigureURL(smcUrl, "HostService.svc", "GetVersion", "localhost");

                Uri uriResult;
                // RelativeOrAbsolute also accepts relative strings, so this rejects only text that
                // cannot form any URI at all.
                if (!Uri.TryCreate(serviceUrl, UriKind.RelativeOrAbsolute, out uriResult))
                {
                    LogUtility.WriteLog(eLogLevel.Warning, "Unable to call CacheServerVersion, URL not valid [{0}]", serviceUrl);
                    return;
                }

                LogUtility.WriteLog(eLogLevel.Verbose, "Invoking Service URL: {0}", serviceUrl);

                SmGetVersionRequest request = new SmGetVersionRequest();

                // make the call to get the version
                SmGetVersionResponse response = RestAdapter.Invoke<SmGetVersionRequest, SmGetVersionResponse>(request, Constants.HTTP_POST, serviceUrl, true, true);

                // if the call succeeded, update the app.config to cache the value
                if (response != null && !response.Result.Failed() && !string.IsNullOrEmpty(response.ServerVersion))
                {
                    LogUtility.WriteLog(eLogLevel.Info,"Caching server version: {0}", response.ServerVersion);
                    // Opens the running executable's config file. Save with Modified writes only
                    // changed settings, and RefreshSection makes later AppSettings reads in this
                    // process return the new value. The SnapCenterServerVersion key must already
                    // exist; otherwise the indexer yields null and the resulting exception is
                    // caught and logged below.
                    System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                    config.AppSettings.Settings["SnapCenterServerVersion"].Value = response.ServerVersion;
                    config.Save(System.Configuration.ConfigurationSaveMode.Modified);
                    System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                }
                else
                {
                    // Logs the server's message when a response came back, or the text "null" when
                    // none did.
                    LogUtility.WriteLog(eLogLevel.Error, "Unable to cache server version, result [{0}]", response != null ? response.Result._message:"null");
                }

            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Exception getting server version: {0}", ex);
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Finished CacheServerVersion");

            }
        }

        /// <summary>
        /// Has three outcomes. Contexts returned: each is re-cached and the server response is
        /// returned. Success with no contexts: the empty response created here is returned. Failure
        /// or no answer: the server's result or a "No response" result is returned. In every case
        /// the message is replaced by the gathered errors.
        /// </summary>
        public SmGetStorageConnectionResponse GetStorageConnection(SmGetStorageConnectionRequest request)
        {
            var response = new SmGetStorageConnectionResponse();
            var errMsg = new StringBuilder();
            try
            {
                string smcUrl = System.Configuration.ConfigurationManager.AppSettings.Get("SMSServerURL");

                if (String.IsNullOrWhiteSpace(smcUrl))
                {
                    LogUtility.WriteLog(eLogLevel.Warning, "Unable to call GetStorageConnection, SMCore SMSServerURL not configured");
                    // Configuration problems are reported in the returned result, not thrown.
                    response.Result = new SMResult("Unable to call GetStorageConnection, SMCore SMSServerURL not configured");
                    return response;
                }

                string serviceUrl = RestAdapter.ConfigureURL(smcUrl, "StorageService.svc", "GetStorageConnection", "localhost");

                Uri uriResult;
                if (!Uri.TryCreate(serviceUrl, UriKind.RelativeOrAbsolute, out uriResult))
                {
                    var errorMessage = $"Unable to call GetStorageConnection, URL not valid [{serviceUrl}]";
                    LogUtility.WriteLog(eLogLevel.Warning, errorMessage);
                    response.Result = new SMResult(errorMessage);
                    return response;
                }

                LogUtility.WriteLog(eLogLevel.Verbose, "Invoking Service URL: {0}", serviceUrl);
                SMResult errResult = null;

                // Overwrites the request's host name with the name resolved for this machine
                // before sending it. request.HostEx must therefore be non-null.
                request.HostEx.HostName = RemoteHostMgmtHelper.GetHostName("localhost", ref errResult, logEnabled:true,sWebServicePort:ApplicationTypeConstants.DEFAULT_PORT_HTTP_SMCORE);
                // make the call to get the version
                var smcGetSettingsResponse = RestAdapter.Invoke<SmGetStorageConnectionRequest, SmGetStorageConnectionResponse>(request, Constants.HTTP_POST, serviceUrl, true, true);
                // When the call returns no contexts, the empty response created above is returned;
                // a failed or missing answer is returned as a failure with the server's message.
                if (smcGetSettingsResponse != null && smcGetSettingsResponse.Result._errorCode == (int)ErrorCode.OK && smcGetSettingsResponse.StorageContext.Count > 0)
                {
                    // Each context is converted and saved to both caches in turn. A failure is
                    // recorded, and the loop goes on to the next context.
                    foreach (var item in smcGetSettingsResponse.StorageContext)
                    {
                        SDSetStorageConnectionRequest setSettingRequest = PreprareStorageSetting(item.StorageConnection);
                        setSettingRequest.UserOperationContext = item.UserOperationContext;
                        // SetStorageConnection can return null from its catch path; the null check
                        // then skips recording for that item.
                        var setStorageConnResponse = SetStorageConnection(setSettingRequest);
                        if (setStorageConnResponse != null && setStorageConnResponse.Result.SDError != 0)
                        {
                            LogUtility.WriteLog(eLogLevel.Error, setStorageConnResponse.Result.Message);
                            errMsg.Append(setStorageConnResponse.Result.Message);
                        }
                    }

                    // The server's error code stays OK even when some saves failed. Example: of
                    // two contexts the second fails with "X"; the result is OK with message "X".
                    response = smcGetSettingsResponse;
                }
                else if (smcGetSettingsResponse == null || smcGetSettingsResponse.Result._errorCode != (int)ErrorCode.OK)
                {
                    // When there is no answer at all, a new SMResult naming the URL that gave no
                    // answer is used instead.
                    response.Result = smcGetSettingsResponse != null ? smcGetSettingsResponse.Result : new SMResult("No response from " + serviceUrl);
                    errMsg.Append(response.Result._message);
                }
                LogUtility.WriteLog("Invoking Service successfully : " + serviceUrl);
                // After a fully successful run the message becomes an empty string, replacing
                // whatever text the server sent.
                response.Result._message = errMsg.ToString();
            }
            catch (Exception ex)
            {
                // Exceptions are reported as error code -1 with the exception text.
                response.Result._message = ex.Message;
                response.Result._errorCode = -1;
                LogUtility.WriteLog(eLogLevel.Error, ex.Message);
            }
            return response;
        }

        /// <summary>
        /// Turns one stored storage system into a single-entry set request. The stored passphrase
        /// is decrypted using the user name, wrapped in a SecureString, and encrypted again with
        /// PasswordEncyrptionHelper, with EncryptServerPassword as the encryption type. The caller
        /// supplies UserOperationContext afterwards. Convert.ToUInt16 throws for a port outside
        /// 0–65535.
        /// </summary>
        private static SDSetStorageConnectionRequest PreprareStorageSetting(SDStorageSystemId storageSystem)
        {
            SDConfigurationStorageConnectionSetting setting = new SDConfigurationStorageConnectionSetting();
            SDSetStorageConnectionRequest setStorageConnRequest = new SDSetStorageConnectionRequest();

            var pass = SmEncryption.Decrypt(storageSystem.UserName, storageSystem.Passphrase);
            var secString = PasswordEncyrptionHelper.StringToSecureString(pass);
            var encrypted = PasswordEncyrptionHelper.EncryptPassword(storageSystem.UserName, secString);
            setting.Password = encrypted.Trim();
            setting.EncryptionType = SnapDrive.Pelnetia.Core.ConfigurationModeType.EncryptServerPassword;
            setting.UserName = storageSystem.UserName;
            setting.Name = storageSystem.Name;
            setting.Port = Convert.ToUInt16(storageSystem.Port);
            setting.Protocol = storageSystem.TransportType.Value;

            setStorageConnRequest.settingsToSave = new SDConfigurationStorageConnectionSetting[] { setting };
            return setStorageConnRequest;
        }

        /// <summary>
        /// Mirrors SetStorageConnection for removal: local cache first, then the second cache if
        /// present, messages concatenated in that order. On full success the message ends up empty.
        /// </summary>
        public SDRemoveStorageConnectionResponse RemoveStorageConnection(SDRemoveStorageConnectionRequest request)
        {
            String errMsg = String.Empty;
            LogUtility.WriteLog("Enter RemoveStorageConnection");
            SDRemoveStorageConnectionResponse response = new SDRemoveStorageConnectionResponse();
            try
            {
                //Removing storage connection to the cache in SMCore
                response = new SDConfigurationServiceProvider().SDRemoveStorageConnection(request);
                if (response != null && response.Result.SDError != 0)
                {
                    LogUtility.WriteLog(response.Result.Message);
                    errMsg = response.Result.Message;
                }

                //Removing storage connection to the cache in SDW               
                if (IsSDWPresent())
                {
                    LogUtility.WriteLog("Snapdrive present in the system");
                    using (var sdwChannel = SdProxyFactory.GetConfigurationProxy("localhost", 808))
                    {
                        LogUtility.WriteLog("GetConfigurationProxy");
                        // As with setting, the second call's response replaces the local one
                        // only when the local removal succeeded; it carries both messages.
                        var sdwResponse = sdwChannel.Proxy.SDRemoveStorageConnection(request);
                        if (sdwResponse != null && sdwResponse.Result.SDError != 0)
                        {
                            LogUtility.WriteLog(sdwResponse.Result.Message);
                            errMsg += sdwResponse.Result.Message;
                        }
                        if (response == null || response.Result.SDError == 0)
                        {
                            response = sdwResponse;
                        }
                    }
                }

                // Replaces the message with the joined errors from both caches, or an empty string
                // when neither failed.
                response.result.Message = errMsg;
                LogUtility.WriteLog("Exit RemoveStorageConnection");
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, ex.Message);
            }
            return response;
        }

        /// <summary>
        /// Every path returns the same empty response, and the results of set, remove and the role
        /// update are discarded, so failures show up only in the log. A request whose HostCache has
        /// null RoleInfos returns at once, even if it carries storage connections.
        /// </summary>
        public SmUpdateHostCacheResponse UpdateHostCache(SmUpdateHostCacheRequest request)
        {
            SmUpdateHostCacheResponse response = new SmUpdateHostCacheResponse();

            if (request == null || request.HostCache == null || request.HostCache.RoleInfos == null)
            {
                return response;
            }
            LogUtility.WriteLog("Enter UpdateHostCache");
            try
            {
                if (request.HostCache.StorageConnections != null && request.HostCache.StorageConnections.Length > 0)
                {
                    // One flag, RemoveCache, decides both whether connections are removed or saved
                    // and what SmCacheOperation is told to do with the roles.
                    if (request.RemoveCache)
                    {
                        SDRemoveStorageConnectionRequest removeRequest = new SDRemoveStorageConnectionRequest();
                        removeRequest.settingsToRemove = request.HostCache.StorageConnections;
                        removeRequest.UserOperationContext = request.UserOperationContext;
                        RemoveStorageConnection(removeRequest);
                    }
                    else
                    {
                        SDSetStorageConnectionRequest setRequest = new SDSetStorageConnectionRequest();
                        setRequest.settingsToSave = request.HostCache.StorageConnections;
                        setRequest.UserOperationContext = request.UserOperationContext;
                        // The connection step catches its own exceptions, so the role update below
                        // still runs after a failed save.
                        SetStorageConnection(setRequest);
                    }
                }

                if (request.HostCache.RoleInfos != null && request.HostCache.RoleInfos.Count > 0)
                {
                    SmCacheOperation.UpdateHostCache(request.HostCache.RoleInfos, request.UserOperationContext, request.RemoveCache);
                }

                LogUtility.WriteLog("Exit CacheStorageAndRole");
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, ex.Message);
            }
            return response;
        }


        #endregion
        #region -----------Public static--------

        /// <summary>
        /// Reports whether the plugin service key exists under
        /// HKLM\SYSTEM\CurrentControlSet\Services. It reads the 64-bit registry view whatever the
        /// process bitness. Only the key's presence counts, not whether the service is running.
        /// </summary>
        public static bool IsSDWPresent()
        {
            // Open the key for SDW service. 
            string snapDriveServiceKeyPath = @"SYSTEM\CurrentControlSet\Services\SCWPluginService";  //SMW Plugin service key

            RegistryKey localMachineKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
            RegistryKey snapDriveServiceKey = localMachineKey.OpenSubKey(snapDriveServiceKeyPath);

            if (snapDriveServiceKey != null)
            {
                return true;
            }
            return false;
        }

        #endregion
	}
}
