/*
 * Mounts a volume at a path by calling the Win32 SetVolumeMountPoint function, retrying failed
 * calls with a sleep in between. The retry count and interval are read from ConfigManager once in
 * the constructor and reused for every mount through the same instance. A failure that survives
 * the retries is logged with the FAILED_TO_MOUNT_DISK text and rethrown.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using System.Management.Automation;
    using System.Runtime.InteropServices;
    using System.Threading;
    using SMCoreContracts;
    using SnapDrive.HostUtilities;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;

    public partial class WinApiDiskManagementStrategy : IDiskManagementStrategy
    {
        #region WinApiErrorCode

        /// <summary>
        /// Values are standard Win32 system error codes, compared with Marshal.GetLastWin32Error.
        /// </summary>
        private enum WinApiErrorCode
        {
            ParameterIsIncorrect = 87,
            DirectoryIsNotEmpty = 145
        }

        #endregion WinApiErrorCode

        /// <summary>
        /// Maximum number of SetVolumeMountPoint calls; the do-while still makes one call when this
        /// is 0 or less.
        /// </summary>
        private long maxRetry;
        /// <summary>
        /// Milliseconds passed to Thread.Sleep between attempts.
        /// </summary>
        private int retrySleepInterval;

        public WinApiDiskManagementStrategy()
        {
            maxRetry = ConfigManager.GetConfigSettingMaxRetryDiskExist();
            retrySleepInterval = ConfigManager.GetConfigSettingDiskRetryInterval();
        }

        #region IDiskManagementStrategy members

        /// <summary>
        /// Mounts through the Win32 SetVolumeMountPoint API. Failures are logged and rethrown to
        /// the caller.
        /// </summary>
        public void MountDisk(MountStorageDiskRequest mountStorageDiskRequest)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace(string.Format("mountpoint: {0}", mountStorageDiskRequest.mountPoint));
                PelnetiaLogger.LogTrace(string.Format("volumeguid: {0}", mountStorageDiskRequest.volumeGuid));

                // Two backslashes and the host name are prefixed directly to the mount point, so
                // host H and mount point \X\ give \\H\X\. The mount point must therefore begin
                // with its own separator.
                var windowsOsMountPoint = string.Format("\\\\{0}{1}", mountStorageDiskRequest.host, mountStorageDiskRequest.mountPoint);
                short retry = 1;
                var isMounted = false;
                var lastError = 0;
                // With maxRetry 3, retry runs 1, 2 and 3, and the loop stops when ++retry reaches
                // 4, so at most three calls are made.
                do
                {
                    var isSucceeded = DllImports.SetVolumeMountPoint(windowsOsMountPoint, mountStorageDiskRequest.volumeGuid);
                    if (isSucceeded)
                    {
                        isMounted = true;
                        break;
                    }
                    var error = Marshal.GetLastWin32Error();
                    // Kept so that the exception after the loop reports the error of the final
                    // attempt.
                    lastError = error;

                    // the winAPI failed with error "The directory is not empty" occasionally.
                    // WinAPI could mount successfully if we ignored this error, 
                    // and then dealed with the following logic.
                    if (error == (int)WinApiErrorCode.DirectoryIsNotEmpty)
                    {
                        PelnetiaLogger.LogTrace(string.Format("SetVolumeMountPoint failed with error '{0}', continue...", error));
                        isMounted = true;
                        break;
                    }
                    PelnetiaLogger.LogTrace(string.Format("SetVolumeMountPoint failed with error '{0}', retrying...", error));
                    Thread.Sleep(retrySleepInterval);
                    continue;
                } while (++retry <= maxRetry);

                // Reached only when every attempt failed with an error other than
                // DirectoryIsNotEmpty.
                if (!isMounted)
                {
                    throw new PelnetiaException(string.Format("SetVolumeMountPoint failed with error '{0}'", lastError));
                }
            }
            catch (Exception ex)
            {
                // display error message
                string message = string.Format(SDResources.FAILED_TO_MOUNT_DISK, ex.Message);
                PelnetiaLogger.LogError(message);
                // The original exception is rethrown unchanged after logging, not wrapped.
                throw;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion IDiskManagementStrategy members

    }
}
