/*
 * Builds DiskResource descriptions of the host's disks from VDS disk objects, filling in cluster
 * attributes, volume and drive paths, array LUN details read over SCSI, and VMware or ESX
 * datastore data, then matches Hyper-V virtual machine disks found through WMI against those
 * descriptions. Disk data flows from GetVdsDisks through GetDiskResources, which calls
 * GetDiskResource once per disk and sorts the results by DrivePathLength, longest first.
 * GetHyperVDiskInfo reads the cluster nodes, and GetVmsForHost queries each node over WMI.
 * GetVmDisk then sends each VM disk setting to a pass-through or VHD matcher, which searches that
 * sorted list. The three service fields are created per DiskService instance and shared by all of
 * its calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Threading;
using SMCoreContracts;
using SnapDrive.HostUtilities;
using SnapDrive.HostUtilities.Scsi;
using SnapDrive.HostUtilities.Vds;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.HostUtilities.Wmi;
using Lun = SMCoreContracts.Lun;
using VirtualDisk = SMCoreContracts.Virtualization.SdVirtualDisk;
using System.Management;
using VirtualizationAPI;

namespace SnapDrive.HostUtilities.DiskDiscovery
{
    /// <summary>
    /// Holds no state beyond the three helper services below. Public methods either retry VDS
    /// failures themselves (GetAllDiskInfo, GetDiskInfo) or let them reach the caller.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DiskService
    {
        /// <summary>
        /// Created once per DiskService, so every call on an instance reuses the same WMI, volume
        /// and cluster helpers.
        /// </summary>
        WmiService _wmi                = new WmiService();
        VolumeDiscovery _volumeService = new VolumeDiscovery();
        ClusterService _clusterService = new ClusterService();

        /// <summary>
        /// Only VDS disks flagged IsGaldaLorDisk are described here, and unallocated disks are left
        /// out. A VDS failure is rethrown by GetVdsDisks with no retry.
        /// </summary>
        public IEnumerable<DiskResource> GetGaldaLorDiskInfo()
        {
            return GetDiskResources(GetVdsDisks().Where(d => d.IsGaldaLorDisk));
        }

        public IEnumerable<DiskResource> GetAllDiskInfo()
        {
            IEnumerable<DiskResource> diskResources = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The loop runs at least once and at most maxRetryCount times. With a setting of
                // 3, numRetries goes 1, 2, 3, and the check 4 <= 3 ends it. Any setting of 1 or
                // less still gives a single attempt.
                short numRetries = 1;
                var maxRetryCount = ConfigManager.GetConfigSettingVdsMaxRetryFileExist();
                int sleepDurationDiskRetryInterval = ConfigManager.GetConfigSettingDiskRetryInterval();
                do
                {
                    try
                    {
                        // Both lists are built in full before Concat, so any VDS exception is
                        // raised inside this try and leads to another attempt. A lazy enumeration
                        // that failed later would not be retried.
                        diskResources = GetDiskResources(GetVdsDisks()).Concat(GetUninitializedDisks());
                        break;
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetAllDiskInfo caught exception '{0}', retry '{1}'...", e.Message, numRetries));
                        // The pause also follows the last failed attempt, before the loop
                        // condition ends the retries.
                        Thread.Sleep(sleepDurationDiskRetryInterval);
                    }
                } while (++numRetries <= maxRetryCount);
                // diskResources stays null when every attempt failed, and callers then receive
                // null rather than an empty sequence.
                if (diskResources != null)
                {
                    PelnetiaLogger.LogTrace(string.Format("diskResources.Count = {0}", diskResources.Count()));
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the retry loop, such as reading the config settings.
                // The method still returns whatever diskResources holds at that point.
                PelnetiaLogger.LogTrace(string.Format("GetAllDiskInfo caught exception. Details: {0}", e.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return diskResources;
        }

        /// <summary>
        /// Asks VDS for unallocated disks and describes them the same way as allocated ones, with
        /// no retry and no exception handling here.
        /// </summary>
        public IEnumerable<DiskResource> GetUninitializedDisks()
        {
            VdsService vdsSrv = VdsService.GetVdsService();
            var uninitializedDisks = vdsSrv.GetUnallocatedDisks();
            return GetDiskResources(uninitializedDisks);
        }

        /// <summary>
        /// Initialized VDS disks are searched first, then unallocated ones. A disk that is simply
        /// not found returns null at once without a retry. Only exceptions trigger another attempt,
        /// and those wait VdsRetryInterval, not the disk interval used by GetAllDiskInfo.
        /// </summary>
        public DiskResource GetDiskInfo(uint DiskIndex)
        {
            DiskResource diskResource = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                short numRetries = 1;
                var maxRetryCount = ConfigManager.GetConfigSettingVdsMaxRetryFileExist();
                int sleepDurationVdsRetryInterval = ConfigManager.GetConfigSettingVdsRetryInterval();
                do
                {
                    try
                    {
                        var vdsDisks = GetVdsDisks();
                        // Index is compared as a nullable value, so a disk whose Index is null
                        // never matches.
                        VdsDisk d = vdsDisks.Where(d1 => d1.Index == DiskIndex).FirstOrDefault();
                        if (d != null)
                        {
                            // The finally block still logs the function end on this early return.
                            // GetDiskResource absorbs its own errors, so the result may be only
                            // partly filled.
                            return GetDiskResource(d);
                        }

                        var uninitializedDisks = GetUninitializedDisks();
                        return uninitializedDisks.Where(d1 => d1.HostDiskIndex == DiskIndex).FirstOrDefault();
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetDiskInfo caught exception '{0}', retry '{1}'...", e.Message, numRetries));
                        Thread.Sleep(sleepDurationVdsRetryInterval);
                    }
                } while (++numRetries <= maxRetryCount);
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace(string.Format("GetDiskInfo caught exception. Details: {0}", e.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            // Reached only after every attempt threw, or when the outer catch fired. diskResource
            // is never assigned, so the result is null.
            return diskResource;
        }

        /// <summary>
        /// This function returns the list of VMs and Virtual Disk resources in each VM
        /// </summary>
        /// <returns></returns>
        public IEnumerable<VirtualMachine> GetHyperVDiskInfo()
        {
            //Fetch the disk resources for physical disks
            IList<DiskResource> galdaLorDisks = GetDiskResources(GetVdsDisks());
            // Because the method is an iterator, this call and the VDS query above run only when
            // the caller starts enumerating, and a VDS failure surfaces there. galdaLorDisks holds
            // every VDS disk, not just those flagged IsGaldaLorDisk.
            IEnumerable<string> nodes = _clusterService.GetNodes();
            if (nodes == null || nodes.Count() == 0)
            {
                // A one-element array holding null, so the loop runs once with a null host. The
                // error path in GetVmsForHost reports such a host as localhost.
                nodes = new string[1];
            }
            foreach (var node in nodes)
            {
                // A failing node gives an empty list, so the remaining nodes are still enumerated.
                var vms = GetVmsForHost(node, galdaLorDisks);
                foreach (var vm in vms)
                {
                    yield return vm;
                }
            }
        }

        /// <summary>
        /// Always returns a new non-null DiskResource. Any exception is logged and swallowed, which
        /// leaves every field after the failing step at its default.
        /// </summary>
        public DiskResource GetDiskResource(VdsDisk vdsDisk)
        {
            DiskResource diskResource = new DiskResource();

            try
            {
                PelnetiaLogger.LogBeginFunction();
                diskResource.HostDiskName      = vdsDisk.Name;
                diskResource.HostDiskIndex     = vdsDisk.Index;
                diskResource.DiskSize          = (long)vdsDisk.Size;
                diskResource.DiskSerialNumber  = vdsDisk.GetLunInformation().SerialNumber;
                diskResource.DiskWmiPath       = GetWmiPath(vdsDisk);
                diskResource.DevicePath        = vdsDisk.DevicePath;
                diskResource.HostGptGuid       = vdsDisk.GptGuid;
                diskResource.HostMbrSignature  = vdsDisk.MbrSignature;

                diskResource.IsClustered = false;
                // HostVolume and IsVMP are read only after this call. The volume lookup is
                // therefore skipped for a disk that already has a HostVolume, unless IsVMP is
                // true.
                _clusterService.UpdateClusterAttributes(diskResource);

                if ((diskResource.HostVolume == null) || (diskResource.IsVMP == true))
                {
                    VolumeInfo volumeInfo = _volumeService.GetVolumeInfo(vdsDisk.Index.Value);
                    // An empty lookup result keeps whatever value the cluster update left, rather
                    // than overwriting it with empty.
                    diskResource.HostVolume    = string.IsNullOrEmpty(volumeInfo.VolumePath) ? diskResource.HostVolume : volumeInfo.VolumePath;
                    diskResource.HostDrivePath = string.IsNullOrEmpty(volumeInfo.DrivePath) ? diskResource.HostDrivePath :  volumeInfo.DrivePath;
                }

                Lun lun = null;
                // Array LUN details are queried only for disks VDS flags with IsGaldaLorDisk.
                // Other disks keep null controller fields.
                if (vdsDisk.IsGaldaLorDisk)
                {
                    lun = ScsiService.scsiGetLunInfo(vdsDisk.Name);
                }
                if (lun != null)
                {
                    diskResource.ControllerName        = lun.FilerName;
                    diskResource.ControllerLunPath     = lun.LunPath;
                    diskResource.ControllerIgroup      = lun.IGroupName;
                    diskResource.ControllerIgroupType  = lun.IGroupType;
                    diskResource.ControllerVolumeName  = lun.Volume;
                    diskResource.ControllerAddresses   = lun.IpAddresses;
                    diskResource.ControllerLunOsType   = lun.LunOsType;
                    diskResource.ControllerSnapshot    = lun.Snapshot;
                    diskResource.ControllerQtree       = lun.QTree;
                    diskResource.ControllerModel       = lun.SystemModel;
                    diskResource.ControllerOntapRevision = lun.OntapRevision;
                    // The iSCSI and FCP target blocks are independent. Each is built only when its
                    // key field is non-empty, so a LUN can carry both, one or neither.
                    if (!string.IsNullOrEmpty(lun.IscsiTargetIp))
                    {
                        diskResource.IScsiTarget = new IScsiTargetInfo
                        {
                            IpAddress  = lun.IscsiTargetIp,
                            TcpPort    = lun.IscsiTargetPort,
                            NodeName   = lun.IscsiTargetNodeName,
                            AdapterName = lun.IscsiTargetAdapter,
                            PortalTag  = lun.IscsiTargetPortalGroupTag
                        };
                    }

                    if (!string.IsNullOrEmpty(lun.FcpTargetAdapter))
                    {
                        diskResource.FcpTarget = new FcpTargetInfo
                        {
                            PortName    = lun.FcpTargetPortName,
                            NodeName    = lun.FcpTargetNodeName,
                            AdapterName = lun.FcpTargetAdapter
                        };
                    }
                }
                else if (!string.IsNullOrEmpty(vdsDisk.FriendlyName) && vdsDisk.FriendlyName.CaseInsensitiveContains("vmware"))
                {
                    diskResource.VirtualDisk =  new VirtualDisk{ResourceType = ResourceType.SDVirtualDisk_VMDK };
                    diskResource.VirtualDisk.DiskId = diskResource.DiskSerialNumber;
                    diskResource.VirtualDisk.ResourceName = diskResource.DiskSerialNumber;
                }

                //Get Datastore names if VirtualCenter or Esx host
                if (SdHostInfo.EsxHost != null)
                {
                    string dataStoreName;
                    string remStoreName;
                    string diskSerialNumber = diskResource.DiskSerialNumber;
                    var returnValue = SdHostInfo.EsxHost.GetVmfsDataStoreName(diskSerialNumber, out dataStoreName, out remStoreName);
                    if (returnValue == VIR_API_STATUS.eSuccess)
                    {
                        diskResource.DataStoreName      = dataStoreName;
                        diskResource.RdmFileName        = remStoreName;
                        diskResource.IsRawDeviceMapping = true;
                        PelnetiaLogger.LogTrace(string.Format("Succesfully got DataStoreName {0}' and RdmFileName '{1}' for disk '{2}'.",
                            diskResource.DataStoreName, diskResource.RdmFileName, diskSerialNumber));
                    }
                }
                else
                {
                    PelnetiaLogger.LogTrace("SdHostInfo.EsxHost is null");
                }

            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace(string.Format("GetDiskResource caught exception. Details: {0}", e.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return diskResource;
        }

        /// <summary>
        /// Returns the VirtualMachine objects with disks attached to their Storage. Any failure,
        /// such as a duplicate or null Guid in ToDictionary, gives an empty list instead of an
        /// exception.
        /// </summary>
        private IEnumerable<VirtualMachine> GetVmsForHost(string host, IList<DiskResource> galdaLorPaths)
        {
            try
            {
                IEnumerable<Msvm_ComputerSystem> VmList = _wmi.GetInstances<Msvm_ComputerSystem>(host);
                // Only WMI computer systems described as "Microsoft Virtual Machine" are kept. The
                // WMI Name becomes the VM Guid.
                IEnumerable<VirtualMachine> vms = VmList.Where(wmiVm => (wmiVm.Description == "Microsoft Virtual Machine"))
                                         .Select(wmiVm => new VirtualMachine{ Name = wmiVm.ElementName, Guid = wmiVm.Name, ClusterNode = host});
                List<VirtualMachine> vmlist = vms.ToList();
                IEnumerable<Msvm_ResourceAllocationSettingData> resources = _wmi.GetVMDiskResources(host);
                // Keys are upper-cased, but the lookup below uses raSettings.VmGuid unchanged. A
                // setting matches only if its VmGuid is already in upper case.
                Dictionary<string, VirtualMachine> vmIndex = vmlist.ToDictionary(vm => vm.Guid.ToUpper());
                foreach (var raSettings in resources)
                {
                    if ((raSettings.VmGuid != null) && vmIndex.ContainsKey(raSettings.VmGuid))
                    {
                        var vm         = vmIndex[raSettings.VmGuid];
                        var storageRes = GetVmDisk(raSettings, galdaLorPaths);
                        // Settings of unsupported subtypes, or with no matching host disk, come
                        // back null and are skipped.
                        if (storageRes != null)
                        {
                            vm.Storage.Add(storageRes);
                        }
                    }
                }
                return vmlist;
            }
            catch (Exception e)
            {
                if (String.IsNullOrEmpty(host))
                {
                    host = "localhost";
                }
                PelnetiaLogger.LogError("Unable to retrieve VMs from " + host, e);                
                return new List<VirtualMachine>();
            }
        }

        /// <summary>
        /// Chooses a matcher by the WMI resource subtype string. Every other subtype yields null.
        /// </summary>
        private StorageResource GetVmDisk(Msvm_ResourceAllocationSettingData res, IList<DiskResource> galdaLorPaths)
        {
            string type = res.ResourceSubType;
            PelnetiaLogger.LogTrace("Resource sub type: " + type);
            /* Pass through
             * VHD
             */
            StorageResource storageRes = null;
            switch (type)
            {
                case "Microsoft Virtual Hard Disk":
                    storageRes = GetVhdDisk(res, galdaLorPaths);
                    break;
                case "Microsoft Physical Disk Drive":
                    storageRes = GetPassThroughDisk(res, galdaLorPaths);
                    break;
                default:
                    break;
            }
            return storageRes;
        }

        /// <summary>
        /// Matches a pass-through drive to a host disk by element name. Any lookup failure is
        /// logged and returns null, so one bad setting does not stop the VM scan.
        /// </summary>
        private StorageResource GetPassThroughDisk(Msvm_ResourceAllocationSettingData resource, IList<DiskResource> galdaLorPaths)
        {
            string diskId = resource.GetHostResourceElementName();

            if (string.IsNullOrEmpty(diskId))
            {
                return null;
            }

            try
            {
                DiskResource foundDisk = getFilerInfoForDisk(diskId, galdaLorPaths);
                if (foundDisk == null)
                {
                    PelnetiaLogger.LogError("No filer info found for drive: " + diskId);
                    return null;
                }

                StorageResource disk = new StorageResource();
                // VM-specific fields are set on the new StorageResource, which leaves the shared
                // galdaLorPaths entry untouched by them.
                foundDisk.CopyTo(disk);
                disk.VmDiskResourceName = diskId;
                disk.VmDiskResourceType = VmStorageType.Passthrough;
                PelnetiaLogger.LogTrace("appliance disk found");
                return disk;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError("Failed to get filer info", e);
                return null;
            }
        }

        /// <summary>
        /// Only the first connection path is used. The VM disk is matched by path prefix against
        /// each host disk's drive path or volume path.
        /// </summary>
        private StorageResource GetVhdDisk(Msvm_ResourceAllocationSettingData resource, IList<DiskResource> galdaLorPaths)
        {
            if (resource.Connections == null || resource.Connections.Length == 0)
            {
                return null;
            }

            string drive = resource.Connections[0];
            PelnetiaLogger.LogTrace("drive: " + drive);
            if (string.IsNullOrEmpty(drive))
            {
                return null;
            }

            DiskResource foundDisk = getFilerInfoForPath(drive, galdaLorPaths);
            if (foundDisk == null)
            {
                PelnetiaLogger.LogError("No filer info found for drive");
                return null;
            }

            StorageResource disk = new StorageResource();
            foundDisk.CopyTo(disk);
            disk.VmDiskResourceName = drive;
            disk.VmDiskResourceType = VmStorageType.VHD;
            PelnetiaLogger.LogTrace("appliance disk found");
            return disk;
        }

        /// <summary>
        /// Returns one entry per VDS disk, in sorted order. There is no catch, so an error while
        /// enumerating vdsDisks reaches the caller's retry loop.
        /// </summary>
        private IList<DiskResource> GetDiskResources(IEnumerable<VdsDisk> vdsDisks)
        {
            List<DiskResource> vdsDiskResources = new List<DiskResource>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                foreach (VdsDisk d in vdsDisks)
                {
                    DiskResource localResource = null;
                    // A missing name logs as "<>" and a missing index as -1.
                    PelnetiaLogger.LogTrace(string.Format("GetDiskResources: diskName {0} - diskIndex {1}", (string.IsNullOrEmpty(d.Name)? "<>" : d.Name), ((d.Index == null|| d.Index.HasValue == false)? -1 : (int)d.Index)));
                    localResource = GetDiskResource(d);
                    PelnetiaLogger.LogTrace(string.Format("GetDiskResources: diskName {0} - diskIndex {1} - disk {2}", (string.IsNullOrEmpty(d.Name) ? "<>" : d.Name), ((d.Index == null || d.Index.HasValue == false) ? -1 : (int)d.Index), (localResource != null ? localResource.ToString() : "<>")));
                    vdsDiskResources.Add(localResource);
                }

                PelnetiaLogger.LogTrace("GetDiskResources: done on all vdsDisks.");
                // Sorts by DrivePathLength in descending order. For example, entries of 26 and 3
                // end up with 26 first, so getFilerInfoForPath tries longer prefixes before
                // shorter ones.
                vdsDiskResources.Sort(delegate(DiskResource disk1, DiskResource disk2)
                    { return disk2.DrivePathLength.CompareTo(disk1.DrivePathLength); });
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return vdsDiskResources;
        }

        /// <summary>
        /// Logs and rethrows, so the retry loops in GetAllDiskInfo and GetDiskInfo see the failure.
        /// </summary>
        private IEnumerable<VdsDisk> GetVdsDisks()
        {
            try
            {
                VdsService vdsSrv = VdsService.GetVdsService();
                return vdsSrv.GetDisks();
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(string.Format("Unable to get VDS disks: {0}",e));
                throw;
            }
        }

        /// <summary>
        /// Returns the first disk whose name equals diskInfo exactly, or whose "Disk N " prefix
        /// matches. The trailing space keeps "Disk 31 ..." from matching index 3.
        /// </summary>
        private DiskResource getFilerInfoForDisk(string diskInfo, IList<DiskResource> galdaLorDisks)
        {
            foreach (DiskResource disk in galdaLorDisks)
            {
                if (diskInfo.Equals(disk.HostDiskName) ||
                    diskInfo.StartsWith(string.Format("Disk {0} ", disk.HostDiskIndex)))
                {
                    return disk;
                }
            }
            return null;
        }

        /// <summary>
        /// The first entry that matches wins, so the order set in GetDiskResources decides between
        /// overlapping prefixes. Returns null when nothing matches.
        /// </summary>
        private DiskResource getFilerInfoForPath(string vmpath, IList<DiskResource> galdaLorPaths)
        {
            PelnetiaLogger.LogTrace(string.Format("Need to get info for path {0}", vmpath));
            foreach (DiskResource galdaLorPath in galdaLorPaths)
            {
                PelnetiaLogger.LogTrace(string.Format("Checking {0}", galdaLorPath));
                string basePath           = galdaLorPath.HostDrivePath;
                string baseVol            = galdaLorPath.HostVolume;
                string extractPath        = string.Empty;
                string extractVol         = string.Empty;
                // The length check keeps Substring in range. The drive path comparison ignores
                // case.
                if (!string.IsNullOrEmpty(basePath) && (vmpath.Length >= basePath.Length))
                {
                    extractPath = vmpath.Substring(0, basePath.Length);
                    if (extractPath.ToLower().Equals(basePath.ToLower()))
                    {
                        PelnetiaLogger.LogTrace(string.Format("Match by comparing basePath: {0}", extractPath));
                        return galdaLorPath;
                    }
                }
                if (!string.IsNullOrEmpty(baseVol) && (vmpath.Length >= baseVol.Length))
                {
                    extractVol = vmpath.Substring(0, baseVol.Length);
                    // Unlike the drive path check, this volume comparison is case-sensitive.
                    if (extractVol.Equals(baseVol))
                    {
                        PelnetiaLogger.LogTrace(string.Format("Match by comparing baseVolume: {0}", extractVol));
                        return galdaLorPath;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a WMI object path to Win32_DiskDrive on the local host. The name is upper-cased,
        /// backslashes are doubled for the path string, and "?" becomes ".". For example,
        /// \\?\PhysicalDrive1 becomes \\\\.\\PHYSICALDRIVE1 inside the DeviceID quotes.
        /// </summary>
        private static string GetWmiPath(VdsDisk disk)
        {
            string hostname = Dns.GetHostName();
            string diskName = disk.Name.ToUpper().Replace("\\", "\\\\").Replace(@"?", ".");
            return string.Format(@"\\{0}\root\cimv2:Win32_DiskDrive.DeviceID=""{1}""",
                                 hostname, diskName);
        }
    }

    /// <summary>
    /// A host disk description extended with how a VM sees it: the VHD path or pass-through name,
    /// and the attachment type.
    /// </summary>
    public class StorageResource : ClusterDiskResource
    {
        public string VmDiskResourceName;
        public VmStorageType VmDiskResourceType;

        /// <summary>
        /// Gives the first controller address, or null when the list is null or empty.
        /// </summary>
        public string ControllerAddress
        {
            get
            {
                return this.ControllerAddresses != null && ControllerAddresses.Count > 0
                    ? ControllerAddresses[0]
                    : null;
            }
        }

        /// <summary>
        /// Shows the VM resource name, falling back to the storage type when the name is empty.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(VmDiskResourceName)
                ? VmDiskResourceType.ToString()
                : VmDiskResourceName;
        }
    }

    /// <summary>
    /// A Hyper-V VM as listed by GetVmsForHost. Guid holds the WMI Name and is used upper-cased as
    /// the lookup key.
    /// </summary>
    public class VirtualMachine
    {
        public string Name { get; set; }

        public string Guid { get; set; }

        public string ClusterNode { get; set; }

        /// <summary>
        /// Storage starts as an empty list so GetVmsForHost can add disks without a null check. The
        /// public setter still allows replacing it.
        /// </summary>
        public VirtualMachine()
        {
            Storage = new List<StorageResource>();
        }

        public IList<StorageResource> Storage { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? base.ToString() : Name;
        }
    }
}
