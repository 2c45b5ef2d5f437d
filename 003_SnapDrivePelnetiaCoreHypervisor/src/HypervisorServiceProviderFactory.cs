using PELNETIA = SnapDrive.Pelnetia.Core.Hypervisor.VMWare;
using SnapDrive.Pelnetia.Core.Hypervisor.VMWare;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Hypervisor
{
    /// <summary>
    /// Factory for getting Hypervisor, VMWare service provider
    /// </summary>
    public static class HypervisorServiceProviderFactory
    {
        /// <summary>
        /// One provider instance is created when the class is first used and is shared by every
        /// caller, so it must not hold per-request state.
        /// </summary>
        private static SMCoreContracts.VMWareManagement vmWareManagement = new VMWareManagementServiceProvider();

        /// <summary>
        /// To get the VMWare managemnent service provider
        /// </summary>
        public static SMCoreContracts.VMWareManagement GetVMwareMgmtSvcProvider()
        {
            // Every call returns that same instance; no new provider is built here.
            return vmWareManagement;
        }

    }

}
