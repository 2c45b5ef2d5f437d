// Stand-in for the VMware vCenter/ESX side of VirtualizationAPI.IVirtualServer (the host's view of the
// hypervisor it may run on), answering from the vCenters its starter configures (StandIn.VCenters):
// this machine is a VMware guest when a configured ESX host runs a virtual machine of its name;
// credentials are validated against the named vCenter's account and kept in the registry; once the
// stored ones are a configured vCenter's account, its session is open (Initialize) and the datastores,
// raw device mappings and HBA rescan of this machine's ESX host are answered from it. The other
// vCenter operations fail.
using System;
using System.Linq;
using Microsoft.Win32;
using VirtualizationAPI.StandIn;

namespace VirtualizationAPI
{
    public class CVirtualServer : IVirtualServer
    {
        /// <summary>
        /// The key under which the vSphere/ESX credentials are stored once configured.
        /// </summary>
        private const string EsxSettingsKey = @"System\CurrentControlSet\Services\SCWPluginService\Parameters\VMwareESX";

        /// <summary>
        /// True when an ESX host of a configured vCenter runs a virtual machine named as this machine.
        /// </summary>
        public VIR_API_STATUS IsGuestOS(out bool bGuestOS)
        {
            bGuestOS = VCenters.FindVirtualMachine(Environment.MachineName) != null;
            return VIR_API_STATUS.eSuccess;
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

        /// <summary>
        /// The configured vCenter whose account the stored credentials are (the session is open with it), or null.
        /// </summary>
        private VCenter Session()
        {
            EsxServerUserCredentials credentials;
            if (GetUserCredentials(out credentials) != VIR_API_STATUS.eSuccess) return null;
            VCenter vcenter = VCenters.Find(credentials.url);
            return vcenter != null && vcenter.Accepts(credentials.userName, credentials.Password) ? vcenter : null;
        }

        /// <summary>
        /// The virtual machine of that name (this machine when null) in the session's vCenter, or null.
        /// </summary>
        private VirtualMachine SessionVirtualMachine(string name)
        {
            VCenter vcenter = Session();
            return vcenter == null ? null : vcenter.FindVirtualMachine(name ?? Environment.MachineName);
        }

        public VIR_API_STATUS Initialize() { return Session() != null ? VIR_API_STATUS.eSuccess : VIR_API_STATUS.eError; }

        public VIR_API_STATUS MapVirtualDisk(string strLunSerialNo, uint nLunId, string strDataStoreName, string strFilerName,
            ulong nSizeInKB, bool bRDMFileSpecified, string strRDMFileName, bool bShared, EnumAdapterType eAdapterType,
            string strInitiatorName, out uint nControllerKey)
        {
            nControllerKey = 0;
            return VIR_API_STATUS.eError;
        }

        /// <summary>
        /// Removes the raw device mapping of that LUN from this machine; eError when it has none.
        /// </summary>
        public VIR_API_STATUS UnmapVirtualDisk(string strLunSerialNo, bool bOwner, bool bEsxIscsi)
        {
            VirtualMachine vm = SessionVirtualMachine(null);
            if (vm == null) return VIR_API_STATUS.eError;
            lock (vm.Disks) return vm.Disks.RemoveAll(d => d.LunSerial == strLunSerialNo) > 0 ? VIR_API_STATUS.eSuccess : VIR_API_STATUS.eError;
        }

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

        /// <summary>
        /// Drops whatever mappings of those disks this machine still has.
        /// </summary>
        public VIR_API_STATUS DeleteStaleEntry(string[] strDiskSerialNos)
        {
            VirtualMachine vm = SessionVirtualMachine(null);
            if (vm == null) return VIR_API_STATUS.eError;
            lock (vm.Disks) vm.Disks.RemoveAll(d => strDiskSerialNos.Contains(d.LunSerial));
            return VIR_API_STATUS.eSuccess;
        }

        public V_HBA_STATUS RescanHBA(string strHbaName) { return V_HBA_STATUS.V_HBA_STATUS_ERROR; }

        public V_HBA_STATUS FindAndRescanHBA(EnumAdapterType eAdapterType, string strInitiatorName) { return V_HBA_STATUS.V_HBA_STATUS_ERROR; }

        /// <summary>
        /// The ESX host of this machine rescans its adapters: there is nothing new for it to find here.
        /// </summary>
        public V_HBA_STATUS RescanAllHBA()
        {
            return SessionVirtualMachine(null) != null ? V_HBA_STATUS.V_HBA_STATUS_OK : V_HBA_STATUS.V_HBA_STATUS_ERROR;
        }

        public V_HBA_STATUS RefreshAdapterInformation() { return V_HBA_STATUS.V_HBA_STATUS_ERROR; }

        /// <summary>
        /// The datastores of the ESX host that runs the virtual machine (this machine when VMName is null).
        /// </summary>
        public VIR_API_STATUS GetNumberOfVmfsDataStores(string VMName, out uint nVmfsDataStores)
        {
            VirtualMachine vm = SessionVirtualMachine(VMName);
            nVmfsDataStores = vm == null ? 0 : (uint)vm.Host.Datastores.Count;
            return vm == null ? VIR_API_STATUS.eError : VIR_API_STATUS.eSuccess;
        }

        public VIR_API_STATUS GetVmfsDataStoreName(string strLunSerialNo, out string vmfsDataStoreName, out string rdmFileName)
        {
            VirtualMachine vm = SessionVirtualMachine(null);
            RawDeviceMapping disk = null;
            if (vm != null) lock (vm.Disks) disk = vm.Disks.FirstOrDefault(d => d.LunSerial == strLunSerialNo);
            vmfsDataStoreName = disk == null ? null : disk.Datastore;
            rdmFileName = disk == null ? null : disk.File;
            return disk == null ? VIR_API_STATUS.eError : VIR_API_STATUS.eSuccess;
        }

        public VIR_API_STATUS GetVSDataStores(int index, out v_vs_DataStores vmfsDataStore, string VMName)
        {
            VirtualMachine vm = SessionVirtualMachine(VMName);
            bool found = vm != null && index >= 0 && index < vm.Host.Datastores.Count;
            vmfsDataStore = found ? vm.Host.Datastores[index] : new v_vs_DataStores();
            return found ? VIR_API_STATUS.eSuccess : VIR_API_STATUS.eError;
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

        /// <summary>
        /// The stored credentials; eError when none are stored.
        /// </summary>
        public VIR_API_STATUS GetUserCredentials(out EsxServerUserCredentials usrCrd)
        {
            usrCrd = new EsxServerUserCredentials();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(EsxSettingsKey))
            {
                if (key == null || key.GetValue(CESXStringConstants.REG_URL) == null) return VIR_API_STATUS.eError;
                usrCrd.url = (string)key.GetValue(CESXStringConstants.REG_URL);
                usrCrd.userName = (string)key.GetValue(CESXStringConstants.REG_USERNAME);
                usrCrd.Password = (string)key.GetValue(CESXStringConstants.REG_PASSWORD);
            }
            return VIR_API_STATUS.eSuccess;
        }

        /// <summary>
        /// Keeps the credentials under the key the caller names, the password as it is handed.
        /// </summary>
        public VIR_API_STATUS StoreUserCredentials(string strRegKey, string strUrl, string strUserName, string strPassword, bool b_frmInstaller)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(strRegKey))
            {
                key.SetValue(CESXStringConstants.REG_URL, strUrl);
                key.SetValue(CESXStringConstants.REG_USERNAME, strUserName);
                key.SetValue(CESXStringConstants.REG_PASSWORD, strPassword ?? string.Empty);
            }
            return VIR_API_STATUS.eSuccess;
        }

        /// <summary>
        /// eSuccess when a configured vCenter of that name has that account.
        /// </summary>
        public VIR_API_STATUS ValidateVSCredentials(string strIp, string strUserName, string strPassword)
        {
            VCenter vcenter = VCenters.Find(strIp);
            return vcenter != null && vcenter.Accepts(strUserName, strPassword) ? VIR_API_STATUS.eSuccess : VIR_API_STATUS.eError;
        }

        public VIR_API_STATUS ValidateSMVIConfigDetails(string strIp, uint iPort) { return VIR_API_STATUS.eError; }

        public VIR_API_STATUS DeleteVSCredentials()
        {
            Registry.LocalMachine.DeleteSubKeyTree(EsxSettingsKey, false);
            return VIR_API_STATUS.eSuccess;
        }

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
