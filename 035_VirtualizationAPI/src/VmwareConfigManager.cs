/*
 * Reads two retry settings for RDM file-existence checks from the application's appSettings. Each
 * getter falls back to a fixed default when the key is missing or empty, when the value is not a
 * whole number, or when reading the configuration throws.
 */
using System;
using System.Configuration;
using VirtualizationAPI.util;

namespace VirtualizationAPI
{
    public class VmwareConfigManager
    {
        private static readonly string CONFIG_SETTING_KEY_RDM_MAXRETRY = "RdmMaxRetryFileExist";
        private static readonly string CONFIG_SETTING_KEY_RDM_RETRY_INTERVAL = "RdmRetryIntervalSecond";
        

        /// <summary>
        /// Returns the configured retry count unchanged, with 25 as the default; for example "40"
        /// yields 40 and "abc" yields 25.
        /// </summary>
        public static int GetConfigSettingRdmMaxRetryFileExist()
        {
            int maxRetry = 25;
            try
            {
                // The AppSettings indexer returns null for an absent key, which the following
                // check handles the same as an empty value.
                string value = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_RDM_MAXRETRY];
                if (string.IsNullOrEmpty(value))
                {
                    return maxRetry;
                }

                // If the value in app.config is invalid then the default value will be returned
                int configValue = 29;
                if (Int32.TryParse(value, out configValue))
                {
                    return configValue;
                }
                else
                {
                    return maxRetry;
                }

            }
            catch (ConfigurationErrorsException ex)
            {
                return maxRetry;
            }
            catch (Exception ex)
            {
                return maxRetry;
            }
        }

        /// <summary>
        /// Returns milliseconds. The setting holds whole seconds and is multiplied by 1000, so "45"
        /// gives 45000, and the default 30000 equals 30 seconds.
        /// </summary>
        public static int GetConfigSettingRdmRetryInterval()
        {
            int retryInterval = 30000;
            try
            {
                string value = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_RDM_RETRY_INTERVAL];
                if (string.IsNullOrEmpty(value))
                {
                    return retryInterval;
                }

                // If the value in app.config is invalid then the default value will be returned
                int configValue = 30;
                if (Int32.TryParse(value, out configValue))
                {
                    configValue = configValue * 1000;
                    return configValue;
                }
                else
                {
                    return retryInterval;
                }
            }
            catch (ConfigurationErrorsException ex)
            {
                return retryInterval;
            }
            catch (Exception ex)
            {
                return retryInterval;
            }
        }

    }
}
