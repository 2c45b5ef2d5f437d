/*
 * Extension methods that decide, for each snapshot request type, whether the call belongs to the
 * SMB or the SAN side. Each looks at the first storage resource, snapshot or parameter entry and
 * hands its resource or AccessPoint to the shared checks in ProxyHelper. Missing requests, empty
 * lists and any exception all resolve to SMB, so only data that names a LUN-style path or a
 * non-file resource yields SAN.
 */
using SMCoreContracts;
using System;
using System.Linq;

namespace SnapDrive.Proxy
{
    public static class SDSnapshot_v1_1ProxyHelper
    {
        /// <summary>
        /// Check whether the context of the SDSnapshotCreateRequest is SMB or not.
        /// </summary>
        /// <param name="request">SDSnapshotCreateRequest</param>
        /// <returns>TRUE if SMB context, FALSE otherwise</returns>
        public static bool IsSmbContext(this SDSnapshotCreateRequest request)
        {
            try
            {
                if (request == null || request.SnapshotCreateParams == null)
                    return true;

                // A null StorageResources array is handled by the array check, which treats null,
                // empty or a null first element as SMB.
                return request.SnapshotCreateParams.StorageResources.IsSmbContext();
            }
            catch
            {
                return true;
            }
        }
        
        /// <summary>
        /// Check whether the context of the SDSnapshotRestoreRequest1 is SMB or not.
        /// </summary>
        /// <param name="request">SDSnapshotRestoreRequest1</param>
        /// <returns>TRUE or FALSE</returns>
        public static bool IsSmbContext(this SDSnapshotRestoreRequest1 request)
        {
            try
            {
                if (request == null || request.SnapshotRestoreParams == null || request.SnapshotRestoreParams.Count() <= 0 || request.SnapshotRestoreParams[0] == null)
                    return true;

                // When the first restore entry has no storage resources, its first snapshot's
                // AccessPoint decides instead; with neither present the request is SMB. Example:
                // no resources and a snapshot whose AccessPoint is \\server\share gives SMB.
                if (request.SnapshotRestoreParams[0].StorageResources == null || request.SnapshotRestoreParams[0].StorageResources.Count() <= 0)
                {
                    if (request.SnapshotRestoreParams[0].Snapshots == null || request.SnapshotRestoreParams[0].Snapshots.Count() <= 0)
                        return true;

                    return request.SnapshotRestoreParams[0].Snapshots[0].AccessPoint.IsSmbContext();
                }

                return request.SnapshotRestoreParams[0].StorageResources.IsSmbContext();
            }
            catch
            {
                return true;
            }
        }

        public static bool IsSmbContext(this SDSnapshotsRenameRequest request)
        {
            try
            {
                if (request == null || request.inParams == null || request.inParams.Length <= 0)
                    return true;

                // Rename is judged by the old snapshot's AccessPoint in the first entry only; a
                // null first entry throws and is caught as SMB.
                if (request.inParams[0].OldSnapshot == null)
                    return true;

                return request.inParams[0].OldSnapshot.AccessPoint.IsSmbContext();
            }
            catch
            {
                return true;
            }
        }

        public static bool IsSmbContext(this SDSnapshotsDeleteRequest request)
        {
            try
            {
                if (request == null || request.inParams == null || request.inParams.Length <= 0)
                    return true;

                // Delete is judged by the first entry's SnapshotLocator path; a null first entry
                // throws and is caught as SMB.
                if (request.inParams[0].SnapshotLocator == null)
                    return true;

                return request.inParams[0].SnapshotLocator.AccessPoint.IsSmbContext();
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Check whether the context of the SDSnapshotConnectRequest1 is SMB or not.
        /// </summary>
        /// <param name="request">SDSnapshotConnectRequest1</param>
        /// <returns>TRUE or FALSE</returns>
        public static bool IsSmbContext(this SDSnapshotConnectRequest1 request)
        {
            try
            {
                // Connect looks at the first snapshot to connect; an empty or missing list is SMB.
                if (request == null || request.SnapshotConnectParams == null || request.SnapshotConnectParams.SnapshotToConnect == null || request.SnapshotConnectParams.SnapshotToConnect.Count() <= 0 || request.SnapshotConnectParams.SnapshotToConnect[0] == null)
                    return true;

                return request.SnapshotConnectParams.SnapshotToConnect[0].AccessPoint.IsSmbContext();
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Check whether the context of the SDSnapshotDisconnectRequest1 is SMB or not.
        /// </summary>
        /// <param name="request">SDSnapshotDisconnectRequest1</param>
        /// <returns>TRUE or FALSE</returns>
        public static bool IsSmbContext(this SDSnapshotDisconnectRequest1 request)
        {
            try
            {
                // Disconnect checks the first storage resource directly, so a non-file resource
                // returns false and goes to SAN.
                if (request == null || request.StorageResources == null || request.StorageResources.Count() <= 0 || request.StorageResources[0] == null)
                    return true;

                return request.StorageResources[0].IsSmbContext();
            }
            catch
            {
                return true;
            }
        }
    }
}
