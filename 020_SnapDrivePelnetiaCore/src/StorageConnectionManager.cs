namespace SnapDrive.Pelnetia.Core
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Security;

    using SMCoreContracts;

    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core.Storage;
	using SnapDrive.Resources;

    # region Storage Connection Methods

    /// <summary>
    /// Provides create, read, update and delete operations on the SnapDrive storage connections configuration repository and logical storage system.
    /// </summary>
    public static class StorageConnectionManager
    {
        /// <summary>
        /// Add or update storage connection settings. The settings will be set in the configuration repository in cluster mode and in all nodes in a cluster.
        /// The Logical Storage System will be updated.
        /// </summary>
        /// <param name="request">A set of storage connection settings.</param>
        /// <returns>
        /// A response result containing the result of the operation.
        /// An overall SMMessage result is returned with messages indicating that all or some settings were successful or a failure with all settings or undetermined result.
        /// A detailed result for each settings is returned.
        /// </returns>
        public static SDSetStorageConnectionResponse SetStorageConnection(SDSetStorageConnectionRequest request)
        {
            SDSetStorageConnectionResponse response = null;

            try
            {
                // Begin and end logging pair through the finally block, including on the early
                // error response.
                PelnetiaLogger.LogBeginFunction();

                // this function should not be called directly with a user operation context
                if (request != null && request.UserOperationContext != null)
                {
                    response = new SDSetStorageConnectionResponse();
                    response.Result = new SDMessage();
                    response.Result.SDError = 102;
                    // Calls that carry a user operation context get this fixed error, code 102,
                    // without touching the store.
                    response.Result.Message = "This function should not be called in this context directly. Please call SDSetStorageConnection() instead.";
                }
                else
                {
                    // A null request passes the guard above and is dereferenced here. A request
                    // with a user operation context never reaches this call. Only an explicit true
                    // in IsClusterSyncRequest turns on duplicate-error suppression; null and false
                    // both save with ReturnErrors.
                    response = SetStorageConnection(request, false, request.IsClusterSyncRequest.HasValue && request.IsClusterSyncRequest.Value);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Add or update storage connection settings. The settings will be set in the configuration repository in cluster mode and in all nodes in a cluster. The Logical Storage System will be updated.
        /// </summary>
        /// <param name="request">A set of storage connection settings.</param>
        /// <param name="setLegacyOnly">Flag to set only the legacy storage connection configuration data.</param>
        /// <param name="ignoreDupErrors">Flag to ignore duplicate errors if a legacy setting overwrite a CSM setting, or the other way around.</param>
        /// <returns>A response result containing the result of the operation.</returns>
        public static SDSetStorageConnectionResponse SetStorageConnection(SDSetStorageConnectionRequest request, bool setLegacyOnly, bool ignoreDupErrors)
        {
            SDSetStorageConnectionResponse response = null;
            List<SDConfigurationSettingResult> configResults;
            SDMessage overallConfigResult;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REQUESTFOR_481);
                }
                else if (request.settingsToSave == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REQUESTSET_482);
                }
                else if (request.SettingsToSave.Length == 0)
                {
                    // An empty array is rejected with the same exception type as a null one. The
                    // resource key tells the two cases apart.
                    throw new ArgumentNullException(SDResources.SDCONFIG_REQUESTSET_483);
                }

                // create a local variable that stores all information about the storage connection configuration settings that are failed to save.
                configResults = new List<SDConfigurationSettingResult>();
                // create a message object for the overall configuration result
                overallConfigResult = new SDMessage();
                overallConfigResult.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                overallConfigResult.Message = SDResources.SDCONFIG_SUCCESSFUL_484;

				// create a local list object with the settingStorageConnection objects for the setting 
                List<SettingStorageConnection> setting = new List<SettingStorageConnection>();
				// The order of the list follows the order of SettingsToSave. The helpers that
				// receive both lists use them together to match results to the requested settings.
				foreach (var settingToSave in request.SettingsToSave)
                {
                    SettingStorageConnection settingStorageConnection = new SettingStorageConnection(settingToSave);

                    //unmarshal the settings and decrypts the password
                    settingStorageConnection.Data.UnmarshalClientServerCredential(ConfigEncryption.DecryptPassword);

                    // Remove any leading backslashes.
                    var trimChars = new[] {'\\'};

                    settingStorageConnection.UserName = settingStorageConnection.UserName.TrimStart(trimChars);

                    setting.Add(settingStorageConnection);
                }

                // If this is a legacy only settings change, do not try to modify the CSM database
                if (!setLegacyOnly)
                {
                    // In legacy-only mode the configuration store is skipped entirely. The
                    // settings list is still built and decrypted above, because forwarding and
                    // result processing use it.
                    using (PelnetiaObjectHandle<IConfigProviderStorageConnection> objectHandle = ConfigurationFactory.GetStorageConnectionProvider())
                    {
                        IConfigProviderStorageConnection providerStorageConnection = objectHandle.Instance;
                        
						try
                        {
                            
                            // Duplicate conflicts are suppressed only for cluster sync calls, or
                            // for callers of the three-argument overload that pass
                            // ignoreDupErrors. Otherwise the provider reports them per setting
                            // with ReturnErrors.
                            providerStorageConnection.SaveSettings(setting, ignoreDupErrors ? ConfigOption.IgnoreDupErrors : ConfigOption.ReturnErrors);
                        }
                        catch (ConfigurationException ex)
                        {
                            PelnetiaLogger.LogError("Failed to save configuration settings", ex);

                            // update the settings that have not been processed/failed
                            StorageConnectionHelper.SetRemainingSettingsFailed(setting, request.SettingsToSave, ex);
                        }
                    }
                }

                // handle request forwarding
                List<SDConfigurationSettingResult> additionalConfigResults = null;
                if (request.IsForwardRequest.HasValue)
                {
                    // Forwarding needs two things: the request must carry an explicit true, and
                    // the host setting must allow it. When IsForwardRequest is null or false, the
                    // legacy store is never touched and additionalConfigResults stays null.
                    if (request.IsForwardRequest.Value && SiConfigSettings.CanForwardStorageConnectionRequest)
                    {
                        // call the legacy storage connection settings function on this host server
                        additionalConfigResults = StorageConnectionLegacyHelper.SetStorageConnectionLegacy(setting);
                    }
                }

                // set result message and result status
                StorageConnectionHelper.ProcessConfigurationResult(ref overallConfigResult, ref configResults, additionalConfigResults, 
                    SDResources.SDCONFIG_SAVESTORAG_485, setting, request.SettingsToSave);

                // configResults starts empty and is filled only through the ref parameter of
                // ProcessConfigurationResult, so the response content depends on that helper.
                response = new SDSetStorageConnectionResponse(overallConfigResult, configResults.ToArray());
            }
            catch (Exception ex)
            {
                response = new SDSetStorageConnectionResponse();
                response.result = new SDMessage();
                // Every exception, including the argument checks above, ends up here. Callers
                // therefore get an SDError of -1 in the response instead of a thrown exception,
                // and the full exception text is embedded in the message.
                response.result.Message = String.Format(SDResources.SDCONFIG_FAILEDTOPR_486, (request != null ? request.ToString() : "null"), ex.ToString());
                response.result.SDError = -1;
                // The event log entry repeats the -1 code and the formatted message.
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2, 3221488144L, response.result.SDError.ToString(), response.result.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Validates storage connection setting(s). No settings will be set in either the configuration repository or the Logical Storage System!
        /// </summary>
        /// <param name="request">A storage connection setting or setting.</param>
        /// <returns>
        /// A response result containing the result of the operation.
        /// An overall result message is returned with a message indicating that all settings were successful, or a failure with all settings or undetermined result.
        /// A detailed result for each setting is returned.
        /// Please note that the user name, credentials etc. are always returned to the caller.
        /// </returns>
        public static SDValidateStorageConnectionResponse ValidateStorageConnectionEx(SDValidateStorageConnectionRequest request)
        {
            // This variable holds a format string taken from resources, not a connection string.
            // It is reused for both the success message and the failure message.
            string connectionString = string.Empty;

            SDValidateStorageConnectionResponse response = null;
            List<SDValidatingSettingResult> configResults;
            SDMessage overallConfigResult;
            
            try
            {
                if (request == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_VALIDATEST_487);
                }
                else if (request.SettingsToValidate == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_VALIDATEST_488);
                }
                else if (request.SettingsToValidate.Length == 0)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_VALIDATEST_489);
                }

                // create a local variable that stores the validation result for each setting that should be validated.
                configResults = new List<SDValidatingSettingResult>();
                // create a message object for the overall result
                overallConfigResult = new SDMessage();
                // The overall SDError is not set here and keeps the value the SDMessage
                // constructor gives it. It is only replaced when a setting fails.
                overallConfigResult.Message = SDResources.SDCONFIG_SUCCESSFUL_490;

                // The client context defaults to the thread's user name. A named user in the
                // operation context overrides it, and that name is passed to the storage system
                // id.
                string newSaveSettingClientContext = ThreadLocalStorage.UserName;
                if (request.UserOperationContext != null && request.UserOperationContext.User != null)
                {
                    newSaveSettingClientContext = request.UserOperationContext.User.Name;
                }

                // validate each storage connection setting
                foreach (var settingToValidate in request.SettingsToValidate)
                {
                    SDValidatingSettingResult configResult = new SDValidatingSettingResult();

                    //Unmarshal any password field in storage connection settings
                    settingToValidate.UnmarshalClientServerCredential(ConfigEncryption.DecryptPassword);

                    configResult.StorageConnectionSetting = settingToValidate;
                    SDMessage result = new SDMessage();
                    connectionString = SDResources.SDCONFIG_SUCCESSFUL_491;
                    result.Message = String.Format(connectionString, settingToValidate.Name);
                    result.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                    configResult.Result = result;

                    SDStorageSystemId storageSystemId = null;
                    
                    try
                    {
                        // The name given in the setting is resolved, not any stored alias. Several
                        // definitions can share one network resource id.
                        SDNetworkResourceId networkResourceId = StorageConnectionHelper.ResolveNetworkResourceId(settingToValidate.Name); // use the "original" storage system name as multiple defintions can share the storage system networkResourceId
                        // The cast to int assumes Port is set. Credential must be non-null here;
                        // otherwise the exception is reported as this setting's failure rather
                        // than aborting the loop.
                        storageSystemId = new SDStorageSystemId(networkResourceId, settingToValidate.Credential.UserName,
                                                              (SecureString)settingToValidate.Credential.Password, settingToValidate.Protocol,
                                                              (int)settingToValidate.Port, settingToValidate.StorageSystemOSType,
                                                              settingToValidate.PreferredIpAddress, settingToValidate.Timeout, null, newSaveSettingClientContext);

                        PelnetiaLogger.LogTrace(
                            String.Format("PreferredIP: <{0}>, StorageSystemOSType: <{1}>",
                                          String.IsNullOrEmpty(settingToValidate.PreferredIpAddress) ? "empty" : settingToValidate.PreferredIpAddress,
                                          settingToValidate.StorageSystemOSType.HasValue ? settingToValidate.StorageSystemOSType.Value.ToString() : "empty")
                        );
                        PelnetiaLogger.LogTrace(String.Format("Resolved network resource id for Storage System : {0} is : {1}", settingToValidate.Name, storageSystemId.ToString()));

                        // Constructing the connection is itself the validation. The object is
                        // never used, and any failure to connect or authenticate surfaces as an
                        // exception caught below.
                        var storageConnection = new StorageConnection(storageSystemId);

                        PelnetiaLogger.LogTrace(String.Format("Successfully validated storage connection settings work for: {0}", settingToValidate.Name));
                    }
                    catch (PelnetiaException ex)
                    {
                        PelnetiaLogger.LogError(String.Format("Failed to connect to storage system : {0} with id : {1}", settingToValidate.Name, StorageConnectionHelper.GetStorageSystemIdDesciption(storageSystemId)), ex);
                        // PelnetiaException converts to SDMessage directly, so the storage error code
                        // is kept. Other exceptions go through ToSDMessage.
                        result = ex;
                        configResult.Result = result;
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogError(String.Format("Failed to connect to storage system : {0} with id : {1}", settingToValidate.Name, StorageConnectionHelper.GetStorageSystemIdDesciption(storageSystemId)), ex);
                        result = ex.ToSDMessage();
                        configResult.Result = result;
                    }

                    // The overall result becomes the last failing setting's message. With three
                    // settings where the second and third fail, it holds the third's error, and
                    // later successes do not reset it.
                    if (result.SDError != (int)SDErrorCode.SDCONFIG_SUCCESSFUL)
                    {
                        overallConfigResult = new SDMessage { SDError = result.SDError, Message = result.Message };
                    }
                    configResults.Add(configResult);
                }

                // set result message and result status
                StorageConnectionHelper.CheckForPartialSuccess(overallConfigResult, configResults, SDResources.SDCONFIG_0OFTHE1REQ_492);
                PelnetiaLogger.LogTrace(String.Format("Validated {0} of the {1} requested settings for the configuration repository, status: {2}", StorageConnectionHelper.GetSuccessfulCount(configResults), request.SettingsToValidate.Length, overallConfigResult.Message));

                response = new SDValidateStorageConnectionResponse(overallConfigResult, configResults.ToArray());
            }
            catch (Exception ex)
            {
                response = new SDValidateStorageConnectionResponse();
                response.Result = new SDMessage();
                connectionString = SDResources.SDCONFIG_FAILEDTOPR_519;
                response.Result.Message = string.Format(connectionString, (request != null ? request.ToString() : "null"), ex.ToString());
                response.Result.SDError = -1;
                PelnetiaLogger.LogError(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Validates storage connection setting(s) and depending on the processing log it as error or trace.
        /// </summary>
        /// <param name="request">Storage connection request.</param>
        /// <returns>A response result containing the result of the operation.</returns>
        public static SDValidateStorageConnectionResponse ValidateStorageConnection(SDValidateStorageConnectionRequest request)
        {
            string connectionString = string.Empty;

            SDValidateStorageConnectionResponse response = null;
            List<SDValidatingSettingResult> configResults;
            SDMessage overallConfigResult;

            try
            {
                if (request == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_VALIDATEST_487);
                }
                else if (request.SettingsToValidate == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_VALIDATEST_488);
                }
                else if (request.SettingsToValidate.Length == 0)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_VALIDATEST_489);
                }

                // create a local variable that stores the validation result for each setting that should be validated.
                configResults = new List<SDValidatingSettingResult>();
                // create a message object for the overall result
                overallConfigResult = new SDMessage();
                overallConfigResult.Message = SDResources.SDCONFIG_SUCCESSFUL_490;

                foreach (var settingToValidate in request.SettingsToValidate)
                {
                    SDValidatingSettingResult configResult = new SDValidatingSettingResult();

                    //Unmarshal any password field in storage connection settings
                    settingToValidate.UnmarshalClientServerCredential(ConfigEncryption.DecryptPassword);

                    configResult.StorageConnectionSetting = settingToValidate;

                    #region Check if the setting exists in the configuration and contains the same values

                    using (PelnetiaObjectHandle<IConfigProviderStorageConnection> objectHandle = ConfigurationFactory.GetStorageConnectionProvider())
                    {
                        IConfigProviderStorageConnection providerStorageConnection = objectHandle.Instance;

                        try
                        {
                            if (settingToValidate.DefaultSetting)
                            {
                                // A default setting is validated under the provider's default
                                // name. The request object is changed in place, so the returned
                                // setting carries that name.
                                settingToValidate.Name = providerStorageConnection.DefaultSettingName;
                            }                            

                            // load the existing setting to see if it already exists in the configuration
                            List<SettingStorageConnection> existingSettings = providerStorageConnection.LoadSettings(new List<string> { settingToValidate.Name }, ConfigOption.ReturnErrors);
                            if (!existingSettings[0].IsFailed)
                            { 
                                // the setting was found in the configuration, so check if it contains the same values as the one that should be validated
                                configResult.SettingNameExistsInConfiguration = true;

                                // SettingDetailsExistInConfiguration can only be true when the
                                // name exists. Both flags stay false when the lookup fails.
                                if (existingSettings[0].IsSettingsMatch(settingToValidate))
                                {
                                    configResult.SettingDetailsExistInConfiguration = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string errorMessage = SDResources.SDCONFIG_FAILEDTORE_518;
                            string.Format(errorMessage, settingToValidate.Name);
                            PelnetiaLogger.LogError(String.Format("Failed to read configuration settings to check for settings overwrite: {0}", settingToValidate.Name), ex);
                            // Unlike the connection check, a failure reading the configuration
                            // aborts the whole request. It is rethrown to the outer handler, which
                            // reports -1 for all settings.
                            throw;
                        }
                    }

                    #endregion

                    #region Check that the storage system is accessible and has the correct credentials

                    SDMessage result = new SDMessage();
                    connectionString = SDResources.SDCONFIG_SUCCESSFUL_491;
                    result.Message = String.Format(connectionString, settingToValidate.Name);
                    result.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                    configResult.Result = result;

                    // Default settings are only compared with the stored configuration, never
                    // connected to, so they always report success here.
                    if (!settingToValidate.DefaultSetting)
                    {
                        SDStorageSystemId storageSystemId = null;

                        try
                        {
                            SDNetworkResourceId networkResourceId = StorageConnectionHelper.ResolveNetworkResourceId(settingToValidate.Name); // use the "original" storage system name as multiple defintions can share the storage system networkResourceId
                            
                            storageSystemId = new SDStorageSystemId(
                                networkResourceId, settingToValidate.Credential.UserName, (SecureString)settingToValidate.Credential.Password, settingToValidate.Protocol,
                                (int)settingToValidate.Port, settingToValidate.StorageSystemOSType, settingToValidate.PreferredIpAddress, settingToValidate.Timeout, null, null);

                            PelnetiaLogger.LogTrace(
                                String.Format("PreferredIP: <{0}>, StorageSystemOSType: <{1}>",
                                              String.IsNullOrEmpty(settingToValidate.PreferredIpAddress) ? "empty" : settingToValidate.PreferredIpAddress,
                                              settingToValidate.StorageSystemOSType.HasValue && settingToValidate.StorageSystemOSType.HasValue ? settingToValidate.StorageSystemOSType.Value.ToString() : "empty")
                            );
                            PelnetiaLogger.LogTrace(String.Format("Resolved network resource id for Storage System : {0} is : {1}", settingToValidate.Name, storageSystemId.ToString()));

                            var storageConnection = new StorageConnection(storageSystemId);

                            connectionString = SDResources.SDCONFIG_SUCCESSFUL_491;
                            result.Message = String.Format(connectionString, settingToValidate.Name);
                            result.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                            configResult.Result = result;

                            PelnetiaLogger.LogTrace(String.Format("Successfully validated storage connection settings work for: {0}", settingToValidate.Name));
                            
                        }
                        catch (PelnetiaException ex)
                        {
                            PelnetiaLogger.LogError(String.Format("Failed to connect to storage system : {0} with id : {1}", settingToValidate.Name, StorageConnectionHelper.GetStorageSystemIdDesciption(storageSystemId)), ex);
                            result = ex;
                            configResult.Result = result;
                        }
                        catch (Exception ex)
                        {
                            PelnetiaLogger.LogError(String.Format("Failed to connect to storage system : {0} with id : {1}", settingToValidate.Name, StorageConnectionHelper.GetStorageSystemIdDesciption(storageSystemId)), ex);
                            result = ex.ToSDMessage();
                            configResult.Result = result;
                        }

                        // The overall result tracks the last failing setting, as in the other
                        // validation method.
                        if (result.SDError != (int)SDErrorCode.SDCONFIG_SUCCESSFUL)
                        {
                            overallConfigResult = new SDMessage { SDError = result.SDError, Message = result.Message };
                        }
                    }
                    #endregion

                    configResults.Add(configResult);
                }

                // set result message and result status
                StorageConnectionHelper.CheckForPartialSuccess(overallConfigResult, configResults, SDResources.SDCONFIG_0OFTHE1REQ_492);
                PelnetiaLogger.LogTrace(String.Format("Validated {0} of the {1} requested settings for the configuration repository, status: {2}", StorageConnectionHelper.GetSuccessfulCount(configResults), request.SettingsToValidate.Length, overallConfigResult.Message));

                response = new SDValidateStorageConnectionResponse(overallConfigResult, configResults.ToArray());
            }
            catch (Exception ex)
            {
                response = new SDValidateStorageConnectionResponse();
                response.Result = new SDMessage();
                connectionString = SDResources.SDCONFIG_FAILEDTOPR_519;
                response.Result.Message = string.Format(connectionString, (request != null ? request.ToString() : "null"), ex.ToString());
                // This handler does not write to the log, so failures are visible only in the
                // returned message.
                response.Result.SDError = -1;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Gets one or more storage connection settings from the configuration. Only the storage system name and storage system user name will be retrieved, not the user password.
        /// </summary>
        /// <param name="request">The storage connection setting(s) by storage system name to retrieve.</param>
        /// <returns>
        /// On success, a response result containing the result of the operation and the list of settings.
        /// If all settings are requested, all settings will be loaded.
        /// An overall SMMessage result is returned with messages indicating that all or some settings were successful or a failure with all settings or undetermined result.
        /// A detailed result for each settings is returned.
        /// On failure, a response containing the error is returned.
        /// </returns>
        public static SDGetStorageConnectionResponse GetStorageConnection(SDGetStorageConnectionRequest request)
        {
            SDGetStorageConnectionResponse response = null;

            List<SDConfigurationSettingResult> configResults;
            SDMessage overallConfigResult;
            List<String> settingNames = new List<string>();
            List<SettingStorageConnection> results = new List<SettingStorageConnection>();
            
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_GETSTORAGE_493);
                }
                else if (request.SettingsToGet == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_GETSTORAGE_494);
                }
                else if (request.SettingsToGet.Length == 0 && !request.GetAllSettings)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_GETSTORAGE_495);
                }

                // create a local variable that stores information about the storage connection configuration settings that are successful get.
                configResults = new List<SDConfigurationSettingResult>();
                // create a message object for the overall configuration result
                overallConfigResult = new SDMessage();
                overallConfigResult.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                overallConfigResult.Message = SDResources.SDCONFIG_SUCCESSFUL_496;

                settingNames = new List<string>();

                // create a local list object with the settingStorageConnection objects for the setting 
                results = new List<SettingStorageConnection>();

                using (PelnetiaObjectHandle<IConfigProviderStorageConnection> objectHandle = ConfigurationFactory.GetStorageConnectionProvider())
                {
                    IConfigProviderStorageConnection providerStorageConnection = objectHandle.Instance;

                    foreach (var settingVal in request.SettingsToGet)
                    {
                        // Names are collected even when GetAllSettings is set, but in that case
                        // they are not passed to the provider.
                        if (settingVal.DefaultSetting)
                        {
                            settingNames.Add(providerStorageConnection.DefaultSettingName);
                        }
                        else
                        {
                            settingNames.Add(settingVal.Name);
                        }
                    }

                    try
                    {
                        if (request.GetAllSettings)
                        {
                            results = providerStorageConnection.LoadAllSettings();
                        }
                        else
                        {
                            results = providerStorageConnection.LoadSettings(settingNames, ConfigOption.ReturnErrors);
                        }
                    }
                    catch (ConfigurationException configurationException)
                    {
                        // When all settings are requested and the store has no entries, which
                        // appears as a KeyNotFoundException inside the ConfigurationException, the
                        // call is treated as an empty success. For a named lookup the same error
                        // fails the settings.
                        if (configurationException.InnerException != null && configurationException.InnerException.GetType() == typeof(KeyNotFoundException) && request.GetAllSettings)
                        {
                            PelnetiaLogger.LogError("Error: ConfigurationException. Failed to load SIW configuration settings", configurationException);
                            // the settings will be empty then, and we are returning success in this case.
                        }
                        else
                        {
                            PelnetiaLogger.LogError("Error: ConfigurationException. Failed to load SIW configuration settings, create failed setting.", configurationException);
                            overallConfigResult = configurationException;

                            // update the settings that have not been processed/failed
                            StorageConnectionHelper.SetRemainingSettingsFailed(results, request.SettingsToGet, configurationException);
                        }
                    }
                    catch (PelnetiaException ex)
                    {
                        PelnetiaLogger.LogError("Failed to load configuration settings", ex);
                        overallConfigResult = ex;

                        // update the settings that have not been processed/failed
                        StorageConnectionHelper.SetRemainingSettingsFailed(results, request.SettingsToGet, ex);
                    }
                }

                // set result message and result status
                StorageConnectionHelper.ProcessConfigurationResult(ref overallConfigResult, ref configResults, null, 
                    SDResources.SDCONFIG_RETRIEVEST_497, results, request.SettingsToGet);

                response = new SDGetStorageConnectionResponse(overallConfigResult, configResults.ToArray());
            }
            catch (Exception ex)
            {
                response = new SDGetStorageConnectionResponse();
                response.result = new SDMessage();
                response.result.Message = String.Format(SDResources.SDCONFIG_FAILEDTOPR_498, (request != null ? request.ToString() : "null"), ex.ToString());
                response.result.SDError = -1;
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2, 3221488143L, response.result.SDError.ToString(), response.result.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Removes one or more storage connection settings from the configuration. No settings may remain in the configuration.
        /// </summary>
        /// <param name="request">The storage connection setting(s) by storage system name to remove.</param>
        /// <returns>
        /// On success, a response result without any additional information.
        /// An overall SMMessage result is returned with messages indicating that all or some settings were successful or a failure with all settings or undetermined result.
        /// A detailed result for each settings is returned.
        /// On failure, a response containing the error is returned.
        /// </returns>
        public static SDRemoveStorageConnectionResponse RemoveStorageConnection(SDRemoveStorageConnectionRequest request)
        {
            string connectionString;
            SDRemoveStorageConnectionResponse response = null;

            List<SettingStorageConnection> results = new List<SettingStorageConnection>();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REMOVESTOR_499);
                }
                else if (request.settingsToRemove == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REMOVESTOR_500);
                }
                else if (request.SettingsToRemove.Length == 0 && !request.RemoveAllSettings)
                {
                    // An empty list is accepted only together with RemoveAllSettings.
                    throw new ArgumentNullException(SDResources.SDCONFIG_REMOVESTOR_501);
                }

                // create an empty enumerable object that stores the removed settings after we call "remove".
                results = new List<SettingStorageConnection>();
                // create a message object for the overall configuration result
                SDMessage overallConfigResult = new SDMessage();
                overallConfigResult.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                overallConfigResult.Message = SDResources.SDCONFIG_SUCCESSFUL_182;

                using (PelnetiaObjectHandle<IConfigProviderStorageConnection> objectHandle = ConfigurationFactory.GetStorageConnectionProvider())
                {
                    IConfigProviderStorageConnection providerStorageConnection = objectHandle.Instance;

                    List<string> settingNames = new List<string>();

                    foreach (var removesetting in request.SettingsToRemove)
                    {
                        if (removesetting.DefaultSetting)
                        {
                            settingNames.Add(providerStorageConnection.DefaultSettingName);
                        }
                        else
                        {
                            settingNames.Add(removesetting.Name);
                        }
                    }


                    try
                    {
                        if (request.removeAllSettings)
                        {
                            // Remove-all passes the default ConfigOption, not ReturnErrors as the
                            // named delete does.
                            results = providerStorageConnection.DeleteAllSettings(default(ConfigOption));
                        }
                        else
                        {
                            results = providerStorageConnection.DeleteSettings(settingNames, ConfigOption.ReturnErrors);

                            if (results != null)
                            {
                                // remove all storage connections from results that failed to find the requested setting(s) because this is ok at this time
                                var failedresults = results.Where((SettingStorageConnection item) => item.IsFailed && (item.LastError != null) && (item.LastError.InnerException != null) && (item.LastError.InnerException.GetType() == typeof(KeyNotFoundException)));
                                foreach (var item in failedresults)
                                {
                                    item.LastError = null;
                                }
                            }
                        }
                    }
                    catch (ConfigurationException ex)
                    {
                        // When everything is being removed and the request will be forwarded, a
                        // store failure is only logged. The overall result stays successful and
                        // the legacy removal still runs.
                        if (request.removeAllSettings && request.IsForwardRequest.HasValue && request.IsForwardRequest.Value && SiConfigSettings.CanForwardStorageConnectionRequest)
                        {
                            PelnetiaLogger.LogError("Failed to remove SIW configuration settings", ex);
                            // ignore errors in this case, continue with forwarding the request
                        }
                        else
                        {
                            PelnetiaLogger.LogError("Failed to remove SIW configuration settings", ex);
                            overallConfigResult = ex;

                            // update the settings that have not been processed/failed
                            StorageConnectionHelper.SetRemainingSettingsFailed(results, request.SettingsToRemove, ex);
                        }
                    }
                }

                // handle request forwarding
                List<SDConfigurationSettingResult> additionalConfigResults = null;
                if (request.IsForwardRequest.HasValue)
                {
                    if (request.IsForwardRequest.Value && SiConfigSettings.CanForwardStorageConnectionRequest)
                    {
                        // call the legacy storage connection settings function on this host server
                        if (request.removeAllSettings)
                        {
                            additionalConfigResults = StorageConnectionLegacyHelper.RemoveStorageConnectionLegacy();
                        }
                        else
                        {
                            // Only the entries returned by the store delete are forwarded to the
                            // legacy removal. If the store call threw, this is whatever list
                            // results holds at that point.
                            additionalConfigResults = StorageConnectionLegacyHelper.RemoveStorageConnectionLegacy(results);
                        }
                    }
                }

                // set result message and result status
                response = request.GenerateReponse(results, additionalConfigResults, SDResources.SDCONFIG_REMOVESTOR_502);
            }
            catch (Exception ex)
            {
                response = new SDRemoveStorageConnectionResponse();
                response.result = new SDMessage();
                connectionString = SDResources.SDCONFIG_FAILEDTOPR_520;
                response.result.Message = String.Format(connectionString, (request != null ? request.ToString() : "null"), ex.ToString());
                // The formatted message above is replaced by the exception's own message here, so
                // the response carries the exception's code.
                response.result = ex.ToSDMessage();
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Handles the RBAC configuration logic to set LSS storage connection in the sdw database
        /// </summary>
        /// <param name="request">The storage connection setting(s) to set.</param>
        /// <returns>
        /// On success, a response result containing the result of the operation and the list of settings.
        /// A detailed result for each settings is returned.
        /// On failure, a response containing the error is returned.
        /// </returns>
        public static SDSetStorageConnectionResponse SetRBACStorageConnection(SDSetStorageConnectionRequest request)
        {
            SDSetStorageConnectionResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REQUESTFOR_481);
                }
                else if (request.settingsToSave == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REQUESTSET_482);
                }
                else if (request.SettingsToSave.Length == 0)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REQUESTSET_483);
                }

                // The cache is initialized before any notification is sent. The provider handles
                // these settings through notifications rather than a save call.
                CacheHelper.Initialize();

                // create a local variable that stores all information about the storage connection configuration settings that are failed to save.
                List<SDConfigurationSettingResult> configResults = new List<SDConfigurationSettingResult>();

                using (PelnetiaObjectHandle<IConfigProviderStorageConnection> objectHandle = ConfigurationFactory.GetStorageConnectionProvider())
                {
                    IConfigProviderStorageConnection providerStorageConnection = objectHandle.Instance;
                    foreach (SDConfigurationStorageConnectionSetting setting in request.settingsToSave)
                    {
                        // unmarshal the credential parameter... e.g. decrypt password etc.
                        setting.UnmarshalClientServerCredential(ConfigEncryption.DecryptPassword);

                        // check if the user name or password is empty - if so we will not pass it to the config helper
                        // currently this is the case for the SIW SDUser CLI (At least for the set command)
                        if ((setting.Credential == null) || string.IsNullOrEmpty(setting.Credential.UserName) || (setting.Credential.Password == null))
                        {
                            SDMessage _result = new SDMessage();
                            _result.SDError = -1;
                            _result.Message = SDResources.STORAGEC_PLEASECHEC_277;
                            var _configResult = new SDConfigurationSettingResult(_result, setting);
                            configResults.Add(_configResult);
                        }
                        else
                        {
                            SettingStorageConnection _setting;
                            // These settings are always created in server mode and carry the
                            // request for the provider's use.
                            _setting = new SettingStorageConnection(setting.Name, setting.Credential.UserName, (SecureString)setting.Credential.Password, setting.Port, setting.Protocol, setting.Timeout, SnapDriveMode.Server, request);

                            var _data = (SDStorageConnectionSetting)_setting.Data;

                            _data.PreferredIpAddress = setting.PreferredIpAddress;

                            // The request is placed in thread-local storage before each
                            // notification, so the provider can read it while handling the change.
                            ThreadLocalStorage.SetSmRequestBase(request);
                            providerStorageConnection.NotifySettingChanged(_setting, ConfigSettingChange.Add);

                            SDMessage _result = new SDMessage();
                            _result.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                            _result.Message = SDResources.SDCONFIG_SUCCESSFUL_484;
                            // The caller's setting object is updated with values produced while
                            // handling the notification. It is then echoed back in the result.
                            setting.NetworkResourceId = _setting.NetworkResourceId;

                            if (_data != null)
                            {
                                setting.StorageSystemOSType = _data.StorageSystemOSType;
                                setting.StorageSystemOSVersion = _data.StorageSystemOSVersion;
                                setting.PreferredIpAddress = _data.PreferredIpAddress;
                                
                            }

                            SDConfigurationSettingResult _setting_res = new SDConfigurationSettingResult(_result, setting);
                            configResults.Add(_setting_res);
                        }
                    }

                    response = new SDSetStorageConnectionResponse();
                    response.Result = new SDMessage();
                    response.Result.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                    // The overall result is always success with an empty message, whatever the
                    // individual settings report. Callers must check SettingsSaved for per-setting
                    // failures.
                    response.Result.Message = String.Empty;
                    response.SettingsSaved = configResults.ToArray();
                }
            }
            catch (Exception ex)
            {
                response = new SDSetStorageConnectionResponse();
                response.result = new SDMessage();
                response.result.Message = String.Format(SDResources.SDCONFIG_FAILEDTOPR_486, (request != null ? request.ToString() : "null"), ex.ToString());
                response.result.SDError = -1;
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2, 3221488144L, response.result.SDError.ToString(), response.result.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Returns a successful response with an empty list of storage connection settings.
        /// </summary>
        /// <param name="request">The storage connection setting(s) by storage system name to retrieve.</param>
        /// <returns>
        /// On success, a response result containing the result of the operation and an empty list of settings.
        /// On failure, a response containing the error is returned.
        /// </returns>
        public static SDGetStorageConnectionResponse GetStorageConnectionEx(SDGetStorageConnectionRequest request)
        {
            // The request is neither checked nor read except in the error path. The response is
            // always successful and empty.
            SDGetStorageConnectionResponse response = new SDGetStorageConnectionResponse();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // create a local variable that stores information about the storage connection configuration settings that are successful get.
                List<SDConfigurationSettingResult> configResults = new List<SDConfigurationSettingResult>();

                response.result = new SDMessage();
                response.result.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                response.result.Message = SDResources.SDCONFIG_SUCCESSFUL_496;

                response.SettingsRetrieved = configResults.ToArray();

                return response;

            }
            catch (Exception ex)
            {
                response.result = new SDMessage();
                response.result.Message = String.Format(SDResources.SDCONFIG_FAILEDTOPR_498, (request != null ? request.ToString() : "null"), ex.ToString());
                response.result.SDError = -1;
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2, 3221488143L, response.result.SDError.ToString(), response.result.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Removes one or more storage connection settings from the configuration. No settings may remain in the configuration.
        /// </summary>
        /// <param name="request">The storage connection setting(s) by storage system name to remove.</param>
        /// <returns>
        /// On success, a response result without any additional information.
        /// A detailed result for each settings is returned.
        /// On failure, a response containing the error is returned.
        /// </returns>
        public static SDRemoveStorageConnectionResponse RemoveRBACStorageConnection(SDRemoveStorageConnectionRequest request)
        {
            SDRemoveStorageConnectionResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REMOVESTOR_499);
                }
                else if (request.settingsToRemove == null)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REMOVESTOR_500);
                }
                else if (request.SettingsToRemove.Length == 0 && !request.RemoveAllSettings)
                {
                    throw new ArgumentNullException(SDResources.SDCONFIG_REMOVESTOR_501);
                }

                // Removing everything is refused with -1 before any store access. Only named
                // removals are supported here.
                if (request.RemoveAllSettings)
                {
                    PelnetiaLogger.LogError("ERROR: Remove all storage connection settings not supported in CSM mode.");
                    response = new SDRemoveStorageConnectionResponse();
                    response.Result = new SDMessage();
                    response.Result.SDError = -1;
                    response.Result.Message = "Remove all storage connection settings not supported in CSM mode.";
                    return response;
                }
                else
                {
                    // create a local variable that stores all information about the storage connection configuration settings that are removed.
                    List<SDConfigurationSettingResult> configResults = new List<SDConfigurationSettingResult>();

                    using (PelnetiaObjectHandle<IConfigProviderStorageConnection> objectHandle = ConfigurationFactory.GetStorageConnectionProvider())
                    {
                        IConfigProviderStorageConnection providerStorageConnection = objectHandle.Instance;
                        foreach (SDConfigurationStorageConnectionSetting removesetting in request.settingsToRemove)
                        {
                            // The name is copied onto StorageSystemName explicitly, and server
                            // mode is forced, before the delete notification is sent.
                            var _setting = new SettingStorageConnection(removesetting);
                            _setting.StorageSystemName = removesetting.Name;
                            _setting.SdwMode = SnapDriveMode.Server;

                            // As in the set path, the request must be in thread-local storage
                            // before each notification.
                            ThreadLocalStorage.SetSmRequestBase(request);
                            providerStorageConnection.NotifySettingChanged(_setting, ConfigSettingChange.Remove);

                            SDMessage _result = new SDMessage();
                            _result.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                            _result.Message = SDResources.SDCONFIG_SUCCESSFUL_182;

                            // Each removal is reported as successful once the notification call
                            // returns. An exception from any notification aborts the batch through
                            // the outer handler.
                            SDConfigurationSettingResult result_config = new SDConfigurationSettingResult(_result, removesetting);
                            configResults.Add(result_config);
                        }
                    }

                    response = new SDRemoveStorageConnectionResponse();
                    response.Result = new SDMessage();
                    response.Result.SDError = (int)SDErrorCode.SDCONFIG_SUCCESSFUL;
                    response.Result.Message = String.Empty;
                    response.SettingsRemoved = configResults.ToArray();

                    return response;
                }
            }
            catch (Exception ex)
            {
                response = new SDRemoveStorageConnectionResponse();
                response.result = new SDMessage();
                String failedStr = SDResources.SDCONFIG_FAILEDTOPR_520;
                response.result.Message = String.Format(failedStr, (request != null ? request.ToString() : "null"), ex.ToString());
                // The formatted failure message is replaced by the exception's own message, as in
                // RemoveStorageConnection.
                response.result = ex.ToSDMessage();
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        } 
		# endregion
	}
}
