/*
 * Static helpers that prepare and carry out a restore from a recovery request.
 * InitializeRestoreScope builds one restore scope per source snapshot and, for alternate-path or
 * archived restores, fills in each scope's destination. CreateClones then decides per scope which
 * source snapshots go into a single clone request, runs the cloning activity and points each
 * scope's destination at the clone's storage footprint. DestroyClones later deletes the clones,
 * which it finds in the shared workflow context under "CloneResources". RestoreNfsVmdks restores
 * LCSR-mode NFS VMDK scopes directly and marks them Completed, while the remaining helpers
 * classify requests and snapshots or validate responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrHelper;
using SnapMgrCoreService.Workflows.Activities;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapDrive.Pelnetia.Core.Storage;
using SnapMgrCoreService.Workflows.Activities.Common;

namespace SnapMgrCoreService.Workflows.Common.Restore
{
    public class RestoreHelper
    {
        /// <summary>
        /// Returns true only when the response and its Result are both present and the result has
        /// not failed, so a missing Result counts as invalid. The finally block logs the outcome
        /// even if Failed() throws.
        /// </summary>
        public static bool IsValidResponse(SmResponse response)
        {
            var isValidResponse = false;

            try
            {
                isValidResponse = response != null && response.Result != null && !response.Result.Failed();
            }
            finally
            {
                LogUtility.WriteLog("IsValidResponse - " + isValidResponse);
            }

            return isValidResponse;
        }

        /// <summary>
        /// Unlike the single-argument overload, a response whose Result is null counts as valid
        /// here. On a null response or a failed result, the caller's result is updated with a
        /// message and code -1 and false is returned.
        /// </summary>
        public static bool IsValidResponse(SmResponse response, SMResult result)
        {
            if (response == null)
            {
                result.Update("Restore failed: Invalid response", -1);
                return false;
            }
            if (response.Result != null && response.Result.Failed())
            {
                result.Update(response.Result._message, -1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// An alternate-path restore is one whose AlternatePaths collection is non-null and holds
        /// at least one entry.
        /// </summary>
        public static bool IsAlternatePathRestore(SmRecoveryRequest request)
        {
            return request.AlternatePaths != null && request.AlternatePaths.Any();
        }

        /// <summary>
        /// An archived restore is one whose ArchivedLocators collection is non-null and holds at
        /// least one entry.
        /// </summary>
        public static bool IsArchivedRestore(SmRecoveryRequest request)
        {
            return request.ArchivedLocators != null && request.ArchivedLocators.Any();
        }

        /// <summary>
        /// A backup counts as virtualized when any of its co-backups is a Vsc_Backup. A missing
        /// BackupInfo or CoBackups list yields false.
        /// </summary>
        public static bool IsVirtualizedBackup(SmRecoveryRequest request)
        {
            return (request.BackupInfo != null && request.BackupInfo.CoBackups != null && request.BackupInfo.CoBackups.OfType<Vsc_Backup>().Any());
        }

        /// <summary>
        /// Classifies a snapshot as VMFS when the resource in its storage footprint is a LUN. Any
        /// null link in the chain yields false.
        /// </summary>
        public static bool IsVmfsVmdk(SmSnapshotInfo snapshotInfo)
        {
            var isVmfsVmdk = false;
            if (snapshotInfo != null &&
                snapshotInfo.SnapshotLocator != null &&
                snapshotInfo.SnapshotLocator.StorageFootprint != null &&
                snapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResource is SDStorageSystemLUN)
            {
                isVmfsVmdk = true;
            }

            return isVmfsVmdk;
        }

        /// <summary>
        /// Classifies a snapshot as NFS when the resource in its storage footprint is a
        /// storage-system directory. Any null link in the chain yields false.
        /// </summary>
        public static bool IsNfsVmdk(SmSnapshotInfo snapshotInfo)
        {
            var isNfsVmdk = false;
            if (snapshotInfo != null &&
                snapshotInfo.SnapshotLocator != null &&
                snapshotInfo.SnapshotLocator.StorageFootprint != null &&
                snapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResource is SDStorageSystemDirectory)
            {
                isNfsVmdk = true;
            }

            return isNfsVmdk;
        }

        /// <summary>
        /// Compares the snapshot's storage with the current storage layout of the discovered
        /// virtual disk and returns true when either the storage system or the volume differs.
        /// Example: snapshot on system A, volume v1, and disk now on A/v2 gives a system match but
        /// a volume mismatch, so the result is true. A/v1 on both sides gives false. Only the first
        /// operation result of the first discovered resource is used.
        /// </summary>
        static bool IsStorageMigrated(SmSnapshotInfo snapshotInfo,
            SmDiscoverResourcesResponse response)
        {
            LogUtility.WriteLog("IsStorageMigrated - Enter");
            // Missing or empty discovery output is treated as an error rather than as "not
            // migrated".
            if (snapshotInfo == null || response == null || response.Resources == null ||
                !response.Resources.Any() || response.Resources.First().OperationResults == null ||
                !response.Resources.First().OperationResults.Any() ||
                response.Resources.First().OperationResults.First().Target == null)
            {
                throw new ArgumentException("Failed to discover storage footprint for virtual disk");
            }
            var vdisk = response.Resources.First().OperationResults.First().Target as SMCoreContracts.Virtualization.SdVirtualDisk;

            if (vdisk == null || vdisk.StorageLayout == null || vdisk.StorageLayout.StorageSystemResource == null)
            {
                throw new ArgumentException("Unable to determine the storage layout of virtual disk");
            }

            // At this point the local holds "same storage", not "migrated". It becomes the
            // migrated flag only after the negation below.
            var isMigrated = snapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResource.GetStorageSystem().Equals(vdisk.StorageLayout.StorageSystemResource.GetStorageSystem());
            if (isMigrated)
            {
                LogUtility.WriteLog("IsStorageMigrated - It is on the same storage, now checking volume.");
                isMigrated = snapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResource.GetStorageVolume().Equals(vdisk.StorageLayout.StorageSystemResource.GetStorageVolume());
            }
            var migrated = !isMigrated;
            LogUtility.WriteLog(String.Format("IsStorageMigrated - Exit ({0})", migrated));

            return migrated;
        }
        
        /// <summary>
        /// Rediscovers where the VMDK lives now by sending a single resource whose footprint
        /// carries only the snapshot's virtual resource. It uses a fresh workflow context, then
        /// compares the result with the snapshot's recorded location. The snapshot's locator and
        /// footprint must not be null, and IsStorageMigrated throws ArgumentException if discovery
        /// returns nothing usable.
        /// </summary>
        public static bool IsVmdkStorageMigrated(SmRecoveryRequest request, SmSnapshotInfo snapshotInfo)
        {
            LogUtility.WriteLog("IsVmdkStorageMigrated - Enter");
            var isMigrated = false;

            var context = new SmWorkflowContext();
            var resource = new SmAppFileStorageGroup();
            var resources = new List<SmAppFileStorageGroup>();

            resources.Add(resource);
            resource.StorageFootPrint = new SDStorageFootprint() { VirtualResource = snapshotInfo.SnapshotLocator.StorageFootprint.VirtualResource };

            var response = StorageResolutionActivity.DiscoverVirtualResources(resources, context, request);
            isMigrated = IsStorageMigrated(snapshotInfo, response);

            LogUtility.WriteLog("IsVmdkStorageMigrated - Exit");

            return isMigrated;
        }

        public static SmPluginCode GetVirtualizationPluginCode(SmRecoveryRequest request)
        {
            return SmPluginCode.VSC;
        }

        /// <summary>
        /// Looks up the versions of the source and destination storage systems through
        /// StorageSystemVersionCache. It allows SnapMirror restore only when each has major version
        /// at least 1 and minor version at least 30, each part checked on its own. Example: 1.30 on
        /// both sides gives true, while 1.29 on either side gives false.
        /// </summary>
        private static bool CanSnapMirrorRestore(SmSnapshotInfo source, SmSnapshotInfo destination)
        {
            bool snapMirrorRestore = false;

            StorageSystemVersion sourceStorageVersion = StorageSystemVersionCache.GetStorageSystemVersion(source.SnapshotLocator.StorageFootprint.StorageSystemResource.GetStorageSystem());
            StorageSystemVersion destinationStorageVersion = StorageSystemVersionCache.GetStorageSystemVersion(destination.SnapshotLocator.StorageFootprint.StorageSystemResource.GetStorageSystem());

            if (sourceStorageVersion.MajorVersion >= 1 &&
                sourceStorageVersion.MinorVersion >= 30 &&
                destinationStorageVersion.MajorVersion >= 1 &&
                destinationStorageVersion.MinorVersion >= 30)
            {      
                snapMirrorRestore = true;
            }

            LogUtility.WriteLog("CanSnapMirrorRestore - " + snapMirrorRestore);

            return snapMirrorRestore;
        }

        /// <summary>
        /// Builds a clone request holding one backup with one component, copying the backup type
        /// from the request. A scope's source snapshot is added to that component whenever
        /// skipClone ends up true, so the component's snapshot list is what actually gets cloned.
        /// Scopes left with skipClone false are not added.
        /// </summary>
        private static SmCreateCloneRequest GenerateCreateCloneRequest(SmRecoveryRequest recoveryRequest, SmRestoreContext restoreContext, bool virtualized, bool alternatePath, bool archivedRestore)
        {
            LogUtility.WriteLog("GenerateCreateCloneRequest - Enter");
            var backup = new SmBackupInfo();
            var cloneRequest = new SmCreateCloneRequest();
            var backupComponent = new SmBackupComponentInfo();

            cloneRequest.Backups = new List<SmBackupInfo>() { backup };
            backup.PrimaryBackup.BackupComponents.Add(backupComponent);
            backup.PrimaryBackup.BackupType = recoveryRequest.BackupInfo.PrimaryBackup.BackupType;

            foreach (var scope in restoreContext.RestoreScopes)
            {
                LogUtility.WriteLog(String.Format("SourceSnapshotInfo : {0}{1}", Environment.NewLine, SmSerializer.WriteObject(scope.SourceSnapshotInfo)));

                var skipClone = false;

                // Every scope of an alternate-path restore has its snapshot added, so the archived
                // and virtualized checks below do not apply to it.
                if (alternatePath)
                {
                    LogUtility.WriteLog("Alternate path");
                    {
                        skipClone = true;
                    }
                }

                if (!skipClone && archivedRestore)
                {
                    LogUtility.WriteLog("Archived restore");
                    if (scope.RestoreMode == SmRestoreMode.LCSR)
                    {
                        // A virtualized LCSR NFS VMDK whose storage systems both pass the version
                        // check is left out entirely. Its source is not rewritten, so
                        // RestoreNfsVmdks can later restore it by SnapMirror.
                        if (virtualized && IsNfsVmdk(scope.SourceSnapshotInfo) && CanSnapMirrorRestore(scope.SourceSnapshotInfo, scope.DestinationSnapshotInfo))
                        {
                            LogUtility.WriteLog("SnapMirror Restore of NFS VMDK");
                            continue;
                        }
                    }

                    // Every other archived scope is added, and its source is first rewritten to
                    // point at the archive copy so the clone is made from the secondary.
                    skipClone = true;
                    UpdateSourceWithArchiveInfo(scope);
                }

                if (!skipClone && virtualized)
                {
                    // For a virtualized, non-archived, non-alternate restore, VMFS disks are
                    // always added.
                    if (IsVmfsVmdk(scope.SourceSnapshotInfo))
                    {
                        LogUtility.WriteLog("It's a VMFS VMDK");
                        skipClone = true;
                    }
                    else if (scope.RestoreMode == SmRestoreMode.LCSR)
                    {
                        if (IsVmdkStorageMigrated(recoveryRequest, scope.SourceSnapshotInfo))
                        {
                            LogUtility.WriteLog("LCSR: It's a storage migrated NFS VMDK");
                            scope.RestoreMode = SmRestoreMode.FLR;
                            skipClone = true;
                        }
                        else
                        {
                            LogUtility.WriteLog("LCSR: It is a NFS VMDK.");
                        }
                    }
                    else
                    {
                        // Non-VMFS disks in any other restore mode are added for cloning.
                        LogUtility.WriteLog("FLR: It is a NFS VMDK.");
                        skipClone = true;
                    }
                }

                if (skipClone)
                {
                    backupComponent.SmSnapshots.Add(scope.SourceSnapshotInfo);
                }
            }
            LogUtility.WriteLog("GenerateCreateCloneRequest - Exit");
            return cloneRequest;
        }

        /// <summary>
        /// Asks the clone host-info activity about this machine, adding the host BIOS ID and the
        /// virtualization plugin code for virtualized backups. Only the failure state of the result
        /// is used, and a failure is thrown as an exception carrying its message.
        /// </summary>
        static void GetHostInfo(SmRecoveryRequest recoveryRequest, SmWorkflowContext workflowContext, SmRestoreContext restoreContext, bool virtualized)
        {
            LogUtility.WriteLog("GetHostInfo - Enter");
            var getHostInfoRequest = new SmGetHostInfoRequest
            {
                Host = Environment.MachineName,
                HostEx = recoveryRequest.HostEx,
                RequestID = recoveryRequest.GetJobIdOrDefault(),
                UserOperationContext = recoveryRequest.UserOperationContext,
            };

            if (virtualized)
            {
                getHostInfoRequest.HostBIOSID = recoveryRequest.HostEx.HostBIOSID;
                getHostInfoRequest.PluginCode = GetVirtualizationPluginCode(recoveryRequest);
                LogUtility.WriteLog("GetHostInfo - VM BIOS Id: " + getHostInfoRequest.HostBIOSID);
            }

            var getHostInformation = new GetCloneHostInfoActivity();
            var getHostInfoResult = getHostInformation.Execute(workflowContext, getHostInfoRequest);

            if (getHostInfoResult.Failed())
            {
                throw new Exception(getHostInfoResult._message);
            }

            LogUtility.WriteLog("GetHostInfo - Exit");
        }

        /// <summary>
        /// Returns an empty result without cloning when the backup is neither virtualized nor an
        /// alternate-path restore, even if it is archived. Otherwise it builds and runs the clone
        /// request, then rewrites each scope's destination footprint to the matching clone
        /// footprint. A cloning failure is returned as is and leaves the scopes untouched.
        /// </summary>
        public static SMResult CreateClones(SmRecoveryRequest recoveryRequest, SmWorkflowContext workflowContext, SmRestoreContext restoreContext)
        {
            LogUtility.WriteLog("CreateClones - Enter");

            var virtualized = IsVirtualizedBackup(recoveryRequest);
            var archivedRestore = IsArchivedRestore(recoveryRequest);
            var alternatePath = IsAlternatePathRestore(recoveryRequest);

            if (!virtualized && !alternatePath)
            {
                LogUtility.WriteLog("CreateClones - No clones required");
                return new SMResult();
            }

            // Host information is gathered only for archived restores, and its failure aborts
            // CreateClones with an exception.
            if (archivedRestore)
            {
                GetHostInfo(recoveryRequest, workflowContext, restoreContext, virtualized);
            }

            // The license override is set on the shared workflow context before the cloning
            // activity runs with that same context.
            workflowContext.SetIgnoreCloneLicense(true);

            var cloneRequest = GenerateCreateCloneRequest(recoveryRequest, restoreContext, virtualized, alternatePath, archivedRestore);
            // Counts the snapshots in the single component built by GenerateCreateCloneRequest.
            // Zero means no scope qualified, so the cloning activity is not run.
            var count = cloneRequest.Backups.First().PrimaryBackup.BackupComponents.First().SmSnapshots.Count;

            LogUtility.WriteLog("Completed SmSnapshotInfo successfully - " + count);

            if (count == 0)
            {
                LogUtility.WriteLog("No clones to create");
                return new SMResult();
            }

            var cloneActivity = new StorageCloningActivity();
            var cloneResult = cloneActivity.Execute(workflowContext, cloneRequest);

            if (cloneResult.Failed())
            {
                LogUtility.WriteLog("StorageCloningActivity failed - " + cloneResult._message);
                return cloneResult;
            }

            // The clone list is read from the workflow context under "CloneResources", and only
            // the first clone's component mappings are searched.
            var cloneResources = workflowContext.Get<List<SmClone>>("CloneResources");
            var clone = cloneResources.First();

            // Every restore scope, including any left out of the clone request, must find a
            // mapping whose source footprint equals its own. Otherwise an exception is thrown.
            foreach (var item in restoreContext.RestoreScopes)
            {
                var componentMapping = clone.CloneComponents.CloneComponentMapping.Find(el => el.sourcestorageFootPrint.Equals(item.SourceSnapshotInfo.SnapshotLocator.StorageFootprint));

                if (componentMapping == null)
                {
                    throw new Exception("Unable to find clone storage fooprint: " + item.SourceSnapshotInfo.GetStorageInfo());
                }

                LogUtility.WriteLog("Found element - " + SmSerializer.WriteObject(item));

                // An existing destination locator keeps its other fields and only gets the clone
                // footprint. Otherwise a new destination is created holding just that footprint.
                if (item.DestinationSnapshotInfo != null && item.DestinationSnapshotInfo.SnapshotLocator != null)
                {
                    item.DestinationSnapshotInfo.SnapshotLocator.StorageFootprint = componentMapping.clonestorageFootPrint;
                }
                else
                {
                    item.DestinationSnapshotInfo = new SmSnapshotInfo()
                    {
                        SnapshotLocator = new SmSnapshotLocator()
                        {
                            StorageFootprint = componentMapping.clonestorageFootPrint
                        }
                    };
                }
                LogUtility.WriteLog("Update element - " + SmSerializer.WriteObject(item));
            }

            LogUtility.WriteLog("CreateClones - Exit");

            return cloneResult;
        }
        /// <summary>
        /// Does nothing and returns an empty result when no "CloneResources" entry exists in the
        /// context, so it can be called whether or not CreateClones cloned anything. Otherwise it
        /// deletes every clone in that list and returns the delete activity's result.
        /// </summary>
        public static SMResult DestroyClones(SmWorkflowContext workflowContext)
        {
            LogUtility.WriteLog("DestroyClones - Enter");

            if (!workflowContext.Contains("CloneResources"))
            {
                return new SMResult();
            }

            var cloneDeleteRequest = new SmDeleteCloneRequest();
            cloneDeleteRequest.clones = workflowContext.Get<List<SmClone>>("CloneResources");

            var cloneDeleteActivity = new StorageCloneDeleteActivity();
            var cloneDeleteResult = cloneDeleteActivity.Execute(workflowContext, cloneDeleteRequest);

            LogUtility.WriteLog("DestroyClones - Exit");
            return cloneDeleteResult;
        }
        /// <summary>
        /// Only scopes in LCSR mode whose source is an NFS VMDK are handled. For an archived
        /// restore they use SnapMirror from the secondary volume, and otherwise a file restore from
        /// the source snapshot. The returned result is updated with message and -1 for each
        /// failure, and other scopes are not changed.
        /// </summary>
        public static SMResult RestoreNfsVmdks(SmRecoveryRequest recoveryRequest, SmRestoreRequest restoreRequest)
        {
            var result = new SMResult();

            foreach (var scope in restoreRequest.RestoreContext.RestoreScopes)
            {
                if (scope.RestoreMode == SmRestoreMode.LCSR)
                {
                    LogUtility.WriteLog("RestoreNfsVmdks - Restore mode is LCSR, Check if NFS VMDK");

                    if (IsNfsVmdk(scope.SourceSnapshotInfo))
                    {
                        LogUtility.WriteLog("RestoreNfsVmdks - It is a NFS VMDK. " + SmSerializer.WriteObject(scope.SourceSnapshotInfo));
                        if (IsArchivedRestore(recoveryRequest))
                        {
                            // SnapMirror is attempted only when the destination footprint resolves
                            // to a storage volume. Otherwise the scope is skipped and keeps its
                            // LCSR mode instead of being marked Completed.
                            if (scope.DestinationSnapshotInfo != null &&
                                scope.DestinationSnapshotInfo.SnapshotLocator != null &&
                                scope.DestinationSnapshotInfo.SnapshotLocator.StorageFootprint != null &&
                                scope.DestinationSnapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResource is SDStorageVolume)
                            {
                                LogUtility.WriteLog(eLogLevel.Verbose, "RestoreNfsVmdks - Performing SnapMirror Restore");

                                var sourceStorageResource = scope.SourceSnapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResource;
                                var destinationStorageResource = scope.DestinationSnapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResource;

                                // The source is an NFS directory at this point, so its file list
                                // names what SnapMirror restores.
                                var nfsSourceStorageResource = sourceStorageResource as SDStorageSystemDirectory;

                                var response = StorageHelper.SnapMirrorRestore(restoreRequest,
                                    destinationStorageResource.GetStorageSystem(),
                                    destinationStorageResource.GetStorageVolume(),
                                    scope.DestinationSnapshotInfo.SnapshotLocator.SnapshotName,
                                    sourceStorageResource.GetStorageSystem(),
                                    sourceStorageResource.GetStorageVolume(),
                                    nfsSourceStorageResource.Files);

                                // A failure is recorded whenever there is a non-zero error.
                                // Processing continues with the next scope.
                                if (response.Result.SDError != 0)
                                {
                                    result.Update(response.Result.Message, -1);

                                    LogUtility.WriteLog(eLogLevel.Warning, "RestoreNfsVmdks:SnapMirrorRestore failed - " + result._message);
                                }
                            }
                            else
                            {
                                LogUtility.WriteLog(eLogLevel.Verbose, "RestoreNfsVmdks - Skipping SnapMirror Restore");
                                continue;
                            }
                        }
                        else
                        {
                            // For a non-archived restore, the file restore reuses the source
                            // snapshot's name and all of its footprint's storage resources.
                            var request = new SmRestoreFileRequest();
                            request.SnapshotName = scope.SourceSnapshotInfo.SnapshotLocator.SnapshotName;
                            request.StorageSystemResources.AddRange(scope.SourceSnapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResources);

                            var response = StorageHelper.RestoreFile(request);
                            if (response.Result.Failed())
                            {
                                result.Update(response.Result._message, -1);
                                LogUtility.WriteLog("RestoreNfsVmdks:RestoreFile failed - " + result._message);
                            }
                        }
                        // The scope is marked Completed after the attempt even if the restore call
                        // reported a failure. The failure is carried only in the returned result.
                        scope.RestoreMode = SmRestoreMode.Completed;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates one scope per snapshot of the backup's first component, each with a new empty
        /// destination. The context is attached to the pre-restore request before the destination
        /// helpers run, so their changes land on that same object. Alternate-path data is applied
        /// before archive data when both are present.
        /// </summary>
        public static void InitializeRestoreScope(SmRecoveryRequest recoveryRequest, SmPreRestoreRequest preRestoreRequest)
        {
            LogUtility.WriteLog("InitializeRestoreScope - Generating restore scope's source");
            SmRestoreContext restoreContext = new SmRestoreContext();

            List<SmSnapshotInfo> sourceSnapshotInfoList = recoveryRequest.BackupInfo.PrimaryBackup.BackupComponents.First().SmSnapshots;
            foreach (SmSnapshotInfo sourceSnapshotInfo in sourceSnapshotInfoList)
            {
                var restoreScope = new SmRestoreScope();
                restoreScope.SourceSnapshotInfo = sourceSnapshotInfo;

                restoreScope.DestinationSnapshotInfo = new SmSnapshotInfo();
                restoreContext.RestoreScopes.Add(restoreScope);
            }

            preRestoreRequest.RestoreContext = restoreContext;

            var archivedRestore = IsArchivedRestore(recoveryRequest);
            var alternatePathRestore = IsAlternatePathRestore(recoveryRequest);

            if (!archivedRestore && !alternatePathRestore)
            {
                return;
            }

            LogUtility.WriteLog("InitializeRestoreScope - Initialize restore context's destination");

            if (alternatePathRestore)
            {
                InitializeAlternatePathInfo(recoveryRequest, preRestoreRequest.RestoreContext);
            }

            if (archivedRestore)
            {
                InitializeArchiveRestoreInfo(recoveryRequest, preRestoreRequest.RestoreContext);
            }
        }

        /// <summary>
        /// Rewrites a scope's source to describe the archive copy held in its destination. It
        /// appends the destination's snapshot infos, adopts its snapshot name, and rewrites the
        /// source resource path by swapping first the storage system and then the volume for the
        /// destination's.
        /// </summary>
        private static void UpdateSourceWithArchiveInfo(SmRestoreScope scope)
        {
            scope.SourceSnapshotInfo.SnapshotLocator.SnapshotInfos.AddRange(scope.DestinationSnapshotInfo.SnapshotLocator.SnapshotInfos);
            scope.SourceSnapshotInfo.SnapshotLocator.SnapshotName = scope.DestinationSnapshotInfo.SnapshotLocator.SnapshotName;

            var sourceStorage = scope.SourceSnapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResource;
            var destinationStorage = scope.DestinationSnapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResource;

            var resource = sourceStorage.ResourceName;
            
            LogUtility.WriteLog(string.Format("UpdateSourceWithArchiveInfo: Replacing {0} with {1}", sourceStorage.GetStorageSystem(), destinationStorage.GetStorageSystem()));
            resource = UtilityHelper.ReplaceStorageInPath(resource, destinationStorage.GetStorageSystem());
            LogUtility.WriteLog("UpdateSourceWithArchiveInfo: After replacing storage name " + resource);

            LogUtility.WriteLog(string.Format("UpdateSourceWithArchiveInfo: Replacing {0} with {1}", sourceStorage.GetStorageVolume(), destinationStorage.GetStorageVolume()));
            // The source volume name is read for this replacement before the share's volume is
            // renamed below.
            resource = UtilityHelper.ReplaceVolumeInPath(resource, sourceStorage.GetStorageVolume(), destinationStorage.GetStorageVolume());
            LogUtility.WriteLog("UpdateSourceWithArchiveInfo: After replacing volume name " + resource);

            var share = sourceStorage as SDStorageSystemDirectory;

            if (share != null)
            {
                // Only NFS directory resources carry a Volume to rename. Other resource types keep
                // theirs, and only their path string changes.
                share.Volume.Name = destinationStorage.GetStorageVolume();
            }
            sourceStorage.ResourceName = resource;
        }

        /// <summary>
        /// Indexes the archived locators by their primary locator's storage info. Duplicate keys
        /// make ToDictionary throw ArgumentException. Each scope's source storage info must match a
        /// primary, or an exception is thrown, and the matching secondary's version, volume,
        /// storage, snapshot name and volume resource are copied into the scope's destination.
        /// </summary>
        private static void InitializeArchiveRestoreInfo(SmRecoveryRequest recoveryRequest, SmRestoreContext restoreContext)
        {
            LogUtility.WriteLog("InitializeArchiveRestoreInfo - Begin");
            var indexedArchivedLocators = recoveryRequest.ArchivedLocators.ToDictionary(item => item.PrimaryLocator.GetStorageInfo(), item => item.SecondaryLocator);

            restoreContext.RestoreScopes.ForEach(item =>
            {
                SnapshotLocator destinationSnapshotLocator = null;

                if (!indexedArchivedLocators.TryGetValue(item.SourceSnapshotInfo.GetStorageInfo(), out destinationSnapshotLocator))
                {
                    throw new Exception("Unable to find primary: " + item.SourceSnapshotInfo.GetStorageInfo());
                }

                item.DestinationSnapshotInfo.SnapshotLocator.SnapshotInfos.Add(
                    new SmSnapshotLocatorInfo()
                    {
                        VersionUuid = destinationSnapshotLocator.VersionUuid,
                        Volume = destinationSnapshotLocator.StorageVolumeName,
                        Storage = destinationSnapshotLocator.StorageSystemName
                    });

                item.DestinationSnapshotInfo.SnapshotLocator.SnapshotName = destinationSnapshotLocator.SnapshotName;
                item.DestinationSnapshotInfo.SnapshotLocator.StorageFootprint.StorageSystemResources.Add(destinationSnapshotLocator.ToVolume());
            });
            LogUtility.WriteLog("InitializeArchiveRestoreInfo - End");
        }

        /// <summary>
        /// Maps each source path to a new app file with its destination path. Duplicate source
        /// paths make ToDictionary throw ArgumentException. Every app file of every scope's source
        /// must have a mapping, or an exception is thrown. Each scope with at least one app file is
        /// switched to FLR and gets the mapped files appended to its destination in source order.
        /// </summary>
        public static void InitializeAlternatePathInfo(SmRecoveryRequest recoveryRequest, SmRestoreContext restoreContext)
        {
            LogUtility.WriteLog("InitializeAlternatePathInfo - Begin");

            var indexedAlternatePaths = recoveryRequest.AlternatePaths.ToDictionary(item => item.SourcePath.Path,
                item => new SmAppFile() { Path = item.DestinationPath.Path });
            restoreContext.RestoreScopes.ForEach(restoreScope =>
            {
                restoreScope.SourceSnapshotInfo.AppFiles.ForEach(appFile =>
                {
                    SmAppFile alternatePath = null;
                    if (!indexedAlternatePaths.TryGetValue(appFile.Path, out alternatePath))
                    {
                        throw new Exception("Unable to alternate path for file: " + appFile.Path);
                    }

                    restoreScope.RestoreMode = SmRestoreMode.FLR;
                    // The destination and its app file list are created here if missing, so this
                    // helper does not depend on InitializeRestoreScope having set them.
                    restoreScope.DestinationSnapshotInfo = restoreScope.DestinationSnapshotInfo ?? new SmSnapshotInfo();
                    restoreScope.DestinationSnapshotInfo.AppFiles = restoreScope.DestinationSnapshotInfo.AppFiles ?? new List<SmAppFile>();
                    restoreScope.DestinationSnapshotInfo.AppFiles.Add(alternatePath);
                });
            });

            LogUtility.WriteLog("InitializeAlternatePathInfo - End");
        }

        /// <summary>
        /// When the workflow context reports a file-system restore failure, adds a boolean hint
        /// property with value "True" to the post-restore request's context properties. Otherwise
        /// the request is left unchanged.
        /// </summary>
        public static void UpdateFileSystemRestoreFailure(SmPostRestoreRequest request, SmWorkflowContext context)
        {
            if (!context.IsFileSystemRestoreFailed())
            {
                return;
            }

            var keyValue = new SmKeyValue()
            {
                Type = Types._bool,
                Value = true.ToString(),
                Key = "HintSmSqlFileSystemRestoreFailed"
            };

            request.RestoreContext.Properties.Data.Add(keyValue);
        }
    }
}
