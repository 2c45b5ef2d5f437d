/*
 * Reports host feature usage and system information to storage as EMS messages, sending each
 * feature at most once per system by keeping a bitmask of already reported features in
 * configuration. The feature overload of SendEmsMessage checks the usage-tracking switch, tests
 * the feature's bit with IsFeatureTracked, sends through UsageHelper with the bit from
 * FlagFromFeature, and records the bit with TrackFeature only after a successful send. The
 * system-info overload sends its counts on every call, with no bitmask check. GetFeatureString
 * maps features to key=value text. Both send methods log and swallow exceptions.
 */
using System;
using System.Linq;
using System.Timers;
using SMCoreContracts;
using System.ServiceModel.Channels;
using System.ServiceModel;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;


namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// All members are static; the only state shared between calls is the feature-flag bitmask read
    /// and updated through ConfigManager.
    /// </summary>
    public class UsageManager
    {
        #region Public Enum
        /// <summary>
        /// Each member's implicit value (0 for eMPIO up to 49 for IsDemo) is its bit position in
        /// the stored bitmask, so inserting, removing or reordering members would change which
        /// stored bits mean which feature; the donotuse members still hold their positions so later
        /// members keep their numbers.
        /// </summary>
        public enum Feature : int
        {
            eMPIO,
            eHostClustering,
            eVirtualization_VMWareGuestOS,
            eVirtualization_HyperVParentOS,
            eVirtualization_HyperVChildOS,
            eDataProtocol_FC,
            eDataProtocol_iSCSI_SW_MS,
            eDataProtocol_iSCSI_SW_ESX,
            eTransportProtocol_RPC_donotuse,
            eTransportProtocol_HTTP,
            eTransportProtocol_HTTPS,
            eLUN_CSV,
            eLUN_Passthrough,
            eLUN_VHD,
            eMSExchange_2003,
            eMSExchange_2007,
            eMSExchange_2010,
            eMSSQL_2005,
            eMSSQL_2008,
            eMSSharePoint_2007,
            eMSSharePoint_2010,
            eMSSharePoint_2013,
            eMSExchange_2013,
            eMSSQL_2008R2,
            eMSSQL_2012,
            eLUN_RDM,
            eLUN_VMDK,
            eAmazon_AMI,
            eONTAPFeature_SnapMirror,
            eONTAPFeature_SnapVault,
            eONTAPFeature_FlexClone,
            eONTAPFeature_SisClone,
            eWindowsServer_2003_donotuse,
            eWindowsServer_2003R2_donotuse,
            eWindowsServer_2008_donotuse,
            eWindowsServer_2008R2,
            eWindowsServer_2012,
            eWindowsServer_2012R2,
            eWindowsServerEdition_Standard,
            eWindowsServerEdition_Enterprise,
            eWindowsServerEdition_Datacenter,
            eWindowsServerEdition_Web,
            WindowsServicePack_1,
            WindowsServicePack_2,
            WindowsServicePack_3,
            eMSSQL_2014,
            eAzure_VM,
            ProvisionShare,
            IsLicensed,
            IsDemo,

        }


        #endregion Public Enum

        #region Public Methods

        /// <summary>
        /// Sends EMS message for Tracking Usage Data
        /// </summary>
        public static void SendEmsMessage(string storageName, SDStorageResource resource, Feature feature)
        {
            // A failed send leaves the bit unset, so the same feature is tried again on the next
            // call; only a true status from UsageHelper marks it as reported.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Returns before the tracked check or any send when tracking is off; the finally
                // block still logs the function end.
                if ( !ConfigManager.IsUsageTrackingSupported() )
                    return;

                //Check If this Parameter is already tracked for this system. If so Don't send the 
                //message.
                if( IsFeatureTracked(feature) )
                    return;

                //Send the request for EMS Message.
                bool status = UsageHelper.SendFeatureEmsMessage(storageName, resource, FlagFromFeature(feature));
                //Update the Config Manager with the success message
                if( status )
                    TrackFeature(feature);
            }
            catch (Exception e)
            {
                // Covers failures from the config lookups, the helper and TrackFeature; if
                // TrackFeature throws after a successful send, the bit stays unset and the feature
                // can be sent again later.
                PelnetiaLogger.LogError(e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Sends EMS message for System info
        /// </summary>
        public static void SendEmsMessage(string storageName, SDStorageResource resource, int storageConnectionCount, int clusterNodeCount, int eseriescount = 0, int flashraycount = 0)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Unlike the feature overload, nothing is recorded here, so every call that passes
                // this check sends a message; eseriescount and flashraycount default to 0 when
                // omitted.
                if (!ConfigManager.IsUsageTrackingSupported())
                    return;

                //Send the request for EMS Message.
                UsageHelper.SendSystemInfoEmsMessage(
                    storageName, resource, storageConnectionCount, clusterNodeCount, eseriescount, flashraycount);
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

        public static string GetFeatureString(Feature feature)
        {
            switch (feature)
            {
                // Reached by every member without its own case, such as eMSSQL_2012 giving
                // "eMSSQL_2012=unsupported", and by out-of-range casts, where ToString yields the
                // number, e.g. "99=unsupported".
                default:
                    return feature.ToString() + "=unsupported";
                case Feature.eMPIO:
                    return "MPIO=on";
                case Feature.eHostClustering:
                    return "Clustered=on";
                case Feature.eVirtualization_VMWareGuestOS:
                    return "Guest=VMWare";
                case Feature.eVirtualization_HyperVParentOS:
                    return "HyperVParent=on";
                case Feature.eVirtualization_HyperVChildOS:
                    return "Guest=HyperV";
                case Feature.eDataProtocol_FC:
                    return "SAN=FC";
                case Feature.eDataProtocol_iSCSI_SW_MS:
                    return "SAN=iSCSI";
                case Feature.eDataProtocol_iSCSI_SW_ESX:
                    return "SAN=iSCSI_VM";
                case Feature.eTransportProtocol_HTTP :
                    return "http=on";
                case Feature.eTransportProtocol_HTTPS :
                    return "https=on";
                case Feature.eLUN_CSV :
                    return "CSV=on";
                case Feature.eLUN_VHD :
                    return "VHD=on";
                case Feature.eLUN_RDM :
                    return "RDM=on";
                case Feature.eLUN_VMDK :
                    return "VMDK=on";
                case Feature.eAmazon_AMI:
                    return  "Cloud=Amazon";
                case Feature.eONTAPFeature_SnapMirror:
                    return "SnapMirror=on";
                case Feature.eONTAPFeature_SnapVault:
                    return "SnapVault=on";
                case Feature.eONTAPFeature_FlexClone:
                    return "FlexClone=on";
                case Feature.eONTAPFeature_SisClone:
                    return "SisClone=on";
                case Feature.eWindowsServer_2008R2:
                    return "Server=2008R2";
                case Feature.eWindowsServer_2012:
                    return "Server=2012";
                case Feature.eWindowsServer_2012R2:
                    return "Server=2012R2";
                case Feature.eWindowsServerEdition_Standard:
                    return "Edition=Standard";
                case Feature.eWindowsServerEdition_Enterprise:
                    return "Edition=Enterprise";
                case Feature.eWindowsServerEdition_Datacenter:
                    return "Edition=DataCenter";
                case Feature.eWindowsServerEdition_Web:
                    return "Edition=Web";
                case Feature.WindowsServicePack_1 :
                    return "ServicePack=SP1";
                case Feature.WindowsServicePack_2 :
                    return "ServicePack=SP2";
                case Feature.WindowsServicePack_3 :
                    return "ServicePack=SP3";
                case Feature.eAzure_VM :
                    return "Cloud=Azure";
                case Feature.ProvisionShare:
                    return "CIFS=provisioned";
                
            }
        }

        #endregion Public Methods

        /// <summary>
        /// This function is used to compute the flag from the feature enum.
        /// </summary>
        internal static long FlagFromFeature(Feature feature)
        {
            long val = 1;
            // Shifts 1 left by the member's value: eMPIO (0) gives 1, eHostClustering (1) gives 2,
            // eLUN_CSV (11) gives 2048. A long shift uses only the low six bits of the count, so
            // this stays a distinct bit only while member values are below 64.
            long flag = val << (int)feature;
            return flag;
        }

        /// <summary>
        /// Function to checks if the data is tracked or not
        /// </summary>
        public static bool IsFeatureTracked(Feature feature)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                long flag = FlagFromFeature(feature);
                // The stored value is a bitmask with one bit per reported feature, as produced by
                // FlagFromFeature.
                long featureFlags = ConfigManager.GetConfigSettingFeatureFlag();
                // True only when this feature's bit is set: with stored flags 2049 (eMPIO plus
                // eLUN_CSV), checking eLUN_CSV (2048) gives true, while eHostClustering (2) gives
                // 2049 & 2 = 0, so false.
                if ((featureFlags & flag) == flag)
                    return true;

                return false;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
                // Reporting true on error makes SendEmsMessage treat the feature as already sent
                // and skip it, so a failed config read suppresses sending instead of causing
                // repeated sends.
                return true;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Function to Track Features.
        /// When SendEmsMessage is called and succeeds then TrackFeature is invoked.
        /// </summary>
        public static bool TrackFeature(Feature feature)
        {
            long flag = FlagFromFeature(feature);
            // Passes only this feature's single bit to the config layer and returns its result;
            // exceptions are not caught here, so they reach the caller, which in SendEmsMessage is
            // the surrounding catch.
            bool status = ConfigManager.UpdateConfigSettingFeatureFlag(flag);
            return status;
        }

    }
}
