/*
 * Runs the VSC snapshot step of a backup and builds that backup's metadata from the result.
 * Execute reads the discovered resources and the metadata backup from the workflow context, then
 * runs the shared snapshot activity. CreateBackup then fills the metadata backup with one
 * component per operation result that has storage behind it. GetStorageResources supplies those
 * storage resources by the target's type. The context entry GET_METADATA is then replaced with an
 * SmBackupInfo wrapping the filled backup, for the steps that follow.
 */
using SMCoreContracts;
using SnapMgrCoreService.Workflows.Common.Backup;
using System;
using System.Collections.Generic;
using System.Linq;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
namespace SnapMgrCoreService.Workflows.Activities.VSC.Backup
{
    public class SnapshotActivity : SmActivity
    {
        public SnapshotActivity()
        {
            Name = "Creating Snapshot";
            // Continue with the workflow even if the Creating Snapshot step fails.
            ContinueOnError = true;
        }
        /// <summary>
        /// Every failure, including a missing context entry or a request of the wrong type, is
        /// caught and returned as an SMResult built from the exception rather than thrown.
        /// </summary>
        public override SMCoreContracts.SMResult Execute(SnapMgrContracts.Workflow.SmWorkflowContext workflowContext, SMCoreContracts.SmRequest request)
        {
            SMCoreContracts.SMResult smResult = new SMCoreContracts.SMResult();
            try
            {
                SMCoreContracts.SmDiscoverResourcesResponse discoverResourcesResponse = workflowContext.Get<SMCoreContracts.SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");
                SMCoreContracts.SmGetMetadataResponse metadataResponse = workflowContext.Get<SMCoreContracts.SmGetMetadataResponse>("GET_METADATA");
                LogUtility.WriteLog("Invoking " + this.Name);

                // A request that is not an SmCreateBackupRequest throws here, and the catch below
                // turns it into the returned failure result.
                SMCoreContracts.SmCreateBackupRequest backupRequest = (SMCoreContracts.SmCreateBackupRequest)request;

                // The backup name is published in the context before the shared snapshot activity
                // runs.
                workflowContext.Set("BackupName", backupRequest.BackupName);
                SnapMgrCoreService.Workflows.Common.Backup.SnapshotActivity snapshotActivity = new SnapMgrCoreService.Workflows.Common.Backup.SnapshotActivity();
                // The shared activity's result becomes this step's result; CreateBackup still runs
                // whatever that result says.
                smResult = snapshotActivity.Execute(workflowContext, request);
                // Fills metadataResponse.Backup in place, so the object wrapped on the next line
                // already holds the components.
                CreateBackup(backupRequest, discoverResourcesResponse.Resources, metadataResponse.Backup);
                SmBackupInfo backupInfo = new SmBackupInfo { PrimaryBackup = metadataResponse.Backup };
                // From here GET_METADATA holds an SmBackupInfo rather than an
                // SmGetMetadataResponse, so later readers of that key must ask for the new type.
                workflowContext.Set("GET_METADATA", backupInfo);
                LogUtility.WriteLog("Finished Invoking " + this.Name);
            }
            catch (Exception ex)
            {
                smResult = new SMCoreContracts.SMResult(ex);
                LogUtility.WriteLog(eLogLevel.Error, ex.Message);
            }
            // A null result from the shared activity is reported as SM_E_SUCCESS.
            if (smResult != null)
            {
                return smResult;
            }
            return new SMCoreContracts.SMResult((int)SmResultError.SM_E_SUCCESS);
        }

        /// <summary>
        /// Nothing is cancelled here; the result is always null.
        /// </summary>
        public override SMCoreContracts.SMResult Cancel(SMCoreContracts.SmRequest request)
        {
            SMCoreContracts.SMResult smResult = null;

            return smResult;
        }

