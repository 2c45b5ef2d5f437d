// Stand-in for the VMware vCenter/ESX side of VirtualizationAPI.IVirtualServer (the host's view of the
// hypervisor it may run on). No vCenter or ESX server is reachable from here: the host checks
// (guest detection, stored credentials) are answered from this machine, every vCenter operation fails.
using System;
using System.Management;
using Microsoft.Win32;

namespace VirtualizationAPI
{
    public class CVirtualServer : IVirtualServer
    {
        /// <summary>
        /// The key under which the vSphere/ESX credentials are stored once configured.
        /// </summary>
        private const string EsxSettingsKey = @"System\CurrentControlSet\Services\SCWPluginService\Parameters\VMwareESX";

        /// <summary>
        /// A VMware guest shows "VMware-" or "VMW" in its BIOS serial number; eError when the BIOS cannot be read.
        /// </summary>
        public VIR_API_STATUS IsGuestOS(out bool bGuestOS)
        {
            bGuestOS = false;
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT SerialNumber FROM Win32_BIOS"))
                {
                    foreach (ManagementBaseObject bios in searcher.Get())
                    {
                        string serial = bios["SerialNumber"] as string;
                        if (serial != null && (serial.Contains("VMware-") || serial.Contains("VMW")))
                        {
                            bGuestOS = true;
                        }
                    }
                }
                return VIR_API_STATUS.eSuccess;
            }
            catch (Exception)
            {
                return VIR_API_STATUS.eError;
            }
        }

