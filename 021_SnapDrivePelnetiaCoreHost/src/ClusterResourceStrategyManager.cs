/*
 * Chooses how cluster disks are added for a host. GetStrategy returns the ClusAPI-based manager
 * when WmiHelper.IsWS2008R2 reports true for the host, and the WMI-based manager otherwise.
 */
using SnapDrive.Pelnetia.Common.Infrastructure;
using System.Management;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.HostUtilities.ClusApi;

namespace SnapDrive.Pelnetia.Core.Host
{
    public class ClusterResourceStrategyManager
    {
        /// <summary>
        /// Both strategies are created once and handed to every caller, so all callers share the
        /// same instances.
        /// </summary>
        private static IClusterResourceManagementStrategy clusapiClusterResourceManager = new ClusapiClusterResourceManager();
        private static IClusterResourceManagementStrategy clusterResourceManager = new ClusterResourceManager(); //wmi

        public static IClusterResourceManagementStrategy GetStrategy(string host)
        {
            if (WmiHelper.IsWS2008R2(host))
            {
                return clusapiClusterResourceManager;
            }
            else
            {
                return clusterResourceManager;
            }
        }
    }
}
