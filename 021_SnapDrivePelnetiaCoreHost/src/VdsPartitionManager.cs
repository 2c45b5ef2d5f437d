namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using System.Linq;
    using SMCoreContracts;
    using SnapDrive.HostUtilities.DiskDiscovery;
    using SnapDrive.HostUtilities.Vds;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using VdsPartitionStyle = SnapDrive.HostUtilities.Vds.PartitionStyle;

    /// <summary>
    /// The disk and partition steps of the VDS strategy (hosts that have no storage management
    /// WMI provider). Each step finds its disk by serial number through VDS; failures come back
    /// as E_FAIL results.
    /// </summary>
    public partial class VdsPartitionManager
    {
        // VDS_DF_READ_ONLY
        private const uint DiskFlagReadOnly = 0x40;

        public InitializeDiskResponse Initialize(InitializeDiskRequest request)
        {
            var response = new InitializeDiskResponse();
            // Starts as S_OK; Fail overwrites it on any exception.
            response.Result.SDError = (int)SDCommonErrorCode.S_OK;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VdsService vds = VdsService.GetVdsService(request.Host);
                VdsDisk disk = GetDisk(vds, request.Lun.SerialNumber, request.Host);
                InitializeDisk(vds, disk, request.PartitionStyle);
                response.Disk = GetDisk(disk);
            }
            catch (Exception ex)
            {
                // Every failure is reported as E_FAIL, with the exception's message appended.
                Fail(response.Result, "Failed to initialize disk", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        public CreatePartitionResponse CreatePartition(CreatePartionRequest request)
        {
            var response = new CreatePartitionResponse();
            response.Result.SDError = (int)SDCommonErrorCode.S_OK;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VdsService vds = VdsService.GetVdsService(request.Host);
                VdsDisk disk = GetDisk(vds, request.Disk.SerialNumber, request.Host);
                VdsVolume volume = CreateVolume(disk, request.UseMaximumSize, request.Size, request.DriveLetter);
                response.VolumeGuid = volume.GetVolumeGuidPaths().FirstOrDefault();
            }
            catch (Exception ex)
            {
                Fail(response.Result, "Failed to create partition", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// VDS sets the read-only and offline state of a disk; its signature and GUID it does not.
        /// </summary>
        public SetDiskAttributesResponse SetDiskAttributes(SetDiskAttributesRequest request)
        {
            var response = new SetDiskAttributesResponse();
            response.Result.SDError = (int)SDCommonErrorCode.S_OK;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Checked before the disk is looked up, so a request that also sets read-only or
                // offline changes nothing.
                if (request.Signature.HasValue || !string.IsNullOrEmpty(request.Guid))
                {
                    throw new PelnetiaException("The disk signature and GUID cannot be set through VDS");
                }
                // These steps use the local machine's VDS service and report errors against the
                // local machine name.
                VdsDisk disk = GetDisk(VdsService.GetVdsService(), request.DiskSerialNumber, Environment.MachineName);
                if (request.IsReadOnly.HasValue)
                {
                    if (request.IsReadOnly.Value)
                    {
                        // The read-only flag is applied before the online or offline step.
                        disk.SetFlags((DiskFlags)DiskFlagReadOnly);
                    }
                    else
                    {
                        disk.ClearFlags((DiskFlags)DiskFlagReadOnly);
                    }
                }
                if (request.Offline.HasValue)
                {
                    if (request.Offline.Value)
                    {
                        disk.Offline();
                    }
                    else
                    {
                        disk.Online();
                    }
                }
            }
            catch (Exception ex)
            {
                Fail(response.Result, "Failed to set disk attributes", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        public OnlineDiskResponse OnlineDisk(OnlineDiskRequest request)
        {
            var response = new OnlineDiskResponse();
            response.Result.SDError = (int)SDCommonErrorCode.S_OK;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                GetDisk(VdsService.GetVdsService(), request.DiskSerialNumber, Environment.MachineName).Online();
            }
            catch (Exception ex)
            {
                Fail(response.Result, "Failed to bring disk online", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        public OfflineDiskResponse OfflineDisk(OfflineDiskRequest request)
        {
            var response = new OfflineDiskResponse();
            response.Result.SDError = (int)SDCommonErrorCode.S_OK;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                GetDisk(VdsService.GetVdsService(), request.DiskSerialNumber, Environment.MachineName).Offline();
            }
            catch (Exception ex)
            {
                Fail(response.Result, "Failed to take disk offline", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Grows or shrinks the last volume of the disk to the requested size in bytes.
        /// </summary>
        public ResizeDiskResponse ResizeDisk(ResizeDiskRequest request)
        {
            var response = new ResizeDiskResponse();
            response.Result.SDError = (int)SDCommonErrorCode.S_OK;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VdsService vds = VdsService.GetVdsService(request.Host);
                VdsVolume volume = GetVolume(GetDisk(vds, request.Disk.SerialNumber, request.Host));
                // Sizes are in bytes, and an equal size changes nothing. A 10 GiB volume asked for
                // 12 GiB is extended by 2 GiB.
                if (request.Size > volume.Size)
                {
                    volume.Extend(request.Size - volume.Size);
                }
                else if (request.Size < volume.Size)
                {
                    ulong reclaim = volume.Size - request.Size;
                    // The bytes to reclaim are passed as both arguments. A 12 GiB volume asked for
                    // 10 GiB gives 2 GiB.
                    volume.Shrink(reclaim, reclaim);
                }
            }
            catch (Exception ex)
            {
                Fail(response.Result, "Failed to resize disk", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// The smallest and largest size, in bytes, that the volume may be resized to.
        /// </summary>
        public GetSupportedSizeResponse GetSupportedSize(GetSupportedSizeRequest request)
        {
            var response = new GetSupportedSizeResponse();
            response.Result.SDError = (int)SDCommonErrorCode.S_OK;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VdsService vds = VdsService.GetVdsService(request.Host);
                VdsVolume volume = GetVolume(GetDisk(vds, request.Disk.SerialNumber, request.Host));
                // A 10 GiB volume with 3 GiB reclaimable and 5 GiB extendable gives a minimum of 7
                // GiB and a maximum of 15 GiB.
                response.minSize = volume.Size - volume.GetReclaimableBytes();
                response.maxSize = volume.Size + volume.GetExtendableBytes();
            }
            catch (Exception ex)
            {
                Fail(response.Result, "Failed to get the supported sizes", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Initializes the disk, makes one volume on it and formats the volume with NTFS.
        /// </summary>
        public CreateWindowsFileSystemResponse CreateWindowsFileSystem(CreateWindowsFileSystemRequest request)
        {
            var response = new CreateWindowsFileSystemResponse();
            response.Result.SDError = (int)SDCommonErrorCode.S_OK;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VdsService vds = VdsService.GetVdsService(request.Host);
                VdsDisk disk = GetDisk(vds, request.Lun.SerialNumber, request.Host);
                // Only a disk with no partition table is initialized. An existing table is kept,
                // and the requested style is then not used.
                if (disk.PartitionStyle == VdsPartitionStyle.Unknown)
                {
                    InitializeDisk(vds, disk, request.PartitionStyle);
                }
                // No access path is given here; the drive letter is added only after formatting.
                VdsVolume volume = CreateVolume(disk, request.UseMaximumSize, request.Size, null);
                if (request.ClusterSize.HasValue)
                {
                    volume.Format(request.Force, request.FileSystemLabel, request.ClusterSize.Value);
                }
                else
                {
                    volume.Format(request.Force, request.FileSystemLabel);
                }
                if (!string.IsNullOrEmpty(request.DriveLetter))
                {
                    volume.AddAccessPath(request.DriveLetter);
                }
                // Refreshed so the returned disk shows the new partition and volume.
                disk.Refresh();
                response.Disk = GetDisk(disk);
                response.VolumeGuid = volume.GetVolumeGuidPaths().FirstOrDefault();
            }
            catch (Exception ex)
            {
                Fail(response.Result, "Failed to create the file system", ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        private static VdsDisk GetDisk(VdsService vds, string diskSerialNumber, string host)
        {
            VdsDisk disk = VdsHelper.GetVdsDisk(vds, diskSerialNumber);
            if (disk == null)
            {
                throw new PelnetiaException(string.Format("Disk [{0}] is not found on host {1}", diskSerialNumber, host));
            }
            return disk;
        }

        private static Disk GetDisk(VdsDisk disk)
        {
            return VdsSupportUtils.GetDiskFromDiskResource(new DiskService().GetDiskResource(disk));
        }

        /// <summary>
        /// A disk without a partition table goes into a new pack of the basic provider with the
        /// given style (GPT unless MBR).
        /// </summary>
        private static void InitializeDisk(VdsService vds, VdsDisk disk, SMCoreContracts.PartitionStyle partitionStyle)
        {
            VdsPack pack = vds.GetBasicProvider().CreatePack();
            // Any style other than MBR is initialized as GPT.
            pack.AddDisk(disk, partitionStyle == SMCoreContracts.PartitionStyle.MBR ? VdsPartitionStyle.Mbr : VdsPartitionStyle.Gpt);
            // Refreshed so later steps see the new partition style.
            disk.Refresh();
        }

        private static VdsVolume CreateVolume(VdsDisk disk, bool useMaximumSize, ulong size, string accessPath)
        {
            // A size of 0 is treated as a request for the largest partition.
            if (useMaximumSize || size == 0)
            {
                disk.CreatePartition();
            }
            else
            {
                disk.CreatePartition((long)size);
            }
            // The new volume is taken to be the last volume on the disk's pack.
            VdsVolume volume = GetVolume(disk);
            if (!string.IsNullOrEmpty(accessPath))
            {
                volume.AddAccessPath(accessPath);
            }
            return volume;
        }

        private static VdsVolume GetVolume(VdsDisk disk)
        {
            // ResizeDisk, GetSupportedSize and CreateVolume all act on this last volume only.
            VdsVolume volume = disk.GetPack().GetLastVolumeOnDisk();
            if (volume == null)
            {
                throw new PelnetiaException(string.Format("No volume is found on disk {0}", disk.Name));
            }
            return volume;
        }

        private static void Fail(SDMessage result, string what, Exception ex)
        {
            PelnetiaLogger.LogError(what, ex);
            result.SDError = (int)SDCommonErrorCode.E_FAIL;
            // For example: "Failed to resize disk. Details: " followed by the exception's message.
            result.Message = string.Format("{0}. Details: {1}", what, ex.Message);
        }
    }
}
