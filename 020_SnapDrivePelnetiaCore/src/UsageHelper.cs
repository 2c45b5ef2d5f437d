#define EMS

namespace SnapDrive.Pelnetia.Core
{
    using System;
    using System.Reflection;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Configuration;
    using SMCoreContracts;
    using System.ServiceModel;
    using System.Collections.Generic;
    using System.Management;
    using SnapDrive.Pelnetia.Common.Infrastructure.CloudAPI;

    public class UsageHelper
    {
        const string EVENT_SOURCE_NAME = "SnapDrive";
        const string EVENT_CATEGORY_USAGE = "USAGE";

        private static String emsSysInfoDescription;
        public static String EmsSystemInfoDescription { get { return emsSysInfoDescription; } }

        static object lockObject = new object();

        static String _snapDriveVersion = string.Empty;

        private static String SnapDriveVersion
        {
            get
            {
                if (!String.IsNullOrEmpty(_snapDriveVersion))
                    return _snapDriveVersion;

                _snapDriveVersion = GetSnapDriveVersion();
                return _snapDriveVersion;
            }
            set { _snapDriveVersion = value; }
        }

        static List<string> featureList;

        public static List<string> FeatureList
        {
            get { return featureList; }
            set { featureList = value; }
        }

        public enum EventId
        {
            SystemInfo = 1000,
            FeatureUsage = 1001,
            CloudInfo = 1002,
            Startup = 1003
        }

        // see http://tools.ietf.org/html/rfc3164 for EMS log level definitions
        private enum EventLogLevel
        {
            Emergency = 0,
            Alert = 1,
            Critical = 2,
            Error = 3,
            Warning = 4,
            Notice = 5,
            Info = 6,
            Debug = 7
        }

        public static bool SendFeatureEmsMessage(
            string storageName,
            SDStorageResource resource,
            Int64 featureFlag)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                Int64 configSettingFlags = ConfigManager.GetConfigSettingFeatureFlag();
                Int64 totalFeatureFlags = (configSettingFlags | featureFlag);
                String eventDesc = String.Format("FEATURE_FLAG: {0}", totalFeatureFlags);
                bool result = SendInfoLevelEmsMessage(storageName,
                    resource,
                    UsageHelper.EventId.FeatureUsage,
                    eventDesc);
                if (result)
                    PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, 19, 120, eventDesc);
                return result;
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

        // Returns the tracked feature bits; featureStrings receives the names of the tracked features
        public static Int64 BuildFeatureBits(out List<string> featureStrings)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                String OSVersion = Environment.OSVersion.ToString();
                Int64 features = 0;
                featureStrings = new List<string>();
                featureStrings.Add("windowsversion=" + WmiHelper.GetWindowsVersion(Environment.MachineName).ToString());
                featureStrings.Add("DataMining=tbd");

