using System;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SMCoreContracts.Virtualization;

namespace SnapDrivePlugIn
{
    using SMC = SMCoreContracts;

    public static class CloneHelper
    {
        /// <summary>
        /// This method checks whether a clone request is valid or not
        /// </summary>
        public static bool IsValid(this SMC.SmCreateCloneRequest request)
        {
            // A request with no clones is treated as invalid, so callers reject it before
            // rescanning or taking further action.
            if (request == null || 
                    request.Clones == null || 
                    request.Clones.Count() <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method retreives the disk serial number to be mounted from a given clone component mapping
        /// </summary>
        public static string GetDiskToBeMounted(this SMC.SmCloneComponentMapping mapping)
        {
            // Returns an empty string rather than null when there is no clone footprint, so
            // callers always get a string to log or pass on.
            if (mapping == null ||
                    mapping.clonestorageFootPrint == null)
            {
                return string.Empty;
            }
            return mapping.clonestorageFootPrint.GetDiskId();
        }

        /// <summary>
        /// True only when the source filesystem is an SDFilesystem whose raw device mapping flag is
        /// set; null or another resource type gives false.
        /// </summary>
        public static bool IsRDMContext(this SMC.SmCloneComponentMapping cloneComponentMapping)
        {
            bool isRDMContext = false;
            if (cloneComponentMapping != null &&
                cloneComponentMapping.sourcestorageFootPrint != null &&
                cloneComponentMapping.sourcestorageFootPrint.HostResource != null)

            {
                SDFilesystem fs = cloneComponentMapping.sourcestorageFootPrint.HostResource as SDFilesystem;
                if (fs != null &&
                    fs.IsRawDeviceMapping != null &&
                    fs.IsRawDeviceMapping != null)
                {
                    // A null flag is treated the same as false.
                    isRDMContext = fs.IsRawDeviceMapping.Value;
                }
            }

            return isRDMContext;
        }

        /// <summary>
        /// Same rule as the mapping overload, but read from the clone info's source filesystem.
        /// </summary>
        public static bool IsRDMContext(this DiskCloneInfo diskCloneInfo)
        {
            bool isRDMContext = false;
            if (diskCloneInfo != null &&
                diskCloneInfo.SourceFileSystem != null)
            {
                SDFilesystem sourceFileSystem = diskCloneInfo.SourceFileSystem as SDFilesystem;
                if (sourceFileSystem != null &&
                    sourceFileSystem.IsRawDeviceMapping != null &&
                    sourceFileSystem.IsRawDeviceMapping != null)
                {
                    isRDMContext = sourceFileSystem.IsRawDeviceMapping.Value;
                }
            }

            return isRDMContext;
        }

        /// <summary>
        /// This method returns the disk id for a given storage footprint
        /// This takes care of the logic of determining whether VHD or PhysicalDisk context is to be used
        /// </summary>
        public static string GetDiskId(this SMC.SDStorageFootprint storageFootPrint)
        {
            if(storageFootPrint == null)
            {
                return string.Empty;
            }

            // A virtual disk id takes priority; the LUN serial number is used only when there is
            // no virtual disk or its id is empty.
            if (storageFootPrint.VirtualResource != null)
            {
                SdVirtualDisk virtualDisk = storageFootPrint.VirtualResource as SdVirtualDisk;
                if (virtualDisk != null &&
                    !string.IsNullOrEmpty(virtualDisk.DiskId))
                {
                    return virtualDisk.DiskId;
                }
            }

            if (storageFootPrint.StorageSystemResource != null)
            {
                SMC.SDStorageSystemLUN storageSystemLun = storageFootPrint.StorageSystemResource as SMC.SDStorageSystemLUN;
                if (storageSystemLun != null)
                {
                    //For FlexClone, serial number of Source LUN will be same
                    return storageSystemLun.SerialNumber;
                }
            }

            // Empty when neither a virtual disk id nor a storage system LUN is available.
            return string.Empty;
        }

        /// <summary>
        /// This method returns the user specified mount point root for cloning.
        /// </summary>
        public static string GetMountPointRootforCloning(this SMC.SmCreateCloneRequest request)
        {
            // A root is returned only when automatic mount point assignment is off and a path is
            // given; otherwise empty, which means a free drive letter or mount point is picked
            // automatically.
            if (request != null &&
                request.CloneConfiguration != null)
            {
                SMC.SmCloneConfiguration cloneConfiguration = request.CloneConfiguration as SMC.SmCloneConfiguration;
                if (cloneConfiguration != null &&
                        cloneConfiguration.CloneConfigurationFileSystem != null &&
                         cloneConfiguration.CloneConfigurationFileSystem.AutoAssignMountPoint == false &&
                         !string.IsNullOrEmpty(cloneConfiguration.CloneConfigurationFileSystem.AssignMountPointUnderPath))
                {
                    return cloneConfiguration.CloneConfigurationFileSystem.AssignMountPointUnderPath;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// This method check whether a given delete clone request is valid or not
        /// </summary>
        public static bool IsValid(this SMC.SmDeleteCloneRequest request)
        {
            // A delete request with no clones is invalid, so delete and post-delete stop before
            // any unmap or rescan.
            if (request == null ||
                    request.clones == null ||
                    request.clones.Count() <= 0)
            {
                return false;
            }
            return true;
        }
    }
}
