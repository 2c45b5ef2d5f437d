/*
 * Static helpers around a snapshot restore: checking the request, folding storage-side clone and
 * restore results into one response, grouping and de-duplicating CIFS share resources, and taking
 * a clustered disk into and out of maintenance around a SAN restore. ValidateRequest runs first
 * and reports through its out flag whether the request targets SMB shares, since a request must be
 * all SMB or all local. For SMB, GetSortedResourceGraph groups resources by server and share, and
 * GetUniqueStorageResourceList then drops entries already covered by a listed directory.
 * ChangeClusterToMaintenanceMode hands its out values to ResumeClusterFromMaintenanceMode, and
 * responseLock, the only non-constant static field, serialises merges into a shared response.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Proxy;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public static class RestoreBackupHelper
    {
        /// <summary>
        /// Index of the first element: the seed of GetUniqueDirectoryResourceList, and the request
        /// param whose force and consistency settings RouteCallToOwnerNode copies.
        /// </summary>
        private const int ZERO_INDEX = 0;
        /// <summary>
        /// A resource name containing no backslash is treated as a mount point and passed through
        /// PathUtils.AddSlashForMountPointPath before being parsed as a Uri; names containing one
        /// are parsed as given.
        /// </summary>
        private const string UNC_PATH_SLASH = "\\";
        /// <summary>
        /// These constants are log and trace texts only; none of them is placed in a response or in
        /// a thrown exception.
        /// </summary>
        private const string NO_RESTORE_RESOURCES_MSG = "Resource specified for restore: ";
        private const string INVALID_RESTORE_RESOURCE = "Please check the input. Only restore of file or directory on CIFS shares is supported.";
        private const string NO_SNAPSHOT_RESTORED_MSG = "Error: No snapshots got restored";
        private const string CSV_DETECTED_MSG = "It's CSV disk";
        private const string REMOVING_RESOURCE_FROM_CSV_0_MSG = "Removing resource '{0}' from CSV ...";
        private const string FAILED_REMOVE_RESOURCE_FROM_CSV_MSG = "Failed to remove resource '{0}' from CSV.";
        private const string CREATE_TEMP_GROUP_MSG = "Creating a temporary group '{0}' from the resource owner node directly.";
        private const string MOVING_0_TO_TEMP_GROUP_1_MSG = "Moving '{0}' to temporary group '{1}'";
        private const string FAILED_MOVING_0_TO_TEMP_GROUP_1_MSG = "Failed to move '{0}' to temporary group '{1}'";
        private const string GETTING_NEW_VOLUME_NAME = "Getting new volume name after removing it from CSV...";
        private const string VOLUME_NAME_FORAMT_MSG_1 = "Org volume Name: {0}";
        private const string VOLUME_NAME_NEW_FORAMAT_MSG_0 = "New volume Name: {0}";
        private const string FAILED_SUSPEND_RESOURCE_MSG = "Failed to suspend cluster resource {0}";
        private const string FAILED_CHANGE_CLUSTER_MAINTENANCE_MODE_0_MSG = "Failed to change cluster to maintenance mode. Error: {0}";
        private const string MOVE_0_TO_AVAILABLE_STORAGE_1_MSG = "Moving '{0}' back to 'Available Storage' group '{1}'";
        private const string MOVING_OBACK_TO_AVAILABLE_STORAGE_GROUP_1_MSG = "Moving '{0}' back to 'Available Storage' group '{1}'";
        private const string FAILED_MOVE_TO_AVAILABLE_STORAGE_FORMAT_MSG = "Failed to move '{0}' to 'Available Storage' group '{1}'";
        private const string DELETING_TEMPORARY_GROUP_FORMAT_MSG = "Deleting tempoary group '{0}'";
        private const string FAILED_REMOVE_RESOURCE_FORMAT_MSG = "Failed to remove resource group '{0}'";
        private const string ADD_RESOURCE_BACK_CSV_MSG = "Adding resource '{0}' back to CSV";
        private const string FAILED_ADD_RESOURCE_BACK_CSV_MSG = "Failed to add '{0}' back to CSV";
        private const string FAILED_RESUME_CLUSTER_RESOURCE_MSG = "Failed to resume cluster resource.";
        private const string BCSVMANAGEMENTFLAG_TRUE_MSG = "bCsvManagementFlag is true";
        private const string FAILED_RESUME_CLUSTER_MAINTENANCE_MODE_FORMAT_MSG = "Failed to resume cluster from maintenance mode. Error: {0}";
        private const string NO_RESOURCE_TO_CONNECT_MSG = "There is no snapshot resource to be connected";
        private const string MOUNT_SECONDARY_FAILED_MSG = "Failed to mount snapshot from SnapVault secondary.";
        private const string MOUNT_SECONDARY_ERROR_MSG = "Error returred from mounting snapshot from SnapVault secondary.";
        private const string NO_FLEXCLONE_TO_DISCONNECT_MSG = "There is no flexclone resource to be dismounted";
        private const string DISMOUNT_SECONDARY_FAILED_MSG = "Failed to dismount snapshot from SnapVault secondary.";
        private const string DISMOUNT_SECONDARY_ERROR_MSG = "Error returned from dismounting snapshot from SnapVault secondary.";
        private const string REDIRECT_SAN_RESTORE = "Disk '{0}' is not owned by current node.";
        private const string REROUTE_TO_OWNER_MSG = "Routing the call to the resource owner node '{0}' ...";
        private const string ROUTING_MSG_FAIL_FORMAT_MSG = "Failed to restore {0} on cluster owner node.";
        private const string RESTORE_DONE_ON_NODE_FAIL_FORMAT_MSG = "Restore '{0}' has been done successfully on the resource owner node '{1}'";
        private const string RETURN_TO_ORIGINAL_NODE_FORMAT_MSG = "Returned from the resource owner node '{0}'.";
        private const string ERROR_RESTORE_ON_OWNER_NODE_FAIL_FORMAT_MSG = "Failed to restore {0} on cluster owner node {1}.";

        /// <summary>
        /// The method validates the restore request
        /// </summary>
        /// <param name="request">The input restore request from SM</param>
        /// <exception cref="SMCoreContracts.PelnetiaException">Throws this exception if any validation fails</exception>
        public static void ValidateRequest(SDSnapshotRestoreRequest1 request, out bool bSMBRequest)
        {
            // Each flag turns true once a resource of its kind is seen, UNC names for bSMBRequest
            // and local names for isSanRequest, and the check after the loop needs exactly one of
            // them true. Because the out value is written as soon as the first UNC name is seen,
            // it can already be true when a later check throws.
            bool isSanRequest = false;
            bSMBRequest = false;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // An absent request, a null param array or an empty one is rejected before any
                // param is looked at, all with the same error pair.
                if (request == null || request.SnapshotRestoreParams == null || request.SnapshotRestoreParams.Count() <= 0)
                {
                    PelnetiaException ex = new PelnetiaException(SDResources.RESTOREB_ERRORINVAL_427, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(ex.ToString());
                    throw ex;
                }
                
                // Every param is checked in full, resource by resource, before the mixing rule and
                // the per-resource validity check further down run.
                foreach (SnapshotRestoreParam1 param in request.SnapshotRestoreParams)
                {
                    // Snapshots and StorageResources are paired by position, so each param needs
                    // both non-empty and of equal length; for example two snapshots with three
                    // resources is rejected.
                    if (param == null || param.Snapshots.Count() <= 0 || param.StorageResources.Count() <= 0 || param.Snapshots.Count() != param.StorageResources.Count())
                    {
                        PelnetiaException ex = new PelnetiaException(SDResources.RESTOREB_ERRORINVAL_428, SDResources.BACKUPHE_PLEASECHEC_339);
                        PelnetiaLogger.LogError(ex.ToString());
                        throw ex;
                    }

                    // Every locator must name a snapshot; the locator's other fields are only
                    // traced here.
                    foreach (var locator in param.Snapshots)
                    {
                        PelnetiaLogger.LogTrace(string.Format("SnapshotLocator - {0}", locator.ToString()));
                        if (string.IsNullOrEmpty(locator.SnapshotName))
                        {
                            PelnetiaException ex = new PelnetiaException(SDResources.RESTOREB_ERRORINVAL_429, SDResources.BACKUPHE_PLEASECHEC_339);
                            PelnetiaLogger.LogError(ex.ToString());
                            throw ex;
                        }
                    }
                    // Each resource is classified by its name alone: a UNC path takes the share
                    // branch, anything else the SAN branch.
                    foreach (SDStorageResource resource in param.StorageResources)
                    {
                        PelnetiaLogger.LogTrace(string.Format("ResourceName: {0}", resource.ResourceName));
                        // An empty resource name is rejected before any parsing, since every later
                        // step works from the name.
                        if (string.IsNullOrEmpty(resource.ResourceName))
                        {
                            PelnetiaException ex = new PelnetiaException(SDResources.RESTOREB_ERRORINVAL_430, SDResources.BACKUPHE_PLEASECHEC_339);
                            PelnetiaLogger.LogError(ex);
                            throw ex;
                        }

                        // The original ResourceName is kept for the existence checks below; only
                        // the Uri parsing and the volume lookup use the normalised copy.
                        string resourceName = resource.ResourceName;
                        if (resourceName.IndexOf(UNC_PATH_SLASH) == -1)
                        {
                            resourceName = PathUtils.AddSlashForMountPointPath(resource.ResourceName);
                        }
                        
                        // new Uri throws UriFormatException for a name it cannot parse as
                        // absolute, and that exception leaves this method unwrapped. A name such
                        // as \\filer1\share1\dir1\file.txt gives a UNC Uri; a local path such as
                        // C:\mnt\data gives a file Uri that is not UNC and takes the SAN branch.
                        Uri cifsSharePath = new Uri(resourceName);
                        if (cifsSharePath.IsUnc)
                        {
                            bSMBRequest = true;
                            // A resource whose object type does not match a share is only logged;
                            // validation goes on using its name.
                            if (!(resource is SDCIFSShare) &&
                                resource.ResourceType != ResourceType.SDSMBShare)
                            {
                                PelnetiaLogger.LogError(string.Format("Resource object of {0} is not type of 'SDCIFSShare'.", resource.ResourceName));
                            }

                            for (int cifsShareIndex = 0; cifsShareIndex < cifsSharePath.Segments.Count(); cifsShareIndex++)
                            {
                                PelnetiaLogger.LogTrace(string.Format("cifsSharePath.Segments[{0}]: {1}", cifsShareIndex, cifsSharePath.Segments[cifsShareIndex]));
                            }
                            // Segments of \\filer1\share1\file.txt are "/", "share1/" and
                            // "file.txt", three in all, so the name must reach at least one item
                            // below the share; a bare \\filer1\share1 yields two segments and is
                            // rejected.
                            if (cifsSharePath.Segments.Count() < 3)
                            {
                                PelnetiaException ex = new PelnetiaException(SDResources.RESTOREB_ERRORINVAL_431, SDResources.BACKUPHE_PLEASECHEC_339);
                                PelnetiaLogger.LogError(ex);
                                throw ex;
                            }

                            // Host is the server, Segments[1] the share and Segments[2] the first
                            // item under it; none of them may be empty.
                            if (string.IsNullOrEmpty(cifsSharePath.Host) ||
                                string.IsNullOrEmpty(cifsSharePath.Segments[1]) ||
                                string.IsNullOrEmpty(cifsSharePath.Segments[2]))
                            {
                                PelnetiaException ex = new PelnetiaException(SDResources.RESTOREB_ERRORINVAL_432, SDResources.BACKUPHE_PLEASECHEC_339);
                                PelnetiaLogger.LogError(ex.ToString());
                                throw ex;
                            }

                            PelnetiaLogger.LogTrace(string.Format("ForceRestore = {0}", param.ForceRestore.ToString()));
                            // Without ForceRestore the restore may not land on content that
                            // already exists; with it, these existence checks are skipped
                            // entirely.
                            if (!param.ForceRestore)
                            {
                                // A name ending in "*" stands for a directory's contents; any
                                // other name is a single file.
                                if (!resource.ResourceName.EndsWith("*"))
                                {
                                    string findResourceName = string.Empty;
                                    long maxRetry = ConfigManager.GetConfigSettingMaxRetryFileExist();
                                    int retryInt = ConfigManager.GetConfigSettingRetryInterval();
                                    // FileExists is given the retry interval and retry limit from
                                    // configuration; a return of 0 is taken as the file being
                                    // found, which fails validation.
                                    int fileExists = CommonUtilityExtensions.FileExists(resource.ResourceName, retryInt, maxRetry, out findResourceName);
                                    if (fileExists == 0)
                                    {
                                        PelnetiaException ex = new PelnetiaException(SDResources.RESTORE_FILE_EXIST);
                                        PelnetiaLogger.LogError(ex.ToString());
                                        throw ex;
                                    }
                                }
                                else
                                {
                                    // GetDirectoryName drops the trailing "*", so
                                    // \\filer1\share1\dir1\* is checked as \\filer1\share1\dir1;
                                    // if that directory already exists the request is rejected and
                                    // the message names it.
                                    string resourceDirName = Path.GetDirectoryName(resource.ResourceName);
                                    if (Directory.Exists(resourceDirName))
                                    {
                                        PelnetiaException ex = new PelnetiaException(string.Format(SDResources.RESTOREB_DETAILSTHE_441, resourceDirName));
                                        PelnetiaLogger.LogError(ex.ToString());
                                        throw ex;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A name that is not UNC is a local mount point and marks the request
                            // as SAN.
                            isSanRequest = true;
                            if (!(resource is SDFilesystem) && resource.ResourceType != ResourceType.SDFileSystem)
                            {
                                PelnetiaLogger.LogError(string.Format("Resource object of {0} is not type of 'SDFilesystem'.", resource.ResourceName));
                            }

                            // Check if the mount point is a valid local path before restore.
                            bool isLUN = false;
                            string lunName = string.Empty;
                            // ValidateMountpoint takes the path by ref, so a separate copy is
                            // passed and ResourceName stays as given; the possibly rewritten copy
                            // is what the error message shows.
                            string mountPoint = new string(resource.ResourceName.ToArray());
                            // The mount point is validated for the local host name from
                            // Dns.GetHostName.
                            if (!HostUtilities.GeneralUtilities.ValidateMountpoint(Dns.GetHostName(), false, ref mountPoint, out lunName, out isLUN))
                            {
                                PelnetiaException ex = new PelnetiaException(string.Format(SDResources.INVALID_MOUNT_POINT, mountPoint));
                                PelnetiaLogger.LogError(ex.ToString());
                                throw ex;
                            }

                            if (!param.ForceRestore)
                            {
                                // The volume path is looked up from the normalised name so that a
                                // bare drive or mount point can be recognised by comparing the two
                                // below.
                                string volumePathName = PathUtils.GetVolumePathName(resourceName);
                                // When the resource is a volume root, or its volume cannot be
                                // resolved, the file-exists check is skipped for this resource only.
                                if (string.IsNullOrEmpty(volumePathName) || volumePathName.Equals(resourceName, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Don't do the process of checking the volume is empty because volumePathName is empty 
                                    // or the resource is a volume itself and the further process of checking can't be completed successfully in C#.
                                    continue;
                                }

                                // Same existence test as in the CIFS file case; the resource name
                                // itself, not its volume, is probed.
                                string findResourceName = string.Empty;
                                long maxRetry = ConfigManager.GetConfigSettingMaxRetryFileExist();
                                int retryInt = ConfigManager.GetConfigSettingRetryInterval();
                                int fileExists = CommonUtilityExtensions.FileExists(resource.ResourceName, retryInt, maxRetry, out findResourceName);
                      
                                if (fileExists == 0)
                                {
                                    PelnetiaException ex = new PelnetiaException(SDResources.RESTORE_FILE_EXIST);
                                    PelnetiaLogger.LogError(ex.ToString());
                                    throw ex;
                                }
                            }
                        }
                    }
                    // When present and non-empty, this list is read by position together with
                    // StorageResources in CreateResourceToVSSCloneDirectoryMap; a length mismatch
                    // here is logged and validation continues.
                    if(param.VSSAutoRecoveryCloneDirectoryList != null && 
                        param.VSSAutoRecoveryCloneDirectoryList.Length > 0 &&
                        param.VSSAutoRecoveryCloneDirectoryList.Length != param.StorageResources.Length)
                    {
                        PelnetiaException ex = new PelnetiaException(SDResources.RESTOREB_ERRORINVAL_434, SDResources.BACKUPHE_PLEASECHEC_339);
                        PelnetiaLogger.LogError(ex.ToString());
                    }
                    
                }
                // After all params, exactly one kind must have been seen. For example
                // \\filer1\share1\a.txt and C:\mnt\data in the same request set both flags and are
                // rejected.
                if (bSMBRequest == isSanRequest)
                {
                    PelnetiaException ex = new PelnetiaException(SDResources.RESTOREB_ERRORINVAL_427, SDResources.NO_SAME_TIME_SMB_SAN_RESTORE);
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }

                // A second pass, reached only after every structural check above has passed, asks
                // each resource whether it is valid for restore and records all resources in one
                // trace text.
                StringBuilder restoreResources = new StringBuilder(NO_RESTORE_RESOURCES_MSG);
                restoreResources.Append(Environment.NewLine);
                foreach (SnapshotRestoreParam1 param in request.SnapshotRestoreParams)
                {
                    foreach (SDStorageResource resource in param.StorageResources)
                    {
                        if (resource != null)
                        {
                            restoreResources.Append(string.Format("Resource Type:{0}, Resource Name:{1}", resource.ResourceType, resource.ResourceName));
                            restoreResources.Append(Environment.NewLine);
                        }

                        // IsValidForRestore is the resource's own check; the first resource that
                        // fails it stops validation with the invalid-resource error.
                        if (!resource.IsValidForRestore())
                        {
                            restoreResources.Append("Invalid Resource").Append(Environment.NewLine);
                            PelnetiaException ex = new PelnetiaException(SDResources.RESTOREB_ERRORINVAL_433, SDResources.RESTOREB_PLEASECHEC_434);
                            PelnetiaLogger.LogCriticalError(INVALID_RESTORE_RESOURCE);
                            throw ex;
                        }
                        restoreResources.Append(resource.ToString()).Append(Environment.NewLine);
                    }
                    // The builder is not cleared between params, so each trace after the first
                    // repeats the lines of the params before it.
                    PelnetiaLogger.LogTrace(restoreResources.ToString());
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static IEnumerable<CreateCloneResult> GetCloneResultforVolumes(IEnumerable<string>volumes, CreateCloneResponse response)
        {
            // The response holds a single CloneResult. Returns null when response or its Result is
            // null, otherwise a list of at most one entry. When CloneResult is set, only the first
            // volume is compared, case-insensitively, with its StorageVolume: a match adds it, a
            // mismatch leaves the list empty, and the loop ends either way. When CloneResult is
            // null the list stays empty.
            List<CreateCloneResult> cloneResultList = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null return is handled by GenerateCloneResponse the same way as an empty list:
                // the resource is logged and skipped.
                if (response == null || response.Result == null)
                {
                    PelnetiaLogger.LogError("Create clone operation failed for all volumes.");
                    return cloneResultList;
                }
                cloneResultList = new List<CreateCloneResult>();
                foreach (string eachVolName in volumes)
                {
                    PelnetiaLogger.LogTrace("Get clone result on volume: " + eachVolName);
                    if (response.CloneResult != null)
                    {
                        if (string.Compare(eachVolName, response.CloneResult.StorageVolume, true) != 0)
                        {
                            break;
                        }
                        cloneResultList.Add(response.CloneResult);
                        break;
                    }
                }
                return cloneResultList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static IEnumerable<CreateCloneDirectoryResult> GetCloneResultforVolumes(IEnumerable<string> volumes, CreateCloneDirectoryResponse response)
        {
            // Same matching as the CreateCloneResponse overload, applied to a directory clone
            // response: null when the response or its Result is missing, else zero or one entry
            // decided by the first volume name.
            List<CreateCloneDirectoryResult> cloneResultList = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (response == null || response.Result == null)
                {
                    PelnetiaLogger.LogError("Create clone operation failed for all volumes.");
                    return cloneResultList;
                }
                cloneResultList = new List<CreateCloneDirectoryResult>();
                foreach (string eachVolName in volumes)
                {
                    PelnetiaLogger.LogTrace("Get clone result on volume: " + eachVolName);
                    if(response.CloneResult != null)
                    {
                        if(string.Compare(eachVolName, response.CloneResult.StorageVolume, true) != 0)
                        {
                            break;
                        }
                        cloneResultList.Add(response.CloneResult);
                        break;
                    }
                }
                return cloneResultList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        public static IEnumerable<RestoreSnapshotResult> GetSnapRestoreResultforVolumes(IEnumerable<string> volumes, RestoreSnapshotResponse response)
        {
            // Returns null when there is no response or no SnapshotResults; otherwise every result
            // whose StorageVolume equals one of the volumes, ignoring case. Results are gathered
            // per volume, so a volume named twice adds its results twice, and a volume with no
            // result adds nothing.
            List<RestoreSnapshotResult> restoreResultList = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (response == null || response.SnapshotResults == null)
                {
                    PelnetiaLogger.LogError(NO_SNAPSHOT_RESTORED_MSG);
                    return restoreResultList;
                }
                restoreResultList = new List<RestoreSnapshotResult>();
                
                foreach (string volume in volumes)
                {
                    PelnetiaLogger.LogTrace("Get restore result on volume: " + volume);
                    IEnumerable<RestoreSnapshotResult> restoreResult = ((from result in response.SnapshotResults select result).Where(result => string.Compare(result.StorageVolume, volume, true) == 0));
                    if (restoreResult != null && restoreResult.Count() > 0)
                    {
                        restoreResultList.AddRange(restoreResult);
                    }
                }
                return restoreResultList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static SDSnapshotRestoreResponse1 GenerateResponse(List<Task<SDSnapshotRestoreResponse1>> restoreTaskList)
        {
            // The response starts as success with an empty message. A task fails the whole
            // response when its result is missing, has no message or carries a non-success code;
            // message text from any task, failed or not, is appended with a newline.
            SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = 0;
            response.Message.Message = string.Empty;
            SDSnapshotRestoreResponse1 restoreResponse;

            foreach (Task<SDSnapshotRestoreResponse1> restoreTask in restoreTaskList)
            {
                // Reading Result waits for the task to finish; a faulted or cancelled task throws
                // AggregateException here, which leaves this method and skips the remaining tasks.
                restoreResponse = restoreTask.Result;
                if (!restoreTask.IsCompleted ||
                    restoreResponse == null ||
                    restoreResponse.Message == null ||
                    restoreResponse.Message.SDError != (int)FaultBoundaries.SUCCESS)
                {
                    response.Message.SDError = (int)FaultBoundaries.SDK_REST_FAILED;
                }

                if (restoreResponse != null &&
                    restoreResponse.Message != null &&
                    !string.IsNullOrEmpty(restoreResponse.Message.Message))
                {
                    response.Message.Message += restoreResponse.Message.Message + Environment.NewLine;
                }
            }

            // On failure a fixed header from SDResources is put in front of the gathered texts.
            // Example: one success with no text and one failure with "disk busy" gives the header,
            // a newline, then "disk busy" and a newline.
            if (response.Message.SDError != (int)FaultBoundaries.SUCCESS)
            {
                response.Message.Message = SDResources.RESTOREB_ERRORSNAPS_435 + Environment.NewLine + response.Message.Message;
            }

            return response;
        }

        /// <summary>
        /// One static lock shared by every call of GenerateRestoreResponse, so parallel restore
        /// tasks can merge into the same response one at a time; merges into different responses
        /// also wait on each other.
        /// </summary>
        private static object responseLock = new object();
        public static void GenerateRestoreResponse(SDSnapshotRestoreResponse1 response, SDSnapshotRestoreResponse1 snapRestoreResponse)
        {
            // Merges one task's response into the shared response under responseLock. A missing or
            // non-success task response marks the shared one SDK_REST_FAILED, and non-empty text
            // is appended. Any exception, for example a shared response with no Message, is caught
            // and only logged, so the caller gets no sign of it.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                bool lockTaken = false;
                try
                {
                    // The lockTaken form of Monitor.Enter lets the finally release the lock only
                    // if it was really acquired, which is what a lock statement does.
                    Monitor.Enter(responseLock, ref lockTaken);
                    if (snapRestoreResponse == null ||
                    snapRestoreResponse.Message == null ||
                    snapRestoreResponse.Message.SDError != (int)FaultBoundaries.SUCCESS)
                    {
                        response.Message.SDError = (int)FaultBoundaries.SDK_REST_FAILED;
                    }

                    if (snapRestoreResponse != null &&
                        snapRestoreResponse.Message != null &&
                        !string.IsNullOrEmpty(snapRestoreResponse.Message.Message))
                    {
                        response.Message.Message += snapRestoreResponse.Message.Message + Environment.NewLine;
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(responseLock);
                    }
                }
            }
            catch (Exception)
            {
                PelnetiaLogger.LogError("Catch an exception in GenerateRestoreResponse().");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static SDSnapshotRestoreResponse1 GenerateCloneResponse(RestoreTaskInputData taskData, CreateCloneResponse restoreSnapResponse)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // For each resource in the task's graph, the volumes it lives on are matched
                // against the clone response. A resource with no matching result is logged and
                // skipped without touching the error code. Each failing result sets the error
                // code, so the last failure seen wins, and its text is appended; a success result
                // contributes nothing.
                SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
                response.Message = new SDMessage();
                response.Message.SDError = 0;
                response.Message.Message = string.Empty;
                foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> resourceGraph in taskData.ResourceGraph.ResourceGraph)
                {
                    IEnumerable<string> volList = resourceGraph.Value.GetStorageVolumeList();
                    if (volList.Count() > 0)
                    {
                        // Aggregate without a seed throws on an empty sequence, hence the Count
                        // check; for volumes vol1 and vol2 the trace reads "vol1,vol2".
                        PelnetiaLogger.LogTrace(string.Format("Determining result for volumes {0}", volList.Aggregate((vol, volappend) => vol + "," + volappend)));
                    }
                    // The overload is picked by the response type, so this call uses the
                    // CreateCloneResponse matching.
                    IEnumerable<CreateCloneResult> cloneResults = RestoreBackupHelper.GetCloneResultforVolumes(volList, restoreSnapResponse);
                    if (cloneResults == null || cloneResults.Count() <= 0)
                    {
                        PelnetiaLogger.LogError("None of the files got cloned");
                        continue;
                    }
                    else
                    {
                        foreach (CreateCloneResult cloneResult in cloneResults)
                        {
                            if (cloneResult != null &&
                                cloneResult.SDError != (int)FaultBoundaries.SUCCESS)
                            {
                                response.Message.SDError = cloneResult.SDError;
                                if (!string.IsNullOrEmpty(cloneResult.Message))
                                {
                                    response.Message.Message += cloneResult.Message + Environment.NewLine;
                                }
                            }
                        }
                    }
                }
                if (response.Message.SDError != (int)FaultBoundaries.SUCCESS)
                {
                    // A clone-specific header is put in front only when some result failed;
                    // otherwise the message stays empty.
                    response.Message.Message = SDResources.RESTOREB_ERRORCLONE_436 + Environment.NewLine + response.Message.Message;
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static SDSnapshotRestoreResponse1 GenerateCloneDirectoryResponse(RestoreTaskInputData taskData, CreateCloneDirectoryResponse restoreSnapResponse)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Same folding as GenerateCloneResponse for a directory clone response, with its
                // own failure header; resources with no matching result leave the error code as it
                // is.
                SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
                response.Message = new SDMessage();
                response.Message.SDError = 0;
                response.Message.Message = string.Empty;
                foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> resourceGraph in taskData.ResourceGraph.ResourceGraph)
                {
                    IEnumerable<string> volList = resourceGraph.Value.GetStorageVolumeList();
                    if (volList.Count() > 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Determining result for volumes {0}", volList.Aggregate((vol, volappend) => vol + "," + volappend)));
                    }
                    IEnumerable<CreateCloneDirectoryResult> cloneResults = RestoreBackupHelper.GetCloneResultforVolumes(volList, restoreSnapResponse);
                    if (cloneResults == null || cloneResults.Count() <= 0)
                    {
                        PelnetiaLogger.LogError("None of the files got cloned");
                        continue;
                    }
                    else
                    {
                        foreach (CreateCloneDirectoryResult cloneResult in cloneResults)
                        {
                            if (cloneResult != null &&
                                cloneResult.SDError != (int)FaultBoundaries.SUCCESS)
                            {
                                response.Message.SDError = cloneResult.SDError;
                                if (!string.IsNullOrEmpty(cloneResult.Message))
                                {
                                    response.Message.Message += cloneResult.Message + Environment.NewLine;
                                }
                            }
                        }
                    }
                }
                if (response.Message.SDError != (int)FaultBoundaries.SUCCESS)
                {
                    response.Message.Message = SDResources.RESTOREB_ERRORCLONE_437 + Environment.NewLine + response.Message.Message;
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static SDSnapshotRestoreResponse1 GenerateRestoreResponse(RestoreTaskInputData taskData, RestoreSnapshotResponse restoreSnapResponse)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Folds per-volume restore results for every resource in the graph. Unlike the
                // clone variants, a failing result's text replaces the message instead of being
                // appended, so only the text of the last failing result with a non-empty message
                // is kept, and the error code is that of the last failing result. Resources
                // without a matching result change nothing.
                SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
                response.Message = new SDMessage();
                response.Message.SDError = 0;
                response.Message.Message = string.Empty;
                foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> dependencyGraph in taskData.ResourceGraph.ResourceGraph)
                {
                    IEnumerable<string> volList = dependencyGraph.Value.GetStorageVolumeList();
                    if (volList.Count() > 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Determining result for volumes {0}", volList.Aggregate((vol, volappend) => vol + "," + volappend)));
                    }
                    IEnumerable<RestoreSnapshotResult> restoreResult = RestoreBackupHelper.GetSnapRestoreResultforVolumes(volList, restoreSnapResponse);
                    if (restoreResult != null && restoreResult.Count() > 0)
                    {
                        foreach (RestoreSnapshotResult restoreResultParam in restoreResult)
                        {
                            if (restoreResultParam == null ||
                                restoreResultParam.SDError != (int)FaultBoundaries.SUCCESS)
                            {
                                response.Message.SDError = restoreResultParam.SDError;
                                if (!string.IsNullOrEmpty(restoreResultParam.Message))
                                {
                                    response.Message.Message = restoreResultParam.Message + Environment.NewLine;
                                }
                            }
                        }
                    }
                }
                if (response.Message.SDError != (int)FaultBoundaries.SUCCESS)
                {
                    // The restore failure header is put in front of that single kept text.
                    response.Message.Message = SDResources.RESTOREB_ERRORRESTO_438 + Environment.NewLine + response.Message.Message;
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// An PelnetiaException becomes the response message directly. Any other exception is mapped to
        /// SDK_REST_FAILED with its description.
        /// </summary>
        public static SDSnapshotRestoreResponse1 GenerateErrorResponse(SDSnapshotRestoreRequest1 request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
                PelnetiaException pelnetiaException = ex as PelnetiaException;
                if (pelnetiaException != null)
                {
                    // PelnetiaException can be assigned to SDMessage, so the exception object
                    // itself becomes the response message and carries its own code and text.
                    response.Message = pelnetiaException;
                }
                else
                {
                    response.Message = new SDMessage();
                    response.Message.SDError = (int)FaultBoundaries.SDK_REST_FAILED;
                    // Any other exception, including one that wraps a PelnetiaException, is
                    // reported as SDK_REST_FAILED with the text from GetErrorDescription.
                    response.Message.Message = PelnetiaException.GetErrorDescription(ex, false);
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Groups SMB resources by resolved CIFS server and then by share name, with share names
        /// compared without case. A resource already in its share list is not added twice. Any
        /// parse or resolve error is logged and thrown, so no resource is left out of the restore.
        /// </summary>
        public static Dictionary<SDNetworkResourceId, Dictionary<string, List<SDStorageResource>>> GetSortedResourceGraph(List<SDStorageResource> resourceList)
        {
            //The key is the NetworkResourceId object on wich the restore/clone opeartion has to be done
            //The kep of the child Dictionary is the share name
            Dictionary<SDNetworkResourceId, Dictionary<string, List<SDStorageResource>>> cifsServerGraph = new Dictionary<SDNetworkResourceId, Dictionary<string, List<SDStorageResource>>>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A resource that throws while parsing or resolving ends the whole grouping; no
                // resource is skipped on its own.
                foreach (SDStorageResource resource in resourceList)
                {
                    PelnetiaLogger.LogTrace(string.Format("ResourceName: {0}", resource.ResourceName));
                    // Example: \\filer1\share1\dir1\* gives Host "filer1" and Segments[1]
                    // "share1/", trimmed to "share1". A name with fewer than two segments makes
                    // Segments[1] throw IndexOutOfRangeException, which is rethrown below.
                    Uri cifsShare = new Uri(resource.ResourceName);
                    string cifsServer = cifsShare.Host;
                    string shareName = cifsShare.Segments[1].TrimEnd('/');
                    PelnetiaLogger.LogTrace(string.Format("CifsServer: {0}, CifsShare: {1}", cifsServer, shareName));
                    // The outer key is whatever NetworkResourceIdCache.Resolve returns for the
                    // host, matched with SDNetworkResourceId's own equality, so names that resolve
                    // to equal ids share one entry.
                    SDNetworkResourceId networkId = NetworkResourceIdCache.Resolve(cifsServer);
                    if (!cifsServerGraph.ContainsKey(networkId))
                    {
                        PelnetiaLogger.LogTrace(string.Format("NetworkId Name: {0}", networkId.Name));
                        // The share dictionary ignores case, so \\filer1\Share1\a.txt and
                        // \\filer1\share1\b.txt land in one list.
                        cifsServerGraph[networkId] = new Dictionary<string, List<SDStorageResource>>(StringComparer.OrdinalIgnoreCase) { { shareName, new List<SDStorageResource> { resource } } };
                    }
                    else if (!cifsServerGraph[networkId].ContainsKey(shareName))
                    {
                        cifsServerGraph[networkId][shareName] = new List<SDStorageResource> { resource };
                    }
                    else if (!cifsServerGraph[networkId][shareName].Contains(resource))
                    {
                        cifsServerGraph[networkId][shareName].Add(resource);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged at trace level and rethrown with throw, so the caller sees the original
                // exception and stack and no partial graph is returned.
                PelnetiaLogger.LogTrace(string.Format("Catch error in GetSortedResourceGraph: {0}", ex.Message));
                throw;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            // An empty input list gives an empty graph.
            return cifsServerGraph;
        }

        public static List<SDStorageResource> GetUniqueStorageResourceList(Dictionary<SDNetworkResourceId, Dictionary<string, List<SDStorageResource>>> cifsServerGraph)
        {
            // Directories and files are reduced per share, but both go into one list shared across
            // all servers and shares. The directories of a share are added before its files, so a
            // file lying under a directory already in the list is left out.
            List<SDStorageResource> uniqueResourceList = new List<SDStorageResource>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // ToList copies the key-value pairs so that ForEach can be used; the dictionaries
                // themselves are not changed.
                cifsServerGraph.ToList().ForEach(eachDependencyGraph => {
                    eachDependencyGraph .Value.ToList().ForEach(eachShareGraph =>
                    {
                        List<SDStorageResource> orgiStorageResourceList = eachShareGraph.Value;

                        // The dir for restore will start with slash e.g. \CustomDir1
                        IEnumerable<SDStorageResource> dirListForRestore =
                            from resource in (from resource in orgiStorageResourceList select resource)
                            where resource.ResourceName.EndsWith("*") 
                            select resource ;

                        // The Count check matters because GetUniqueDirectoryResourceList seeds its
                        // result with element 0, and ElementAt throws on an empty sequence.
                        if (dirListForRestore != null && dirListForRestore.Count() > 0)
                        {
                            List<SDStorageResource> finalDirListForRestore = GetUniqueDirectoryResourceList(dirListForRestore);
                            uniqueResourceList.AddRange(finalDirListForRestore);
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(string.Format("There is no directory for restore on \\\\{0}\\{1}.", eachDependencyGraph.Key.Name, eachShareGraph.Key));
                        }

                        // The file name for restore will start with a backslash e.g. \CustomFile1.txt.
                        IEnumerable<SDStorageResource> finalFileListForRestore =
                            from resource in (from resource in orgiStorageResourceList select resource)
                            where !resource.ResourceName.EndsWith("*") 
                            select resource;
                        
                        if (finalFileListForRestore != null && finalFileListForRestore.Count() > 0)
                        {
                            // Files are checked against everything gathered so far, including
                            // entries from shares handled earlier, since uniqueResourceList is
                            // shared by all iterations.
                            AddFileToResourceList(finalFileListForRestore, ref uniqueResourceList);
                        }
                    });
                });
                return uniqueResourceList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// The default behavior of cifs restore is to override the destination folder with the content from the snapshot. 
        /// The goal of GetUniqueDirectoryResourceList() is to make the union of all files from the destins folder 
        /// and files from snapshot.
        /// </summary>
        /// <param name="listAllDirs">A collection of SDStorageResource objects to be restored. The file system resource name is of sdk format
        /// e.g. \folder1, folder1\file12.txt, \folder1\file13.txt, file14.txt</param>
        /// <returns>A unique SDStorageResource object collection. The directory are included as a whole without including any files in them
        /// e.g. \folder1</returns>
        public static List<SDStorageResource> GetUniqueDirectoryResourceList(IEnumerable<SDStorageResource> listAllDirs)
        {
            // The first directory seeds the list, and every directory, the first included, is then
            // tested. One already covered by a listed directory is skipped; otherwise listed
            // entries whose names contain its directory path are removed and it is added. Example
            // with \\f1\s1\a\b\* then \\f1\s1\a\*: a\b is seeded, s1\a is not covered, the seed
            // contains "s1\a" and is removed, and \\f1\s1\a\* is added. In the reverse order a\b
            // is found covered by a and skipped, so the outer directory is kept either way.
            List<SDStorageResource> restoreDirList = new List<SDStorageResource>();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // ElementAt(ZERO_INDEX) throws ArgumentOutOfRangeException on an empty sequence,
                // so callers pass at least one directory.
                restoreDirList.Add(listAllDirs.ElementAt(ZERO_INDEX));
                foreach (SDStorageResource sdResource in listAllDirs)
                {
                    bool inRestoreList = IsAnyDirectoryPathInResourceList(sdResource, restoreDirList);
                    // inRestoreList == true means the file/directory is already in the list
                    // or it is included under a folder which is already in the list and can be skipped.
                    if (!inRestoreList)
                    {
                        // A directory whose path comes back empty, such as \\f1\s1\*, is not added
                        // here; only the seed can be such an entry.
                        string dirPath = GetDirectoryPathFromRestourceName(sdResource.ResourceName);
                        if (!string.IsNullOrEmpty(dirPath))
                        {
                            // If the directory is already included in the list and is the parent directory of 
                            // the current directory, the parent directory must be removed from the list and 
                            // the current directory will be added as it is lower in the hierarchy and 
                            // the childen of the parent directory will be overriden later on.
                            PelnetiaLogger.LogTrace(string.Format("Checking if any path in the list contains {0}.", dirPath));
                            // Contains is a lower-cased substring test on the whole resource name,
                            // so any listed entry that has the new directory path anywhere in its
                            // name is removed.
                            List<SDStorageResource> dirToBeRemoved = restoreDirList.FindAll(
                                delegate(SDStorageResource listResource)
                                {
                                    return listResource.ResourceName.ToLower().Contains(dirPath.ToLower());
                                }
                                );

                            if (dirToBeRemoved != null && dirToBeRemoved.Count() > 0)
                            {
                                PelnetiaLogger.LogTrace(string.Format("Found {0} path(s) in the list.", dirToBeRemoved.Count()));
                                foreach (SDStorageResource workResource in dirToBeRemoved)
                                {
                                    PelnetiaLogger.LogTrace(string.Format("Remove {0} from the list.", workResource.ResourceName));
                                    restoreDirList.Remove(workResource);
                                }
                            }
                            PelnetiaLogger.LogTrace(string.Format("Add {0} to the list.", sdResource.ResourceName));
                            restoreDirList.Add(sdResource);
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("{0} is already in the list or it is covered by another resource in the list.", sdResource.ResourceName));
                    }
                }
                return restoreDirList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// e.g. \CustomDirName\* or \CustomDirName\*?all
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns>e.g. \CustomDirName</returns>
        public static string GetDirectoryPathFromRestourceName(string resourceName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Resource on the same filer should have the same cifs share path.
                Uri cifsSharePath = new Uri(resourceName);
                for(int i = 0; i < cifsSharePath.Segments.Count(); i++)
                {
                    PelnetiaLogger.LogTrace(string.Format("cifsSharePath.Segments[{0}]: {1}", i, cifsSharePath.Segments[i]));
                }
                // Example: \\filer1\share1\dir1\* has the segments "/", "share1/", "dir1/" and
                // "*", four in all, so a path is produced; \\filer1\share1\file.txt has only
                // three, lies right under the share and yields an empty string.
                string dirPath = string.Empty;
                if (cifsSharePath.Segments.Count() > 3)
                {
                    string hostUncString = cifsSharePath.Host;      // host name only (no slash at the end)
                    // Host "filer1" has 6 characters, so the cut starts at index 9 and drops
                    // "\\filer1\", leaving "share1\dir1\*"; GetDirectoryName then gives
                    // "share1\dir1". The share name stays at the front, without a leading slash.
                    dirPath = resourceName.Substring((hostUncString.Length + 3));   // The +3 for the 3 slashes
                    dirPath = Path.GetDirectoryName(dirPath);       // e.g. \dir1\dir1-1 (* and wild card is removed)
                }
                else
                {
                    PelnetiaLogger.LogTrace("The file is right under the share.");
                }
                PelnetiaLogger.LogTrace(string.Format("Resource Name: {0}, Directory Path: {1}", resourceName, dirPath));
                return dirPath;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static bool IsAnyDirectoryPathInResourceList(SDStorageResource resource, List<SDStorageResource> restoreDirList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A resource right under the share has no directory path and is never treated as
                // covered.
                string dirPath = GetDirectoryPathFromRestourceName(resource.ResourceName);
                if (string.IsNullOrEmpty(dirPath))
                    return false;

                // Skip the last directory and check all others to see if any of them
                // is already in the list or not.
                char[] delimeters = new char[] {'\\'};
                string[] pathElements = dirPath.Split(delimeters);
                // For "share1\dir1\dir2" the split gives three parts and count is 2, so the loop
                // tries "share1\dir1\dir2" and then "share1\dir1"; the share alone is never tried.
                int count = pathElements.Count() - 1;   // The -1 is to skip the last directory, no need to check it alone with all others.
                bool inRestoreDirList = false;

                // The loop is from the longer dir path to shorter dir path.
                for (int pathIndex = 0; pathIndex < count; pathIndex++)
                {
                    PelnetiaLogger.LogTrace(string.Format("Checking if any path in the list ends with {0}.", dirPath));

                    // A listed name ending in "*" is reduced to its directory before the test, and
                    // other names are compared whole. The test is EndsWith on the current path,
                    // which is case-sensitive, so \\f1\s1\dir1\* covers a resource whose path is
                    // "s1\dir1" but not one written "s1\Dir1".
                    inRestoreDirList = restoreDirList.Exists(
                        delegate(SDStorageResource sdResource)
                        {
                            string dirPathInRestoreList = sdResource.ResourceName;
                            if (dirPathInRestoreList.EndsWith("*"))
                            {
                                dirPathInRestoreList = Path.GetDirectoryName(dirPathInRestoreList);
                            }
                            return dirPathInRestoreList.EndsWith(dirPath);
                        }
                        );
                    
                    // This short dir is already included in the list and can be skipped.
                    if (inRestoreDirList)
                    {
                        PelnetiaLogger.LogTrace(string.Format("{0} is already included in the list. It will be skipped.", dirPath));
                        break;
                    }

                    // If not, find another shorter dir name in the dir path.
                    PelnetiaLogger.LogTrace(string.Format("{0} is not in the list.", dirPath));
                    // Each failed try drops the last part of the path, so the search moves from
                    // the deepest directory towards the share.
                    dirPath = Path.GetDirectoryName(dirPath);
                }

                return inRestoreDirList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static void AddFileToResourceList(IEnumerable<SDStorageResource> listAllFiles, ref List<SDStorageResource> resourceList)
        {
            // The list passed by ref is changed in place and the reference itself is never
            // replaced. Any exception is caught and only traced, so a failure part way leaves the
            // files added before it in the list and the caller is not told.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                foreach (SDStorageResource resource in listAllFiles)
                {
                    bool inRestoreList = IsAnyDirectoryPathInResourceList(resource, resourceList);
                    // inRestoreList == true means the file/directory is already in the list
                    // or it is included under a folder which is already in the list and can be skipped.
                    if (!inRestoreList)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Checking if any path in the list ends with {0}.", resource.ResourceName));
                        // A file not covered by a directory is still skipped when a listed name
                        // ends with its full name, which catches the same file given twice: once
                        // \\f1\s1\a.txt is in the list, it is not added again.
                        List<SDStorageResource> fileToBeRemoved = resourceList.FindAll(
                            delegate(SDStorageResource sdResource)
                            {
                                return sdResource.ResourceName.EndsWith(resource.ResourceName);
                            }
                            );
                        if (fileToBeRemoved == null || fileToBeRemoved.Count() == 0)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Add {0} to the list.", resource.ResourceName));
                            resourceList.Add(resource);
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(string.Format("{0} is alaready in the list.", resource.ResourceName));
                        }
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(string.Format("{0} is covered by another resource in the list.", resource.ResourceName));
                    }
                }
            }
            catch(Exception ex)
            {
                PelnetiaLogger.LogTrace(string.Format("Catch error: {0}", ex.Message));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static bool CheckResourceAvailability(string resourceName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Polls until the restored path exists as a directory or a file.
                // elapsedTimeSeconds counts attempts from 1, while the real pause is retryInterval
                // milliseconds of Thread.Sleep. With a limit of 3 there are three checks, each
                // followed by a sleep, then false; a limit of 0 or less still gives one check
                // because of the do-while.
                long elapsedTimeSeconds = 1;
                long maxDuration = ConfigManager.GetConfigSettingMaxRetryFileExist();
                int retryInterval = ConfigManager.GetConfigSettingRetryInterval();
                do
                {
                    // A directory is tried first, so a path that exists as either kind counts as
                    // available.
                    if (Directory.Exists(resourceName))
                    {
                        PelnetiaLogger.LogTrace(string.Format("The restored directory is available now - {0}", resourceName));
                        return true;
                    }
                    else if (File.Exists(resourceName))
                    {
                        PelnetiaLogger.LogTrace(string.Format("The restored file is available now - {0}", resourceName));
                        return true;
                    }
                    PelnetiaLogger.LogTrace(string.Format(" {0} second - {1}", elapsedTimeSeconds, resourceName));
                    Thread.Sleep(retryInterval);
                    elapsedTimeSeconds = elapsedTimeSeconds + 1;
                } while (elapsedTimeSeconds <= maxDuration);

                PelnetiaLogger.LogTrace("Time out.");
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static Dictionary<SDStorageResource, string> CreateResourceToVSSCloneDirectoryMap(SDSnapshotRestoreRequest1 request)
        {
            // Each resource maps to the clone directory at the same position in its param's list.
            // Params without a list add nothing, and a resource already mapped by an earlier param
            // keeps its first directory. Reading by position relies on the list matching
            // StorageResources in length, which ValidateRequest compares.
            Dictionary<SDStorageResource, string> resourceToAutoRecoveryCloneDirectoryMap = new Dictionary<SDStorageResource, string>();
            foreach (SnapshotRestoreParam1 snapshotRestoreParam in request.SnapshotRestoreParams)
            {
                if (snapshotRestoreParam.VSSAutoRecoveryCloneDirectoryList != null)
                {
                    for (int resourceIndex = 0; resourceIndex < snapshotRestoreParam.StorageResources.Length; resourceIndex++)
                    {
                        SDStorageResource resource = snapshotRestoreParam.StorageResources.ElementAt(resourceIndex);
                        if (!resourceToAutoRecoveryCloneDirectoryMap.ContainsKey(resource))
                        {
                            resourceToAutoRecoveryCloneDirectoryMap.Add(resource, snapshotRestoreParam.VSSAutoRecoveryCloneDirectoryList.ElementAt(resourceIndex));
                        }
                    }
                }
            }
            return resourceToAutoRecoveryCloneDirectoryMap;
        }

        public static bool SetDiskSignatureAfterRestore(string storageSystemName, string filerDiskPath, 
            GetLunSignatureRequest requestSignature, GetLunSignatureResponse responseSignatureOld)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Returns false only for missing input. Otherwise the signature read now is
                // compared with the one captured before restore, and the old value is written back
                // if they differ; failing to read the current signature is only traced and still
                // returns true. A failed write throws PelnetiaException with the storage message
                // if there is one, else a fixed message.
                if (string.IsNullOrEmpty(storageSystemName) ||
                    string.IsNullOrEmpty(filerDiskPath) ||
                    requestSignature == null ||
                    responseSignatureOld == null)
                {
                    PelnetiaLogger.LogTrace("SetDiskSignatureAfterRestore has invalid input parameter.");
                    return false;
                }

                // The write request is prepared up front with the storage system and LUN path; a
                // signature field is filled in only for the kind that differs.
                SetLunSignatureRequest setLunSignReq = new SetLunSignatureRequest(storageSystemName, filerDiskPath);
                bool lunChanged = false;
                // requestSignature is the caller's read request, reused here to read the signature
                // again after the restore.
                GetLunSignatureResponse responseSignatureNew = StorageServiceProviderFactory.GetLunManagementManager(storageSystemName).GetLUNSignature(requestSignature);
                SetLunSignatureResponse setLunNew;
                if (responseSignatureNew == null || responseSignatureNew.Result == null || responseSignatureNew.Result.SDError != 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("Failed to get LUN new signature on {0}", filerDiskPath));
                }
                else
                {
                    // A GPT signature is compared when the current read returns one; otherwise the
                    // MBR values are compared when the old read had one.
                    if (responseSignatureNew.SignatureGpt != null)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Old Disk Signature Gpt: {0}", responseSignatureOld.SignatureGpt.ToString()));
                        PelnetiaLogger.LogTrace(string.Format("New Disk Signature Gpt: {0}", responseSignatureNew.SignatureGpt.ToString()));
                        if (!responseSignatureOld.SignatureGpt.Equals(responseSignatureNew.SignatureGpt))
                        {
                            lunChanged = true;
                            setLunSignReq.GptSignature = responseSignatureOld.SignatureGpt;
                        }
                    }
                    else if (responseSignatureOld.SignatureMbr != null)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Old Disk Signature Mbr: {0}", responseSignatureOld.SignatureMbr));
                        PelnetiaLogger.LogTrace(string.Format("New Disk Signature Mbr: {0}", responseSignatureNew.SignatureMbr));
                        if (responseSignatureOld.SignatureMbr != responseSignatureNew.SignatureMbr)
                        {
                            lunChanged = true;
                            setLunSignReq.MbrSignature = responseSignatureOld.SignatureMbr;
                        }
                    }
                }

                // Nothing is written when the signatures match or could not be compared.
                if (lunChanged)
                {
                    setLunNew = StorageServiceProviderFactory.GetLunManagementManager(storageSystemName).SetLUNSignature(setLunSignReq);
                    if (setLunNew == null || setLunNew.Result == null || setLunNew.Result.SDError != 0)
                    {
                        PelnetiaLogger.LogTrace("Failed to set original LUN signature after restore.");
                        if (setLunNew.Result != null && !string.IsNullOrEmpty(setLunNew.Result.Message))
                        {
                            throw new PelnetiaException(setLunNew.Result.Message);
                        }
                        throw new PelnetiaException(SDResources.FAILED_SET_ORIG_LUN_SIGNATURE);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return true;
        }

        public static bool ChangeClusterToMaintenanceMode(ref SDFilesystem sdFileSystem,
            string currentHost, string clusterName, bool bCSV, string newGroupName,
            out bool bCsvManagementFlag, out string AvailableStorageOwnerNode, out string AvailableStorageGroup)
        {
            // The three flags record which steps have finished so the catch block undoes just
            // those, in reverse order: move the resource back to the Available Storage group,
            // delete the temporary group, then add it back to CSV. Any failure returns false
            // instead of throwing. The out values must be handed to
            // ResumeClusterFromMaintenanceMode, and sdFileSystem.Volume may be updated through
            // ref.
            bool bRemovedFromCSV = false;
            bool bGroupCreated = false;
            bool bMovedToTempGroup = false;
            bCsvManagementFlag = false;
            AvailableStorageOwnerNode = string.Empty;
            AvailableStorageGroup = string.Empty;
            ClusterWrapper clusterWrapper = new ClusterWrapper(clusterName);
            try
            {
                PelnetiaLogger.LogBeginFunction();
              
                // The back storage type is CSV
                if (bCSV)
                {
                    PelnetiaLogger.LogTrace(CSV_DETECTED_MSG); 

                    PelnetiaLogger.LogTrace(string.Format(REMOVING_RESOURCE_FROM_CSV_0_MSG, sdFileSystem.ClusterResourceName));
                    // For CSV storage the resource leaves CSV first; if that fails nothing else
                    // has changed, and the catch only logs.
                    bRemovedFromCSV = clusterWrapper.RemoveStorageResourceFromCSV(sdFileSystem.ClusterResourceName, clusterName);
                    if (!bRemovedFromCSV)
                    {
                        PelnetiaLogger.LogTrace(string.Format(FAILED_REMOVE_RESOURCE_FROM_CSV_MSG, sdFileSystem.ClusterResourceName));
                        throw new PelnetiaException(string.Format(SDResources.FAILED_REMOVE_RESOURCE_FROM_CSV, sdFileSystem.ClusterResourceName));
                    }

                    // This call also fills the Available Storage owner node and group names. When
                    // the current host does not own that group, a temporary group is created on
                    // the resource's owner node and the resource is moved into it, and
                    // bCsvManagementFlag tells the resume step to undo that.
                    if (!HostUtilities.GeneralUtilities.IsHostOwnsAvailableStorageGroup(clusterName, currentHost,
                        out AvailableStorageOwnerNode, out AvailableStorageGroup))
                    {
                        bCsvManagementFlag = true;

                        PelnetiaLogger.LogTrace(string.Format(CREATE_TEMP_GROUP_MSG, newGroupName));
                        clusterWrapper.CreateResourceGroup(sdFileSystem.ClusterResourceOwnerNode, newGroupName);
                        // Set only after CreateResourceGroup returns, so if creation throws, no
                        // deletion is attempted.
                        bGroupCreated = true;

                        PelnetiaLogger.LogTrace(string.Format(MOVING_0_TO_TEMP_GROUP_1_MSG, sdFileSystem.ClusterResourceName, newGroupName));
                        // A false return is turned into an exception so that the catch deletes the
                        // group just created and returns the resource to CSV.
                        bMovedToTempGroup = clusterWrapper.MoveClusterResource(sdFileSystem.ClusterResourceName, newGroupName);
                        if (!bMovedToTempGroup)
                        {
                            PelnetiaLogger.LogError(string.Format(FAILED_MOVING_0_TO_TEMP_GROUP_1_MSG, sdFileSystem.ClusterResourceName, newGroupName));
                            throw new PelnetiaException(string.Format(SDResources.FAILED_MOVE_RESOURCE_TO_TEMPGROUP, sdFileSystem.ClusterResourceName, newGroupName));
                        }
                    }

                    //Volume name may change (Get new name if change) after removing it from CSV, DTS #1837
                    string newVolumeName = string.Empty;
                    Disk diskRD = null;
                    PelnetiaLogger.LogTrace(GETTING_NEW_VOLUME_NAME);
                    //Get Disk's drive number via Disk's serial number first.
                    StorageManagementHelper.GetVolumeGuidAndDiskByDiskSerialNumber(clusterName, sdFileSystem.DiskSerialNumber, out newVolumeName, out diskRD);
                    if (!string.IsNullOrEmpty(newVolumeName))
                    {
                        PelnetiaLogger.LogTrace(string.Format(VOLUME_NAME_FORAMT_MSG_1, sdFileSystem.Volume));
                        PelnetiaLogger.LogTrace(string.Format(VOLUME_NAME_NEW_FORAMAT_MSG_0, newVolumeName));
                        sdFileSystem.Volume = newVolumeName;
                    }
                }

                // Suspension applies to CSV and non-CSV disks alike and is the last step, so a
                // failure here still rolls back every CSV step above.
                if (!clusterWrapper.SuspendClusterResource(sdFileSystem.ClusterResourceName, null))
                {
                    PelnetiaLogger.LogError(string.Format(FAILED_SUSPEND_RESOURCE_MSG, sdFileSystem.ClusterResourceName));
                    throw new PelnetiaException(string.Format(SDResources.FAILED_SUSPEND_RESOURCE, sdFileSystem.ClusterResourceName));
                }
            }
            catch (Exception clusEx)
            {
                PelnetiaLogger.LogError(string.Format(FAILED_CHANGE_CLUSTER_MAINTENANCE_MODE_0_MSG, clusEx.Message));
                if (bMovedToTempGroup)
                {
                    PelnetiaLogger.LogTrace(string.Format(MOVE_0_TO_AVAILABLE_STORAGE_1_MSG, sdFileSystem.ClusterResourceName, AvailableStorageGroup));
                    // Each undo step that fails is only logged, so the remaining undo steps still
                    // run.
                    if(!clusterWrapper.MoveClusterResource(sdFileSystem.ClusterResourceName, AvailableStorageGroup))
                    {
                        PelnetiaLogger.LogError(string.Format(FAILED_MOVE_TO_AVAILABLE_STORAGE_FORMAT_MSG, sdFileSystem.ClusterResourceName, AvailableStorageGroup));
                    }
                }
                if (bGroupCreated)
                {
                    PelnetiaLogger.LogTrace(string.Format(DELETING_TEMPORARY_GROUP_FORMAT_MSG, newGroupName));
                    if(!clusterWrapper.RemoveClusterResourceGroup(newGroupName))
                    {
                        PelnetiaLogger.LogError(string.Format(FAILED_REMOVE_RESOURCE_FORMAT_MSG, newGroupName));
                    }
                }
                if (bRemovedFromCSV)
                {
                    PelnetiaLogger.LogTrace(string.Format(ADD_RESOURCE_BACK_CSV_MSG, sdFileSystem.ClusterResourceName));
                    if (!clusterWrapper.AddStorageResourceToClusteredSharedVolume(sdFileSystem.ClusterResourceName, clusterName))
                    {
                        PelnetiaLogger.LogError(string.Format(FAILED_ADD_RESOURCE_BACK_CSV_MSG, sdFileSystem.ClusterResourceName));
                    }
                }
                // The exception is not rethrown; the caller sees only false and the out values as
                // set up to the failing step.
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return true;
        }

        public static bool ResumeClusterFromMaintenanceMode(ref SDFilesystem sdFileSystem, 
            string currentHost, string clusterName, bool bCSV, string newGroupName, bool bCsvManagementFlag,
            string AvailableStorageOwnerNode, string AvailableStorageGroup)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Reverses ChangeClusterToMaintenanceMode in the opposite order: resume the
                // resource, then, if a temporary group was used, move the resource back to
                // AvailableStorageGroup and delete the group, then add it back to CSV when bCSV is
                // set. A failed step other than the group deletion throws into the catch, the
                // later steps are skipped and false is returned.
                ClusterWrapper clusterWrapper = new ClusterWrapper(clusterName);

                if (!clusterWrapper.ResumeClusterResource(sdFileSystem.ClusterResourceName, null))
                {
                    PelnetiaLogger.LogError(FAILED_RESUME_CLUSTER_RESOURCE_MSG);
                    throw new PelnetiaException(SDResources.FAILED_RESUME_CLUSTER_RESOURCE);
                }

                if (bCsvManagementFlag)
                {
                    PelnetiaLogger.LogTrace(BCSVMANAGEMENTFLAG_TRUE_MSG);
                    PelnetiaLogger.LogTrace(string.Format(MOVING_OBACK_TO_AVAILABLE_STORAGE_GROUP_1_MSG, sdFileSystem.ClusterResourceName, AvailableStorageGroup));
                    if (!clusterWrapper.MoveClusterResource(sdFileSystem.ClusterResourceName, AvailableStorageGroup)) 
                    {
                        PelnetiaLogger.LogError(string.Format(FAILED_MOVE_TO_AVAILABLE_STORAGE_FORMAT_MSG, sdFileSystem.ClusterResourceName, AvailableStorageGroup));
                        throw new PelnetiaException(string.Format(SDResources.FAILED_MOVE_RESOURCE_TO_AVAILALESTORAGE, sdFileSystem.ClusterResourceName, AvailableStorageGroup));
                    }

                    PelnetiaLogger.LogTrace(string.Format(DELETING_TEMPORARY_GROUP_FORMAT_MSG, newGroupName));
                    // A failed deletion is only logged, so the CSV step still runs.
                    if (!clusterWrapper.RemoveClusterResourceGroup(newGroupName))
                    {
                        PelnetiaLogger.LogError(string.Format(FAILED_REMOVE_RESOURCE_FORMAT_MSG, newGroupName));
                    }
                }
                // This keys on bCSV, not on whether the resource was removed; after a successful
                // ChangeClusterToMaintenanceMode the two agree.
                if (bCSV)
                {
                    PelnetiaLogger.LogTrace(string.Format(ADD_RESOURCE_BACK_CSV_MSG, sdFileSystem.ClusterResourceName));
                    if (!clusterWrapper.AddStorageResourceToClusteredSharedVolume(sdFileSystem.ClusterResourceName, clusterName))
                    {
                        PelnetiaLogger.LogError(string.Format(FAILED_ADD_RESOURCE_BACK_CSV_MSG, sdFileSystem.ClusterResourceName));
                        throw new PelnetiaException(string.Format(SDResources.FAILED_ADD_RESOURCE_TO_CSV, sdFileSystem.ClusterResourceName));
                    }
                }
            }
            catch (Exception clusEx)
            {
                PelnetiaLogger.LogError(string.Format(FAILED_RESUME_CLUSTER_MAINTENANCE_MODE_FORMAT_MSG, clusEx.Message));
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return true;
        }

        public static SDSnapshotConnectResponse1 MountSnapshotFromSecondary(SDSnapshotRestoreResponse1 response, List<SnapshotLocator> snapLocatorList, bool bSMB)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // An empty or missing locator list returns null and leaves response untouched. A
                // missing connect response marks response as failed and returns null. On an error
                // code or zero connected resources, the connect message's code and text overwrite
                // response, yet connectResponse is still returned, so a non-null return does not
                // by itself mean success.
                if (snapLocatorList == null || snapLocatorList.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace(NO_RESOURCE_TO_CONNECT_MSG);
                    return null;
                }
                SmRequestBase baseRequest = ThreadLocalStorage.GetSmRequestBase();
                SDSnapshotConnectRequest1 snapConnectReq = new SDSnapshotConnectRequest1(baseRequest);
                    
                snapConnectReq.SnapshotConnectParams = new SnapshotConnectParams1();

                snapConnectReq.SnapshotConnectParams.SnapshotToConnect =
                    snapLocatorList.ToArray();
                    
                snapConnectReq.SnapshotConnectParams.IgnoreCloneLicense = true;
                snapConnectReq.SnapshotConnectParams.IgnoreCloneLicenseSpecified = true;

                // The value of AutoNamge determines if the LUN disk should be made writable or not
                if (!bSMB)
                {
                    snapConnectReq.SnapshotConnectParams.AutoName = true;
                    snapConnectReq.SnapshotConnectParams.AutoNameSpecified = true;
                }

                SDSnapshotConnectResponse1 connectResponse = SnapConnectManager.SDSnapshotConnect(snapConnectReq);
                if (connectResponse == null || connectResponse.Message == null)
                {
                    PelnetiaLogger.LogError(MOUNT_SECONDARY_FAILED_MSG);
                    response.Message.SDError = (int)FaultBoundaries.SDK_REST_FAILED;
                    response.Message.Message = SDResources.SNAPSHOTCONNECT_SECONDARY_FAILED;
                    return null;
                }

                if (connectResponse.Message.SDError != (int)FaultBoundaries.SUCCESS ||
                    connectResponse.ConnectedResources.Count() == 0)
                {
                    PelnetiaLogger.LogError(MOUNT_SECONDARY_ERROR_MSG);
                    response.Message.SDError = connectResponse.Message.SDError;
                    response.Message.Message = connectResponse.Message.Message;
                }
                return connectResponse;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static void DismountSnapshotFromSecondary(SDSnapshotRestoreResponse1 response,
            IEnumerable<SDStorageResource> flexcloneResources)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null or empty list does nothing. All resources go into one forced disconnect
                // request, and a missing response or a non-success code overwrites response's code
                // and text instead of adding to them; nothing is thrown from here.
                if (flexcloneResources == null || flexcloneResources.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace(NO_FLEXCLONE_TO_DISCONNECT_MSG);
                    return;
                }

                SDSnapshotDisconnectResponse1 disconnectResponse =
                    SnapConnectManager.SDSnapshotDisconnect(
                    new SDSnapshotDisconnectRequest1()
                    {
                        StorageResources = flexcloneResources.ToArray(),
                        ForceDisconnect = true
                    });

                if (disconnectResponse == null || disconnectResponse.Message == null)
                {
                    PelnetiaLogger.LogError(DISMOUNT_SECONDARY_FAILED_MSG);
                    response.Message.SDError = (int)FaultBoundaries.SDK_REST_FAILED;
                    response.Message.Message = SDResources.SNAPSHOTDISCONNECT_SECONDARY_FAILED;
                    return;
                }

                if (disconnectResponse.Message.SDError != (int)FaultBoundaries.SUCCESS)
                {
                    PelnetiaLogger.LogError(DISMOUNT_SECONDARY_ERROR_MSG);
                    response.Message.SDError = disconnectResponse.Message.SDError;
                    response.Message.Message = disconnectResponse.Message.Message;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Forwards a restore of a single SAN resource to the cluster node that owns the disk,
        /// using a new request built from the first param's force and consistency settings. The
        /// remote result is copied into the returned response. A transport exception is caught, the
        /// response is marked as failed and its message is appended.
        /// </summary>
        public static SDSnapshotRestoreResponse1 RouteCallToOwnerNode(SDSnapshotRestoreRequest1 request, SANRestoreResource sanRestoreResource)
        {
            PelnetiaLogger.LogBeginFunction();
            SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = (int)FaultBoundaries.SUCCESS;
            response.Message.Message = string.Empty;
            try
            {
                // The outgoing request is built from request and then given exactly one param, so
                // only this resource and its snapshot go to the owner node.
                SDSnapshotRestoreRequest1 sDSnapshotRestoreRequest = new SDSnapshotRestoreRequest1(request);
                SDSnapshotRestoreResponse1 sDSnapshotRestoreResponse = new SDSnapshotRestoreResponse1();

                List<SnapshotRestoreParam1> snapRestoreList = new List<SnapshotRestoreParam1>();
                SnapshotRestoreParam1 snapRestoreParam = new SnapshotRestoreParam1();

                List<SnapshotLocator> snapLocatorList = new List<SnapshotLocator>();
                SnapshotLocator snapLocator = new SnapshotLocator();
                snapLocator.SnapshotName = sanRestoreResource.Snapshotname;
                // The AccessPoint value is required for VSS restore
                snapLocator.AccessPoint = sanRestoreResource.Resource;
                // Storage system and volume names are copied only when both are present; otherwise
                // the locator carries just the snapshot name and access point.
                if (!string.IsNullOrEmpty(sanRestoreResource.SnapLocator.StorageSystemName) && !string.IsNullOrEmpty(sanRestoreResource.SnapLocator.StorageVolumeName))
                {
                    // The StorageSystemName/StorageVolumeName value is required for SSH API usage
                    snapLocator.StorageSystemName = sanRestoreResource.SnapLocator.StorageSystemName;
                    snapLocator.StorageVolumeName = sanRestoreResource.SnapLocator.StorageVolumeName;
                }
                snapLocatorList.Add(snapLocator);
                
                snapRestoreParam.StorageResources = new SDStorageResource[] { sanRestoreResource.Resource };
                snapRestoreParam.Snapshots = snapLocatorList.ToArray();
                // Force and consistency settings come from the first param of the original request
                // only, whatever param this resource came from.
                snapRestoreParam.ForceRestore = request.SnapshotRestoreParams[ZERO_INDEX].ForceRestore;
                snapRestoreParam.ForceRestoreSpecified = request.SnapshotRestoreParams[ZERO_INDEX].ForceRestore;
                snapRestoreParam.ByPassConsistencyCheck = request.SnapshotRestoreParams[ZERO_INDEX].ByPassConsistencyCheck;

                // File-level restore is set only when the resource asks for it; otherwise the
                // field is left unset.
                if (sanRestoreResource.IsFileLevelRestore)
                {
                    snapRestoreParam.FileLevelRestoreSpecified = true;
                    snapRestoreParam.FileLevelRestore = FileLevelRestore.yes;
                }
                snapRestoreList.Add(snapRestoreParam);
                sDSnapshotRestoreRequest.SnapshotRestoreParams = snapRestoreList.ToArray();

                PelnetiaLogger.LogTrace(string.Format(REDIRECT_SAN_RESTORE, sanRestoreResource.Resource.ResourceName));
                PelnetiaLogger.LogTrace(string.Format(REROUTE_TO_OWNER_MSG, sanRestoreResource.ClusterResourceOwnerNode));

                // Make the call the the owner node for the restore operation.
                using (SdChannel<SDSnapshot_v1_1Channel> channelSDSnapshot = SdProxyFactory.GetSnapshotProxy(sanRestoreResource.ClusterResourceOwnerNode))
                {
                    sDSnapshotRestoreResponse = channelSDSnapshot.Proxy.SDSnapshotRestore(sDSnapshotRestoreRequest);
                    if (sDSnapshotRestoreResponse == null ||
                        sDSnapshotRestoreResponse.Message == null ||
                        sDSnapshotRestoreResponse.Message.SDError != (int)FaultBoundaries.SUCCESS)
                    {
                        PelnetiaLogger.LogError(string.Format(ROUTING_MSG_FAIL_FORMAT_MSG, sanRestoreResource.Resource.ResourceName ));
                        // A failed remote result first sets SDK_REST_FAILED; when the remote sent
                        // a message, its own non-success code replaces that and its text is
                        // appended.
                        response.Message.SDError = (int)FaultBoundaries.SDK_REST_FAILED;
                        if (sDSnapshotRestoreResponse != null && sDSnapshotRestoreResponse.Message != null)
                        {
                            response.Message.SDError = sDSnapshotRestoreResponse.Message.SDError;
                            response.Message.Message += sDSnapshotRestoreResponse.Message.Message;
                        }
                    }
                    else
                    {
                        // On success the response keeps SUCCESS and an empty message.
                        PelnetiaLogger.LogTrace(string.Format(RESTORE_DONE_ON_NODE_FAIL_FORMAT_MSG, sanRestoreResource.Resource, sanRestoreResource.ClusterResourceOwnerNode));
                    }
                }
                PelnetiaLogger.LogTrace(string.Format(RETURN_TO_ORIGINAL_NODE_FORMAT_MSG, sanRestoreResource.ClusterResourceOwnerNode));
            }
            catch (Exception ex)
            {
                // Any exception from getting the proxy or from the remote call becomes a failed
                // response with the exception text appended, so transport errors reach the caller
                // as a response value.
                PelnetiaLogger.LogError(string.Format(ERROR_RESTORE_ON_OWNER_NODE_FAIL_FORMAT_MSG, sanRestoreResource.Resource.ResourceName, sanRestoreResource.ClusterResourceOwnerNode));
                response.Message.SDError = (int)FaultBoundaries.SDK_REST_FAILED;
                response.Message.Message += ex.Message;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        public static SDSnapshotRestoreResponse1 GenerateErrorResponse(List<SDMessage> listMessages)
        {
            // Starts as success with an empty text. Each non-success message sets the code, so the
            // last one wins, and its text is appended with a newline; success messages are
            // ignored. Example: success, failure "a", failure "b" gives the code of "b" and the
            // text "a", newline, "b", newline. An empty list stays success.
            SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = (int)FaultBoundaries.SUCCESS;
            response.Message.Message = string.Empty;

            foreach (var message in listMessages)
            {
                if (message.SDError != (int)FaultBoundaries.SUCCESS)
                {
                    response.Message.SDError = message.SDError;
                    response.Message.Message += message.Message + Environment.NewLine;
                }
            }
            return response;
        }

        public static SDSnapshotRestoreResponse1 GenerateErrorResponse(ConcurrentBag<SDMessage> listMessages)
        {
            // Same folding as the List overload, but a ConcurrentBag has no fixed enumeration
            // order, so which failure's code ends up in the response and the order of the texts
            // can vary between runs.
            SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = (int)FaultBoundaries.SUCCESS;
            response.Message.Message = string.Empty;

            foreach (var message in listMessages)
            {
                if (message.SDError != (int)FaultBoundaries.SUCCESS)
                {
                    response.Message.SDError = message.SDError;
                    response.Message.Message += message.Message + Environment.NewLine;
                }
            }
            return response;
        }
    }
}
