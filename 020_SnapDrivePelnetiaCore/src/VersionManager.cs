/*
 * Reports this component's version and the local web service endpoints it publishes.
 * GetWebServicesInfo reads the executing assembly's version and turns it into a VersionInfo. It
 * then asks GetWebserviceInfo for a fixed table that maps service display names to interface names
 * and net.tcp URLs on localhost, built from a port stored in the registry. Every interface in the
 * response gets the same version, one URL and an empty WSDL list. The class keeps no state beyond
 * the two registry names.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using SMCoreContracts;

using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;

#endregion

namespace SnapDrive.Pelnetia.Core
{
    public static class VersionManager
    {
        /// <summary>
        /// Registry key and value read for the TCP port that goes into every endpoint URL.
        /// </summary>
        private static readonly string WEBSVC_PORT_KEY = @"SYSTEM\CurrentControlSet\Services\SCWPluginService";
        private static readonly string WEBSVC_PORT_VALUE = @"WebServiceTCPPort";

        /// <summary>
        /// Exceptions raised inside the try are caught without logging, and the response is
        /// returned as filled so far. A failure while building the service table therefore leaves
        /// WebServicesInfo unassigned but keeps SnapDriveVersion.
        /// </summary>
        public static SDAdminGetWebServicesInfoResponse GetWebServicesInfo(SDAdminGetWebServicesInfoRequest request)
        {
            SDAdminGetWebServicesInfoResponse response = new SDAdminGetWebServicesInfoResponse();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VersionInfo versionInfo = null;

                Assembly assembly = Assembly.GetExecutingAssembly();
                // When the assembly or its name is missing, versionInfo stays null, so the
                // response and every interface carry a null version.
                if (assembly != null && assembly.GetName() != null)
                {
                    versionInfo = GetVersionFromVersionInfo(assembly.GetName().Version);
                }

                response.SnapDriveVersion = versionInfo;

                Dictionary<string, Dictionary<string, string>> interfaces = GetWebserviceInfo();
                List<WebServiceInfo> webServicesInfoList = new List<WebServiceInfo>();
                // One WebServiceInfo per service display name, holding its interfaces in the order
                // the inner dictionary enumerates them.
                foreach (KeyValuePair<string, Dictionary<string, string>> webKVPair in interfaces)
                {
                    WebServiceInfo webServiceInfo = new WebServiceInfo();
                    webServiceInfo.ServiceName = webKVPair.Key;

                    List<InterfaceInfo> interfaceInfos = new List<InterfaceInfo>();
                    foreach (KeyValuePair<string, string> interfacePair in webKVPair.Value)
                    {
                        InterfaceInfo interfaceInfo = new InterfaceInfo();
                        interfaceInfo.Version = versionInfo;
                        interfaceInfo.InterfaceName = interfacePair.Key;
                        interfaceInfo.URLForInterface = new[] { interfacePair.Value };
                        // WSDL URLs are reported as an empty array rather than null.
                        interfaceInfo.URLForWSDL = new string[0];

                        interfaceInfos.Add(interfaceInfo);
                    }

                    webServiceInfo.Interfaces = interfaceInfos.ToArray();
                    webServicesInfoList.Add(webServiceInfo); 
                }

                response.WebServicesInfo = webServicesInfoList.ToArray();
            }
            catch (Exception)
            {
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Builds twelve service entries keyed by display name, each mapping interface names to
        /// URLs. The Administration Service holds two interfaces and every other service one. All
        /// keys are distinct, so none of the Add calls meets a duplicate key.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> GetWebserviceInfo()
        {
            string tcpPort = RegistryManager.GetLocalRegistryValue(WEBSVC_PORT_KEY, WEBSVC_PORT_VALUE);
            string snapShotService = "Snapshot Service";
            string discoveryService = "Discovery Service";
            string virtService = "Virtualization Service";
            string configService = "Configuration Service";
            string storageResoService = "StorageResolution Service";
            string cifsService = "CIFS ShadowCopy Service";
            string snapRemoteService = "SnapRemote Service";
            string adminService = "Administration Service";
            string provService = "Provisioning Service";
            string iscsiService = "iSCSI Service";
            string fcpService = "FCP Service";
            string aluaService = "ALUA Service";

            var snapshotWebService = new KeyValuePair<string, string>(
                "SDSnapshot_v1_1", string.Format("net.tcp://localhost:{0}/SnapDrive/Snapshot", tcpPort));
            var discoveryWebService = new KeyValuePair<string, string>(
                "SDDiscovery_v10", string.Format("net.tcp://localhost:{0}/SnapDrive/Discovery", tcpPort));
            var virtualizationWebService = new KeyValuePair<string, string>(
                "SMCoreContracts.Virtualization.IVirtualMachineManagement",
                string.Format("net.tcp://localhost:{0}/SnapDrive/Virtualization", tcpPort));
            var configWebService = new KeyValuePair<string, string>(
                "SMCoreContracts.SDConfiguraiton",
                string.Format("net.tcp://localhost:{0}/SnapDrive/Configuration", tcpPort));
            var storageResoWebService = new KeyValuePair<string, string>(
                "SMCoreContracts.SDStorageResolution",
                string.Format("net.tcp://localhost:{0}/SnapDrive/StorageResolution", tcpPort));
            var cifsWebService = new KeyValuePair<string, string>(
                "SMCoreContracts.SDCIFSShadowCopyManagement",
                string.Format("net.tcp://localhost:{0}/SnapDrive/CIFSShadowCopyManagement", tcpPort));
            var snapRemoteWebService = new KeyValuePair<string, string>(
                "SDSnapRemote_v1_3", string.Format("net.tcp://localhost:{0}/SnapDrive/SnapshotRemote", tcpPort));
            var adminWebService = new KeyValuePair<string, string>(
                "SDAdmin_v10", string.Format("net.tcp://localhost:{0}/SnapDrive/SDAdminNext", tcpPort));
            // A second Administration interface on its own path, added under the same service name
            // below.
            var adminWebServiceInfo = new KeyValuePair<string, string>(
            "SDAdmin", string.Format("net.tcp://localhost:{0}/SnapDrive/SDAdminInfo", tcpPort));
            var provWebService = new KeyValuePair<string, string>(
                "SMCoreContracts.SDProvisioningManagement",
                string.Format("net.tcp://localhost:{0}/SnapDrive/ProvisioningManagement", tcpPort));
            var iscsiWebService = new KeyValuePair<string, string>(
                "SMCoreContracts.IiSCSIManagement", string.Format("net.tcp://localhost:{0}/SnapDrive/iSCSIManagement", tcpPort));
            var fcpWebService = new KeyValuePair<string, string>(
                "SMCoreContracts.IFCPManagement", string.Format("net.tcp://localhost:{0}/SnapDrive/FCPManagement", tcpPort));
            var aluaWebService = new KeyValuePair<string, string>(
                "SMCoreContracts.SDAluaManagement", string.Format("net.tcp://localhost:{0}/SnapDrive/AluaManagement", tcpPort));

            Dictionary<string, Dictionary<string, string>> webServices = new Dictionary<string, Dictionary<string, string>>();
            webServices.Add(snapShotService, new Dictionary<string, string>());
            webServices[snapShotService].Add(snapshotWebService.Key, snapshotWebService.Value);

            webServices.Add(discoveryService, new Dictionary<string, string>());
            webServices[discoveryService].Add(discoveryWebService.Key, discoveryWebService.Value);

            webServices.Add(virtService, new Dictionary<string, string>());
            webServices[virtService].Add(virtualizationWebService.Key, virtualizationWebService.Value);

            webServices.Add(configService, new Dictionary<string, string>());
            webServices[configService].Add(configWebService.Key, configWebService.Value);

            webServices.Add(storageResoService, new Dictionary<string, string>());
            webServices[storageResoService].Add(storageResoWebService.Key, storageResoWebService.Value);

            webServices.Add(cifsService, new Dictionary<string, string>());
            webServices[cifsService].Add(cifsWebService.Key, cifsWebService.Value);

            webServices.Add(snapRemoteService, new Dictionary<string, string>());
            webServices[snapRemoteService].Add(snapRemoteWebService.Key, snapRemoteWebService.Value);

            webServices.Add(adminService, new Dictionary<string, string>());
            webServices[adminService].Add(adminWebService.Key, adminWebService.Value);
            webServices[adminService].Add(adminWebServiceInfo.Key, adminWebServiceInfo.Value);

            webServices.Add(provService, new Dictionary<string, string>());
            webServices[provService].Add(provWebService.Key, provWebService.Value);

            webServices.Add(iscsiService, new Dictionary<string, string>());
            webServices[iscsiService].Add(iscsiWebService.Key, iscsiWebService.Value);

            webServices.Add(fcpService, new Dictionary<string, string>());
            webServices[fcpService].Add(fcpWebService.Key, fcpWebService.Value);

            webServices.Add(aluaService, new Dictionary<string, string>());
            webServices[aluaService].Add(aluaWebService.Key, aluaWebService.Value);
            
            return webServices;
        }

        /// <summary>
        /// Maps the four System.Version parts into VersionInfo and marks each as specified.
        /// SubMinorVersion takes MinorRevision, the low 16 bits of Revision. Version 7.2.1.65539
        /// gives Major 7, Minor 2, Build 1 and SubMinor 3, since 65539 = 65536 + 3.
        /// </summary>
        private static VersionInfo GetVersionFromVersionInfo(Version version)
        {
            return new VersionInfo()
            {
                BuildNumber = (uint)version.Build,
                BuildNumberSpecified = true,
                MajorVersion = (uint)version.Major,
                MajorVersionSpecified = true,
                MinorVersion = (uint)version.Minor,
                MinorVersionSpecified = true,
                SubMinorVersion = (uint)version.MinorRevision,
                SubMinorVersionSpecified = true
            };
        }
    }
}
