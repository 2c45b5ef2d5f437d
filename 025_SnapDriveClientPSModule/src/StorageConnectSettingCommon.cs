namespace SnapDrive.Client.PSModule
{
    using System;
    using System.Security;
    using SMCoreContracts;
    using SnapDrive.Resources;
    using SnapDrive.Pelnetia.Common.Configuration;
    using SnapDrive.Pelnetia.Common.Infrastructure;

    /// <summary>
    /// Base class of storage connection cmdlets
    /// </summary>
    public class StorageConnectSettingCommon
    {
        /// <summary>
        /// Writes the configuration settings used in the cmdlet
        /// </summary>
        /// <param name="cmd">SdCmdlet object to use to write messages</param>
        /// <param name="callerMsg">Message to show for identification</param>
        /// <param name="settings">Array of storage connection settings</param>
        /// <param name="showObject">Indicates to show the main object of the setting in Verbose (true) or Debug mode (false)</param>
        public static void WriteConnectSettings(SdCmdlet cmd, string callerMsg, SDConfigurationStorageConnectionSetting[] settings, bool showObject)
        {
            int settingCount = 0;
            // The caller message goes to verbose output whether or not any settings exist.
            cmd.WriteVerbose(callerMsg);

            // Write debug ouput
            cmd.WriteDebug(callerMsg + ":");
            cmd.WriteDebug(string.Format(" ParameterSet:     {0}", cmd.ParameterSetName));

            // Write out content of array if present
            if (settings != null && 0 < settings.Length)
            {
                // Log count in array
                settingCount = settings.Length;
            }

            cmd.WriteDebug(string.Format(" Setting Count:    {0}", settingCount));

            // A null or empty array stops here after logging a count of zero, so the loop never
            // sees null.
            if (0 >= settingCount)
            {
                return;
            }

            foreach (SDConfigurationStorageConnectionSetting setting in settings)
            {
                // Each setting gets its credential unmarshalled and is written individually.
                StorageConnectSettingCommon.WriteConnectSetting(cmd, setting, showObject);
            }
        }

        /// <summary>
        /// Writes the configuration setting used in the cmdlet
        /// </summary>
        /// <param name="cmd">SdCmdlet object to use to write messages</param>
        /// <param name="setting">storage connection setting</param>
        /// <param name="showObject">Indicates to show the main object of the setting in Verbose (true) or Debug mode (false)</param>
        public static void WriteConnectSetting(SdCmdlet cmd, SDConfigurationStorageConnectionSetting setting, bool showObject)
        {
            // Need to convert the response
            // It's actually the byte array of encrypted string (password) 
            // in the client.
            setting.UnmarshalClientServerCredential(ConfigEncryption.DecryptPassword);

            // Used to strip leading and trailing backslashes from the user name in debug output,
            // such as one left after an empty domain.
            char[] charsToTrim = { '\\' };
            string tempUserName = string.Empty;
            SecureString tempPassword = new SecureString();

            // Null credential parts fall back to an empty user name and an empty SecureString so
            // the logging below cannot throw.
            if (null != setting.Credential)
            {
                if (!string.IsNullOrEmpty(setting.Credential.UserName))
                {
                    tempUserName = setting.Credential.UserName;
                }

                if (null != setting.Credential.Password)
                {
                    tempPassword = setting.Credential.Password;
                }
            }

            // A default setting has no name to show, so only the flag is logged; named settings
            // log their name instead.
            if (setting.DefaultSetting)
            {
                cmd.WriteDebug(string.Format(" setting.DefaultSetting:      {0}", setting.DefaultSetting));
            }
            else
            {
                cmd.WriteDebug(string.Format(" setting.Name:                {0}", setting.Name));
            }

            cmd.WriteDebug(string.Format(" setting.Port:                {0}", setting.Port));
            cmd.WriteDebug(string.Format(" setting.Protocol:            {0}", setting.Protocol));
            cmd.WriteDebug(string.Format(" setting.Timeout:             {0}", setting.Timeout));
            // Only the user name is logged; the password is never written.
            cmd.WriteDebug(string.Format(" setting.Credential.UserName: {0}", tempUserName.Trim(charsToTrim)));
            cmd.WriteDebug(string.Format(" setting.NetworkUserName:     {0}", setting.UserName));
            cmd.WriteDebug(string.Format(" setting.PreferredIpAddress: {0}", setting.PreferredIpAddress));
            cmd.WriteDebug(string.Format(" setting.StorageSystemOSType: {0}", setting.StorageSystemOSType));
            cmd.WriteDebug(string.Format(" setting.StorageSystemOSVersion: {0}", setting.StorageSystemOSVersion));

            if (null != setting.NetworkResourceId)
            {
                cmd.WriteDebug(string.Format("setting.NetworkResource:     {0}", setting.NetworkResourceId));
            }

            cmd.WriteDebug(string.Empty);

            // Without showObject the setting goes to debug output only and no object is emitted.
            if (!showObject)
            {
                return;
            }

            if (null != setting.NetworkResourceId)
            {
                cmd.WriteVerbose(string.Empty);
                cmd.WriteVerbose(string.Format(SDResources.STORAGEC_SETTINGSNE_116, setting.NetworkResourceId));
                cmd.WriteVerbose(string.Empty);
            }

            // Default settings are emitted as the base type with only credential, port, protocol
            // and timeout; named settings also carry name, preferred IP and OS details.
            if (setting.DefaultSetting)
            {
                SDStorageConnectionSettingBase settingBase = new SDStorageConnectionSettingBase();
                settingBase.Credential = setting.Credential;
                settingBase.Port = setting.Port;
                settingBase.Protocol = setting.Protocol;
                settingBase.Timeout = setting.Timeout;

                cmd.WriteObject(settingBase);
            }
            else
            {
                SDStorageConnectionSetting old = new SDStorageConnectionSetting();
                old.Credential = setting.Credential;
                old.Port = setting.Port;
                old.Protocol = setting.Protocol;
                old.Timeout = setting.Timeout;
                old.Name = setting.Name;
                old.PreferredIpAddress = setting.PreferredIpAddress;
                old.StorageSystemOSType = setting.StorageSystemOSType;
                old.StorageSystemOSVersion = setting.StorageSystemOSVersion;

                cmd.WriteObject(old);
            }
        }

        /// <summary>
        /// Writes the processed configuration settings
        /// </summary>
        /// <param name="cmd">SdCmdlet object to use to write messages</param>
        /// <param name="overallResult">object indicating overall result of operation</param>
        /// <param name="resultSettings">array of result settings</param>
        /// <param name="ShowWarning">Indicates if should show the Warnings when no response</param>
        /// <returns>true if resultSettings has valid values, false otherwise</returns>
        public static bool WriteProcessedSettings(SdCmdlet cmd, SDMessage overallResult, SDConfigurationSettingResult[] resultSettings, bool ShowWarning = true)
        {
            // Counts results whose status is not SUCCESS; it is only logged and does not affect
            // the return value.
            int failed = 0;

            // if overall result is missing, return
            if (null == overallResult)
            {
                cmd.WriteWarning(SDResources.STORAGEC_OVERALLRES_117);
                // Without an overall result nothing can be judged, so the method warns and returns
                // false.
                return false;
            }

            // get status description and english message
            SDAPIErrors status = (SDAPIErrors)overallResult.SDError;
            string sOverallStatusDesc = status.GetSDErrorCodeMessage(); 
            string sOverallResultDesc = string.IsNullOrEmpty(overallResult.Message) ? SDResources.STORAGEC_MISSINGRES_118 : overallResult.Message;

            // debug
            cmd.WriteDebug(string.Format("Response processed configuration settings:"));
            cmd.WriteDebug(string.Format(" Overall Result:{0}", sOverallResultDesc));
            cmd.WriteDebug(string.Format(" Overall Status:{0}", sOverallStatusDesc));

            // at this point, if resultSettings is null, just return
            if (null == resultSettings)
            {
                // Success with no per-setting results is unexpected and gets a warning; a failure
                // with none is only logged.
                if (overallResult.SDError == (int)SDAPIErrors.SDAPI_SUCCESS)
                {
                    cmd.WriteWarning(SDResources.STORAGEC_UNEXPECTED_119);
                }else
                {
                    cmd.WriteDebug("Response does not contain result settings.");
                }
                return false;
            }

            foreach (SDConfigurationSettingResult configurationSettingResult in resultSettings)
            {
                // must have overall result and its status
                if (null == configurationSettingResult.StorageConnectionSetting ||
                    null == configurationSettingResult.Result)
                {
                    // Incomplete entries are skipped and not counted as failed, so "out of" can
                    // exceed the real failures shown.
                    cmd.WriteWarning(SDResources.STORAGEC_UNEXPECTED_120);
                    continue;
                }

                // get each result
                string sStorageSystemDesc = configurationSettingResult.StorageConnectionSetting.GetStorageSystemNameDescription();
                status = (SDAPIErrors)configurationSettingResult.Result.SDError; 

                // ShowWarning lets callers suppress the empty-message warning; the placeholder
                // text below is used either way.
                if ( ShowWarning && string.IsNullOrEmpty(configurationSettingResult.Result.Message))
                {
                    cmd.WriteWarning(SDResources.STORAGEC_NULLOREMPT_121);
                }

                // get status description and english message
                sOverallStatusDesc = status.GetSDErrorCodeMessage(); 
                sOverallResultDesc = string.IsNullOrEmpty(configurationSettingResult.Result.Message) ? SDResources.STORAGEC_WARNINGNUL_122 : configurationSettingResult.Result.Message; // safety check just in case

                // debug
                cmd.WriteDebug(string.Format(@" "));
                cmd.WriteDebug(string.Format("    Setting for {0}", sStorageSystemDesc));
                cmd.WriteDebug(string.Format("      Setting Result:{0}", sOverallResultDesc));
                cmd.WriteDebug(string.Format("      Setting Status:{0}", sOverallStatusDesc));

                // count the falures
                if (status != SDAPIErrors.SDAPI_SUCCESS)
                {
                    failed++;
                }
            }

            // write up final result
            cmd.WriteDebug(string.Format("    Failed settings {0} out of {1}", failed, resultSettings.Length));
            // True means per-setting results were present, even if some of them failed.
            return true;
        }
    }
}
