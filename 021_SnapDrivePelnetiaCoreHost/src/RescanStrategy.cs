/*
 * Chooses which implementation handles disk rescans and which handles disk initialization or
 * mounting, and defines the request and response objects those implementations receive. Rescan
 * selection depends on the target host: hosts for which WmiHelper.IsWS2008R2 is true get the VDS
 * rescan, and others get the SMAPI rescan. Disk-management selection follows an explicit
 * DiskManagementMethod. Strategy objects live in static fields, so every caller receives the same
 * instances.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using System.Management;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;

    /// <summary>
    /// This class has strategies for rescaning
    /// </summary>
    public static class RescanStrategyManager
    {
        /// <summary>
        /// The host check runs on each call; only the strategy instances are shared.
        /// </summary>
        public static IRescanStrategy GetStrategy(string host)
        {
            return WmiHelper.IsWS2008R2(host) ? vdsRescan : smapiRescan;
        }

        private static IRescanStrategy vdsRescan = new VdsRescan();
        private static IRescanStrategy smapiRescan = new SmapiRescan();
    }

    /// <summary>
    /// Input to WmiDiskManagementStrategy.InitializeDisk: disk is the WMI object whose Initialize
    /// method is invoked, and host is passed to DiskManager.Rescan between failed attempts.
    /// </summary>
    public class InitializeStorageDiskRequest
    {
        public PartitionStyle partitionStyle { get; set; }
        public UInt32 diskNumber { get; set; }
        public ManagementObject disk { get; set; }
        public string host { get; set; }
    }

    /// <summary>
    /// The WMI strategy reads partition and mountPoint, while the Win32 strategy reads host,
    /// mountPoint and volumeGuid instead.
    /// </summary>
    public class MountStorageDiskRequest
    {
        public string mountPoint { get; set; }
        public string volumeGuid { get; set; }
        public UInt32 diskNumber { get; set; }
        public ManagementObject partition { get; set; }
        public string host { get; set; }
    }

    public class SetPartitionAttributeRequest
    {
        public uint diskNumber { get; set; }
        public string host { get; set; }
    }

    public class SetPartitionAttributeResponse
    {
        public SDMessage Result { get; set; }
    }

    public static class DiskManagementStrategyManager
    {
        /// <summary>
        /// Created once by the static initializer, so the WMI and Win32 strategies read their retry
        /// settings from ConfigManager only at that time.
        /// </summary>
        private static CmdletDiskManagementStrategy cmdletDiskManagementStrategy = new CmdletDiskManagementStrategy();
        private static WmiDiskManagementStrategy wmiDiskManagementStrategy = new WmiDiskManagementStrategy();
        private static WinApiDiskManagementStrategy winApiDiskManagementStrategy = new WinApiDiskManagementStrategy();

        /// <summary>
        /// Values other than the three listed methods fall back to the WMI strategy.
        /// </summary>
        public static IDiskManagementStrategy GetStrategy(DiskManagementMethod diskManagementMethod)
        {
            switch (diskManagementMethod)
            {
                case DiskManagementMethod.cmdlet: return cmdletDiskManagementStrategy;
                case DiskManagementMethod.wmi: return wmiDiskManagementStrategy;
                case DiskManagementMethod.winApi: return winApiDiskManagementStrategy;
                default: return wmiDiskManagementStrategy;
            }
        }
    }
}
