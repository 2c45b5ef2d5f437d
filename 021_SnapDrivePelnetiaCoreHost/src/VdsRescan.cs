/*
 * Rescans disks through the Virtual Disk Service. RescanEx asks the VDS service on the given host
 * to start a rescan. Exceptions are wrapped in PelnetiaException, logged and not rethrown, so a
 * failed rescan is visible only in the log.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using SMCoreContracts;
    using SnapDrive.HostUtilities.Vds;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;

    public class VdsRescan : IRescanStrategy
    {
        public void Rescan(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
            }
            catch (Exception ex)
            {
                //DISPLAY FAIL MESSAGE
                PelnetiaException exception = new PelnetiaException("Failed to rescan disks", ex);
                PelnetiaLogger.LogError(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public void RescanEx(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Obtains the VDS service object for the named host; the rescan request below is
                // issued on that object.
                VdsService vdsService = VdsService.GetVdsService(host);
                vdsService.StartRescanEx();
            }
            catch (Exception ex)
            {
                //DISPLAY FAIL MESSAGE
                PelnetiaException exception = new PelnetiaException("Failed to rescan disks", ex);
                PelnetiaLogger.LogError(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public void RescanDisk(uint diskNumber)
        {
            Rescan(Environment.MachineName);
        }
    }
}
