/*
 * Mounts and dismounts snapshot clones through SnapshotManagementServiceProvider. Mount splits one
 * snapshot's resources into NFS entries (storage system directories, rewritten as volumes) and SAN
 * entries, and mounts each group with MountResources. It then turns NFS results back into
 * directories, using a volume-name map that the two translate steps share. Mount settings come
 * from the workflow context keys "CLONE_NFS_MOUNT_INFO" and "CloneMountInfo", which
 * GetCloneHostInfoActivity stores, so that activity is expected to run earlier. When the result
 * count differs from the resource count, MountResources dismounts the returned clones and throws.
 * IsVirtualEnvironment detects virtual or RDM footprints, and ExecuteActivity runs an activity
 * inside a job sub-task.
 */
namespace SnapMgrCoreService.Workflows.Activities
{
    using SMCoreContracts;
    using SmJobsHelper;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapMgrContracts;
    using SnapMgrContracts.Workflow;
    using SnapMgrHelper;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Clone services helper class
    /// </summary>
    public static class CloneHelper
    {
        /// <summary>
        /// Invokes the core to un mount
        /// </summary>
        /// <param name="snapDriveStorageResources">Un mount request</param>
        /// <param name="request"></param>
        /// <returns></returns>
        public static DismountCloneResponse UnMount(List<CloneResource> snapDriveStorageResources, SmRequest request)
        {
            // Packs the given resources into a new list on a dismount request and carries over the
            // caller's user operation context.
            DismountCloneRequest dismountCloneRequest = new DismountCloneRequest();
            dismountCloneRequest.CloneResource = new List<CloneResource>();
            dismountCloneRequest.CloneResource.AddRange(snapDriveStorageResources);
            dismountCloneRequest.UserOperationContext = request.UserOperationContext;
            if (request != null && request.Job != null)
            {
                dismountCloneRequest.Job = new SmJob();
                dismountCloneRequest.Job = request.Job;
            }
            LogUtility.WriteLog("Invoking Dismount " + dismountCloneRequest.ToString());
            LogUtility.WriteLog(string.Format("Invoking Unmount Snapshot : {0}{1}", Environment.NewLine, SmSerializer.WriteObject(dismountCloneRequest)));
            SnapshotManagementServiceProvider mgmtService = new SnapshotManagementServiceProvider();
            // The response is returned unchecked: unlike MountResources, no error code is
            // inspected here, so callers must examine the result themselves.
            DismountCloneResponse response = mgmtService.DismountSnapshot(dismountCloneRequest);
            LogUtility.WriteLog("Completed Dismount " + response.ToString());
            LogUtility.WriteLog(string.Format("UnMount completed successfully : {0}{1}", Environment.NewLine, SmSerializer.WriteObject(response)));
            return response;
        }

        /// <summary>
        /// Mounts every snapshot in the map, keyed by snapshot name, in dictionary order and
        /// concatenates the results. Mount throws on any failure, so one failing snapshot aborts
        /// the rest. The results of snapshots already mounted are then neither returned nor
        /// dismounted here.
        /// </summary>
        public static List<MountResult> MountAllSnapshots(Dictionary<string, List<CloneResource>> resourcesToClone, SmRequest request, SmWorkflowContext workflowContext)
        {
            List<MountResult> mountResult = new List<MountResult>();
            foreach (var pair in resourcesToClone)
            {
                mountResult.AddRange(
                    Mount(pair.Key, pair.Value, request, workflowContext)
                );
            }

            return mountResult;
        }