        /// <summary>
        /// Every operation result of every resource becomes a candidate component; only those whose
        /// target yields storage resources are added to the backup.
        /// </summary>
        private void CreateBackup(SMCoreContracts.SmCreateBackupRequest bkpReq, IEnumerable<SMCoreContracts.SmResourceResult> resources, SMCoreContracts.SmBackup backup)
        {
            foreach (var resource in resources)
            {
                // These header fields are rewritten for each resource, so the last resource's time
                // is kept; with no resources the backup header stays as it was.
                backup.BackupTime = DateTime.Now;
                backup.BackupName = bkpReq.BackupName;
                backup.BackupType = SnapMgrContracts.SmPluginName.VSC;
                backup.JobId = bkpReq.Job.Id;
                backup.ProtectionGroupName = bkpReq.ProtectionGroup.Name;
                backup.PolicyName = bkpReq.Policy.Name;

                foreach (var operation in resource.OperationResults)
                {
                    var componentInfo = new SMCoreContracts.SmBackupComponentInfo
                    {
                        Result = operation.Result,
                        ComponentObject = operation.Target
                    };
                    // Discovery asks for the first mapping's app objects. Only when that is one app
                    // object and one object was discovered is the component known to be that app
                    // object, and renamed to it; otherwise it keeps its discovered name. The rename
                    // also changes the target object itself, because ComponentObject is the same
                    // instance as operation.Target.
                    if (bkpReq.ProtectionGroup != null && bkpReq.ProtectionGroup.HostResourceMaping != null && bkpReq.ProtectionGroup.HostResourceMaping.Count > 0
                        && bkpReq.ProtectionGroup.HostResourceMaping[0].AppObjects.Count == 1 && resources.Sum(item => item.OperationResults.Count) == 1)
                    {
                        componentInfo.ComponentObject.Name = bkpReq.ProtectionGroup.HostResourceMaping[0].AppObjects[0].Name;
                    }

                    // A target of a type GetStorageResources does not handle yields an empty list,
                    // so its component is dropped.
                    var storagesystemresources = GetStorageResources(operation.Target);
                    if (storagesystemresources.Any())
                    {
                        var snapshot = new SmSnapshotInfo
                        {
                            SnapshotLocator =
                            {
                                SnapshotName = backup.BackupName
                            }
                        };
                        snapshot.SnapshotLocator.StorageFootprint.StorageSystemResources.AddRange(storagesystemresources);

                        componentInfo.SmSnapshots.Add(snapshot);

                        // Creates the component list on the first add, so a backup with no
                        // qualifying components keeps whatever list it had, possibly null.
                        backup.BackupComponents = backup.BackupComponents ?? new List<SMCoreContracts.SmBackupComponentInfo>();
                        backup.BackupComponents.Add(componentInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Appends the footprint's resources when both the footprint and its list exist; otherwise
        /// the target list is left unchanged.
        /// </summary>
        private void UpdateStorageSystemResources(SMCoreContracts.SDStorageFootprint storageFootprint, List<SMCoreContracts.SDStorageResource> storageSystemResources)
        {
            if (storageFootprint != null && storageFootprint.StorageSystemResources != null)
            {
                storageSystemResources.AddRange(storageFootprint.StorageSystemResources);
            }
        }

        /// <summary>
        /// The target is checked as a NAS datastore, then a SAN datastore, then a virtual machine,
        /// and the first match's footprint is used; any other object yields an empty list.
        /// </summary>
        private List<SMCoreContracts.SDStorageResource> GetStorageResources(SMCoreContracts.SmObject item)
        {
            var storageSystemResources = new List<SMCoreContracts.SDStorageResource>();
            var datastore = item as SmVMWareNASDataStore;
            if (datastore != null)
            {
                UpdateStorageSystemResources(datastore.StorageFootprint, storageSystemResources);
            }
            else
            {
                SmVMWareSANDataStore sanDataStore = item as SmVMWareSANDataStore;
                if (sanDataStore != null)
                {
                    UpdateStorageSystemResources(sanDataStore.StorageFootprint, storageSystemResources);
                }
                else
                {
                    SmVMwareVirtualMachine vm = item as SmVMwareVirtualMachine;
                    if (vm != null)
                    {
                        UpdateStorageSystemResources(vm.StorageFootprint, storageSystemResources);
                    }
                }
            }
            return storageSystemResources;
        }
    }
 }