        /// <summary>
        /// True once vSphere/ESX credentials are stored on this host.
        /// </summary>
        public VIR_API_STATUS IsEsxEnabled(out bool bEsxEnabled)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(EsxSettingsKey))
            {
                bEsxEnabled = key != null;
            }
            return VIR_API_STATUS.eSuccess;
        }

        public VIR_API_STATUS IsConnected(out bool bConected)
        {
            bConected = false;
            return VIR_API_STATUS.eSuccess;
        }

        public VIR_API_STATUS Uninitialize()
        {
            return VIR_API_STATUS.eSuccess;
        }

        // No vCenter/ESX server can be reached: the session cannot be set up and every operation on it fails.

        public VIR_API_STATUS Initialize() { return VIR_API_STATUS.eError; }

        public VIR_API_STATUS MapVirtualDisk(string strLunSerialNo, uint nLunId, string strDataStoreName, string strFilerName,
            ulong nSizeInKB, bool bRDMFileSpecified, string strRDMFileName, bool bShared, EnumAdapterType eAdapterType,
            string strInitiatorName, out uint nControllerKey)
        {
            nControllerKey = 0;
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS UnmapVirtualDisk(string strLunSerialNo, bool bOwner, bool bEsxIscsi) { return VIR_API_STATUS.eError; }

        public VIR_API_STATUS GetNumberOfLsiLogicAdapters(out uint nLsiLogicAdapters)
        {
            nLsiLogicAdapters = 0;
            return VIR_API_STATUS.eError;
        }

        public V_HBA_STATUS GetLSILogicAttributes(uint nAdapterIndex, out HBA_LsiLogicAttributes hbaAttributes)
        {
            hbaAttributes = new HBA_LsiLogicAttributes();
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public VIR_API_STATUS GetVirServerVersionInfo(out string strVersionInfo)
        {
            strVersionInfo = null;
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS DeleteStaleEntry(string[] strDiskSerialNos) { return VIR_API_STATUS.eError; }

        public V_HBA_STATUS RescanHBA(string strHbaName) { return V_HBA_STATUS.V_HBA_STATUS_ERROR; }

        public V_HBA_STATUS FindAndRescanHBA(EnumAdapterType eAdapterType, string strInitiatorName) { return V_HBA_STATUS.V_HBA_STATUS_ERROR; }

        public V_HBA_STATUS RescanAllHBA() { return V_HBA_STATUS.V_HBA_STATUS_ERROR; }

        public V_HBA_STATUS RefreshAdapterInformation() { return V_HBA_STATUS.V_HBA_STATUS_ERROR; }

        public VIR_API_STATUS GetNumberOfVmfsDataStores(string VMName, out uint nVmfsDataStores)
        {
            nVmfsDataStores = 0;
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS GetVmfsDataStoreName(string strLunSerialNo, out string vmfsDataStoreName, out string rdmFileName)
        {
            vmfsDataStoreName = null;
            rdmFileName = null;
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS GetVSDataStores(int index, out v_vs_DataStores vmfsDataStore, string VMName)
        {
            vmfsDataStore = new v_vs_DataStores();
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS GetInitiatorForRDM(string strLunSerialNo, out string initiatorName)
        {
            initiatorName = null;
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS GetVMFileSystemType(out VM_FILESYSTEM_TYPE eVM_FileSystemType)
        {
            eVM_FileSystemType = default(VM_FILESYSTEM_TYPE);
            return VIR_API_STATUS.eError;
        }

        public V_HBA_STATUS GetNumberOfAdapters(EnumAdapterType eAdapterType, out uint uiAdapters)
        {
            uiAdapters = 0;
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public V_HBA_STATUS GetAdaptersListVersion(EnumAdapterType eAdapterType, out uint uiAdaptersVer)
        {
            uiAdaptersVer = 0;
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public V_HBA_STATUS GetAdapterName(EnumAdapterType eAdapterType, uint nAdapterIndex, out string strAdapterName)
        {
            strAdapterName = null;
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public V_HBA_STATUS GetAdapterAttributes(EnumAdapterType eAdapterType, uint nAdapterIndex, out v_hba_AdapterAttributes hbaAttributes)
        {
            hbaAttributes = new v_hba_AdapterAttributes();
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public V_HBA_STATUS GetAdapterPortAttributes(EnumAdapterType eAdapterType, uint nAdapterIndex, uint nPortindex, out v_hba_PortAttributes portAttributes)
        {
            portAttributes = new v_hba_PortAttributes();
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public V_HBA_STATUS GetFcpTargetMapping(EnumAdapterType eAdapterType, uint nAdapterIndex, out v_hba_FCPTargetMapping mapping)
        {
            mapping = new v_hba_FCPTargetMapping();
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public V_HBA_STATUS GetISCSIAdapterAttributes(uint nAdapterIndex, out V_ISCSI_HBA_INFO hbaAttributes)
        {
            hbaAttributes = new V_ISCSI_HBA_INFO();
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public V_HBA_STATUS GetPortAttributesByWWN(uint nAdapterIndex, string strPortWWN, out v_hba_PortAttributes portAttributes)
        {
            portAttributes = new v_hba_PortAttributes();
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public V_HBA_STATUS SendScsiInquiry(uint nAdapterIndex, string strPortWWN, ulong fcLUN, byte byteEVPD, uint nPageCode,
            out byte[] rspBuffer, out uint nRspBufferSize, out byte[] senseBuffer, out uint nSenseBufferSize)
        {
            rspBuffer = null;
            nRspBufferSize = 0;
            senseBuffer = null;
            nSenseBufferSize = 0;
            return V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public VIR_API_STATUS ValidateUserCredentials(string strUrl, string strUserName, string strPassword, out string strConnect)
        {
            strConnect = null;
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS EncryptPassword(string strPassword) { return VIR_API_STATUS.eError; }

        public VIR_API_STATUS GetUserCredentials(out EsxServerUserCredentials usrCrd)
        {
            usrCrd = new EsxServerUserCredentials();
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS StoreUserCredentials(string strRegKey, string strUrl, string strUserName, string strPassword, bool b_frmInstaller)
        {
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS ValidateVSCredentials(string strIp, string strUserName, string strPassword) { return VIR_API_STATUS.eError; }

        public VIR_API_STATUS ValidateSMVIConfigDetails(string strIp, uint iPort) { return VIR_API_STATUS.eError; }

        public VIR_API_STATUS DeleteVSCredentials() { return VIR_API_STATUS.eError; }

        public VIR_API_STATUS GetVMDKDiskInfo(string diskUUID, out v_vs_DiskInfo diskInfo)
        {
            diskInfo = new v_vs_DiskInfo();
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS IsVMHavingSnapshots(out bool bVMHasSnapshots)
        {
            bVMHasSnapshots = false;
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS IsDAGEnable(out bool bDAGEnable)
        {
            bDAGEnable = false;
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS GetVMDataStore(out string strDataStore)
        {
            strDataStore = null;
            return VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS RemoteHostRescanHBAFromRegistry() { return VIR_API_STATUS.eError; }

        public VIR_API_STATUS isLunExistsOnVMFS3DS(string strLunSerialNo, out bool bIsExitsOnVMFS3)
        {
            bIsExitsOnVMFS3 = false;
            return VIR_API_STATUS.eError;
        }
    }
}