        public static List<MountResult> Mount(string snapshot, List<CloneResource> resourcesToClone, SmRequest request, SmWorkflowContext workflowContext)
        {
            List<MountResult> mountResult = new List<MountResult>();
            // Maps volume name to the original storage system directory. TranslateResourcesToClone
            // fills it, and TranslateMountResult reads it to put the directory back as each NFS
            // result's source.
            Dictionary<string, SDStorageSystemDirectory> storageSystemDirectoryMapping = new Dictionary<string, SDStorageSystemDirectory>();
            try
            {
                // separate NFS and SAN LUNs
                List<CloneResource> nfsResources;
                List<CloneResource> sanResources;
                // Besides splitting the resources, this rewrites each NFS entry of the caller's
                // list in place, so that entry's Resource becomes the derived volume.
                TranslateResourcesToClone(resourcesToClone, storageSystemDirectoryMapping, out nfsResources, out sanResources);

                // The NFS and SAN groups are mounted by separate core calls, so a snapshot holding
                // both yields two mount requests, NFS first.
                if (nfsResources.Count > 0)
                {
                    NFSMountInfo mountInfo = null;
                    // NFS mount info is optional: without the context entry, a null MountCloneInfo
                    // is sent.
                    if (workflowContext.Contains("CLONE_NFS_MOUNT_INFO"))
                    {
                        LogUtility.WriteLog("Found nfs mount info");
                        mountInfo = workflowContext.Get<NFSMountInfo>("CLONE_NFS_MOUNT_INFO");
                    }

                    mountResult.AddRange(
                        TranslateMountResult(MountResources(snapshot, nfsResources, mountInfo, request), storageSystemDirectoryMapping)
                    );
                }

                if (sanResources.Count > 0)
                {
                    // SAN mount info is read without a Contains check, so the entry is expected to
                    // be present whenever SAN resources exist.
                    SANMountInfo sanMountInfo = workflowContext.Get<SANMountInfo>("CloneMountInfo");
                    mountResult.AddRange(
                        MountResources(snapshot, sanResources, sanMountInfo, request)
                    );
                }

                LogUtility.WriteLog("Completed Clone Snapshot");
            }
            catch (Exception ex)
            {
                // Any failure, including a partial-mount rollback, is logged with its stack trace
                // and rethrown as a new exception that carries only the message text.
                LogUtility.WriteLog(eLogLevel.Error, "mount snapshot failed " + ex.Message + " trace " + ex.StackTrace);
                throw new Exception("Mount operation failed with error " + ex.Message);
            }
            return mountResult;
        }

        public static List<MountResult> MountResources(string snapshot, List<CloneResource> resources, MountCloneInfo mountInfo, SmRequest request)
        {
            // Sends all resources of one group to the core in a single MountCloneRequest that
            // names the snapshot and carries the group's mount info.
            SnapshotLocator snapshotLocator = new SnapshotLocator()
            {
                SnapshotName = snapshot
            };

            MountCloneRequest mountCloneRequest = new MountCloneRequest()
            {
                Snapshot = snapshotLocator,
                MountCloneInfo = mountInfo,
                Resources = resources,
                UserOperationContext = request.UserOperationContext,
            };

            if (request != null && request.Job != null)
            {
                mountCloneRequest.Job = new SmJob();
                mountCloneRequest.Job = request.Job;
            }

            LogUtility.WriteLog(string.Format("Invoking Clone Snapshot : {0}{1}", Environment.NewLine, SmSerializer.WriteObject(mountCloneRequest)));
            SnapshotManagementServiceProvider mgmtService = new SnapshotManagementServiceProvider();
            MountCloneResponse response;
            response = mgmtService.MountSnapshot(mountCloneRequest);
            // A missing response, a missing result list or a nonzero SDError is fatal. The error
            // text comes from Result when there is one, else it is "no mount result".
            if (response == null || response.MountResults == null || response.Result.SDError != 0)
            {
                throw new Exception("Failed to mount storage resource, error is " + ((response != null && response.Result != null) ? response.Result.Message : "no mount result"));
            }
            else if(response.MountResults.Count != resources.Count)
            {
                response.MountResults.AddRange(response.MountResults); //add the partial mount info
                // When the result count differs from the requested count, the clone side of each
                // returned result is wrapped in a CloneResource so those clones can be dismounted
                // before failing. For example, with 3 resources sent and 2 results back, the 2
                // returned clones are dismounted.
                List<CloneResource> mounts = new List<CloneResource>();
                foreach (MountResult mountResult in response.MountResults)
                {
                    CloneResource cloneResource = new CloneResource();
                    cloneResource.Resource = mountResult.MountedResource.Clone;
                    mounts.Add(cloneResource);
                }
                // A dismount error is logged and swallowed, so the mount failure thrown below is
                // what the caller sees.
                try
                {
                    UnMount(mounts, request);
                }
                catch(Exception unmountex)
                {
                    LogUtility.WriteLog(eLogLevel.Error, "unmount failed ignoring this error " + unmountex.Message);
                }
                throw new Exception("Mount operation failed ");
            }
            
            LogUtility.WriteLog(string.Format("Mount completed successfully : {0}{1}", Environment.NewLine, SmSerializer.WriteObject(response)));

            // Each result is stamped with its snapshot name, so the results that MountAllSnapshots
            // concatenates can be told apart.
            foreach (var mountResult in response.MountResults)
            {
                mountResult.SnapshotName = snapshot;
            }
            return response.MountResults;
        }

