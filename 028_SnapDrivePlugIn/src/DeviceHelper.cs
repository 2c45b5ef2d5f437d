using System;
using System.Management;
using System.Runtime.InteropServices;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrivePlugIn
{
    /// <summary>
    /// Removes the disk device of a clone from this host through the Windows configuration
    /// manager, so that no stale device (and disk signature) stays behind once its LUN is gone.
    /// </summary>
    public static class DeviceHelper
    {
        /// <summary>
        /// Removes the disk device with the given device instance name (the disk of the volume).
        /// </summary>
        public static void Uninstall(string volume, string diskInstanceName)
        {
            PelnetiaLogger.LogTrace(string.Format("Uninstalling disk device '{0}' of volume '{1}'", diskInstanceName, volume));
            UninstallDevice(diskInstanceName);
        }

        /// <summary>
        /// Removes every disk device of this host whose serial number is the given one.
        /// </summary>
        public static void UninstallByDiskSerialNumber(string serialNumber)
        {
            using (var searcher = new ManagementObjectSearcher(@"root\cimv2", "SELECT PNPDeviceID, SerialNumber FROM Win32_DiskDrive"))
            {
                foreach (ManagementBaseObject disk in searcher.Get())
                {
                    string diskSerial = disk["SerialNumber"] as string;
                    if (diskSerial != null && string.Equals(diskSerial.Trim(), serialNumber, StringComparison.OrdinalIgnoreCase))
                    {
                        UninstallDevice(disk["PNPDeviceID"] as string);
                    }
                }
            }
        }

        private static void UninstallDevice(string deviceInstanceId)
        {
            uint devInst;
            int result = CM_Locate_DevNodeW(out devInst, deviceInstanceId, CM_LOCATE_DEVNODE_NORMAL);
            if (result == CR_SUCCESS)
            {
                result = CM_Uninstall_DevNode(devInst, 0);
            }
            if (result != CR_SUCCESS)
            {
                throw new PelnetiaException(string.Format("Failed to uninstall device '{0}', configuration manager error {1}", deviceInstanceId, result));
            }
        }

        private const int CR_SUCCESS = 0;
        private const uint CM_LOCATE_DEVNODE_NORMAL = 0;

        [DllImport("cfgmgr32.dll", CharSet = CharSet.Unicode)]
        private static extern int CM_Locate_DevNodeW(out uint pdnDevInst, string pDeviceID, uint ulFlags);

        [DllImport("cfgmgr32.dll")]
        private static extern int CM_Uninstall_DevNode(uint dnDevInst, uint ulFlags);
    }
}
