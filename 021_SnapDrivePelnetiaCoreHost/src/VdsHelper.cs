using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SnapDrive.HostUtilities.DiskDiscovery;
using SnapDrive.HostUtilities.Vds;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// Disk and volume steps done through the Virtual Disk Service of a host.
    /// </summary>
    public static class VdsHelper
    {
        /// <summary>
        /// Rescans the host until a disk with the serial number shows, at most the configured VDS
        /// retry count; null when it never does.
        /// </summary>
        public static DiskResource WaitForHostDisk(string diskSerialNumber, string host)
        {
            long maxRetry = ConfigManager.GetConfigSettingVdsMaxRetryFileExist();
            int retryInterval = (int)ConfigManager.GetConfigSettingVdsRetryInterval();
            for (long attempt = 1; attempt <= maxRetry; attempt++)
            {
                try
                {
                    VdsService vds = VdsService.GetVdsService(host);
                    vds.StartRescanEx();
                    VdsDisk disk = GetVdsDisk(vds, diskSerialNumber);
                    if (disk != null)
                    {
                        return new DiskService().GetDiskResource(disk);
                    }
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogTrace(string.Format("Looking for disk [{0}] on host {1} failed: {2}", diskSerialNumber, host, ex.Message));
                }
                PelnetiaLogger.LogTrace(string.Format("Disk [{0}] not on host {1} yet, attempt {2} of {3}", diskSerialNumber, host, attempt, maxRetry));
                Thread.Sleep(retryInterval);
            }
            return null;
        }

        public static DiskResource SetDiskOnline(uint diskIndex, string host)
        {
            VdsService vds = VdsService.GetVdsService(host);
            VdsDisk disk = GetAllDisks(vds).FirstOrDefault(d => d.Index == diskIndex);
            if (disk == null)
            {
                throw new PelnetiaException(string.Format("Disk {0} is not found on host {1}", diskIndex, host));
            }
            disk.Online();
            disk.Refresh();
            return new DiskService().GetDiskResource(disk);
        }

        /// <summary>
        /// A disk is ready to be mounted once VDS shows a volume on it.
        /// </summary>
        public static bool IsDiskReady(DiskResource disk)
        {
            return disk != null && !string.IsNullOrEmpty(disk.HostVolume);
        }

        /// <summary>
        /// Mounts the volume (its GUID path) at the access path.
        /// </summary>
        public static void SetVolumeMountPoint(string hostVolume, string accessPath, string host)
        {
            VdsService vds = VdsService.GetVdsService(host);
            VdsVolume volume = vds.GetVdsVolumes().FirstOrDefault(v =>
                v.GetVolumeGuidPaths().Any(p => string.Equals(p.TrimEnd('\\'), hostVolume.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)));
            if (volume == null)
            {
                throw new PelnetiaException(string.Format("Volume {0} is not found on host {1}", hostVolume, host));
            }
            volume.AddAccessPath(accessPath);
        }

        internal static VdsDisk GetVdsDisk(VdsService vds, string diskSerialNumber)
        {
            return GetAllDisks(vds).FirstOrDefault(d =>
                string.Equals(d.GetLunInformation().SerialNumber, diskSerialNumber, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<VdsDisk> GetAllDisks(VdsService vds)
        {
            return vds.GetDisks().Concat(vds.GetUnallocatedDisks());
        }
    }
}
