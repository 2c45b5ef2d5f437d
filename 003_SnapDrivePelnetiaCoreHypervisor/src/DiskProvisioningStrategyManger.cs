using SMCoreContracts;
using SMCoreContracts.Virtualization;

namespace SnapDrive.Pelnetia.Core.Hypervisor
{
    /// <summary>
    /// Picks the disk provisioning strategy for a virtual disk type; null when there is none for it.
    /// </summary>
    public static class DiskProvisioningStrategyManger
    {
        public static IDiskProvisioningStrategy GetStrategy(StorageCreateParams param)
        {
            if (param != null && param.RawDeviceMapping == true)
            {
                return GetStrategy(SDVirtualResourceType.SDVmwareRDM);
            }

            return null;
        }

        public static IDiskProvisioningStrategy GetStrategy(SDVirtualResourceType type)
        {
            if (type == SDVirtualResourceType.SDVmwareRDM)
            {
                return new VMWareRDMProvisioningStrategy();
            }

            return null;
        }
    }
}
