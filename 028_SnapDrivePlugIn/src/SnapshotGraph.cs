/*
 * Groups snapshot resources by snapshot name and turns each group into snapshot restore requests.
 * Primary resources go into graph, which keeps one merged SnapResourceInfo per name. Secondary
 * resources go into secondaryGraph, which keeps a list per name and merges only entries whose
 * storage system, volume and snapshot names match. Callers fill the dictionaries through the Add
 * methods and then call a Generate method. Generation builds one request for a name's file systems
 * and another for its files, each with force restore and consistency-check bypass set.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapDrivePlugIn
{
    public class SnapshotGraph
    {
        /// <summary>
        /// Snapshot name to merged primary resources; public, so callers can also read or replace
        /// it directly.
        /// </summary>
        public Dictionary<string, SnapResourceInfo> graph = new Dictionary<string, SnapResourceInfo>();
        /// <summary>
        /// Snapshot name to the secondary resources, one entry per distinct storage system, volume
        /// and snapshot combination.
        /// </summary>
        public Dictionary<string, List<SnapResourceInfo>> secondaryGraph = new Dictionary<string, List<SnapResourceInfo>>();

        /// <summary>
        /// The first resource for a name is stored as is; later ones append their Files and
        /// FileSystems into it. Null resources are ignored.
        /// </summary>
        public void AddPrimarySnapResource(string snapshotName, SnapResourceInfo snapResourceInfo)
        {
            if (snapResourceInfo == null)
                return;

            SnapResourceInfo resourceGraphNode = null;
            bool found = graph.TryGetValue(snapshotName, out resourceGraphNode);
            if (!found || resourceGraphNode == null)
            {
                // The caller's object itself is stored, so later merges for this name change that
                // object.
                graph[snapshotName] = snapResourceInfo;
                return;
            }

            if (snapResourceInfo.Files != null)
            {
                if (resourceGraphNode.Files == null)
                {
                    // The incoming list instance is adopted, so later AddRange calls also grow a
                    // list the caller may still hold.
                    resourceGraphNode.Files = snapResourceInfo.Files;
                }
                else
                {
                    // Duplicates are not filtered, so adding the same resource twice lists it
                    // twice.
                    resourceGraphNode.Files.AddRange(snapResourceInfo.Files);
                }
            }

            if (snapResourceInfo.FileSystems != null)
            {
                if (resourceGraphNode.FileSystems == null)
                {
                    resourceGraphNode.FileSystems = snapResourceInfo.FileSystems;
                }
                else
                {
                    resourceGraphNode.FileSystems.AddRange(snapResourceInfo.FileSystems);
                }
            }
        }

        /// <summary>
        /// Adds a secondary resource under its snapshot name. It merges into an existing entry for
        /// the same storage location, or appends it as a new entry otherwise.
        /// </summary>
        public void AddSecondarySnapResource(string snapshotName, SnapResourceInfo snapResourceInfo)
        {
            if (snapResourceInfo == null)
                return;

            List<SnapResourceInfo> resourceGraphNode = null;
            bool found = secondaryGraph.TryGetValue(snapshotName, out resourceGraphNode);
            // A missing key, a null list or an empty list all start a fresh one-item list.
            if (!found || resourceGraphNode == null || resourceGraphNode.Count() <= 0)
            {
                secondaryGraph[snapshotName] = new List<SnapResourceInfo> { snapResourceInfo };
                return;
            }

            // The storage system name is compared ignoring case, but the volume and snapshot names
            // are case-sensitive. So "FAS1" matches "fas1", while "vol1" does not match "Vol1".
            var duplicateNode = resourceGraphNode.Where(snapInfo => string.Compare(snapInfo.Snap.StorageSystemName, snapResourceInfo.Snap.StorageSystemName, true) == 0
                                                                    && string.Compare(snapInfo.Snap.StorageVolumeName, snapResourceInfo.Snap.StorageVolumeName) == 0
                                                                    && string.Compare(snapInfo.Snap.SnapshotName, snapResourceInfo.Snap.SnapshotName) == 0);

            // With no match, the resource becomes a separate entry in the same list.
            if (duplicateNode == null || duplicateNode.Count() <= 0 || duplicateNode.First() == null)
            {
                resourceGraphNode.Add(snapResourceInfo);
                return;
            }

            // Only the first matching entry receives the merged lists.
            var duplicate = duplicateNode.First();
            if (snapResourceInfo.Files != null)
            {
                if (duplicate.Files == null)
                {
                    duplicate.Files = snapResourceInfo.Files;
                }
                else
                {
                    duplicate.Files.AddRange(snapResourceInfo.Files);
                }
            }

            if (snapResourceInfo.FileSystems != null)
            {
                if (duplicate.FileSystems == null)
                {
                    duplicate.FileSystems = snapResourceInfo.FileSystems;
                }
                else
                {
                    duplicate.FileSystems.AddRange(snapResourceInfo.FileSystems);
                }
            }
        }

        /// <summary>
        /// For each snapshot name, makes up to two requests: one for its file systems and one for
        /// its files. Each request holds a single param whose Snapshots array has one locator per
        /// resource, in the same order as StorageResources. Example: two file systems and one file
        /// under "s1" give two requests, with two locators and one locator.
        /// </summary>
        public List<SDSnapshotRestoreRequest1> GeneratePrimaryRestoreRequests(SmRestoreRequest request)
        {
            List<SDSnapshotRestoreRequest1> restoreRequests = new List<SDSnapshotRestoreRequest1>();

            foreach (KeyValuePair<string, SnapResourceInfo> snap in graph)
            {
                if (snap.Value.FileSystems != null && snap.Value.FileSystems.Count() > 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("Snapshot: {0}", snap.Key));
                    var restoreRequest = new SDSnapshotRestoreRequest1(request);
                    var restoreParams = new List<SnapshotRestoreParam1>();

                    var restoreParam = new SnapshotRestoreParam1();
                    var snapshots = new List<SnapshotLocator>();
                    foreach (var fileSystem in snap.Value.FileSystems)
                    {
                        PelnetiaLogger.LogTrace(fileSystem.ResourceName);
                        var snapshot = new SnapshotLocator();
                        snapshot.SnapshotName = snap.Key;
                        snapshot.AccessPoint = fileSystem;
                        snapshots.Add(snapshot);
                    }
                    restoreParam.StorageResources = snap.Value.FileSystems.ToArray();
                    restoreParam.Snapshots = snapshots.ToArray();
                    // Every generated param forces the restore and bypasses the consistency check.
                    restoreParam.ForceRestore = true;
                    restoreParam.ForceRestoreSpecified = true;
                    restoreParam.ByPassConsistencyCheck = true;
                    restoreParams.Add(restoreParam);

                    restoreRequest.SnapshotRestoreParams = restoreParams.ToArray();
                    restoreRequests.Add(restoreRequest);
                }

                // Files get a separate request from file systems, even when both belong to the
                // same snapshot.
                if (snap.Value.Files != null && snap.Value.Files.Count() > 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("Snapshot: {0}", snap.Key));
                    var restoreRequest = new SDSnapshotRestoreRequest1(request);
                    var restoreParams = new List<SnapshotRestoreParam1>();

                    var restoreParam = new SnapshotRestoreParam1();
                    var snapshots = new List<SnapshotLocator>();
                    foreach (var file in snap.Value.Files)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Snapshot: {0}", snap.Key));
                        PelnetiaLogger.LogTrace(file.ResourceName);
                        var snapshot = new SnapshotLocator();
                        snapshot.SnapshotName = snap.Key;
                        snapshot.AccessPoint = file;
                        snapshots.Add(snapshot);
                    }
                    restoreParam.StorageResources = snap.Value.Files.ToArray();
                    restoreParam.Snapshots = snapshots.ToArray();
                    restoreParam.ForceRestore = true;
                    restoreParam.ForceRestoreSpecified = true;
                    restoreParam.ByPassConsistencyCheck = true;
                    restoreParams.Add(restoreParam);

                    restoreRequest.SnapshotRestoreParams = restoreParams.ToArray();
                    restoreRequests.Add(restoreRequest);
                }
            }

            return restoreRequests;
        }

        /// <summary>
        /// Makes two passes over secondaryGraph. The first builds one request per name holding the
        /// file systems of all its entries; the second does the same for files. All file-system
        /// requests therefore come before any file request.
        /// </summary>
        public List<SDSnapshotRestoreRequest1> GenerateSecondaryRestoreRequests(SmRestoreRequest request)
        {
            List<SDSnapshotRestoreRequest1> restoreRequests = new List<SDSnapshotRestoreRequest1>();

            //for vms & vmkds
            foreach (KeyValuePair<string, List<SnapResourceInfo>> secondarySnap in secondaryGraph)
            {
                PelnetiaLogger.LogTrace(string.Format("Snapshot: {0}", secondarySnap.Key));
                var secondaryRestoreRequest = new SDSnapshotRestoreRequest1(request);
                var secondaryRestoreParams = new List<SnapshotRestoreParam1>();
                var secondaryRestoreParam = new SnapshotRestoreParam1();

                var secondarySnapshots = new List<SnapshotLocator>();
                var secondaryFileSystems = new List<SDStorageResource>();
                foreach (var secondarySnapshot in secondarySnap.Value)
                {
                    if (secondarySnapshot.FileSystems != null && secondarySnapshot.FileSystems.Count() > 0)
                    {
                        //add it to redirect restore params
                        foreach (var secondaryFileSystem in secondarySnapshot.FileSystems)
                        {
                            PelnetiaLogger.LogTrace(secondaryFileSystem.ResourceName);
                            var secondarySnapshotFileSystem = new SnapshotLocator();
                            secondarySnapshotFileSystem.SnapshotName = secondarySnap.Key;
                            secondarySnapshotFileSystem.AccessPoint = secondaryFileSystem;
                            // Storage system and volume names are copied only when both are
                            // present; otherwise the locator carries only the snapshot name and
                            // resource.
                            if (secondarySnapshot.Snap != null && !string.IsNullOrEmpty(secondarySnapshot.Snap.StorageSystemName) && !string.IsNullOrEmpty(secondarySnapshot.Snap.StorageVolumeName))
                            {
                                secondarySnapshotFileSystem.StorageSystemName = secondarySnapshot.Snap.StorageSystemName;
                                secondarySnapshotFileSystem.StorageVolumeName = secondarySnapshot.Snap.StorageVolumeName;
                            }
                            secondarySnapshots.Add(secondarySnapshotFileSystem);
                        }
                        secondaryFileSystems.AddRange(secondarySnapshot.FileSystems);
                    }
                }
                // A name with no file systems produces no request in this pass.
                if (secondaryFileSystems.Count > 0)
                {
                    secondaryRestoreParam.StorageResources = secondaryFileSystems.ToArray();
                    secondaryRestoreParam.Snapshots = secondarySnapshots.ToArray();
                    secondaryRestoreParam.ForceRestore = true;
                    secondaryRestoreParam.ForceRestoreSpecified = true;
                    secondaryRestoreParam.ByPassConsistencyCheck = true;
                    secondaryRestoreParams.Add(secondaryRestoreParam);
                    secondaryRestoreRequest.SnapshotRestoreParams = secondaryRestoreParams.ToArray();
                    restoreRequests.Add(secondaryRestoreRequest);
                }
            }

            //For Vmdks
            foreach (KeyValuePair<string, List<SnapResourceInfo>> secondarySnap in secondaryGraph)
            {
                PelnetiaLogger.LogTrace(string.Format("Snapshot: {0}", secondarySnap.Key));
                var secondaryRestoreRequest = new SDSnapshotRestoreRequest1(request);
                var secondaryRestoreParams = new List<SnapshotRestoreParam1>();
                var secondaryRestoreParam = new SnapshotRestoreParam1();

                var secondarySnapshots = new List<SnapshotLocator>();
                var secondaryDisks = new List<SDStorageResource>();
                foreach (var secondarySnapshot in secondarySnap.Value)
                {
                    if (secondarySnapshot.Files != null && secondarySnapshot.Files.Count() > 0)
                    {
                        foreach (var secondaryFile in secondarySnapshot.Files)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Snapshot: {0}", secondarySnap.Key));
                            PelnetiaLogger.LogTrace(secondaryFile.ResourceName);
                            //add it to redirect restore params
                            var secondarySnapshotFile = new SnapshotLocator();
                            secondarySnapshotFile.SnapshotName = secondarySnap.Key;
                            secondarySnapshotFile.AccessPoint = secondaryFile;
                            //If this is vmdk vaulted from secondary, we need storagesystem/volume name 
                            if (secondarySnapshot.Snap != null && !string.IsNullOrEmpty(secondarySnapshot.Snap.StorageSystemName) && !string.IsNullOrEmpty(secondarySnapshot.Snap.StorageVolumeName))
                            {
                                secondarySnapshotFile.StorageSystemName = secondarySnapshot.Snap.StorageSystemName;
                                secondarySnapshotFile.StorageVolumeName = secondarySnapshot.Snap.StorageVolumeName;
                            }
                            secondarySnapshots.Add(secondarySnapshotFile);
                        }
                        secondaryDisks.AddRange(secondarySnapshot.Files);
                    }
                }
                // A name with no files produces no request in this pass.
                if (secondaryDisks.Count > 0)
                {
                    secondaryRestoreParam.StorageResources = secondaryDisks.ToArray();
                    secondaryRestoreParam.Snapshots = secondarySnapshots.ToArray();
                    secondaryRestoreParam.ForceRestore = true;
                    secondaryRestoreParam.ForceRestoreSpecified = true;
                    secondaryRestoreParam.ByPassConsistencyCheck = true;
                    secondaryRestoreParams.Add(secondaryRestoreParam);
                    secondaryRestoreRequest.SnapshotRestoreParams = secondaryRestoreParams.ToArray();
                    restoreRequests.Add(secondaryRestoreRequest);
                }
            }

            return restoreRequests;
        }
    }

    /// <summary>
    /// The constructor starts with empty lists and a new locator. The null checks in the merge code
    /// only take effect if these properties are set to null later.
    /// </summary>
    public class SnapResourceInfo
    {
        public SnapResourceInfo()
        {
            Files = new List<SDStorageResource>();
            FileSystems = new List<SDStorageResource>();
            Snap = new SnapshotLocator();
        }
        public List<SDStorageResource> Files { get; set; }
        public List<SDStorageResource> FileSystems { get; set; }
        public SnapshotLocator Snap { get; set; }
    }
}
