/*
 * Clones the snapshots that PrepareForCloning collected, first for full backups and then, if
 * present, for log backups. It reads the maps stored under "Full Backup" or "Log Backup" joined to
 * the RESOURCES_TOMOUNT and STORAGEFOOTPRINT_CLONE names. For every snapshot, performClone puts
 * that snapshot's inputs under shared context keys, may run the CanCloneVirtualResource check, and
 * runs CloneStorage. It then appends the resulting clone to "CloneResources", runs VirtualClone
 * when it applies, and releases the clone lock if the check ran. All mappings of one backup type
 * are merged into one SmClone, and any failing snapshot ends the activity with -1.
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
    class CloneStorageAndVirtualResource : SmBaseActivity
    {
        public CloneStorageAndVirtualResource()
        {
            Name = "Cloning Resources";
        }
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            SmClone data = new SmClone();
            SmClone logs = new SmClone();

            // Holds the merged data clone and, if log backups exist, the merged log clone, in that
            // order.
            List<SmClone> smClones = new List<SmClone>();
            try
            {
                LogUtility.WriteLog("CloneStorageAndVirtualResource Begin");
                Dictionary<string, List<CloneResource>> fullBackupMap =
                    workflowContext.Get<Dictionary<string, List<CloneResource>>>("Full Backup" +
                                                                          WorkflowContextParamName.RESOURCES_TOMOUNT);
                Dictionary<string, List<SDStorageFootprint>> fullBackupStorageFootPrintMap =
                    workflowContext.Get<Dictionary<string, List<SDStorageFootprint>>>("Full Backup" +
                                                                               WorkflowContextParamName.
                                                                                   STORAGEFOOTPRINT_CLONE);
                LogUtility.WriteLog("Cloning data backups");
                data = performClone(fullBackupMap, fullBackupStorageFootPrintMap,workflowContext, request);
                smClones.Add(data);
                // Log maps exist only when PrepareForCloning found at least one log backup, so
                // this pass is skipped otherwise.
                if (workflowContext.Contains("Log Backup" + WorkflowContextParamName.RESOURCES_TOMOUNT))
                {
                    LogUtility.WriteLog("Cloning log backups");
                    Dictionary<string, List<CloneResource>> logBackupMap =
                        workflowContext.Get<Dictionary<string, List<CloneResource>>>("Log Backup" +
                                                                              WorkflowContextParamName.
                                                                                  RESOURCES_TOMOUNT);
                    Dictionary<string, List<SDStorageFootprint>> logBackupStorageFootPrintMap =
                        workflowContext.Get<Dictionary<string, List<SDStorageFootprint>>>("Log Backup" +
                                                                                   WorkflowContextParamName.
                                                                                       STORAGEFOOTPRINT_CLONE);
                    logs = performClone(logBackupMap, logBackupStorageFootPrintMap, workflowContext, request);
                    // Only the log clone gets IsLogBackup set to true; the data clone keeps its
                    // default.
                    logs.IsLogBackup = true;
                    smClones.Add(logs);
                }
                // This replaces the per-snapshot list that performClone kept under the same key
                // with the one or two merged clones.
                workflowContext.Set("CloneResources", smClones); 
                            
            }
            catch (Exception e)
            {
                // Failures from performClone arrive here wrapped, so the message reads "Failed to
                // clone resources, error is ..." followed by the original text.
                LogUtility.WriteLog(eLogLevel.Error, "Exception in CloneVirtualandStorageResource " + e.Message);
                LogUtility.WriteLog(eLogLevel.Error, "STACKTRACE " + e.StackTrace + " Inner exception " + e.InnerException);
                result.Set(-1, e.Message);
            }
            finally
            {
                LogUtility.WriteLog("CloneStorageAndVirtualResource End");
            }
            return result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Runs the per-snapshot steps for one backup type and returns a clone whose mapping list
        /// concatenates every snapshot's mappings, in dictionary enumeration order. The steps talk
        /// only through the shared workflow context, so the order below matters. CloneStorage reads
        /// the three keys set at the top of the loop and writes CLONE, and CLONE is then read back
        /// twice.
        /// </summary>
        SmClone performClone(Dictionary<string, List<CloneResource>> backupMap, Dictionary<string,List<SDStorageFootprint>> storageFootPrintMap, SmWorkflowContext workflowContext, SmRequest request)
        {
            SmClone finalClone = new SmClone();
            List<SmClone> cloneResources = new List<SmClone>();
            try
            {
                LogUtility.WriteLog("PerformClone Entry");

                // Each entry maps a snapshot name to the resources of that snapshot that are to be
                // mounted and cloned.
                foreach (var backupData in backupMap)
                {
                    bool cloneLockAcquired = false;
                    try
                    {
                        cloneLockAcquired = false;
                        SMResult result = new SMResult();
                        CloneStorage cloneActivity = new CloneStorage(backupData.Key);
                        VirtualClone virtualCloneActivity = new VirtualClone();
                        CanCloneVirtualResource canVirtualCloneActivity = new CanCloneVirtualResource();
                        // These three keys are the inputs CloneStorage reads. They are overwritten
                        // on each pass, so CloneStorage sees only the current snapshot.
                        workflowContext.Set(WorkflowContextParamName.SNAPSHOT_RESOURCES_TO_CLONE, backupData.Value);
                        workflowContext.Set(WorkflowContextParamName.SNAPSHOT_TO_CLONE, backupData.Key);
                        workflowContext.Set(WorkflowContextParamName.STORAGE_FOOTPRINT_CLONE, storageFootPrintMap);

                        LogUtility.WriteLog("Generating can clone request ");
                        // Built from the same footprint map, so the check sees this snapshot's
                        // source footprints. Job, user context and request ID are copied from the
                        // outer request, with ID 0 when there is no job.
                        SmCreateCloneRequest canCloneRequest = GetCanCloneRequest(backupData.Value, backupData.Key, storageFootPrintMap);
                        canCloneRequest.Job = request.Job;
                        canCloneRequest.UserOperationContext = request.UserOperationContext;
                        canCloneRequest.RequestID = (request.Job == null) ? 0 : request.Job.Id;

                        if (canVirtualCloneActivity.CanExecute(workflowContext, canCloneRequest))
                        {
                            LogUtility.WriteLog("Checking if virtual resource can be cloned");
                            // Marked before the check runs, so the finally block releases the lock
                            // even when the check fails or throws.
                            cloneLockAcquired = true;
                            result = CloneHelper.ExecuteActivity(workflowContext, canVirtualCloneActivity, canCloneRequest);
                            // A null result is only logged and cloning continues; a nonzero error
                            // code aborts this snapshot.
                            if (result == null)
                            {
                                LogUtility.WriteLog(eLogLevel.Error, "Failed to invoke CanClone Virtual resource API");
                                //ok to fall through
                            }
                            else if (result._errorCode != 0)
                            {
                                LogUtility.WriteLog(eLogLevel.Error, "CanClone Virtual resource clone failed");
                                throw new Exception(result._message);
                            }
                        }
                        

                        LogUtility.WriteLog("Performing storage clone");
                        // The storage clone runs with the outer request, not the can-clone request
                        // built above.
                        result = CloneHelper.ExecuteActivity(workflowContext, cloneActivity, request);
                        if (result._errorCode != 0)
                        {
                            LogUtility.WriteLog("Storage cloning failed");
                            throw new Exception(result._message);
                        }
                        // During the log pass this key still holds the clones added in the data
                        // pass, because Execute replaces it only after both passes. The list
                        // therefore keeps growing across both passes.
                        if (workflowContext.Contains("CloneResources"))
                        {
                            LogUtility.WriteLog("context contains CLONE_RESOURCES");
                            cloneResources = workflowContext.Get<List<SMCoreContracts.SmClone>>("CloneResources");
                            LogUtility.WriteLog("clone resources are " + cloneResources);
                        }

                        SMCoreContracts.SmClone clone = workflowContext.Get<SMCoreContracts.SmClone>(WorkflowContextParamName.CLONE);
                        LogUtility.WriteLog("Clone details are " + clone);

                        if (clone != null)
                        {
                            cloneResources.Add(clone);
                        }

                        // The updated list is written back before the virtual step, which receives
                        // the same context.
                        workflowContext.Set("CloneResources", cloneResources);

                        if (virtualCloneActivity.CanExecute(workflowContext, request))
                        {
                            LogUtility.WriteLog("Calling virtual resource clone");
                            result = CloneHelper.ExecuteActivity(workflowContext, virtualCloneActivity, request);
                            if (result._errorCode != 0)
                            {
                                LogUtility.WriteLog(eLogLevel.Error, "Virtual resource clone failed");
                                throw new Exception(result._message);
                            }
                        }


                        // Read again after the virtual step instead of reusing the clone above, so
                        // the merged mappings are whatever is stored under CLONE at this point.
                        SMCoreContracts.SmClone storageClone = workflowContext.Get<SMCoreContracts.SmClone>(WorkflowContextParamName.CLONE);
                        finalClone.CloneComponents.CloneComponentMapping.AddRange(storageClone.CloneComponents.CloneComponentMapping);
                    }
                    finally
                    {
                        // Runs whether the snapshot succeeded or threw, and the release call's own
                        // result is not checked.
                        if (cloneLockAcquired)
                        {
                            LogUtility.WriteLog("Call VSC unlock ");
                            CloneHelper.ExecuteActivity(workflowContext, new ReleaseCloneLock(), request);
                        }
                    }
                }
                
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Exception in PerformClone " + e.Message);
                LogUtility.WriteLog(eLogLevel.Error, "STACKTRACE" + e.StackTrace + " inner exception " + e.InnerException);
                // The first failing snapshot stops the loop, so later snapshots are not cloned.
                // The failing snapshot's lock release has already run in the inner finally.
                throw new Exception("Failed to clone resources, error is " + e.Message);
            }
            finally
            {
                LogUtility.WriteLog("PerformClone exit");
            }
            return finalClone;
        }

        /// <summary>
        /// Creates clone request for checking if a clone is possible for this snapshot
        /// This would be mostly for checking vm's are intact going ahead with cloning them
        /// </summary>
        /// <param name="cloneResources"></param>
        /// <param name="snapshot"></param>
        /// <param name="storageFootPrintMap"></param>
        /// <returns></returns>
        private SmCreateCloneRequest GetCanCloneRequest(List<CloneResource> cloneResources, string snapshot, Dictionary<string, List<SDStorageFootprint>> storageFootPrintMap)
        {
            SmCreateCloneRequest cloneRequest = new SmCreateCloneRequest();

            try
            {
                LogUtility.WriteLog("Creating can clone request");
                cloneRequest.Clones = new List<SMCoreContracts.SmClone>();

                SmClone clone = new SmClone();
                List<SDStorageFootprint> storageFootPrintResults;
                string key;

                // The key is the snapshot name, "_" and the resource name, the same form
                // PrepareForCloning used: snapshot "s1" with resource "lunA" gives "s1_lunA". Keys
                // missing from the map are skipped silently.
                foreach (CloneResource resource in cloneResources)
                {
                    storageFootPrintResults = new List<SDStorageFootprint>();
                    key = snapshot + "_" + resource.Resource.ResourceName;
                    LogUtility.WriteLog("Checking key " + key);
                    if(storageFootPrintMap.TryGetValue(key, out storageFootPrintResults))
                    {
                        LogUtility.WriteLog("Found key");
                        // Every footprint under the key becomes a mapping with only the source
                        // side filled. Unlike CloneStorage, this code does not drop repeated host
                        // resources.
                        foreach (SDStorageFootprint footprint in storageFootPrintResults)
                        {
                            LogUtility.WriteLog("Adding source storage foot print");
                            SmCloneComponentMapping map = new SmCloneComponentMapping();
                            map.SnapshotName = snapshot;
                            map.sourcestorageFootPrint = new SDStorageFootprint();
                            map.clonestorageFootPrint = new SDStorageFootprint();

                            map.sourcestorageFootPrint = footprint;
                            clone.CloneComponents.CloneComponentMapping.Add(map);
                        }

                   }
                }
                // All mappings go into a single SmClone, which is what
                // CanCloneVirtualResource.CanExecute inspects as Clones[0].
                cloneRequest.Clones = new List<SmClone>();
                cloneRequest.Clones.Add(clone);
            }
            catch (Exception)
            {
                // An exception is only logged and the partly built request is returned. If Clones
                // is still the empty list from above, CanExecute returns false and the check is
                // skipped.
                LogUtility.WriteLog("Failed to create clone request ");
            }
            return cloneRequest;
        }
    }
}
