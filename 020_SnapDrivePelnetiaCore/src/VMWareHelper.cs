using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using VirtualizationAPI;

namespace SnapDrive.Core
{
    /// <summary>
    /// Raw device mapping steps done through the ESX host of this guest.
    /// </summary>
    public static class VMWareHelper
    {
        /// <summary>
        /// Removes the raw device mapping of the LUN from this virtual machine; full also deletes
        /// the mapping file. With force a mapping the host cannot unmap is dropped as a stale
        /// entry.
        /// </summary>
        public static void DeleteRawDeviceMapping(string lunSerialNumber, bool force, bool full)
        {
            IVirtualServer esxHost = SdHostInfo.EsxHost;
            VIR_API_STATUS status = esxHost.UnmapVirtualDisk(lunSerialNumber, full, false);
            if (status != VIR_API_STATUS.eSuccess && force)
            {
                PelnetiaLogger.LogTrace(string.Format("Unmapping the raw device mapping of {0} failed ({1}); removing it as a stale entry", lunSerialNumber, status));
                status = esxHost.DeleteStaleEntry(new[] { lunSerialNumber });
            }
            if (status != VIR_API_STATUS.eSuccess)
            {
                throw new PelnetiaException(string.Format("Failed to delete the raw device mapping of LUN {0} ({1})", lunSerialNumber, status));
            }
        }

        public static void RescanAllESXHBAs()
        {
            V_HBA_STATUS status = SdHostInfo.EsxHost.RescanAllHBA();
            if (status != V_HBA_STATUS.V_HBA_STATUS_OK)
            {
                throw new PelnetiaException(string.Format("Failed to rescan the HBAs of the ESX host ({0})", status));
            }
        }
    }
}
