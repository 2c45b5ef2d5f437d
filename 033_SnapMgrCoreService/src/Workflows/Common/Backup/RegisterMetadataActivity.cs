/*
 * Registers a finished backup's metadata with the server as a workflow step that has
 * ContinueOnError set. Execute reads the metadata stored in the workflow context under
 * "GET_METADATA" and stamps its end time, host, job and plugin code onto a register request. It
 * posts that request to the backup metadata REST service, then stores the response under
 * "VSC_REGISTER_RESPONSE". For protection groups of type "IS_SC_PG", it first writes the metadata
 * as XML next to the first application file. It then replaces a fixed-name snapshot on that
 * backup's first storage volume in three steps: check, remove, create. The helpers report failures
 * by throwing, and Execute turns every failure into a failed result.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SnapDrive.Pelnetia.Core.Storage;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;


namespace SnapMgrCoreService.Workflows.Common.Backup
{
    public class RegisterMetadataActivity : SmActivity
    {

        public RegisterMetadataActivity()
        {
            Name = "Registering Backup";
            //Make sure the activity doesn't Rollback backup
            ContinueOnError = true;
        }

        /// <summary>
        /// The plugin code set here is what Execute sends as the register request's PluginCode.
        /// </summary>
        public static RegisterMetadataActivity GetRegisterMetadataActivityForThePluginCode(SmPluginCode smPluginCode)
        {
            return new RegisterMetadataActivity() { SmActivityPluginCode = smPluginCode };
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("RegisterMetadataActivity Started");
            this.Result = new SMResult();
            try
            {
                // Null means nothing was stored under this key, and then no request is sent.
                SmBackupInfo backupMetaDataInfo = workflowContext.Get<SmBackupInfo>("GET_METADATA");
                if (backupMetaDataInfo == null)
                {
                    this.Result.Set(-1, "Failed to register backup metadata, backup metadata is null or empty.");
                    return this.Result;
                }

                // This check casts the request and reads ProtectionGroup.Configuration, so a wrong
                // request type or a null group throws. The file and snapshot steps also run before
                // registration, so any exception from them skips the server call.
                if (IsSnapCenterDbBackup(request))
                {
                    // Save the metadata for the repository backup as XML file
                    RegisterScDbMetadata(backupMetaDataInfo, request);
                }

                // Only members of HostEx and Job are assigned below, so both must already be
                // non-null once the request is constructed.
                SmRegisterBackupRequest smRegisterBackupRequest = new SmRegisterBackupRequest();

                smRegisterBackupRequest.BackupInfo = backupMetaDataInfo;
                smRegisterBackupRequest.HostEx.HostId = request.HostEx.HostId;
                // The end time is the local time of this call. It is set after the XML file was
                // written, so that file does not contain it.
                smRegisterBackupRequest.BackupInfo.PrimaryBackup.Endtime = DateTime.Now;
                smRegisterBackupRequest.Job.Id = request.Job == null ? 0 : request.Job.Id;
                smRegisterBackupRequest.UserOperationContext = request.UserOperationContext;
                // HostName carries the SMSServerURL app setting rather than the request's host
                // name. A missing key gives null.
                smRegisterBackupRequest.HostEx.HostName = ConfigurationManager.AppSettings["SMSServerURL"];
                smRegisterBackupRequest.PluginCode = SmActivityPluginCode;
                var registerBackupResponse = SmsRestHelper.Post<SmRegisterBackupRequest, SmRegisterBackupResponse>(smRegisterBackupRequest, "BackupMetadataService.svc", "RegisterBackups", false);
                // A null response and an explicitly failed result both give -1. A non-null
                // response whose Result is null counts as success.
                if (registerBackupResponse == null)
                {
                    this.Result.Set(-1, "Failed to register backup metadata");
                    return this.Result;
                }
                if (registerBackupResponse.Result != null && registerBackupResponse.Result.Failed())
                {
                    this.Result.Set(-1, registerBackupResponse.Result._message);
                    return this.Result;
                }
                workflowContext.Set("VSC_REGISTER_RESPONSE", registerBackupResponse);
            }
            catch (Exception ex)
            {
                // Exceptions are converted by ToResult, unlike the other failure exits, which call
                // Set(-1, ...).
                this.Result = ex.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("RegisterMetadataActivity Done");
            }
            return this.Result;
        }

        /// <summary>
        /// Writes the metadata to &lt;folder of first app file&gt;\&lt;protection
        /// group&gt;\&lt;backup name&gt;.xml, then refreshes the snapshot. For example, app file
        /// D:\Data\db.mdf, group PG1 and backup B1 give D:\Data\PG1\B1.xml. Backups whose type is
        /// exactly "Log Backup" are skipped entirely.
        /// </summary>
        private void RegisterScDbMetadata(SmBackupInfo backupInfo, SmRequest request)
        {
            LogUtility.WriteLog("RegisterScDbMetadata called");

            // Only the first component, first snapshot and first app file are checked. An empty
            // SmSnapshots or AppFiles list also returns without saving.
            if (String.IsNullOrWhiteSpace(backupInfo.PrimaryBackup.BackupName) || backupInfo.PrimaryBackup.BackupComponents == null ||
                String.IsNullOrWhiteSpace(backupInfo.PrimaryBackup.ProtectionGroupName) || String.IsNullOrWhiteSpace(backupInfo.PrimaryBackup.BackupType) ||
                backupInfo.PrimaryBackup.BackupType.Equals("Log Backup") || backupInfo.PrimaryBackup.BackupComponents.Count == 0 ||
                backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots == null || backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots.Count == 0 ||
                backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0].AppFiles == null || backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0].AppFiles.Count == 0 ||
                String.IsNullOrWhiteSpace(backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0].AppFiles[0].Path))
            {
                return;
            }

            string backupMetadataFileName = backupInfo.PrimaryBackup.BackupName + ".xml";
            string saveToFileFullName = backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0].AppFiles[0].Path;
            string directoryPath = System.IO.Path.GetDirectoryName(saveToFileFullName) + "\\" + backupInfo.PrimaryBackup.ProtectionGroupName;

            if (!System.IO.Directory.Exists(directoryPath))
            {
                // CreateDirectory also creates any missing parent folders.
                System.IO.Directory.CreateDirectory(directoryPath);
            }
            saveToFileFullName = directoryPath + "\\" + backupMetadataFileName;

            LogUtility.WriteLog(String.Format("Saving backup metadata to [{0}]", saveToFileFullName));

            var writer = new XmlSerializer(typeof(SmBackupInfo));

            // This constructor overwrites an existing file, so a later backup with the same name
            // replaces that metadata file.
            StreamWriter file = new StreamWriter(saveToFileFullName);
            writer.Serialize(file, backupInfo);
            file.Close();

            // The snapshot step runs only after the file is written and closed.
            CreateBackupMetadataSanpShot(backupInfo.PrimaryBackup.BackupComponents[0].SmSnapshots[0], request);
        }

        /// <summary>
        /// Uses the first storage resource's system and volume. It keeps a single snapshot of the
        /// fixed name by removing any existing one before creating it again. It returns without
        /// doing anything when the locator has no storage resources.
        /// </summary>
        private void CreateBackupMetadataSanpShot(SmSnapshotInfo smSnapshot, SmRequest request)
        {
            LogUtility.WriteLog("CreateBackupMetadataSanpShot - called");

            if (smSnapshot.SnapshotLocator == null || smSnapshot.SnapshotLocator.StorageFootprint == null || 
                smSnapshot.SnapshotLocator.StorageFootprint.StorageSystemResources == null || 
                smSnapshot.SnapshotLocator.StorageFootprint.StorageSystemResources.Count == 0)
            {
                return;
            }

            SDStorageResource storageResource = smSnapshot.SnapshotLocator.StorageFootprint.StorageSystemResources[0];
            string storageVolumeName = storageResource.GetStorageVolume();
            string storageSystemName = storageResource.GetStorageSystem();
            // The name never changes, so each run replaces the previous snapshot instead of adding
            // one.
            string snapShotName = String.Format("{0}_{1}", "DS_SC_Repository", "F750ACD0-7CDE-4fa2-A3C9-5EAA418571C1");

            // Remove and create are separate calls, so if creation throws after removal, the
            // volume has no snapshot of this name.
            if (IsSnapShotExists(storageSystemName, storageVolumeName, snapShotName))
            {
                RemoveSnapShot(storageSystemName, storageVolumeName, snapShotName, request);
            }

            CreateSnapShot(storageSystemName, storageVolumeName, snapShotName, request);
        }

        private bool IsSnapCenterDbBackup(SmRequest request)
        {
            var inputRequest = (SmCreateBackupRequest)request;
            // Plain string equality, so the match is exact and case-sensitive.
            return inputRequest.ProtectionGroup.Configuration.Type == "IS_SC_PG";
        }

        private bool IsSnapShotExists(string storageSystemName, string storageVolumeName, string snapshotName)
        {
            LogUtility.WriteLog("IsSnapShotExists - Begin");

            var getSnapshotRequest = new GetSnapshotRequest(storageSystemName, new string[] { storageVolumeName }, snapshotName, null);
            var getSnapshotResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.GetSnapshot(getSnapshotRequest);
            // A null response or a non-zero SDError throws, and Execute's catch turns that into a
            // failed result.
            if (getSnapshotResponse == null)
            {
                throw new InvalidOperationException("Get snapshot failed: Unknown failure");
            }
            if (getSnapshotResponse.Result != null && getSnapshotResponse.Result.SDError != 0)
            {
                throw new Exception(getSnapshotResponse.Result.Message);
            }

            // Only the first entry of SnapshotResults is examined. The snapshot exists when that
            // entry lists at least one snapshot.
            if (getSnapshotResponse.SnapshotResults != null && getSnapshotResponse.SnapshotResults.Count > 0 &&
                getSnapshotResponse.SnapshotResults[0].Snapshots != null && getSnapshotResponse.SnapshotResults[0].Snapshots.Count > 0)
            {
                LogUtility.WriteLog("SnapShot found");
                return true;
            }

            LogUtility.WriteLog("SnapShot not found");
            return false;
        }

        private void RemoveSnapShot(string storageSystemName, string storageVolumeName, string snapshotName, SmRequest request)
        {
            LogUtility.WriteLog("RemoveSnapShot - Begin");

            var removeSnapshotRequest = new RemoveSnapshotRequest()
            {
                Snapshot = snapshotName,
                StorageSystem = storageSystemName,
                StorageVolumes = new List<string>() { storageVolumeName },
                Job = request.Job,
                UserOperationContext = request.UserOperationContext
            };

            var removeSnapshotResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.RemoveSnapshot(removeSnapshotRequest);
            // Same failure handling as the existence check: a null response or a non-zero SDError
            // throws.
            if (removeSnapshotResponse == null)
            {
                throw new InvalidOperationException("RemoveSnapShot failed: Unknown failure");
            }
            if (removeSnapshotResponse.Result != null && removeSnapshotResponse.Result.SDError != 0)
            {
                throw new Exception(removeSnapshotResponse.Result.Message);
            }
        }

        private void CreateSnapShot(string storageSystemName, string storageVolumeName, string snapshotName, SmRequest request)
        {
            LogUtility.WriteLog("CreateSnapshot - Begin");

            // This request type names the field StorageSystemId, where the remove request uses
            // StorageSystem. Both receive the storage system name.
            var createSnapshotRequest = new CreateSnapshotRequest()
            {
                Snapshot = snapshotName,
                StorageSystemId = storageSystemName,
                StorageVolumes = new List<string>() { storageVolumeName },
                Job = request.Job,
                UserOperationContext = request.UserOperationContext
            };

            var createSnapshotResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateSnapshot(createSnapshotRequest);
            if (createSnapshotResponse == null)
            {
                throw new InvalidOperationException("Create snapshot failed: Unknown failure");
            }
            if (createSnapshotResponse.Result != null && createSnapshotResponse.Result.SDError != 0)
            {
                throw new Exception(createSnapshotResponse.Result.Message);
            }
        }
    }
}
