using System;
using System.Linq;
using System.ServiceModel;
using SMCoreContracts;

namespace SnapDrive.Proxy
{
    public static class SdProxyFactory
    {
        /// <summary>
        /// Local names resolve to the fixed local install port; any other name is looked up through
        /// ProxyHelper.GetRemoteRegistryPortNumber. The comparison ignores case. A null server name
        /// throws before any lookup happens.
        /// </summary>
        public static int GetInstallPort(string snapdriveServer)
        {
            if ((snapdriveServer.ToLower() == "localhost") || (snapdriveServer.ToLower() == Environment.MachineName.ToLower()))
            {
                return ProxyHelper.LocalInstallPort;
            }

            return ProxyHelper.GetRemoteRegistryPortNumber(snapdriveServer);
        }

        #region snapshot operation Proxy
        /// <summary>
        /// API to get snapshot proxy - SDSnapshot_v1_1
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <param name="endpoint">Endpoint URL, URL string should only be passed in case of unit-test projects</param>
        /// <returns>Snapshot Service Proxy wrapper object</returns>
        public static SdChannel<SDSnapshot_v1_1Channel> GetSnapshotProxy(string host = "localhost", int port = 808, string endpoint = EndpointUrls.snapshotUrl)
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                endpoint = EndpointUrls.snapshotUrl;
            }