                // First - WINDOWS VERSION
                if (WmiHelper.IsWS2012R2(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eWindowsServer_2012R2);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eWindowsServer_2012R2));
                }
                else if (WmiHelper.IsWS2008R2(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eWindowsServer_2008R2);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eWindowsServer_2008R2));
                }
                else if (WmiHelper.IsWS2012(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eWindowsServer_2012);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eWindowsServer_2012));
                }

                // then CLOUD
                var cloudType = SnapDrive.Pelnetia.Common.Infrastructure.CloudAPI.CloudFactory.Instance.CurrentCloud;
                if (CloudFactory.SupportedClouds.eNones == cloudType)
                {
                    PelnetiaLogger.LogTrace("not running on a cloud");
                }
                else if (CloudFactory.SupportedClouds.eMicrosoft == cloudType)
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eAzure_VM);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eAzure_VM));
                }
                else if (CloudFactory.SupportedClouds.eAmazon == cloudType)
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eAmazon_AMI);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eAmazon_AMI));
                }

                // then virtualization
                bool isESXGuest = RegistryManager.IsESXSettingsEnabled();
                if (isESXGuest)
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eVirtualization_VMWareGuestOS);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eVirtualization_VMWareGuestOS));
                }

                bool isHyperVParentBit = UsageManager.IsFeatureTracked(UsageManager.Feature.eVirtualization_HyperVParentOS);
                if (isHyperVParentBit)
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eVirtualization_HyperVParentOS);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eVirtualization_HyperVParentOS));
                }

                // then Ontap Feature
                bool isProvisionShare = UsageManager.IsFeatureTracked(UsageManager.Feature.ProvisionShare);
                if (isProvisionShare)
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.ProvisionShare);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.ProvisionShare));
                }

                // then windows server edition
                if (WmiHelper.IsEnterpriseEdition(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eWindowsServerEdition_Enterprise);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eWindowsServerEdition_Enterprise));
                }
                else if (WmiHelper.IsStandardEdition(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eWindowsServerEdition_Standard);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eWindowsServerEdition_Standard));
                }
                else if (WmiHelper.IsDataCenterEdition(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eWindowsServerEdition_Datacenter);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eWindowsServerEdition_Datacenter));
                }

                // then service pack
                if (WmiHelper.IsSP1(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.WindowsServicePack_1);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.WindowsServicePack_1));
                }
                else if (WmiHelper.IsSP2(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.WindowsServicePack_2);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.WindowsServicePack_2));
                }
                else if (WmiHelper.IsSP3(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.WindowsServicePack_3);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.WindowsServicePack_3));
                }

                if (isSnapMirror())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eONTAPFeature_SnapMirror);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eONTAPFeature_SnapMirror));
                }

                if (isSnapVault())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eONTAPFeature_SnapVault);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eONTAPFeature_SnapVault));
                }

                if (isFlexClone())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eONTAPFeature_FlexClone);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eONTAPFeature_FlexClone));
                }

                if (isSisClone())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eONTAPFeature_SisClone);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eONTAPFeature_SisClone));
                }

                // find the provider that discovers the LUN related features
                IFeatureDiscoveryStrategy provider = FeatureDiscoveryProviderFactory.GetFeatureDiscoveryProvider(Environment.MachineName);

                // host clustering
                string clusterName = "";
                List<string> clusterNodes = new List<string>();
                ClusterHelper clusterHelperObject = new ClusterHelper();
                bool isClusterSystem = clusterHelperObject.IsClusterSystem(out clusterName, out clusterNodes);

                if (isClusterSystem)
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eHostClustering);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eHostClustering));

                    // LUNCSV - only checked on a cluster
                    if (provider.isCSV(Environment.MachineName))
                    {
                        features |= UsageManager.FlagFromFeature(UsageManager.Feature.eLUN_CSV);
                        featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eLUN_CSV));
                    }
                 }

                // FC
                if (provider.isFibreChannel(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eDataProtocol_FC);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eDataProtocol_FC));
                }

                // Microsoft MPIO
                if (provider.isMPIO())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eMPIO);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eMPIO));
                }

                // guest OS
                if (provider.isVMWareGuest())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eVirtualization_VMWareGuestOS);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eVirtualization_VMWareGuestOS));
                }
                if (provider.isHyperVGuest())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eVirtualization_HyperVChildOS);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eVirtualization_HyperVChildOS));
                }

                // iSCSI - Microsoft initiator
                if (provider.isISCSI_Microsoft(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eDataProtocol_iSCSI_SW_MS);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eDataProtocol_iSCSI_SW_MS));
                }

                // http
                if (provider.isHttp())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eTransportProtocol_HTTP);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eTransportProtocol_HTTP));
                }

                // https
                if (provider.isHttpS())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eTransportProtocol_HTTPS);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eTransportProtocol_HTTPS));
                }

                // pass through
                if (provider.isPassThru())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eLUN_Passthrough);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eLUN_Passthrough));
                }

                // VHD
                if (provider.isVHD())
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eLUN_VHD);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eLUN_VHD));
                }

                // RDM
                if (provider.isRDM(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eLUN_RDM);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eLUN_RDM));
                }

                // VMDK
                if (provider.isVMDK(Environment.MachineName))
                {
                    features |= UsageManager.FlagFromFeature(UsageManager.Feature.eLUN_VMDK);
                    featureStrings.Add(UsageManager.GetFeatureString(UsageManager.Feature.eLUN_VMDK));
                }

                PelnetiaLogger.LogInfo("bits : " + features);

                // fill in the data mining value with the final bits
                featureStrings[1] = "DataMining=" + features.ToString();

                return features;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static bool isSnapMirror()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                bool features = UsageManager.IsFeatureTracked(UsageManager.Feature.eONTAPFeature_SnapMirror);
                return features;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return false;
        }

        public static bool isSnapVault()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                bool features = UsageManager.IsFeatureTracked(UsageManager.Feature.eONTAPFeature_SnapVault);
                return features;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return false;
        }

        public static bool isFlexClone()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                bool features = UsageManager.IsFeatureTracked(UsageManager.Feature.eONTAPFeature_FlexClone);
                return features;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return false;
        }

        public static bool isSisClone()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                bool features = UsageManager.IsFeatureTracked(UsageManager.Feature.eONTAPFeature_SisClone);
                return features;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return false;
        }

        public static void SendSystemInfoEmsMessage(
            string storageName,
            SDStorageResource resource,
            int storageConnectionCount,
            int clusterNodeCount,
            int eseriescount,
            int flashraycount)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                string connectedClient = "SDWClient";

                if (null != ServiceSecurityContext.Current)
                {
                    connectedClient = ServiceSecurityContext.Current.PrimaryIdentity.Name;
                }

                List<string> featureStrings = null;
                emsSysInfoDescription = String.Format(
                    "SDW8_SYSINFO;FEATURE_FLAG={0};Cluster_Nodes={1};Storage_Connections={2};Client={3};Eseries={4};Flashray={5}",
                     BuildFeatureBits(out featureStrings), clusterNodeCount, storageConnectionCount, connectedClient, eseriescount, flashraycount);

