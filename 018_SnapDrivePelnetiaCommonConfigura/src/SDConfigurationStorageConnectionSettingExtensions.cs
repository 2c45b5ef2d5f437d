/*
 * Turns the outcome of storage-connection configuration operations into client response contracts,
 * and moves credentials between PSCredential form and the encrypted user name and password fields
 * of the contract. GenerateReponse starts from a success message and passes it by reference to
 * ProcessConfigurationResult. That method builds one result per processed setting, may replace the
 * overall message with a failure, runs the partial-success check and then folds in legacy
 * failures. GetSettings goes the other way, unwrapping only the successfully retrieved settings
 * from a get response. MarshalClientServerCredential records the EncryptionType that
 * UnmarshalClientServerCredential later reads back to decrypt.
 */
using System;
using System.Collections.Generic;
using System.Security;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    public static class SDConfigurationStorageConnectionSettingExtensions
    {
        /// <summary>
        /// Gets the STORAGE_SYSTEM name, or a default/unknown description if the STORAGE_SYSTEM name is not present
        /// </summary>
        public static string GetStorageSystemNameDescription(
                this SMCoreContracts.SDConfigurationStorageConnectionSetting setting)
        {
            // SettingStorageConnection keeps the contract object itself as its Data, so the text
            // comes from this setting directly: the name, an unknown-system text when the name is
            // empty, or the default-system text whenever DefaultSetting is set, even if a name
            // exists.
            var s = new SettingStorageConnection(setting);
            return s.GetStorageSystemNameDescription();
        }
        

        #region SDRemoveStorageConnectionResponse extension methods

        /// <summary>
        /// Generates the SDRemoveStorageConnectionResponse response for a configuration remove operation.
        /// </summary>
        /// <returns>The request.</returns>
        /// <param name="request">Request.</param>
        /// <param name="processedSettings">Processed settings.</param>
        /// <param name="failedLegacyOperationResults">Failed legacy operation results.</param>
        /// <param name="operationDescription">Operation description.</param>
        public static SMCoreContracts.SDRemoveStorageConnectionResponse GenerateReponse(
            this SMCoreContracts.SDRemoveStorageConnectionRequest request, 
            List<SettingStorageConnection> processedSettings,
            List<SMCoreContracts.SDConfigurationSettingResult> failedLegacyOperationResults,
            string operationDescription)
        {
            var settingResultsRemoved = new List<SMCoreContracts.SDConfigurationSettingResult>();
            var overallResult = new SMCoreContracts.SDMessage();

            // The overall result starts as success; ProcessConfigurationResult may replace the
            // object, hence ref, or change its code and message.
            overallResult.SDError = (int)SDResult.S_OK;
            overallResult.Message = SDResources.SDCONFIG_SUCCESSFUL_182;

            ProcessConfigurationResult(ref overallResult, ref settingResultsRemoved, operationDescription, processedSettings, request.SettingsToRemove, failedLegacyOperationResults);
            var response = new SMCoreContracts.SDRemoveStorageConnectionResponse(overallResult, settingResultsRemoved.ToArray());
            return response;
        }

        #endregion

        #region SDGetStorageConnectionResponse extension methods
		
        /// <summary>
        /// Handles the step to Retrieve Settings for SMDK API SDGetStorageConnection.
        /// </summary>
        public static List<SettingStorageConnection> GetSettings(this SMCoreContracts.SDGetStorageConnectionResponse response)
        {
            var settings = new List<SettingStorageConnection>();
            // A missing response, overall result or retrieved array yields an empty list rather
            // than null.
            if(null == response || null == response.Result || null == response.SettingsRetrieved)
            {
                return settings;
            }
            foreach(var r in response.SettingsRetrieved)
            {
                // Entries with no result or with any code other than S_OK are skipped, so a partly
                // failed get returns only the good settings; each kept entry wraps the contract
                // object rather than copying it.
                if( null != r.Result && (int)SDResult.S_OK == r.Result.SDError)
                {
                    settings.Add(new SettingStorageConnection(r.StorageConnectionSetting));
                }
            }
            return settings;
        }

        #endregion

        #region private methods
        /// <summary>
        /// Counts the results whose SDError equals S_OK; every entry must carry a Result.
        /// </summary>
        private static int GetSuccessfulCount(List<SMCoreContracts.SDConfigurationSettingResult> operationResults)
        {
            int count = 0;
            foreach (var r in operationResults)
            {
                if ((int)SDResult.S_OK == r.Result.SDError)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Checks for an overall partial success, which means that at least 1 of the requested setting succeeded 
        /// and at least 1 request for a setting failed.
        /// </summary>
        private static void CheckForOverallPartialSuccess(
            SMCoreContracts.SDMessage overallResult, 
            List<SMCoreContracts.SDConfigurationSettingResult> operationResults, 
            String operationDescription)
        {
            String append = SDResources.SDCONFIG_0OFTHE1REQ_183;
            // The message is formatted before the check so it is traced in every case, but it
            // replaces the overall message only on partial success.
            String s = string.Format(append, GetSuccessfulCount(operationResults), operationResults.Count, operationDescription, overallResult.Message);
            
            // Partial success needs both a success and a failure: with 3 results and 2 successes
            // the code becomes SDAPI_PARTIAL_SUCCESS, while with 0 or 3 successes the overall code
            // and message stay as they are, so a total failure keeps the error of the last failed
            // setting.
            if ((operationResults.Count > GetSuccessfulCount(operationResults)) && (0 != GetSuccessfulCount(operationResults)))
            {
                overallResult.SDError = (int)SMCoreContracts.SDAPIErrors.SDAPI_PARTIAL_SUCCESS;
                overallResult.Message = s;

            }

            PelnetiaLogger.LogTrace(s);
        }
        
        /// <summary>
        /// Processes the result of a configuration operation and prepares the overallResult and the operationResults.
        /// </summary>
        /// <remarks>The intent of this function is to generate the client Configuration Get and Remove responses.</remarks>
        private static void ProcessConfigurationResult(ref SMCoreContracts.SDMessage overallResultStatus,
            ref List<SMCoreContracts.SDConfigurationSettingResult> operationResults,
            string operationDescription,
            List<SettingStorageConnection> processedSettings,
            SMCoreContracts.SDStorageConnectionSetting[] requestedSettings,
            List<SMCoreContracts.SDConfigurationSettingResult> failedLegacyOperationResults)
        {
            String append = String.Empty;
            String s = String.Empty;

            foreach (var setting in processedSettings)
            {
                SMCoreContracts.SDConfigurationSettingResult sr = null;
                SMCoreContracts.SDMessage sm = null;

                // A failed setting's LastError becomes its result message: a PelnetiaException
                // goes through its own conversion to SDMessage, and any other exception goes
                // through ToSDMessage.
                if (setting.IsFailed)
                {
                    if (setting.LastError is SMCoreContracts.PelnetiaException)
                    {
                        sm = (SMCoreContracts.SDMessage)(SMCoreContracts.PelnetiaException)setting.LastError;
                    }
                    else
                    {
                        sm = setting.LastError.ToSDMessage();
                    }
                    // Each failure replaces the overall message with a new one, so when several
                    // settings fail, the last one processed sets the overall error, message and
                    // source.
                    overallResultStatus = new SMCoreContracts.SDMessage();
                    overallResultStatus.SDError = sm.SDError;
                    overallResultStatus.Message = sm.Message;
                    overallResultStatus.Source = sm.Source;
                }
                else
                {
                    // Successful settings have their credential written back into Data with
                    // encryption type 2, so the Data returned to the client carries the encrypted
                    // password and the user name as well as the PSCredential.
                    MarshalClientServerCredential(
                        setting.Data,
                        setting.Credential,
                        2,
                        ConfigEncryption.EncryptPassword);

                    append = SDResources.SDCONFIG_THEOPERATI_184;
                    sm = new SMCoreContracts.SDMessage();
                    sm.SDError = (int)SDResult.S_OK;

                    sm.Message = string.Format(append, operationDescription, setting.GetStorageSystemNameDescription());
                }

                // Every processed setting, failed or not, adds exactly one result in processing
                // order, paired with its Data.
                sr = new SMCoreContracts.SDConfigurationSettingResult(sm, setting.Data);
                operationResults.Add(sr);
            }

            // This throw should only occur due to a programming error. 
            if (requestedSettings.Length > operationResults.Count)
            {
                append = SDResources.SDCONFIG_THEOPERATI_185;
                throw new Exception(string.Format(append, operationDescription));
            }

            CheckForOverallPartialSuccess(overallResultStatus, operationResults, operationDescription);

            if ((null != failedLegacyOperationResults) && (0 < failedLegacyOperationResults.Count))
            {
                s = String.Format("{0}' of the requested settings for the operation ('{1}') failed for SnapCenter Plug-in for Microsoft Windows."
                                            , failedLegacyOperationResults.Count
                                            , SDResources.SDCONFIG_REMOVESTOR_502);

                // Legacy failures are appended after the partial-success check, so they never
                // enter its success count.
                operationResults.AddRange(failedLegacyOperationResults);

                // An overall code that is still zero becomes partial success when legacy failures
                // exist; an error code already set by a failed setting is kept.
                if (0 == overallResultStatus.SDError)
                {
					overallResultStatus.SDError = (int)SMCoreContracts.SDAPIErrors.SDAPI_PARTIAL_SUCCESS;
                }

                if (String.IsNullOrEmpty(overallResultStatus.Message))
                {
                    overallResultStatus.Message = s;
                }
                else
                {
                    // The legacy text is appended directly to any existing message, with no
                    // separator.
                    overallResultStatus.Message += s;
                }
            }
        }

        /// <summary>
        /// The credential and encryption type are stored on the setting every time, even when the
        /// credential is null.
        /// </summary>
        public static void MarshalClientServerCredential(
            this SMCoreContracts.SDConfigurationStorageConnectionSetting setting,
            System.Management.Automation.PSCredential credential,
            int encryptionType,
            Func<int, string, System.Security.SecureString, string> encryptPassword)
        {
            setting.Credential = credential;
            setting.EncryptionType = encryptionType;
            // The Password and UserName fields are set only when the credential, user name and
            // password are all present; otherwise they keep their earlier values.
            if ((null != setting.Credential) 
                && (null != setting.Credential.UserName) 
                && (null != setting.Credential.Password))
            {
                setting.Password = encryptPassword(encryptionType, setting.Credential.UserName, setting.Credential.Password);
                setting.UserName = setting.Credential.UserName;
            }
        }

        public static void UnmarshalClientServerCredential(
            this SMCoreContracts.SDConfigurationStorageConnectionSetting setting,
            Func<int, string, string, System.Security.SecureString> decryptPassword)
        {
            // Without both a stored user name and a stored password, the credential is left
            // untouched, so the setting keeps whatever Credential it already had.
            if ((null == setting.UserName) || (null == setting.Password))
            {
                return;
            }
            
            // Decrypt the received password and assign it to the data passed.
            setting.Credential = new System.Management.Automation.PSCredential(
                setting.UserName, 
                decryptPassword(setting.EncryptionType, setting.UserName, setting.Password));
        }
        #endregion        
    }
}
