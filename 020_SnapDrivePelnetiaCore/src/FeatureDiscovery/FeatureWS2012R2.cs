/*
 * Answers yes/no questions about the host's storage and virtualization features. Most checks wrap
 * a single probe: FCP HBA attributes, the ALUA path map, host and hypervisor type, storage system
 * protocols, iSCSI info, CSV volumes, guest file systems or Hyper-V disk info. Each method logs
 * entry and exit, and an exception is logged and reported as false, so a failed probe reads as
 * "feature absent". The RDM, VMDK and VHD checks first call the guest-type checks and return false
 * early when the host is not the right kind of guest. The methods share no state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SMCoreContracts;
using SnapDrive.HostUtilities.DiskDiscovery;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.HostUtilities;
using SnapDrive.Pelnetia.Core.Host;
using SMCoreContracts.FCPManagement;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Pelnetia.Core.FeatureDiscovery
{
    public class FeatureWS2012R2 : IFeatureDiscoveryStrategy
    {
        /// <summary>
        /// HV specific FC does not use VDS.
        /// </summary>
        public bool isFibreChannel(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDGetFCPInitiatorRequest request = new SDGetFCPInitiatorRequest();
                request.HostName = host;
                // Fibre Channel is reported when FCPManagement returns at least one HBA attribute
                // entry for the host. A null list reads as false.
                List<FCFibrePortHBAAttribute> fcpHbaAttributeList = new FCPManagement().GetFcpHbaAttributes(host);
                return fcpHbaAttributeList != null && fcpHbaAttributeList.Count() > 0;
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

        public bool isMPIO()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // MPIO is inferred from a non-empty map of disk instances to ALUA paths. A null or
                // empty map means false.
                Dictionary<string, MPIO_DSM_Path_V2> diskDriveToAluaMap = ALUAManagement.GetDiskInstanceToAluaMap();
                return diskDriveToAluaMap != null && diskDriveToAluaMap.Count() > 0;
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

        public bool isHyperVGuest()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A host that is not a guest falls through to the final return false. A guest
                // counts only when its hypervisor type is hyperv.
                if (SdHostInfo.GetHostType() == HostType.guest)
                {
                    var hypervisorType = SdHostInfo.GetHypervisorType();
                    return hypervisorType == HyperVisorType.hyperv;
                }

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
        public bool isHttpS()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The answer comes entirely from StorageSystemManager; an exception there is
                // logged and reported as false.
                return StorageSystemManager.HasHttpS();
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
        public bool isPassThru()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Pass-through is reported as unsupported in every case, so this method always
                // returns false.
                PelnetiaLogger.LogInfo("pass through not supported, returning false");
                return false;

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

        public bool isRDM(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // RDM applies only to VMware guests. Other hosts return false without querying
                // file systems; note that isVMWareGuest adds its own begin/end log entries.
                if (!isVMWareGuest())
                {
                    return false;
                }
                HostDiscoveryManager hostDiscoveryManager = new HostDiscoveryManager();
                //Can be done with enum HostVmDiskStorageTypeRdmPhysical
                List<HostFileSystem> disks = hostDiscoveryManager.GetHostFileSystem(host);
                // Returns true at the first disk whose IsRawDeviceMapping is set and true; a null
                // value counts as not RDM. A null disks list, or a null Disk on an entry, throws,
                // and the catch turns that into false.
                foreach (HostFileSystem myDisk in disks)
                {
                    if (myDisk.Disk.IsRawDeviceMapping.HasValue)
                    {
                        if (myDisk.Disk.IsRawDeviceMapping.Value)
                        {
                            return true;
                        }
                    }
                }
                return false;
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


        public bool isVMDK(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (!isVMWareGuest())
                {
                    return false;
                }
                HostDiscoveryManager hostDiscoveryManager = new HostDiscoveryManager();
                //Can be done with enum HostVmDiskStorageTypeFlatVer 
                List<HostFileSystem> disks = hostDiscoveryManager.GetHostFileSystem(host);
                foreach (HostFileSystem myDisk in disks)
                {
                    // A VMDK is recognised by a VirtualDisk whose ResourceType is SDVirtualDisk.
                    // File systems without a VirtualDisk are skipped.
                    if ((myDisk.VirtualDisk != null) && (myDisk.VirtualDisk.ResourceType == ResourceType.SDVirtualDisk))
                    {
                        return true;
                    }
                }
                return false;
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


        public bool isVMWareGuest()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A host that is not a guest falls through to return false. A guest counts only
                // when its hypervisor type is esx.
                if (SdHostInfo.GetHostType() == HostType.guest)
                {
                    var hypervisorType = SdHostInfo.GetHypervisorType();
                    return hypervisorType == HyperVisorType.esx;
                }
               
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
        
        public bool isISCSI_Microsoft(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The iSCSI query is made against the named host, and any returned entry counts as
                // present.
                List<string> iscsiList = GeneralUtilities.GetiSCSIInfoFromRemoteHost(host);
                return iscsiList != null && iscsiList.Count() > 0;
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
        
        public bool isHttp()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The answer comes entirely from StorageSystemManager; an exception there is
                // logged and reported as false.
                return StorageSystemManager.HasHttp();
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

        public bool isCSV(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // At least one CSV volume reported for the host makes this true.
                List<HostVolume> csvList = new HostDiscoveryManager().GetCSVVolumes(host);
                return csvList != null && csvList.Count() > 0;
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

        public bool isVHD()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // VHD support is checked on Hyper-V and VMware guests
                if (!isHyperVGuest() && !isVMWareGuest())
                {
                    return false;
                }
                // Hyper-V disk info is fetched for both kinds of guest. A null or empty result
                // reads as false.
                var hyperVDisks = new DiskService().GetHyperVDiskInfo();
                if (hyperVDisks == null || hyperVDisks.Count() == 0)
                {
                    return false;
                }

                // Machines with no storage and null entries are skipped; the match is on the VHD
                // storage type.
                var vhdFileSystems = from vm in hyperVDisks.Where((VirtualMachine vm)=> vm.Storage != null) from storageResource in vm.Storage
                                        where storageResource != null && storageResource.VmDiskResourceType == VmStorageType.VHD
                                        select storageResource;
                // The query is deferred; Count() runs it here and is true when at least one VHD
                // entry exists.
                bool foundVHD = vhdFileSystems != null && vhdFileSystems.Count() > 0;

                return foundVHD;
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
    }
}
