using System.Linq;
using SnapDrive.HostUtilities.Vds;

namespace SnapDrive.HostUtilities.DiskDiscovery
{
    /// <summary>
    /// The volume GUID path and the first access path of the first volume on a disk.
    /// </summary>
    internal class VolumeInfo
    {
        public string VolumePath;
        public string DrivePath;
    }

    /// <summary>
    /// Finds the volume of a host disk through VDS.
    /// </summary>
    internal class VolumeDiscovery
    {
        /// <summary>
        /// Both paths stay null when the disk carries no volume.
        /// </summary>
        public VolumeInfo GetVolumeInfo(uint diskIndex)
        {
            VolumeInfo info = new VolumeInfo();
            VdsVolume volume = VdsService.GetVdsService().GetVolumesForDiskIndex(diskIndex).FirstOrDefault();
            if (volume != null)
            {
                info.VolumePath = volume.GetVolumeGuidPaths().FirstOrDefault();
                info.DrivePath = volume.GetAccessPaths().FirstOrDefault();
            }
            return info;
        }
    }

    /// <summary>
    /// How a virtual machine reaches a host disk.
    /// </summary>
    public enum VmStorageType
    {
        Passthrough,
        VHD,
        Vmdk
    }
}
