/*
 * Clones storage for a clone request. Execute separates the requested backups into full and log
 * backups by their BackupType text. It clones the full backups as one SmClone and, when present,
 * the log backups as a second SmClone flagged IsLogBackup. It stores the list under
 * "CloneResources" in the workflow context for later activities. CloneBackups groups each backup's
 * storage resources by snapshot name, mounts every snapshot through CloneHelper.MountAllSnapshots,
 * and pairs each mounted clone with its source storage footprint. Any exception ends Execute with
 * a -1 result, and the context is then left without "CloneResources".
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrCoreService.Workflows.Activities
{
    public class StorageCloningActivity : SnapMgrContracts.Workflow.SmActivity
    {
        public StorageCloningActivity()
        {
            this.Name = "Storage Resource Clone";
        }

        /// <summary>
        /// A request that is not an SmCreateCloneRequest leaves cloneRequest null, and reading its
        /// Backups throws into the catch below.
        /// </summary>
        public override SMCoreContracts.SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("StorageCloningActivity - Begin");
                SmCreateCloneRequest cloneRequest = request as SmCreateCloneRequest;

                SANMountInfo mountInfo = null;
                //From the workflow context, get clone info to find the state to mount the clone
                if (workflowContext.Contains("CloneMountInfo") == true)
                {
                    LogUtility.WriteLog("Found clone info in workflow context");
                    // Mount info is read only when the context holds "CloneMountInfo"; otherwise
                    // it stays null.
                    mountInfo = workflowContext.Get<SANMountInfo>("CloneMountInfo");
                }

                //Seperate full backup and log backups
                List<SmBackupInfo> fullbackupsToClone = new List<SmBackupInfo>();
                // Collected in a second pass over the same backups once the full-backup clone is
                // done.
                List<SmBackupInfo> logbackupsToClone = new List<SmBackupInfo>();
                foreach(var backup in cloneRequest.Backups)
                {
                    // Only the exact, case-sensitive text "Full Backup" matches; backups of other
                    // types are not cloned by this activity.
                    if (backup.PrimaryBackup.BackupType.Equals("Full Backup"))
                    {
                        LogUtility.WriteLog("StorageCloningActivity - adding full backup...");
                        fullbackupsToClone.Add(backup);
                    }
                }

                //Clone all the full backups
                LogUtility.WriteLog("StorageCloningActivity - cloning full backup...");
                // Called even when no full backups were found, which gives an SmClone with no
                // component mappings.
                SmClone smclone = CloneBackups(fullbackupsToClone, mountInfo, cloneRequest, workflowContext);

                List<SmClone> cloneResources = new List<SmClone>();
                // The full-backup clone is always the first entry in the list.
                cloneResources.Add(smclone);

                //Clone and mount log backup
                foreach (var backup in cloneRequest.Backups)
                {
                    // Only the exact text "Log Backup" counts as a log backup.
                    if (backup.PrimaryBackup.BackupType.Equals("Log Backup"))
                    {
                        LogUtility.WriteLog("StorageCloningActivity - adding log backup...");
                        logbackupsToClone.Add(backup);
                    }
                }

                // The second clone is made only when log backups exist, so the list holds one or
                // two entries.
                if (logbackupsToClone.Count > 0)
                {
                    LogUtility.WriteLog("StorageCloningActivity - cloning log backup...");
                    SmClone smClonelog = CloneBackups(logbackupsToClone, mountInfo, cloneRequest, workflowContext);
                    smClonelog.IsLogBackup = true;
                    cloneResources.Add(smClonelog);
                }

                // Written only on success; later activities read the clones from this key.
                workflowContext.Set("CloneResources", cloneResources);
            }
            catch (Exception ex)
            {
                // Exceptions, including mount failures rethrown by CloneBackups, are logged and
                // reported as code -1 with the exception message.
                result.Set(-1, ex.Message);
                LogUtility.WriteLog("Trace: " + ex.StackTrace);
                LogUtility.WriteLog(result._message);
            }
            finally
            {
                LogUtility.WriteLog("StorageCloningActivity - End");
            }
            return result;
        }

        /// <summary>
        /// To abort the operation
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Mount the snapshots of the given backups and build the clone component mappings
        /// </summary>
        /// <param name="backupsToClone">Backups to clone</param>
        /// <param name="mountInfo">Clone mount info</param>
        /// <param name="request"></param>
        /// <param name="workflowContext"></param>
        /// <returns></returns>
        private SmClone CloneBackups(List<SmBackupInfo> backupsToClone, SANMountInfo mountInfo, SmRequest request, SmWorkflowContext workflowContext)
        {
            // Filled with one component mapping per mounted snapshot resource and returned to
            // Execute.
            SmClone cloneResource = new SmClone();
            try
            {
                //maintain Snapshot and their component mapping
                Dictionary<string, List<CloneResource>> snapshotStorageMap = new Dictionary<string, List<CloneResource>>();

                //maintain source storage footprints for the cloned snapshots
                Dictionary<string, SDStorageFootprint> sourceStorageResources = new Dictionary<string, SDStorageFootprint>();

                //Iterate thru backups and add its snapshot storage footprint to map
                foreach (var backupInfo in backupsToClone)
                {
                    // Every snapshot of every component of each backup's primary backup is
                    // visited; several backups may share a snapshot name and so add to the same
                    // list.
                    foreach (var component in backupInfo.PrimaryBackup.BackupComponents)
                    {
                        foreach (var snapinfo in component.SmSnapshots)
                        {
                            // The snapshot name is the map key, so snapshots with equal names from
                            // different backups are merged into one entry.
                            string snapshot = snapinfo.SnapshotLocator.SnapshotName;
                            LogUtility.WriteLog("Snapshot " + snapshot);
                            List<CloneResource> cloneResources;
                            if (snapshotStorageMap.TryGetValue(snapshot, out cloneResources) == false)
                            {
                                LogUtility.WriteLog("Preparing storage resources for " + snapshot);
                                cloneResources = new List<CloneResource>();
                                snapshotStorageMap.Add(snapshot, cloneResources);
                            }
                            SDStorageFootprint storageFootprint = snapinfo.SnapshotLocator.StorageFootprint;
                            foreach (var storageResource in storageFootprint.StorageSystemResources)
                            {
                                LogUtility.WriteLog("Storage resources is " + storageResource.ResourceName);
                                CloneResource resource = new CloneResource();
                                resource.Resource = storageResource;

                                // LUN mount details are added only for a footprint that has no
                                // virtual resource and whose host resource is an SDFilesystem. In
                                // that case the disk is re-signatured and the file system's
                                // partition type is used.
                                if (storageFootprint.VirtualResource == null && storageFootprint.HostResource != null && storageFootprint.HostResource is SDFilesystem)
                                {
                                    LogUtility.WriteLog("Adding mount info");
                                    SDFilesystem fs = storageFootprint.HostResource as SDFilesystem;
                                    LUNMountInfo cInfo = new LUNMountInfo();
                                    cInfo.ReSignatureDisk = true;
                                    cInfo.PartitionStyle = fs.PartitionType;
                                    resource.MountCloneInfo = cInfo;
                                }

                                //Add to list
                                if (cloneResources.Any(res => string.Compare(res.Resource.ResourceName, resource.Resource.ResourceName, true) == 0) == false)
                                {
                                    LogUtility.WriteLog("Adding storage resource in map " + resource.Resource.ResourceName);
                                    cloneResources.Add(resource);
                                    SDStorageFootprint footPrint;
                                    // The source footprint is stored under "snapshot_resource",
                                    // for example "snap1_volA". The mount results are matched back
                                    // to their source by the same key.
                                    if (!sourceStorageResources.TryGetValue(snapshot + "_" + storageResource.ResourceName, out footPrint))
                                    {
                                        sourceStorageResources.Add(snapshot + "_" + storageResource.ResourceName, storageFootprint);
                                    }
                                }
                            }
                        }
                    }
                }

                //Mount Snapshots
                List<MountResult> mountedSnapshot = CloneHelper.MountAllSnapshots(snapshotStorageMap, request, workflowContext);
                //Prepare Clone Components
                foreach (var snapResult in mountedSnapshot)
                {
                    SmCloneComponentMapping mapping = new SmCloneComponentMapping();
                    mapping.SnapshotName = snapResult.SnapshotName;
                    mapping.sourcestorageFootPrint = new SDStorageFootprint();
                    mapping.clonestorageFootPrint = new SDStorageFootprint();
                    SDStorageFootprint source;
                    // Rebuilds the "snapshot_resource" key from the mount result to find the
                    // source footprint recorded above.
                    if (sourceStorageResources.TryGetValue(snapResult.SnapshotName + "_" + snapResult.MountedResource.Source.ResourceName, out source))
                    {
                        mapping.sourcestorageFootPrint = source;
                    }
                    else
                    {
                        LogUtility.WriteLog("Failed to mount storage resource " + snapResult.MountedResource.Source.ResourceName);
                        // A mount result with no matching source footprint aborts the whole clone.
                        throw new Exception("Failed to mount storage resource " + snapResult.MountedResource.Source.ResourceName);
                    }
                    // The clone footprint holds only the mounted clone resource; its other members
                    // stay as newly constructed.
                    mapping.clonestorageFootPrint.StorageSystemResource = snapResult.MountedResource.Clone;
                    cloneResource.CloneComponents.CloneComponentMapping.Add(mapping);
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("Failed to mount storage " + ex.Message);
                // Logs and passes the exception on, so Execute turns it into a failed result.
                throw ex;
            }
            return cloneResource;
        }
    }
}