        private static void TranslateResourcesToClone(
            List<CloneResource> resources, Dictionary<string, SDStorageSystemDirectory> storageSystemDirectoryMapping, 
            out List<CloneResource> nfsResources, out List<CloneResource> sanResources)
        {
            try
            {
                nfsResources = new List<CloneResource>();
                sanResources = new List<CloneResource>();

                // Entries whose Resource is not an SDStorageSystemDirectory go to the SAN list
                // unchanged. Each directory becomes a new SDStorageVolume of type SDStorageVolume
                // that keeps the directory's ResourceName.
                foreach (CloneResource resource in resources)
                {
                    SDStorageSystemDirectory storageSystemDirectory = resource.Resource as SDStorageSystemDirectory;
                    if (storageSystemDirectory == null)
                    {
                        sanResources.Add(resource);
                        continue;
                    }
                    
                    CloneResource cloneResource = new CloneResource();
                    string resourceName = storageSystemDirectory.ResourceName;
                    LogUtility.WriteLog("Resource name, is storage system directory " + resourceName);
                    SDStorageVolume volume = new SDStorageVolume();
                    volume.ResourceType = ResourceType.SDStorageVolume;
                    volume.ResourceName = resourceName;
                    // The volume name is the third slash-separated segment: "vs1:/vol/vol1/dir"
                    // splits into "vs1:", "vol", "vol1" and "dir", giving "vol1". That name is
                    // also written back to the directory's Volume so the map key matches. With two
                    // or fewer segments, the existing Volume.Name is kept.
                    string[] volumeArray = resourceName.Split("/".ToCharArray());
                    if (volumeArray != null && volumeArray.Count() > 2)
                    {
                        string volumeName = volumeArray.ElementAt(2);
                        LogUtility.WriteLog("Resource volume name: " + volumeArray.ElementAt(2));
                        volume.Name = volumeName;
                        volume.FullPath = resourceName;
                        storageSystemDirectory.Volume.Name = volumeName;
                    }
                    else
                    {
                        volume.Name = storageSystemDirectory.Volume.Name;
                        volume.FullPath = resourceName;
                    }

                    LogUtility.WriteLog("Add to dictionary - " + storageSystemDirectory.Volume.Name);
                    // Dictionary.Add throws on a repeated key, so two directories resolving to the
                    // same volume name fail the whole split.
                    storageSystemDirectoryMapping.Add(storageSystemDirectory.Volume.Name, storageSystemDirectory);
                    cloneResource.Resource = volume;
                    nfsResources.Add(cloneResource);
                    LogUtility.WriteLog("Passing volume " + volume.Name + " to clone API");
                    // The caller's entry is pointed at the volume too. nfsResources holds separate
                    // CloneResource wrappers around the same volume object.
                    resource.Resource = volume;
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, " Failed in TranslateResourcesToClone " + ex.Message);
                LogUtility.WriteLog("Trace: " + ex.StackTrace);
                throw ex;
            }
        }

        private static List<MountResult> TranslateMountResult(
            List<MountResult> mountResults, Dictionary<string, SDStorageSystemDirectory> storageSystemDirectoryMapping)
        {
            try
            {
                // Only results whose clone is an SDStorageVolume are rewritten; the others pass
                // through untouched.
                foreach (MountResult mountResult in mountResults)
                {
                    SDStorageVolume volume = mountResult.MountedResource.Clone as SDStorageVolume;
                    if (volume == null)
                    {
                        LogUtility.WriteLog("No changes to storage resource " + mountResult.MountedResource.Clone.Name);
                        continue;
                    }

                    LogUtility.WriteLog("storing volume as storage directory " + volume.Name);
                    //now build mount path, re-constructed volume is <vserver>:/vol/<volume>
                    SDStorageSystemDirectory storageSystemDirectory = new SDStorageSystemDirectory();
                    // The clone becomes a directory on the clone volume, named
                    // "<vserver>:/vol/<volume>", with the vserver also used as the storage system
                    // id. For example, Vserver "vs1" and volume "vol1_clone" give
                    // "vs1:/vol/vol1_clone".
                    storageSystemDirectory.Volume = volume;
                    storageSystemDirectory.ResourceType = ResourceType.SDStorageDir;
                    storageSystemDirectory.StorageSystemId = new SDStorageSystemId();
                    storageSystemDirectory.StorageSystemId.Name = volume.Vserver;
                    storageSystemDirectory.ResourceName = volume.Vserver + ":/vol/" + volume.Name;
                    mountResult.MountedResource.Clone = storageSystemDirectory;

                    // The source is cast directly, so a non-volume source throws
                    // InvalidCastException, which the catch logs and rethrows.
                    SDStorageVolume sourceVolume = (SDStorageVolume)mountResult.MountedResource.Source;
                    SDStorageSystemDirectory sourceSystemDirectory;
                    // The lookup uses the source volume name, which is the key
                    // TranslateResourcesToClone used. On a miss, the source stays a volume.
                    if (storageSystemDirectoryMapping.TryGetValue(sourceVolume.Name, out sourceSystemDirectory))
                    {
                        mountResult.MountedResource.Source = sourceSystemDirectory;
                        LogUtility.WriteLog("Found storage system directory, updated source - " + storageSystemDirectory.ResourceName);
                    }
                    else
                    {
                        LogUtility.WriteLog("Unable to find storage system directory, updated source - " + storageSystemDirectory.ResourceName);
                    }
                }
            }
            catch(Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Exception in TranslateMountResult " + ex.Message);                
                throw ex;
            }

            return mountResults;
        }

