/*
 * Validates a snapshot-deletion request and builds delete responses from per-volume removal
 * results, from a list of finished tasks, or from an exception. ValidateRequest throws a
 * PelnetiaException on the first bad entry. It uses HasStorageSystemNameAndVolume to decide
 * whether a locator names a storage system and volume or must fall back to an access point.
 * GetSnapRemoveResultforVolumes filters a RemoveSnapshotResponse by volume, and one
 * GenerateResponse overload turns those results into SnapshotDeleteResult entries; the other
 * overload merges the responses of several tasks. Every method pairs begin and end log calls, with
 * the end call in a finally block so it also runs on early returns and exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    using SMCoreContracts;

    /// <summary>
    /// Holds no fields, so its methods share no state and can be called in any order.
    /// </summary>
    public static class RemoveBackupHelper
    {
        #region Public Methods

        /// <summary>
        /// Validates the RemoveSnapshot request.
        /// </summary>
        /// <param name="request">Request as SDSnapshotsDeleteRequest.</param>
        public static void ValidateRequest(SDSnapshotsDeleteRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A missing request, a null inParams or an empty inParams is rejected before any
                // entry is examined.
                if (request == null || request.inParams == null || request.inParams.Count() <= 0)
                {
                    var exception = new PelnetiaException(
                        SDResources.REMOVEBA_ERRORINVAL_395,
                        SDResources.BACKUPHE_PLEASECHEC_339);
                    PelnetiaLogger.LogError("Error: Invalid Snapshot deletion request. Please check the specified input.");
                    throw exception;
                }

                var message = new StringBuilder("Resource specified for remove: ");
                message.Append(Environment.NewLine);

                foreach (SnapshotDeleteParam param in request.inParams)
                {
                    // Each entry needs a snapshot name plus either both storage system and volume
                    // names or a non-null access point. For example, name "snapA" with only a
                    // storage system name and no access point fails here.
                    if (string.IsNullOrEmpty(param.SnapshotLocator.SnapshotName) ||
                        (!HasStorageSystemNameAndVolume(param) && param.SnapshotLocator.AccessPoint == null))
                    {
                        var exception = new PelnetiaException(
                            SDResources.REMOVEBA_ERRORINVAL_396,
                            SDResources.BACKUPHE_PLEASECHEC_339);
                        PelnetiaLogger.LogError("Error: Invalid Snapshot name or volume. Please check the specified input.");
                        throw exception;
                    }

                    message.Append(string.Format("Snapshot: {0}, ", param.SnapshotLocator.SnapshotName));
                    // When both the storage system/volume pair and an access point are present,
                    // the pair wins and the access point is never checked.
                    if (HasStorageSystemNameAndVolume(param))
                    {
                        message.Append(string.Format("StorageSystem: {0}, Volume: {1}",
                            param.SnapshotLocator.StorageSystemName,
                            param.SnapshotLocator.StorageVolumeName)).Append(Environment.NewLine);
                    }
                    else
                    {
                        SDStorageResource accessPoint = param.SnapshotLocator.AccessPoint;
                        // Only locators without a full storage system/volume pair reach this
                        // check, and a failing access point aborts validation for the whole
                        // request.
                        if (!accessPoint.IsValidForBackup())
                        {
                            message.Append("Invalid Resource").Append(Environment.NewLine);
                            var exception = new PelnetiaException(
                                SDResources.REMOVEBA_ERRORINVAL_397,
                                SDResources.REMOVEBA_PLEASECHEC_398);
                            PelnetiaLogger.LogCriticalError("Please check the input. Only deletion of backups on CIFS shares is supported.");
                            throw exception;
                        }
                        message.Append(accessPoint.ToString()).Append(Environment.NewLine);
                    }
                }

                // Reached only if every entry passed, since any failure throws first.
                PelnetiaLogger.LogTrace(message.ToString());
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Determine whether resource parameter has storagesystem and volume name specified.
        /// </summary>
        /// <param name="inParam">Request parameter.</param>
        /// <returns>True if both storage system and volume name are specified.</returns>
        public static bool HasStorageSystemNameAndVolume(SnapshotDeleteParam inParam)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A null parameter yields false, and the finally block still logs the function
                // end.
                if (inParam == null)
                {
                    return false;
                }

                // Both names must be non-empty; for example, system "fs1" with an empty volume
                // name gives false.
                if (!string.IsNullOrEmpty(inParam.SnapshotLocator.StorageSystemName) &&
                    !string.IsNullOrEmpty(inParam.SnapshotLocator.StorageVolumeName))
                {
                    return true;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return false;
        }

        /// <summary>
        /// Gets the snaps remove result for volumes.
        /// </summary>
        /// <param name="volumes">The volumes.</param>
        /// <param name="response">The response.</param>
        /// <returns>IEnumerable of RemoveSnapshotResult object.</returns>
        public static IEnumerable<RemoveSnapshotResult> GetSnapRemoveResultforVolumes(IEnumerable<string> volumes, RemoveSnapshotResponse response)
        {
            // Stays null when the response or its SnapshotResults is missing, so callers receive
            // null rather than an empty list.
            List<RemoveSnapshotResult> result = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (response == null || response.SnapshotResults == null)
                {
                    PelnetiaLogger.LogError("Error: No snapshots got removed");
                    return result;
                }

                result = new List<RemoveSnapshotResult>();
                // Volumes are processed in order, and results whose volume is not listed are
                // dropped. If a volume appears twice in the input, its matching results are added
                // twice.
                foreach (string volume in volumes)
                {
                    var temResult = from results in response.SnapshotResults
                                    select results;
                    // The match ignores case, so "VOL1" matches "vol1". The query is deferred, so
                    // Count, the logging loop and AddRange each enumerate SnapshotResults again.
                    var removeResults = temResult.Where(r => string.Compare(r.StorageVolume, volume, true) == 0);
                    if (removeResults != null && removeResults.Count() > 0)
                    {
                        foreach (RemoveSnapshotResult sr in removeResults)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Remove Snapshot Result on volume {0}: SDError = {1}", volume, sr.SDError));
                        }
                        result.AddRange(removeResults);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return result;
        }

        /// <summary>
        /// Generates the response.
        /// </summary>
        /// <param name="removeTaskList">The remove task list.</param>
        /// <returns>SDSnapshotsDeleteResponse object.</returns>
        public static SDSnapshotsDeleteResponse GenerateResponse(List<Task<SDSnapshotsDeleteResponse>> removeTaskList)
        {
            SDSnapshotsDeleteResponse outParam = null;
            List<SnapshotDeleteResult> snapDeleteResultList = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                outParam = new SDSnapshotsDeleteResponse();
                snapDeleteResultList = new List<SnapshotDeleteResult>();
                // Tasks are read in list order, and Result waits for each task to finish before
                // its entries are used.
                foreach (Task<SDSnapshotsDeleteResponse> task in removeTaskList)
                {
                    SDSnapshotsDeleteResponse response = task.Result;
                    // Each entry of each task response yields one new result, so the output count
                    // is the sum of all deleteResults lengths.
                    foreach (SnapshotDeleteResult delResult in response.deleteResults)
                    {
                        SnapshotDeleteResult snapDelResult = new SnapshotDeleteResult();
                        snapDelResult.Message = new SDMessage();
                        // A null entry becomes error code 102 with the generic removal-error text.
                        if (!task.IsCompleted || delResult == null)
                        {
                            snapDelResult.Message.SDError = 102;
                            snapDelResult.Message.Message = SDResources.REMOVEBA_ERRORREMOV_399 + Environment.NewLine;
                        }
                        else
                        {
                            // Copies the three locator fields into a new SnapshotLocator instead
                            // of sharing the incoming object.
                            if (delResult.Snapshot != null)
                            {
                                snapDelResult.Snapshot = new SnapshotLocator();
                                snapDelResult.Snapshot.StorageSystemName = delResult.Snapshot.StorageSystemName;
                                snapDelResult.Snapshot.StorageVolumeName = delResult.Snapshot.StorageVolumeName;
                                snapDelResult.Snapshot.SnapshotName = delResult.Snapshot.SnapshotName;
                            }

                            // The new message text starts null, so appending the incoming text
                            // alone gives, for example, "busy" followed by a newline.
                            if (delResult.Message != null)
                            {
                                snapDelResult.Message.SDError = delResult.Message.SDError;
                                PelnetiaLogger.LogTrace(string.Format("Remove Snapshot result: SDError = {0}, Message = {1}", snapDelResult.Message.SDError, snapDelResult.Message.Message));
                                if (!string.IsNullOrEmpty(delResult.Message.Message))
                                {
                                    snapDelResult.Message.Message += delResult.Message.Message + Environment.NewLine;
                                }
                            }
                        }

                        snapDeleteResultList.Add(snapDelResult);
                    }
                }

                // With no entries at all, deleteResults is left unassigned on the new response.
                if (snapDeleteResultList.Count() > 0)
                {
                    outParam.deleteResults = snapDeleteResultList.ToArray();
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return outParam;
        }

        /// <summary>
        /// Generates the response.
        /// </summary>
        /// <param name="taskData">The task data.</param>
        /// <param name="removeSnapResponse">The remove snap response.</param>
        /// <returns>SDSnapshotsDeleteResponse object.</returns>
        public static SDSnapshotsDeleteResponse GenerateResponse(RemoveTaskInputData taskData, RemoveSnapshotResponse removeSnapResponse)
        {
            SDSnapshotsDeleteResponse outParam = null;
            List<SnapshotDeleteResult> snapDeleteResultList = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                outParam = new SDSnapshotsDeleteResponse();
                snapDeleteResultList = new List<SnapshotDeleteResult>();

                IEnumerable<RemoveSnapshotResult> result = RemoveBackupHelper.GetSnapRemoveResultforVolumes(taskData.Volumes, removeSnapResponse);
                // GetSnapRemoveResultforVolumes returns null when the response or its
                // SnapshotResults is null; that case is reported as a single error result.
                foreach (RemoveSnapshotResult sr in result ?? new RemoveSnapshotResult[] { null })
                {
                    // Each filtered result, or the single null placeholder, becomes exactly one
                    // output entry.
                    SnapshotDeleteResult snapDelResult = new SnapshotDeleteResult();
                    snapDelResult.Message = new SDMessage();
                    if (sr == null)
                    {
                        snapDelResult.Message.SDError = 102;
                        snapDelResult.Message.Message = SDResources.REMOVEBA_ERRORREMOV_399 + Environment.NewLine;
                        PelnetiaLogger.LogTrace(string.Format("Remove Snapshot error = {0}", snapDelResult.Message.SDError));
                    }
                    else
                    {
                        snapDelResult.Message.SDError = sr.SDError;

                        PelnetiaLogger.LogTrace(string.Format("Remove Snapshot result: SDError = {0}", snapDelResult.Message.SDError));
                        // A nonzero code puts the generic error text first, and the result's own
                        // message is then appended. For example, code 5 with "in use" gives the
                        // generic text, a newline, "in use" and a newline. Code 0 with "done"
                        // gives only "done" and a newline.
                        if (sr.SDError != 0)
                        {
                            snapDelResult.Message.Message = SDResources.REMOVEBA_ERRORREMOV_399 + Environment.NewLine;
                        }

                        if (!string.IsNullOrEmpty(sr.Message))
                        {
                            snapDelResult.Message.Message += sr.Message + Environment.NewLine;
                        }

                        // Rebuilds the locator from the result's flat snapshot, storage system and
                        // volume fields.
                        snapDelResult.Snapshot = new SnapshotLocator();
                        snapDelResult.Snapshot.SnapshotName = sr.Snapshot;
                        snapDelResult.Snapshot.StorageSystemName = sr.StorageSystem;
                        snapDelResult.Snapshot.StorageVolumeName = sr.StorageVolume;
                    }

                    snapDeleteResultList.Add(snapDelResult);
                }

                // Unlike the task overload, deleteResults is always assigned here, so when no
                // volume matches it is an empty array.
                outParam.deleteResults = snapDeleteResultList.ToArray();
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return outParam;
        }

        /// <summary>
        /// Generates the error response.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="ex">The ex.</param>
        /// <returns>SDSnapshotsDeleteResponse object.</returns>
        public static SDSnapshotsDeleteResponse GenerateErrorResponse(SDSnapshotsDeleteRequest request, Exception ex)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // The error response always carries exactly one result entry, whatever the request
                // held.
                SDSnapshotsDeleteResponse outParam = new SDSnapshotsDeleteResponse();
                List<SnapshotDeleteResult> snapDelResultList = new List<SnapshotDeleteResult>();
                SnapshotDeleteResult snapDelResult = new SnapshotDeleteResult();

                // create out parameters
                var pelnetiaException = ex as PelnetiaException;
                if (pelnetiaException != null)
                {
                    // An PelnetiaException converts directly to an SDMessage, keeping its own error
                    // code and text.
                    snapDelResult.Message = (SDMessage)pelnetiaException;
                }
                else
                {
                    // Any other exception is reported with code 102 and a description derived from
                    // the exception.
                    snapDelResult.Message = new SDMessage();
                    snapDelResult.Message.SDError = 102;
                    snapDelResult.Message.Message = PelnetiaException.GetErrorDescription(ex, false);
                    PelnetiaLogger.LogTrace(
                        string.Format("SDError: {0}; Message: {1}", snapDelResult.Message.SDError, snapDelResult.Message.Message));
                }

                snapDelResultList.Add(snapDelResult);
                outParam.deleteResults = snapDelResultList.ToArray();

                // The return sits inside the try, so the finally block still logs the function end
                // afterwards.
                return outParam;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion
    }
}
