/*
 * Two ways to restore resources from a secondary, both reporting failures through response.Message
 * rather than by throwing. The first mounts the distinct snapshots of snapVaultRestoreResourceDict
 * on this host. It copies each resource back in parallel from its mounted copy onto the original
 * path, then dismounts and folds copy errors and exceptions into the response. The second uses
 * only snapLocatorFileListDict and sends one SnapMirror restore request per snapshot locator with
 * that locator's file list. Both read the calling thread's SmRequestBase once: the first hands it
 * to worker threads, and the second copies its context and job onto each request.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Restore from a SnapVault secondary older than ONTAP 8.0.3: the secondary snapshots are
    /// mounted on this host and the resources are copied back from them, then the mounts are
    /// removed.
    /// </summary>
    public class RestoreFromSecondaryStragetegy_ONTAP802 : IRestoreBackupFromSecondaryStrategy
    {
        /// <summary>
        /// The response starts at SDError 0, and each failure raises it. If mounting fails, the
        /// response is returned as the mount helper left it and nothing is copied.
        /// </summary>
        public SDSnapshotRestoreResponse1 RestoreFromSnapVaultSecondary(bool bSMB,
            RestoreResourceDict snapVaultRestoreResourceDict, SnapMirrorRestoreSnapshotLocatorDic snapLocatorFileListDict)
        {
            var response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SmRequestBase requestBase = ThreadLocalStorage.GetSmRequestBase();

                // Distinct mounts a snapshot shared by several resources only once. This relies on
                // SnapshotLocator equality.
                List<SnapshotLocator> locators = snapVaultRestoreResourceDict.Values.Distinct().ToList();
                SDSnapshotConnectResponse1 connectResponse = RestoreBackupHelper.MountSnapshotFromSecondary(response, locators, bSMB);
                if (connectResponse == null || connectResponse.Message == null || connectResponse.Message.SDError != 0)
                {
                    return response;
                }

                // A concurrent queue lets the parallel workers record exceptions without a lock.
                var exceptions = new ConcurrentQueue<Exception>();
                Parallel.ForEach(snapVaultRestoreResourceDict.Keys, resource =>
                {
                    // The request context lives in thread-local storage, so each worker thread
                    // sets it from the captured value before calling helpers.
                    ThreadLocalStorage.SetSmRequestBase(requestBase);
                    string destinationPath = resource.ResourceName.TrimEnd('\\');
                    try
                    {
                        // The first connected resource whose original path contains the
                        // destination wins, in list order, not the deepest match.
                        ConnectedResource1 connected = connectResponse.ConnectedResources.FirstOrDefault(c =>
                            IsBelow(destinationPath, c.StorageResourceMapping.OriginalStorageResource.ResourceName));
                        if (connected == null)
                        {
                            throw new PelnetiaException(string.Format("Error: No corresponding connected resource for {0}.", resource.ResourceName));
                        }
                        // The mounted-copy path is formed by replacing the original root in the
                        // destination path with the clone's root. Copying then goes from that copy
                        // back to the destination.
                        string sourcePath = PathUtils.ReplaceFilePath(destinationPath,
                            connected.StorageResourceMapping.OriginalStorageResource.ResourceName,
                            connected.StorageResourceMapping.NewStorageResource.ResourceName).TrimEnd('\\');

                        var copyMessage = new SDMessage();
                        if (PathUtils.IsDirectory(sourcePath))
                        {
                            CommonUtilityExtensions.DirectoryCopy(sourcePath, destinationPath, copyMessage, -1, -1);
                        }
                        else
                        {
                            CommonUtilityExtensions.FileCopy(sourcePath, destinationPath, copyMessage, -1, -1);
                        }
                        if (copyMessage.SDError != 0)
                        {
                            // Workers share one response, so updates are locked. The last failing
                            // copy sets the error code, and every failing copy appends its
                            // message.
                            lock (response)
                            {
                                response.Message.SDError = copyMessage.SDError;
                                response.Message.Message += copyMessage.Message + Environment.NewLine;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception ends only this resource's copy; the other workers keep
                        // going.
                        PelnetiaLogger.LogError(string.Format("Failed to restore {0} from the SnapVault secondary", destinationPath), ex);
                        exceptions.Enqueue(ex);
                    }
                });

                // The dismount follows all copies, including failed ones, because each worker
                // catches its own exceptions.
                RestoreBackupHelper.DismountSnapshotFromSecondary(response,
                    connectResponse.ConnectedResources.Select(c => c.StorageResourceMapping.NewStorageResource).ToList());

                // Any exception sets SnapRestoreError, replacing a copy error code set earlier,
                // and appends every exception message.
                if (exceptions.Count > 0)
                {
                    response.Message.SDError = (int)SDErrors.SnapRestoreError;
                    response.Message.Message += string.Join(Environment.NewLine, exceptions.Select(e => e.Message));
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Both paths are normalised the same way before the case-insensitive prefix test.
        /// </summary>
        private static bool IsBelow(string path, string root)
        {
            string prefix = PathUtils.AddSlashForMountPointPath(root);
            return PathUtils.AddSlashForMountPointPath(path).StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Restore from a SnapMirror (vault) secondary on ONTAP 8.0.3 or later: the storage system
    /// restores the listed files of each secondary snapshot into the primary volume.
    /// </summary>
    public class RestoreFromSecondaryStragetegy_ONTAP803 : IRestoreBackupFromSecondaryStrategy
    {
        /// <summary>
        /// Each dictionary entry is one snapshot and one destination volume, restored by a single
        /// call. A failed call is recorded, and the loop goes on to the remaining entries.
        /// </summary>
        public SDSnapshotRestoreResponse1 RestoreFromSnapVaultSecondary(bool bSMB,
            RestoreResourceDict snapVaultRestoreResourceDict, SnapMirrorRestoreSnapshotLocatorDic snapLocatorFileListDict)
        {
            var response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = 0;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SmRequestBase requestBase = ThreadLocalStorage.GetSmRequestBase();
                foreach (KeyValuePair<SnapMirrorRestoreSnapshotLocator, List<string>> entry in snapLocatorFileListDict)
                {
                    SnapMirrorRestoreSnapshotLocator locator = entry.Key;
                    var request = new SnapMirrorRestoreRequest(locator.DestinationVserverName);
                    // Without a request context on this thread, requests go out with no operation
                    // context or job.
                    if (requestBase != null)
                    {
                        request.UserOperationContext = requestBase.UserOperationContext;
                        request.Job = requestBase.Job;
                    }
                    request.DestinationVserver = locator.DestinationVserverName;
                    request.DestinationVolume = locator.DestinationVolumeName;
                    request.SourceVserver = locator.SourceVserverName;
                    request.SourceVolume = locator.SourceVolumeName;
                    request.SourceSnapshot = locator.SnapshotName;
                    request.RestoreFileList = entry.Value;

                    PelnetiaLogger.LogTrace(string.Format("Restoring {0} file(s) from {1}:{2} snapshot {3} to {4}:{5}", entry.Value.Count,
                        locator.SourceVserverName, locator.SourceVolumeName, locator.SnapshotName, locator.DestinationVserverName, locator.DestinationVolumeName));
                    SnapMirrorRestoreResponse restoreResponse = StorageServiceProviderFactory.SnapMirrorManagementServiceProvider.SnapMirrorRestore(request);
                    // A null response or result counts as failure just like a non-zero SDError. In
                    // that case an empty line is appended instead of a message.
                    if (restoreResponse == null || restoreResponse.Result == null || restoreResponse.Result.SDError != 0)
                    {
                        response.Message.SDError = (int)SDErrors.SnapRestoreError;
                        response.Message.Message += (restoreResponse != null && restoreResponse.Result != null ? restoreResponse.Result.Message : string.Empty) + Environment.NewLine;
                    }
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
