/*
 * Checks migration candidates against the host's view of active storage and of discovered
 * snapshots. GetStorageGraphs fetches every active storage object graph once and uses
 * FindFootprint to match each requested resource path to a graph by prefix. VerifySnapshots turns
 * the backups' database files into deduplicated snapshot locators with CreateLocators, asks the
 * discovery service for those snapshots, and passes the answer to PruneBackups. PruneBackups
 * rewrites each group's backup list in place, keeping only backups whose snapshots were found, and
 * attaches per-footprint snapshot metadata to their components. All three steps match on the same
 * name|volume|storage-system key built by the GetSnapshotKey overloads.
 */
using SMCoreContracts;
using SMCoreContracts.Migration;
using SnapDrive.Proxy;
using SnapMgrContracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrCoreService.Migration
{
    public class MigrationSalClient
    {

        /// <summary>
        /// Host used for both storage proxies; it stays "localhost" unless the host constructor
        /// replaces it.
        /// </summary>
        private string hostEndpoint = "localhost";

        public MigrationSalClient()
        {
        }

        public MigrationSalClient(string host)
        {
            hostEndpoint = host;
        }

        /// <summary>
        /// Returns one graph per distinct active storage object that any resource path falls under.
        /// Two files on the same drive yield a single entry, because the HashSet holds the same
        /// graph instance only once. When IncludeMissing is true, each unmatched resource adds its
        /// own placeholder graph carrying only ErrorMessage and HostResource, and callers detect it
        /// through a non-empty ErrorMessage. Exceptions from the proxy are not caught here.
        /// </summary>
        public IEnumerable<SDStorageObjectGraph> GetStorageGraphs(List<SDStorageResource> sdResources, bool IncludeMissing = false)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Invoking SnapDrive SDGetActiveStorage for " + sdResources.Count + " files.");

            SDStorageResolutionChannel channel = SdProxyFactory.GetStorageResolutionProxy(hostEndpoint, 808).Proxy;
            // The request names no resources: the full active storage list is fetched in one call
            // and every resource is matched locally afterwards.
            SDGetActiveStoragesResponse response = channel.SDGetActiveStorages(new SDGetActiveStoragesRequest());
            LogUtility.WriteLog(eLogLevel.Verbose, "SnapDrive responded with : '{0}'", response.Result);

            HashSet<SDStorageObjectGraph> footprints = new HashSet<SDStorageObjectGraph>();
            foreach(SDStorageResource resource in sdResources)
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Checking to see if resource {0} is part of active storage", resource.ResourceName);
                var footprint = FindFootprint(resource.ResourceName, response.StorageObjectGraphs);
                if (footprint != null)
                {
                    LogUtility.WriteLog(eLogLevel.Verbose, "Yes. Resource {0} is part of active storage resource: {1}", resource.ResourceName, footprint.GetStorageFootPrint().HostResource.ResourceName);
                    footprints.Add(footprint);

                } else {
                    var msg = string.Format("Resource {0} was not discovered.  It may be detached or on a storage system that has not been added.", resource.ResourceName);
                    LogUtility.WriteLog(eLogLevel.Warning, "No. " + msg);
                    // Without IncludeMissing an undiscovered resource simply drops out, so the
                    // result can be smaller than sdResources or empty.
                    if (IncludeMissing)
                    {
                        // Building an arbitrary object here - it would be nice if there was a better way to return an error
                        footprints.Add(new SDStorageObjectGraph { ErrorMessage = msg, HostResource = resource });
                    }
                }
            }

            return footprints;
        }

        /// <summary>
        /// Verifies that the backups in the groups still have their snapshots and prunes the groups
        /// in place. The SMResult returned is the freshly constructed one and does not reflect the
        /// discovery outcome. If the discovery response carries no snapshot array, no pruning
        /// happens and every backup stays in its group.
        /// </summary>
        public SMResult VerifySnapshots(List<SmMigratableBackupGroup> groups, IEnumerable<SDStorageObjectGraph> footprints, SmRequest req)
        {
            var locators = CreateLocators(groups, footprints);

            var result = new SMResult();

            var salRequest = new SDDiscoverSnapshotsRequest { Snapshots = locators.ToArray()};

            // Only primary snapshots are requested; PruneBackups accepts secondary components even
            // when their snapshot is absent from this answer.
            salRequest.IsGetAllSnapshots = true;
            salRequest.IsGetSecondarySnapshots = false;

            // The job from the incoming request, when present, is carried into the discovery
            // request.
            if (req != null && req.Job != null)
            {
                salRequest.Job = req.Job;
            }

            // The discovery proxy is built from a net.tcp address template filled with the host
            // and port.
            SDDiscovery_v10Channel discoveryChannel = SdProxyFactory.GetDiscoveryProxy(hostEndpoint, 808, "net.tcp://{0}:{1}/SnapDrive/Discovery").Proxy;

            var response = discoveryChannel.SDDiscoverSnapshots(salRequest);

            var msg = "Response from SAL for snapshots was " + response.Message;

            if (response.Snapshots == null || response.Snapshots == null)
            {
                LogUtility.WriteLog(eLogLevel.Warning, msg);
            } else
            {
                LogUtility.WriteLog(eLogLevel.Verbose, msg);
                PruneBackups(groups, response.Snapshots, footprints);
            }

            return result;           
        }

        /// <summary>
        /// Builds one locator per distinct combination of snapshot name, volume and storage system
        /// across all groups. For example, a backup Daily_1 whose .mdf and .ldf files both sit on
        /// volume vol_sql of system svm1 yields the key Daily_1|vol_sql|svm1 once, so only one
        /// locator is added, and the same files in a second group add nothing. Files whose path
        /// matches no footprint contribute no locator, and non-database components are skipped.
        /// </summary>
        public List<SnapshotLocator> CreateLocators(List<SmMigratableBackupGroup> groups, IEnumerable<SDStorageObjectGraph> footprints)
        {
            var locators = new List<SnapshotLocator>();

            var deDupeHash = new HashSet<string>();

            foreach (SmMigratableBackupGroup backupGroup in groups)
            {
                foreach (var backup in backupGroup.SmBackup)
                {

                    if(backup.BackupName == null)
                    {
                        // I've seen this come back NULL once or twice during testing.  This will cause NPE everywhere if we don't skip it.
                        LogUtility.WriteLog(eLogLevel.Warning, "Backup name was NULL.  Skipping to next backup.");
                        continue;
                    }

                    foreach (var backupComponent in backup.BackupComponents)
                    {
                        var sqlDb = backupComponent.ComponentObject as SmSqlDb;
                        if (sqlDb == null)
                        {
                            LogUtility.WriteLog(eLogLevel.Warning, "Skipping unexpected backup object: {0} of type {1}", backupComponent.ComponentObject, backupComponent.ComponentObject.GetType());
                            continue;
                        }

                        var files = sqlDb.GetFileList();

                        foreach (var file in files)
                        {
                            LogUtility.WriteLog(eLogLevel.Verbose, "Building snapshot locator for backup {0} and file path: {1}", backup.BackupName, file.Path);
                            var footprint = FindFootprint(file.Path, footprints);

                            if (footprint == null)
                            {
                                LogUtility.WriteLog(eLogLevel.Info, "Can not verify the presence of snapshot {0} because storage for file {1} was not discovered", backup.BackupName, file.Path);
                                continue;
                            }

                            var storageSystemResource = footprint.GetStorageSystemResource();

                            var locator = new SnapshotLocator
                            {
                                SnapshotName = backup.BackupName,
                                StorageVolumeName = storageSystemResource.Volume.Name,
                                StorageSystemName = storageSystemResource.StorageSystemId.Name
                            };

                            var resourceName = footprint.GetStorageFootPrint().HostResource.ResourceName;
                            var key = GetSnapshotKey(locator);
                            if (deDupeHash.Add(key))
                            {
                                // We have not seen this key before so make sure we log a locator to check it 

                                LogUtility.WriteLog(eLogLevel.Verbose, "Adding snapshot locator for {0} on resource {1} with key={2}", backup.BackupName, resourceName, key);
                                locators.Add(locator);
                            } else
                            {
                                // This key already exists so we don't need to check it again
                                LogUtility.WriteLog(eLogLevel.Verbose, "Already have a snapshot locator for backup {0} with key={1}", backup.BackupName, key);
                            }

                        }
                    }

                }
            }

            return locators;
        }


        /// <summary>
        /// Keeps, for each group, only the backups whose snapshots were found, replacing SmBackup
        /// with a new list. Log backups pass unchecked. For any other backup, each database file
        /// must resolve to a footprint and, for a primary component, its snapshot key must appear
        /// in sdSnapshots; the first failure stops checking that backup and drops it. Secondary
        /// components always pass the snapshot check. A backup with no components, or with only
        /// non-database components, is kept.
        /// </summary>
        public void PruneBackups(List<SmMigratableBackupGroup> groups, SDStorageSnapshot[] sdSnapshots, IEnumerable<SDStorageObjectGraph> footprints)
        {
            // Create a dictionary of the known snapshots
            var snapshotMap = new Dictionary<string, SDStorageSnapshot>();
            foreach (var sdSnapshot in sdSnapshots)
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Snapshot information found for name={0}, vol={1}, uid={2}", sdSnapshot.Snapshot.SnapshotName, sdSnapshot.Snapshot.StorageVolumeName, sdSnapshot.SnapshotUniqueId);
                // A later snapshot with the same key overwrites an earlier one; only the presence
                // of a key is used below.
                snapshotMap[GetSnapshotKey(sdSnapshot.Snapshot)] = sdSnapshot;
            }

            // Now walk our response structure
            foreach (SmMigratableBackupGroup backupGroup in groups)
            {
                // create a new backup list and add only the qualifying backups
                var newBackups = new List<SmBackup>();

                foreach (var backup in backupGroup.SmBackup)
                { 
                    LogUtility.WriteLog(eLogLevel.Verbose, "Checking for snapshot existence for backup {0} of type {1}", backup.BackupName, backup.BackupType);

                    // Exact, case-sensitive comparison against the backup type text; log backups
                    // keep whatever snapshot metadata they already carry.
                    if ("Log Backup".Equals(backup.BackupType))
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, "Skipping snapshot validation for log backup named '{0}'", backup.BackupName);
                        newBackups.Add(backup);
                        continue;
                    }

                    // Starts true, so a backup whose components yield no files is kept; each file
                    // then overwrites it, and the loops break as soon as it turns false.
                    var isSnapshotVerified = true;

                    foreach (var backupComponent in backup.BackupComponents)
                    {
                        // Assume all items are SqlDb
                        var sqlDb = backupComponent.ComponentObject as SmSqlDb;
                        if (sqlDb == null)
                        {
                            LogUtility.WriteLog(eLogLevel.Warning, "Skipping unexpected backup object: {0}", backupComponent.ComponentObject);
                            continue;
                        }

                        // Build metadata data structure that will contain each file stored on a unique volume
                        var filesPerSnapshot = new Dictionary<String, SmSnapshotInfo>();

                        // If these are on a secondary, we need to save off the mapping as well
                        List<SmSnapshotLocatorInfo> secondaryMappings = null;
                        // For a secondary component, the snapshot infos of the first existing
                        // SmSnapshot are saved before the list is cleared and rebuilt below. A
                        // primary component keeps its existing SmSnapshots, and the new entries
                        // are appended to that list.
                        if (backupComponent.IsSecondary)
                        {
                            LogUtility.WriteLog(eLogLevel.Verbose, "Backup component for backup {0} is on secondary", backup.BackupName);
                            // Just grab the first set since they should all be the same.
                            if (backupComponent.SmSnapshots != null && backupComponent.SmSnapshots.Count > 0)
                            {
                                if (backupComponent.SmSnapshots[0].SnapshotLocator != null &&
                                    backupComponent.SmSnapshots[0].SnapshotLocator.SnapshotInfos != null &&
                                    backupComponent.SmSnapshots[0].SnapshotLocator.SnapshotInfos.Count > 0)
                                {
                                    secondaryMappings = backupComponent.SmSnapshots[0].SnapshotLocator.SnapshotInfos;
                                }
                            } else
                            {
                                LogUtility.WriteLog(eLogLevel.Info, "Plugin indicated that backup component for {0} is on secondary, but did NOT provide any SmSnapshot metadata", backup.BackupName);
                            }
                            // Clears the plugin-supplied snapshots so that only those rebuilt from
                            // footprints remain; this happens even when no mappings were found.
                            backupComponent.SmSnapshots = new List<SmSnapshotInfo>();
                        }

                        // Components that are not an SmSqlDb were skipped above, as in
                        // CreateLocators.
                        var files = sqlDb.GetFileList();

                        foreach (var file in files)
                        {
                            // A file with no footprint fails the whole backup, whether the
                            // component is primary or secondary.
                            var footprint = FindFootprint(file.Path, footprints);
                            if (footprint == null)
                            {
                                LogUtility.WriteLog(eLogLevel.Info, "No footprint found for file {1}", backup.BackupName,file.Path);
                                isSnapshotVerified = false;
                                break;
                            }

                            // Same key format as the map, for example Daily_1|vol_sql|svm1, built
                            // from the backup name and the footprint's volume and storage system.
                            var snapshotKey = GetSnapshotKey(backup.BackupName, footprint);
                            LogUtility.WriteLog(eLogLevel.Verbose, "Processing file {0} found on {1} and resolving with snapshot key {2}", file.Path, footprint.GetStorageFootPrint().HostResource.ResourceName, snapshotKey);

                            // First check if the snapshot exists - if it does not:
                            // 1. Fail migration if this is a primary (since that implies it has been deleted)
                            // 2. Continue migration and mark the snapshot as deleted if this is a secondary
                            isSnapshotVerified = snapshotMap.ContainsKey(snapshotKey) || backupComponent.IsSecondary;

                            if (!isSnapshotVerified)
                            {
                                LogUtility.WriteLog(eLogLevel.Info, "Backup {0} does not have a valid snapshot for {1}.  Known snapshots: {2}", backup.BackupName, file.Path, string.Join(", ", snapshotMap.Keys));
                                break;
                            }

                            // Create a key based on the footprint (for uniqueness) and snapshot name (to group into common SmSnapshots)
                            var metadataKey = footprint.HostResource + "|" + snapshotKey;

                            // Initialize if this is the first time we have seen it
                            if (!filesPerSnapshot.ContainsKey(metadataKey))
                            {
                                // IsPrimaryDeleted is set only for secondary components that came
                                // with mappings, and it is reassigned at each new metadata key, so
                                // with files on two volumes the value from the last new key
                                // stands.
                                if (backupComponent.IsSecondary && secondaryMappings != null)
                                {
                                    // For back compat - this property is not actually necessary since SmSnapshotLocator includes IsPrimaryDeleted.  
                                    //  We may need to get away from ComponentInfo in future since this creates ambiguity.
                                    backupComponent.IsPrimaryDeleted = !snapshotMap.ContainsKey(snapshotKey);
                                }

                                LogUtility.WriteLog(eLogLevel.Verbose, "Creating snapshot locator for backup {0} (key={1}, primaryDeleted={2}, onSecondary={3}) ",backup.BackupName, snapshotKey, backupComponent.IsPrimaryDeleted, backupComponent.IsSecondary);

                                var snapshotInfo = new SmSnapshotInfo
                                {
                                    AppFiles = new List<SmAppFile>(),
                                    SnapshotLocator = new SmSnapshotLocator
                                    {
                                        SnapshotName = backup.BackupName,
                                        StorageFootprint = footprint.GetStorageFootPrint(),
                                        SnapshotInfos = secondaryMappings
                                    }
                                };

                                // For now - just assume a single snapshot per unique footprint
                                filesPerSnapshot.Add(metadataKey, snapshotInfo);
                                // The same SmSnapshotInfo object is stored in filesPerSnapshot and
                                // in the component, so files appended through the dictionary on
                                // later iterations show up in the component's list.
                                backupComponent.SmSnapshots.Add(snapshotInfo);
                            }

                            // Add the file to the snapshot record
                            filesPerSnapshot[metadataKey].AppFiles.Add(file);
                            LogUtility.WriteLog(eLogLevel.Verbose, "Adding snapshot metadata for backup '{0}' and file '{1}'", backup.BackupName, file.Path);
                        }

                        // bail out early if a component is bad
                        if (!isSnapshotVerified) break;
                    }

                    // Add the valid backups
                    if (isSnapshotVerified)
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, "Backup {0} was validated and snapshot exists", backup.BackupName);
                        newBackups.Add(backup);
                    }
                }

                // The count logged is the old list's, since the group's list is replaced only on
                // the next line.
                LogUtility.WriteLog(eLogLevel.Verbose, "Backup group for dataset {0} finished. {1} backups originally and {2} backups marked as valid.", backupGroup.ProtectionGroup.Name, backupGroup.SmBackup.Count, newBackups.Count);

                backupGroup.SmBackup = newBackups;
            }
        }

        /// <summary>
        /// Each overload reduces its source to the same name|volume|system string, so locators
        /// sent, snapshots returned and footprints resolved during pruning compare equal only when
        /// all three parts match.
        /// </summary>
        private string GetSnapshotKey(SnapshotLocator locator)
        {
            return GetSnapshotKey(locator.SnapshotName, locator.StorageVolumeName, locator.StorageSystemName);
        }

        private string GetSnapshotKey(SDSnapshot snapshot)
        {
            return GetSnapshotKey(snapshot.SnapshotName, snapshot.StorageVolumeName, snapshot.StorageSystemName);
        }

        private string GetSnapshotKey(string snapshotName, SDStorageObjectGraph footprint)
        {
            return GetSnapshotKey(snapshotName, footprint.GetStorageSystemResource().Volume.Name, footprint.GetStorageSystemResource().StorageSystemId.Name);
        }

        /// <summary>
        /// Plain concatenation with a bar separator; a null part becomes an empty segment, so name,
        /// null, svm1 gives name||svm1.
        /// </summary>
        private string GetSnapshotKey(string snapshotName, string volumeName, string storageSystemName)
        {
            return snapshotName + "|" + volumeName + "|" + storageSystemName;
        }

        /// <summary>
        /// Returns the first footprint, in the enumeration order of footprints, whose host resource
        /// name is a prefix of filepath under a culture-sensitive, case-sensitive comparison, or
        /// null if none is. For example, E:\Data\db.mdf matches a footprint whose host resource is
        /// E:\.
        /// </summary>
        public SDStorageObjectGraph FindFootprint(String filepath, IEnumerable<SDStorageObjectGraph> footprints)
        {
            foreach (var footprint in footprints)
            {
                if (filepath.StartsWith(footprint.GetStorageFootPrint().HostResource.ResourceName))
                {
                    return footprint;
                }
            }
            return null;
        }
    }
}
