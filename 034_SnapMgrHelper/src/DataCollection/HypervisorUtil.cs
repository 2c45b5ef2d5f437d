/*
 * Detects whether the host is a VMware, Amazon or Azure virtual machine by querying WMI's
 * Win32_ComputerSystem class and matching lowercased substrings of its properties. Each method
 * runs its own query and walks the returned instances. It returns true at the first instance that
 * meets every condition, and false otherwise. Nothing here catches errors, so WMI failures surface
 * to the caller.
 */
using System.Management;

namespace SnapMgrHelper.DataCollection
{
    public static class HypervisorUtil
    {
        public static bool IsVmware()
        {
            bool result = false;

            using (ManagementObjectSearcher objMOS = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            {
                using (ManagementObjectCollection objMOC = objMOS.Get())
                {
                    foreach (ManagementObject objMO in objMOC)
                    {
                        // Property values are converted with ToString directly, so a property that
                        // WMI reports as null raises NullReferenceException rather than counting
                        // as no match.
                        var manufacturer = objMO["Manufacturer"].ToString().ToLower();
                        // HypervisorPresent is a boolean, whose text form "True" becomes "true"
                        // after lowercasing.
                        var hypervisorEnabled = objMO["HypervisorPresent"].ToString().ToLower();
                        if (hypervisorEnabled.Contains("true") && manufacturer.Contains("vmware"))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        public static bool IsAmazon()
        {
            bool result = false;

            using (ManagementObjectSearcher objMOS = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            {
                using (ManagementObjectCollection objMOC = objMOS.Get())
                {
                    foreach (ManagementObject objMO in objMOC)
                    {
                        var manufacturer = objMO["Manufacturer"].ToString().ToLower();
                        var hypervisorEnabled = objMO["HypervisorPresent"].ToString().ToLower();
                        var owner=objMO["PrimaryOwnerName"].ToString().ToLower();
                        // All three conditions must hold: an owner name containing amazon, a
                        // hypervisor present and a manufacturer containing xen. A Xen machine with
                        // any other owner name therefore returns false.
                        if (owner.Contains("amazon") && hypervisorEnabled.Contains("true") && manufacturer.Contains("xen"))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        public static bool IsAzure()
        {
            bool result = false;

            using(ManagementObjectSearcher objMOS=new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            {
                using (ManagementObjectCollection objMOC = objMOS.Get())
                {
                    foreach (ManagementObject objMO in objMOC)
                    {
                        var manufacturer = objMO["Manufacturer"].ToString().ToLower();
                        var hypervisorEnabled = objMO["HypervisorPresent"].ToString().ToLower();
                        var model=objMO["Model"].ToString().ToLower();
                        // Requires a present hypervisor, a manufacturer containing microsoft
                        // corporation and a model containing virtual.
                        if(hypervisorEnabled.Contains("true") && manufacturer.Contains("microsoft corporation") && model.Contains("virtual"))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        
    }
}
