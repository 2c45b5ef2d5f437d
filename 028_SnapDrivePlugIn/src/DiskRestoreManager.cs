/*
 * Locks and dismounts host volumes before a restore and unlocks and remounts them afterwards,
 * carrying the handles between the two calls through the static ContextStore keyed by job id.
 * ProcessPreRestore resolves filesystems from the snapshots, locks each volume and stores the
 * handles it obtained under the request's job id. ProcessPostRestore looks up that entry for the
 * same job id and remounts each volume in it. The pre-restore call for a job must therefore run
 * before its post-restore call. Both calls report failures as error code -1 in the SMResult and
 * conclude their job sub-task in a finally block.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace SnapDrivePlugIn
{
    using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
    using SnapDrive.Pelnetia.Common.Infrastructure.JobCommon;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core.Host.FileSystemManagement;
    using SMCoreContracts;

    public static class DiskRestoreManager
    {
        #region Public Methods

        #region Restore

        /// <summary>
        /// Shared by every job in the process; the job id is the only thing linking a pre-restore
        /// call to its matching post-restore call.
        /// </summary>
        public static ContextStore<long, RestoreInfo> ContextStore = new ContextStore<long, RestoreInfo>();

        public static SMResult ProcessPreRestore(SmPreRestoreRequest request, List<SmSnapshotInfo> snapInfoList)
        {
            SMResult result = new SMResult();
            result._errorCode = 0;
            result._message = string.Empty;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                long jobId = request.GetJobId();

                // A null or empty list counts as success: nothing is locked and no context is
                // stored, so the matching post-restore finds no entry and also succeeds.
                if (snapInfoList == null || snapInfoList.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("No filesystems for full restore");
                    return result;
                }

                // Snapshots that yield no filesystem are dropped. If all of them are dropped, the
                // input is treated as an error, unlike the empty-list case above.
                IEnumerable<SDFilesystem> fileSystemList = snapInfoList.Select<SmSnapshotInfo, SDFilesystem>(snapInfo => { return snapInfo.GetFileSystem(); }).Where(filesystem => { return filesystem != null;});
                if (fileSystemList == null || fileSystemList.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Error: Invalid input specified for restore");
                    result._errorCode = -1;
                    result._message = "Error: Invalid input specified for restore";
                    return result;
                }

                JobWrapper.CreateSDWSubTask(request, SmTaskCode.PreRestore, SmTaskCode.PreRestoreLockDismountVolume, "Lock and dismount windows volume");

                RestoreInfo restoreInfo = new RestoreInfo();
                bool dismounted = false;
                foreach(var fileSystem in fileSystemList)
                {
                    // Reset on each pass so a previous volume's flag cannot leak into this
                    // volume's record.
                    dismounted = false;
                    IntPtr handle = FileSystemManager.LockAndDismountVolume(fileSystem, out dismounted);
                    // A handle of -1 is the Win32 invalid-handle value. A failed volume is
                    // recorded in the result and left out of HandleList, so post-restore will not
                    // try to unlock it. The loop continues with the remaining volumes.
                    if(handle == new IntPtr(-1))
                    {
                        result._errorCode = -1;
                        string strout = string.Format("Creation of handle to volume failed {0}", fileSystem.Volume);
                        result._message = result._message + strout + Environment.NewLine;
                        PelnetiaLogger.LogError(strout);
                        continue;
                    }

                    HostVolumeHandleInfo hostVolumeHandleInfo = new HostVolumeHandleInfo(fileSystem, handle, dismounted);
                    restoreInfo.HandleList.Add(hostVolumeHandleInfo);
                }

                // Stored even when some volumes failed, so the volumes that were locked can still
                // be released by post-restore. If every volume failed, an empty HandleList is
                // stored.
                ContextStore.AddToContextStore(jobId, restoreInfo);

                if(result._errorCode != 0)
                {
                    // The per-volume messages gathered in the loop are kept, prefixed with a
                    // summary line.
                    result._message = "Error occured while preparing filesystem for restore " + result._message;
                    PelnetiaLogger.LogError(result._message);
                }
                return result;
            }
            catch(Exception ex)
            {
                result._errorCode = -1;
                result._message = string.Format("An error occured while processing pre-restore for virtual disks {0}", ex.Message);
                PelnetiaLogger.LogError(result._message);
                PelnetiaLogger.LogError(ex);
                return result;
            }
            finally
            {
                // Runs on every exit path, including the early returns, and concludes the sub-task
                // with the final result.
                JobWrapper.Conclude(result, SmTaskCode.PreRestoreLockDismountVolume);
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static SMResult ProcessPostRestore(SmPostRestoreRequest request)
        {
            SMResult result = new SMResult();
            result._errorCode = 0;
            result._message = string.Empty;

            PelnetiaLogger.LogBeginFunction();

            long jobId = request.GetJobId();
            try
            {
                // Retrieves the handles stored by ProcessPreRestore under this job id. A missing
                // entry or an empty list means nothing was locked and returns success.
                RestoreInfo restoreInfo = ContextStore.PopFromContextStore(jobId);
                if(restoreInfo == null || restoreInfo.HandleList == null || restoreInfo.HandleList.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("No post restore processing required {0}", jobId));
                    return result;
                }

                JobWrapper.CreateSDWSubTask(request, SmTaskCode.PostRestore, SmTaskCode.PostRestoreUnlockMountVolume, "Unlock and mount windows volume");

                bool mountSuccess = false;
                foreach(var hostVolumeHandleInfo in restoreInfo.HandleList)
                {
                    mountSuccess = false;
                    // Passes along the dismount flag recorded during pre-restore together with the
                    // handle and volume it belongs to.
                    mountSuccess = FileSystemManager.UnlockAndMountVolume(hostVolumeHandleInfo.Handle, hostVolumeHandleInfo.FileSystem.Volume, hostVolumeHandleInfo.LockedAndDismounted);
                    // A failed unlock or mount is logged and recorded in the result. The
                    // remaining volumes are still processed.
                    if(!mountSuccess)
                    {
                        result._errorCode = -1;
                        string strout = string.Format("Failed to unlock and mount volume {0}", hostVolumeHandleInfo.FileSystem.Volume);
                        result._message = result._message + strout + Environment.NewLine;
                        PelnetiaLogger.LogError(strout);
                    }
                }
                return result;
            }
            catch(Exception ex)
            {
                result._errorCode = -1;
                result._message = string.Format("An error occured while processing post-restore for virtual disks {0}", ex.Message);
                PelnetiaLogger.LogError(result._message);
                PelnetiaLogger.LogError(ex);
                return result;
            }
            finally
            {
                JobWrapper.Conclude(result, SmTaskCode.PostRestoreUnlockMountVolume);
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Records, for each volume, what pre-restore obtained and what post-restore needs to release
    /// it: the filesystem, the lock handle and whether a dismount happened.
    /// </summary>
    public class HostVolumeHandleInfo
    {
        #region Public Methods

        public HostVolumeHandleInfo()
        {
            LockedAndDismounted = false;
        }

        public HostVolumeHandleInfo(SDFilesystem fileSystem, IntPtr handle, bool lockedAndDismounted)
        {
            FileSystem = fileSystem;
            Handle = handle;
            LockedAndDismounted = lockedAndDismounted;
        }
        #endregion

        #region Public Properties

        public SDFilesystem FileSystem {get; set;}

        public IntPtr Handle {get; set;}

        public bool LockedAndDismounted {get;set;}

        #endregion
    }

    /// <summary>
    /// The per-job context placed in ContextStore; the constructor guarantees a non-null, empty
    /// HandleList.
    /// </summary>
    public class RestoreInfo
    {
        #region Public Method

        public RestoreInfo()
        {
            HandleList = new List<HostVolumeHandleInfo>();
        }

        #endregion

        #region Public Properties

        public List<HostVolumeHandleInfo> HandleList {get;set;}

        #endregion
    }
}
