/*
 * Validates create-snapshot requests and turns the output of a snapshot operation into one result
 * per requested volume on the response. GenerateCreateSnapshotResult looks only at the first
 * SnapshotMultiResult in the output. If the output is missing or empty, or that first element
 * reports Status true, every requested volume is marked successful. Otherwise the response gets
 * error 502 and each volume is resolved through GetCreateSnapshotResult. That method first looks
 * for the volume in VolumeIsSnapcreatedList, then looks in VolumeErrors for a failure reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.Snapshot;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SMCoreContracts
{
    /// <summary>
    /// Extension methods for Create-Snapshot
    /// </summary>
    public static class CreateSnapshotExtensions
    {
        /// <summary>
        /// Validates the create snapshot request
        /// </summary>
        /// <param name="request">CreateSnapshotRequest object</param>
        /// <returns>True on success.  False on failure</returns>
        public static bool IsValid(this CreateSnapshotRequest request)
        {
            // A request is invalid when it is null, its StorageSystemId is empty, or its
            // StorageVolumes list is null or empty. Unlike the clone check, nothing is logged
            // here.
            if (null == request || String.IsNullOrEmpty(request.StorageSystemId) || null == request.StorageVolumes || request.StorageVolumes.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Generates the CreateSnapshotResult to be populated in the response
        /// </summary>
        /// <param name="response">The response object</param>
        /// <param name="request">The request object</param>
        public static void GenerateCreateSnapshotResult(this CreateSnapshotResponse response,
                                                        IEnumerable<SnapshotMultiResult> output,
                                                        CreateSnapshotRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Null or empty output counts as success. If the first element is null, control
                // falls to the failure path with a null snapshotResult. GetCreateSnapshotResult
                // then returns SUCCESS for every volume, so the overall code is 502 while every
                // volume reports success.
                if (null == output || output.Count() <= 0 || (null != output.ElementAt(0) && output.ElementAt(0).Status == true))
                {
                    response.Result.SDError = 0;
                    // StorageSystemId fills the placeholder in the resource format string.
                    response.Result.Message = string.Format(SDResources.CREATESN_THESNAPSHO_243, request.StorageSystemId);
                    response.SnapshotResults = GenerateCreateSnapshotOkResults(request);
                    PelnetiaLogger.LogTrace(response.Result.Message);
                    return;
                }

                SnapshotMultiResult snapshotResult = output.ElementAt(0);
                // The overall code is set to 502 before any volume is examined. It stays 502 even
                // when some volumes succeed; only the Message can change below.
                response.Result.SDError = 502;
                response.Result.Message = string.Format(SDResources.CREATESN_SNAPSHOTOP_244, request.StorageSystemId);
                PelnetiaLogger.LogError(response.Result.Message);
                response.SnapshotResults = new List<CreateSnapshotResult>();
                foreach (string storageVolume in request.StorageVolumes)
                {
                    CreateSnapshotResult result = GetCreateSnapshotResult(storageVolume, request.Snapshot, snapshotResult);
                    if ( result.SDError == 0)
                    {
                        // Any volume whose result has SDError 0 switches the overall message to a
                        // second resource string. With several successful volumes, the same value
                        // is simply written again.
                        response.Result.Message = string.Format(SDResources.CREATESN_SNAPSHOTOP_245, request.StorageSystemId);
                    }
                    response.SnapshotResults.Add(result);
                }

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Generate all the ok results for the create snapshot operation response
        /// </summary>
        /// <param name="request">create snapshot request object</param>
        /// <returns>list of snapshotResult with SDError = 0</returns>
        private static List<CreateSnapshotResult> GenerateCreateSnapshotOkResults(CreateSnapshotRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // One result per requested volume, in request order. A volume listed twice yields
                // two results.
                List<CreateSnapshotResult> createSnapshotResults = new List<CreateSnapshotResult>();
                foreach (string storageVolume in request.StorageVolumes)
                {
                    CreateSnapshotResult currResult = new CreateSnapshotResult(storageVolume, request.Snapshot);
                    currResult.SDError = 0;
                    createSnapshotResults.Add(currResult);
                }

                return createSnapshotResults;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets the CreateSnapshotResult for a given volume in create snapshot request
        /// </summary>
        /// <param name="volume">The volume to check</param>
        /// <param name="snapshot">The snapshot name</param>
        /// <param name="psResult">The ps output</param>
        /// <returns>CreateSnapshotResult</returns>
        private static CreateSnapshotResult GetCreateSnapshotResult(string volume, string snapshot, SnapshotMultiResult psResult)
        {
            // Message starts empty, so successful results carry an empty message.
            CreateSnapshotResult result = new CreateSnapshotResult(volume, snapshot);
            result.Message = string.Empty;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // This prefix is formatted with the volume and snapshot names and ends with a
                // newline. It is prepended only to the messages for a missing snapcreated list and
                // a missing error list.
                string volm = string.Format(SDResources.CREATESN_OPERATIONS_246 + Environment.NewLine, volume, snapshot);
                //If there is no result then mark it as ok
                if (null == psResult)
                {
                    // With no snapshot output at all, the volume is treated as successful.
                    result.SDError = SnapshotModuleErrors.SUCCESS;
                    return result;
                }

                // The code stays -1 until a matching snapcreated entry replaces it. A volume
                // absent from the list keeps -1 and still goes on to the VolumeErrors lookup.
                result.SDError = -1;
                PelnetiaLogger.LogTrace(string.Format("Getting result for snapshot {0} on storage volume {1}", snapshot, volume));
                // Without a snapcreated list, the result is returned with -1 and the prefixed
                // message; VolumeErrors is not consulted.
                if (null == psResult.VolumeIsSnapcreatedList || psResult.VolumeIsSnapcreatedList.Count() <= 0)
                {
                    result.Message = volm + SDResources.CREATESN_NOTABLETOD_247;
                    PelnetiaLogger.LogError(result.Message);
                    return result;
                }

                foreach (VolumeIsSnapcreated isSnapcreated in psResult.VolumeIsSnapcreatedList)
                {
                    string volName = isSnapcreated.Name as string;
                    if (!string.IsNullOrEmpty(volName))
                    {
                        // Names are compared case-insensitively, and the first match decides. A
                        // null IsSnapcreated is read as false, which gives 502.
                        if (String.Compare(volume, volName, true) == 0)
                        {
                            result.SDError = isSnapcreated.IsSnapcreated.GetValueOrDefault(false) ? SnapshotModuleErrors.SUCCESS : 502;

                            //Successful result
                            if (result.SDError == SnapshotModuleErrors.SUCCESS)
                            {
                                PelnetiaLogger.LogTrace("snapshot operation-successful");
                                return result;
                            }

                            //Failure reasons are stored in volume_errors
                            PelnetiaLogger.LogError("snapshot operation-failed");
                            // On failure, the loop stops and the reason is looked up in
                            // VolumeErrors.
                            break;
                        }
                    }
                }

                // With no error list, the result keeps its current code (-1 if the volume was not
                // found, 502 if it failed) and gets the prefixed message.
                if (null == psResult.VolumeErrors || psResult.VolumeErrors.Count() <= 0)
                {
                    result.Message = volm + SDResources.CREATESN_SNAPSHOTOP_248;
                    PelnetiaLogger.LogError(result.Message);
                    return result;
                }

                foreach (VolumeError volumeError in psResult.VolumeErrors)
                {
                    string volName = volumeError.Name as string;
                    if (!string.IsNullOrEmpty(volName))
                    {
                        if (String.Compare(volume, volName, true) == 0)
                        {
                            string errorReason = volumeError.Reason as string;
                            // An empty reason gets a fixed message, and the errno is ignored.
                            if (string.IsNullOrEmpty(errorReason))
                            {
                                result.Message = SDResources.CREATESN_SNAPSHOTOP_249;
                            
                            }
                            else if (volumeError.ErrnoSpecified)
                            {
                                int errNoValue = 0;
                                // Errno is converted to text and parsed back as an int. When the
                                // parse succeeds, the mapped ZAPI message replaces the reason
                                // text. Otherwise the reason is formatted into the message, the
                                // same as when no errno is given.
                                if (Int32.TryParse(volumeError.Errno.ToString(), out errNoValue))
                                {
                                    PelnetiaLogger.LogTrace("snapshot zapi error " + errNoValue);
                                    result.Message = ZapiErrorCodeMessage.MapZapiError(errNoValue);
                                }
                                else
                                {
                                    result.Message = string.Format(SDResources.CREATESN_SNAPSHOTOP_250, errorReason);
                                }
                            }
                            else
                            {
                                result.Message = string.Format(SDResources.CREATESN_SNAPSHOTOP_250, errorReason);
                            }

                            PelnetiaLogger.LogError(result.Message);
                            break;
                        }
                    }
                }
                // If no error entry matches the volume, the result is returned with an empty
                // message and a code of -1 or 502.
                return result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
