/*
 * Reads the OS caption, OS version and total physical memory from WMI. Each method issues its own
 * query and uses only the first returned instance. When a query yields no instances, the method
 * falls back to a default: "Unknown OS", null or 0.
 */
using System;
using System.Management;

namespace SnapMgrHelper.DataCollection
{
    public static class OperatingSystemUtil
    {
        public static string GetOperatingSystemName()
        {
            string result = "Unknown OS";

            using (ManagementObjectSearcher objMOS = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
            {
                using (ManagementObjectCollection objMOC = objMOS.Get())
                {
                    foreach (ManagementObject objMO in objMOC)
                    {
                        result = objMO["Caption"].ToString();
                        break;
                    }
                }
            }

            return result;
        }

        public static Version GetOperatingSystemVersion()
        {
            // Stays null if no instance is returned. Version.TryParse also sets it to null when
            // the text is not a valid version, so callers must handle null.
            Version result = null;
            using (ManagementObjectSearcher objMOS = new ManagementObjectSearcher("SELECT Version FROM Win32_OperatingSystem"))
            {
                using (ManagementObjectCollection objMOC = objMOS.Get())
                {
                    foreach (ManagementObject objMO in objMOC)
                    {
                        Version.TryParse(objMO["Version"].ToString(), out result);
                        break;
                    }
                }
            }

            return result;
        }

        public static UInt64 GetPhysicalMemory()
        {
            UInt64 result = 0;
            using (ManagementObjectSearcher objMOS = new ManagementObjectSearcher("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem"))
            {
                using (ManagementObjectCollection objMOC = objMOS.Get())
                {
                    foreach (ManagementObject objMO in objMOC)
                    {
                        // TotalPhysicalMemory is reported in bytes, so 8 GiB arrives as
                        // 8589934592. Convert.ToUInt64 turns a null property into 0.
                        result = Convert.ToUInt64(objMO["TotalPhysicalMemory"]);
                        break;
                    }
                }
            }

            return result;
        }
    }
}