        public static void IsVirtualEnvironment(SmCreateCloneRequest cloneRequest, out bool isVirtual, out bool isRDM)
        {
            // Both flags start false and only ever become true, so one matching snapshot in any
            // component of any backup is enough. A VirtualResource sets isVirtual, and an
            // SDFilesystem host with IsRawDeviceMapping true sets isRDM.
            isVirtual = false;
            isRDM = false;
            foreach (SmBackupInfo backup in cloneRequest.Backups)
            {
                foreach (SmBackupComponentInfo component in backup.PrimaryBackup.BackupComponents)
                {
                    foreach (SmSnapshotInfo snapshot in component.SmSnapshots)
                    {
                        //Find if the clone is for virtual resource Ex: VMDK, VHD etc
                        SDStorageFootprint footPrint = snapshot.SnapshotLocator.StorageFootprint;
                        LogUtility.WriteLog("checking virtual resource ");
                        if (footPrint.VirtualResource != null)
                        {
                            LogUtility.WriteLog("Virtual resource is " + footPrint.VirtualResource.Name);
                            isVirtual = true;
                        }

                        if(footPrint.HostResource != null && footPrint.HostResource is SDFilesystem)
                        {
                            LogUtility.WriteLog("Checking file-system for RDM");
                            SDFilesystem filesystem = footPrint.HostResource as SDFilesystem;
                            
                            // A null IsRawDeviceMapping counts as not RDM.
                            if(!filesystem.IsRawDeviceMapping.HasValue)
                            {
                                LogUtility.WriteLog("Not RDM environment " + filesystem.IsRawDeviceMapping);
                                continue;    
                            }
                            
                            if(filesystem.IsRawDeviceMapping.Value)
                            {
                                LogUtility.WriteLog("RDM environment " + filesystem.IsRawDeviceMapping.Value);
                                isRDM = true;
                            }                            
                        }
                    }
                }
            }
        }

        public static SMResult ExecuteActivity(SmWorkflowContext workflowContext, SmActivity activity, SmRequest deleteRequest)
        {
            SMResult mountResponse;
            //+++++++++++++++++++++ Task Info MUST not be null for new job arch.  ++++++++++++++++++++++++++++++++
            SmJobTask parentTask = workflowContext.Get<SmJobTask>(SmJobWorkflow.Task);

            // Creates a Running sub-task, named after the activity, under the parent task stored
            // in the context. It then runs the activity with the given request and closes the
            // sub-task from the activity's result.
            SmJobTask subTask = UpdateJobStatusHelper.CreateSubTask(parentTask, activity.Name,
                                                      0, SmJobStatus.Running,
                                                      UpdateStatusMode.UpdateSync);

            // +++++++++++++++++++++Execute the activity++++++++++++++++++++
            mountResponse = activity.Execute(workflowContext, deleteRequest);

            UpdateJobSubTaskStatus(mountResponse, subTask);

            return mountResponse;
        }

        /// <summary>
        /// Updates the job sub-task status
        /// </summary>
        /// <param name="Result"></param>
        /// <param name="subTask"></param>
        public static void UpdateJobSubTaskStatus(SMResult Result, SmJobTask subTask)
        {
            // Either Failed() or an explicit FAULT code marks the sub-task Failed; any other
            // result marks it Completed. The result message is attached in both cases.
            if (Result.Failed() || Result._errorCode == (int)eCommonStatus.FAULT)
            {
                // Attach Failure
                UpdateJobStatusHelper.MarkTaskAsCompleted(subTask, SmJobStatus.Failed,
                                                          Result._message, UpdateStatusMode.UpdateSync);
            }
            else
            {
                // Attach Succeeded
                UpdateJobStatusHelper.MarkTaskAsCompleted(subTask, SmJobStatus.Completed,
                                                          Result._message, UpdateStatusMode.UpdateSync);
            }
        }
    }
}
