/*
 * Converts a WMI initiator object into an SMCoreContracts Initiator and passes iSCSI name
 * validation on to GeneralUtilities. HostInitiatorManager calls GetHostInitiator once for each
 * object returned by its storage-management query.
 */
using System;
using System.Management;
using SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.HostUtilities;

using System.Management.Automation;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Host
{
    public class HostInitiatorManagementHelper
    {
        public static Initiator GetHostInitiator(ManagementObject resource)
        {

            PelnetiaLogger.LogBeginFunction();

            if (resource == null)
            {
                return null;
            }

            var initiator = new Initiator();
            // If any property read or conversion throws, the error is traced and the partly filled
            // initiator is still returned, so fields after the failing one keep their defaults. A
            // caller gets null only for a null resource.
            try
            {
                initiator.NodeAddress = Convert.ToString(resource["NodeAddress"]);
                initiator.PortAddress = Convert.ToString(resource["PortAddress"]);
                initiator.ObjectId = Convert.ToString(resource["ObjectId"]);
                initiator.ConnectionType = Convert.ToUInt16(resource["ConnectionType"]);
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogTrace(String.Format("GetHostInitiator error: {0}", e.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return initiator;
        }

        public static bool ValidateISCSIName(string iscsiName)
        {
            return GeneralUtilities.ValidateISCSIName(iscsiName);
        }
    }
}
