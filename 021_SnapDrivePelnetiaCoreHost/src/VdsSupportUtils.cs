/*
 * Copies the fields of one discovered DiskResource into three response shapes: the host-side
 * SDFilesystem, the storage-side SDStorageSystemLUN with its volume and storage system id, and the
 * flat Disk model. Each method reads only its argument and builds a new object, and no state is
 * shared, so the three can be called in any order. Flags such as GaldaLorDisk and Snapshot come
 * from whether a controller string is non-empty. The partition style is chosen from which of the
 * GPT GUID or MBR signature is set, with GPT checked first.
 */
using System;
using SMCoreContracts;
using SnapDrive.HostUtilities.DiskDiscovery;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;

namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// Turns a disk found through VDS into the host and storage system resources of its storage
    /// footprint, and into the disk model of the responses.
    /// </summary>
    public static class VdsSupportUtils
    {
        public static SDFilesystem GetSanStorageFootprintHostResource(DiskResource diskResource)
        {
            SDFilesystem fileSystem = new SDFilesystem();
            fileSystem.Volume = diskResource.HostVolume;
            fileSystem.DiskSerialNumber = diskResource.DiskSerialNumber;
            // A missing disk index stays null in DiskID rather than becoming 0.
            fileSystem.DiskID = diskResource.HostDiskIndex.HasValue ? (int?)diskResource.HostDiskIndex.Value : null;
            // A disk counts as GaldaLorDisk whenever a controller name is present; null and ""
            // both give false.
            fileSystem.GaldaLorDisk = !string.IsNullOrEmpty(diskResource.ControllerName);
            fileSystem.CSVDisk = diskResource.HostVolumeIsCsv;
            fileSystem.Shared = diskResource.IsClustered;
            fileSystem.ClusterResourceName = diskResource.ClusterResourceName;
            fileSystem.ClusterResourceOwnerGroup = diskResource.ClusterResourceOwnerGroup;
            fileSystem.ClusterResourceOwnerNode = diskResource.ClusterResourceOwnerNode;
            // Null and empty ControllerSnapshot both give false.
            fileSystem.Snapshot = !string.IsNullOrEmpty(diskResource.ControllerSnapshot);
            // These two are always false on this path; nothing in DiskResource is read for them.
            fileSystem.HyperVPassthrough = false;
            fileSystem.IsVMDKBased = false;
            fileSystem.DataStoreName = diskResource.DataStoreName;
            fileSystem.RdmFileName = diskResource.RdmFileName;
            fileSystem.IsRawDeviceMapping = diskResource.IsRawDeviceMapping;
            fileSystem.ResourceType = ResourceType.SDStorageLunPath;

            // The drive path names the resource when the volume has one, else the volume itself.
            fileSystem.Mount = new string[] { diskResource.HostDrivePath };
            // Example: with HostDrivePath "" the volume name is passed to
            // AddSlashForMountPointPath; with a drive path such as C:\mnt\data the drive path is
            // passed instead.
            fileSystem.ResourceName = PathUtils.AddSlashForMountPointPath(
                string.IsNullOrEmpty(diskResource.HostDrivePath) ? diskResource.HostVolume : diskResource.HostDrivePath);
            if (diskResource.HostVolumeIsCsv)
            {
                // The reparse point reuses the normalized ResourceName, so this must stay after
                // the assignment above.
                fileSystem.CSVReparsePoint = fileSystem.ResourceName;
            }

            // When both the GPT GUID and the MBR signature are set, GPT wins; with neither,
            // PartitionType keeps its default.
            if (diskResource.HostGptGuid.HasValue)
            {
                fileSystem.PartitionType = PartitionStyle.GPT;
            }
            else if (diskResource.HostMbrSignature.HasValue)
            {
                fileSystem.PartitionType = PartitionStyle.MBR;
            }
            return fileSystem;
        }

        public static SDStorageSystemLUN GetSanStorageFootprintStorageSystemResource(DiskResource diskResource, string storageSystemMode)
        {
            SDStorageSystemLUN lun = new SDStorageSystemLUN();
            lun.LunPath = diskResource.ControllerLunPath;
            // Example: controller "c1" and path "/vol/v1/lun1" give "c1:/vol/v1/lun1"; a null
            // ControllerName gives ":/vol/v1/lun1", since string concatenation treats null as
            // empty.
            lun.ResourceName = diskResource.ControllerName + ":" + diskResource.ControllerLunPath;
            lun.SerialNumber = diskResource.DiskSerialNumber;
            lun.Size = diskResource.DiskSize.HasValue ? (ulong?)diskResource.DiskSize.Value : null;
            lun.IgroupName = diskResource.ControllerIgroup;
            lun.ResourceType = ResourceType.SDStorageLunPath;

            lun.Volume = new SDStorageVolume();
            lun.Volume.Vserver = diskResource.ControllerName;
            // Name and ResourceName get the same value; when the controller gives no volume name,
            // PathUtils derives it from the LUN path.
            lun.Volume.Name = lun.Volume.ResourceName = string.IsNullOrEmpty(diskResource.ControllerVolumeName)
                ? PathUtils.GetVolumeNameFromLunPath(diskResource.ControllerLunPath)
                : diskResource.ControllerVolumeName;

            // The storage system is identified by ControllerName alone, and the caller's mode
            // string is stored unchanged.
            lun.StorageSystemId = new SDStorageSystemId(new SDNetworkResourceId(diskResource.ControllerName));
            lun.StorageSystemId.Mode = storageSystemMode;
            return lun;
        }

        public static Disk GetDiskFromDiskResource(DiskResource diskResource)
        {
            return new Disk
            {
                Path = diskResource.DevicePath,
                FriendlyName = diskResource.HostDiskName,
                Number = diskResource.HostDiskIndex,
                SerialNumber = diskResource.DiskSerialNumber,
                Size = diskResource.DiskSize.HasValue ? (ulong?)diskResource.DiskSize.Value : null,
                Signature = diskResource.HostMbrSignature,
                Guid = diskResource.HostGptGuid.HasValue ? diskResource.HostGptGuid.Value.ToString() : null,
                PartitionStyle = diskResource.HostGptGuid.HasValue ? (ushort?)PartitionStyleInternal.GPT
                    : diskResource.HostMbrSignature.HasValue ? (ushort?)PartitionStyleInternal.MBR : null,
                IsClustered = diskResource.IsClustered,
                ClusterResourceName = diskResource.ClusterResourceName,
                ClusterResourceOwnerGroup = diskResource.ClusterResourceOwnerGroup,
                ClusterResourceOwnerNode = diskResource.ClusterResourceOwnerNode,
                DataStoreName = diskResource.DataStoreName,
                RdmFileName = diskResource.RdmFileName,
                IsRawDeviceMapping = diskResource.IsRawDeviceMapping
            };
        }
    }
}
