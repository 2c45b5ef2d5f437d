/*
 * Checks remove-snapshot requests and turns the outcome of removing a snapshot from one volume
 * into a RemoveSnapshotResult added to a shared response. A null SDMessage means success.
 * Otherwise its error code and message are copied into the result. The results list is created
 * lazily, and each add happens under a lock on the response.
 */
using System;
using System.Collections.Generic;
using SnapDrive.Pelnetia.Common.Logging;

namespace SMCoreContracts
{
    public static class RemoveSnapshotExtensions
    {
        /// <summary>
        /// Check whether the RemoveSnapshot request is valid.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static Boolean IsValid(this RemoveSnapshotRequest request)
        {
            // The request is valid only when the request itself, at least one storage volume, the
            // storage system and the snapshot name are all present; an empty string counts as
            // missing.
            if (request != null && request.StorageVolumes != null && request.StorageVolumes.Count > 0 &&
                !String.IsNullOrEmpty(request.StorageSystem) && !String.IsNullOrEmpty(request.Snapshot))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Generate the remove snapshot result for the specified volume and request
        /// </summary>
        /// <param name="response"></param>
        /// <param name="volume"></param>
        /// <param name="request"></param>
        /// <param name="sdMessage"></param>
        public static void GenerateRemoveSnapshotResult(this RemoveSnapshotResponse response, String volume, RemoveSnapshotRequest request, SDMessage sdMessage = null)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // With a null volume or request, nothing is added and no error is raised.
                if (volume != null && request != null)
                {
                    RemoveSnapshotResult result = new RemoveSnapshotResult(volume, request.Snapshot, request.StorageSystem);
                    // A null sdMessage marks the removal as successful, so the error code is zero
                    // and the message is empty.
                    if (sdMessage == null)
                    {
                        result.SDError = 0;
                        result.Message = String.Empty;
                        PelnetiaLogger.LogTrace(String.Format("Remove Snapshot {0} on {1} is successful.", request.Snapshot, volume));
                    }
                    else
                    {
                        result.SDError = sdMessage.SDError;
                        result.Message = sdMessage.Message;
                        PelnetiaLogger.LogTrace(String.Format("Remove Snapshot {0} on {1} is failed. Error: {2}", request.Snapshot, volume, result.SDError));
                    }

                    // Locking the response makes creating the list and adding to it one step.
                    // Several calls filling the same response, for example one per volume, then
                    // cannot lose results.
                    lock (response)
                    {
                        if (response.SnapshotResults == null)
                        {
                            response.SnapshotResults = new List<RemoveSnapshotResult>();
                        }
                        response.SnapshotResults.Add(result);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
