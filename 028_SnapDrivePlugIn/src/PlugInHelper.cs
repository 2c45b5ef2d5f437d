/*
 * Extension helpers that turn restore request data into SnapDrive resource descriptions.
 * GetSnapshotGraph takes the first component of the primary backup and the restore context and
 * passes them to GetSnapGraph. GetSnapGraph builds one SnapResourceInfo per snapshot through
 * GetResources. With a context, GetResources uses GetSecondarySnapInfo and Compare to find the
 * matching destination snapshot. The IsValid overloads check the same BackupInfo → PrimaryBackup →
 * BackupComponents[0] chain that GetSnapshotGraph reads without null checks of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;

namespace SnapDrivePlugIn
{
    public static class PlugInHelper
    {
        /// <summary>
        /// Copies the SDMessage error code and text into a new SMResult; it adds nothing else.
        /// </summary>
        public static SMResult GetSmResult(this SDMessage message)
        {
            return new SMResult() { _errorCode = message.SDError, _message = message.Message };
        }

        public static SnapResourceInfo GetResources(this SmSnapshotInfo snapInfo, SmRestoreContext context = null)
        {
            List<SDStorageResource> resources = new List<SDStorageResource>();

            // Without a host resource name there is no path to scan, so null is returned instead
            // of an empty SnapResourceInfo.
            if (snapInfo == null ||
                snapInfo.SnapshotLocator == null ||
                snapInfo.SnapshotLocator.StorageFootprint == null ||
                snapInfo.SnapshotLocator.StorageFootprint.HostResource == null ||
                String.IsNullOrEmpty(snapInfo.SnapshotLocator.StorageFootprint.HostResource.ResourceName))
            {
                return null;
            }

            string pathToLookFor = snapInfo.SnapshotLocator.StorageFootprint.HostResource.ResourceName;
            SnapResourceInfo info = new SnapResourceInfo();
            bool containsOtherFiles = false;

            // The filesystem is scanned only when the snapshot lists app files; with none,
            // containsOtherFiles stays false and the whole host resource is used.
            if (snapInfo.AppFiles != null && snapInfo.AppFiles.Count() > 0)
            {
                //preserve the case of the path for the files
                IEnumerable<string> pathExcludes = snapInfo.AppFiles.Select(itr => itr.Path);
                // The app file paths are passed as exclusions, so the result is true only when the
                // filesystem holds files beyond those the snapshot lists.
                containsOtherFiles = PathUtils.IsThereAnyOtherFilesInTheFilesystem(pathToLookFor, pathExcludes);
            }

            if (containsOtherFiles)
            {
                // Reached only when AppFiles is non-empty, so ConvertAppFiles returns a list here
                // and never null. When other files share the filesystem, the restore is described
                // file by file rather than as the whole filesystem.
                info.Files.AddRange(PlugInHelper.ConvertAppFiles(snapInfo.AppFiles));
            }
            else
            {
                // Example: a filesystem holding only the listed app files ends up as one entry in
                // FileSystems and none in Files.
                info.FileSystems.Add(snapInfo.SnapshotLocator.StorageFootprint.HostResource);
            }

            if (context != null)
            {
                // Only a restore context yields a Snap; without one, info.Snap stays null.
                SmSnapshotInfo secondaryinfo = GetSecondarySnapInfo(context, snapInfo);
                
                if (secondaryinfo != null &&
                    secondaryinfo.SnapshotLocator != null &&
                    secondaryinfo.SnapshotLocator.StorageFootprint != null &&
                    secondaryinfo.SnapshotLocator.StorageFootprint.StorageSystemResource != null)
                {
                    // Only a destination that is an SDStorageVolume supplies a vserver and volume
                    // name. Any other storage resource type leaves info.Snap unset.
                    SDStorageVolume storageVolume = secondaryinfo.SnapshotLocator.StorageFootprint.StorageSystemResource as SDStorageVolume;
                    if (storageVolume != null)
                    {
                        info.Snap = new SMCoreContracts.SnapshotLocator();
                        info.Snap.SnapshotName = secondaryinfo.SnapshotLocator.SnapshotName;
                        info.Snap.StorageSystemName = storageVolume.Vserver;
                        info.Snap.StorageVolumeName = storageVolume.Name;
                    }
                }
            }

            return info;
        }


        /// <summary>
        /// Returns null for a null or empty list. Otherwise it returns one SDFile resource per app
        /// file, carrying its path, in input order.
        /// </summary>
        public static List<SDStorageResource> ConvertAppFiles(List<SmAppFile> files)
        {
            if (files == null || files.Count() <= 0)
            {
                return null;
            }

            List<SDStorageResource> storeFiles = new List<SDStorageResource>();
            SDStorageResource sdFile;

            foreach (var file in files)
            {
                sdFile = new SDStorageResource();
                sdFile.ResourceName = file.Path;
                sdFile.ResourceType = ResourceType.SDFile;
                storeFiles.Add(sdFile);
            }

            return storeFiles;
        }


        /// <summary>
        /// Returns null when there are no snapshots. Otherwise the result holds either secondary or
        /// primary entries, chosen by the backup's IsSecondary flag, never a mix.
        /// </summary>
        public static SnapshotGraph GetSnapGraph(this SmBackupComponentInfo backup, SmRestoreContext context = null)
        {
            if (backup == null || backup.SmSnapshots == null || backup.SmSnapshots.Count() <= 0)
            {
                return null;
            }

            SnapshotGraph graph = new SnapshotGraph();
            SnapResourceInfo info = null;
            string snapname = string.Empty;

            foreach (var snapInfo in backup.SmSnapshots)
            {
                info = null;
                snapname = string.Empty;

                if (backup.IsSecondary)
                {
                    info = GetResources(snapInfo, context);
                    // On a secondary backup this takes the name from the secondary copy, so
                    // info.Snap must be set; GetResources leaves it null when no restore scope
                    // matches or the destination is not an SDStorageVolume, and returns null on
                    // missing host resource data, so such snapshots are skipped here.
                    if (info == null || info.Snap == null)
                    {
                        continue;
                    }
                    snapname = info.Snap.SnapshotName;
                    graph.AddSecondarySnapResource(snapname, info);
                }
                else
                {
                    // No context is passed on the primary side, so Snap stays null. The graph is
                    // keyed by the primary locator's snapshot name, and a null info from
                    // GetResources is added as it is.
                    info = GetResources(snapInfo);
                    snapname = snapInfo.SnapshotLocator.SnapshotName;
                    graph.AddPrimarySnapResource(snapname, info);
                }
            }

            return graph;
        }

        public static SnapshotGraph GetSnapshotGraph(this SmRestoreRequest request)
        {
            // Reads only the first backup component and dereferences each level directly.
            // IsValid(SmBackupInfo) checks this same chain.
            SnapshotGraph snapGraph = PlugInHelper.GetSnapGraph(request.BackupInfo.PrimaryBackup.BackupComponents[0],request.RestoreContext);

            return snapGraph;
        }

        /// <summary>
        /// Returns the destination of the first scope whose source snapshot matches; later matching
        /// scopes are ignored. The destination itself may be null.
        /// </summary>
        public static SmSnapshotInfo GetSecondarySnapInfo(this SmRestoreContext context, SmSnapshotInfo source)
        {
            if (source == null || context == null || context.RestoreScopes == null || context.RestoreScopes.Count() <= 0)
            {
                return null;
            }

            bool compareResult;

            foreach (var restore in context.RestoreScopes)
            {
                // Scopes without a source snapshot cannot be compared and are passed over.
                if (restore != null && restore.SourceSnapshotInfo != null)
                {
                    compareResult = Compare(restore.SourceSnapshotInfo, source);
                    if (compareResult)
                    {
                        return restore.DestinationSnapshotInfo;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A match needs three case-insensitive ordinal equalities: the storage system resource
        /// name, the version UUID of the first SnapshotInfos entry, and the host resource name. Any
        /// missing object along these paths throws, and the catch turns that into false.
        /// </summary>
        public static bool Compare(this SmSnapshotInfo snapInfo, SmSnapshotInfo compare)
        {
            try
            {
                if (snapInfo == null || compare == null)
                {
                    return false;
                }

                bool vserverEquals = snapInfo.SnapshotLocator.StorageFootprint.StorageSystemResource.ResourceName.Equals(compare.SnapshotLocator.StorageFootprint.StorageSystemResource.ResourceName, StringComparison.OrdinalIgnoreCase);

                //snapshots are compared by VUUID, not by the snapshot name
                //for some snapshots, the names are identical but the vuuid is different
                bool snapEquals = false;

                // If either side has no SnapshotInfos, snapEquals stays false, so the snapshots
                // never match. Example: same vserver and path but UUIDs that differ means no
                // match.
                if (snapInfo.SnapshotLocator.SnapshotInfos != null && snapInfo.SnapshotLocator.SnapshotInfos.Count() > 0 &&
                    compare.SnapshotLocator.SnapshotInfos != null && compare.SnapshotLocator.SnapshotInfos.Count() > 0)
                {
                    snapEquals = string.Equals(snapInfo.SnapshotLocator.SnapshotInfos[0].VersionUuid, compare.SnapshotLocator.SnapshotInfos[0].VersionUuid, StringComparison.OrdinalIgnoreCase);
                }

                bool pathEquals = snapInfo.SnapshotLocator.StorageFootprint.HostResource.ResourceName.Equals(compare.SnapshotLocator.StorageFootprint.HostResource.ResourceName, StringComparison.OrdinalIgnoreCase);


                if (!vserverEquals || !snapEquals || !pathEquals)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region request validation
        /// <summary>
        /// The three request overloads differ only in request type; each needs a non-null request
        /// and a valid BackupInfo.
        /// </summary>
        public static bool IsValid(this SmPreRestoreRequest request)
        {
            if (request == null 
                || request.BackupInfo == null 
                || !IsValid(request.BackupInfo))
            {
                return false;
            }

            return true;
        }

        public static bool IsValid(this SmRestoreRequest request)
        {
            if (request == null
                || request.BackupInfo == null
                || !IsValid(request.BackupInfo))
            {
                return false;
            }

            return true;
        }

        public static bool IsValid(this SmPostRestoreRequest request)
        {
            if (request == null
                || request.BackupInfo == null
                || !IsValid(request.BackupInfo))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the first backup component is checked for null; later components are not inspected.
        /// </summary>
        public static bool IsValid(this SmBackupInfo backupInfo)
        {
            if (backupInfo == null
                || backupInfo.PrimaryBackup == null
                || backupInfo.PrimaryBackup.BackupComponents == null
                || backupInfo.PrimaryBackup.BackupComponents.Count() <= 0
                || backupInfo.PrimaryBackup.BackupComponents[0] == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the first restore scope decides; later scopes are not looked at.
        /// </summary>
        public static bool IsAlternateHostPathRestoreContext(this SmRestoreContext restoreContext)
        {
            if (restoreContext != null
                && restoreContext.RestoreScopes != null
                && restoreContext.RestoreScopes.Count() > 0
                && restoreContext.RestoreScopes[0] != null
                && restoreContext.RestoreScopes[0].IsAlternateHostPathRestoreContext())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A scope counts as an alternate host path restore when its destination snapshot lists at
        /// least one app file.
        /// </summary>
        public static bool IsAlternateHostPathRestoreContext(this SmRestoreScope scope)
        {
            if (scope != null
                && scope.DestinationSnapshotInfo != null 
                && scope.DestinationSnapshotInfo.AppFiles != null
                && scope.DestinationSnapshotInfo.AppFiles.Count() > 0)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
