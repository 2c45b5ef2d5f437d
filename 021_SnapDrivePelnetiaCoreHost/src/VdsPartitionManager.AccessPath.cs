/*
 * Brings a LUN online and mounts it at an access path through the Virtual Disk Service, on one
 * host or on each node of a set. Both public entry points go through AddPartitionAccessPathCommon.
 * That routine waits for the disk by serial number, sets it online with retries, polls until
 * VdsHelper reports it ready, then sets the volume mount point. ConnectDisk runs the routine for
 * the nodes in parallel and returns the first disk found. PartitionManagementStrategyManager picks
 * this VDS manager for hosts where WmiHelper.IsWS2008R2 is true and PartitionManager otherwise.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using System.Dynamic;
    using System.Linq;
    using System.Management;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using System.Threading;
    using System.Threading.Tasks;
    using SMCoreContracts;
    using SnapDrive.HostUtilities.DiskDiscovery;
    using SnapDrive.HostUtilities.Vds;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;

    public class PartitionManagementStrategyManager
    {
        public static IPartitionManagementStrategy GetStrategy(string host)
        {
            return WmiHelper.IsWS2008R2(host) ? vdsPartitionManager : partitionManager;
        }

        private static IPartitionManagementStrategy vdsPartitionManager = new VdsPartitionManager();
        private static IPartitionManagementStrategy partitionManager = new PartitionManager();
    }

    public partial class VdsPartitionManager : IPartitionManagementStrategy
    {

        #region IPartitionManagementStrategy Members

        /// <summary>
        /// The result is the one built by AddPartitionAccessPathCommon, which reports its own
        /// failures through SDError and Message instead of throwing; the catch here covers anything
        /// raised outside that call.
        /// </summary>
        public AddPartitionAccessPathResponse AddPartitionAccessPath(AddPartitionAccessPathRequest request)
        {
            var response = new AddPartitionAccessPathResponse();
            response.Result.SDError = (int)SDCommonErrorCode.S_OK;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                DiskResource lunDisk = null;
                response = AddPartitionAccessPathCommon(request, out lunDisk);
                
                return response;
            }
            catch (Exception ex)
            {
                response.Result.SDError = (int)SDCommonErrorCode.E_FAIL;
                response.Result.Message = string.Format("Failed to add access path to the partition. Details: {0}", ex.Message);
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public ConnectDiskResponse ConnectDisk(ConnectDiskRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace(string.Format("request.Nodes: {0} ", request.Nodes.Count()));

                var response = new ConnectDiskResponse();
                // Nodes are processed concurrently; a failure on one node is logged inside the
                // lambda and does not stop the others.
                Parallel.ForEach(request.Nodes, node =>
                {
                    try
                    {
                        PelnetiaLogger.LogTrace(string.Format("Node: {0}", node));

                        DiskResource lunDisk = null;

                        var nodeRequest = new AddPartitionAccessPathRequest(request.DiskSerialNumber, request.AccessPath, node);
                        // The per-node response is discarded. Success is judged only by lunDisk,
                        // which is set as soon as WaitForHostDisk finds the disk, before the disk
                        // is brought online or mounted.
                        AddPartitionAccessPathCommon(nodeRequest, out lunDisk);
                        
                        // To prevent the race condition
                        lock (response)
                        {
                            // Only the first node to reach the lock with a disk sets
                            // response.Disk. If nodes A and B both find it, whichever gets the
                            // lock first supplies the result and the other's disk is ignored.
                            if ((null == response.Disk) && (null != lunDisk))
                            {
                                response.Disk = VdsSupportUtils.GetDiskFromDiskResource(lunDisk);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        PelnetiaLogger.LogError(string.Format("Failed to connect disk using VDS on node: {0}", node), exception);
                    }
                    return;
                });

                // E_FAIL is returned only when no node produced a disk; an empty Nodes list also
                // ends here.
                if (null == response.Disk)
                {
                   response.Result.SDError = (int)SDCommonErrorCode.E_FAIL;
                   response.Result.Message = "No disk is found on all nodes";

                   PelnetiaLogger.LogTrace(response.Result.Message);
                }

                return response;
            }
            catch (PelnetiaException)
            {
                // PelnetiaException passes through untouched so it is not wrapped a second time.
                throw;
            }
            catch (Exception ex)
            {
                var exception = new PelnetiaException("Failed to connect disk", ex);
                PelnetiaLogger.LogError(exception);
                throw exception;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns E_FAIL with a message for missing input, an absent disk or any exception,
        /// including the readiness timeout thrown inside. On success, lunDisk carries the mounted
        /// access path in HostDrivePath.
        /// </summary>
        private AddPartitionAccessPathResponse AddPartitionAccessPathCommon(AddPartitionAccessPathRequest request, out DiskResource lunDisk)
        {
            var response = new AddPartitionAccessPathResponse();
            response.Result.SDError = (int) SDCommonErrorCode.S_OK;
            lunDisk = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (request == null ||
                    string.IsNullOrEmpty(request.Host) ||
                    string.IsNullOrEmpty(request.DiskSerialNumber) ||
                    string.IsNullOrEmpty(request.AccessPath))
                {
                    response.Result.SDError = (int)SDCommonErrorCode.E_FAIL;
                    response.Result.Message = "Invalid input specified for adding access path to partition";
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("request.Host: {0}, request.AccessPath: {1}, request.DiskSerialNumber: {2}",
                                                 request.Host, request.AccessPath, request.DiskSerialNumber));

                // Looks up the disk by serial number on the given host; null means it was not
                // found, and the method stops there.
                lunDisk = VdsHelper.WaitForHostDisk(request.DiskSerialNumber, request.Host);
                if (lunDisk == null)
                {
                    PelnetiaLogger.LogTrace(string.Format("Disk [{0}] is not found on host {1}", request.DiskSerialNumber, request.Host));

                    response.Result.SDError = (int)SDCommonErrorCode.E_FAIL;
                    response.Result.Message = string.Format("Disk [{0}] is not found on host {1}", request.DiskSerialNumber,
                                                             request.Host);
                    return response;
                }

                short retry = 1;
                var maxRetry = ConfigManager.GetConfigSettingVdsMaxRetryFileExist();
                var retrySleepInterval = ConfigManager.GetConfigSettingVdsRetryInterval();

                // Makes up to maxRetry attempts to set the disk online. With maxRetry 3, retry
                // takes 1, 2 and 3, and the loop exits when ++retry makes it 4; at least one
                // attempt is always made. If every attempt throws, the loop ends without an error
                // and lunDisk keeps the object from WaitForHostDisk.
                do
                {
                    try
                    {
                        lunDisk = VdsHelper.SetDiskOnline(lunDisk.HostDiskIndex.Value, request.Host);
                        break;
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogTrace(string.Format("SetDiskOnline caught exception '{0}', retry '{1}'...", ex.Message, retry));
                        Thread.Sleep((int)retrySleepInterval);
                        continue;
                    }
                } while (++retry <= maxRetry);

                var diskService = new DiskService();
                maxRetry = ConfigManager.GetConfigSettingVdsMaxRetryFileExist();
                retrySleepInterval = ConfigManager.GetConfigSettingVdsRetryInterval();
                // Countdown check: with maxRetry 3 the disk is tested while the counter is 3, 2
                // and 1. If it never reports ready, the final test of 0 > 0 leaves maxRetry at -1,
                // which the check below treats as a timeout; a break leaves it at 0 or more.
                while (maxRetry-- > 0)
                {
                    if (VdsHelper.IsDiskReady(lunDisk))
                    {
                        break;
                    }
                    PelnetiaLogger.LogTrace(string.Format("maxRetry: '{0}'", maxRetry));
                    Thread.Sleep((int)retrySleepInterval);
                    // The disk information is read again by index so that the next IsDiskReady
                    // check sees the current state.
                    lunDisk = diskService.GetDiskInfo(lunDisk.HostDiskIndex.Value);
                }

                if (maxRetry < 0)
                {
                    // Thrown into the catch below, so the caller receives an E_FAIL response
                    // instead of an exception.
                    PelnetiaException exception = new PelnetiaException("disk not ready to be mounted.");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                
                // The volume comes from the latest disk snapshot, and HostDrivePath is updated so
                // callers see where it was mounted.
                VdsHelper.SetVolumeMountPoint(lunDisk.HostVolume, request.AccessPath, request.Host);
                lunDisk.HostDrivePath = request.AccessPath;

                return response;
            }
            catch(Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("Failed to add access path to partition using VDS on host: {0}", request.Host), ex);
                response.Result.SDError = (int)SDCommonErrorCode.E_FAIL;
                response.Result.Message = string.Format("Failed to add access path to the partition. Details: {0}", ex.Message);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion
    }
}
