/*
 * Checks snapshot-create requests, merges per-storage-system snapshot results into one response,
 * and turns exceptions into error responses. ValidateRequest runs first: it rejects a request with
 * no resources or with any resource failing IsValidForBackup, and fills in a default snapshot
 * name. For each storage system, the three-argument GenerateResponse matches the results in a
 * CreateSnapshotResponse to each resource's volumes through GetSnapCreationResultforVolumes. It
 * turns the matches into snapshot locators and error lines, and the two-argument GenerateResponse
 * then folds those per-task responses together. Every method except GetResourceType wraps its work
 * in LogBeginFunction/LogEndFunction inside try/finally, so the end marker is logged even when an
 * exception escapes.
 */
namespace SnapDrive.Pelnetia.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    using SMCoreContracts;

    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core.Storage;

    /// <summary>
    /// Help method for SnapDrive backup operations
    /// </summary>
    public static class BackupHelpers
    {


        #region Methods

        /// <summary>
        /// Validate the input for Create snapshot request
        /// </summary>
        /// <param name="request">Request object containing information about what to do and where</param>
        public static void ValidateRequest(SDSnapshotCreateRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Four cases are rejected before any per-resource check: a null request, missing
                // parameters, a null resource collection, or an empty one. The exception is logged
                // and thrown to the caller.
                if (request == null || request.SnapshotCreateParams == null ||
                    request.SnapshotCreateParams.StorageResources == null ||
                    request.SnapshotCreateParams.StorageResources.Count() <= 0)
                {
                    PelnetiaException ex = new PelnetiaException(Resources.SDResources.BACKUPHE_ERRORINVAL_338, Resources.SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError(ex.ToString());
                    throw ex;
                }

                StringBuilder sbForLogging = new StringBuilder("Resources specified for backup: ");
                sbForLogging.Append(Environment.NewLine);
                // Resources are checked in order, and the first one failing IsValidForBackup ends
                // validation with an exception. So the collected resource trace is only logged
                // when every resource passes.
                foreach (SDStorageResource resource in request.SnapshotCreateParams.StorageResources)
                {
                    if (!resource.IsValidForBackup())
                    {
                        sbForLogging.Append("Invalid Resource").Append(Environment.NewLine);
                        PelnetiaException ex = new PelnetiaException(Resources.SDResources.BACKUPHE_ERRORINVAL_340, Resources.SDResources.BACKUPHE_PLEASECHEC_341);
                        PelnetiaLogger.LogCriticalError("Please check the input. Only backup of CIFS shares is supported.");
                        throw ex;
                    }

                    sbForLogging.Append(resource.ToString()).Append(Environment.NewLine);
                }

                PelnetiaLogger.LogTrace(sbForLogging.ToString());

                // The default name is written back into the request itself, so callers read the
                // generated name from the request after validation.
                if (string.IsNullOrEmpty(request.SnapshotCreateParams.SnapshotName))
                {
                    PelnetiaLogger.LogTrace("Snapshot name not specified. It will be defaulted.");
                    DateTime now = DateTime.Now;
                    // The suffix uses local time with unpadded fields. For example, 9 h 5 min 7 s
                    // 42 ms ends in _9_5_7_42. The GUID placed in front keeps names distinct even
                    // when two requests fall in the same millisecond.
                    string guidstr = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond);
                    request.SnapshotCreateParams.SnapshotName = string.Format("SDSnap_{0}_{1}", Guid.NewGuid().ToString(), guidstr);
                    PelnetiaLogger.LogTrace(string.Format("Defaulting snapshot name [{0}]", request.SnapshotCreateParams.SnapshotName));
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }   
        }

        /// <summary>
        /// The the resource type.
        /// </summary>
        /// <param name="request">
        /// The request.
        /// </param>
        /// <returns>
        /// Resource type
        /// </returns>
        public static ResourceType GetResourceType(this SDSnapshotCreateRequest request)
        {
            // Only the first resource's type is returned. ValidateRequest ensures at least one
            // resource exists when it has run first.
            return request.SnapshotCreateParams.StorageResources[0].ResourceType;
        }

        /// <summary>
        /// Combines per-task responses. Messages are joined line by line and created snapshots from
        /// every task are collected. SDError ends as the last nonzero code seen, or 102 for a task
        /// without a usable response.
        /// </summary>
        public static SMCoreContracts.SDSnapshotCreateResponse GenerateResponse(StorageSystemResourceGraphInfo graph, List<Task<SMCoreContracts.SDSnapshotCreateResponse>> backupTaskList)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SMCoreContracts.SDSnapshotCreateResponse finalResponse = new SMCoreContracts.SDSnapshotCreateResponse();
                finalResponse.Message = new SMCoreContracts.SDMessage();
                finalResponse.Message.SDError = 0;
                finalResponse.Message.Message = string.Empty;
                List<SMCoreContracts.SnapshotLocator> snapsCreated = new List<SnapshotLocator>();
                foreach (Task<SMCoreContracts.SDSnapshotCreateResponse> backupTask in backupTaskList)
                {
                    // Reading Result blocks until the task finishes. A faulted task rethrows here
                    // as an AggregateException, which leaves this method.
                    SMCoreContracts.SDSnapshotCreateResponse response = backupTask.Result;
                    if (!backupTask.IsCompleted || response == null || response.Message == null)
                    {
                        // A task with no response or no message counts as failure with code 102.
                        // Its text replaces, rather than appends to, the message built so far.
                        finalResponse.Message.SDError = 102;
                        finalResponse.Message.Message = string.Format(Resources.SDResources.BACKUPHE_BACKUPOPER_342) + Environment.NewLine;
                    }
                    else
                    {
                        if (response.Message.SDError != 0)
                        {
                            PelnetiaLogger.LogError("Error: Snapshopt operation failed");
                            finalResponse.Message.SDError = response.Message.SDError;
                        }

                        if (response != null && response.Message != null && !string.IsNullOrEmpty(response.Message.Message))
                        {
                            finalResponse.Message.Message += response.Message.Message + Environment.NewLine;
                        }

                        if (response != null && response.SnapshotsCreated != null && response.SnapshotsCreated.Count() > 0)
                        {
                            snapsCreated.AddRange(response.SnapshotsCreated);
                        }
                    }
                }

                // When any error was recorded, a header is put before the joined messages and a
                // closing hint is appended. One header is used when no snapshot was created and
                // another when some were.
                if (finalResponse.Message.SDError != 0)
                {
                    if (snapsCreated.Count <= 0)
                    {
                        finalResponse.Message.Message = Resources.SDResources.BACKUPHE_BACKUPOPER_343 + Environment.NewLine + finalResponse.Message.Message + Environment.NewLine;
                    }
                    else
                    {
                        finalResponse.Message.Message = Resources.SDResources.BACKUPHE_BACKUPOPER_344 + Environment.NewLine + finalResponse.Message.Message + Environment.NewLine;
                    }
                    finalResponse.Message.Message += Resources.SDResources.BACKUPHE_PLEASECHEC_345;
                }

                // Snapshots from successful tasks are returned even when SDError is nonzero, so
                // callers can see partial success.
                finalResponse.SnapshotsCreated = snapsCreated.ToArray();
                return finalResponse;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Builds the response for one storage system. Each resource in the task's graph has its
        /// volumes matched against createSnapResponse. Successful results become SnapshotLocators
        /// tied to that resource and storage system, and failed results add one error line per
        /// resource.
        /// </summary>
        public static SMCoreContracts.SDSnapshotCreateResponse GenerateResponse(BackupTaskInputData taskData, SMCoreContracts.CreateSnapshotResponse createSnapResponse, string errorMessage = "")
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                PelnetiaLogger.LogTrace(string.Format("Response for vServer {0}", taskData.StorageSystemId));
                SMCoreContracts.SDSnapshotCreateResponse result = new SMCoreContracts.SDSnapshotCreateResponse();
                result.Message = new SMCoreContracts.SDMessage();

                result.Message.SDError = 0;
                result.Message.Message = string.Empty;

                // A top-level error copies the code but not its text. A nonempty errorMessage
                // replaces the text, and the code is still taken from createSnapResponse.Result.
                if (createSnapResponse.Result.SDError != 0)
                {
                    PelnetiaLogger.LogTrace(string.Format("Error in snapshot operation"));
                    result.Message.SDError = createSnapResponse.Result.SDError;
                    result.Message.Message = string.Empty;
                }

                if(!string.IsNullOrEmpty(errorMessage))
                {
                    PelnetiaLogger.LogTrace(string.Format("Error in snapshot operation"));
                    result.Message.SDError = createSnapResponse.Result.SDError;
                    result.Message.Message = errorMessage + Environment.NewLine;
                }

                List<SMCoreContracts.SnapshotLocator> snapCreated = new List<SnapshotLocator>();

                #region STEP: Handling snapshot creation

                foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> resPointPair in taskData.ResourceGraph.ResourceGraph)
                {
                    IEnumerable<string> volumes = resPointPair.Value.GetStorageVolumeList();

                    // Volume names are joined with commas only for the trace.
                    PelnetiaLogger.LogTrace(string.Format("Determining result for volumes {0}", volumes.Aggregate((vol, volappend) => { return vol + "," + volappend; })));

                    IEnumerable<CreateSnapshotResult> cresultlist = GetSnapCreationResultforVolumes(volumes, createSnapResponse);
              
                    // When no result matches the resource's volumes, or the response holds no
                    // results, the resource gets a "failed to determine" line and no locators. The
                    // error code is left as it was.
                    if (cresultlist == null || cresultlist.Count() <= 0)
                    {
                        PelnetiaLogger.LogError("Failed to determine if the volumes got snaped");

                        result.Message.Message += string.Format(Resources.SDResources.BACKUPHE_BACKUPOF0F_346, resPointPair.Key.ResourceName, Resources.SDResources.BACKUPHE_FAILEDTODE_347) + Environment.NewLine;
                        continue;
                    }

                    bool hasError = false;
                    string errorMessageResults = string.Empty;
                    foreach (CreateSnapshotResult cresult in cresultlist)
                    {
                        // Each failing result overwrites SDError, so the last failure's code wins.
                        // Every other result becomes one locator for its volume.
                        if (cresult != null && cresult.SDError != 0)
                        {
                            hasError = true;
                            result.Message.SDError = cresult.SDError;
                            if (!string.IsNullOrEmpty(cresult.Message))
                                errorMessageResults += cresult.Message + Environment.NewLine;
                        }
                        else
                        {
                            SMCoreContracts.SnapshotLocator snapshotCreated = new SnapshotLocator();
                            snapshotCreated.AccessPoint = resPointPair.Key;
                            snapshotCreated.SnapshotName = cresult.Snapshot;
                            snapshotCreated.StorageSystemName = taskData.StorageSystemId;
                            snapshotCreated.StorageVolumeName = cresult.StorageVolume;
                            snapCreated.Add(snapshotCreated);
                        }
                    }

                    if (hasError)
                    {
                        // All failure texts for this resource are combined into a single line that
                        // names the resource.
                        result.Message.Message += string.Format(Resources.SDResources.BACKUPHE_BACKUPOF0F_346, resPointPair.Key.ResourceName, errorMessageResults) + Environment.NewLine;
                    }
                }

                #endregion

                // Locators for successful volumes are returned alongside any error.
                result.SnapshotsCreated = snapCreated.ToArray();
                return result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// An PelnetiaException keeps its own code and text through the explicit conversion; any other
        /// exception becomes code -1 with a generic header.
        /// </summary>
        public static SMCoreContracts.SDSnapshotCreateResponse GenerateErrorResponse(SMCoreContracts.SDSnapshotCreateRequest request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SMCoreContracts.SDSnapshotCreateResponse response = new SMCoreContracts.SDSnapshotCreateResponse();

                PelnetiaException nfsException = ex as PelnetiaException;
                if (nfsException != null)
                {
                    response.Message = (SMCoreContracts.SDMessage)nfsException;
                }
                else
                {
                    response.Message = new SMCoreContracts.SDMessage();
                    response.Message.SDError = -1;
                    // Any exception other than PelnetiaException gives code -1. Its text is the
                    // generic header, a newline, and then the description from
                    // GetErrorDescription.
                    response.Message.Message = string.Format("{0}{1}{2}", Resources.SDResources.BACKUPHE_BACKUPOPER_348, Environment.NewLine, PelnetiaException.GetErrorDescription(ex));
                }

                // Both branches end with the check-logs hint on a line of its own.
                response.Message.Message += Environment.NewLine + Resources.SDResources.CHECK_LOGS;
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion

        /// <summary>
        /// Returns null when the response carries no results, and a possibly empty list otherwise.
        /// GenerateResponse treats both the same way. Results are gathered in the order of the
        /// volumes, and a volume listed twice adds its results twice.
        /// </summary>
        public static IEnumerable<CreateSnapshotResult> GetSnapCreationResultforVolumes(IEnumerable<string> volumes, CreateSnapshotResponse response)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (response == null || response.SnapshotResults == null || response.SnapshotResults.Count <= 0)
                {
                    PelnetiaLogger.LogError("Error: No snapshots got created");
                    return null;
                }

                List<CreateSnapshotResult> result = new List<CreateSnapshotResult>();

                foreach (string volume in volumes)
                {
                    // Matching is case-sensitive. For example, volumes [vol1, vol2] against
                    // results for vol2 and vol3 return only the vol2 result.
                    var snapResult = from item in response.SnapshotResults where string.Compare(item.StorageVolume, volume, false) == 0 select item;
                    if (snapResult != null && snapResult.Count() > 0)
                    {
                        PelnetiaLogger.LogTrace("Adding snaps..");
                        result.AddRange(snapResult);
                    }
                }

                return result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
