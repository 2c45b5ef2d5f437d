/*
 * Copies the disk information of a VDInfo into a SAN footprint's host side (SDFilesystem) and
 * storage side (SDStorageSystemLUN). The host method also chooses the resource name and the
 * partition type. The storage method names the LUN "filer:path" and builds its volume and storage
 * system id from the filer name and disk path.
 */
using System;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Fills the host and storage system resources of a SAN storage footprint from the disk
    /// information (VDInfo) of the older SnapDrive interface.
    /// </summary>
    public static class SANLegacySupportUtils
    {
        public static void SetSanStorageFootprintHostResource(SDFilesystem fileSystem, VDInfo disk)
        {
            fileSystem.Volume = disk.szVolumeName;
            fileSystem.DiskSerialNumber = disk.szDiskSerialNum;
            fileSystem.PortNumber = disk.SCSIPortNumber;
            fileSystem.BusNumber = disk.BusNumber;
            fileSystem.TargetID = disk.TargetId;
            fileSystem.Lun = disk.Lun;
            fileSystem.DiskID = disk.DiskID;
            // The disk counts as one of these whenever it reports a filer name.
            fileSystem.GaldaLorDisk = !string.IsNullOrEmpty(disk.szFilerName);
            fileSystem.BootOrSystemDisk = disk.bBootOrSystemDisk;
            fileSystem.VolumeHasMountPoints = disk.bVolumeHasMountPoints;
            fileSystem.Shared = disk.bShared;
            fileSystem.Snapshot = disk.bSnapShot;
            // A null bCSVDisk becomes false, so CSVDisk is never null after this call, and the CSV
            // checks below compare with true.
            fileSystem.CSVDisk = disk.bCSVDisk.HasValue ? disk.bCSVDisk : false;
            fileSystem.HyperVPassthrough = false;
            fileSystem.DataStoreName = disk.szDataStoreName;
            fileSystem.RdmFileName = disk.szRdmFileName;
            fileSystem.ResourceType = ResourceType.SDStorageLunPath;

            // ResourceName precedence, lowest to highest: the volume, the first mount point, the
            // CSV reparse point.
            fileSystem.ResourceName = disk.szVolumeName;
            // With mount points "E:\m1" and "E:\m2" on volume V, ResourceName becomes "E:\m1"
            // instead of V.
            if (disk.MountInfoBuffer != null && disk.MountInfoBuffer.Count > 0)
            {
                fileSystem.Mount = disk.MountInfoBuffer.Select(m => m.szMountPoint).ToArray();
                fileSystem.ResourceName = fileSystem.Mount[0];
            }
            if (fileSystem.CSVDisk == true)
            {
                fileSystem.ResourceName = disk.szCSVReparsePoint;
            }
            // A null or empty name, such as a CSV disk without a reparse point, is left
            // unnormalised.
            if (!string.IsNullOrEmpty(fileSystem.ResourceName))
            {
                fileSystem.ResourceName = PathUtils.AddSlashForMountPointPath(fileSystem.ResourceName);
            }
            // The reparse point is stored in the same normalised form as ResourceName.
            if (fileSystem.CSVDisk == true)
            {
                fileSystem.CSVReparsePoint = fileSystem.ResourceName;
            }

            // Unknown style leaves PartitionType unchanged. Any style other than MBR or unknown is
            // treated as GPT.
            if (disk.eLUNPartitionStyle == SdELUNPartitionStyle.eMBRPartitionStyle)
            {
                fileSystem.PartitionType = PartitionStyle.MBR;
            }
            else if (disk.eLUNPartitionStyle != SdELUNPartitionStyle.eUnknownPartitionStyle)
            {
                fileSystem.PartitionType = PartitionStyle.GPT;
            }
        }

        public static void SetSanStorageFootprintStorageSystemResource(SDStorageSystemLUN lun, VDInfo disk, string storageSystemMode)
        {
            lun.LunPath = disk.szFilerDiskPath;
            // For filer "svm1" and path "/vol/v1/lun1" the name is "svm1:/vol/v1/lun1".
            lun.ResourceName = disk.szFilerName + ":" + disk.szFilerDiskPath;
            lun.SerialNumber = disk.szDiskSerialNum;
            lun.Size = disk.uiDiskSize;
            lun.ResourceType = ResourceType.SDStorageLunPath;

            lun.Volume = new SDStorageVolume();
            lun.Volume.Vserver = disk.szFilerName;
            // The volume name comes from the LUN path, and Name and ResourceName share it.
            lun.Volume.Name = lun.Volume.ResourceName = PathUtils.GetVolumeNameFromLunPath(disk.szFilerDiskPath);
            lun.Volume.FlexCloneEnabled = disk.bFlexCloneEnabled;
            lun.Volume.SnapMirrorSource = disk.bSnapMirSrc;
            lun.Volume.SnapVaultPrimary = disk.bSnapVaultPrimary;

            // The storage system id is keyed by the filer name, and its mode comes from the
            // caller.
            lun.StorageSystemId = new SDStorageSystemId(new SDNetworkResourceId(disk.szFilerName));
            lun.StorageSystemId.Mode = storageSystemMode;
        }
    }
}
