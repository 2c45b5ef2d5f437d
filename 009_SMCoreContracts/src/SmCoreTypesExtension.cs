/*
 * Extension methods that read values from snapshot info, request and restore context objects,
 * checking each link of the chain for null so callers get a fallback instead of an exception. The
 * fallbacks differ: an empty string for the mount point, null for the file system, file list and
 * restore scopes, and -1 for the job id.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace SMCoreContracts
{
    public static class SmCoreTypesExtension
    {
        /// <summary>
        /// An empty ResourceName also yields string.Empty, so callers need only an IsNullOrEmpty
        /// test.
        /// </summary>
        public static string GetFileSystemMountPoint(this SmSnapshotInfo snapInfo)
        {
            if (snapInfo == null || snapInfo.SnapshotLocator == null || snapInfo.SnapshotLocator.StorageFootprint == null || snapInfo.SnapshotLocator.StorageFootprint.HostResource == null || string.IsNullOrEmpty(snapInfo.SnapshotLocator.StorageFootprint.HostResource.ResourceName))
            {
                return string.Empty;
            }

            return snapInfo.SnapshotLocator.StorageFootprint.HostResource.ResourceName;
        }

        public static SDFilesystem GetFileSystem(this SmSnapshotInfo snapInfo)
        {
            if (snapInfo == null || snapInfo.SnapshotLocator == null || snapInfo.SnapshotLocator.StorageFootprint == null || snapInfo.SnapshotLocator.StorageFootprint.HostResource == null)
            {
                return null;
            }
            // The as cast gives null rather than throwing when the host resource is not an
            // SDFilesystem.
            return snapInfo.SnapshotLocator.StorageFootprint.HostResource as SDFilesystem;
        }

        public static long GetJobId(this SmRequestBase request)
        {
            if (request == null || request.Job == null)
            {
                return -1;
            }
            return request.Job.Id;
        }

        public static IEnumerable<string> GetFiles(this SmSnapshotInfo snapInfo)
        {
            if (snapInfo == null || snapInfo.AppFiles == null)
            {
                return null;
            }
            return from file in snapInfo.AppFiles select file.Path;
        }

        public static IEnumerable<SmRestoreScope> GetPartialRestorables(this SmRestoreContext context)
        {
            // An empty scope list gives null, but a non-empty list with no FLR scopes gives an
            // empty sequence.
            if (context == null || context.RestoreScopes == null || context.RestoreScopes.Count() <= 0)
            {
                return null;
            }
            return from scope in context.RestoreScopes where scope.RestoreMode == SmRestoreMode.FLR select scope;
        }

        public static IEnumerable<SmRestoreScope> GetFullRestorables(this SmRestoreContext context)
        {
            if (context == null || context.RestoreScopes == null || context.RestoreScopes.Count() <= 0)
            {
                return null;
            }
            return from scope in context.RestoreScopes where scope.RestoreMode == SmRestoreMode.LCSR select scope;
        }
    }
}
