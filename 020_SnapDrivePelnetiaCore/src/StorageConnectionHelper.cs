using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{        
    /// <summary>
    /// Helpers that turn per-setting outcomes for storage connections into one overall result.
    /// </summary>
    public static class StorageConnectionHelper
    {
        /// <summary>
        /// Every requested setting is recorded as failed with the same exception, unless an equal
        /// entry is already in the list.
        /// </summary>
        public static void SetRemainingSettingsFailed(List<SettingStorageConnection> settingsProcessed, SDConfigurationStorageConnectionSetting[] settingsRequested, Exception ex)
        {
            foreach (SDConfigurationStorageConnectionSetting settingRequested in settingsRequested)
            {
                // wrap the ConfigSetting in our Setting class object so we can keep track of failed settings
                SettingStorageConnection setting = new SettingStorageConnection();

                // add the settingRequested to the failedSettings
                setting.StorageSystemName = settingRequested.Name;

                // mark the last error encountered
                setting.LastError = ex;

                if (!settingsProcessed.Contains(setting))
                    settingsProcessed.Add(setting);
            }
            // Even with nothing processed, one placeholder entry is added so the error still shows
            // up in the results.
            if (settingsProcessed.Count == 0)
            {
                SettingStorageConnection setting = new SettingStorageConnection();
                setting.LastError = ex;
                setting.StorageSystemName = SDResources.SDCONFIG_UNKNOWNSTO_503; // we could not even get the storage system name that was bad.
                settingsProcessed.Add(setting);
            }
            else
            {

                // CASE: we failed somewhere in the call to get the settings.
                // We need to make sure we is marked failed too
                // Loop through settingsProcessed and find the ones which don't contain a recorded error
                SettingStorageConnection lastSetting = null;
                // Looks for an entry that already holds an error of this exception's type; if none
                // is found, the last entry is given this error.
                foreach (SettingStorageConnection setting in settingsProcessed)
                {
                    lastSetting = setting;
                    if (setting.LastError != null && setting.LastError.GetType() == ex.GetType())
                    {
                        // we can be assured that the error occured while getting the settings
                        // IOW, we have covered this situation
                        lastSetting = null;
                        break;
                    }
                }
                if (lastSetting != null)
                {
                    lastSetting.LastError = ex;
                }
            }
        }

        // This helper is used for generating a useful display string for the storage system id.
        // OUT: a display string for that storage system id, or a string that shows that the argument was null
        public static String GetStorageSystemIdDesciption(SDStorageSystemId storageSystemId)
        {
            // A null id gives a readable placeholder string instead of throwing.
            if (null == storageSystemId)
                return SDResources.SDCONFIG_UNKNOWNNUL_504;
            return storageSystemId.ToString();
        }

        public static SDNetworkResourceId ResolveNetworkResourceId(String storageSystemName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace(String.Format("Resolving network resource id for: {0}", storageSystemName));

                SDNetworkResourceId hostnameReturned = null;

                // If it is an IP address simply resolve it
                System.Net.IPAddress ipAddress;
                // Text that parses as an IP address is resolved as an address; any other text is
                // resolved as a host name.
                if (IPAddress.TryParse(storageSystemName, out ipAddress))
                {
                    hostnameReturned = NetworkResourceIdCache.Resolve(ipAddress);
                }
                else
                {
                    // Resolve name to SDNetworkResourceId object
                    hostnameReturned = NetworkResourceIdCache.Resolve(storageSystemName);
                }

                // Resolution failure is reported by throwing, so callers never receive null.
                if (null == hostnameReturned)
                {
                    PelnetiaLogger.LogTrace(String.Format("Failed to resolve valid network resource id for: {0})", storageSystemName));

                    throw new PelnetiaException(String.Format(SDResources.SDCONFIG_FAILEDTORE_505, storageSystemName), SDResources.SDCONFIG_VALIDATETH_506);
                }

                return hostnameReturned;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static void CheckForPartialSuccess(SDMessage overallResult, List<SDValidatingSettingResult> operationResults, string fmt)
        {
            // Partial success needs at least one failure and at least one success; all-failed and
            // all-succeeded results leave the message as it is.
            if (operationResults.Count > GetSuccessfulCount(operationResults))
            {
                if (GetSuccessfulCount(operationResults) != 0)
                {
                    overallResult.SDError = SDErrorCodes.PartialSuccess;
                    overallResult.Message = string.Format(fmt, GetSuccessfulCount(operationResults), operationResults.Count);
                }
            }
        }

        public static void CheckForPartialSuccess(SDMessage overallResult, List<SDConfigurationSettingResult> operationResults, string fmt)
        {
            if (operationResults.Count > GetSuccessfulCount(operationResults))
            {
                if (GetSuccessfulCount(operationResults) != 0)
                {
                    overallResult.SDError = SDErrorCodes.PartialSuccess;
                    overallResult.Message = string.Format(fmt, GetSuccessfulCount(operationResults), operationResults.Count);
                }
            }
        }

        public static int GetSuccessfulCount(List<SDConfigurationSettingResult> operationResults)
        {
            int successfulCount = 0;
            foreach (SDConfigurationSettingResult result in operationResults)
            {
                if (result.Result.SDError == SDErrorCodes.NoError)
                    successfulCount++;
            }
            return successfulCount;
        }

        public static int GetSuccessfulCount(List<SDValidatingSettingResult> operationResults)
        {
            int successfulCount = 0;
            foreach (SDValidatingSettingResult result in operationResults)
            {
                if (result.Result.SDError == SDErrorCodes.NoError)
                    successfulCount++;
            }
            return successfulCount;
        }

        /// <summary>
        /// Overall result has precedence, if it has not succeeded then we can quit.
        /// Otherwise we check for partial successes and build an error message
        /// and if there are zero successful tasks, then leave the overall result message as it is.
        /// </summary>
        public static void CheckForOverallPartialSuccess(SDMessage overallResult, List<SDConfigurationSettingResult> operationResults, string operationDescription)
        {
            string putativeMsg = SDResources.SDCONFIG_0OFTHE1REQ_183;
            // The format receives, in order, the success count, the total, the description and the
            // current message; e.g. 2 of 3 succeeded gives "2", "3".
            var logMsg = String.Format(putativeMsg, GetSuccessfulCount(operationResults), operationResults.Count, operationDescription, overallResult.Message);
            // The trace is written whatever the outcome, while the status changes only when some
            // settings succeeded and some failed.
            if (operationResults.Count > GetSuccessfulCount(operationResults) && GetSuccessfulCount(operationResults) != 0)
            {
                {
                    overallResult.SDError = SDErrorCodes.PartialSuccess;
                    overallResult.Message = logMsg;
                }
            }
            PelnetiaLogger.LogTrace(logMsg);
        }

        // helper function for refactoring the logic used to separate failures from successes when we are
        // returning from several different *Manager.cs methods
        // this helper ended up with a lot of ref parameters because we have to overwrite
        // these arguments with every call of this helper. The argument names were retained though.
        public static void ProcessConfigurationResult(ref SDMessage overallResultStatus,
                                                     ref List<SDConfigurationSettingResult> operationResults,
                                                     List<SDConfigurationSettingResult> failedLegacyOperationResults,
                                                     string operationDescription,
                                                     List<SettingStorageConnection> processedSettings,
                                                     SDStorageConnectionSetting[] requestedSettings)
        {
            string Fmt = string.Empty, msg = string.Empty;
            foreach (SettingStorageConnection processedSetting in processedSettings)
            {
                SDConfigurationSettingResult configurationResult = null;

                SDMessage messageResult = null;
                // A failed setting overwrites the overall status, so the last failure in the list
                // is the one that ends up reported.
                if (processedSetting.IsFailed)
                {
                    if (processedSetting.LastError is PelnetiaException)
                    {
                        messageResult = (SDMessage)(PelnetiaException)processedSetting.LastError;
                    }
                    else
                    {
                        messageResult = processedSetting.LastError.ToSDMessage();
                    }

                    // Let's tell the overall result that there is at least one failure available.
                    overallResultStatus = new SDMessage { SDError = messageResult.SDError, Message = messageResult.Message };
                }
                else
                {
                    // The server password of successful settings is encrypted before their data
                    // goes into the result.
                    processedSetting.Data.MarshalClientServerCredential(processedSetting.Credential, ConfigurationModeType.EncryptServerPassword, ConfigEncryption.EncryptPassword);

                    Fmt = SDResources.SDCONFIG_THEOPERATI_184;
                    messageResult = new SDMessage();
                    messageResult.SDError = SDErrorCodes.NoError;
                    messageResult.Message = String.Format(Fmt, operationDescription, processedSetting.GetStorageSystemNameDescription());
                }

                // Add these results to our set of successful operations
                configurationResult = new SDConfigurationSettingResult(messageResult, processedSetting.Data);
                operationResults.Add(configurationResult);
            }

            int successfulLegacyOperations = 0;
            // Throws if fewer results were produced than settings were requested, for example 3
            // requested and 2 processed.
            if (requestedSettings.Length > (operationResults.Count + successfulLegacyOperations))
            {
                Fmt = SDResources.SDCONFIG_THEOPERATI_185;
                throw new Exception(string.Format(Fmt, operationDescription));
            }
            // We have succeeded in getting all the counts back. Now we need to use the data computed above to return an overall success or failure code
            // Overall result has precedence, if it has not succeeded then we can quit.
            // Otherwise we check for partial successes and build an error message
            // and if there are zero successful tasks, then leave the overall result message as it is.
            CheckForOverallPartialSuccess(overallResultStatus, operationResults, operationDescription);

            // In this case we found some failures and we need to note that in the return as well as the
            // error path.
            if (failedLegacyOperationResults != null && failedLegacyOperationResults.Count() > 0)
            {
                var fmtMsg = "{0}' of the requested settings for the operation ('{1}') failed for SnapDrive support for SAN.";
                msg = String.Format(fmtMsg, failedLegacyOperationResults.Count(), SDResources.SDCONFIG_SAVESTORAG_485);

                // Return the failure results along with the stuff we are already returning
                operationResults.AddRange(failedLegacyOperationResults);

                // The message is cleared on NoError so that a success text is not left in front of
                // the failure summary.
                if (overallResultStatus.SDError == SDErrorCodes.NoError)
                {
                    // Let's make sure the message is defined as we found errors
                    overallResultStatus.Message = string.Empty;
                }
                overallResultStatus.SDError = SDErrorCodes.PartialSuccess;
                if (string.IsNullOrEmpty(overallResultStatus.Message))
                {
                    overallResultStatus.Message = msg;
                }
                else
                {
                    overallResultStatus.Message += msg;
                }
            }
        }
    }
}
