/*
 * Holds one shared instance per storage and host service, reached through public static fields, so
 * every caller of a given field works with the same object.
 */
using System.Management;
using System.Management.Automation.Runspaces;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Host
{
    public class HostServiceProviderFactory
    {
        public static VolumeManagement VolumeManager = new VolumeManager();
        public static InitiatorManagement InitiatorManager = new HostInitiatorManager();
        public static iSCSIManagement iSCSIManagement = new iSCSIManagement();
        public static FCPManagement FCPManagement = new FCPManagement();
        public static HostDiscovery HostDiscoveryManager = new HostDiscoveryManager();
    }
}
