/*
 * Checks rename-snapshot requests and builds a RenameSnapshotResult for one volume, adding it to a
 * response that concurrent callers may share. On success the result's snapshot name, version UUID
 * and storage system are taken from the first SnapshotInfo in output, not from the request. On
 * failure output is not read; the result carries the SDMessage error code and text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.Snapshot;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public static class RenameSnapshotExtensions
    {
        /// <summary>
        /// Check whether the RenameSnapshot request is valid.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static Boolean IsValid(this SMCoreContracts.RenameSnapshotRequest request)
        {
            // The request is valid only when the request, a non-empty StorageVolumes,
            // StorageSystem, Snapshot and NewName are all present; empty strings count as missing.
            if ((request != null) && (request.StorageVolumes != null) && (request.StorageVolumes.Count() > 0)
                && !String.IsNullOrEmpty(request.StorageSystem) && !String.IsNullOrEmpty(request.Snapshot)
                && !String.IsNullOrEmpty(request.NewName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Generate the rename snapshot result for the specified volume and request
        /// </summary>
        /// <param name="response"></param>
        /// <param name="volume"></param>
        /// <param name="output"></param>
        /// <param name="request"></param>
        /// <param name="sdMessage"></param>
        public static void GenerateRenameSnapshotResult(this SMCoreContracts.RenameSnapshotResponse response, String volume,
            IEnumerable<SnapshotInfo> output, SMCoreContracts.RenameSnapshotRequest request, SMCoreContracts.SDMessage sdMessage = null)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if ((volume != null) && (request != null))
                {
                    // The constructor receives the request's snapshot name and storage system. On
                    // success, both are overwritten below.
                    SMCoreContracts.RenameSnapshotResult result = new SMCoreContracts.RenameSnapshotResult(volume, request.Snapshot, request.StorageSystem);
                    if (sdMessage == null)
                    {
                        result.SDError = 0;
                        result.Message = String.Empty;
                        // When sdMessage is null, output must hold at least one entry, because
                        // First throws on an empty sequence. Only the first entry is used, even if
                        // several are passed.
                        result.Snapshot = output.First().Name.ToString();
                        // The as cast leaves VersionUuid null when SnapshotVersionUuid is not a
                        // string.
                        result.VersionUuid = output.First().SnapshotVersionUuid as string;
                        result.StorageSystem = output.First().NcController.Name; 
                        result.StorageVolume = volume;
                        PelnetiaLogger.LogTrace(String.Format("Rename Snapshot {0} on {1} is successful.", request.Snapshot, volume));
                    }
                    else
                    {
                        result.SDError = sdMessage.SDError;
                        result.Message = sdMessage.Message;
                        PelnetiaLogger.LogTrace(String.Format("Rename Snapshot {0} on {1} is failed. Error: {2}", request.Snapshot, volume, result.SDError));
                    }

                    // The lock serializes lazy list creation and the add, so parallel per-volume
                    // calls sharing this response each add exactly one result.
                    lock (response)
                    {
                        if (response.SnapshotResults == null)
                        {
                            response.SnapshotResults = new List<SMCoreContracts.RenameSnapshotResult>();
                        }
                        response.SnapshotResults.Add(result);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
