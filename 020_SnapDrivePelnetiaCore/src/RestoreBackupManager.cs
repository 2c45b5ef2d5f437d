/*
 * Restores storage resources from snapshots. After validation, each request goes down either an
 * SMB-share path or a SAN path. The SMB path sorts each requested resource into one of three
 * groups: a clone from the primary snapshot, a mount-and-copy restore from a SnapVault secondary,
 * or a SnapMirror file-list restore. It checks licenses for the storage systems involved, then
 * clones files and directories per storage system in parallel. The SAN path forwards remote
 * resources to their owner nodes, puts cluster resources into maintenance mode, locks and
 * dismounts volumes, runs one restore kind, and in a finally block remounts volumes and resumes
 * cluster resources. Parallel workers get the caller's thread-local request context copied in
 * before they do any work.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Clone;
using SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement;
using SnapDrive.Pelnetia.Common.Infrastructure.JobCommon;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Host;
using SnapDrive.Pelnetia.Core.Host.FileSystemManagement;
using SnapDrive.Pelnetia.Core.Restore;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Holds no fields, so all state shared between phases lives in locals captured by the parallel
    /// lambdas of each method.
    /// </summary>
    public static class RestoreBackupManager
    {
        /// <summary>
        /// Validates the request, then dispatches to RestoreSMB or RestoreSAN by the flag that
        /// validation returns. The snapshot name in the start, success and error events is always
        /// read from the first snapshot of the first restore parameter. The finally block makes
        /// sure a response with a Message is returned in every outcome, and it writes exactly one
        /// success or error event for it.
        /// </summary>
        public static SDSnapshotRestoreResponse1 Restore(SDSnapshotRestoreRequest1 request)
        {
            PelnetiaLogger.LogBeginFunction();

            SDSnapshotRestoreResponse1 response = null;
            try
            {
                bool bSMBRestore;

                // Any exception thrown here skips both restore paths and goes straight to the
                // catch blocks below, which build the error response from the request.
                RestoreBackupHelper.ValidateRequest(request, out bSMBRestore);
                // Written before the dispatch, so a start event exists for every request that
                // passes validation, whichever path it then takes.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 5, 110,
                            request.SnapshotRestoreParams[0].Snapshots[0].SnapshotName);
                PelnetiaLogger.LogTrace(string.Format("ForceRestore = {0}", request.SnapshotRestoreParams[0].ForceRestore.ToString()), null, null);

                // A false flag covers every non-SMB request, and all of them go down the SAN path.
                if (bSMBRestore == true)
                {
                    // SMB restore
                    response = RestoreSMB(request);
                }
                else
                {
                    // SAN restore
                    response = RestoreSAN(request);
                }
            }
            catch (PelnetiaException fex)
            {
                PelnetiaLogger.LogTrace("Catch a PelnetiaException in Restore().", null, null);
                // Both catch blocks produce the same kind of error response built from the
                // request; the PelnetiaException block only adds a trace line first.
                response = RestoreBackupHelper.GenerateErrorResponse(request, fex);
            }
            catch (Exception ex)
            {
                response = RestoreBackupHelper.GenerateErrorResponse(request, ex);
            }
            finally
            {
                // When no response with a Message was returned, the error branch builds one from
                // the request through GenerateErrorResponse before logging it.
                if (response != null && response.Message != null && response.Message.SDError == (int)SDErrors.Success)
                {
                    // Success event that pairs with the start event logged after validation.
                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, 5, 111, request.SnapshotRestoreParams[0].Snapshots[0].SnapshotName);
                }
                else
                {
                    // RestoreSMB returns null when neither the secondary dictionaries nor the
                    // primary dictionary received any resource, which is the usual way to reach
                    // this substitution.
                    if (response == null || response.Message == null)
                    {
                        response = RestoreBackupHelper.GenerateErrorResponse(request, new PelnetiaException("No resource was restored."));
                    }
                    // The error event carries the snapshot name, the numeric SDError and the
                    // message text, so every non-success response leaves one error event behind.
                    PelnetiaLogger.LogEvent(EventLogEntryType.Error, 5, 3221488150L,
                            request.SnapshotRestoreParams[0].Snapshots[0].SnapshotName, response.Message.SDError.ToString(), response.Message.Message);
                }

                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Resources that need a secondary restore take priority. When any exist, only the
        /// secondary restore runs, followed by an existence check of every requested resource.
        /// Otherwise the primary resources are cloned from the snapshot through RestoreResource. If
        /// no dictionary has entries, the method returns null and Restore turns that into an error
        /// response.
        /// </summary>
        static SDSnapshotRestoreResponse1 RestoreSMB(object requestSMB)
        {
            PelnetiaLogger.LogBeginFunction();
            SDSnapshotRestoreRequest1 request = requestSMB as SDSnapshotRestoreRequest1;

            SDSnapshotRestoreResponse1 response = null;
            
            try
            {
                RestoreResourceDict snapVaultRestoreResourceDict = null;
                RestoreResourceDict snapRestoreResourceDict = null;
                SnapMirrorRestoreSnapshotLocatorDic snapLocatorFileListDict = null;

                // Sort resources by restore type
                bool bResponse = SortResourcesPerRestoreTypeAndCheckLicense(request, true, false, out  snapRestoreResourceDict,
                    out snapVaultRestoreResourceDict, out snapLocatorFileListDict);
                // bResponse is true once any resource was judged to need a secondary restore. A
                // secondary resource whose SnapMirror source path came out empty is left out of
                // both secondary dictionaries, so their counts are checked as well.
                if (bResponse == true && (snapVaultRestoreResourceDict != null && snapVaultRestoreResourceDict.Count() > 0
                    || snapLocatorFileListDict != null && snapLocatorFileListDict.Count() > 0))
                {
                    // Only contains resources required to be restored from SnapVault Secondary
                    response = RestoreFromSnapVaultSecondary(snapVaultRestoreResourceDict, snapLocatorFileListDict, true);
                    // The existence check runs only after a successful secondary restore. Each
                    // missing resource turns the whole response into SnapRestoreError and appends
                    // one line naming that resource.
                    if (response.Message.SDError == (int)SDErrors.Success)
                    {
                        // Do sanity check for the restored resources
                        foreach (var param in request.SnapshotRestoreParams)
                        {
                            foreach (SDStorageResource resourceRestored in param.StorageResources)
                            {
                                bool bResourceNotRestored = false;
                                // A trailing '*' switches the check from the resource name itself
                                // to its directory path. When that directory path is empty, the
                                // resource is skipped without any check.
                                if (resourceRestored.ResourceName.EndsWith("*"))
                                {
                                    string directoryPath = RestoreBackupHelper.GetDirectoryPathFromRestourceName(resourceRestored.ResourceName);
                                    if (string.IsNullOrEmpty(directoryPath))
                                    {
                                        // No directory restored
                                        continue;
                                    }
                                    
                                    if (RestoreBackupHelper.CheckResourceAvailability(directoryPath) == false)
                                    {
                                        bResourceNotRestored = true;
                                    }
                                }
                                else if (RestoreBackupHelper.CheckResourceAvailability(resourceRestored.ResourceName) == false)
                                {
                                    bResourceNotRestored = true;
                                }

                                // Generate response message
                                if (bResourceNotRestored == true)
                                {
                                    // Appended with a newline, so several missing resources give
                                    // one line each in the final message text.
                                    string msg = string.Format("{0} is not restored properly.", resourceRestored.ResourceName);
                                    PelnetiaLogger.LogTrace(msg, null, null);
                                    response.Message.SDError = (int)SDErrors.SnapRestoreError;
                                    response.Message.Message += msg + Environment.NewLine;
                                }
                            }
                        }
                    }
                }
                else if (snapRestoreResourceDict != null && snapRestoreResourceDict.Count() > 0)
                {
                    // Initialize a list of resources
                    List<SDStorageResource> resources = new List<SDStorageResource>(snapRestoreResourceDict.Keys);

                    // Only the dictionary keys, the primary resources, are used here. The snapshot
                    // values stored with them are ignored, because RestoreResource reads the
                    // snapshot name from the request instead.
                    var dictRG = RestoreBackupHelper.GetSortedResourceGraph(resources);

                    // The sorted graph is flattened into a resource list and then regrouped per
                    // storage system, which is the unit that RestoreResource runs in parallel.
                    List<SDStorageResource> listStorageResources = RestoreBackupHelper.GetUniqueStorageResourceList(dictRG);
                    StorageSystemResourceGraphInfo graph = ResourceGraphHelper.GetResourceGraphInfoPerStorageSystem(listStorageResources.ToArray());
                    response = RestoreResource(request, graph);
                }
            }
            catch (PelnetiaException ex)
            {
                PelnetiaLogger.LogTrace("Catch a PelnetiaException in RestoreSMB().", null, null);
                response = RestoreBackupHelper.GenerateErrorResponse(request, ex);
            }
            catch (Exception ex)
            {
                response = RestoreBackupHelper.GenerateErrorResponse(request, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Runs the SAN restore in fixed phases: sort and validate the resources, check licenses,
        /// forward remote resources, enter maintenance mode, lock and dismount volumes, restore,
        /// then set LUN signatures. Each parallel phase collects its failures in one shared queue
        /// and throws them as an AggregateException once the phase ends, so a later phase never
        /// starts after a failure. The inner finally remounts whatever was dismounted and resumes
        /// whatever entered maintenance mode, even after an early return.
        /// </summary>
        static SDSnapshotRestoreResponse1 RestoreSAN(SDSnapshotRestoreRequest1 request)
        {
            PelnetiaLogger.LogBeginFunction();

            // Starts as success with an empty message, so failures from remote nodes can be
            // appended to it with +=.
            var response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = (int)SDErrors.Success;
            response.Message.Message = string.Empty;
            
            // Shared by every parallel phase and never cleared. An entry added in any phase is
            // therefore still present when the inner finally checks the queue.
            ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>(); 
            // Only resources whose transition succeeded are added to these two lists, so the
            // finally block undoes exactly those resources and no others.
            List<SANRestoreResource> listNodesInMaintaince = new List<SANRestoreResource>();
            List<SANRestoreResource> lisDismountedResouces = new List<SANRestoreResource>();
            var clusapi = new ClusterWrapper();
            // Captured by the maintenance-mode lambda, which writes these through out parameters,
            // and by the resume lambda, which passes them back. They are single variables shared
            // by all resources, not kept per resource.
            bool bCsvManagementFlag = false;
            string AvailableStorageOwnerNode = string.Empty;
            string AvailableStorageGroup = string.Empty;
            // One fresh GUID per call, passed to both the maintenance-mode and the resume helper
            // so that both use the same group name.
            string newGroupName = Guid.NewGuid().ToString();

            string currentHost = Environment.MachineName;
            // The cluster name handed to the cluster helpers is simply this machine's name.
            string clusterName = currentHost;

            RestoreMetadata metadata = new RestoreMetadata();
            try
            {
                // Fills the per-kind resource lists that every later metadata.Get...Resources call
                // reads, so it must run before any of those calls.
                metadata.SortAndValidateResources(request);
                // One entry per distinct storage system, used only for the license check that
                // follows.
                List<string> storageSystems = metadata.GetDistinctStorageSystems();

                List<string> licenses = new List<string> { "snaprestore" };

                PelnetiaLogger.LogTrace("Check Snapdrive_windows and SnapRestore license...", null, null);

                // Runs once, before any node, cluster resource or volume is touched, so a license
                // failure leaves everything unchanged.
                LicenseManager.ValidateLicense(storageSystems, licenses);

                // Each of these resources is handed to RouteCallToOwnerNode, together with the
                // whole request, to be processed on its owner node.
                IEnumerable<SANRestoreResource> remoteSANRestoreResources = metadata.GetRemoteResources();

                // route all the messages to Owner Node
                Action<SANRestoreResource> remoteAction = ((SANRestoreResource remoteRestoreResources) =>
                    {

                        // Runs once per remote resource in parallel. Each call returns its own
                        // response, which is merged into the shared response only if it failed.
                        var resp = RestoreBackupHelper.RouteCallToOwnerNode(
                                            request,
                                            remoteRestoreResources);

                        // Only failed responses are merged, so a failure from any remote node is
                        // kept and a success from another node does not overwrite it.
                        if (resp.Message.SDError != (int)SDErrors.Success)
                        {
                            // Locking the response serializes the merges from concurrent calls.
                            // Every failure appends its text, and the error code of the last
                            // failing call to reach this point is the one kept.
                            lock (response)
                            {
                                response.Message.SDError = resp.Message.SDError;
                                response.Message.Message += resp.Message.Message + Environment.NewLine;
                            }
                        }
                    });

                // Finishes before any local cluster or volume step. The response is not checked
                // afterwards, so the local phases still run after a remote failure.
                Parallel.ForEach(remoteSANRestoreResources, remoteAction);

                //change cluster resources to maintaince mode
                try
                {
                    // Every resource in this list is switched into maintenance mode in parallel. A
                    // failed switch queues one exception, and that resource is left out of the
                    // resume list.
                    List<SANRestoreResource> listCSVRestoreResources = metadata.GetCSVRestoreResources();
                    Action<SANRestoreResource> csvAction = ((SANRestoreResource csvRestoreResource) =>
                    {
                        PelnetiaLogger.LogTrace("It's shared disk", null, null);
                        PelnetiaLogger.LogTrace(string.Format("ClusterResourceOwnerNode: {0}, ClusterResourceOwnerGroup: {1}, ClusterResourceName: {2}", csvRestoreResource.sdFileSystem.ClusterResourceOwnerNode, csvRestoreResource.sdFileSystem.ClusterResourceOwnerGroup, csvRestoreResource.sdFileSystem.ClusterResourceName), null, null);
                        // The file-system object is passed by ref, so the helper can replace it on
                        // the resource, and the later resume call then receives that object.
                        if (!RestoreBackupHelper.ChangeClusterToMaintenanceMode(
                                                    ref csvRestoreResource.sdFileSystem,
                                                    currentHost,
                                                    clusterName,
                                                    csvRestoreResource.IsCSV,
                                                    newGroupName,
                                                    out bCsvManagementFlag,
                                                    out AvailableStorageOwnerNode,
                                                    out AvailableStorageGroup
                                                    ))
                        {
                            exceptions.Enqueue(new PelnetiaException(SDResources.FAILED_SUSPEND_CLUSTER_RESOURCE));
                            return;
                        }

                        // List<T> is not thread-safe, so additions from the parallel lambda are
                        // made under a lock.
                        lock (listNodesInMaintaince)
                        {
                            listNodesInMaintaince.Add(csvRestoreResource);
                        }                            
                    });
                    Parallel.ForEach(listCSVRestoreResources, csvAction);

                    //throw maintaince exceptions if any
                    if (exceptions.Count > 0)
                    {
                        // Thrown inside the inner try, so the inner catch turns it into an error
                        // response. The inner finally then resumes only the resources that did
                        // enter maintenance mode.
                        throw new AggregateException(exceptions);
                    }

                    //lock and unmount volume
                    List<SANRestoreResource> listDismountResources = metadata.GetDismountResources();
                    // Every volume in the dismount list is locked and dismounted in parallel. Only
                    // successes are recorded for remounting in the finally block.
                    Action<SANRestoreResource> dismountAction = ((SANRestoreResource dismountResource) =>
                    {
                        bool isLocked = true;
                        // Returns the volume handle and reports through isLocked whether the lock
                        // was taken. Both values are stored on the resource for the unlock in the
                        // finally block.
                        dismountResource.hVolume = FileSystemManager.LockAndDismountVolume(
                                             dismountResource.sdFileSystem,
                                             out isLocked);
                        dismountResource.IsVolumeLocked = isLocked;

                        // A handle of -1 marks failure here. The same value is written back after
                        // remounting, so a released handle is never used a second time.
                        if (dismountResource.hVolume == (IntPtr.Zero - 1))
                        {
                            // Log Error
                            PelnetiaLogger.LogError("Failed to dismount volume.", null, null);
                            exceptions.Enqueue(new PelnetiaException(SDResources.FAILED_LOCK_DISMOUNT_VOLUME));
                            return;
                        }

                        lock (lisDismountedResouces)
                        {
                            lisDismountedResouces.Add(dismountResource);
                        }                          
                    });

                    // A dismount failure stops the method before any restore runs. Volumes that
                    // were already dismounted are remounted by the finally block.
                    Parallel.ForEach(listDismountResources, dismountAction);

                    if (exceptions.Count > 0)
                    {
                        throw new AggregateException(exceptions);
                    }

                    // restore PriFLR
                    List<SANRestoreResource> listPriFLRResources = metadata.GetPriFLRRestoreResources();

                    // Each restore kind returns as soon as it runs, except a successful PriLUN
                    // restore, which goes on to the LUN signature step. A request that mixes
                    // kinds restores only the first one found.
                    if (listPriFLRResources.Count > 0)
                    {
                        // SingleFileRestore handles the whole list in one call. Returning here
                        // still runs the inner finally, which remounts the volumes and resumes the
                        // cluster resources.
                        response = FileRestore.SingleFileRestore(listPriFLRResources);
                        return response;
                    }

                    //restore PriLUN
                    List<SANRestoreResource> listPriLUNResources = metadata.GetPriLUNRestoreResources();
                    if (listPriLUNResources.Count > 0)
                    {
                        // DoSFSR restores the LUNs in parallel and combines one message per LUN.
                        // Only a non-success result stops the method here, before the signature
                        // step.
                        response = DoSFSR(listPriLUNResources);
                        if (response.Message.SDError != (int)SDErrors.Success)
                        {
                            return response;
                        }
                    }

                    // restore SecFLR

                    var listSecFLRResources = metadata.GetSecFLRRestoreResources();
                    // Secondary file restore runs only when no primary LUN restore ran, so a
                    // request with primary LUNs never also restores files from a secondary.
                    if (listPriLUNResources.Count == 0 && listSecFLRResources.Count > 0)
                    {
                        response = FileRestore.RestoreSingleFileFromSnapVaultSecondary(listSecFLRResources);
                        return response;
                    }

                    // restore SecLUN

                    var listSecLUNResources = metadata.GetSecLUNRestoreResources();

                    if (listPriLUNResources.Count == 0 && listSecLUNResources.Count > 0)
                    {
                        // Calls the SANRestoreResource overload, which itself splits the resources
                        // by ONTAP version into mount-and-copy and SnapMirror sets.
                        response = RestoreFromSnapVaultSecondary(listSecLUNResources);
                        return response;
                    }

                    // always restore LUN Signature last after volume remount

                    var listLunSigResources = metadata.GetLUNSigRestoreResources();
                    // Each LUN gets its signature set after the restore, using the old signature
                    // recorded on the resource. An exception for one LUN is queued and does not
                    // stop the others.
                    Action<SANRestoreResource> lunSignatureAction = ((SANRestoreResource lunResource) =>
                    {
                        try
                        {
                            var signatureRequest = new SMCoreContracts.GetLunSignatureRequest(lunResource.storageSystemLUN.StorageSystemId.Name, lunResource.FilerDiskPath);
                            RestoreBackupHelper.SetDiskSignatureAfterRestore(lunResource.storageSystemLUN.StorageSystemId.Name, lunResource.FilerDiskPath, signatureRequest, lunResource.SignatureOld);
                        }
                        catch (Exception ex)
                        {
                            exceptions.Enqueue(ex);
                            return;
                        }

                    });

                    // Reached only when no earlier restore kind returned. A signature failure
                    // becomes an error response through the inner catch.
                    Parallel.ForEach(listLunSigResources, lunSignatureAction);

                    if (exceptions.Count > 0)
                    {
                        throw new AggregateException(exceptions);
                    }
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogTrace("Catch a Exception in RestoreSAN().", null, null);
                    // Catches every exception type from the phases above, including the
                    // AggregateExceptions, and converts it into an error response. The finally
                    // block below still runs afterwards.
                    response = RestoreBackupHelper.GenerateErrorResponse(request, ex);
                }
                finally
                {
                    //unlock and mount volume
                    if (lisDismountedResouces.Count > 0)
                    {
                        // Remounting runs in parallel for every volume that was successfully
                        // dismounted, whatever the outcome of the restore.
                        Parallel.ForEach(lisDismountedResouces, (dismountResource) =>
                        {
                            bool isLocked = true;
                            // A failed remount is only logged. It adds nothing to the exception
                            // queue, so it does not change the response.
                            if (FileSystemManager.UnlockAndMountVolume(dismountResource.hVolume, dismountResource.sdFileSystem.Volume, dismountResource.IsVolumeLocked))
                            {
                                dismountResource.IsVolumeLocked = isLocked;
                                PelnetiaLogger.LogTrace("The volume is unlocked and mounted.", null, null);
                            }
                            else
                            {
                                // Log Error
                                PelnetiaLogger.LogError(string.Format("Failed to unlock and mount the volume {0} for resource {1}.", dismountResource.sdFileSystem.Volume, dismountResource.ResourceName), null, null);
                            }

                            // Reset to the -1 failure mark in both outcomes, so the old handle is
                            // not used again.
                            dismountResource.hVolume = IntPtr.Zero - 1;
                        });
                    }

                    //exit maintaince mode
                    if (listNodesInMaintaince.Count > 0)
                    {
                        // Resume runs for every resource that entered maintenance mode, with the
                        // same GUID group name and the shared flag and storage values from the
                        // maintenance step. A failed resume queues an exception naming the cluster
                        // resource.
                        Action<SANRestoreResource> resumeAction = ((SANRestoreResource csvRestoreResource) =>
                        {
                            PelnetiaLogger.LogTrace("It's shared disk", null, null);
                            PelnetiaLogger.LogTrace(string.Format("ClusterResourceOwnerNode: {0}, ClusterResourceOwnerGroup: {1}, ClusterResourceName: {2}", csvRestoreResource.sdFileSystem.ClusterResourceOwnerNode, csvRestoreResource.sdFileSystem.ClusterResourceOwnerGroup, csvRestoreResource.sdFileSystem.ClusterResourceName), null, null);
                            if (!RestoreBackupHelper.ResumeClusterFromMaintenanceMode(
                                                        ref csvRestoreResource.sdFileSystem,
                                                        currentHost,
                                                        clusterName,
                                                        csvRestoreResource.IsCSV,
                                                        newGroupName,
                                                        bCsvManagementFlag,
                                                        AvailableStorageOwnerNode,
                                                        AvailableStorageGroup
                                                        ))
                            {
                                var msg = string.Format(SDResources.FAILED_ENABLE_HEALTH_MONITORING, csvRestoreResource.sdFileSystem.ClusterResourceName);
                                exceptions.Enqueue(new PelnetiaException(msg));
                            }
                        });
                        Parallel.ForEach(listNodesInMaintaince, resumeAction);

                    }

                    //throw maintaince exceptions if any
                    if (exceptions.Count > 0)
                    {
                        // The queue is never cleared, so failures from earlier phases are thrown
                        // again here together with any resume failures. The exception leaves the
                        // inner try, and the outer catch replaces the response, including one that
                        // an early return was about to hand back.
                        throw new AggregateException(exceptions);
                    }
                                       
                }

                //only close volume if restore is successful. Else it remains locked and raises issue
                metadata.CloseVolumeHandles();
            }
            catch (PelnetiaException ex)
            {
                PelnetiaLogger.LogTrace("Catch a PelnetiaException in RestoreSAN().", null, null);
                response = RestoreBackupHelper.GenerateErrorResponse(request, ex);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogTrace("Catch a Exception in RestoreSAN().", null, null);
                response = RestoreBackupHelper.GenerateErrorResponse(request, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Restores every primary resource by cloning it from the snapshot. Storage systems run in
        /// parallel, while the resources of one storage system run one after another. Each
        /// per-resource response is merged into one shared response. The snapshot name always comes
        /// from the first snapshot of the first parameter, so all resources are restored from that
        /// one snapshot.
        /// </summary>
        static SDSnapshotRestoreResponse1 RestoreResource(
            SDSnapshotRestoreRequest1 request,
            StorageSystemResourceGraphInfo graph)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var response = new SDSnapshotRestoreResponse1();
                response.Message = new SDMessage();
                response.Message.SDError = (int)SDErrors.Success;
                response.Message.Message = string.Empty;

                // take the first snapshot. All storage reources should have the same snapshot
                string snapshotToRestore = request.SnapshotRestoreParams[0].Snapshots[0].SnapshotName;

                // Any storage resource which points to a non-existing file/directory 
                // will have an entry into the Dictionary with Key as the resource and Value as its corresponding directory path.
                Dictionary<SDStorageResource, string> StorageResourceToVSSCloneDirectoryDictionary = RestoreBackupHelper.CreateResourceToVSSCloneDirectoryMap(request);

                // Read on the calling thread because it is thread-local storage. Each parallel
                // worker installs it again as its first step, before anything reads it.
                SmRequestBase sdRequestBase = ThreadLocalStorage.GetSmRequestBase();

                PelnetiaLogger.LogTrace("Start the restore on all storage systems parallelly.", null, null);
                Parallel.ForEach(graph.StorageSystemResourceGraph.Keys, storageSystem =>
                {
                    ThreadLocalStorage.SetSmRequestBase(sdRequestBase);
                    PelnetiaLogger.LogTrace(string.Format("Restore starts on {0}", storageSystem), null, null);
                    ResourceGraphInfo resourceGraph = graph.StorageSystemResourceGraph[storageSystem];

                    foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> pair in resourceGraph.ResourceGraph)
                    {
                        // Resources that are missing from the map get an empty clone directory
                        // path.
                        string vssCloneDirectoryPath = StorageResourceToVSSCloneDirectoryDictionary.ContainsKey(pair.Key) ? StorageResourceToVSSCloneDirectoryDictionary[pair.Key] : string.Empty;
                        RestoreTaskInputData taskData = new RestoreTaskInputData(storageSystem, pair.Key, snapshotToRestore, request, resourceGraph, vssCloneDirectoryPath);
                        // Runs synchronously, and a failure comes back as a response rather than
                        // an exception. One resource's failure therefore does not stop the
                        // remaining resources on that storage system.
                        SDSnapshotRestoreResponse1 cloneResponse = CloneStorageSystemResources(taskData);
                        // Merges each result into the response shared by the concurrently running
                        // storage-system workers.
                        RestoreBackupHelper.GenerateRestoreResponse(response, cloneResponse);
                    }

                    PelnetiaLogger.LogTrace(string.Format("Restore completes on {0}", storageSystem), null, null);
                });
                PelnetiaLogger.LogTrace("Restore operation is completed on all storage systems.", null, null);

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Restores one resource by cloning it back from the snapshot. An SMBShare path is cloned
        /// as a single file, with at most one retry that flips DestinationExists depending on the
        /// error text. An SMBDir path is cloned as a whole directory. Missing parent directories
        /// are first created as empty clones. Any other path type returns null. Exceptions become a
        /// response: a PelnetiaException serves as the message itself, and any other exception is
        /// reported as RestoreWithDestAlreadyExists with the exception text.
        /// </summary>
        static SDSnapshotRestoreResponse1 CloneStorageSystemResources(object taskInput)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDSnapshotRestoreResponse1 restoreResponse = null;

                RestoreTaskInputData taskData = taskInput as RestoreTaskInputData;
                string restorePath = taskData.StorageResource.ResourceName;

                IRestoreBackupStrategy restoreBackupStrategyManager = RestoreBackupStrategyManager.GetRestoreBackupStrategy(taskData.StorageResource.ResourceType);
                bool preRestoreBackupProcessingNeeded = restoreBackupStrategyManager.PreRestoreBackupProcessingNeeded;
                bool postRestoreBackupProcessingNeeded = restoreBackupStrategyManager.PostRestoreBackupProcessingNeeded;

                //Check if source is a File or a Directory
                SDCIFSShare cifsShare = CifsShareUtils.GetCifsShare(taskData.StorageResource.ResourceName);
                // SMBShare is handled as a single file and SMBDir as a directory, as the two
                // branches below show.
                if (cifsShare.UNCPathType == SMCoreContracts.SMBPathType.SMBShare)
                {
                    taskData.DestinationExists = false;
                    string destinationPath = string.Empty;
                    // A nonzero return is what counts as 'exists' in the check below.
                    uint destnExists = FileSharing.FileExists(restorePath, 1, 1000, ref destinationPath);

                    // DestinationExists is true only when ForceRestore is set and FileExists
                    // returned nonzero. Without ForceRestore, the first clone always runs with
                    // DestinationExists false.
                    if (taskData.Request.SnapshotRestoreParams[0].ForceRestore && (destnExists != 0))
                    {
                        // restoring to a file share path where file does not exist, setting destinationExist
                        // to true as there is no real indication of context for clone file or clone file dir.
                         
                        taskData.DestinationExists = true;
                        PelnetiaLogger.LogTrace("Set taskData.DestinationExists to true", null, null);
                    }
                    else
                    {
                        taskData.DestinationExists = false;
                        PelnetiaLogger.LogTrace("Set taskData.DestinationExists to false", null, null);
                    }
                    // Parent directories missing on the share are cloned empty first, so the file
                    // clone has a directory to land in.
                    CloneDirectoryStorageSystemResourcesWithNoContent(taskData);

                    PelnetiaLogger.LogTrace("Invoking CreateClone on SnapshotMgmtServiceProvider..", null, null);
                    CreateCloneRequest cloneRequest = taskData.GetCreateCloneRequest();
                    CreateCloneResponse cloneResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateClone(cloneRequest);
                    int llError = cloneResponse.Result.SDError;

                    if (llError == (int)SDErrors.Success)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Check the availability of the restored file: {0}", taskData.StorageResource.ResourceName), null, null);
                        RestoreBackupHelper.CheckResourceAvailability(taskData.StorageResource.ResourceName);
                    }
                    else
                    {
                        //A generic fix in has started to return correct error messages for a failed clone operation. But still keeping this error handler to keep this backward compatible.
                        string errMessage = cloneResponse.Result.Message;

                        // The retries below need DestinationExists to be set on the request. When
                        // it is unset, the first failure is only logged and stands.
                        if (!cloneRequest.DestinationExists.HasValue)
                        {
                            PelnetiaLogger.LogTrace("cloneRequest.DestinationExists is not set", null, null);
                        }
                        else if (!String.IsNullOrEmpty(errMessage))
                        {
                            // Lowercasing makes the substring checks below match their lowercase
                            // patterns regardless of case.
                            errMessage = errMessage.ToLower();
                            if(cloneRequest.DestinationExists.Value == true)
                            {
                                if (errMessage.IndexOf("clone file does not exist") != -1)
                                {
                                    //This error has been observed randomly and only when DestinationExists property is set to TRUE.
                                    //Restore using DestinationExists=TRUE is the faster restore approach as it does not delete the destn file.
                                    //But this error is the case where GetFileAttributes returns wrong error as returned by AFS.
                                    //e.g : Windows GetFileAttributes returns error "The system cannot find the file specified".
                                    //Restore using DestinationExists=FALSE to get around this faulty behavior
                                    PelnetiaLogger.LogError(
                                        "Restore failed as Windows GetFileAttributes returned wrong file info..Retrying with destination exists= false", null, null);
                                    cloneRequest.DestinationExists = false;
                                    cloneResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateClone(cloneRequest);
                                }
                                else if (errMessage.IndexOf("access denied") != -1)
                                {
                                    // This error has been observed randomly and only when DestinationExists property is set to TRUE and
                                    // Destination file in read-only mode.
                                    // de-read only destination file and try restore with same options.
                                    // This error is also possible when multiple VSS Restore happen simulatenously
                                    PelnetiaLogger.LogError("Restore failed due to Access denied. Remove the file and try the restore again.", null, null);
                                    try
                                    {
                                        PelnetiaLogger.LogTrace(string.Format("Deleting Destination file: {0}" , restorePath), null, null);
                                        // Deleting the destination lets the retry run as a fresh
                                        // clone. If the delete throws, the retry keeps
                                        // DestinationExists true instead.
                                        File.Delete(restorePath);
                                        PelnetiaLogger.LogTrace("Deleted Destination file", null, null);
                                        cloneRequest.DestinationExists = false;
                                    }
                                    catch (System.Exception e)
                                    {
                                        cloneRequest.DestinationExists = true;
                                        PelnetiaLogger.LogError("Could not delete destination file from AFS", null, null);
                                        PelnetiaLogger.LogError(e);
                                    }
                                    // Each branch makes exactly one retry, and its response
                                    // replaces the first one.
                                    cloneResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateClone(cloneRequest);
                                }
                            }
                            else if (taskData.Request.SnapshotRestoreParams[0].ForceRestore && errMessage.IndexOf("clone file exists") != -1)
                            {
                                // This is the reverse of the scenario explained at beginning of clone file does not exist condition.
                                PelnetiaLogger.LogError(
                                    "Restore failed as Windows GetFileAttributes returned wrong file info..Retrying with destination exists = true", null, null);
                                // With ForceRestore set and DestinationExists false, a 'clone file
                                // exists' error flips the flag to true for one retry.
                                cloneRequest.DestinationExists = true;
                                cloneResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateClone(cloneRequest);
                            }

                            // Checks whichever call ran last. When no retry condition matched,
                            // this is the original failed response, so no availability check runs.
                            if (cloneResponse.Result.SDError == (int)SDErrors.Success)
                            {
                                PelnetiaLogger.LogTrace(string.Format("Check the availability of the restored file: {0}", taskData.StorageResource.ResourceName), null, null);
                                RestoreBackupHelper.CheckResourceAvailability(taskData.StorageResource.ResourceName);
                            }
                        }
                    } 

                    // Log
                    PelnetiaLogger.LogTrace("Generating clone file response", null, null);
                    // Built from the last clone response, so a successful retry yields a success
                    // response.
                    restoreResponse = RestoreBackupHelper.GenerateCloneResponse(taskData, cloneResponse);
                }
                else if (cifsShare.UNCPathType == SMCoreContracts.SMBPathType.SMBDir)
                {
                    // For "SDCIFSSHARE_DIR" type, it will restore the whole directory

                    // Remove wildcard LITERAL before creating clone directory
                    if (restorePath.EndsWith("*"))
                    {
                        // Example: a name ending in dir\* becomes the path ending in dir, which is
                        // then checked and cloned as a directory.
                        restorePath = Path.GetDirectoryName(restorePath);
                    }
                    // Check the restorePath exists if ForceRestore is false. If ForceRestore is true, 
                    // it will overwrite the contents if restorePath exists.
                    if ((taskData.Request.SnapshotRestoreParams[0].ForceRestore == false) && Directory.Exists(restorePath))
                    {                        
                        // Thrown rather than returned, so the PelnetiaException catch below turns
                        // it into the response message.
                        PelnetiaException pelnetiaException = new PelnetiaException(string.Format(SDResources.RESTOREB_DETAILSTHE_441, restorePath));
                        PelnetiaLogger.LogError(pelnetiaException);
                        throw pelnetiaException;
                    }

                    CloneDirectoryStorageSystemResourcesWithNoContent(taskData);

                    PelnetiaLogger.LogTrace("Invoking CreateCloneDirectory on SnapshotMgmtServiceProvider..", null, null);
                    // Unlike the empty parent clones made just before, this request does not have
                    // WithContent set to false.
                    CreateCloneDirectoryResponse cloneResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateCloneDirectory(taskData.GetCreateCloneDirectoryRequest());
                    int llError = cloneResponse.Result.SDError;

                    if (llError == (int)SDErrors.Success)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Check the availability of the restored directory: {0}", restorePath), null, null);
                        RestoreBackupHelper.CheckResourceAvailability(restorePath);
                    }

                    // Log
                    PelnetiaLogger.LogTrace("Generating clone directory response", null, null);
                    restoreResponse = RestoreBackupHelper.GenerateCloneDirectoryResponse(taskData, cloneResponse);
                }

                // Logs the final message text when there is one, for either branch.
                if (restoreResponse != null && restoreResponse.Message != null && string.IsNullOrEmpty(restoreResponse.Message.Message) == false)
                {
                    PelnetiaLogger.LogTrace(restoreResponse.Message.Message, null, null);
                }
                
                return restoreResponse;
            }
            catch (PelnetiaException fex)
            {
                PelnetiaLogger.LogTrace("Catch a PelnetiaException in CloneStorageSystemResources.", null, null);
                SDSnapshotRestoreResponse1 ret = new SDSnapshotRestoreResponse1();
                // A PelnetiaException can be assigned to the message field, so its own error code
                // and text become the response.
                ret.Message = fex;
                return ret;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogTrace("Catch a Exception in CloneStorageSystemResources.", null, null);
                SDSnapshotRestoreResponse1 ret = new SDSnapshotRestoreResponse1();
                ret.Message = new SDMessage();
                // Every non-Pelnetia exception is reported as RestoreWithDestAlreadyExists,
                // whatever its cause.
                ret.Message.SDError = (int)SDErrors.RestoreWithDestAlreadyExists;
                ret.Message.Message = ex.Message;
                return ret;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Recreates, without content, the directory levels that GetMissingDirectory reports from
        /// startIndex onward. Levels are cloned one at a time from parent to child, so a later file
        /// or directory clone has its parents. A resource with no directory path returns at once.
        /// </summary>
        static void CloneDirectoryStorageSystemResourcesWithNoContent(RestoreTaskInputData taskData)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                string snapshot = taskData.Snapshot;
                String sourcePath = RestoreBackupHelper.GetDirectoryPathFromRestourceName(taskData.StorageResource.ResourceName);
                PelnetiaLogger.LogTrace(string.Format("sourcePath = {0}, snapshot = {1}", sourcePath, snapshot), null, null);
                
                // This is a file in the share. We don't need to restore the whole directory.
                if (string.IsNullOrEmpty(sourcePath))
                {
                    PelnetiaLogger.LogTrace("The file is under the share. No directory to restore.", null, null);
                    return;
                }

                // Restore directory
                int startIndex;
                string baseDirectory;
                string[] subs;
                // Fills in the base directory, the path components and the index of the first
                // component to clone. The loop then clones subs[startIndex] onward.
                CifsShareUtils.GetMissingDirectory(taskData.StorageResource.ResourceName, out baseDirectory, out startIndex, out subs);
                PelnetiaLogger.LogTrace(string.Format("Restore directory starting index = {0}", startIndex), null, null);

                // Example: base \\srv\share\a, subs {a, b, c} and startIndex 1 clone
                // \\srv\share\a\b, then \\srv\share\a\b\c, and stop at index 3. When startIndex
                // equals the count, nothing is cloned.
                while (startIndex < subs.Count())
                {
                    baseDirectory = Path.Combine(baseDirectory, subs[startIndex]);
                    PelnetiaLogger.LogTrace(string.Format("Restoring directory: {0}", baseDirectory), null, null);

                    CreateCloneDirectoryRequest cloneRequest = taskData.GetCreateCloneDirectoryRequest(baseDirectory);
                    // Creates only the directory itself, not the snapshot contents beneath it.
                    cloneRequest.WithContent = false;
                    PelnetiaLogger.LogTrace("Invoking CreateCloneDirectory on SnapshotMgmtServiceProvider..", null, null);
                    CreateCloneDirectoryResponse cloneResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateCloneDirectory(cloneRequest);
                    // Advanced before the result is checked, so a failed level does not stop the
                    // loop from moving to the next one.
                    startIndex += 1;

                    if (cloneResponse.Result.SDError == (int)SDErrors.Success)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Check the availability of the restored directory: {0}", baseDirectory), null, null);
                        RestoreBackupHelper.CheckResourceAvailability(baseDirectory);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Sorts each requested resource into one of three dictionaries and returns true when any
        /// resource needs a secondary restore. Primary-snapshot resources go to
        /// snapRestoreResourceDict. Secondary ones go either to snapVaultRestoreResourceDict for
        /// mount-and-copy, or with their source path into snapLocatorFileListDict. The storage
        /// systems used are collected and checked for the snaprestore license at the end.
        /// Snapshots[i] is paired with StorageResources[i], so each parameter needs at least as
        /// many snapshots as resources.
        /// </summary>
        static bool SortResourcesPerRestoreTypeAndCheckLicense(
            SDSnapshotRestoreRequest1 request,
            bool bSMB, 
            bool bFLR, 
            out RestoreResourceDict snapRestoreResourceDict,
            out RestoreResourceDict snapVaultRestoreResourceDict, 
            out SnapMirrorRestoreSnapshotLocatorDic snapLocatorFileListDict)
        {
            bool bRestoreFromSecondaryNeeded = false;
            snapVaultRestoreResourceDict = null;
            snapRestoreResourceDict = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                #region Build storage resource dictionary and storage system dictionary
                List<SDStorageResource> listStorageResource = new List<SDStorageResource>();
                foreach (SnapshotRestoreParam1 inParm in request.SnapshotRestoreParams)
                {
                    if (inParm != null && inParm.StorageResources != null)
                    {
                        // Every parameter's resources go into one graph query, so the per-resource
                        // lookups below all share that one graph.
                        listStorageResource.AddRange(inParm.StorageResources);
                    }
                }

                // The graph is keyed by storage resource, and a requested name is matched to a key
                // by NTFS path comparison below.
                ResourceGraphInfo resourceGraphInfo = ResourceGraphHelper.GetResourceGraphInfo(listStorageResource, false);
                snapRestoreResourceDict = new RestoreResourceDict();

                snapVaultRestoreResourceDict = new RestoreResourceDict();
                snapLocatorFileListDict = new SnapMirrorRestoreSnapshotLocatorDic();

                // Can hold the same storage system several times, since one entry is added per
                // classified resource.
                List<string> listStorageSystem = new List<string>();
                #endregion

                foreach (SnapshotRestoreParam1 inParm in request.SnapshotRestoreParams)
                {
                    // Index i is shared between StorageResources and Snapshots, pairing each
                    // resource with the snapshot at the same position.
                    for (int i = 0; i < inParm.StorageResources.Count(); i++)
                    {
                        SDStorageResource primaryResource = inParm.StorageResources[i];
                        PelnetiaLogger.LogTrace(string.Format("primaryResource {0}", primaryResource.ResourceName), null, null);

                        #region Build snapMirrorSnapshotLocator
                        // Describes where the snapshot lives, using the vserver, volume, snapshot
                        // name and version taken from the paired snapshot.
                        SnapMirrorRestoreSnapshotLocator snapMirrorSnapshotLocator = new SnapMirrorRestoreSnapshotLocator();
                        snapMirrorSnapshotLocator.SourceVserverName = inParm.Snapshots[i].StorageSystemName;
                        snapMirrorSnapshotLocator.SourceVolumeName = inParm.Snapshots[i].StorageVolumeName;
                        snapMirrorSnapshotLocator.SnapshotName = inParm.Snapshots[i].SnapshotName;
                        snapMirrorSnapshotLocator.VersionUuid = inParm.Snapshots[i].VersionUuid;
                        #endregion

                        #region Get primaryResource
                        IEnumerable<SDStorageResource> primaryResourceList = null;
                        // With bFLR set, the resource is matched by the volume path that contains
                        // it rather than by its own path. RestoreSMB passes false.
                        if (bFLR == true)
                        {
                            primaryResourceList = resourceGraphInfo.ResourceGraph.Keys.Select(storageResource => storageResource).Where(storageResource =>
                                {
                                    return PathUtils.IsSameNtfsPath(storageResource.ResourceName, PathUtils.GetVolumePathName(inParm.StorageResources[i].ResourceName));
                                });
                        }
                        else
                        {
                            primaryResourceList = resourceGraphInfo.ResourceGraph.Keys.Select(storageResource => storageResource).Where(storageResource => PathUtils.IsSameNtfsPath(storageResource.ResourceName, inParm.StorageResources[i].ResourceName));
                        }
                        // When no graph key matches, the requested resource object itself is tried
                        // as the key, and ContainsKey then decides whether it is processed or only
                        // logged.
                        primaryResource = primaryResourceList.Count() > 0 ? primaryResourceList.First() : inParm.StorageResources[i];
                        if (resourceGraphInfo.ResourceGraph.ContainsKey(primaryResource))
                        #endregion
                        {
                            SDStorageObjectGraph primaryGraph = null;
                            if (resourceGraphInfo.ResourceGraph.TryGetValue(primaryResource, out primaryGraph) && primaryGraph != null)
                            {
                                #region Check Restoring from primary or secondary
                                string primaryStorageSystem =  primaryGraph.GetStorageSystem();
                                IEnumerable<string> primaryStorageVolume = primaryGraph.GetStorageVolumeList();
                                if (primaryStorageVolume != null && primaryStorageVolume.Count() > 0)
                                {
                                    PelnetiaLogger.LogTrace(string.Format("primaryStorageVolume: {0}", 
                                        primaryStorageVolume.Aggregate((vol, volappend) => vol + ", " + volappend)), null, null);
                                }
                                else
                                {
                                    PelnetiaLogger.LogTrace("primaryStorageVolume is empty.", null, null);
                                }

                                PelnetiaLogger.LogTrace(string.Format("Getting primary storage system id ({0})...", primaryStorageSystem), null, null);
                                // A primary storage system unknown to StorageSystemManager stops
                                // the whole sort with STORAGESYSTEM_NOT_CONNECTED.
                                SDStorageSystemId primarySsid = StorageSystemManager.GetStorageSystemId(primaryStorageSystem);
                                if (primarySsid == null)
                                {
                                    throw new PelnetiaException(string.Format(SDResources.STORAGESYSTEM_NOT_CONNECTED, primaryStorageSystem));
                                }

                                SDStorageSystemId secondarySsid = null;
                                // A secondary id is looked up only when the snapshot names a
                                // storage system. An unknown one throws in the same way.
                                if (snapMirrorSnapshotLocator != null && !string.IsNullOrEmpty(snapMirrorSnapshotLocator.SourceVserverName))
                                {
                                    PelnetiaLogger.LogTrace(string.Format("Getting seconday storage system id ({0})...", snapMirrorSnapshotLocator.SourceVserverName), null, null);
                                    secondarySsid = StorageSystemManager.GetStorageSystemId(snapMirrorSnapshotLocator.SourceVserverName);
                                    if (secondarySsid == null)
                                    {
                                        throw new PelnetiaException(string.Format(SDResources.STORAGESYSTEM_NOT_CONNECTED, snapMirrorSnapshotLocator.SourceVserverName));
                                    }
                                }

                                if (snapMirrorSnapshotLocator != null)
                                {
                                    PelnetiaLogger.LogTrace(string.Format("snapMirrorSnapshotSLocator.SourceStorageVolumeName: {0}", snapMirrorSnapshotLocator.SourceVolumeName), null, null);
                                }

                                // Chooses a secondary restore when the snapshot's system differs
                                // from the primary's, when the primary volume list is null, when
                                // the snapshot has no volume name, or when no primary volume
                                // equals that name under string.Compare's case-sensitive
                                // comparison. Example: primary volumes {vol1} with snapshot volume
                                // vol2 on the same system give a secondary restore.
                                if (primarySsid != null && secondarySsid != null && primarySsid.Equals(secondarySsid) == false
                                    || primaryStorageVolume == null || snapMirrorSnapshotLocator == null || string.IsNullOrEmpty(snapMirrorSnapshotLocator.SourceVolumeName)
                                    || primaryStorageVolume.Where(vol => string.Compare(vol, snapMirrorSnapshotLocator.SourceVolumeName) == 0).Count() == 0)
                                {
                                    PelnetiaLogger.LogTrace("Restore from secondary snapshot", null, null);
                                    bRestoreFromSecondaryNeeded = true;
                                    // The secondary's storage system joins the list used for the
                                    // license check.
                                    listStorageSystem.Add(snapMirrorSnapshotLocator.SourceVserverName);

                                    // Check whether marking destination read-only is needed
                                    // No need to mark destination read-only for SnapMirror with ONTAP 8.0.3 or later
                                    bool bDestinationReadOnly = true;
                                    // Outside SMB the flag stays true, so non-SMB secondary
                                    // resources always take the mount-and-copy path. For SMB, the
                                    // flag becomes whether the parent directory exists, but only
                                    // when that directory lies below the share.
                                    if (bSMB == true)
                                    {
                                        // Get the directory path
                                        string directoryPath = Path.GetDirectoryName(primaryResource.ResourceName);
                                        Uri uriDirectory = new Uri(directoryPath);
                                        // The Uri segments include the share: \\srv\share\dir
                                        // gives /, share/ and dir, which is more than two, so
                                        // Directory.Exists decides. \\srv\share gives only two
                                        // segments, and the flag stays true.
                                        if (uriDirectory.Segments != null && uriDirectory.Segments.Count() > 2)
                                        {
                                            bDestinationReadOnly = Directory.Exists(directoryPath);
                                            PelnetiaLogger.LogTrace(string.Format("{0} exists: {1}", directoryPath, bDestinationReadOnly == true ? "true" : "false"), null, null);
                                        }
                                    }

                                    // Mount-and-copy is used for a wildcard resource, while the
                                    // flag is still true, or for a secondary older than ONTAP
                                    // 8.0.3. Only a non-wildcard SMB resource whose parent
                                    // directory below the share is missing, on a newer secondary,
                                    // reaches the SnapMirror path below.
                                    if (primaryResource.ResourceName.EndsWith("*")
                                        || bDestinationReadOnly == true
                                        || StorageSystemManager.IsStorageSystemONTAP803OrLater(secondarySsid) == false)
                                    {
                                        #region Use mount then file-copy method
                                        if (!snapVaultRestoreResourceDict.ContainsKey(primaryResource))
                                        {
                                            // The ContainsKey guard keeps the first snapshot when
                                            // a resource is listed again and avoids a
                                            // duplicate-key exception from Add.
                                            snapVaultRestoreResourceDict.Add(primaryResource, inParm.Snapshots[i]);
                                        }

                                        PelnetiaLogger.LogTrace(string.Format("Mount and file-copy method will be used to restore resource: {0}", primaryResource.ResourceName), null, null);
                                        continue;
                                        #endregion
                                    }

                                    #region Get Primary Storage System
                                    GetVserverInfoRequest vsReq = new GetVserverInfoRequest(primaryStorageSystem);
                                    GetVserverInfoResponse vsResp = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(vsReq);
                                    if (vsResp == null || vsResp.Result == null || vsResp.Result.SDError != (int)SDErrors.Success
                                            || vsResp.VserverInfo == null || vsResp.VserverInfo.Count <= 0 || vsResp.VserverInfo[0] == null
                                            || string.IsNullOrEmpty(vsResp.VserverInfo[0].VserverName))
                                    {
                                        PelnetiaLogger.LogTrace(SDResources.COULD_NOT_DETERMINE_VSERVER_INFO, null, null);
                                    }

                                    PelnetiaLogger.LogTrace(string.Format("Primary Vserver name : {0}", vsResp.VserverInfo[0].VserverName), null, null);

                                    // The primary side is the destination of the SnapMirror
                                    // restore, so its vserver name and its first volume are
                                    // written into the locator.
                                    snapMirrorSnapshotLocator.DestinationVserverName = vsResp.VserverInfo[0].VserverName;
                                    snapMirrorSnapshotLocator.DestinationVolumeName = primaryStorageVolume.First();
                                    #endregion

                                    #region Get Secondary Storage System
                                    vsReq = new GetVserverInfoRequest(snapMirrorSnapshotLocator.SourceVserverName);
                                    vsResp = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(vsReq);
                                    if (vsResp == null || vsResp.Result == null || vsResp.Result.SDError != (int)SDErrors.Success
                                            || vsResp.VserverInfo == null || vsResp.VserverInfo.Count <= 0 || vsResp.VserverInfo[0] == null
                                            || string.IsNullOrEmpty(vsResp.VserverInfo[0].VserverName))
                                    {
                                        PelnetiaLogger.LogTrace(SDResources.COULD_NOT_DETERMINE_VSERVER_INFO, null, null);
                                    }

                                    PelnetiaLogger.LogTrace(string.Format("Secondary Vserver name : {0}", vsResp.VserverInfo[0].VserverName), null, null);

                                    // Replaces the source vserver name with the name the vserver
                                    // service reports for it, before the locator is used as a
                                    // dictionary key.
                                    snapMirrorSnapshotLocator.SourceVserverName = vsResp.VserverInfo[0].VserverName;
                                    #endregion
                                    #region Build Secondary path
                                    string sourcePath = string.Empty;

                                    if (bSMB == true)
                                    {
                                        // Get relative path of the LUN in the volume
                                        string resourcePath = resourceGraphInfo.GetRelativePhysicalPath(primaryResource.ResourceName);
                                        string destinationPath = primaryResource.ResourceName;

                                        // GetCloneFilePath writes the snapshot-side source path
                                        // into sourcePath by ref. It works from the first storage
                                        // volume, the relative path and the snapshot name.
                                        CifsShareUtils.GetCloneFilePath(primaryGraph.GetStorageVolumes().First(),
                                            resourcePath, snapMirrorSnapshotLocator.SnapshotName, ref destinationPath, ref sourcePath, null);
                                    }
                                    else
                                    {
                                        //Compute share folder
                                        IEnumerable<SDStorageResource> privateStorageResources = primaryGraph.Graph.Select(graph => graph.StorageSystemResource);
                                        // Takes the first storage-system resource of the graph. It
                                        // must be a LUN, or the resource is rejected with
                                        // NOT_SDSTORAGESYSTEMLUN_TYPE.
                                        var privateStorageResource = privateStorageResources != null && privateStorageResources.Count() > 0 ? privateStorageResources.First() : null;

                                        SDStorageResource sDStorageResource = (SDStorageResource)privateStorageResource;

                                        if(privateStorageResource == null || !(privateStorageResource is SDStorageSystemLUN))
                                        {
                                            PelnetiaLogger.LogTrace("The resource is not type of SDStorageSystemLUN.", null, null);
                                            throw new PelnetiaException(string.Format(SDResources.NOT_SDSTORAGESYSTEMLUN_TYPE, sDStorageResource != null ? sDStorageResource.ResourceName : primaryResource.ResourceName));
                                        }

                                        var mountPoint = PathUtils.GetVolumePathName(primaryResource.ResourceName);

                                        // Only a resource that is itself a mount point, compared
                                        // case-insensitively, restores the whole LUN. A missing
                                        // mount point or a file inside the LUN leaves sourcePath
                                        // empty, so the resource is skipped below.
                                        if (!string.IsNullOrEmpty(mountPoint) && string.Compare(mountPoint, primaryResource.ResourceName, true) == 0)
                                        {
                                            PelnetiaLogger.LogTrace("Restore the whole LUN.", null, null);
                                            SMCoreContracts.SDStorageSystemLUN lunToMount = privateStorageResource as SMCoreContracts.SDStorageSystemLUN;
                                            int LunRootLength = "/vol/".Length;
                                            int volumeIndex = lunToMount.LunPath.IndexOf("/", LunRootLength);
                                            // Cuts off the /vol/ prefix and the volume name. For
                                            // /vol/vol1/lun1, IndexOf('/', 5) is 9 and the result
                                            // is /lun1.
                                            sourcePath = lunToMount.LunPath.Substring(volumeIndex);
                                        }
                                        else if (string.IsNullOrEmpty(mountPoint))
                                        {
                                            PelnetiaLogger.LogTrace(string.Format("Failed to get drive letter/mount point from {0}", primaryResource.ResourceName), null, null);
                                        }
                                        else
                                        {
                                            // Restore a file from a LUN.
                                            PelnetiaLogger.LogTrace("Restoring the files on LUN is not supported yet.", null, null);
                                        }
                                    }

                                    PelnetiaLogger.LogTrace(string.Format("destinationPath: {0}", sourcePath), null, null);
                                    #endregion

                                    #region Add resource to snapLocatorFileListDict
                                    // A resource whose source path could not be built goes into no
                                    // dictionary, although its storage system is already on the
                                    // license list.
                                    if (string.IsNullOrEmpty(sourcePath))
                                    {
                                        continue;
                                    }
                                    // Resources that share a locator are grouped into one file
                                    // list, and duplicate paths in that list are skipped.
                                    if (!snapLocatorFileListDict.ContainsKey(snapMirrorSnapshotLocator))
                                    {
                                        PelnetiaLogger.LogTrace(string.Format("Add snapMirrorSnapshotLocator({0}:{1}=>{2}:{3}) to dictionary",
                                            snapMirrorSnapshotLocator.DestinationVserverName, snapMirrorSnapshotLocator.DestinationVolumeName,
                                            snapMirrorSnapshotLocator.SourceVserverName, snapMirrorSnapshotLocator.SourceVolumeName), null, null);
                                        snapLocatorFileListDict[snapMirrorSnapshotLocator] = new List<string> { sourcePath };
                                    }
                                    else if (!snapLocatorFileListDict[snapMirrorSnapshotLocator].Contains(sourcePath))
                                    {
                                        PelnetiaLogger.LogTrace(string.Format("Add file ({0}) to the file list of ({1}:{2}=>{3}:{4})", sourcePath,
                                            snapMirrorSnapshotLocator.DestinationVserverName, snapMirrorSnapshotLocator.DestinationVolumeName,
                                            snapMirrorSnapshotLocator.SourceVserverName, snapMirrorSnapshotLocator.SourceVolumeName), null, null);
                                        snapLocatorFileListDict[snapMirrorSnapshotLocator].Add(sourcePath);
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region Use RFS
                                    // Primary path: the resource's own storage system joins the
                                    // license list, and the resource is later restored from the
                                    // snapshot on that system.
                                    listStorageSystem.Add(primaryStorageSystem);

                                    PelnetiaLogger.LogTrace("Restore from primary snapshot", null, null);
                                    if (!snapRestoreResourceDict.ContainsKey(primaryResource))
                                    {
                                        snapRestoreResourceDict.Add(primaryResource, inParm.Snapshots[i]);
                                    }
                                    #endregion Use RFS
                                }

                                #endregion Check Restoring from primary or secondary
                            }
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace("resourceGraphInfo.ResourceGraph doesn't contain primaryResource as the key.", null, null);
                        }
                    }
                }

                List<string> licenses = new List<string> { "snaprestore" };

               PelnetiaLogger.LogTrace("Check Snapdrive_windows and SnapRestore license...", null, null);

                // Runs once, after every resource is sorted, over all storage systems collected
                // above, both primary and secondary.
                LicenseManager.ValidateLicense(listStorageSystem, licenses);

                return bRestoreFromSecondaryNeeded;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Runs the secondary restore as a job sub-task, first the mount-and-copy set, then the
        /// SnapMirror file lists. Each set goes through a strategy chosen by its dictionary type,
        /// and both strategies receive both dictionaries. When both run, the SnapMirror result
        /// overwrites the first result in the response. Empty input returns success at once.
        /// </summary>
        static SDSnapshotRestoreResponse1 RestoreFromSnapVaultSecondary(RestoreResourceDict snapVaultRestoreResourceDict, SnapMirrorRestoreSnapshotLocatorDic snapLocatorFileListDict, bool bSMB)
        {
            // Starts as success with a null message text, and empty input returns it unchanged.
            SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = (int)SDErrors.Success;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                if ((snapVaultRestoreResourceDict == null || snapVaultRestoreResourceDict.Count() <= 0)
                    && (snapLocatorFileListDict == null || snapLocatorFileListDict.Count() <= 0))
                {
                    PelnetiaLogger.LogTrace("There is no resource required to be restored from SnapVault secondary", null, null);
                    return response;
                }

                SDSnapshotRestoreResponse1 returnedValue = null;

                // Read so the job sub-task can be created under the current request. The sub-task
                // code depends on bSMB.
                SmRequestBase sdRequestBase = ThreadLocalStorage.GetSmRequestBase();

                // Begin Sub-Task for SnapVault Secondary
                if (bSMB == true)
                {
                    JobWrapper.CreateSDWSubTask(sdRequestBase, SmTaskCode.Restore, SmTaskCode.RestoreFromSecondarySMB, "Restore file on SMB share from SnapVault secondary");
                }
                else
                {
                    JobWrapper.CreateSDWSubTask(sdRequestBase, SmTaskCode.Restore, SmTaskCode.RestoreFromSecondarySAN, "Restore LUN from SnapVault secondary");
                }

                if (snapVaultRestoreResourceDict != null && snapVaultRestoreResourceDict.Count() > 0)
                {
                    returnedValue = RestoreBackupStrategyManager.GetRestoreBackupFromSecondaryStrategy(
                        snapVaultRestoreResourceDict).RestoreFromSnapVaultSecondary(bSMB, snapVaultRestoreResourceDict, snapLocatorFileListDict);
                    // A mount-and-copy failure, including a null reply, maps to SnapRestoreError
                    // with a fixed message. A success is copied through.
                    if (returnedValue == null || returnedValue.Message == null || returnedValue.Message.SDError != (int)SDErrors.Success)
                    {
                        response.Message.SDError = (int)SDErrors.SnapRestoreError;
                        response.Message.Message = SDResources.SNAPSHOTCONNECT_SECONDARY_FAILED;
                    }
                    else
                    {
                        response.Message.SDError = returnedValue.Message.SDError;
                        response.Message.Message = returnedValue.Message.Message;
                    }
                }

                // The SnapMirror result, success or failure, is copied through as it is. Only a
                // missing reply or message maps to SnapRestoreError.
                if (snapLocatorFileListDict.Count() > 0)
                {
                    returnedValue = RestoreBackupStrategyManager.GetRestoreBackupFromSecondaryStrategy(snapLocatorFileListDict).RestoreFromSnapVaultSecondary(bSMB, snapVaultRestoreResourceDict, snapLocatorFileListDict);
                    if (returnedValue == null || returnedValue.Message == null)
                    {
                        response.Message.SDError = (int)SDErrors.SnapRestoreError;
                        response.Message.Message = SDResources.SNAPSHOTCONNECT_SECONDARY_FAILED;
                    }
                    else
                    {
                        response.Message.SDError = returnedValue.Message.SDError;
                        response.Message.Message = returnedValue.Message.Message;
                    }
                }
                return response;
            }
            finally
            {
                // Concludes the sub-task with the final message in every outcome, including the
                // early return on empty input.
                JobWrapper.Conclude(response.Message, bSMB == true ? SmTaskCode.RestoreFromSecondarySMB : SmTaskCode.RestoreFromSecondarySAN);
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// SAN counterpart that builds both dictionaries from the metadata resources and always
        /// reports under the SAN sub-task code. Unlike the SMB overload, it has no empty-input
        /// shortcut. An empty list still creates a sub-task and returns success.
        /// </summary>
        static SDSnapshotRestoreResponse1 RestoreFromSnapVaultSecondary(List<SANRestoreResource> listResources)
        {
            SDSnapshotRestoreResponse1 response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = (int)SDErrors.Success;

            try
            {
                PelnetiaLogger.LogBeginFunction();               

                SDSnapshotRestoreResponse1 returnedValue = null;

                SmRequestBase sdRequestBase = ThreadLocalStorage.GetSmRequestBase();

                JobWrapper.CreateSDWSubTask(sdRequestBase, SmTaskCode.Restore, SmTaskCode.RestoreFromSecondarySAN, "Restore LUN from SnapVault secondary");

                RestoreResourceDict snapVaultRestoreResourceDict;
                SnapMirrorRestoreSnapshotLocatorDic snapLocatorFileListDict;
                SortResourcesPerRestoreType(listResources, out snapLocatorFileListDict, out snapVaultRestoreResourceDict);

                // Same mapping as the SMB overload: a mount-and-copy failure becomes
                // SnapRestoreError with a fixed message, and a success is copied through.
                if (snapVaultRestoreResourceDict != null && snapVaultRestoreResourceDict.Count() > 0)
                {
                    returnedValue = RestoreBackupStrategyManager.GetRestoreBackupFromSecondaryStrategy(
                        snapVaultRestoreResourceDict).RestoreFromSnapVaultSecondary(false, snapVaultRestoreResourceDict, snapLocatorFileListDict);
                    if (returnedValue == null || returnedValue.Message == null || returnedValue.Message.SDError != (int)SDErrors.Success)
                    {
                        response.Message.SDError = (int)SDErrors.SnapRestoreError;
                        response.Message.Message = SDResources.SNAPSHOTCONNECT_SECONDARY_FAILED;
                    }
                    else
                    {
                        response.Message.SDError = returnedValue.Message.SDError;
                        response.Message.Message = returnedValue.Message.Message;
                    }
                }

                // The SnapMirror result is copied through as it is, and only a missing reply maps
                // to SnapRestoreError.
                if (snapLocatorFileListDict.Count() > 0)
                {
                    returnedValue = RestoreBackupStrategyManager.GetRestoreBackupFromSecondaryStrategy(snapLocatorFileListDict).RestoreFromSnapVaultSecondary(false, snapVaultRestoreResourceDict, snapLocatorFileListDict);
                    if (returnedValue == null || returnedValue.Message == null)
                    {
                        response.Message.SDError = (int)SDErrors.SnapRestoreError;
                        response.Message.Message = SDResources.SNAPSHOTCONNECT_SECONDARY_FAILED;
                    }
                    else
                    {
                        response.Message.SDError = returnedValue.Message.SDError;
                        response.Message.Message = returnedValue.Message.Message;
                    }
                }
                return response;
            }
            finally
            {
                JobWrapper.Conclude(response.Message, SmTaskCode.RestoreFromSecondarySAN);
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Splits SAN secondary resources by the ONTAP version flag recorded on each resource.
        /// Older systems go to the mount-and-copy dictionary with their snapshot locator. Newer
        /// ones add their destination path to the file list of their SnapMirror locator. A
        /// newer-system resource with no destination path lands in neither dictionary.
        /// </summary>
        static void SortResourcesPerRestoreType(List<SANRestoreResource> listResources, out SnapMirrorRestoreSnapshotLocatorDic snapLocatorFileListDict, out RestoreResourceDict snapVaultRestoreResourceDict)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                snapVaultRestoreResourceDict = new RestoreResourceDict();
                snapLocatorFileListDict = new SnapMirrorRestoreSnapshotLocatorDic();
                #region Build storage resource dictionary and storage system dictionary
                foreach (var resource in listResources)
                {
                    if (!resource.IsStorageSystemONTAP803OrLater)
                    {
                        // A repeated resource keeps the first locator recorded for it.
                        if (!snapVaultRestoreResourceDict.ContainsKey(resource.Resource))
                        {
                            snapVaultRestoreResourceDict.Add(resource.Resource, resource.SnapLocator);
                        }

                        PelnetiaLogger.LogTrace(string.Format("Mount and file-copy method will be used to restore resource: {0}", resource.ResourceName), null, null);
                        continue;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(resource.DestinationPath))
                        {
                            if (!snapLocatorFileListDict.ContainsKey(resource.SnapMirrorSnapshotLocator))
                            {
                                PelnetiaLogger.LogTrace(string.Format("Add snapMirrorSnapshotLocator({0}:{1}=>{2}:{3}) to dictionary",
                                     resource.SnapMirrorSnapshotLocator.DestinationVserverName, resource.SnapMirrorSnapshotLocator.DestinationVolumeName,
                                     resource.SnapMirrorSnapshotLocator.SourceVserverName, resource.SnapMirrorSnapshotLocator.SourceVolumeName), null, null);
                                // The first path for a locator starts its list, and later distinct
                                // paths are appended.
                                snapLocatorFileListDict[resource.SnapMirrorSnapshotLocator] = new List<string> { resource.DestinationPath };
                            }
                            else if (!snapLocatorFileListDict[resource.SnapMirrorSnapshotLocator].Contains(resource.DestinationPath))
                            {
                                PelnetiaLogger.LogTrace(string.Format("Add file ({0}) to the file list of ({1}:{2}=>{3}:{4})", resource.DestinationPath,
                                    resource.SnapMirrorSnapshotLocator.DestinationVserverName, resource.SnapMirrorSnapshotLocator.DestinationVolumeName,
                                    resource.SnapMirrorSnapshotLocator.SourceVserverName, resource.SnapMirrorSnapshotLocator.SourceVolumeName), null, null);
                                snapLocatorFileListDict[resource.SnapMirrorSnapshotLocator].Add(resource.DestinationPath);
                            }
                        }
                    }
                }
               
                #endregion
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Restores each LUN from its snapshot in parallel under an SFSR job sub-task and records
        /// exactly one message per LUN. GenerateErrorResponse combines those messages into the
        /// result. For each LUN, a LUN attribute is set first, and the single-file snapshot restore
        /// runs only if setting it did not fail. Exceptions are not caught here, but the finally
        /// block still concludes the sub-task.
        /// </summary>
        public static SDSnapshotRestoreResponse1 DoSFSR(List<SANRestoreResource> listResources)
        {
            var response = new SDSnapshotRestoreResponse1();
            response.Message = new SDMessage();
            response.Message.SDError = (int)SDErrors.Success;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                SmRequestBase sdRequestBase = ThreadLocalStorage.GetSmRequestBase();
                JobWrapper.CreateSDWSubTask(sdRequestBase, SmTaskCode.Restore, SmTaskCode.RestoreSFSR, "Performing SFSR");

                ConcurrentBag<SMCoreContracts.SDMessage> listMessages = new ConcurrentBag<SMCoreContracts.SDMessage>();

                Parallel.ForEach(listResources, (resource) =>
                {
                    // Each worker thread receives the caller's thread-local request context before
                    // it creates its own per-LUN sub-task.
                    ThreadLocalStorage.SetSmRequestBase(sdRequestBase);
                    JobWrapper.CreateSDWSubTask(ThreadLocalStorage.GetSmRequestBase(), SmTaskCode.Restore, SmTaskCode.RestoreSFSR, "Restore LUN from Snapshot");
                    
                    SDMessage message = new SDMessage();
                    message.SDError = (int)SDErrors.Success;
                    message.Message = string.Empty;

                    // Added before any check, so every LUN contributes exactly one message. Later
                    // changes to that message object are still seen through the bag.
                    listMessages.Add(message);

                    // A LUN with a missing storage system, disk path or snapshot name fails with
                    // SnapRestoreError, and no storage call is made for it.
                    if (string.IsNullOrEmpty(resource.StorageSystem) || string.IsNullOrEmpty(resource.FilerDiskPath) || string.IsNullOrEmpty(resource.Snapshotname))
                    {
                        PelnetiaLogger.LogTrace("Invalid storagesystem or filerDiskPath or SnapshotName.", null, null);
                        message.SDError = (int)SDErrors.SnapRestoreError;
                        message.Message = "Invalid storagesystem or filerDiskPath or SnapshotName.";

                        return;
                    }

                    SetLunAttributeRequest setLunAttributeRequest = new SetLunAttributeRequest();

                    setLunAttributeRequest.StorageSystem = resource.StorageSystem;
                    setLunAttributeRequest.Path = resource.FilerDiskPath;
                    // The attribute is set to yes before the restore. If setting it fails, the
                    // LUN's message takes the storage error and its restore is skipped.
                    setLunAttributeRequest.Name = "@Anvil@SFSROnline";
                    setLunAttributeRequest.Value = "yes";
                    SetLunAttributeResponse setLUNAttributeResponse = StorageServiceProviderFactory.GetLunManagementManager(resource.StorageSystem).SetLUNAttribute(setLunAttributeRequest);

                    // A null response or null result counts as success, both here and for the
                    // restore call below. Only an explicit non-success code fails the LUN.
                    if (null != setLUNAttributeResponse && null != setLUNAttributeResponse.Result && setLUNAttributeResponse.Result.SDError != (int)SDErrors.Success)
                    {
                        message.SDError = setLUNAttributeResponse.Result.SDError;
                        message.Message = setLUNAttributeResponse.Result.Message;
                        PelnetiaLogger.LogTrace(string.Format("Failed to set LUN attribute. Error: {0} - {1}", message.SDError, message.Message), null, null);

                        return;
                    }


                    SingleFileSnapshotRestoreRequest singleFileSnapshotRestoreRequest = new SingleFileSnapshotRestoreRequest();
                    singleFileSnapshotRestoreRequest.StorageSystem = resource.StorageSystem;
                    singleFileSnapshotRestoreRequest.Path = resource.FilerDiskPath;
                    singleFileSnapshotRestoreRequest.SnapName = resource.Snapshotname;
                    SingleFileSnapshotRestoreResponse singleFileSnapshotRestoreResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.SingleFileSnapshotRestore(singleFileSnapshotRestoreRequest);

                    if (null != singleFileSnapshotRestoreResponse && null != singleFileSnapshotRestoreResponse.Result && singleFileSnapshotRestoreResponse.Result.SDError != (int)SDErrors.Success)
                    {
                        message.SDError = singleFileSnapshotRestoreResponse.Result.SDError;
                        message.Message = singleFileSnapshotRestoreResponse.Result.Message;
                        PelnetiaLogger.LogTrace(string.Format("Failed to do single file snapshot restore. Error: {0} - {1}", message.SDError, message.Message), null, null);
                    }
                });

                // Combines the per-LUN messages into the single response that is handed back to
                // RestoreSAN.
                response = RestoreBackupHelper.GenerateErrorResponse(listMessages);
            }
            finally
            {
                JobWrapper.Conclude(response.Message, SmTaskCode.RestoreSFSR);
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
    }
}
