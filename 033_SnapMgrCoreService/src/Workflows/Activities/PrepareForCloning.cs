/*
 * Turns the backups in a clone request into the lookup maps that the cloning steps consume.
 * Execute splits the backups by PrimaryBackup.BackupType into full and log groups and hands each
 * group to PrepareBackupsForCloning. That method walks every snapshot's storage footprint and
 * stores two maps under the backup type joined to RESOURCES_TOMOUNT and STORAGEFOOTPRINT_CLONE.
 * CloneStorageAndVirtualResource reads them back with the same "Full Backup" and "Log Backup"
 * prefixes, so those strings must match on both sides. Full maps are always stored, even when
 * empty; log maps only when a log backup exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities
{
    /// <summary>
    /// Prepares for cloning of resources
    /// </summary>
    class PrepareForCloning : SmBaseActivity
    {
        public PrepareForCloning()
        {
            Name = "Prepare for Cloning";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("PrepareClone - Begin");
                // A request that is not an SmCreateCloneRequest becomes null here, throws at the
                // first loop, and the catch reports it as -1.
                SmCreateCloneRequest cloneRequest = request as SmCreateCloneRequest;
                
                SANMountInfo mountInfo = null;
                if (workflowContext.Contains("CloneMountInfo"))
                {
                    LogUtility.WriteLog("Found clone info in workflow context");
                    mountInfo = workflowContext.Get<SANMountInfo>("CloneMountInfo");
                }

                // Verify-backup requests switch off the clone license check in the shared context
                // before any map is built.
                if(request is SmVerifyBackupRequest)
                {
                    workflowContext.SetIgnoreCloneLicense(true);
                }
                List<SmBackupInfo> fullbackupsToClone = new List<SmBackupInfo>();
                List<SmBackupInfo> logBackupsToClone = new List<SmBackupInfo>();
                
                foreach (SmBackupInfo backUpInfo in cloneRequest.Backups)
                {
                    // This is an exact, case-sensitive match, and a backup whose type is neither
                    // string lands in neither group.
                    if (backUpInfo.PrimaryBackup.BackupType.Equals("Full Backup"))
                    {
                        LogUtility.WriteLog("PrepareClone - adding full backup...");
                        fullbackupsToClone.Add(backUpInfo);
                    }
                }
                LogUtility.WriteLog("PrepareClone - cloning full backup...");
                // Runs even with no full backups and then stores empty maps, so the "Full Backup"
                // keys always exist for the later Get calls.
                PrepareBackupsForCloning(fullbackupsToClone, mountInfo, "Full Backup", workflowContext);

                foreach (SmBackupInfo backupInfo in cloneRequest.Backups)
                {
                    if (backupInfo.PrimaryBackup.BackupType.Equals("Log Backup"))
                    {
                        LogUtility.WriteLog("PrepareClone - adding log backup...");
                        logBackupsToClone.Add(backupInfo);
                    }
                }
                // Without log backups no "Log Backup" keys are set, and that absence is what the
                // cloning step tests with Contains.
                if (logBackupsToClone.Count > 0)
                {
                    LogUtility.WriteLog("PrepareClone - cloning log backup...");
                    PrepareBackupsForCloning(logBackupsToClone, mountInfo, "Log Backup", workflowContext);
                }
            }
            catch (Exception e)
            {
                // Any failure, including one passed up from PrepareBackupsForCloning, is reported
                // as -1 with the exception message.
                result._errorCode = -1;
                result._message = e.Message;
                LogUtility.WriteLog(eLogLevel.Error, "Trace: " + e.StackTrace);
                LogUtility.WriteLog(result._message);
            }
            finally
            {
                LogUtility.WriteLog("PrepareClone - End");
            }
            return result;
        }

        /// <summary>
        /// Builds two maps for one backup type. resourcesToMount is keyed by snapshot name and
        /// lists each storage resource of that snapshot once. storageFootprintsMap is keyed by
        /// snapshot name, "_" and storage resource name, and lists the footprints touching that
        /// resource. Example: snapshot "s1" whose footprint has storage resources "lunA" and "lunB"
        /// gives resourcesToMount["s1"] = [lunA, lunB], and "s1_lunA" and "s1_lunB" each hold that
        /// footprint.
        /// </summary>
        private void PrepareBackupsForCloning(List<SmBackupInfo> backupsToClone, SANMountInfo mountInfo, string backupType, SmWorkflowContext workflowContext)
        {
            try
            {
                Dictionary<string, List<CloneResource>> resourcesToMount = new Dictionary<string, List<CloneResource>>();
                Dictionary<string, List<SDStorageFootprint>> storageFootprintsMap = new Dictionary<string, List<SDStorageFootprint>>();

                List<CloneResource> resources;
                foreach (SmBackupInfo backUpInfo in backupsToClone)
                {
                    foreach (SmBackupComponentInfo backupComponent in backUpInfo.PrimaryBackup.BackupComponents)
                    {
                        foreach (SmSnapshotInfo snapshotInfo in backupComponent.SmSnapshots)
                        {
                            string snapshotToClone = snapshotInfo.SnapshotLocator.SnapshotName;
                            LogUtility.WriteLog("Snapshot " + snapshotToClone);
                            SDStorageFootprint footPrint = snapshotInfo.SnapshotLocator.StorageFootprint;
                            //for each storage footprint in every resource we will get a clone mapping
                            //so add data
                            //very important to understand all subsequent activities use this blob to create storagefootprints
                            foreach (SDStorageResource storageResource in footPrint.StorageSystemResources)
                            {
                                LogUtility.WriteLog("Storage resources is " + storageResource.ResourceName);
                                // The list is created on a snapshot's first storage resource, and
                                // later resources of the same snapshot reuse it through the out
                                // variable.
                                if (resourcesToMount.TryGetValue(snapshotToClone, out resources) == false)
                                {
                                    LogUtility.WriteLog("Preparing storage resources for " + snapshotToClone);
                                    resources = new List<CloneResource>();
                                    resourcesToMount.Add(snapshotToClone, resources);
                                }

                                //now storage resource contain everything we need to clone 
                                CloneResource cloneResource = new CloneResource();
                                cloneResource.Resource = storageResource;
                                
                                //prepare mount information also
                                if (footPrint.VirtualResource == null && footPrint.HostResource != null && footPrint.HostResource is SMCoreContracts.SDFilesystem)
                                {
                                    LogUtility.WriteLog("Adding mount info");
                                    SDFilesystem fs = footPrint.HostResource as SDFilesystem;
                                    LUNMountInfo mntInfo = new LUNMountInfo();
                                    mntInfo.ReSignatureDisk = true;
                                    mntInfo.PartitionStyle = fs.PartitionType;
                                    cloneResource.MountCloneInfo = mntInfo;
                                }
                                // Resource names are compared ignoring case and the first entry
                                // wins, so mount info on a later duplicate is dropped.
                                if (resources.Any<CloneResource>((res) => { return (string.Compare(res.Resource.ResourceName, cloneResource.Resource.ResourceName, true) == 0); }) == false)
                                {
                                    LogUtility.WriteLog("Adding storage resource in map " + cloneResource.Resource.ResourceName);
                                    resources.Add(cloneResource);
                                }


                                //now we have to put data for storagefootprint clone map. For each inpout resource 
                                //we can at most mount 1 volume but while cloning from source to clone we need this blob
                                string key = snapshotToClone + "_" + storageResource.ResourceName;
                                SnapMgrContracts.LogUtility.WriteLog("Checking key " + key + " in map");
                                List<SDStorageFootprint> footPrints;
                                // There is no duplicate check here, so a key reached more than
                                // once collects one footprint per occurrence. CloneStorage later
                                // skips repeated host resource names.
                                if (storageFootprintsMap.TryGetValue(key, out footPrints) == false)
                                {
                                    LogUtility.WriteLog("Entry not found " + key);
                                    footPrints = new List<SDStorageFootprint>();
                                    storageFootprintsMap.Add(key, footPrints);
                                }

                                footPrints.Add(footPrint);
                            }
                        }
                    }
                }

                // Set replaces any maps stored earlier for this backup type.
                workflowContext.Set(backupType + WorkflowContextParamName.RESOURCES_TOMOUNT, resourcesToMount);
                workflowContext.Set(backupType + WorkflowContextParamName.STORAGEFOOTPRINT_CLONE, storageFootprintsMap);
            }
            catch (Exception e)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Error, "Failed to mount storage " + e.Message);
                // Logged and passed up to Execute, which turns it into a -1 result.
                throw e;
            }
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
   }
}
