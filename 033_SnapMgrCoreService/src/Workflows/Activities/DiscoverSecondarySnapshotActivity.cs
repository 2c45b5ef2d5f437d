/*
 * For a clone from secondary storage, points each primary snapshot of a create-clone request at
 * its mirrored or vaulted copy. Execute walks every backup, component, snapshot and storage
 * resource, skipping log backups. For each resource it finds the snapshot info by system and
 * volume and asks the resource for its secondary locators. When the clone configuration is an
 * SmCloneConfiguration, it matches those locators against the configuration's archived locators by
 * SVM and volume name. A match rewrites the resource name and snapshot name on the objects being
 * walked. Missing snapshot info, a failed lookup or no match stops the walk with a failure.
 * CanExecute lets the activity run only when CloneHelper.IsSecondary accepts the request.
 */
using System;
using System.Diagnostics;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using System.Collections.Generic;
using System.Text;

namespace SnapMgrCoreService.Workflows.Activities
{
    [Activity]
    public class DiscoverSecondarySnapshotActivity : SmActivity
    {
        public DiscoverSecondarySnapshotActivity()
        {
            Name = "Discover Secondary Snapshot";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            var result = new SMResult();
            try
            {
                LogUtility.WriteLog("DiscoverSecondarySnapshotActivity - Begin");

                var createCloneRequest = request as SmCreateCloneRequest;

                // A request of another type, or a null Backups, throws here and ends in the catch
                // with -1.
                foreach (var backup in createCloneRequest.Backups)
                {
                    // Only the exact, case-sensitive type string Log Backup is skipped; an empty
                    // or null type is processed like any other backup.
                    if (!string.IsNullOrEmpty(backup.PrimaryBackup.BackupType) && backup.PrimaryBackup.BackupType.Equals("Log Backup"))
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, string.Format("Skipping secondary discovery for '{0}' of type '{1}'.", backup.PrimaryBackup.BackupName, backup.PrimaryBackup.BackupType));
                        continue;
                    }

                    foreach (var backupComponent in backup.PrimaryBackup.BackupComponents)
                    {
                        foreach (var backupComponentSnapshot in backupComponent.SmSnapshots)
                        {
                            var primarySnapshotName = backupComponentSnapshot.SnapshotLocator.SnapshotName;
                            foreach (var primaryStorageResource in backupComponentSnapshot.SnapshotLocator.StorageFootprint.StorageSystemResources)
                            {
                                var secondaryLocators = new List<SnapshotLocator>();

                                LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: Finding SnapshotLocatorInfo from SnapshotLocator for SVM: {0}, Volume: {1}",
                                    primaryStorageResource.GetStorageSystem(), primaryStorageResource.GetStorageVolume()));

                                // The snapshot info is looked up by the resource's storage system
                                // and volume, and its VersionUuid is what the secondary lookup
                                // below is given.
                                var snapshotLocatorInfo = backupComponentSnapshot.SnapshotLocator.SnapshotInfos.Find(primaryStorageResource.GetStorageSystem(),
                                    primaryStorageResource.GetStorageVolume());
                                // Without snapshot info the whole activity fails at once, and no
                                // later resource is examined.
                                if (snapshotLocatorInfo == null)
                                {
                                    result.Set(-1, string.Format("DiscoverSecondarySnapshotActivity: Execute failed for reason: Failed to find Version UUID for {0}", 
                                        primaryStorageResource.GetStorageInfo()));
                                    return result;
                                }

                                LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: SmSnapshotLocatorInfo:HasArchive - {0}", snapshotLocatorInfo.HasArchive));
                                LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: SmSnapshotLocatorInfo:HasMirror - {0}", snapshotLocatorInfo.HasMirror));
                                LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: SmSnapshotLocatorInfo:Storage - {0}", snapshotLocatorInfo.Storage));
                                LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: SmSnapshotLocatorInfo:VersionUuid - {0}", snapshotLocatorInfo.VersionUuid));
                                LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: SmSnapshotLocatorInfo:Volume - {0}", snapshotLocatorInfo.Volume));

                                // The result is overwritten on each iteration; a "not found"
                                // failure set further down returns at once.
                                result = primaryStorageResource.GetSecondary(snapshotLocatorInfo.VersionUuid, primarySnapshotName, request.UserOperationContext,
                                    out secondaryLocators, request);

                                // A failed lookup is returned as is, so its code and message reach
                                // the caller unchanged.
                                if (result.Failed())
                                {
                                    LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: Execute failed for reason: {0}", result._message));
                                    return result;
                                }

                                // With no secondary locators, or with a clone configuration of
                                // another type, the resource keeps its primary names and no match
                                // is required.
                                if (secondaryLocators != null && secondaryLocators.Count() > 0)
                                {
                                    var cloneDataset = createCloneRequest.CloneConfiguration as SmCloneConfiguration;
                                    if (cloneDataset != null)
                                    {
                                        var archivedLocators = cloneDataset.ArchivedLocators;
                                        var foundLocator = false;
                                        // Collects every archived-versus-discovered pair, one per
                                        // line, so a failure message lists all comparisons; two
                                        // archived and three discovered locators give six lines.
                                        StringBuilder verifyLocators = new StringBuilder();
                                        foreach (var archivedLocator in archivedLocators)
                                        {
                                            LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: Clone Dataset Archived Locator - SVM: {0}, Volume: {1}", 
                                                archivedLocator.SecondaryLocator.StorageSystemName, archivedLocator.SecondaryLocator.StorageVolumeName));
                                            foreach (var secondaryLocator in secondaryLocators)
                                            {
                                                LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: Discovered Secondary Snapshot Locator - SVM: {0}, Volume: {1}",
                                                    secondaryLocator.StorageSystemName, secondaryLocator.StorageVolumeName));


                                                string infoLine = string.Format("Clone Dataset Archived Locator: SVM: {0}, Volume: {1} < - > Discovered Secondary Locator: SVM {2}, Volume: {3}", 
                                                    archivedLocator.SecondaryLocator.StorageSystemName, archivedLocator.SecondaryLocator.StorageVolumeName, 
                                                    secondaryLocator.StorageSystemName, secondaryLocator.StorageVolumeName);
                                                verifyLocators.Append(infoLine);
                                                verifyLocators.Append(Environment.NewLine);

                                                // SVM and volume names are both compared with
                                                // ordinal, case-sensitive Equals. For example,
                                                // archived svmB/vol2 against discovered svmA/vol1
                                                // and svmB/vol2 matches on the second pair only. The
                                                // loops do not stop at a match, so when several
                                                // pairs match, the last one decides the names
                                                // written below.
                                                if (archivedLocator.SecondaryLocator.StorageSystemName.Equals(secondaryLocator.StorageSystemName) &&
                                                archivedLocator.SecondaryLocator.StorageVolumeName.Equals(secondaryLocator.StorageVolumeName))
                                                {
                                                    // The resource now carries the secondary's access
                                                    // point name and the locator carries the secondary
                                                    // snapshot name, so code that reads these objects
                                                    // later addresses the copy.
                                                    primaryStorageResource.ResourceName = secondaryLocator.AccessPoint.ResourceName;
                                                    backupComponentSnapshot.SnapshotLocator.SnapshotName = secondaryLocator.SnapshotName;

                                                    LogUtility.WriteLog(string.Format("DiscoverSecondarySnapshotActivity: Archived locator match is found, Secondary Resource Name: {0}, Secondary Snapshot Name: {1}",
                                                        primaryStorageResource.ResourceName, backupComponentSnapshot.SnapshotLocator.SnapshotName));

                                                    foundLocator = true;
                                                }
                                            }
                                        }

