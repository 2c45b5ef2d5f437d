/*
 * Models one storage resource in a SAN snapshot restore and decides how it can be restored. A
 * caller fills in the locator, resource and name properties, then calls ValidateResource to
 * resolve the file system, LUN, storage system and volumes from the storage object graphs.
 * CheckForSecondaryRestore, CheckForFileLevelRestore and CheckForSnapshotConsistency read those
 * fields, so ValidateResource must run first. CheckForSecondaryRestore then decides between a
 * primary and a SnapMirror-secondary restore and fills the SnapMirror locator. IsDismountVolume
 * combines the secondary, file-level and ONTAP flags into one yes-or-no answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Core;
using SMCoreContracts;

using SDResources = SnapDrive.Resources.SDResources;
using StorageSystemManager = SnapDrive.Pelnetia.Core.Storage.StorageSystemManager;
using StorageServiceProviderFactory = SnapDrive.Pelnetia.Core.Storage.StorageServiceProviderFactory;

namespace SnapDrive.Pelnetia.Core
{
    public class SANRestoreResource
    {
        #region Properties
        /// <summary>
        /// Names the snapshot to restore from; its storage system and volume names are compared
        /// against the primary ones to detect a secondary restore.
        /// </summary>
        public SMCoreContracts.SnapshotLocator SnapLocator
        {
            get; set;
        }
        public SMCoreContracts.SDStorageResource Resource
        {
            get; set;
        }
        public SMCoreContracts.SDStorageSystemId primaryStorageSystemId
        {
            get; set;
        }
        /// <summary>
        /// Only this class can read the list; outside code sees just its first entry, through
        /// StorageVolume.
        /// </summary>
        public IEnumerable<string> primaryStorageVolumes
        {
            private get; set;
        }
        /// <summary>
        /// Set by CheckForSecondaryRestore; it picks which storage system StorageSystem reports and
        /// which branch CheckForSnapshotConsistency and IsDismountVolume take.
        /// </summary>
        public bool IsSecondaryRestore
        {
            get; set;
        }
        public string DestinationPath
        {
            get; set;
        }
        /// <summary>
        /// Set only on the secondary path of CheckForSecondaryRestore; it stays false for primary
        /// restores.
        /// </summary>
        public bool IsStorageSystemONTAP803OrLater
        {
            get; set;
        }
        public bool IsVolumeLocked
        {
            get; set;
        }
        public string ResourceName 
        {
            get; set;
        }
        /// <summary>
        /// CheckForFileLevelRestore compares this against ResourceName; a non-empty value that
        /// differs marks a file-level restore.
        /// </summary>
        public string MountPath
        {
            get; set;
        }
        public SMCoreContracts.GetLunSignatureResponse SignatureOld
        {
            get; set;
        }
        /// <summary>
        /// Built by CheckForSecondaryRestore; its destination fields are filled only when the
        /// secondary system runs ONTAP 8.0.3 or later.
        /// </summary>
        public SnapMirrorRestoreSnapshotLocator SnapMirrorSnapshotLocator
        {
            get; set;
        }
        /// <summary>
        /// Starts at -1 rather than IntPtr.Zero; nothing in this class changes it.
        /// </summary>
        public IntPtr hVolume = new IntPtr(-1);
        #endregion


        #region Constructor
        /// <summary>
        /// Empty on purpose; every value comes from property assignment or from ValidateResource.
        /// </summary>
        public SANRestoreResource()
        { 
        }        
        #endregion

        #region PublicMethods
        /// <summary>
        /// Gives the first primary volume, or an empty string when the list is null or empty; for
        /// example ["vol1","vol2"] gives "vol1".
        /// </summary>
        public String StorageVolume
        {
            get
            {
                if ((primaryStorageVolumes != null) && (primaryStorageVolumes.Count() > 0))
                    return primaryStorageVolumes.First();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// For a secondary restore this is the SnapMirror source from SnapLocator; otherwise it is
        /// the identity resolved in ValidateResource, so that call must run before a primary read.
        /// </summary>
        public System.String StorageSystem
        {
            get
            {
                if (IsSecondaryRestore)
                    return SnapLocator.StorageSystemName;

                return primaryStorageSystemId.Identity;
            }
        }

        /// <summary>
        /// Drops everything before the first "/vol/" in the LUN path; for example
        /// "filer:/vol/vol1/lun1" gives "/vol/vol1/lun1". Needs storageSystemLUN from
        /// ValidateResource.
        /// </summary>
        public String FilerDiskPath
        {
            get
            {
                int i = storageSystemLUN.LunPath.IndexOf("/vol/");
                return storageSystemLUN.LunPath.Substring(i);
            }
        }

        public String Snapshotname
        {
            get
            {
                return SnapLocator.SnapshotName;
            }
        }

        /// <summary>
        /// These four fields are filled by ValidateResource, except the file-level flag, which
        /// CheckForFileLevelRestore sets.
        /// </summary>
        public SMCoreContracts.SDFilesystem sdFileSystem;
        public SMCoreContracts.SDStorageSystemLUN storageSystemLUN;
        public SMCoreContracts.SDStorageSystemId sdStorageSystemId;
        public String ClusterResourceOwnerNode;
        public bool IsFileLevelRestore;
        /// <summary>
        /// A null Shared flag counts as false; sdFileSystem must already be set by
        /// ValidateResource.
        /// </summary>
        public bool IsShared
        {
            get
            {
                return (sdFileSystem.Shared ?? false);
            }
        }
        /// <summary>
        /// A null CSVDisk flag counts as false, in the same way as IsShared.
        /// </summary>
        public bool IsCSV
        {
            get
            {
                return (sdFileSystem.CSVDisk ?? false);
            }
        }
        /// <summary>
        /// Primary: dismount unless file-level. Secondary: dismount only for a whole-resource
        /// restore on ONTAP 8.0.3 or later; for example secondary, file-level false and ONTAP false
        /// gives false.
        /// </summary>
        public bool IsDismountVolume()
        {
            if (IsSecondaryRestore)
            {
                if ((!IsFileLevelRestore) && (IsStorageSystemONTAP803OrLater))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (IsFileLevelRestore)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Resets the flag first, so each call recomputes it from the current parameters and
        /// MountPath.
        /// </summary>
        public void CheckForFileLevelRestore(SnapshotRestoreParam1 snapshotRestoreParam1)
        {
            PelnetiaLogger.LogBeginFunction();
            IsFileLevelRestore = false;
            try
            {
                // File-level holds if the request explicitly asks for SingleFile, or if a mount
                // path is given that differs from the resource name, for example MountPath
                // "E:\data\a.txt" with ResourceName "E:\".
                if (((snapshotRestoreParam1.FileLevelRestoreSpecified) && (snapshotRestoreParam1.FileLevelRestore == FileLevelRestore.SingleFile)) ||
                    ((!(string.IsNullOrEmpty(MountPath))) && (MountPath != ResourceName)))
                {
                    IsFileLevelRestore = true;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Throws PelnetiaException when the snapshot copy of the LUN cannot be restored; it
        /// returns normally only when the snapshot type passes the checks.
        /// </summary>
        public void CheckForSnapshotConsistency(SnapshotRestoreParam1 snapshotRestoreParam)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                try
                {
                    // An explicit bypass value in the request overrides the configured
                    // support-inconsistent-snapshots setting.
                    Boolean result = false;
                    if (snapshotRestoreParam.ByPassConsistencyCheck.HasValue)
                        result = snapshotRestoreParam.ByPassConsistencyCheck.Value;
                    else    // get config
                        result = ConfigManager.GetSupportInConsistentSnapshotsFlag();
                    LUNRestoreHelper.M_ESnapShotType eSnapShotType;
                    String LunORVolumeName;
                    Boolean RestoreAll;
                    SDAPIErrors error;
                    // For a primary restore the query uses the LUN's own system and volume; for a
                    // secondary one the LUN path is rewritten from the primary volume to the
                    // SnapMirror source volume and queried on the source system.
                    if (!IsSecondaryRestore)
                        error = LUNRestoreHelper.GetSnapShotType(storageSystemLUN.StorageSystemId.Name, storageSystemLUN.Volume.Name, storageSystemLUN.LunPath, SnapLocator.SnapshotName, out eSnapShotType, out LunORVolumeName, out RestoreAll);
                    else
                    {
                        string lunpath = PathUtils.ReplaceVolumeinLunPath(storageSystemLUN.LunPath, storageSystemLUN.Volume.Name, SnapLocator.StorageVolumeName);
                        error = LUNRestoreHelper.GetSnapShotType(SnapLocator.StorageSystemName, SnapLocator.StorageVolumeName, lunpath, SnapLocator.SnapshotName, out eSnapShotType, out LunORVolumeName, out RestoreAll);
                    }
                    if (error != SDAPIErrors.SDAPI_SUCCESS)
                    {
                        PelnetiaLogger.LogTrace("GetSnapShotType() return error.");
                        throw new PelnetiaException(SDResources.FAILED_GET_SNAPSHOT_TYPE);
                    }

                    // A snapshot whose disk failed during creation is rejected only when the
                    // bypass is off; a missing or unsuitable disk and both converted types are
                    // rejected whatever the bypass says.
                    if (((!result) && (eSnapShotType == LUNRestoreHelper.M_ESnapShotType.eDiskInSnapShotCreatingFailed))
                     || (eSnapShotType == LUNRestoreHelper.M_ESnapShotType.eDiskInSnapShotDoesNotExist
                     || eSnapShotType == LUNRestoreHelper.M_ESnapShotType.eInappropriateDiskInSnapShot
                     || eSnapShotType == LUNRestoreHelper.M_ESnapShotType.eVLDConvertedConsistentSnapShot
                     || eSnapShotType == LUNRestoreHelper.M_ESnapShotType.eVLDConvertedInconsistentSnapShot))
                    {
                        PelnetiaLogger.LogTrace("The target LUN in Snapshot copy is inconsistent or does not exist and cannot be restored.");
                        throw new PelnetiaException(SDResources.SNAPSHOT_INCONSISTENT);
                    }
                }
                catch (Exception e)
                {
                    PelnetiaLogger.LogError(string.Format("Error in checking snapshot consistency: {0}", e.Message));
                    throw e;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Must run before the other checks: it fills sdFileSystem, storageSystemLUN,
        /// primaryStorageSystemId, primaryStorageVolumes and ClusterResourceOwnerNode, and it
        /// throws if any of them cannot be resolved.
        /// </summary>
        public void ValidateResource(IEnumerable<SMCoreContracts.SDStorageObjectGraph> storageObjectGraphs)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                PelnetiaLogger.LogTrace("Get storage object graph for the file in a lun");
                // fetching the storage object graph for the physical LUN on the file
                IEnumerable<SDStorageObjectGraph> diskObjGraph = from objGraph in storageObjectGraphs
                                                                 select objGraph;
                // Matches graphs by the volume root of ResourceName rather than the full path, so
                // a file such as "E:\dir\f.txt" finds the graph for "E:\".
                diskObjGraph = diskObjGraph.Where(objGraph =>
                    PathUtils.IsSameNtfsPath(objGraph.HostResource.ResourceName, PathUtils.GetVolumePathName(ResourceName)));
                // Only the first matching graph is used; a missing graph, or one with an empty
                // Graph, ends validation.
                SDStorageObjectGraph sdDiskObjGraph = (diskObjGraph != null && diskObjGraph.Count() > 0) ? diskObjGraph.First() : null;
                if ((sdDiskObjGraph == null) || (sdDiskObjGraph.Graph == null) || (sdDiskObjGraph.Graph.Count() < 1))
                {
                    PelnetiaLogger.LogError(string.Format("Failed to get storage footprint for {0}.", ResourceName), null, null);
                    throw new PelnetiaException(string.Format(SDResources.LUN_NO_STIREAGE_FOOTPRINT, ResourceName));
                }

                // Only the first node of the graph is read: its host side must be a file system
                // and its storage side must be a LUN.
                IEnumerable<SDStorageResource> sdStorageResourceGraph = from graph in sdDiskObjGraph.Graph
                                                                        select graph.HostResource;
                SDStorageResource resource = (sdStorageResourceGraph != null && sdStorageResourceGraph.Count() > 0) ? sdStorageResourceGraph.First() : null;
                // When resource is null, formatting the message throws a NullReferenceException
                // before the PelnetiaException is raised.
                if ((resource == null) || !(resource is SDFilesystem))
                {
                    PelnetiaLogger.LogError("The resource is not type of SDFileSystem.", null, null);
                    throw new PelnetiaException(string.Format(SDResources.NOT_SDFILESYSTEM_TYPE, resource.ResourceName));
                }
                sdFileSystem = resource as SDFilesystem;

                IEnumerable<SDStorageResource> sdStorageLUNGraph = from graph in sdDiskObjGraph.Graph
                                                                   select graph.StorageSystemResource;
                SDStorageResource SMresourceResource = (sdStorageLUNGraph != null && sdStorageLUNGraph.Count() > 0) ? sdStorageLUNGraph.First() : null;
                // As above, a null SMresourceResource makes the message formatting throw before
                // the PelnetiaException.
                if ((SMresourceResource == null) || !(SMresourceResource is SDStorageSystemLUN))
                {
                    PelnetiaLogger.LogError("The resource is not type of SDStorageSystemLUN.", null, null);
                    throw new PelnetiaException(string.Format(SDResources.NOT_SDSTORAGESYSTEMLUN_TYPE, SMresourceResource.ResourceName));
                }
                storageSystemLUN = SMresourceResource as SDStorageSystemLUN;

                // The storage system name comes from the matched graph and must already be
                // connected; a null id means it is not connected.
                string storageSystem = sdDiskObjGraph.GetStorageSystem();
                PelnetiaLogger.LogTrace(string.Format("Getting primary storage system id ({0})...", storageSystem));
                primaryStorageSystemId = StorageSystemManager.GetStorageSystemId(storageSystem);

                if (primaryStorageSystemId == null)
                { 
                    PelnetiaLogger.LogError(string.Format(SDResources.STORAGESYSTEM_NOT_CONNECTED, storageSystem));
                    throw new PelnetiaException(string.Format(SDResources.STORAGESYSTEM_NOT_CONNECTED, storageSystem));
                }

                // An empty or null volume list is only logged here; later, StorageVolume returns
                // an empty string for it.
                primaryStorageVolumes = sdDiskObjGraph.GetStorageVolumeList();
                if (primaryStorageVolumes != null && primaryStorageVolumes.Count() > 0)
                {
                    PelnetiaLogger.LogTrace(String.Format("primaryStorageVolume: {0}", primaryStorageVolumes.Aggregate((vol, volappend) => vol + ", " + volappend)));
                }
                else
                {
                    PelnetiaLogger.LogTrace("primaryStorageVolume is empty.");
                }

                // Shared and CSV disks require an owner node; for other disks an empty owner is
                // accepted and copied as is.
                if (IsShared || IsCSV)
                {
                    if (String.IsNullOrEmpty(sdFileSystem.ClusterResourceOwnerNode))
                    {
                        String msg = String.Format(SDResources.CLUSTERRESOURCEOWNERNODE_EMPTY, ResourceName);
                        PelnetiaLogger.LogError(msg);
                        throw new PelnetiaException(msg);
                    }
                }
                ClusterResourceOwnerNode = sdFileSystem.ClusterResourceOwnerNode;
                if(!(String.IsNullOrEmpty(ClusterResourceOwnerNode)))
                    PelnetiaLogger.LogTrace(String.Format("ClusterResourceOwnerNode = '{0}'", ClusterResourceOwnerNode));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Needs ValidateResource first for primaryStorageSystemId, primaryStorageVolumes and
        /// storageSystemLUN, and needs Resource and SnapLocator set. It sets IsSecondaryRestore
        /// and, for ONTAP 8.0.3 or later, the vserver and destination fields.
        /// </summary>
        public void CheckForSecondaryRestore()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SDStorageResource primaryResource = Resource;

                PelnetiaLogger.LogTrace(String.Format("primaryResource {0}", primaryResource.ResourceName));

                // The locator starts with the snapshot's system, volume, name and version; on the
                // ONTAP 8.0.3 path SourceVserverName is later replaced by the name the vserver
                // service returns.
                SnapMirrorSnapshotLocator = new SnapMirrorRestoreSnapshotLocator()
                {
                    SourceVserverName = SnapLocator.StorageSystemName,
                    SourceVolumeName = SnapLocator.StorageVolumeName,
                    SnapshotName = SnapLocator.SnapshotName,
                    VersionUuid = SnapLocator.VersionUuid,
                };

                SMCoreContracts.SDStorageSystemId secondaryStorageSystemId = null;
                // The source system is resolved only when a name is present; a name that is given
                // but not connected stops the restore.
                if ((SnapMirrorSnapshotLocator != null) && (!string.IsNullOrEmpty(SnapMirrorSnapshotLocator.SourceVserverName)))
                {
                    PelnetiaLogger.LogTrace(String.Format("Getting seconday storage system id ({0})...", SnapMirrorSnapshotLocator.SourceVserverName));
                    secondaryStorageSystemId = StorageSystemManager.GetStorageSystemId(SnapMirrorSnapshotLocator.SourceVserverName);
                    if (secondaryStorageSystemId == null)
                    {
                        throw new PelnetiaException(string.Format(SDResources.STORAGESYSTEM_NOT_CONNECTED, SnapMirrorSnapshotLocator.SourceVserverName));
                    }
                }

                if (SnapMirrorSnapshotLocator != null)
                {
                    PelnetiaLogger.LogTrace(String.Format("snapMirrorSnapshotSLocator.SourceStorageVolumeName: {0}", SnapMirrorSnapshotLocator.SourceVolumeName));
                }
              
                // The restore is secondary when both ids are known and differ, or when the source
                // volume name is given and matches no primary volume. The name check is
                // case-sensitive; for example primary ["vol1"] with source "vol1_mirror" counts as
                // secondary.
                if (((primaryStorageSystemId != null) && (secondaryStorageSystemId != null) && (!primaryStorageSystemId.Equals(secondaryStorageSystemId)))
                   || ((primaryStorageVolumes != null) && (SnapMirrorSnapshotLocator != null) && (!String.IsNullOrEmpty(SnapMirrorSnapshotLocator.SourceVolumeName))
                   && (primaryStorageVolumes.Select(vol => vol).Where(vol => (String.Compare(vol, SnapMirrorSnapshotLocator.SourceVolumeName) == 0)).Count() == 0)))
                {
                    PelnetiaLogger.LogTrace(String.Format("Restore from secondary snapshot"));
                    IsSecondaryRestore = true;

                    // Check for ONTAP version is 8.0.3 or later
                    if (StorageSystemManager.IsStorageSystemONTAP803OrLater(secondaryStorageSystemId))
                    {
                        IsStorageSystemONTAP803OrLater = true;

                        // Asks the vserver service about the primary system; a null, failed, empty
                        // or unnamed reply aborts the restore.
                        GetVserverInfoRequest destVsreverInfoRequest = new GetVserverInfoRequest(primaryStorageSystemId.Identity);
                        GetVserverInfoResponse destVserverInfoResponse = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(destVsreverInfoRequest);
                        if ((destVserverInfoResponse == null) || (destVserverInfoResponse.Result == null) || destVserverInfoResponse.Result.SDError != SDError.OK || destVserverInfoResponse.VserverInfo == null || destVserverInfoResponse.VserverInfo.Count <= 0 || (destVserverInfoResponse.VserverInfo[0] == null) || string.IsNullOrEmpty(destVserverInfoResponse.VserverInfo[0].VserverName))
                        {
                            PelnetiaLogger.LogTrace(SDResources.COULD_NOT_DETERMINE_VSERVER_INFO);
                            throw new PelnetiaException(SDResources.COULD_NOT_DETERMINE_VSERVER_INFO);
                        }

                        PelnetiaLogger.LogTrace(string.Format("Primary Vserver name : {0}", destVserverInfoResponse.VserverInfo[0].VserverName));
                        // The SnapMirror destination is the primary vserver and the first primary
                        // volume, so the volume list must not be empty here.
                        SnapMirrorSnapshotLocator.DestinationVserverName = destVserverInfoResponse.VserverInfo[0].VserverName;
                        SnapMirrorSnapshotLocator.DestinationVolumeName = primaryStorageVolumes.First();
                      
                        // The secondary vserver gets the same lookup, with the same rules for an
                        // unusable reply.
                        GetVserverInfoRequest snapMirorVsreverInfoRequest = new GetVserverInfoRequest(SnapMirrorSnapshotLocator.SourceVserverName);
                        GetVserverInfoResponse snapMirrorVserverInfoResponse = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(snapMirorVsreverInfoRequest);
                        if ((snapMirrorVserverInfoResponse == null) || (snapMirrorVserverInfoResponse.Result == null) || snapMirrorVserverInfoResponse.Result.SDError != SDError.OK || snapMirrorVserverInfoResponse.VserverInfo == null || snapMirrorVserverInfoResponse.VserverInfo.Count <= 0 || (snapMirrorVserverInfoResponse.VserverInfo[0] == null) || string.IsNullOrEmpty(snapMirrorVserverInfoResponse.VserverInfo[0].VserverName))
                        {
                            PelnetiaLogger.LogTrace(SDResources.COULD_NOT_DETERMINE_VSERVER_INFO);
                            throw new PelnetiaException(SDResources.COULD_NOT_DETERMINE_VSERVER_INFO);
                        }

                        PelnetiaLogger.LogTrace(string.Format("Secondary Vserver name : {0}", snapMirrorVserverInfoResponse.VserverInfo[0].VserverName));
                        SnapMirrorSnapshotLocator.SourceVserverName = snapMirrorVserverInfoResponse.VserverInfo[0].VserverName;
                        // Compares the volume root with the full resource name, ignoring case, to
                        // tell a whole-volume restore from a restore of a file inside it.
                        string driveLetterOrMountPoint = PathUtils.GetVolumePathName(primaryResource.ResourceName);

                        if (!string.IsNullOrEmpty(driveLetterOrMountPoint) && string.Compare(driveLetterOrMountPoint, primaryResource.ResourceName, true) == 0)
                        {
                            // Case 1: Restoring the whole LUN, restore it.
                            PelnetiaLogger.LogTrace("Restore the whole LUN.");
                            // Skips past "/vol/" and the volume name; for "/vol/vol1/qt/lun1" the
                            // search starts at index 5 and finds the slash at 9, so
                            // DestinationPath becomes "/qt/lun1".
                            int i = storageSystemLUN.LunPath.IndexOf("/", "/vol/".Length);
                            DestinationPath = storageSystemLUN.LunPath.Substring(i);
                            PelnetiaLogger.LogTrace(String.Format("destinationPath: {0}", DestinationPath));
                        }
                        else if (!string.IsNullOrEmpty(driveLetterOrMountPoint))
                        {
                            // Case 2: Restoring file/folder inside the LUN, will do it by mount and file copy operations.
                        }
                        else
                        {
                            // Case 3: Unable to get drive letter/mount point.
                            PelnetiaLogger.LogTrace(string.Format("Failed to get drive letter/mount point from {0}", primaryResource.ResourceName));
                        }
                    }
                    else
                    {
                        // Older ONTAP leaves DestinationPath and the destination fields unset;
                        // IsDismountVolume then returns false for this secondary restore.
                        IsStorageSystemONTAP803OrLater = false;
                        PelnetiaLogger.LogTrace(String.Format("Mount and file-copy method will be used to restore resource: {0}", primaryResource.ResourceName));
                    }
                    // Returns early so that the primary-restore reset below does not undo
                    // IsSecondaryRestore.
                    return;
                }
                // Reached when the ids match or are unknown and the source volume is among the
                // primary volumes, or no source volume name is given.
                IsSecondaryRestore = false;
                PelnetiaLogger.LogTrace(String.Format("Restore from primary snapshot"));
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion
    }
}