#if EMS
                SendInfoLevelEmsMessage(storageName, resource, UsageHelper.EventId.SystemInfo, emsSysInfoDescription);
#endif
                FeatureList = featureStrings;
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, 19, 120, emsSysInfoDescription);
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

        public static void SendStartupEMSMessage(string storageName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
#if EMS
                SendInfoLevelEmsMessage(storageName, null, UsageHelper.EventId.Startup, "startup");
#endif
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, 1, 100, "startup");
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

        public static void SendCloudEMSMessage(string storageName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                string cloudInfo = CloudFactory.Instance.FetchCloudInfo();
                if (String.IsNullOrEmpty(cloudInfo))
                {
                    PelnetiaLogger.LogTrace("not running on a cloud");
                    return;
                }

#if EMS
                SendInfoLevelEmsMessage(storageName, null, UsageHelper.EventId.CloudInfo, cloudInfo);
#endif
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information, 21, 123, cloudInfo);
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

        private static bool SendInfoLevelEmsMessage(
            string storageSystemTargetName,
            SDStorageResource resource,
            UsageHelper.EventId eventID,
            string eventDescription)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A target (name or resource) and a description are required
                if ((String.IsNullOrEmpty(storageSystemTargetName) && (null == resource))
                    || String.IsNullOrEmpty(eventDescription))
                {
                    PelnetiaLogger.LogTrace("Send EMS message - storage name, resource or event description not specified.");
                    return false;
                }

                lock (lockObject)
                {
                    SDAdminSendAutosupportRequest emsAutosupportRequest = new SDAdminSendAutosupportRequest();
                    emsAutosupportRequest.StorageResource = resource;
                    emsAutosupportRequest.StorageSystemName = storageSystemTargetName;

                    emsAutosupportRequest.AutosupportMessage = new AutosupportMessage();
                    emsAutosupportRequest.AutosupportMessage.AppVersion = GetSnapDriveVersion();
                    emsAutosupportRequest.AutosupportMessage.Category = EVENT_CATEGORY_USAGE;
                    emsAutosupportRequest.AutosupportMessage.EventDesc = eventDescription;
                    emsAutosupportRequest.AutosupportMessage.EventID = (Int32)eventID;
                    emsAutosupportRequest.AutosupportMessage.EventSource = EVENT_SOURCE_NAME;
                    emsAutosupportRequest.AutosupportMessage.LogLevel = (UInt32)EventLogLevel.Info;
                    emsAutosupportRequest.AutosupportMessage.MessageGenerated = false;

                    SDAdminSendAutosupportResponse emsAutosupportResponse = EmsAutosupportManager.SendEmsAutosupport(emsAutosupportRequest);
                    if ((null == emsAutosupportResponse) || (null == emsAutosupportResponse.Message))
                    {
                        PelnetiaLogger.LogError(string.Format("ERROR: Send usage tracking EMS message to {0} failed.", storageSystemTargetName));
                        return false;
                    }

                    if (emsAutosupportResponse.Message.SDError != 0)
                    {
                        String error = String.Format("ERROR: Send usage tracking EMS message to {0} failed. Response: ", storageSystemTargetName);
                        error += emsAutosupportResponse.Message.Message;
                        PelnetiaLogger.LogError(error);
                        return false;
                    }
                }
                PelnetiaLogger.LogTrace(string.Format("INFO: Sent usage tracking EMS message to {0}.", storageSystemTargetName));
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

        private static String GetSnapDriveVersion()
        {
            String defaultVersion = "8.0.0.0";

            try
            {
                PelnetiaLogger.LogBeginFunction();
                Assembly curAssembly = Assembly.GetExecutingAssembly();
                if ((curAssembly != null) && (curAssembly.GetName() != null))
                {
                    Version version = curAssembly.GetName().Version;
                    if (version != null)
                    {
                        if (1 == version.Major)
                        {
                            return defaultVersion;
                        }

                        return String.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.MinorRevision);
                    }
                }

                return defaultVersion;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
                return defaultVersion;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