            var snapshotRemoteURL = string.Format(endpoint, host, GetInstallPort(host));
            // The returned channel is already open. The caller owns it and should Dispose it when
            // done.
            SdChannel<SDSnapshot_v1_1Channel> channel = new SdChannel<SDSnapshot_v1_1Channel>(snapshotRemoteURL);
            return channel;
        }
        #endregion

        #region discovery operation Proxy
        /// <summary>
        /// API to get discovery proxy - SDDiscovery_v10
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <param name="endpoint">Endpoint URL, URL string should only be passed in case of unit-test projects</param>
        /// <returns>Discovery Service Proxy wrapper object</returns>
        public static SdChannel<SDDiscovery_v10Channel> GetDiscoveryProxy(string host = "localhost", int port = 808, string endpoint = EndpointUrls.discoveryUrl)
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                endpoint = EndpointUrls.discoveryUrl;
            }

            var discoveryURL = string.Format(endpoint, host, GetInstallPort(host));
            SdChannel<SDDiscovery_v10Channel> channel = new SdChannel<SDDiscovery_v10Channel>(discoveryURL);
            return channel;
        }
        #endregion

        #region Configuration operation Proxy
        /// <summary>
        /// API to get configuration proxy - SDConfiguraiton
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <returns>Configuraiton Service Proxy wrapper object</returns>
        public static SdChannel<SDConfiguraitonChannel> GetConfigurationProxy(string host = "localhost", int port = 808)
        {
            var configurationURL = string.Format(EndpointUrls.configurationUrl, host, GetInstallPort(host));
            SdChannel<SDConfiguraitonChannel> channel = new SdChannel<SDConfiguraitonChannel>(configurationURL);
            return channel;
        }

        /// <summary>
        /// API to get configuration proxy - GetConfigurationProxyByUrl
        /// </summary>
        /// <param name="endPointURL">EndPointURL</param>
        /// <returns>Configuraiton Service Proxy wrapper object</returns>
        public static SdChannel<SDConfiguraitonChannel> GetConfigurationProxyByUrl(string endPointURL)
        {
            SdChannel<SDConfiguraitonChannel> channel = new SdChannel<SDConfiguraitonChannel>(endPointURL);
            return channel;
        }
        #endregion

        #region Virtualization operation proxy
        /// <summary>
        /// API to get virtual machine management proxy - IVirtualMachineManagement
        /// </summary>
        /// <param name="host">Host</param>
        /// <param name="port">Port</param>
        /// <returns>IVirtualMachine Service Proxy wrapper object</returns>
        public static SdChannel<IVirtualMachineManagementChannel> GetVirtualizationProxy(string host = "localhost", int port = 808)
        {
            var virtualManagementURL = string.Format(EndpointUrls.virtualizationUrl, host, port);
            SdChannel<IVirtualMachineManagementChannel> channel = new SdChannel<IVirtualMachineManagementChannel>(virtualManagementURL);
            return channel;
        }
        #endregion

        #region StorageResolution operation Proxy
        /// <summary>
        /// API to get storage resolution proxy - SDStorageResolution
        /// </summary>
        /// <param name="host">Host</param>
        /// <param name="port">Port</param>
        /// <returns>StorageResolution Service Proxy wrapper object</returns>
        public static SdChannel<SDStorageResolutionChannel> GetStorageResolutionProxy(string host = "localhost", int port = 808)
        {
            var storageResolutionUrl = string.Format(EndpointUrls.storageResolutionUrl, host, GetInstallPort(host));
            SdChannel<SDStorageResolutionChannel> channel = new SdChannel<SDStorageResolutionChannel>(storageResolutionUrl);
            return channel;
        }
        #endregion

        #region Shadow Copy
        /// <summary>
        /// API to get client side proxy Shadow Copy Management
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <returns>Shadow Copy Management Server Proxy wrapper object</returns>
        public static SdChannel<SDCIFSShadowCopyManagementChannel> GetShadowCopyManagementProxy(string host = "localhost", int port = 808)
        {
            var shadowCopyManagmentURL = string.Format(EndpointUrls.shadowCopyManagementUrl, host, GetInstallPort(host));
            SdChannel<SDCIFSShadowCopyManagementChannel> channel = new SdChannel<SDCIFSShadowCopyManagementChannel>(shadowCopyManagmentURL);
            return channel;
        }
        #endregion

        #region Provisioning Management
        /// <summary>
        /// API to Provisioning Proxy - SDProvisioningManagement
        /// </summary>
        /// <param name="host">host name</param>
        /// <param name="port">port number</param>
        /// <returns>Provisioning Service Proxy wrapper object</returns>
        public static SdChannel<SDProvisioningManagementChannel> GetProvisioningManagementProxy(string host = "localhost", int port = 808)
        {
            var provisioningManagementUrl = string.Format(EndpointUrls.provisioningManagementUrl, host, GetInstallPort(host));
            SdChannel<SDProvisioningManagementChannel> channel = new SdChannel<SDProvisioningManagementChannel>(provisioningManagementUrl);
            return channel;
        }
        #endregion

        #region SDSnapRemote_v1_3

        /// <summary>
        /// API to get snapshot remote proxy - SDSnapRemote_v1_3
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <param name="endpoint">Endpoint URL, URL string should only be passed in case of unit-test projects</param>
        /// <returns>Snapshot Remote Service Proxy wrapper object</returns>  
        public static SdChannel<SDSnapRemote_v1_3Channel> GetSnapRemoteProxy(string host = "localhost", int port = 808, string endpoint = EndpointUrls.snapshotRemoteUrl)
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                endpoint = EndpointUrls.snapshotRemoteUrl;
            }

            var snapshotRemoteURL = string.Format(endpoint, host, GetInstallPort(host));
            SdChannel<SDSnapRemote_v1_3Channel> channel = new SdChannel<SDSnapRemote_v1_3Channel>(snapshotRemoteURL);
            return channel;
        }
        #endregion

        #region Admin
        /// <summary>
        /// API to get admin proxy - SDAdmin_v10
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <param name="endpoint">Endpoint URL, URL string should only be passed in case of unit-test projects</param>
        /// <returns>Admin Server Proxy wrapper object</returns> 
        public static SdChannel<SDAdmin_v10Channel> GetAdminProxy(string host = "localhost", int port = 808, string endpoint = EndpointUrls.admintUrl)
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                endpoint = EndpointUrls.admintUrl;
            }

            var sdAdminUrl = string.Format(endpoint, host, GetInstallPort(host));
            SdChannel<SDAdmin_v10Channel> channel = new SdChannel<SDAdmin_v10Channel>(sdAdminUrl);
            return channel;
        }

        /// <summary>
        /// API to get admin information proxy - SDAdmin
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <returns>Admin Information Server Proxy wrapper object</returns>
        public static SdChannel<SDAdminChannel> GetSDAdminInfoProxy(string host = "localhost", int port = 808)
        {
            var sdAdminURLInfo = string.Format(EndpointUrls.admintUrlInfo, host, GetInstallPort(host));
            SdChannel<SDAdminChannel> channel = new SdChannel<SDAdminChannel>(sdAdminURLInfo);
            return channel;
        }   
        #endregion

        #region SnapshotOperations
        /// <summary>
        /// SnapshotProxy
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static SDSnapshot_v1_1Proxy GetSdSnapshotProxy(string host = "localhost", int port = 808)
        {
            return new SDSnapshot_v1_1Proxy(host, GetInstallPort(host));
        }
        #endregion

        #region DiscoveryOperations
        /// <summary>
        /// DiscoveryProxy
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static SDDiscovery_v10Proxy GetSdDiscoveryProxy(string host = "localhost", int port = 808)
        {

            return new SDDiscovery_v10Proxy(host, GetInstallPort(host));
        }
        #endregion

        #region SnapRemoteOperations
        /// <summary>
        /// SnapRemoteProxy
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static SDSnapRemote_v1_3Proxy GetSdSnapRemoteProxy(string host = "localhost", int port = 808)
        {
            return new SDSnapRemote_v1_3Proxy(host, GetInstallPort(host));
        }
        #endregion

        #region Debug system operation Proxy
        /// <summary>
        /// API to get debug system proxy - SDDebugSystem
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <returns>Debug System Service Proxy wrapper object</returns>
        public static SdChannel<SDDebugSystemChannel> GetSDDebugSystemProxy(string host = "localhost", int port = 808)
        {
            var debugSystemUrl = string.Format("net.tcp://{0}:{1}/SnapDrive/DebugSystem", host, GetInstallPort(host));
            SdChannel<SDDebugSystemChannel> channel = new SdChannel<SDDebugSystemChannel>(debugSystemUrl);
            return channel;
        }
        #endregion

        #region AdminOperations
        /// <summary>
        /// AdminProxy
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static SDAdmin_v1_0Proxy GetSDAdminProxy(string host = "localhost", int port = 808)
        {
            return new SDAdmin_v1_0Proxy(host, GetInstallPort(host));
        }
        #endregion

        #region GetIscsiManagementProxy

        /// <summary>
        /// Get the proxy for the IScsiManagement Service.
        /// </summary>
        /// <param name="host">The SnapDrive server the channel should be established to.</param>
        /// <param name="port">The port number of the SnapDrive server endpoint.</param>
        /// <returns>The requested proxy.</returns>
        public static SdChannel<IiSCSIManagementChannel> GetIscsiManagementProxy(string host = "localhost", int port = 808)
        {
            var iScsiManagmentURL = string.Format(EndpointUrls.iscsiManagementUrl, host, GetInstallPort(host));
            SdChannel<IiSCSIManagementChannel> channel = new SdChannel<IiSCSIManagementChannel>(iScsiManagmentURL);
            return channel;
        }

        #endregion

        #region GetFCPManagementProxy
        /// <summary>
        /// Get the proxy for the IFcpManagement Service.
        /// </summary>
        /// <param name="host">The SnapDrive server the channel should be established to.</param>
        /// <param name="port">The port number of the SnapDrive server endpoint.</param>
        /// <returns>The requested proxy.</returns>
        public static SdChannel<IFCPManagementChannel> GetFcpManagementProxy(string host = "localhost", int port = 808)
        {
            var FCPManagementURL = string.Format(EndpointUrls.fcpManagementUrl, host, GetInstallPort(host));
            SdChannel<IFCPManagementChannel> channel = new SdChannel<IFCPManagementChannel>(FCPManagementURL);
            return channel;
        }

        #endregion

        #region GetSDPortSetManagementProxy
        /// <summary>
        /// Get the proxy for the SDPortSet reservation management Service.
        /// </summary>
        /// <param name="host">The SnapDrive server the channel should be established to.</param>
        /// <param name="port">The port number of the SnapDrive server endpoint.</param>
        /// <returns>The requested proxy.</returns>
        public static SdChannel<SDPortSetManangementChannel> GetSDPortSetManagementProxy(string host = "localhost", int port = 808)
        {
            var FCPManagementURL = string.Format("net.tcp://{0}:{1}/SnapDrive/PortSetManagement", host, GetInstallPort(host));
            SdChannel<SDPortSetManangementChannel> channel = new SdChannel<SDPortSetManangementChannel>(FCPManagementURL);
            return channel;
        }
        #endregion

        #region GetSDProvision_v1_1_Proxy V1.1

        /// <summary>
        /// Get the proxy for the SDProvision_v1_1.
        /// </summary>
        /// <param name="host">The SnapDrive server the channel should be established to.</param>
        /// <param name="port">The port number of the SnapDrive server endpoint.</param>
        /// <returns>The requested proxy.</returns>
        public static SdChannel<SDProvision_v1_1Channel> GetSDProvision_v1_1_Proxy(string host = "localhost", int port = 808)
        {
            var provisioningMangementURL = string.Format("net.tcp://{0}:{1}/SnapDrive/Provisioning", host, GetInstallPort(host));
            SdChannel<SDProvision_v1_1Channel> channel = new SdChannel<SDProvision_v1_1Channel>(provisioningMangementURL);
            return channel;
        }

        #endregion

        #region GetSDPlugInProxy

        /// <summary>
        /// Get the proxy for the SDPlugIn Management Service.
        /// </summary>
        /// <param name="host">The SnapDrive server the channel should be established to.</param>
        /// <param name="port">The port number of the SnapDrive server endpoint.</param>
        /// <returns>The requested proxy.</returns>
        public static SdChannel<SDPlugInChannel> GetSDPlugInProxy(string host = "localhost", int port = 808)
        {

            var SDPLUGINURL = string.Format(EndpointUrls.SdPlugIn, host, GetInstallPort(host));
            SdChannel<SDPlugInChannel> channel = new SdChannel<SDPlugInChannel>(SDPLUGINURL);
            return channel;
        }

        #endregion

        #region GetSDManagementProxy

        /// <summary>
        /// Get the proxy for the SDManagement Service.
        /// </summary>
        /// <param name="host">The SnapDrive server the channel should be established to.</param>
        /// <param name="port">The port number of the SnapDrive server endpoint.</param>
        /// <returns>The requested proxy.</returns>
        public static SdChannel<SDManagement_Channel> GetSDManagementProxy(string host = "localhost", int port = 808)
        {
            var ManagementUrl = string.Format(EndpointUrls.adminManagement, host, GetInstallPort(host));
            SdChannel<SDManagement_Channel> channel = new SdChannel<SDManagement_Channel>(ManagementUrl);
            return channel;
        }

        #endregion

        #region GetSDIgGroupProxy

        /// <summary>
        /// Get the proxy for the SDIgroup Service.
        /// </summary>
        /// <param name="host">The SnapDrive server the channel should be established to.</param>
        /// <param name="port">The port number of the SnapDrive server endpoint.</param>
        /// <returns>The requested proxy.</returns>
        public static SdChannel<SDIgroup_Channel> GetSDIgroupProxy(string host = "localhost", int port = 808)
        {
            var sdURL = string.Format(EndpointUrls.igroupManagement, host, GetInstallPort(host));
            SdChannel<SDIgroup_Channel> channel = new SdChannel<SDIgroup_Channel>(sdURL);
            return channel;
        }

        #endregion

        #region GetLunManagementProxy

        /// <summary>
        /// Get the proxy for the SDLun Service.
        /// </summary>
        /// <param name="host">The SnapDrive server the channel should be established to.</param>
        /// <param name="port">The port number of the SnapDrive server endpoint.</param>
        /// <returns>The requested proxy.</returns>
        public static SdChannel<SDLun_Channel> GetSDLunManagementProxy(string host = "localhost", int port = 808)
        {
            var sdURL = string.Format(EndpointUrls.lunManagement, host, GetInstallPort(host));
            SdChannel<SDLun_Channel> channel = new SdChannel<SDLun_Channel>(sdURL);
            return channel;
        }

        #endregion

        #region VSSSupport
        /// <summary>
        /// API to get client side VSS Support 
        /// </summary>
        /// <remarks>
        /// We always expect the SnapDrive VSS provider to be receiving events
        /// from the server hence we pass the callback object while creating the
        /// proxy here
        /// </remarks>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <returns>VSS Support Service Proxy wrapper object</returns>
        public static SdChannel<IVSSSupportChannel> GetVssSupportProxy(IVSSBackupEventsConsumer eventSink, string host = "localhost", int port = 808)
        {
            var sdURL = string.Format(EndpointUrls.vssSupport, host, port);
            SdChannel<IVSSSupportChannel> channel = new SdChannel<IVSSSupportChannel>(sdURL, new InstanceContext(eventSink));
            return channel;
        }

        /// <summary>
        /// Returns a proxy to the VSS support service on the local machine at the default port.
        /// </summary>
        /// <returns>VSS Support Service Proxy wrapper object</returns>
        /// <remarks>We always expect the SnapDrive VSS provider to be receiving events from the server hence we pass the callback object while creating the proxy here</remarks>
        public static SdChannel<IVSSSupportChannel> GetVssSupportProxyEx(IVSSBackupEventsConsumer eventSink)
        {
            // Always connects to the local machine on port 808, with no registry lookup.
            SdChannel<IVSSSupportChannel> channel = GetVssSupportProxy(eventSink, "localhost", 808);
            return channel;
        }

        #endregion

        #region VMWareManagement
        /// <summary>
        /// API to get VMWare Management Proxy - VMWareManagement
        /// </summary>
        /// <param name="host">Host</param>
        /// <param name="port">Port</param>
        /// <returns>VMWareManagement Service Proxy wrapper object</returns>
        public static SdChannel<VMWareManagementChannel> GetVMWareManagementProxy(string host = "localhost", int port = 808)
        {
            var VMWareManagementURL = string.Format(EndpointUrls.vmwareManagement, host, GetInstallPort(host));
            SdChannel<VMWareManagementChannel> channel = new SdChannel<VMWareManagementChannel>(VMWareManagementURL);
            return channel;
        }
        #endregion

        #region CloneSplit
        /// <summary>
        /// API to get clonesplit proxy - SDCloneSplit_v10
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <returns>CloneSplit Service Proxy wrapper object</returns>
        public static SdChannel<SDCloneSplit_v10Channel> GetSDCloneSplitProxy(string host = "localhost", int port = 808, string URL = EndpointUrls.cloneSplitUrl)
        {

            var cloneSplitURL = string.Format(URL, host, GetInstallPort(host));
            SdChannel<SDCloneSplit_v10Channel> channel = new SdChannel<SDCloneSplit_v10Channel>(cloneSplitURL);
            return channel;
        }
        #endregion

        #region SALSnapshot Management operation Proxy
        /// <summary>
        /// API to get SAL Snapshot management proxy
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <returns>SAL Snapshot Management Service Proxy wrapper object</returns>
        public static SdChannel<SALSnapshotManagementChannel> GetSALSnapshotManagementProxy(string host = "localhost", int port = 808)
        {
            var salSnapshotUrl = string.Format(EndpointUrls.salSnapshotURL, host, GetInstallPort(host));
            SdChannel<SALSnapshotManagementChannel> channel = new SdChannel<SALSnapshotManagementChannel>(salSnapshotUrl);
            return channel;
        }
        #endregion

        #region Alua operations proxy
        /// <summary>
        /// API to get adapter proxy - Alua Management
        /// </summary>
        /// <param name="host">SnapDrive service host</param>
        /// <param name="port">SnapDrive service port</param>
        /// <returns>Alua Management Service Proxy wrapper object</returns>
        public static SdChannel<SDAluaManagementChannel> GetSDAluaManagementProxy(string host = "localhost", int port = 808)
        {
            var aluaManagementUrl = string.Format(EndpointUrls.aluaManagementUrl, host, GetInstallPort(host));
            SdChannel<SDAluaManagementChannel> channel = new SdChannel<SDAluaManagementChannel>(aluaManagementUrl);
            return channel;
        }
        #endregion
    }
}