                                        // A missing match records a -1 result and returns it.
                                        if (!foundLocator)
                                        {
                                            // An empty archived locator list can never set
                                            // foundLocator, so it fails the same way as a
                                            // mismatch.
                                            string message = string.Format("Archived locator match is not found in discovered secondary snapshot locators. " +
                                                "Please verify configured clone dataset archived locators with secondary mirror or vault relationships. {0}", verifyLocators.ToString());
                                            result.Set(-1, message);
                                            return result;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception raised during the walk becomes -1 with the exception message.
                result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, string.Format("DiscoverSecondarySnapshotActivity:Execute exception: {0}", result._message));
                LogUtility.WriteLog("Trace: " + ex.StackTrace);
            }
            finally
            {
                LogUtility.WriteLog("DiscoverSecondarySnapshotActivity - End");
            }
            // When every resource succeeds, this is the last GetSecondary result; with no backups,
            // or only log backups, it is the fresh SMResult.
            return result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }

        public override bool CanExecute(SmWorkflowContext workflowContext, SmRequest request)
        {
            var result = false;
            // The activity is selected only for secondary clones, as judged by
            // CloneHelper.IsSecondary on the request.
            result = SnapMgrHelper.CloneHelper.IsSecondary(request);
            return result;
        }
    }
}
