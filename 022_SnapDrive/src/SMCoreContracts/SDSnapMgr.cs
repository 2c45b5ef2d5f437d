/*
 * Turns the snapshot records returned by a get-ncsnapshot call into per-volume results on a
 * get-snapshot response, and checks the basic fields of get-snapshot and create-clone-directory
 * requests. GenerateGetSnapshotResult picks the volume list, either from the request or from the
 * distinct non-empty volume names found in the records. It adds one GetSnapshotResult per volume,
 * keeps only the records whose volume matches exactly, and maps each one through
 * ConvertToSDSnapshot, dropping any record that fails to convert. The clone directory result
 * copies the request's volume and directories plus the error and message already set on the
 * response's Result, so that Result has to be filled in before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Resources;
using DataONTAP.C.Types.Snapshot;

namespace SMCoreContracts
{
    /// <summary>
    /// Extension methods for validating get snapshot requests and building their responses.
    /// </summary>
    public static class GetSnapshotExtensions
    {
        /// <summary>
        /// Validates the request basic fields
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static bool IsValid(this GetSnapshotRequest request)
        {
            // Valid only when the request exists and names a storage system; StorageVolumes may be
            // absent, because the result builder then takes the volumes from the snapshot records.
            return !(request == null || string.IsNullOrEmpty(request.StorageSystemId));
        }

        /// <summary>
        /// Generates the expected result from the supplied snapshot records.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="output">Result from executing 'get-ncsnapshot</param>
        /// <param name="request"></param>
        public static void GenerateGetSnapshotResult(this GetSnapshotResponse response, System.Collections.Generic.IEnumerable<SnapshotInfo> output, GetSnapshotRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                IEnumerable<string> volumes = null;

                // An empty volume list in the request is treated the same as a missing one, and
                // every volume that appears in the records is reported instead; for example,
                // records on vol1, vol1 and vol2 produce two results, vol1 and vol2.
                if (request.StorageVolumes == null || request.StorageVolumes.Count() <= 0)
                {
                    PelnetiaLogger.LogTrace("No volumes have been specified in the request. The volumes will be figured out from the 'get-ncsnapshot' result");
                    // Records with a null, empty or non-string volume are skipped, and Distinct
                    // keeps one entry per volume name with case-sensitive comparison, so vol1 and
                    // VOL1 would become two separate results.
                    volumes = output.Select(snap => snap).Where(snap => snap != null && snap.Volume is string && !string.IsNullOrEmpty(snap.Volume as string)).Select(snapshot => snapshot.Volume as string).Distinct();
                    if (volumes == null || volumes.Count() <= 0)
                    {
                        PelnetiaLogger.LogError("No volumes determined from the 'get-ncsnapshot' result.");
                        // Returning here leaves the response with no results at all, unlike the
                        // per-volume cases below, which still add an empty result for the volume.
                        return;
                    }
                }
                else
                {
                    volumes = request.StorageVolumes;
                }

                foreach (var volume in volumes)
                {
                    var result = new GetSnapshotResult(volume);
                    // The result is added before any of the checks below, so every chosen volume
                    // appears in the response even when no snapshots are found for it.
                    response.SnapshotResults.Add(result);
                    

                    // When the records are empty, each requested volume ends up with an empty
                    // snapshot list and an error in the log.
                    if (output == null || output.Count() <= 0)
                    {
                        PelnetiaLogger.LogError("The result from get-ncsnapshot is null/empty");
                        continue;
                    }

                    // string.Compare with ignoreCase set to false makes the match case-sensitive,
                    // so a request naming VOL1 does not pick up records for vol1; the query is
                    // lazy and is evaluated again by each Count call and by AddRange.
                    var snapshots = output.Select(snap => snap).Where(snap => snap.Volume is string && string.Compare(snap.Volume as string, volume, false) == 0);
                    if (snapshots == null || snapshots.Count() <= 0)
                    {
                        PelnetiaLogger.LogError(string.Format("No snapshots found for volume: {0}", volume));
                        continue;
                    }

                    // Records whose conversion throws come back as null and are filtered out here,
                    // so a volume can end up with fewer snapshots than it had records.
                    var sdSnapshots = snapshots.Select(snap => ConvertToSDSnapshot(snap)).Where(sdSnap => sdSnap != null);
                    if (sdSnapshots == null || sdSnapshots.Count() <= 0)
                    {
                        PelnetiaLogger.LogError(string.Format("No snapshots determined for volume: {0}", volume));
                        continue;
                    }

                    PelnetiaLogger.LogTrace(string.Format("Adding {0} snapshots for volume: {1}", sdSnapshots.Count(), volume));
                    // AddRange enumerates the lazy query once more, converting the matching
                    // records a second time after the Count calls above.
                    result.Snapshots.AddRange(sdSnapshots);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Converts from a SnapshotInfo to SDSnapshot object
        /// </summary>
        /// <param name="snapshotInfo"></param>
        /// <returns></returns>
        static SDSnapshot ConvertToSDSnapshot(SnapshotInfo snapshotInfo)
        {
            // Returns null for a null record or when any field conversion throws; the error is
            // logged instead of passed on, which lets the caller simply filter failed records out.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (snapshotInfo == null)
                {
                    return null;
                }
                SDSnapshot sdSnapshot = new SDSnapshot();

                // Numeric fields are cast to long, while string fields use 'as string', which
                // yields null instead of throwing when the source value is not a string.
                sdSnapshot.AccessTime = (long)snapshotInfo.AccessTime;
                sdSnapshot.AccessTimeDT = snapshotInfo.AccessTimeDT;
                sdSnapshot.Busy = snapshotInfo.Busy;
                sdSnapshot.ContainsLunClones = snapshotInfo.ContainsLunClones;
                sdSnapshot.CumulativePercentageOfTotalBlocks = (long)snapshotInfo.CumulativePercentageOfTotalBlocks;
                sdSnapshot.CumulativePercentageOfUsedBlocks = (long)snapshotInfo.CumulativePercentageOfUsedBlocks;
                sdSnapshot.CumulativeTotalBlocks = (long)snapshotInfo.CumulativeTotalBlocks;
                sdSnapshot.CumulativeTotalkb = (long)snapshotInfo.CumulativeTotal;
                sdSnapshot.Dependency = snapshotInfo.Dependency as string;
                sdSnapshot.Is7ModeSnapshot = snapshotInfo.Is7ModeSnapshot;
                sdSnapshot.SnapshotName = snapshotInfo.Name as string;
                sdSnapshot.PercentageOfTotalBlocks = (long)snapshotInfo.PercentageOfTotalBlocks;
                sdSnapshot.PercentageOfUsedBlocks = (long)snapshotInfo.PercentageOfUsedBlocks;
                sdSnapshot.SnapshotInstanceUuid = snapshotInfo.SnapshotInstanceUuid as string;
                if (!string.IsNullOrEmpty(sdSnapshot.SnapshotName))
                {
                    PelnetiaLogger.LogTrace(string.Format("Snapshot Name: {0}", sdSnapshot.SnapshotName));
                }
                sdSnapshot.SnapmirrorLabel = snapshotInfo.SnapmirrorLabel as string;
                // SnapshotOwnersList stays null when the record lists no owners, but becomes an
                // empty list when owners exist and none of them has a non-empty name.
                if (snapshotInfo.SnapshotOwnersList != null && snapshotInfo.SnapshotOwnersList.Count() > 0)
                {
                    sdSnapshot.SnapshotOwnersList = new List<string>();
                    var ownerNames = snapshotInfo.SnapshotOwnersList.Select(owner => owner.Owner as string).Where(ownerName => !string.IsNullOrEmpty(ownerName));
                    if (ownerNames != null && ownerNames.Count() > 0)
                    {
                        sdSnapshot.SnapshotOwnersList.AddRange(ownerNames);
                    }
                }
                sdSnapshot.TotalKb = (long)snapshotInfo.Total;
                sdSnapshot.TotalBlocks = (long)snapshotInfo.TotalBlocks;
                // The record's Vserver becomes the storage system name, and SnapshotVersionUuid is
                // stored as VersionUuid.
                sdSnapshot.StorageSystemName = snapshotInfo.Vserver as string;
                sdSnapshot.StorageVolumeName = snapshotInfo.Volume as string;
                sdSnapshot.VersionUuid = snapshotInfo.SnapshotVersionUuid as string;

                return sdSnapshot;
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError("An error occured while converting snapshot output from 'get-ncsnapshot'", exception);
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }

    public static class CreateCloneDirectoryExtensions
    {
        /// <summary>
        /// Checks the request and then each required string in turn, logging a critical error for
        /// the first one that is null or empty and returning false at once without checking the
        /// rest.
        /// </summary>
        public static bool IsValid(this CreateCloneDirectoryRequest request)
        {
            if (request == null)
            {
                PelnetiaLogger.LogCriticalError("The create clone directory request is null.");
                return false;
            }

            if (string.IsNullOrEmpty(request.StorageVolume))
            {
                PelnetiaLogger.LogCriticalError("The storage volume in the create clone directory request is null or empty.");
                return false;
            }

            if (string.IsNullOrEmpty(request.SourceDirectory))
            {
                PelnetiaLogger.LogCriticalError("The source directory in the create clone directory request is null or empty.");
                return false;
            }

            if (string.IsNullOrEmpty(request.DestinationDirectory))
            {
                PelnetiaLogger.LogCriticalError("The destination directory in the create clone directory request is null or empty.");
                return false;
            }

            return true;
        }

        public static void GenerateCreateCloneDirectoryResult(this CreateCloneDirectoryResponse response, CreateCloneDirectoryRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // A null request leaves CloneResult unset, and the response keeps only its
                // existing Result.
                if (request != null)
                {
                    response.CloneResult = new CreateCloneDirectoryResult(request.StorageVolume, request.SourceDirectory, request.DestinationDirectory);
                    // The error and message are copied from response.Result, so Result must
                    // already be set before this call; the new clone result carries no status of
                    // its own.
                    response.CloneResult.SDError = response.Result.SDError;
                    response.CloneResult.Message = response.Result.Message;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
