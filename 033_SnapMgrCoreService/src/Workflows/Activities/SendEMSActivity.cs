/*
 * Sends EMS event messages to a storage system at the end of a backup, restore or clone job.
 * Execute takes the syslog and ASUP-on-failure flags and a storage system name from the request
 * type, then posts one error event per entry in the context's ErrorList followed by a single
 * summary event whose text GetEmsMessage builds. The storage system name comes from the discovery
 * footprint for backups, the first snapshot for restores and the clone mapping for clones, with
 * NAS directories resolved through a storage resolution proxy. Messages returned by the EMS
 * service are appended to the activity result.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using SMCoreContracts;
using SMCoreContracts.Storage;
using SnapDrive.Proxy;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreResource;
using SnapMgrHelper;
using Exception = System.Exception;
using SnapMgrCore.Ems;
using SmJobsHelper;


namespace SnapMgrCoreService.Workflows.Activities
{
    public class SendEMSActivity : SmActivity
    {
        /// <summary>
        /// Sender used for every EMS message; the constructor rejects null so Execute can call it
        /// without checks.
        /// </summary>
        private readonly IEmsCore _emsCore;

        /// <summary>
        /// The parameterless constructor builds a default EmsCore and then sets the name and
        /// ContinueOnError, so a failure here does not stop the workflow; the injecting constructor
        /// alone leaves both unset.
        /// </summary>
        public SendEMSActivity() : this(new EmsCore())
        {
            Name = "Send EMS Messages";
            ContinueOnError = true;
        }

        public SendEMSActivity(IEmsCore emsCore)
        {
            if (emsCore == null)
            {
                throw new ArgumentNullException("emsCore");
            }

            _emsCore = emsCore;
        }

        /// <exclude />
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            Result = new SMResult();
            try
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "SendEMSActivity Started");

                var enableSysLog = false;
                var enableAsupOnFailure = false;
                var storageSystemName = string.Empty;

                var backupRequest = request as SmCreateBackupRequest;
                var restoreRequest = request as SmRecoveryRequest;
                var cloneRequest = request as SmCreateCloneRequest;

                // A backup or clone request whose ProtectionGroup is null matches no branch,
                // leaves both flags false and so returns early with an empty successful result.
                if (backupRequest != null && backupRequest.ProtectionGroup != null)
                {
                    enableSysLog = backupRequest.ProtectionGroup.EnableSysLog ?? false;
                    enableAsupOnFailure = (backupRequest.ProtectionGroup.EnableAsupOnFailure ?? false);

                    storageSystemName = GetStorageSystemNameForBackupRequest(workflowContext, backupRequest);
                }
                else if (restoreRequest != null)
                {
                    enableSysLog = restoreRequest.EnableEms;
                    enableAsupOnFailure = restoreRequest.EnableAsupOnFailure;
                    storageSystemName = GetStorageSystemNameForRestoreRequest(restoreRequest);
                }
                else if (cloneRequest != null && cloneRequest.ProtectionGroup != null)
                {
                    enableSysLog = cloneRequest.ProtectionGroup.EnableSysLog ?? false;
                    enableAsupOnFailure = cloneRequest.ProtectionGroup.EnableAsupOnFailure ?? false;
                    storageSystemName = GetStorageSystemNameForClone(workflowContext);
                }

                // Disabled syslog returns success without sending anything, while enabled syslog
                // with no storage system name, including a null from the clone lookup, fails with
                // -1 and a localized message.
                if (!enableSysLog)
                {
                    LogUtility.WriteLog(eLogLevel.Info, "EnableSysLog not enabled");
                    return Result;
                }
                else if (string.IsNullOrEmpty(storageSystemName))
                {
                    LogUtility.WriteLog(eLogLevel.Info, "No storage systems discovered to send EMS logs");
                    Result.Set(-1, SnapMgrResourceAccessor.GetString("STORAGEFOOTPRINT_FAILED"));
                    return Result;
                }

                var version = ConfigurationManager.AppSettings["SnapCenterServerVersion"];
                // ErrorList must already be in the context; its size decides both the per-error
                // events and the wording and ASUP flag of the summary.
                var errorList = workflowContext.Get<List<SmActivityResult>>("ErrorList");
                var hasErrors = errorList.Count > 0;

                if (hasErrors)
                {
                    foreach (var activityResult in errorList)
                    {
                        // Each error is sent as its own event 1002 at log level 3 with AutoSupport
                        // off, so ASUP can only be raised by the summary event.
                        var emsRequest = new SendEmsAutoSupportRequest
                        {
                            StorageSystem = storageSystemName,
                            ApplicationVersion = version,
                            ComputerName = Dns.GetHostName(),
                            Category = "Error",
                            EventId = 1002,
                            EventSource = "SnapCenter Software",
                            EventDescription = activityResult.ToString(),
                            LogLevel = 3,
                            AutoSupport = false
                        };

                        var response = _emsCore.SendEmsMessage(emsRequest);
                        // Only a valid service result contributes its message; the messages are
                        // concatenated without a separator.
                        if (response.Result.IsSDResultValid())
                        {
                            Result._message += response.Result.Message;
                        }
                    }
                }

                var emsMessage = GetEmsMessage(hasErrors, request, workflowContext);

                // The summary event 1001 at log level 6 requests AutoSupport only when there were
                // errors and ASUP on failure is enabled: two errors with the flag set give true,
                // no errors give false whatever the flag.
                var sendEmsAutoSupportRequest = new SendEmsAutoSupportRequest
                {
                    StorageSystem = storageSystemName,
                    ApplicationVersion = version,
                    ComputerName = Dns.GetHostName(),
                    Category = "Info",
                    EventId = 1001,
                    EventSource = "SnapCenter Software",
                    EventDescription = emsMessage,
                    LogLevel = 6,
                    AutoSupport = hasErrors && enableAsupOnFailure
                };

                var emsResponse = _emsCore.SendEmsMessage(sendEmsAutoSupportRequest);

                if (emsResponse.Result.IsSDResultValid())
                {
                    Result._message += emsResponse.Result.Message;
                }

            }
            catch (Exception e)
            {
                // Any exception replaces the whole result, dropping messages already gathered from
                // earlier sends.
                Result = new SMResult(e);
                LogUtility.WriteLog(eLogLevel.Error, "SendEMSActivity failed to execute " + e.Message);
                LogUtility.WriteLog(eLogLevel.Info, e.ToString());
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "SendEMSActivity Done");
            }

           return Result;
        }


        private string GetStorageSystemNameForBackupRequest(SmWorkflowContext workflowContext, SmCreateBackupRequest request)
        {
            // Reads the generic discovery key, not a plugin-prefixed one, and only the first
            // resource entry's operation results.
            var discoveryResponse = workflowContext.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");

            var resources = discoveryResponse.Resources[0].OperationResults;

            // Cache of resolved NAS directories, created per call, so a NAS directory seen in
            // several footprints is resolved through the proxy once.
            var storageResourceMapping = new Dictionary<SDNASDir, SDStorageSystemDirectory>();

            // Flattens every target's storage footprints into their storage system resources,
            // resolves NAS directories, keeps non-empty system names, removes duplicates and takes
            // the first; with footprints on systems A, A and B the list is A, B and the result A.
            var storageSystemNames =
                resources.SelectMany(resource => resource.Target.GetStorageFootprint(),
                    (resource, storageFootprint) => new { resource, storageFootprint })
                    .SelectMany(c => c.storageFootprint.StorageSystemResources,
                        (c, sdstorageResource) => new { c, sdstorageResource })
                    .Select(c => new { c, storageResource = GetStorageResource(c.sdstorageResource, storageResourceMapping) })
                    .Select(c => new { c, storageSystemName = GetStorageSystem(c.storageResource) })
                    .Where(c => !string.IsNullOrEmpty(c.storageSystemName))
                    .Select(c => c.storageSystemName).Distinct().ToList();

            // FirstOrDefault yields null when no name was found, which Execute treats like an
            // empty name.
            var storageSystemName = storageSystemNames.FirstOrDefault();

            return storageSystemName;

        }

        private string GetStorageSystemNameForRestoreRequest(SmRecoveryRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Attempting to find storage system name for restore request.");

            var storageSystemName = string.Empty;

            // A missing link in the backup info, component or snapshot chain leaves the empty
            // string, which makes Execute fail the step; only the first component's first snapshot
            // is consulted.
            if (request.BackupInfo != null 
                && request.BackupInfo.PrimaryBackup != null
                && request.BackupInfo.PrimaryBackup.BackupComponents != null)
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Looking for backup components");
                var backupComponent = request.BackupInfo.PrimaryBackup.BackupComponents.FirstOrDefault();
                if (backupComponent != null && backupComponent.SmSnapshots != null)
                {
                    LogUtility.WriteLog(eLogLevel.Verbose, "Looking for snapshots");
                    var snapshot = backupComponent.SmSnapshots.FirstOrDefault();
                    if (snapshot != null)
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, "Looking for storage system name in snapshot");

                        storageSystemName = snapshot.SnapshotLocator.StorageFootprint.StorageSystemResource.GetStorageSystemId().Name;
                    } 
                }
            }
            return storageSystemName;
        }

        private string GetStorageSystemNameForClone(SmWorkflowContext workflowContext)
        {
            LogUtility.WriteLog(eLogLevel.Info, "Attempting to find storage system name for clone request.");

            // Relies on the clone stored under CLONE in the context; the name comes from the first
            // clone component mapping, and is null when there are no mappings.
            var clone = workflowContext.Get<SmClone>("CLONE");

            var storageSystemNames =
                clone.CloneComponents.CloneComponentMapping.Select(
                    cloneComponent => cloneComponent.clonestorageFootPrint.StorageSystemResource.GetStorageSystemId().Name);

            var storageSystemName = storageSystemNames.FirstOrDefault();

            return storageSystemName;

        }

        /// <summary>
        /// Builds the summary text from the request type; with job 42, dataset PG1, policy Daily,
        /// databases db1 and db2 and errors present, a backup gives Backup job [42], dataset [PG1],
        /// policy [Daily], databases [db1,db2], status [completed with errors]. Any other request
        /// type yields an empty string.
        /// </summary>
        private static string GetEmsMessage(bool hasErrors, SmRequest request, SmWorkflowContext workflowContext)
        {
            var eventMsg = string.Empty;

            var completionStatus = "completed successfully";
            if (hasErrors)
            {
                completionStatus = "completed with errors";
            }

            var backupRequest = request as SmCreateBackupRequest;
            var restoreRequest = request as SmRecoveryRequest;
            var cloneRequest = request as SmCreateCloneRequest;

            if (backupRequest != null)
            {
                var discoverResourcesResponse = workflowContext.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");

                var resourceResults = discoverResourcesResponse.Resources;

                // Collects the target name of every operation result across all resource entries,
                // failed ones included, to be joined with commas.
                var resourceNames =
                    resourceResults.SelectMany(resource => resource.OperationResults,
                        (resource,
                            operationResults) =>
                            operationResults.Target.Name)
                        .ToList();

                var resourceNamesListString = string.Join(",", resourceNames);

                eventMsg = string.Format(
                    "Backup job [{0}], dataset [{1}], policy [{2}], databases [{3}], status [{4}]",
                    backupRequest.Job.Id,
                    backupRequest.ProtectionGroup.Name,
                    backupRequest.Policy.Name,
                    resourceNamesListString,
                    completionStatus);
            }
            else if (restoreRequest != null)
            {
                // Restore names the database by the app object's Id when one is set and otherwise
                // reports only the job and status.
                if (restoreRequest.AppObject != null)
                {
                    eventMsg = string.Format(
                        "Restore job [{0}], database [{1}], status [{2}]",
                        restoreRequest.Job.Id,
                        restoreRequest.AppObject.Id,
                        completionStatus);
                }
                else
                {
                    eventMsg = string.Format(
                        "Restore job [{0}], status [{1}]",
                        restoreRequest.Job.Id,
                        completionStatus);
                }
            }
            else if (cloneRequest != null)
            {
                eventMsg = string.Format(
                    "Clone job [{0}], dataset [{1}], policy [{2}], status [{3}]",
                    cloneRequest.Job.Id,
                    cloneRequest.CloneConfiguration.Name,
                    cloneRequest.Policy.Name,
                    completionStatus);
            }

            return eventMsg;
        }

        /// <summary>
        /// Returns non-NAS resources unchanged, a cached directory when this NAS directory was
        /// resolved before, and otherwise asks the storage resolution service on localhost port 808
        /// and caches each result's storage system directory. The value returned is from the last
        /// result, or null when the service returned none.
        /// </summary>
        private SDStorageResource GetStorageResource(SDStorageResource storageResource, Dictionary<SDNASDir, SDStorageSystemDirectory> storageResourceMapping)
        {
            var sdnasDir = storageResource as SDNASDir;
            if (sdnasDir == null)
            {
                return storageResource;
            }
            SDStorageSystemDirectory storageSystemDirectory;
            if (storageResourceMapping.TryGetValue(sdnasDir, out storageSystemDirectory))
            {
                return storageSystemDirectory;
            }

            var storageRequest = new SDGetStorageRequest(new[] { storageResource }, null);
            var resolutionProxy = SdProxyFactory.GetStorageResolutionProxy("localhost", 808);
            var response = resolutionProxy.Proxy.SDGetStorage(storageRequest);
            foreach (var result in response.GetStorageResults)
            {
                storageSystemDirectory = result.StorageObjectGraph.GetStorageSystemResource() as SDStorageSystemDirectory;
                storageResourceMapping.Add(sdnasDir, storageSystemDirectory);
            }

            return storageSystemDirectory;
        }

        /// <summary>
        /// LUNs and storage system directories give their storage system name; other resource
        /// types, including null, give the empty string that the backup lookup filters out, while a
        /// NAS directory that reaches here throws.
        /// </summary>
        private string GetStorageSystem(SDStorageResource storageResource)
        {
            var storageSystem = string.Empty;

            var storageSystemLUN = storageResource as SDStorageSystemLUN;
            if (storageSystemLUN != null)
            {
                storageSystem = storageSystemLUN.StorageSystemId.Name;
            }
            else
            {
                var storageSystemDirectory = storageResource as SDStorageSystemDirectory;
                if (storageSystemDirectory != null)
                {
                    storageSystem = storageSystemDirectory.StorageSystemId.Name;
                }
                else if (storageResource as SDNASDir != null)
                {
                    throw new Exception("Failed to get storage system information");
                }
            }

            return storageSystem;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }

    }
}
