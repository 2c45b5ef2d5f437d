using System;
using System.Threading;
using System.Management;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// Keeps all the disk management related logic like, rescaning disjs etc.
    /// </summary>
    public class DiskManager
    {

        /// <summary>
        /// Rescans disk for the given host, and for all the nodes in case of a cluster.
        /// </summary>
        /// <param name="host"></param>
        public static void Rescan(HostDetails host)
        {
            // Failures are logged and never rethrown, so callers cannot tell whether any rescan
            // ran.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                
                // A null host or empty TargetHost is reported through the catch below like any
                // other failure, not thrown to the caller.
                if (host == null || string.IsNullOrEmpty(host.TargetHost))
                    throw new PelnetiaException("Invalid input specified for disk rescan");
                
                // The target host is rescanned first and synchronously, so it is done before this
                // method returns. Only the extra cluster nodes are left to finish in the
                // background.
                Rescan(host.TargetHost);

                // Call Rescan on local host also since one of the node might be same as the local host.
                if (host.TargetHost.ToLower() != Environment.MachineName.ToLower())
                    Rescan(Environment.MachineName);

                // For cluster case... rescan all other nodes also
                if (host.IsCluster && host.Nodes != null)
                {
                    // Host names are compared with ToLower, so case differences do not cause a
                    // second rescan of the same machine.
                    foreach (string node in host.Nodes)
                    {
                        // The local machine and the target were already rescanned above, so they
                        // are skipped. A name listed twice in Nodes is still queued twice. A null
                        // entry in Nodes throws here, which ends the loop and is only logged.
                        if ((node.ToLower() != Environment.MachineName.ToLower()) && (node.ToLower() != host.TargetHost.ToLower()))
                            AsyncRescan(node);
                    }
                }
            }
            catch (Exception exception)
            {
                // The cause is kept as the inner exception so the log shows the original WMI or
                // strategy error.
                PelnetiaException exc = new PelnetiaException("Failed to rescan disks", exception);
                PelnetiaLogger.LogError(exc);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Rescans disks on the current host.
        /// The function does not wait for the all devices on all buses to update their device lists. If new device nformation is used by consumer, wait for the Rescanned disks to arrive.
        /// </summary>
        /// <param name="host"></param>
        public static void Rescan(string host)
        {
            // Like the other public entry points, this swallows and logs every exception. That
            // matters because it also runs on thread-pool threads, where an unhandled exception
            // would end the process.
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The strategy is chosen per host, so local and remote hosts may rescan in
                // different ways.
                IRescanStrategy strategy = RescanStrategyManager.GetStrategy(host);
                strategy.Rescan(host);
            }
            catch (Exception exception)
            {
                PelnetiaException exc = new PelnetiaException("Failed to rescan disks", exception);
                PelnetiaLogger.LogError(exc);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Rescans disks on the current host.
        /// Wait for the rescanned disks to arrive before return.
        /// </summary>
        /// <param name="host"></param>
        public static void RescanEx(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // This differs from Rescan(string) only by calling RescanEx, which waits for the
                // rescanned disks to arrive before returning.
                IRescanStrategy strategy = RescanStrategyManager.GetStrategy(host);
                strategy.RescanEx(host);
            }
            catch (Exception exception)
            {
                PelnetiaException exc = new PelnetiaException("Failed to rescan disks", exception);
                PelnetiaLogger.LogError(exc);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Rescans disk.
        /// </summary>
        /// <param name="host"></param>
        public static void RescanDisk(string host, uint diskNumber)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Only the host picks the strategy; the disk number goes to RescanDisk alone.
                IRescanStrategy strategy = RescanStrategyManager.GetStrategy(host);
                strategy.RescanDisk(diskNumber);
            }
            catch (Exception exception)
            {
                PelnetiaException exc = new PelnetiaException("Failed to rescan disks", exception);
                PelnetiaLogger.LogError(exc);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Rescans disks for the given host.
        /// </summary>
        /// <param name="host"></param>
        public static void AsyncRescan(string host)
        {
            // Fire and forget. Nothing reports completion or failure back to the caller beyond the
            // log.
            ThreadPool.QueueUserWorkItem(new WaitCallback(Rescan), host);
        }

        /// <summary>
        /// This is the thread-pool callback for AsyncRescan. It shares its name with the public
        /// Rescan overloads but is told apart by its object parameter.
        /// </summary>
        private static void Rescan(Object stateInfo)
        {
            string host = stateInfo as string;
            // A null, empty or non-string state falls back to the local machine.
            if (string.IsNullOrEmpty(host))
                host = Environment.MachineName;
            Rescan(host);
        }

        /// <summary>
        /// Rescans disk.
        /// If no Host is passed, it should do a localhost. If no disk number is passed, it should do ,RescanDisks
        /// </summary>
        /// <param name="host"></param>
        /// <param name="diskNumber"></param>
        public static void AsyncRescanDisk(string host, uint diskNumber)
        {
            // diskNumber is boxed as uint. The unboxing casts in RescanDisk(object) must use
            // exactly uint, or they throw InvalidCastException.
            Object param = new Object[] { host, diskNumber };
            ThreadPool.QueueUserWorkItem(new WaitCallback(RescanDisk), param);
        }

        private static void RescanDisk(Object stateInfo)
        {
            // The host defaults to the local machine unless the first array element is a non-empty
            // string.
            string host = Environment.MachineName;
            object[] paramArray = stateInfo as Object[];
            if (paramArray == null)
            {
                Rescan(host);
                return;
            }
            if (!string.IsNullOrEmpty(paramArray[0] as string))
                host = paramArray[0] as string;
            // A disk number of 0 means "no disk given" and turns the call into a full rescan of
            // the host. Disk 0 itself can therefore never be rescanned alone through this path.
            if ((uint) paramArray[1] == 0)
            {
                Rescan(host);
                return;
            }
            RescanDisk(host, (uint)paramArray[1]);
        }

        /// <summary>
        /// Windows-SCSI MPIO-SCSI DiskDrive iSCSI Disk does not have StorageSetting data initially, a Get is required before the first Set:
        /// Following are the configuration parameters stored in Storage Management WMI: 
        /// NewDiskPolicy - Enum - OnlineAll / OfflineShared
        /// ScrubPolicy - boolean - NULL
        /// SanPolicy - UINT16 - Should be not taken granted
        /// 300 - Bootable volume already mounted - OK
        /// 301 - Bootable volume offline – OK
        /// 302 - Bootable volume not offline nor onlined - NOK - fix to offline it
        /// 303 - All non bootable volumes - should be offline.
        /// 304 - Reserve (Clear reserve)
        /// Get
        /// Syntax public UInt32 Get(
        /// out SDWN_StorageSetting StorageSetting
        /// );
        /// </summary>
        /// <returns></returns>
        public static NewDiskPolicy GetStorageSetting(string host)
        {
            // This stays unknown whenever the WMI call fails, because errors are logged and not
            // thrown.
            NewDiskPolicy newDiskPolicy = NewDiskPolicy.unknown;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                ManagementPath path = new ManagementPath("MSFT_StorageSetting");
                // The true argument asks for amended qualifiers. The TimeSpan.MaxValue timeout
                // lets this call block for as long as the WMI provider takes.
                ObjectGetOptions options = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                ManagementClass classInstance = new ManagementClass(WmiHelper.GetManagementScope(WmiHelper.ScopeStorageManagement(host)), path, options);
                ManagementBaseObject inParams = classInstance.GetMethodParameters("Get");
                InvokeMethodOptions invokeOptions = new InvokeMethodOptions(null, TimeSpan.MaxValue);
                ManagementBaseObject outParams = classInstance.InvokeMethod("Get", inParams, invokeOptions);
                // A non-zero ReturnValue is the provider's error code. It is thrown here only to
                // reach the common catch, which logs it again with context.
                if (outParams == null || (uint)outParams["ReturnValue"] != 0)
                {
                    var exc = new PelnetiaException(string.Format("Failed to get storage settings [ Error Code: {0}]", (uint)outParams["ReturnValue"]));
                    PelnetiaLogger.LogError(exc);
                    throw exc;
                }

                ManagementBaseObject storageSetting = outParams["StorageSetting"] as ManagementBaseObject;
                // The raw UInt16 is cast straight to the enum, so a value with no matching
                // NewDiskPolicy member passes through unchanged.
                UInt16 tmp = Convert.ToUInt16(storageSetting.Properties["NewDiskPolicy"].Value);
                newDiskPolicy = (NewDiskPolicy)tmp;

                PelnetiaLogger.LogTrace(string.Format("newDiskPolicy = '{0}'", newDiskPolicy));
            }
            catch (Exception exception)
            {
                PelnetiaException exc = new PelnetiaException("Failed to get storage settings.", exception);
                PelnetiaLogger.LogError(exc);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return newDiskPolicy;
        }

        /// <summary>
        /// Set the configuration parameters stored in Storage Management WMI: 
        /// NewDiskPolicy - Enum - OnlineAll / OfflineShared
        /// ScrubPolicy - boolean - NULL
        /// SanPolicy - UINT16 - Should be not taken granted
        /// 300 - Bootable volume already mounted - OK
        /// 301 - Bootable volume offline – OK
        /// 302 - Bootable volume not offline nor onlined - NOK - fix to offline it
        /// 303 - All non bootable volumes - should be offline.
        /// 304 - Reserve (Clear reserve)
        /// Set 
        /// Syntax public UInt32 Set(
        /// SDWN_StorageSetting StorageSetting
        /// );
        /// Parameters StorageSetting 
        /// [in] Storage configuration. 
        /// Member of the SDWN_StorageSetting structure data type.
        /// </summary>
        public static void SetStorageSetting(string host, NewDiskPolicy newDiskPolicy)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                ManagementPath path = new ManagementPath("MSFT_StorageSetting");
                ObjectGetOptions options = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                ManagementClass classInstance = new ManagementClass(WmiHelper.GetManagementScope(WmiHelper.ScopeStorageManagement(host)), path, options);
                ManagementBaseObject inParams = classInstance.GetMethodParameters("Set");
                // The enum is sent as UInt16 to match the width read back in GetStorageSetting.
                inParams["NewDiskPolicy"] = Convert.ToUInt16(newDiskPolicy);
                // ScrubPolicy is always sent as 1 (true), whatever the caller wants for
                // NewDiskPolicy.
                inParams["ScrubPolicy"] = 1; // true
                InvokeMethodOptions invokeOptions = new InvokeMethodOptions(null, TimeSpan.MaxValue);
                ManagementBaseObject outParams = classInstance.InvokeMethod("Set", inParams, invokeOptions);
                // As in GetStorageSetting, a failed Set is only logged. The caller gets no
                // indication that the policy was not applied.
                if (outParams == null || (uint)outParams["ReturnValue"] != 0)
                {
                    var exc = new PelnetiaException(string.Format("Failed to set storage settings [ Error Code: {0}]", (uint)outParams["ReturnValue"]));
                    PelnetiaLogger.LogError(exc);
                    throw exc;
                }
            }
            catch (Exception exception)
            {
                PelnetiaException exc = new PelnetiaException("Failed to set storage settings.", exception);
                PelnetiaLogger.LogError(exc);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets Disk information present on the host, by diskserial number
        /// </summary>
        /// <param name="host">Host to search for</param>
        /// <param name="diskSerialNumber">Disk Serial No. to search for</param>
        /// <returns>Null if the disk is not found</returns>
        public static ManagementObject GetDiskManagementObject(String host, String diskSerialNumber)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                PelnetiaLogger.LogTrace(string.Format("host='{0}', diskSerialNumber='{1}'", host, diskSerialNumber));
                // The counter starts at 1, so the first lookup always runs even if the configured
                // maximum is 0 or less.
                short retryDiskExistCounter = 1;
                long maxRetryDiskExistCount = ConfigManager.GetConfigSettingMaxRetryDiskExist();
                int diskRetryInterval = ConfigManager.GetConfigSettingDiskRetryInterval();

                do
                {
                    ManagementObject disk = StorageManagementHelper.GetDiskManagementObject(host, diskSerialNumber);
                    if (disk != null)
                        return disk;
                    // Only the first miss is logged as an error; later misses go to trace.
                    if (retryDiskExistCounter <= 1)
                    {
                        //This is not a successive retry. Report the error once.
                        PelnetiaLogger.LogError(string.Format("Error: Failed to get disk information [{0}]", diskSerialNumber));
                    }
                    PelnetiaLogger.LogTrace(string.Format("Retry to get disk information [{0}]...", diskSerialNumber));
                    // Each miss sleeps first and then does a non-waiting rescan before the next
                    // lookup. With a maximum of 3 there are 3 lookups, 3 sleeps and 3 rescans, and
                    // the last rescan is not followed by another lookup.
                    Thread.Sleep(diskRetryInterval);
                    // This rescan does not wait for disks to arrive, so the next lookup relies on
                    // the sleep of the following pass or on the rescan finishing quickly.
                    Rescan(host);
                    retryDiskExistCounter++;
                } while (retryDiskExistCounter <= maxRetryDiskExistCount);
                return null;
            }
            catch (Exception exception)
            {
                // Exceptions from the lookup or the rescan end the retries at once and return
                // null, the same result as a disk that is not found.
                PelnetiaLogger.LogError(string.Format(SDResources.FAILED_TO_GET_DISK_INFO, exception));
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
