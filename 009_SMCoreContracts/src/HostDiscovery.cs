/*
 * Declares query methods for a host's storage: file systems, disks, Windows volumes, partitions
 * and the volumes GetCSVVolumes returns. Each method takes the host as a string, except
 * GetHostInfo, which takes no arguments. The interface has no service attributes, so it is a plain
 * .NET interface and not a WCF contract.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace SMCoreContracts
{
    /// <summary>
    /// Service for host storage discovery
    /// </summary>
    public interface HostDiscovery
    {
        List<HostFileSystem> GetHostFileSystem(string host);
        List<Disk> GetDisks(string host);
        List<HostVolume> GetWindowsVolumes(string host);
        List<Partition> GetPartitions(string host);
        /// <summary>
        /// GetHostFileSystem has three overloads. One takes the host alone, one takes many access
        /// paths and returns a list, and one takes a single path and returns one item.
        /// </summary>
        List<HostFileSystem> GetHostFileSystem(string host, IEnumerable<string> accessPaths);
        HostFileSystem GetHostFileSystem(string host, string accessPath);
        Partition GetPartitionForAccessPath(string host, string accessPath);
        List<Partition> GetPartitionForAccessPath(string host, IEnumerable<string> accessPathList);
        Disk GetDisk(string host, string diskId);
        HostVolume GetHostVolume(string host, string driveLetter);
        HostInfo GetHostInfo();
        List<HostVolume> GetCSVVolumes(string host);
    }

}
