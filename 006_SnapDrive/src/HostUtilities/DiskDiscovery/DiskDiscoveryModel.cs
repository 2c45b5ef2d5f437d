/*
 * Describes one host disk as a bag of public fields covering host, storage-controller and cluster
 * attributes, with a subclass that adds cluster group, resource and node names. ClusterService
 * opens the cluster once, caches its "Physical Disk" resources, and fills a DiskResource's cluster
 * fields by matching its MBR signature or GPT GUID against those resources. Cluster Shared Volume
 * data, when present, then overrides the volume and drive path. A comparer lets collections treat
 * disks as equal by host disk index alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using SMCoreContracts.Virtualization;

using SnapDrive.HostUtilities.ClusApi;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.HostUtilities.DiskDiscovery
{
    /// <summary>
    /// Fields are filled in by discovery code; ToString shows the drive path, falling back to the
    /// disk name when no path is set.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DiskResource
    {
        /// <summary>
        /// SD_STORAGE_DEVICE_ID.FilerLunEntry &
        /// SD_STORAGE_DEVICE_ID.VolumePathName &
        /// SD_STORAGE_DEVICE_ID.FilerVolumeEntry &
        /// SD_STC_DISK_INFO_ENTRY.FilerVolumeEntry &
        /// SD_STC_DISK_INFO_ENTRY.FilerLunEntry
        /// </summary>
        public string HostDrivePath;
        public string HostDiskName;
        public string HostVolume;
        public bool HostVolumeIsCsv;
        /// <summary>
        /// SD_STC_DISK_INFO_ENTRY.HostGptGuid
        /// </summary>
        public Guid? HostGptGuid;
        /// <summary>
        /// SD_STORAGE_DEVICE_ID.LunSignature
        /// SD_STC_DISK_INFO_ENTRY.LunSignature
        /// </summary>
        public uint? HostMbrSignature;
        /// <summary>
        /// SD_STORAGE_DEVICE_ID.DiskNumber
        /// </summary>
        public uint? HostDiskIndex;
        public string DiskSerialNumber;
        public long? DiskSize;
        public string DiskWmiPath;

        /// <summary>
        /// SD_STORAGE_DEVICE_ID.FilerEntry
        /// SD_STC_DISK_INFO_ENTRY.FilerEntry
        /// </summary>
        public string ControllerName;
        public string ControllerIgroup;
        public string ControllerIgroupType;
        public IList<string> ControllerAddresses;
        public string ControllerLunPath;
        public string ControllerVolumeName;

        /// <summary>
        /// In Ontap revision: "windows", "windows_gpt",
        /// "windows_nt", "windows_2008" or "windows_lh"
        /// </summary>
        public string ControllerLunOsType;
        public string ControllerSnapshot;
        public string ControllerQtree;

        /// <summary>
        /// from SD_STC_SUB_STORAGE_INFO.StorageTargetList
        /// </summary>
        public string ControllerOntapRevision;
        public string ControllerModel;

        public IScsiTargetInfo IScsiTarget;
        public FcpTargetInfo FcpTarget;

        public bool? IsClustered;
        public string ClusterResourceName;
        public string ClusterResourceOwnerGroup;
        public string ClusterResourceOwnerNode;
        
        /// <summary>
        /// When true, UpdateClusterAttributes keeps the existing HostDrivePath instead of taking
        /// the cluster partition's device name; ApplyCsvAttributes resets it to false for shared
        /// volumes.
        /// </summary>
        public bool IsVMP;

        public string DevicePath;
        
        public SdVirtualDisk VirtualDisk;
        public string DataStoreName;

        public string RdmFileName;
        public bool? IsRawDeviceMapping;

        /// <summary>
        /// Gets the Controller mode.
        /// </summary>
        public string ControllerMode
        {
            get
            {
                // A null or empty revision gives "Unknown" rather than a guess between the two
                // modes.
                if(string.IsNullOrEmpty(ControllerOntapRevision))
                {
                    return "Unknown";
                }

                // This is a case-sensitive substring test, so a revision containing "Cluster-Mode"
                // gives "Cluster" and any other non-empty text gives "Classic".
                return ControllerOntapRevision.Contains("Cluster-Mode") ? "Cluster" : "Classic";
            }
        }
        public override string ToString()
        {
            // If both the drive path and the disk name are null, ToString returns null.
            if(string.IsNullOrEmpty(HostDrivePath))
            {
                return HostDiskName;
            }
            return HostDrivePath;
        }

        internal int DrivePathLength
        {
            get
            {
                // Returns 0 for a null or empty path, so callers can compare lengths without null
                // checks.
                return string.IsNullOrEmpty(HostDrivePath) ? 0 : HostDrivePath.Length;
            }
        }

        /// <summary>
        /// Yields the disk's identity as text, preferring the GPT GUID over the MBR signature, or
        /// null when neither is known.
        /// </summary>
        internal string ClusterId
        {
            get
            {
                if(HostGptGuid != null)
                {
                    // The GUID's default format is wrapped in braces, giving
                    // "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}".
                    return "{" + HostGptGuid + "}";
                }
                if(HostMbrSignature != null)
                {
                    // The MBR signature is rendered in decimal, so 305419896 gives "305419896".
                    return HostMbrSignature.ToString();
                }
                return null;
            }
        }

        /// <summary>
        /// Copies field by field. FcpTarget, IsVMP, DevicePath, VirtualDisk, DataStoreName,
        /// RdmFileName and IsRawDeviceMapping are not assigned here and keep the destination's
        /// values.
        /// </summary>
        internal virtual void CopyTo(DiskResource destination)
        {
            destination.HostDrivePath = HostDrivePath;
            destination.HostDiskName = HostDiskName;
            destination.HostVolume = HostVolume;
            destination.HostVolumeIsCsv = HostVolumeIsCsv;
            destination.HostGptGuid = HostGptGuid;
            destination.HostMbrSignature = HostMbrSignature;
            destination.HostDiskIndex = HostDiskIndex;
            destination.DiskSerialNumber = DiskSerialNumber;
            destination.DiskSize = DiskSize;
            destination.DiskWmiPath = DiskWmiPath;
            destination.ControllerName = ControllerName;
            destination.ControllerIgroup = ControllerIgroup;
            // The list reference itself is assigned, so both objects share one list and changes
            // through either are visible in both.
            destination.ControllerAddresses = ControllerAddresses;
            destination.ControllerLunPath = ControllerLunPath;
            destination.ControllerVolumeName = ControllerVolumeName;
            destination.ControllerIgroupType = ControllerIgroupType;
            destination.ControllerLunOsType = ControllerLunOsType;
            destination.ControllerSnapshot = ControllerSnapshot;
            destination.ControllerQtree = ControllerQtree;
            destination.ControllerOntapRevision = ControllerOntapRevision;
            destination.ControllerModel = ControllerModel;
            destination.IScsiTarget = IScsiTarget;
            destination.IsClustered = IsClustered;
            destination.ClusterResourceName = ClusterResourceName;
            destination.ClusterResourceOwnerGroup = ClusterResourceOwnerGroup;
            destination.ClusterResourceOwnerNode = ClusterResourceOwnerNode;
        }
    }

    public class ClusterDiskResource : DiskResource
    {
        public string ClusterGroup;
        public string ClusterResource;
        public string ClusterNode;

        /// <summary>
        /// Prefers the cluster resource name, then falls back to the base drive path or disk name.
        /// </summary>
        public override string ToString()
        {
            if(!string.IsNullOrEmpty(ClusterResource))
            {
                return ClusterResource;
            }
            return base.ToString();
        }

        internal override void CopyTo(DiskResource destination)
        {
            base.CopyTo(destination);
            // This is true only when the destination's runtime type is this type or derives from
            // it, which makes the cast safe. A plain DiskResource receives only the base fields.
            if(GetType().IsAssignableFrom(destination.GetType()))
            {
                var d = (ClusterDiskResource)destination;
                d.ClusterGroup = ClusterGroup;
                d.ClusterResource = ClusterResource;
                d.ClusterNode = ClusterNode;
            }
        }
    }

    /// <summary>
    /// Holds one cluster handle and a cached disk list, so the same instance should be reused to
    /// keep Initialize from reopening the cluster.
    /// </summary>
    internal class ClusterService
    {
        private Cluster _cluster;
        private IList<Resource> _disks;
        /// <summary>
        /// At most one of these flags becomes true, and neither is ever reset.
        /// </summary>
        private bool _initialized;
        private bool _failed;

        /// <summary>
        /// Initializes the ClusterService.
        /// Tries once and will never try again even if it failed.
        /// Log warning on lazy initialization error.
        /// </summary>
        /// <returns>True when operational, false otherwise.</returns>
        public bool Initialize()
        {
            // A failed attempt is remembered so later calls return at once instead of retrying the
            // cluster open.
            if(_failed)
            {
                return false;
            }
            if (_initialized)
            {
                return true;
            }
            try
            {
                _cluster = Cluster.Open();
                var resources = _cluster.GetResources();
                // Only resources typed "Physical Disk" are kept. ToList takes a snapshot so later
                // lookups do not re-query the cluster.
                var disks = resources.Where(r => r.TypeName == "Physical Disk");
                _disks = disks.ToList();
                _initialized = true;
            }
            catch(Exception e)
            {
                // The failure is only logged as a warning, so callers see false and carry on
                // without cluster data.
                PelnetiaLogger.LogWarning("Unable to retrieve cluster disk information", e);
                _failed = true;
            }
            return _initialized;
        }

        public IEnumerable<string> GetNodes()
        {
            if(!Initialize())
            {
                // Returns an empty list rather than null when the cluster is unavailable.
                return new List<string>();
            }

            return _cluster.GetNodeNames();
        }

        public void UpdateClusterAttributes(DiskResource hostDisk)
        {
            // Without an MBR signature or a GPT GUID there is nothing to match on, so IsClustered
            // is left unchanged.
            if(hostDisk.HostMbrSignature == null && hostDisk.HostGptGuid == null)
            {
                return;
            }

            // When the cluster cannot be opened, IsClustered stays as it was, possibly null,
            // rather than becoming false.
            if(!Initialize())
            {
                return;
            }

            Resource diskResource = null;
            Resource.DiskInfo diskInfo = null;

            try
            {
                // Set to false before the search so that a disk matching no cluster resource is
                // reported as not clustered rather than unknown.
                hostDisk.IsClustered = false;
                FindDisk(hostDisk, ref diskResource, ref diskInfo);
                // Both are checked because FindDisk may leave diskInfo holding the last disk's
                // info even when nothing matched.
                if(diskResource == null || diskInfo == null)
                {
                    return;
                }

                hostDisk.IsClustered = true;
                hostDisk.ClusterResourceName = diskResource.Name;
                var status = diskResource.GetStatus();
                hostDisk.ClusterResourceOwnerNode = status.NodeName;
                hostDisk.ClusterResourceOwnerGroup = status.GroupName;

                // Only the first partition supplies the drive path and volume.
                if(diskInfo.partitionInfo != null && diskInfo.partitionInfo.Count > 0)
                {
                    if(!hostDisk.IsVMP)
                    {
                        hostDisk.HostDrivePath = diskInfo.partitionInfo[0].szDeviceName;
                    }

                    // For example, a VolumeGuid of abc gives \\?\Volume{abc}\.
                    hostDisk.HostVolume =
                        @"\\?\Volume{" + diskInfo.partitionInfo[0].VolumeGuid + "}\\";
                }

                // Runs after the partition step so that CSV values override the volume and drive
                // path set above.
                ApplyCsvAttributes(hostDisk, diskResource);

                // Runs last so that it applies to whichever drive path the earlier steps left.
                hostDisk.HostDrivePath =
                    PathUtils.AddSlashForMountPointPath(hostDisk.HostDrivePath);
            }
            catch(Exception e)
            {
                // The error is logged, not rethrown, so hostDisk keeps whatever fields were set
                // before the failure.
                PelnetiaLogger.LogError("Unable to get cluster attributes of disk", e);
            }
        }

        private void ApplyCsvAttributes(DiskResource hostDisk, Resource diskResource)
        {
            var csvInfos = diskResource.GetCsvInfo();
            // Only the first CSV entry is used. For example, a root of C:\ClusterStorage and a
            // friendly name of Volume1 give C:\ClusterStorage\Volume1.
            if(csvInfos != null && csvInfos.Count > 0)
            {
                hostDisk.IsVMP = false;
                hostDisk.HostVolumeIsCsv = true;
                hostDisk.HostVolume = csvInfos[0].szVolumeName;
                hostDisk.HostDrivePath = _cluster.GetSharedVolumesRoot() + "\\" +
                                         csvInfos[0].szVolumeFriendlyName;
            }
        }

        /// <summary>
        /// Stops at the first matching disk. diskInfo is overwritten on every pass, but
        /// diskResource is set only on a match.
        /// </summary>
        private void FindDisk(DiskResource hostDisk,
                              ref Resource diskResource,
                              ref Resource.DiskInfo diskInfo)
        {
            foreach(var disk in _disks)
            {
                diskInfo = disk.GetDiskInfo();
                if(diskInfo != null)
                {
                    // When the host has an MBR signature, only that is compared and the GPT test
                    // is skipped for this disk.
                    if(hostDisk.HostMbrSignature != null)
                    {
                        if(diskInfo.MbrSignature != hostDisk.HostMbrSignature)
                        {
                            continue;
                        }
                        disk.SetVMPAttributes(diskInfo, hostDisk);
                        diskResource = disk;
                        break;
                    }

                    var gptGuid = diskInfo.GptGuid;
                    var hostGptGuid = hostDisk.HostGptGuid;
                    // When called from UpdateClusterAttributes with no MBR signature, the host
                    // GUID is non-null here, so only the equality test can match.
                    if((gptGuid == null && hostGptGuid == null) ||
                       (gptGuid != null && gptGuid == hostGptGuid))
                    {
                        disk.SetVMPAttributes(diskInfo, hostDisk);
                        diskResource = disk;
                        break;
                    }
                }
            }
        }
    }

    public class DiskResourceDiskIndexEqualityComparer : IEqualityComparer<DiskResource>
    {
        public bool Equals(DiskResource d1, DiskResource d2)
        {
            // Disks without an index never compare equal, not even a disk compared with itself.
            if(d1.HostDiskIndex != null &&
               d2.HostDiskIndex != null &&
               d1.HostDiskIndex.Value == d2.HostDiskIndex.Value)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(DiskResource d)
        {
            // A missing index hashes as 101, and an index of 3 hashes as 3. Equal indexes
            // therefore always share a hash.
            return (d.HostDiskIndex != null
                        ? (int)d.HostDiskIndex.Value
                        : 101).GetHashCode();
        }
    }
}
