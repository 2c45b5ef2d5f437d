/*
 * Checks restore-snapshot requests, copies a response's overall outcome into a per-target
 * RestoreSnapshotResult, and detects a file-info failure that reports a missing path. Validation
 * logs a critical error for the first missing field it finds and stops there.
 */
using System;
using SnapDrive.Pelnetia.Common.Logging;

namespace SMCoreContracts
{
    public static class RestoreSnapshotExtensions
    {
        /// <summary>
        /// Check whether the restore snapshot request is valid.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static Boolean IsValid(this RestoreSnapshotRequest request)
        {
            if (request == null)
            {
                PelnetiaLogger.LogCriticalError("The restore snapshot request is null.");
                return false;
            }
            if (String.IsNullOrEmpty(request.StorageSystem))
            {
                PelnetiaLogger.LogCriticalError("The storage system in the restore snapshot request is null or empty.");
                return false;
            }
            if (String.IsNullOrEmpty(request.Snapshot))
            {
                PelnetiaLogger.LogCriticalError("The snapshot name in the restore snapshot request is null or empty.");
                return false;
            }
            // Path is required only for a file-level restore. StorageVolume is never checked, even
            // for a volume restore.
            if (request.FileLevelRestore && String.IsNullOrEmpty(request.Path))
            {
                PelnetiaLogger.LogCriticalError("The file path in the restore snapshot request is null or empty.");
                return false;
            }

            return true;
        }

        public static void GenerateRestoreSnapshotResult(this RestoreSnapshotResponse response, RestoreSnapshotRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (request != null)
                {
                    // For a file-level restore the result is keyed by the file path; otherwise it
                    // is keyed by the volume name.
                    String volume = request.FileLevelRestore ? request.Path : request.StorageVolume;
                    RestoreSnapshotResult result = new RestoreSnapshotResult(volume, request.Snapshot, request.StorageSystem);
                    if (result != null)
                    {
                        // The result mirrors response.Result, so that object must be set before
                        // this call.
                        result.SDError = response.Result.SDError;
                        result.Message = response.Result.Message;
                        // The list is not created here. If SnapshotResults is null, the result is
                        // dropped.
                        if (response.SnapshotResults != null)
                        {
                            response.SnapshotResults.Add(result);
                        }
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Check whether the directory specified by GetFileInfoResponse not exist.
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static Boolean DirectoryNotExist(this GetFileInfoResponse response)
        {
            // Returns true only when the call failed with a nonzero code and its message contains
            // "no such file or directory". A failure with any other message returns false.
            // response.Result must not be null.
            if (response.Result.SDError != 0 && !String.IsNullOrEmpty(response.Result.Message) && response.Result.Message.CaseInsensitiveContains("no such file or directory"))
            {
                return true;
            }

            return false;
        }
    }
}
