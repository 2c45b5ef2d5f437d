using SnapDrive.Pelnetia.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    public class ConfigManager
    {
        #region Fields

        /// <summary> app setting key to find usage support ignore flag </summary> 
        private static readonly String CONFIG_SETTING_KEY_USAGE_SUPPORT = "SDUsageSupport";

        /// <summary> app setting key to find feature usage reporting flag </summary> 
        private static readonly String CONFIG_SETTING_KEY_USAGE_FEATURE = "SDUsageFeatureFlag";

        /// <summary> app setting key to find MaxRetryFileExist </summary> 
        private static readonly String CONFIG_SETTING_KEY_MAXRETRY = "MaxRetryFileExist";

        /// <summary> app setting key to find RetryIntervalSecond </summary> 
        private static readonly String CONFIG_SETTING_KEY_RETRY_INTERVAL = "RetryIntervalSecond";

        /// <summary> app setting key to find Ignore-Locks flag </summary> 
        private static readonly String CONFIG_SETTING_KEY_IGNORELOCKS = "Ignore-Locks";

        /// <summary> app setting key to find InheritSpaceGuarantee flag </summary> 
        private static readonly String CONFIG_SETTING_KEY_INHERITSPACEGUARANTEE = "InheritSpaceGuarantee";

        /// <summary> app setting key to find SupportInConsistentSnapshots flag </summary> 
        private static readonly String CONFIG_SETTING_KEY_ENABLE_INCONSISTENT_SNAPSHOTS = "SupportInConsistentSnapshots";

        /// <summary> app setting key to find AsyncRescanDisks flag </summary> 
        private static readonly String CONFIG_SETTING_KEY_ASYNC_RESCAN_DISKS = "AsyncRescanDisks";

        private static readonly String CONFIG_SETTING_KEY_MAXRETRY_SNAPMIRROR = "MaxRetrySnapMirrorHistory";
        /// <summary> app setting key to find RetryIntervalSecondSnapMirrorHistory </summary> 
        private static readonly String CONFIG_SETTING_KEY_RETRY_INTERVAL_SNAPMIRROR = "RetryIntervalSecondSnapMirrorHistory";

        /// <summary> app setting key to find MaxCloneLevelDepth </summary> 
        private static readonly String CONFIG_SETTING_KEY_MAXCLONEDEPTH = "MaxDepthCloneLevel";

        /// <summary> app setting key to find VdsMaxRetryFileExist </summary> 
        private static readonly String CONFIG_SETTING_KEY_VDS_MAXRETRY = "VdsMaxRetryFileExist";

        /// <summary> app setting key to find VdsRetryIntervalSecond </summary> 
        private static readonly String CONFIG_SETTING_KEY_VDS_RETRY_INTERVAL = "VdsRetryIntervalSecond";

        /// <summary> app setting key to find VdsTimeout </summary> 
        private static readonly String CONFIG_SETTING_KEY_VDS_TIMEOUT = "VdsTimeout";

        /// <summary> app setting key to find feature to check particular file has restored after restore or not </summary> 
        private static readonly String CONFIG_SETTING_CHECK_FILE_RESTORE = "checkfilerestore";


        /// <summary> app setting key to find MaxRetryDiskExist </summary> 
        private static readonly String CONFIG_SETTING_KEY_DISK_MAXRETRY = "MaxRetryDiskExist";

        /// <summary> app setting key to find DiskRetryIntervalSecond </summary> 
        private static readonly String CONFIG_SETTING_KEY_DISK_RETRY_INTERVAL = "DiskRetryIntervalSecond";

        /// <summary> app setting key to find DiskOnlineIntervalSecond </summary> 
        private static readonly String CONFIG_SETTING_KEY_DISK_ONLINE_INTERVAL = "DiskOnlineIntervalSecond";

        /// <summary> app setting key to find IscsiMaxRetryExist </summary> 
        private static readonly String CONFIG_SETTING_KEY_ISCSI_MAXRETRY = "IscsiMaxRetryExist";

        /// <summary> app setting key to find IscsiRetryIntervalSecond </summary> 
        private static readonly String CONFIG_SETTING_KEY_ISCSI_RETRY_INTERVAL = "IscsiRetryIntervalSecond";

        /// <summary> app setting key to find feature to set threshold size until untill tider will be used, after that copy will be performed </summary> 
        private static readonly String CONFIG_SETTING_KEY_SISCLONE_MIN_SIZE_IN_MB = "SisCloneMinSizeInMB";

        /// <summary> app setting key to find if restore is to be performed using Robocopy/xcopy and snapresotre </summary> 
        private static readonly String CONFIG_SETTING_KEY_FILECOPY_RESTORE = "FileCopyRestore";

        private static readonly String CONFIG_SETTING_KEY_EMSTIMER_CLOUD_MILLI = "CloudTimerIntervalSecond";
        private static readonly String CONFIG_SETTING_KEY_EMSWAIT_CLOUD_MILLI = "CloudTimerWaitSecond";
        private static readonly String CONFIG_SETTING_KEY_EMSTIMER_FEATURES_MILLI = "FeaturesTimerIntervalSecond";
        private static readonly String CONFIG_SETTING_KEY_EMSWAIT_FEATURES_MILLI = "FeaturesTimerWaitSecond";
        private static readonly String CONFIG_SETTING_KEY_EMSWAIT_STARTUP_MILLI = "StartupTimerWaitSecond";
        private static readonly String CONFIG_SETTING_KEY_EMSRETRY_STARTUP_MILLI = "StartupTimerRETRYSecond";
        private static readonly String CONFIG_SETTING_KEY_EMSRETRY_FEATURE_MILLI = "FeaturesTimerRETRYSecond";

        private static readonly String MOUNT_SVM_THROTTLE = "mountsvmthrottle";

        private static readonly String MOUNT_VOL_THROTTLE = "mountvolumethrottle";

        private static readonly String CONFIG_SETTING_KEY_CREATEFILE_SLEEP_INTERVAL = "CreateFileSleepIntervalMillisecond";

        /// <summary> app setting key to find the retry count for checking whether a disk is online </summary> 
        private static readonly String CONFIG_SETTING_KEY_CHECK_DISK_ONLINE_RETRY_COUNT = "CheckDiskOnlineRetryCount";

        #endregion // Fields

        #region APIs

        /// <summary>
        /// Determine whether to ignore usage reporting status
        /// </summary>
        public static bool IsUsageTrackingSupported()
        {
            // Usage tracking is on by default, whether the key is missing, unreadable or holds any
            // value other than "0".
            bool bUsageReporting = true;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_USAGE_SUPPORT];
                if (String.IsNullOrEmpty(setting))
                    return bUsageReporting;

                // Only the value "0" turns usage tracking off. Any other text, including "false",
                // leaves it on.
                if (String.Compare(setting, "0", true) == 0)
                    return false;


                // use defaults on failure
                return bUsageReporting;
            }
            catch (ConfigurationErrorsException e)
            {
                PelnetiaLogger.LogError(e);
                return bUsageReporting;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
                return bUsageReporting;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Get the Feature Usage Flag from the configuration file.
        /// </summary>
        /// <returns>FeatureFlag as a long</returns>
        public static long GetConfigSettingFeatureFlag()
        {
            // 0 means no feature bits are set. It is returned for a missing key, an unparsable
            // value, or a read failure.
            long flag = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_USAGE_FEATURE];
                if (String.IsNullOrEmpty(setting))
                {
                    PelnetiaLogger.LogTrace("INFO: Feature flag config setting not found.");
                    return flag;
                }

                // Parse as a long
                if (Int64.TryParse(setting, out flag))
                    return flag;

                PelnetiaLogger.LogError("ERROR: Could not parse feature flag config setting");
                return flag;
            }
            catch (ConfigurationErrorsException e)
            {
                PelnetiaLogger.LogError(e);
                return flag;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
                return flag;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Update the Feature Usage flag in the configuration file.
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static bool UpdateConfigSettingFeatureFlag(long flag)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Open the configuration file
                System.Configuration.Configuration cfg = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                if (cfg == null)
                {
                    PelnetiaLogger.LogError("Error: Could not open config file to update feature usage flag setting.");
                    return false;
                }

                // Get the AppSettings section
                AppSettingsSection appSection = cfg.AppSettings;
                if (appSection == null)
                {
                    PelnetiaLogger.LogError("Error: Config file AppSettings is null.");
                    return false;
                }

                // Update the flag with the new value
                long configFlag = ConfigManager.GetConfigSettingFeatureFlag();
                // The stored flag is a bitmask and only ever gains bits here; OR-ing with the
                // current value keeps bits set by earlier calls. For example, stored 5 (0101) and
                // flag 2 (0010) give 7, while flag 4 gives 5 again and nothing is written.
                long updatedFlag = configFlag | flag;
                // When every requested bit is already present, the file is left untouched and the
                // call still reports success.
                if (updatedFlag == configFlag)
                    return true;

                // Remove the old setting
                if (System.Configuration.ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_USAGE_FEATURE] != null)
                    appSection.Settings.Remove(CONFIG_SETTING_KEY_USAGE_FEATURE);

                // Add the updated flag
                appSection.Settings.Add(CONFIG_SETTING_KEY_USAGE_FEATURE, updatedFlag.ToString());

                // Save the configuration file
                cfg.Save(ConfigurationSaveMode.Modified);

                // Commit the updated value
                ConfigurationManager.RefreshSection("appSettings");

                return true;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }



        /// <summary>
        /// Gets maximum retry count for file existence from config file
        /// </summary>
        /// <returns>Maximum retry count</returns>
        public static long GetConfigSettingMaxRetryFileExist()
        {
            //default 10
            long maxRetryFileExist = 10;
            // The value is used as parsed, so 0 or a negative count is passed through unchanged.
            long parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_MAXRETRY];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Maximum retry file existence config setting not found.");
                    return maxRetryFileExist;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int64.TryParse(setting, out parsedValue))
                {
                    maxRetryFileExist = parsedValue;
                    return maxRetryFileExist;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse Maximum retry file existence config setting");
                return maxRetryFileExist;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxRetryFileExist;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxRetryFileExist;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets Retry Delay from config file
        /// </summary>
        /// <returns>Retry delay</returns>
        public static int GetConfigSettingRetryInterval()
        {
            //default 1000
            int retryIntervalSecond = 1000;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_RETRY_INTERVAL];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Retry interval config setting not found.");
                    return retryIntervalSecond;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // Convert seconds to milliseconds
                    retryIntervalSecond = parsedValue * 1000;
                    return retryIntervalSecond;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse Retry interval config setting");
                return retryIntervalSecond;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return retryIntervalSecond;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return retryIntervalSecond;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Determine whether to ignore locks or not
        /// </summary>
        public static bool GetIgnoreLocksFlag()
        {
            // Locks are ignored by default. Only a case-insensitive "false" turns this off; any
            // other value keeps it on.
            bool ignoreLocks = true;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_IGNORELOCKS];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Ignore-Locks flag not found.");
                    return ignoreLocks;
                }

                // The comparison ignores case, so "FALSE" and "False" both match.
                if (String.Compare(setting, "false", true) == 0)
                {
                    ignoreLocks = false;
                }
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
            }
            finally
            {
                // Runs on every path, including exceptions, so the log always records the value
                // that is returned.
                Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("Return Ignore-Locks as " + (ignoreLocks ? "true" : "false"));
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
            return ignoreLocks;
        }

        /// <summary>
        /// Determine whether to InheritSpaceGuarantee or not
        /// </summary>
        public static bool GetInheritSpaceGuarantee()
        {
            // This is the opposite of GetIgnoreLocksFlag: it defaults to false, and only a
            // case-insensitive "true" enables it.
            bool inheritSpaceGuarantee = false;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_INHERITSPACEGUARANTEE];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: InheritSpaceGuarantee flag not found.");
                    return inheritSpaceGuarantee;
                }

                if (String.Compare(setting, "true", true) == 0)
                {
                    inheritSpaceGuarantee = true;
                }
            }
            catch (ConfigurationErrorsException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("Return InheritSpaceGuarantee as " + (inheritSpaceGuarantee ? "true" : "false"));
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
            return inheritSpaceGuarantee;
        }

        /// <summary>
        /// Flag to tell the SDW that it should support snapshots
        /// that are not application-consistent.
        /// This option is false by default.
        /// By default, SDW will attempt to flush VSS writers before restoring
        /// a lun or restoring a snapshot that contains SnapDrive generated LUNs.
        /// </summary>
        /// <returns></returns>
        public static bool GetSupportInConsistentSnapshotsFlag()
        {
            // Only a case-insensitive "true" enables this. Values such as "1" or "yes" leave it
            // false.
            bool inConSnpsht = false;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_ENABLE_INCONSISTENT_SNAPSHOTS];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: SupportInConsistentSnapshots flag not found.");
                    return inConSnpsht;
                }

                if (String.Compare(setting, "true", true) == 0)
                {
                    inConSnpsht = true;
                }
            }
            catch (ConfigurationErrorsException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("Return SupportInConsistentSnapshots as " + (inConSnpsht ? "true" : "false"));
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
            return inConSnpsht;
        }

        /// <summary>
        /// Determine whether to enable Async calls or not
        /// </summary>
        public static bool GetAsyncRescanDisksFlag()
        {
            // Only a case-insensitive "true" enables asynchronous rescans; any other value leaves
            // them off.
            bool asyncRescan = false;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_ASYNC_RESCAN_DISKS];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Rescan Disks flag not found.");
                    return asyncRescan;
                }

                if (String.Compare(setting, "true", true) == 0)
                {
                    asyncRescan = true;
                }
            }
            catch (ConfigurationErrorsException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("Return Rescan Disks as " + (asyncRescan ? "true" : "false"));
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
            return asyncRescan;
        }

        /// <summary>
        /// Gets Snap Mirror History maximum retry count from config file
        /// </summary>
        /// <returns>Maximum SnapMirrorHistory retry count</returns>
        public static int GetConfigSettingMaxRetrySnapMirrorHistory()
        {
            //default 300
            int maxRetryFileExist = 300;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_MAXRETRY_SNAPMIRROR];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Maximum retry snapmirror history config setting not found.");
                    return maxRetryFileExist;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // A count is taken as given; the default is 300 attempts.
                    maxRetryFileExist = parsedValue;
                    return maxRetryFileExist;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse Maximum retry snapmirror history config setting");
                return maxRetryFileExist;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxRetryFileExist;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxRetryFileExist;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets Snap Mirror History Retry Delay from config file
        /// </summary>
        /// <returns>Snap Mirror History Retry delay</returns>
        public static int GetConfigSettingRetryIntervalSnapMirrorHistory()
        {
            //default 1
            int retryIntervalSecond = 1;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_RETRY_INTERVAL_SNAPMIRROR];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO:Retry interval snapmirror history config setting not found.");
                    return retryIntervalSecond;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // Unlike the other interval getters, this value is returned as configured, in
                    // seconds, with no conversion to milliseconds.
                    retryIntervalSecond = parsedValue;
                    return retryIntervalSecond;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse retry interval snapmirror history config setting");
                return retryIntervalSecond;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return retryIntervalSecond;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return retryIntervalSecond;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// value for maximum allowed clone depth
        /// </summary>
        /// <returns></returns>
        public static int GetConfigSettingMaxCloneLevelDepth()
        {
            //default  20
            int maxCloneDepth = 20;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_MAXCLONEDEPTH];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Maximum clone level depth checking config setting not found.");
                    return maxCloneDepth;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // There is no range check, so 0 or a negative depth is returned as configured.
                    maxCloneDepth = parsedValue;
                    return maxCloneDepth;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse Maximum clone level depth checking  config setting");
                return maxCloneDepth;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxCloneDepth;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxCloneDepth;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Gets VDS maximum retry count for file existence from config file
        /// </summary>
        /// <returns>Maximum retry count</returns>
        public static long GetConfigSettingVdsMaxRetryFileExist()
        {
            //default 60
            long maxRetryFileExist = 60;
            // The VDS count defaults to 60 attempts, separate from the general file-existence
            // count of 10.
            long parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_VDS_MAXRETRY];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: VDS Maximum retry file existence config setting not found.");
                    return maxRetryFileExist;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int64.TryParse(setting, out parsedValue))
                {
                    maxRetryFileExist = parsedValue;
                    return maxRetryFileExist;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse VDS Maximum retry file existence config setting");
                return maxRetryFileExist;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxRetryFileExist;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxRetryFileExist;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Value of VDS retry interval
        /// </summary>
        /// <returns>Retry delay</returns>
        public static int GetConfigSettingVdsRetryInterval()
        {
            //default 2 seconds
            int retryIntervalSecond = 2000;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_VDS_RETRY_INTERVAL];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: VDS Retry interval config setting not found.");
                    return retryIntervalSecond;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // Convert seconds to milliseconds
                    retryIntervalSecond = parsedValue * 1000;
                    return retryIntervalSecond;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse VDS Retry interval config setting");
                return retryIntervalSecond;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return retryIntervalSecond;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return retryIntervalSecond;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Value for VDS timeout
        /// </summary>
        /// <returns></returns>
        public static int GetConfigSettingVdsTimeout()
        {
            //default 5 min
            int vdsTimeout = 300000;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_VDS_TIMEOUT];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: VDS timeout config setting not found.");
                    return vdsTimeout;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // Convert seconds to milliseconds
                    vdsTimeout = parsedValue * 1000;
                    return vdsTimeout;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse VDS timeout config setting");
                return vdsTimeout;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return vdsTimeout;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return vdsTimeout;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Get file restoration related setting
        /// </summary>
        /// <returns></returns>
        public static bool CheckForFileRestore()
        {
            bool bCheckForFileRestore = true;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_CHECK_FILE_RESTORE];
                if (String.IsNullOrEmpty(setting))
                {
                    return bCheckForFileRestore;
                }

                // As with usage support, only "0" disables the post-restore file check.
                if (String.Compare(setting, "0", true) == 0)
                    return false;


                // use defaults on failure
                return bCheckForFileRestore;
            }
            catch (Exception)
            {
                // use defaults on exception
                return bCheckForFileRestore;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets maximum retry count for disk existence from config file
        /// </summary>
        /// <returns>Maximum retry count</returns>
        public static long GetConfigSettingMaxRetryDiskExist()
        {
            //default 30
            long maxRetryDiskExist = 30;
            // Defaults to 30 attempts when the key is missing or unparsable.
            long parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_DISK_MAXRETRY];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Maximum retry disk existence config setting not found.");
                    return maxRetryDiskExist;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int64.TryParse(setting, out parsedValue))
                {
                    maxRetryDiskExist = parsedValue;
                    return maxRetryDiskExist;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse Maximum retry disk existence config setting");
                return maxRetryDiskExist;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxRetryDiskExist;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return maxRetryDiskExist;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns milliseconds, from a setting given in seconds. The default of 10000 equals 10 s.
        /// </summary>
        public static int GetConfigSettingDiskRetryInterval()
        {
            //default 10 seconds
            int retryIntervalSecond = 10000;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_DISK_RETRY_INTERVAL];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Disk retry interval config setting not found.");
                    return retryIntervalSecond;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // Convert seconds to milliseconds
                    retryIntervalSecond = parsedValue * 1000;
                    return retryIntervalSecond;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse Disk retry interval config setting");
                return retryIntervalSecond;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return retryIntervalSecond;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return retryIntervalSecond;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns milliseconds, from a setting given in seconds. The default of 1000 equals 1 s,
        /// and a setting of 2 gives 2000.
        /// </summary>
        public static int GetConfigSettingOnlineDiskInterval()
        {
            //default 1 seconds
            int onlineIntervalMicoseconds = 1000;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_DISK_ONLINE_INTERVAL];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Disk online interval config setting not found.");
                    return onlineIntervalMicoseconds;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    onlineIntervalMicoseconds = parsedValue * 1000;
                    return onlineIntervalMicoseconds;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse Disk online interval config setting");
                return onlineIntervalMicoseconds;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return onlineIntervalMicoseconds;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return onlineIntervalMicoseconds;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets Retry count iSCSI service restart
        /// </summary>
        /// <returns>Maximum retry count</returns>
        public static long GetConfigSettingIscsiMaxRetryFileExist()
        {
            //default 10 count
            long IscsiMaxRetry = 10;
            // Defaults to 10 attempts when the key is missing or unparsable.
            long parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_ISCSI_MAXRETRY];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: iSCSI Maximum retry config setting not found.");
                    return IscsiMaxRetry;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int64.TryParse(setting, out parsedValue))
                {
                    IscsiMaxRetry = parsedValue;
                    return IscsiMaxRetry;
                }
                else
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse iSCSI Maximum retry config setting");
                    return IscsiMaxRetry;
                }
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return IscsiMaxRetry;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return IscsiMaxRetry;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets Retry value of iSCSI service restart
        /// </summary>
        /// <returns>Retry Value</returns>
        public static int GetConfigSettingIscsiRetryInterval()
        {
            //default 6 seconds
            int iScsiRetryInterval = 6000;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_ISCSI_RETRY_INTERVAL];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: iSCSI Retry interval config setting not found.");
                    return iScsiRetryInterval;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // Convert seconds to milliseconds
                    iScsiRetryInterval = parsedValue * 1000;
                    return iScsiRetryInterval;
                }
                else
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse iSCSI Retry interval config setting");
                    return iScsiRetryInterval;
                }
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return iScsiRetryInterval;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return iScsiRetryInterval;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Minimum size in bytes for Sis-Clone
        /// </summary>
        /// <returns></returns>
        public static int GetConfigSettingSisCloneMinimumSize()
        {
            //default 4MB
            int siMinimumSize = 4194304;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_SISCLONE_MIN_SIZE_IN_MB];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Sis-Clone Minimum size config setting not found.");
                    return siMinimumSize;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // Convert from MB to Bytes 
                    siMinimumSize = parsedValue * 1048576;
                    return siMinimumSize;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse Sis-Clone Minimum size config setting");
                return siMinimumSize;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return siMinimumSize;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return siMinimumSize;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Determine whether to ignore FileCopyRestore or not
        /// </summary>
        public static bool GetFileCopyRestoreFlag()
        {
            // Off by default. Only a case-insensitive "true" turns file-copy restore on.
            bool fileCopyRestore = false;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_FILECOPY_RESTORE];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: FileCopyRestore flag not found.");
                    return fileCopyRestore;
                }

                if (String.Compare(setting, "true", true) == 0)
                {
                    fileCopyRestore = true;
                }
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("Return FileCopyRestore as " + (fileCopyRestore ? "true" : "false"));
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
            return fileCopyRestore;
        }

        /// <summary>
        /// Gets EMS Timer Intervals from the config file.  Return defaults if we can't read it.
        /// </summary>
        /// <param name="startupWait"></param>
        /// <param name="featureWait"></param>
        /// <param name="featureInterval"></param>
        /// <param name="cloudWait"></param>
        /// <param name="cloudInterval"></param>
        /// <param name="retryStart"></param>
        /// <param name="retryFeature"></param>
        /// <returns></returns>
        public static void GetEMSTimerIntervals(out int startupWait, out int featureWait, out int featureInterval, out int cloudWait, out int cloudInterval, out int retryStart, out int retryFeature)
        {
            //defaults:
            //60000 = 1 minute
            //300000 = 5 minutes
            //604800000 = 1 week
            //600000 = 10 minutes
            //86400000 = 1 day
            //300000 = 5 minutes
            //3600000 = 1 hour
            int startupWaitD = 60000;
            // 5 minutes before the first feature report.
            int featureWaitD = 300000;
            // 7 days between feature reports (604,800,000 ms), which still fits in an int.
            int featureIntervalD = 604800000;
            // 10 minutes before the first cloud report.
            int cloudWaitD = 600000;
            // 1 day between cloud reports.
            int cloudIntervalD = 86400000;
            // 5 minutes between startup retries.
            int retryStartD = 300000;
            // 1 hour between feature-report retries.
            int retryFeatureD = 3600000;
            // Every out parameter is assigned before the try so all seven hold a usable value even
            // if reading the configuration throws partway through.
            startupWait = startupWaitD;
            featureWait = featureWaitD;
            featureInterval = featureIntervalD;
            cloudWait = cloudWaitD;
            cloudInterval = cloudIntervalD;
            retryStart = retryStartD;
            retryFeature = retryFeatureD;

            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                //Technically we can use TryParse, but what if it returns failure 1/2 way thru this process.  Then get rediculous defaults.
                //Having bad values sit here and taking effect 1/2 way thru the parse operation is bad.  Use temp so we commit the 
                //values only when we know they're proper to work with.
                int temp = 0;

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_EMSWAIT_STARTUP_MILLI];
                // Each key is handled on its own: a missing or non-numeric value keeps that one
                // default and does not affect the others. The values are used as given, with no
                // seconds-to-milliseconds conversion despite the key names ending in Second.
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: startup wait config setting not found.");
                }
                else
                {
                    if (Int32.TryParse(setting, out temp))
                    {
                        startupWait = temp;
                    }
                }

                setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_EMSWAIT_FEATURES_MILLI];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: feature wait config setting not found.");
                }
                else
                {
                    if (Int32.TryParse(setting, out temp))
                    {
                        featureWait = temp;
                    }
                }

                setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_EMSTIMER_FEATURES_MILLI];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: feature interval config setting not found.");
                }
                else
                {
                    if (Int32.TryParse(setting, out temp))
                    {
                        featureInterval = temp;
                    }
                }

                setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_EMSWAIT_CLOUD_MILLI];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: cloud wait config setting not found.");
                }
                else
                {
                    if (Int32.TryParse(setting, out temp))
                    {
                        cloudWait = temp;
                    }
                }

                setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_EMSTIMER_CLOUD_MILLI];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: cloud interval config setting not found.");
                }
                else
                {
                    if (Int32.TryParse(setting, out temp))
                    {
                        cloudInterval = temp;
                    }
                }

                setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_EMSRETRY_STARTUP_MILLI];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: startup retry interval config setting not found.");
                }
                else
                {
                    if (Int32.TryParse(setting, out temp))
                    {
                        retryStart = temp;
                    }
                }

                setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_EMSRETRY_FEATURE_MILLI];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: feature retry interval config setting not found.");
                }
                else
                {
                    if (Int32.TryParse(setting, out temp))
                    {
                        retryFeature = temp;
                    }
                }
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets SVM mounting throttle limit
        /// </summary>
        /// <returns></returns>
        public static int GetMountSVMThrottle()
        {
            //default 1
            int mountsvmthrottle = 1;
            // The throttle defaults to 1 when the key is missing or unparsable. A parsed value is
            // used as is, with no lower bound.
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[MOUNT_SVM_THROTTLE];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("defaulting=>1");
                    return mountsvmthrottle;
                }

                // Parse as an integer and if its not successful use default 
                if (Int32.TryParse(setting, out parsedValue))
                {
                    mountsvmthrottle = parsedValue;
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("SVM throttle configured " + mountsvmthrottle);
                    return mountsvmthrottle;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("Error:Could not parse SVM throttle value-defaulting");
                return mountsvmthrottle;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return mountsvmthrottle;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return mountsvmthrottle;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets volume mounting throttle limit
        /// </summary>
        /// <returns></returns>
        public static int GetMountVolumeThrottle()
        {
            //default 1
            int mountvolthrottle = 1;
            // The throttle defaults to 1 when the key is missing or unparsable. A parsed value is
            // used as is, with no lower bound.
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[MOUNT_VOL_THROTTLE];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("defaulting=>1");
                    return mountvolthrottle;
                }

                // Parse as an integer and if its not succesfull use default 
                if (Int32.TryParse(setting, out parsedValue))
                {
                    mountvolthrottle = parsedValue;
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("Volume throttle configured " + mountvolthrottle);
                    return mountvolthrottle;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("Error:Could not parse Volume throttle value-defaulting");
                return mountvolthrottle;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return mountvolthrottle;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return mountvolthrottle;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Unlike the other interval getters, this one takes milliseconds directly and does not
        /// multiply by 1000.
        /// </summary>
        public static int GetConfigSettingCreateFileSleepInterval()
        {
            //default 100 milliseconds
            int createFileSleepInterval = 100;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_CREATEFILE_SLEEP_INTERVAL];
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: CreateFile sleep interval config setting not found.");
                    return createFileSleepInterval;
                }

                // Parse as an integer and if its not succesfull use default value
                if (Int32.TryParse(setting, out parsedValue))
                {
                    // Milliseconds is expected as part of the configuration
                    createFileSleepInterval = parsedValue;
                    return createFileSleepInterval;
                }

                Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse CreateFile Sleep interval config setting");
                return createFileSleepInterval;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return createFileSleepInterval;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return createFileSleepInterval;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Check disk online Retry count value
        /// </summary>
        public static int GetCheckDiskOnlineRetryCount()
        {
            // Defaults to 10 attempts when the key is missing, unparsable or unreadable.
            int checkDiskOnlineRetryCount = 10;
            int parsedValue;
            try
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                // Read the value in the configuration file
                string setting = ConfigurationManager.AppSettings[CONFIG_SETTING_KEY_CHECK_DISK_ONLINE_RETRY_COUNT];
                // A missing key only logs a trace and falls through to return the default.
                if (String.IsNullOrEmpty(setting))
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogTrace("INFO: Check Disk Online Retry Count config setting not found.");
                }
                else if (Int32.TryParse(setting, out parsedValue))
                {
                    checkDiskOnlineRetryCount = parsedValue;
                    Pelnetia.Common.Logging.PelnetiaLogger.LogInfo(String.Format("Max rerty counter for check disk online is set to: {0}", checkDiskOnlineRetryCount));
                    return checkDiskOnlineRetryCount;
                }
                else
                {
                    Pelnetia.Common.Logging.PelnetiaLogger.LogError("ERROR: Could not parse Check Disk Online Retry Count config setting, defaulting to 10 retry");
                    return checkDiskOnlineRetryCount;
                }
                return checkDiskOnlineRetryCount;
            }
            catch (ConfigurationErrorsException e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return checkDiskOnlineRetryCount;
            }
            catch (Exception e)
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogError(e);
                return checkDiskOnlineRetryCount;
            }
            finally
            {
                Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion // APIs
    }
}
