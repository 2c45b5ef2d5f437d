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
    /// calls SDW to clone storage footprint
    /// result -> CloneComponentMappingList
    /// </summary>
    class CloneStorage : SmBaseActivity
    {
        /// <summary>
        /// The snapshot name is used only in the display name; the snapshot actually cloned is read
        /// from the workflow context.
        /// </summary>
        public CloneStorage(string snapshot)
        {
            Name = "Cloning snapshot " + snapshot;
        }
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            SmClone clone = new SmClone();

            try
            {
                LogUtility.WriteLog("CloneStorage Begin");
        
                //we have received input for the storage clone request
                List<CloneResource> snapshotResourcesToClone = workflowContext.Get<List<CloneResource>>(WorkflowContextParamName.SNAPSHOT_RESOURCES_TO_CLONE);
                string snapshot = workflowContext.Get<string>(WorkflowContextParamName.SNAPSHOT_TO_CLONE);
                Dictionary<string, List<SDStorageFootprint>> storageFootPrintMap = workflowContext.Get<Dictionary<string, List<SDStorageFootprint>>>(WorkflowContextParamName.STORAGE_FOOTPRINT_CLONE);
                
                LogUtility.WriteLog("Mounting snapshot " +  snapshot);
                // Mount results are matched back to footprints using the same "snapshot_resource"
                // key that PrepareForCloning builds.
                List<MountResult> mountResult = CloneHelper.Mount(snapshot, snapshotResourcesToClone, request, workflowContext); 

                List<SDStorageFootprint> storageFootPrintResults;
                string key;
                foreach (MountResult mounted in mountResult)
                {
                    storageFootPrintResults = new List<SDStorageFootprint>();
                    key = mounted.SnapshotName + "_" + mounted.MountedResource.Source.ResourceName;
                    LogUtility.WriteLog("Querying resourcs " + key);
                    // A mounted resource with no footprint entry aborts the whole clone, since no
                    // source-to-clone mapping can be built for it.
                    if (!storageFootPrintMap.TryGetValue(key, out storageFootPrintResults))
                    {
                        LogUtility.WriteLog("Can not find " + key + " in storagefoorprint map");
                        throw new Exception("Error in cloning, can not find metadata for snapshot " + snapshot);
                    }
                    else
                    {
                        //we can have multiple filesystems for the same source - happens for non simple disk cases
                        //we have results coming from a key in dictionary
                        //we will need only 1 clone for this 
                        //while cloning i.e. lun sync  for clone device we will need
                        //we can get every filesystem but that seemed cumberson
                        //we have avoided one more step by using the mounted.MountedResource.Clone to get the details from
                        //can be reused for other filesystems
                        HashSet<string> resourcesCloned = new HashSet<string>();

                        // For example, footprints for host resources A, A, B on one key give two
                        // mappings, A and B, and both point at the same mounted clone.
                        foreach (SDStorageFootprint footprint in storageFootPrintResults)
                        {
                            //this will happen if we get multiple footprints for the same resource
                            if (resourcesCloned.Contains(footprint.HostResource.ResourceName))
                            {
                                LogUtility.WriteLog("resource name " + footprint.HostResource.ResourceName + " already in mapping ");
                                continue;
                            }
                            LogUtility.WriteLog("Adding mapping for " + footprint.HostResource.ResourceName);
                            resourcesCloned.Add(footprint.HostResource.ResourceName);

                            SmCloneComponentMapping map = new SmCloneComponentMapping();
                            map.SnapshotName = mounted.SnapshotName;
                            map.sourcestorageFootPrint = new SDStorageFootprint();
                            map.clonestorageFootPrint = new SDStorageFootprint();

                            map.sourcestorageFootPrint = footprint;
                            LogUtility.WriteLog("Updating clone component mapping ");
                            map.clonestorageFootPrint.StorageSystemResource = mounted.MountedResource.Clone;
                            clone.CloneComponents.CloneComponentMapping.Add(map);

                        }
                    }

                }
                // Later steps read the clone from this key; if mounting fails, it keeps whatever
                // value an earlier snapshot stored.
                workflowContext.Set(WorkflowContextParamName.CLONE, clone);
            }
            catch (Exception e)
            {
                LogUtility.WriteLog("Exception in clone storage " + e.Message);
                LogUtility.WriteLog("STACKTRACE:" + e.StackTrace);
                result.Set(-1, e.Message);
            }
            finally
            {
                LogUtility.WriteLog("CloneStorage End");
            }
            return result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
