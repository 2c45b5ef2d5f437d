/*
 * Deletes the snapshots named in a delete request. Each request entry is first grouped into a
 * per-storage-system map of snapshot name to volume list. One parallel task then runs for each
 * storage system and snapshot pair, and each task calls the snapshot management provider; the task
 * results are merged into one response. An entry is grouped by its explicit storage system and
 * volume name or, failing that, by resolving its access point through the resource graph. Two
 * dictionaries keyed by the resolved storage system id are shared along this path: one holds the
 * snapshot-to-volumes lists, the other holds the resource type that picks each task's removal
 * strategy. Remove builds both dictionaries that RemoveResource reads, then writes a success or
 * failure event from the merged results.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Infrastructure;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace SnapDrive.Pelnetia.Core
{
    public static class RemoveBackupManager
    {
        /// <summary>
        /// Entry point for snapshot removal. Exceptions from validation, grouping or the removal
        /// tasks are caught here and turned into an error response through
        /// RemoveBackupHelper.GenerateErrorResponse. The finally block then writes an event log
        /// entry that summarises the outcome.
        /// </summary>
        public static SDSnapshotsDeleteResponse Remove(SDSnapshotsDeleteRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SDSnapshotsDeleteResponse response = null;
            try
            {
                // Validation runs before anything else; any exception it throws goes to the catch
                // below, so no grouping or deletion is attempted.
                RemoveBackupHelper.ValidateRequest(request);
                // The start event names only the first entry's snapshot, even when the request
                // holds several entries.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, (uint)VSS_BACKUP_APP_ID.REMOVE_BACKUP,
                                   (uint)VSS_BACKUP_APP_MSGID.REMOVEBA_DELETING_SNAPSHOT_INFO,
                                   request.inParams[0].SnapshotLocator.SnapshotName);
                // The outer key is the resolved storage system; the inner map goes from snapshot
                // name to the volumes on that system. Example: entries (S1, A, v1), (S1, A, v2)
                // and (S2, A, v1) give {A: {S1: [v1, v2], S2: [v1]}}, which later becomes two
                // tasks.
                Dictionary<SDNetworkResourceId, Dictionary<string, List<string>>> storageSnapshotDict = new Dictionary<SDNetworkResourceId, Dictionary<string, List<string>>>();
                // Resource type per storage system. Both grouping methods fill it whenever they
                // add a storage system to the other dictionary, so RemoveResource can index it
                // without a missing key.
                Dictionary<SDNetworkResourceId, ResourceType> storageResourceTypeDict = new Dictionary<SDNetworkResourceId, ResourceType>();
                foreach (var snapshotDeleteParam in request.inParams)
                {
                    // An explicit storage system and volume take precedence, and the access point
                    // is used only when they are absent. Entries with neither are skipped without
                    // any log line.
                    if (RemoveBackupHelper.HasStorageSystemNameAndVolume(snapshotDeleteParam))
                    {
                        // A false return skips only this entry, and the remaining entries are
                        // still grouped. If every entry is skipped, RemoveResource throws on the
                        // empty dictionary.
                        if (!GroupStorageSystemAndSnapshotFromRequestStorageSystemName(snapshotDeleteParam, storageSnapshotDict, storageResourceTypeDict))
                        {
                            PelnetiaLogger.LogTrace(String.Format("Failed to add {0} in the dictionary", snapshotDeleteParam.SnapshotLocator.StorageSystemName));
                        }
                    }
                    else if (snapshotDeleteParam.SnapshotLocator != null && snapshotDeleteParam.SnapshotLocator.AccessPoint != null)
                    {
                        if (!GroupStorageSystemAndSnapshotFromRequestAccessPoint(snapshotDeleteParam, storageSnapshotDict, storageResourceTypeDict))
                        {
                            PelnetiaLogger.LogTrace(String.Format("Failed to add {0} in the dictionary", snapshotDeleteParam.SnapshotLocator.AccessPoint.ResourceName));
                        }
                    }
                }
                // Exceptions from RemoveResource fall into the catch below, including an
                // AggregateException from Task.WaitAll when a task faults.
                response = RemoveResource(request, storageSnapshotDict, storageResourceTypeDict);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("RemoveSnapshot failed with exception", ex);
                response = RemoveBackupHelper.GenerateErrorResponse(request, ex);
            }
            finally
            {
                // The removal counts as failed as soon as any result's SDError differs from
                // ERROR_SUCCESS; three lists are accumulated for the error event.
                bool removeSucceeded = true;
                string failedSnapshotList = String.Empty;
                string failedErrorList = String.Empty;
                string failedMessageList = String.Empty;
                // A failing result with a null Snapshot still adds to the error and message lists,
                // but adds nothing to the snapshot list.
                foreach (var deleteResult in response.deleteResults)
                {
                    if (deleteResult.Message.SDError != (int)PelnetiaSDErrors.ERROR_SUCCESS)
                    {
                        removeSucceeded = false;
                        failedErrorList = failedErrorList + deleteResult.Message.SDError.ToString() + ",";
                        // Message items take the form code-text. Two failures, code 5 with "busy"
                        // and code 7 with an empty message, give "5-busy;7-message is empty;", and
                        // the error list becomes "5,7" after trimming.
                        failedMessageList = failedMessageList + deleteResult.Message.SDError.ToString() + "-";
                        if (!String.IsNullOrEmpty(deleteResult.Message.Message))
                        {
                            failedMessageList = failedMessageList + deleteResult.Message.Message + ";";
                        }
                        else
                        {
                            failedMessageList = failedMessageList + "message is empty;";
                        }
                        if (deleteResult.Snapshot != null)
                        {
                            // A failed snapshot is identified by its storage system name, falling
                            // back to the access point resource name, and to an empty item when
                            // neither is available.
                            if (String.IsNullOrEmpty(deleteResult.Snapshot.StorageSystemName))
                            {
                                if (deleteResult.Snapshot.AccessPoint != null)
                                {
                                    failedSnapshotList = failedSnapshotList + deleteResult.Snapshot.AccessPoint.ResourceName + ",";
                                }
                                else
                                {
                                    failedSnapshotList = failedSnapshotList + ",";
                                }
                            }
                            else
                            {
                                failedSnapshotList = failedSnapshotList + deleteResult.Snapshot.StorageSystemName + ",";
                            }
                        }
                    }
                }
                char[] charsToTrim = { ',' };
                // TrimEnd removes every trailing comma, not just one, so empty items at the end of
                // the snapshot list disappear; the message list ends with ';' and is left as is.
                failedErrorList = failedErrorList.TrimEnd(charsToTrim);
                failedSnapshotList = failedSnapshotList.TrimEnd(charsToTrim);
                // Computed defensively because this block also runs after the catch, when the
                // request may be null or have no entries.
                var firstParam = (request != null && request.inParams != null) ? request.inParams.FirstOrDefault() : null;
                string firstSnapshotName = (firstParam != null && firstParam.SnapshotLocator != null) ? firstParam.SnapshotLocator.SnapshotName : String.Empty;
                if (removeSucceeded)
                {
                    PelnetiaLogger.LogEvent(EventLogEntryType.Information, (uint)VSS_BACKUP_APP_ID.REMOVE_BACKUP,
                                       (uint)VSS_BACKUP_APP_MSGID.REMOVEBA_SUCCESS_INFO,
                                       firstSnapshotName);
                }
                else
                {
                    PelnetiaLogger.LogEvent(EventLogEntryType.Error, (uint)VSS_BACKUP_APP_ID.REMOVE_BACKUP,
                                        (uint)VSS_BACKUP_APP_MSGID.REMOVEBA_FAILED_WITH_EXCEPTION,
                                        firstSnapshotName,
                                        failedSnapshotList, failedErrorList, failedMessageList);
                }
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Needs both dictionaries filled by the grouping methods in Remove, and throws
        /// PelnetiaException when no storage system was grouped. It starts one task per storage
        /// system and snapshot name pair, waits for all of them, and merges their responses via
        /// RemoveBackupHelper.GenerateResponse.
        /// </summary>
        public static SDSnapshotsDeleteResponse RemoveResource(SDSnapshotsDeleteRequest request, Dictionary<SDNetworkResourceId, Dictionary<string, List<string>>> storageSnapshotDict,
                                                               Dictionary<SDNetworkResourceId, ResourceType> storageResourceTypeDict)
        {
            SDSnapshotsDeleteResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Reached when every request entry was skipped during grouping; the exception
                // propagates to Remove, which converts it into an error response.
                if (storageSnapshotDict.Count() <= 0)
                {
                    PelnetiaException pelnetiaEx = new PelnetiaException(SDResources.REMOVEBA_ERRORINVAL_397, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError("Error: Invalid Input specified for remove backup. Please check the specified input.");
                    throw pelnetiaEx;
                }

                List<Task<SDSnapshotsDeleteResponse>> tasks = new List<Task<SDSnapshotsDeleteResponse>>();
                foreach (var storageSystemSnapshot in storageSnapshotDict)
                {
                    //This is required so that we retrieve the resource type of the correct resource.
                    //The invoker of this method will have stored the resource type by the resource id.
                    ResourceType resourcetype = storageResourceTypeDict[storageSystemSnapshot.Key];

                    var snapshots = storageSystemSnapshot.Value;
                    foreach (var snapshot in snapshots)
                    {
                        // The storage system's Name, not the id object, becomes the task's storage
                        // system id; in the access-point path, this Name is set from the resource
                        // graph key.
                        var taskData = new RemoveTaskInputData(storageSystemSnapshot.Key.Name, resourcetype, snapshot.Key, snapshot.Value);

                        //Each unique storage system is taken as an individual entity to be deleted.
                        //This would mean, a {SnapshotName1, {StorageSystem1 - Volume1, StorageSystem1 - Volume2, ...}}
                        //for first thread. A {SnapshotName1, {StorageSystem2 - Volume1, StorageSystem2 - Volume2, ...}}
                        //for second thread.

                        //This approach is required so that hostdiscovery is not invoked multiple time when user requests
                        // multiple backup deletes via the same request.
                        
                        #region TPL Changes
                        Task<SDSnapshotsDeleteResponse> deleteResourceTask = new Task<SDSnapshotsDeleteResponse>(RemoveStorageSystemResources, taskData);

                        if (deleteResourceTask != null)
                        {
                            tasks.Add(deleteResourceTask);
                        }
                        #endregion
                    }
                }
                //Start all the task.
                Parallel.ForEach(tasks,
                                 (task) =>
                                 {
                                     // Start queues each task on the current task scheduler, so
                                     // Parallel.ForEach only issues the Start calls concurrently;
                                     // the deletions themselves run as separate tasks.
                                     task.Start();
                                 });
                //Wait for all the task to complete.
                Task.WaitAll(tasks.ToArray());
                //We now interate over the response list and club the responses into a single response for this entire request.
                response = RemoveBackupHelper.GenerateResponse(tasks);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Performs the actual deletion of snapshots. There would be a separate separate
        /// thread for different storage system resource.
        /// </summary>
        /// <param name="taskInput">Contains StorageSystemId, StorageSystem volumes</param>
        public static SDSnapshotsDeleteResponse RemoveStorageSystemResources(object taskInput)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The task state was set in RemoveResource; the cast expects the
                // RemoveTaskInputData passed there.
                RemoveTaskInputData input = taskInput as RemoveTaskInputData;

                // Only SMB share resource types yield a strategy; for all other types, strategy is
                // null and both flag checks are passed over.
                IRemoveBackupStrategy strategy = RemoveBackupStrategyManager.GetRemoveBackupStrategy(input.ResourceType);
                if (strategy != null)
                {
                    if (strategy.PreRemoveBackupProcessingNeeded)
                    {
                    }
                }


                PelnetiaLogger.LogTrace("Invoking RemoveSnapshot on SnapshotMgmtServiceProvider..");
                // One provider call per task removes this snapshot from every volume grouped for
                // this storage system.
                RemoveSnapshotResponse SMCoreResponse =
                    StorageServiceProviderFactory.SnapshotMgmtServiceProvider.RemoveSnapshot(input.GetRemoveSnapshotRequest());
                if (strategy != null)
                {
                    if (strategy.PostRemoveBackupProcessingNeeded)
                    {
                    }
                }
                PelnetiaLogger.LogTrace("Generating response");
                // Converts the provider's result for this storage system and snapshot into a
                // response, which RemoveResource later merges with the other tasks' responses.
                SDSnapshotsDeleteResponse response = RemoveBackupHelper.GenerateResponse(input, SMCoreResponse);
                return response;
            } //try
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Groups one entry by its explicit storage system and volume name. Returns false on
        /// missing fields, or when the system name cannot be resolved; in that case the
        /// PelnetiaException is caught and logged.
        /// </summary>
        private static bool GroupStorageSystemAndSnapshotFromRequestStorageSystemName(
            SnapshotDeleteParam inParam,
            Dictionary<SDNetworkResourceId, Dictionary<string, List<string>>> storageSnapshotDict,
            Dictionary<SDNetworkResourceId, ResourceType> storageResourceTypeDict)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (inParam == null || inParam.SnapshotLocator == null)
                {
                    PelnetiaLogger.LogError("Error: Invalid Snapshot deletion request.");
                    return false;
                }

                // All three names must be non-empty; any missing one makes the caller skip the
                // entry.
                if (string.IsNullOrEmpty(inParam.SnapshotLocator.SnapshotName) || string.IsNullOrEmpty(inParam.SnapshotLocator.StorageVolumeName) ||
                    string.IsNullOrEmpty(inParam.SnapshotLocator.StorageSystemName))
                {
                    PelnetiaLogger.LogError("Error: Invalid snapshot or storage or volume name.");
                    return false;
                }

                // The name is looked up in NetworkResourceIdCache. A null result throws, and the
                // catch below turns it into a false return, so only this entry is dropped.
                SDNetworkResourceId storageSystem = NetworkResourceIdCache.Resolve(inParam.SnapshotLocator.StorageSystemName);
                if (storageSystem == null)
                {
                    string message = string.Format(SDResources.INVALID_STORAGE_SYSTEM, inParam.SnapshotLocator.StorageSystemName);
                    PelnetiaException ex = new PelnetiaException(message, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(string.Format("Invalid storage system specified in the request: {0}. Please check the specified input",
                                                     inParam.SnapshotLocator.StorageSystemName));
                    throw ex;
                }

                // The inner map is reused when the storage system is already a key, so several
                // entries for one system end up in the same task group.
                Dictionary<string, List<string>> snapshotDeleteParams = null;
                if (storageSnapshotDict.ContainsKey(storageSystem))
                {
                    snapshotDeleteParams = storageSnapshotDict[storageSystem];
                    PelnetiaLogger.LogTrace(String.Format("{0} is already in the dictionary of storage system.", inParam.SnapshotLocator.StorageSystemName));
                }
                else
                {
                    snapshotDeleteParams = new Dictionary<string, List<string>>();
                    storageSnapshotDict[storageSystem] = snapshotDeleteParams;
                    PelnetiaLogger.LogTrace(String.Format("{0} is added to the dictionary of storage system.", inParam.SnapshotLocator.StorageSystemName));
                }

                //now add snapshot name
                if (!snapshotDeleteParams.ContainsKey(inParam.SnapshotLocator.SnapshotName) || snapshotDeleteParams[inParam.SnapshotLocator.SnapshotName] == null)
                {
                    // A missing or null volume list is replaced by a new list that holds just this
                    // volume.
                    snapshotDeleteParams[inParam.SnapshotLocator.SnapshotName] = new List<string>() { inParam.SnapshotLocator.StorageVolumeName };
                    PelnetiaLogger.LogTrace(String.Format("{0} is added to the dictionary of snapshot.", inParam.SnapshotLocator.StorageSystemName));
                }
                else
                {
                    // A volume is added only once per snapshot name, so duplicate entries do not
                    // send the same volume to the provider twice.
                    if (!snapshotDeleteParams[inParam.SnapshotLocator.SnapshotName].Contains(inParam.SnapshotLocator.StorageVolumeName))
                    {
                        PelnetiaLogger.LogTrace(String.Format("{0} is already in the dictionary of snapshot.", inParam.SnapshotLocator.SnapshotName));
                        snapshotDeleteParams[inParam.SnapshotLocator.SnapshotName].Add(inParam.SnapshotLocator.StorageVolumeName);
                    }
                }
                //now add the resource type
                if (inParam.SnapshotLocator.AccessPoint != null)
                {
                    // The assignment is unconditional: the last entry grouped for a storage system
                    // decides its resource type, overwriting any type set earlier by either
                    // grouping method.
                    storageResourceTypeDict[storageSystem] = inParam.SnapshotLocator.AccessPoint.ResourceType;
                }
                else
                {
                    //this should not happen
                    storageResourceTypeDict[storageSystem] = ResourceType.Unsupported;
                }
                return true;
            }
            catch (PelnetiaException ex)
            {
                // Only PelnetiaException is caught; other exceptions propagate to Remove and end
                // the whole request in an error response.
                PelnetiaLogger.LogError("Catch an error in GroupStorageSystemAndSnapshotFromRequestStorageSystemName().", ex);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Groups one entry by asking the resource graph which storage systems and volumes back its
        /// access point. One access point can fan out to several storage systems, and each gets the
        /// snapshot name with its own volumes. Returns false, through the PelnetiaException catch,
        /// when the graph lookup fails or yields no resolvable system or no volumes at all.
        /// </summary>
        private static bool GroupStorageSystemAndSnapshotFromRequestAccessPoint(
            SnapshotDeleteParam inParam,
            Dictionary<SDNetworkResourceId, Dictionary<string, List<string>>> storageSnapshotDict,
            Dictionary<SDNetworkResourceId, ResourceType> storageResourceTypeDict)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (inParam == null || inParam.SnapshotLocator == null || inParam.SnapshotLocator.AccessPoint == null)
                {
                    PelnetiaLogger.LogError("Error: Invalid Snapshot deletion request.");
                    return false;
                }

                // The graph helper takes an array, so the single access point is wrapped in a
                // one-element list.
                List<SDStorageResource> resources = new List<SDStorageResource>();
                resources.Add(inParam.SnapshotLocator.AccessPoint);
                var response =
                    ResourceGraphHelper.GetResourceGraphInfoPerStorageSystem(resources.ToArray());
                if (response == null)
                {
                    string message = string.Format(SDResources.FAILED_GET_FOOTPRINT_FROM_RESOURCE, inParam.SnapshotLocator.AccessPoint.ResourceName);
                    PelnetiaException ex = new PelnetiaException(message, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(string.Format("Failed to get storage footprint for resources in the request: {0}", inParam.SnapshotLocator.AccessPoint.ResourceName));
                    throw ex;
                }

                // Each storage system of the footprint that resolves keeps the volumes of its own
                // graph.
                List<KeyValuePair<SDNetworkResourceId, IEnumerable<string>>> storageSystemVolumes = new List<KeyValuePair<SDNetworkResourceId, IEnumerable<string>>>();
                // Graph keys that are empty or do not resolve through NetworkResourceIdCache are
                // dropped without error; only the checks below fail the entry.
                foreach (var dict in response.StorageSystemResourceGraph)
                {
                    if (!String.IsNullOrEmpty(dict.Key))
                    {
                        var storageSystem = NetworkResourceIdCache.Resolve(dict.Key);
                        if (storageSystem != null)
                        {
                            // The graph key is written into the resolved id's Name because
                            // RemoveResource passes Name to each task as its storage system id.
                            storageSystem.Name = dict.Key;
                            storageSystemVolumes.Add(new KeyValuePair<SDNetworkResourceId, IEnumerable<string>>(storageSystem, dict.Value.GetStorageVolumeList()));
                        }
                    }
                }
                
                if (storageSystemVolumes.Count <= 0)
                {
                    string message = string.Format(SDResources.INVALID_RESOURCES_NAME, inParam.SnapshotLocator.AccessPoint.ResourceName);
                    PelnetiaException ex = new PelnetiaException(message, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(string.Format("Invalid resources specified in the request: {0}. Please check the specified input.",
                                                     inParam.SnapshotLocator.AccessPoint.ResourceName));
                    throw ex;
                }

                // Fails only when every resolved system has no volumes; otherwise, systems without
                // volumes are skipped by the Where below. Example: A with [v1] and B with none
                // groups only A.
                if (storageSystemVolumes.All(pair => pair.Value.Count() <= 0))
                {
                    string message = string.Format(SDResources.FAILED_TO_GET_VOLUME_FROM_RESOURCE, inParam.SnapshotLocator.AccessPoint.ResourceName);
                    PelnetiaException ex = new PelnetiaException(message, SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(string.Format("Failed to get storage volume for resources in the request: {0}. Please check the specified input.",
                                                     inParam.SnapshotLocator.AccessPoint.ResourceName));
                    throw ex;
                }

                foreach (var systemVolumes in storageSystemVolumes.Where(pair => pair.Value.Count() > 0))
                {
                    SDNetworkResourceId storageSystem = systemVolumes.Key;
                    IEnumerable<string> distinctVolumNames = systemVolumes.Value;
                    Dictionary<string, List<string>> snapshotDeleteParams = null;
                    if (storageSnapshotDict.ContainsKey(storageSystem))
                    {
                        snapshotDeleteParams = storageSnapshotDict[storageSystem];
                        PelnetiaLogger.LogTrace(String.Format("{0} is already in the dictionary of storage system.", storageSystem.ToString()));
                    }
                    else
                    {
                        snapshotDeleteParams = new Dictionary<string, List<string>>();
                        storageSnapshotDict[storageSystem] = snapshotDeleteParams;
                        PelnetiaLogger.LogTrace(String.Format("{0} is added to the dictionary of storage system.", storageSystem.ToString()));
                    }

                    //now add snapshot name
                    if (!snapshotDeleteParams.ContainsKey(inParam.SnapshotLocator.SnapshotName))
                    {
                        snapshotDeleteParams[inParam.SnapshotLocator.SnapshotName] = new List<string>();
                        snapshotDeleteParams[inParam.SnapshotLocator.SnapshotName].AddRange(distinctVolumNames);
                        PelnetiaLogger.LogTrace(String.Format("{0} is added to the dictionary of snapshot.", storageSystem.ToString()));
                    }
                    else
                    {
                        PelnetiaLogger.LogTrace(String.Format("{0} is already in the dictionary of snapshot.", storageSystem.ToString()));
                        // The merge keeps volumes unique per snapshot name by running a linear
                        // Contains check on the list for each volume.
                        foreach (string volumeItem in distinctVolumNames)
                        {
                            if (!snapshotDeleteParams[inParam.SnapshotLocator.SnapshotName].Contains(volumeItem))
                            {
                                snapshotDeleteParams[inParam.SnapshotLocator.SnapshotName].Add(volumeItem);
                            }
                        }
                    }

                    //now add the resource type
                    if (!storageResourceTypeDict.ContainsKey(storageSystem))
                    {
                        storageResourceTypeDict[storageSystem] = inParam.SnapshotLocator.AccessPoint.ResourceType;
                    }
                }
                return true;
            }
            catch (PelnetiaException ex)
            {
                // As in the other grouping method, only PelnetiaException becomes a false return;
                // other exceptions reach Remove's catch.
                PelnetiaLogger.LogError("Catch an error in GroupStorageSystemAndSnapshotFromRequestStorageSystemName().", ex);
                return false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

    }
}
