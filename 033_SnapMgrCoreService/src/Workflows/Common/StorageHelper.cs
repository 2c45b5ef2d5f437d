/*
 * Wraps storage operations for workflows: finding a snapshot's unique id, fetching secondary
 * snapshots, matching a storage name against a resource's aliases, restoring LUNs or files from a
 * snapshot, and starting a SnapMirror restore. Each method builds a request, copies in the
 * caller's job and user operation context, calls a service provider, and checks the response.
 * Failures are reported in different ways: GetSnapshotUUID and RestoreFile return an SMResult with
 * code -1, GetSecondarySnapshots throws, and SnapMirrorRestore sets SDError on its response. Every
 * method is static and the class has no fields, so calls share no state; RestoreFile uses the
 * private UpdateResult to fold each per-path response into one result.
 */
using System.Linq;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.ServiceProviders;
using SMCoreContracts;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using SnapMgrContracts;

namespace SnapMgrCoreService.Workflows.Common
{
    public class StorageHelper
    {
        /// <summary>
        /// Asks the discovery provider for one snapshot, identified by storage system, volume and
        /// name, and returns its unique id through snapshotUUID. On success the returned result is
        /// the freshly constructed SMResult, left unchanged. Every failure sets code -1 with a
        /// message and leaves snapshotUUID empty.
        /// </summary>
        public static SMResult GetSnapshotUUID(string storageName, string volumeName, string snapshotName, SmRequest request, out string snapshotUUID)
        {
            var result = new SMResult();
            var discoverSnapshotsRequest = new SDDiscoverSnapshotsRequest()
            {
                UserOperationContext = request.UserOperationContext
            };

            var snapshotLocator = new SnapshotLocator()
            {
                SnapshotName = snapshotName,
                StorageVolumeName = volumeName,
                StorageSystemName = storageName
            };

            SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose, $@"GetSnapshotUUID - Snapshot Name: {snapshotName}");
            SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose, $@"GetSnapshotUUID - Volume Name: {volumeName}");
            SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose, $@"GetSnapshotUUID - StorageSystemName: {storageName}");

            // The out value is set before any check, so each early return below leaves the caller
            // with an empty string rather than an unassigned value.
            snapshotUUID = string.Empty;
            // The job is copied only when the request carries one; otherwise the discovery request
            // keeps its default Job.
            if (request != null && request.Job != null)
            {
                discoverSnapshotsRequest.Job = request.Job;
            }

            discoverSnapshotsRequest.Snapshots = new SnapshotLocator[] { snapshotLocator };
            var discoverSnapshotsResponse = new SDDiscoveryServiceProvider().SDDiscoverSnapshots(discoverSnapshotsRequest);

            if (discoverSnapshotsResponse == null || discoverSnapshotsResponse.Message == null)
            {
                result.Set(-1, "Unable to find Snapshot UUID");
                return result;
            }

            // An error counts only when it also carries a message; a nonzero SDError with an empty
            // message falls through to the snapshot list check.
            if (discoverSnapshotsResponse.Message.SDError != 0 && !string.IsNullOrEmpty(discoverSnapshotsResponse.Message.Message))
            {
                result.Set(-1, "Unable to find Snapshot UUID with error: " + discoverSnapshotsResponse.Message.Message);
                return result;
            }

            // An empty array is a failure too, and the message names the snapshot, volume and
            // storage that were searched.
            if (discoverSnapshotsResponse.Snapshots == null || !discoverSnapshotsResponse.Snapshots.Any())
            {
                result.Set(-1, $@"Unable to find Snapshot ({snapshotName}) on volume ({volumeName}) from storage ({storageName})");
                return result;
            }

            // If discovery returns several matches, only the first snapshot's id is used.
            snapshotUUID = discoverSnapshotsResponse.Snapshots.First().SnapshotUniqueId;
            SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose, $@"Snapshot UUID: {snapshotUUID}");
            return result;
        }

        /// <summary>
        /// Fetches the secondary copies of one snapshot, located by version UUID, name, volume and
        /// storage system. It uses the separate context argument as the user operation context, not
        /// req. Unlike GetSnapshotUUID it throws instead of returning a result code, so any array
        /// it returns is non-null and holds at least one snapshot.
        /// </summary>
        public static SDStorageSnapshot[] GetSecondarySnapshots(string storageName, string volumeName, string snapshotVersionUuid, string snapshotName, SmUserOperationContext context, SmRequest req)
        {
            var discoverSnapshotsRequest = new SDDiscoverSnapshotsRequest()
            {
                UserOperationContext = context,
            };

            var snapshotLocator = new SnapshotLocator()
            {
                VersionUuid = snapshotVersionUuid,
                SnapshotName = snapshotName,
                StorageVolumeName = volumeName,
                StorageSystemName = storageName
            };

            // These flags limit discovery to the secondary snapshots of the located snapshot,
            // rather than every snapshot on the volume.
            discoverSnapshotsRequest.IsGetAllSnapshots = false;
            discoverSnapshotsRequest.IsGetSecondarySnapshots = true;
            discoverSnapshotsRequest.Snapshots = new SnapshotLocator[] { snapshotLocator };

            SnapMgrContracts.LogUtility.WriteLog($@"GetSecondarySnapshots - Snapshot UUID: {snapshotVersionUuid}");
            SnapMgrContracts.LogUtility.WriteLog($@"GetSecondarySnapshots - Snapshot Name: {snapshotName}");
            SnapMgrContracts.LogUtility.WriteLog($@"GetSecondarySnapshots - Storage Volume Name: {volumeName}");
            SnapMgrContracts.LogUtility.WriteLog($@"GetSecondarySnapshots - Storage System Name: {storageName}");
            SnapMgrContracts.LogUtility.WriteLog($@"GetSecondarySnapshots - IsGetAllSnapshots: {discoverSnapshotsRequest.IsGetAllSnapshots}");
            SnapMgrContracts.LogUtility.WriteLog($@"GetSecondarySnapshots - IsGetSecondarySnapshots: {discoverSnapshotsRequest.IsGetSecondarySnapshots}");

            // req may be null here; the job is attached only when both req and its Job are
            // present.
            if (req != null && req.Job != null)
            {
                discoverSnapshotsRequest.Job = new SmJob();
                discoverSnapshotsRequest.Job = req.Job;
            }

            var discoverSnapshotsResponse = new SDDiscoveryServiceProvider().SDDiscoverSnapshots(discoverSnapshotsRequest);

            if (discoverSnapshotsResponse == null || discoverSnapshotsResponse.Message == null)
            {
                var message = $@"SnapDrive GetSecondarySnapshots::SDDiscoveryServiceProvider().SDDiscoverSnapshots API response is null or empty, unable to find secondary snapshot for Snapshot UUID: {snapshotVersionUuid}, Snapshot Name: {snapshotName}, SVM: {storageName}, Volume: {volumeName} ";
                throw new Exception(message);
            }

            // This uses the same rule as GetSnapshotUUID: a nonzero SDError is fatal only when a
            // message accompanies it.
            if (discoverSnapshotsResponse.Message.SDError != 0 && !string.IsNullOrEmpty(discoverSnapshotsResponse.Message.Message))
            {
                var message = $@"SnapDrive GetSecondarySnapshots::SDDiscoveryServiceProvider().SDDiscoverSnapshots API is unable to find secondary snapshot for Snapshot UUID: {snapshotVersionUuid}, Snapshot Name: {snapshotName}, SVM: {storageName}, Volume: {volumeName} - SnapDrive Error: {discoverSnapshotsResponse.Message.Message}";
                throw new Exception(message);
            }

            if (discoverSnapshotsResponse.Snapshots == null || !discoverSnapshotsResponse.Snapshots.Any())
            {
                var message = $@"SnapDrive GetSecondarySnapshots::SDDiscoveryServiceProvider().SDDiscoverSnapshots API is unable to find secondary snapshot for Snapshot UUID: {snapshotVersionUuid}, Snapshot Name: {snapshotName}, SVM: {storageName}, Volume: {volumeName}";
                throw new Exception(message);
            }

            // The whole array is returned unfiltered, so callers choose among the secondary
            // snapshots themselves.
            return discoverSnapshotsResponse.Snapshots;
        }

        /// <summary>
        /// Reports whether name matches any alias of the resource's storage system, ignoring case
        /// by lowercasing both sides. For example, "SVM1" matches the alias "svm1". A null or empty
        /// name, or a null resource, returns false before anything is logged.
        /// </summary>
        public static bool IsSameStorage(string name, SDStorageResource resource)
        {
            if (string.IsNullOrEmpty(name) || resource == null)
            {
                return false;
            }

            SnapMgrContracts.LogUtility.WriteLog($@"IsSameStorage - Enter ({name})");
            var nameLwr = name.ToLower();
            var storageSystemId = resource.GetStorageSystemId();
            var hasName = storageSystemId.Aliases
                                         .Any(item => item.ToLower().Equals(nameLwr));

            SnapMgrContracts.LogUtility.WriteLog($@"IsSameStorage - Exit ({hasName})");
            return hasName;
        }

        /// <summary>
        /// Restores each resource from the snapshot named in the request: a LUN restores its single
        /// LUN path, and a directory restores each of its listed files. A failed restore of one
        /// path does not stop the loop, because UpdateResult only marks the shared result and
        /// appends its message. An unsupported resource type or a directory without files returns
        /// at once, and resources earlier in the list stay restored. Exceptions are caught and
        /// turned into a -1 result.
        /// </summary>
        public static SmRestoreFileResponse RestoreFile(SmRestoreFileRequest request)
        {
            var response = new SmRestoreFileResponse();

            // With no request or no resource list there is nothing to iterate, so the call fails
            // before any restore is attempted.
            if (request == null
                || request.StorageSystemResources == null)
            {
                response.Result.Set(-1, "Invalid request object");
                return response;
            }

            try
            {
                foreach (var resource in request.StorageSystemResources)
                {
                    LogUtility.WriteLog("RestoreFile - Resource " + resource.ResourceName);
                    // A new request is built for each resource; in the directory branch that one
                    // request is reused for all of the directory's files.
                    var singleFileSnapshotRestoreRequest = new SingleFileSnapshotRestoreRequest();

                    var lun = resource as SDStorageSystemLUN;
                    if (lun != null)
                    {
                        LogUtility.WriteLog("RestoreFile - Restore LUN from Snapshot");
                        singleFileSnapshotRestoreRequest.SnapName = request.SnapshotName;
                        singleFileSnapshotRestoreRequest.Path = lun.LunPath;
                        singleFileSnapshotRestoreRequest.Volume = lun.Volume.Name;
                        singleFileSnapshotRestoreRequest.UserOperationContext = request.UserOperationContext;
                        singleFileSnapshotRestoreRequest.StorageSystem = lun.StorageSystemId.Name;

                        if (request != null && request.Job != null)
                        {
                            singleFileSnapshotRestoreRequest.Job = new SmJob();
                            singleFileSnapshotRestoreRequest.Job = request.Job;
                        }

                        var singleFileSnapshotRestoreResponse = SalSingleFileSnapshotRestoreFile(singleFileSnapshotRestoreRequest);
                        UpdateResult(singleFileSnapshotRestoreResponse, response.Result);
                    }
                    else
                    {
                        // Any resource that is neither a LUN nor a directory aborts the whole
                        // call, after any earlier resources in the list were already processed.
                        var directory = resource as SDStorageSystemDirectory;
                        if (directory == null)
                        {
                            response.Result.Set(-1, "Invalid storage resource(s) specified. StorageResource must be either SDStorageSystemLUN or SDStorageSystemDirectory.");
                            return response;
                        }

                        LogUtility.WriteLog("RestoreFile - Restore file(s) from Snapshot");
                        singleFileSnapshotRestoreRequest.SnapName = request.SnapshotName;
                        singleFileSnapshotRestoreRequest.Volume = directory.Volume.Name;
                        singleFileSnapshotRestoreRequest.UserOperationContext = request.UserOperationContext;
                        singleFileSnapshotRestoreRequest.StorageSystem = directory.StorageSystemId.Name;

                        // A directory with no files is treated as an error, not as a no-op.
                        if (directory.Files == null || !directory.Files.Any())
                        {
                            response.Result.Set(-1, "Invalid files input");
                            LogUtility.WriteLog(response.Result._message);
                            return response;
                        }

                        // Only Path changes from one iteration to the next, so every file is
                        // restored from the same snapshot, volume and storage system.
                        foreach (var file in directory.Files)
                        {
                            LogUtility.WriteLog("RestoreFile - Path " + file.Path);
                            singleFileSnapshotRestoreRequest.Path = file.Path;
                            var singleFileSnapshotRestoreResponse = SalSingleFileSnapshotRestoreFile(singleFileSnapshotRestoreRequest);
                            UpdateResult(singleFileSnapshotRestoreResponse, response.Result);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception message is recorded with code -1, and later resources in the list
                // are not processed.
                response.Result.Set(-1, e.Message);
                LogUtility.WriteLog("RestoreFile - " + response.Result._message);
            }
            finally
            {
                // The finally block also runs after the catch and after the early returns inside
                // the try, so this line is logged whatever the result holds.
                LogUtility.WriteLog("RestoreFile - Completed successfully");
            }

            return response;
        }

        /// <summary>
        /// Merges one restore response into the shared result. Only a nonzero SDError counts, and a
        /// null response or null Result leaves the result untouched. The first failure adds a
        /// prefix, and each failure appends its own message: two failures "A" and "B" give "Single
        /// File Snapshot Restore Failed:  A.  B. ".
        /// </summary>
        private static void UpdateResult(SingleFileSnapshotRestoreResponse response, SMResult result)
        {
            if (response != null && response.Result != null)
            {
                if (response.Result.SDError != 0)
                {
                    result._errorCode = -1;

                    if (string.IsNullOrEmpty(result._message))
                    {
                        result._message = "Single File Snapshot Restore Failed: ";
                    }

                    result._message += string.Format(" {0}. ", response.Result.Message);
                    LogUtility.WriteLog("UpdateResult - " + result._message);
                }
            }
        }

        /// <summary>
        /// Creates a new provider for each call, so no provider instance is kept between restores.
        /// </summary>
        private static SingleFileSnapshotRestoreResponse SalSingleFileSnapshotRestoreFile(SingleFileSnapshotRestoreRequest request)
        {
            return new SnapshotManagementServiceProvider().SingleFileSnapshotRestore(request);
        }

        /// <summary>
        /// Looks up vserver names for the source and destination storage, trims each file path to
        /// its part inside the volume, and sends one SnapMirror restore request. Both lookups must
        /// succeed before the file list is built. The destination vserver name is used as both
        /// StorageSystem and DestinationVserver, and only the first VserverInfo entry of each
        /// lookup is used.
        /// </summary>
        public static SnapMirrorRestoreResponse SnapMirrorRestore(SmRequest request, string sourceStorage, string sourceVolume, string sourceSnapshot, string destinationStorage, string destinationVolume, List<SmPath> files)
        {
            var response = new SnapMirrorRestoreResponse();

            // Get Vserver infor from source storage
            var sourceVserverInfoResponse = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(
                new GetVserverInfoRequest(sourceStorage));

            if (!sourceVserverInfoResponse.IsValid())
            {
                response.Result.SDError = -1;
                response.Result.Message = "Unable to find source vserver info: " + sourceStorage;
                return response;
            }

            // Get Vserver info from destination storage
            var destVserverInfoResponse = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(
                new GetVserverInfoRequest(destinationStorage));

            if (!destVserverInfoResponse.IsValid())
            {
                response.Result.SDError = -1;
                response.Result.Message = "Unable to find destination vserver info: " + destinationStorage;
                return response;
            }

            // Build valid restore file list
            var restoreFileList = new List<string>();
            int pos;
            foreach (var path in files)
            {
                // Volume path for restore file is started with /vol/volume_name/...
                pos = path.Path.ToLower().IndexOf("/", "/vol/".Length);
                // Example: for "/vol/vol1/dir/a.txt" the search starts at index 5, finds the slash
                // at index 9, and yields "/dir/a.txt". A path with no later slash, such as
                // "/vol/vol1", gives -1 and is kept whole.
                var restoreFile = pos != -1 ? path.Path.Substring(pos) : path.Path;
                LogUtility.WriteLog(eLogLevel.Verbose, "Restore file path: " + restoreFile);
                restoreFileList.Add(restoreFile);
            }

            var snapMirrorRestoreRequest =
                new SnapMirrorRestoreRequest
                {
                    Job = request.Job,
                    SourceVolume = sourceVolume,
                    SourceSnapshot = sourceSnapshot,
                    RestoreFileList = restoreFileList,
                    DestinationVolume = destinationVolume,
                    UserOperationContext = request.UserOperationContext,
                    SourceVserver = sourceVserverInfoResponse.VserverInfo.First()
                                                              .VserverName,
                    StorageSystem = destVserverInfoResponse.VserverInfo.First()
                                                            .VserverName,
                    DestinationVserver = destVserverInfoResponse.VserverInfo.First()
                                                                 .VserverName,
                };

            var snapMirrorManager = new SnapMirrorManager();
            // The manager's response is returned as is, with no further check of its result.
            return snapMirrorManager.SnapMirrorRestore(snapMirrorRestoreRequest);
        }
    }
}
