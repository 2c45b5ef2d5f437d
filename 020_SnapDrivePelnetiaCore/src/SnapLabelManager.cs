/*
 * Sets one label on a batch of snapshots and merges the per-snapshot results into one response. It
 * first validates the request and resolves the storage layout for snapshots that carry an access
 * point. It then runs one parallel task per distinct lowercased storage system name, and each task
 * sends one label request per snapshot to the snapshot management provider. The results are
 * flattened into the response, and any failed result downgrades the overall error. Any exception
 * replaces the whole response with an error response built from the request.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Manager for managing the snapshot labels.
    /// </summary>
    public class SnapLabelManager
    {
        /// <summary>
        /// Method used to set the label to snapshot on storage.
        /// </summary>
        /// <param name="request">SDSnapshotSetAttributesRequest defines the input request to this function.</param>
        /// <returns> SDSnapshotSetAttributesResponse defines the response to this function.</returns>
        public static SDSnapshotSetAttributesResponse SDSnapshotSetAttributes(SDSnapshotSetAttributesRequest request)
        {
            // Starts as null so that the catch block can replace it with an error response,
            // whichever step threw.
            SDSnapshotSetAttributesResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                response = new SDSnapshotSetAttributesResponse();

                response.Message = new SDMessage();
                // Starts as success; only the failure scan after the parallel loop can downgrade
                // it.
                response.Message.SDError = SDErrorCodes.NoError;

                List<SDSnapshotSetAttributesResult> setSnapshotAttributesResults = new List<SDSnapshotSetAttributesResult>();

                PelnetiaLogger.LogTrace("Validating request", null, null);

                SnapLabelHelper.ValidateRequest(request);

                PelnetiaLogger.LogTrace("Determining storage layout", null, null);

                // Only snapshots with an access point need layout resolution, and the length check
                // skips the call when there are none.
                SnapshotLocator[] snapshots = request.Snapshots.Select(snap => snap).Where(snap => snap.AccessPoint != null).ToArray();
                if (snapshots != null && snapshots.Length > 0)
                {
                    StorageSystemResourceGraphInfo.GetStorageLayoutForAccessPoints(snapshots);
                }

                ConcurrentDictionary<string, ConcurrentBag<SDSnapshotSetAttributesResult>> snapLabelResults
                 = new ConcurrentDictionary<string, ConcurrentBag<SDSnapshotSetAttributesResult>>();
                var storageSystems = request.Snapshots.Select(snap => snap.StorageSystemName.ToLower()).Distinct();
                foreach (var storageSystem in storageSystems)
                {
                    // Every bag is created before the parallel loop, so the tasks only read
                    // existing keys and add to thread-safe bags. Lowercasing means that "SysA" and
                    // "sysa" share one bag and one task.
                    snapLabelResults[storageSystem.ToLower()] = new ConcurrentBag<SDSnapshotSetAttributesResult>();
                }

                Parallel.ForEach(
                    storageSystems,
                    storageSystem =>
                    {
                        // Set inside the loop body because each parallel iteration may run on a
                        // different worker thread from the caller.
                        ThreadLocalStorage.SetSmRequestBase(request);
                        var locators = request.Snapshots.Select(snap => snap).Where(snap => snap.StorageSystemName.ToLower() == storageSystem.ToLower());
                        foreach (var locator in locators)
                        {
                            SetSnapshotLabelRequest setSnapshotLabelRequest = new SetSnapshotLabelRequest(locator, request.Label, request);
                            SetSnapshotLabelResponse setSnapshotLabelResponse = StorageServiceProviderFactory.SnapshotMgmtServiceProvider.SetSnapshotLabel(setSnapshotLabelRequest);
                            snapLabelResults[locator.StorageSystemName.ToLower()].Add(setSnapshotLabelResponse.SnapshotSetAttributesResult);
                        }
                    });

                foreach (ConcurrentBag<SDSnapshotSetAttributesResult> snapLabelResult in snapLabelResults.Values)
                {
                    if (snapLabelResult != null || snapLabelResult.Count() > 0)
                    {
                        setSnapshotAttributesResults.AddRange(snapLabelResult);
                    }

                    // A result counts as failed only when it has a message that is not valid; a
                    // result with a null message is treated as a success.
                    var failedResults = snapLabelResult.Select(result => result).Where(result => result.Message != null && !result.Message.IsSDResultValid());
                    if (failedResults != null && failedResults.Count() > 0)
                    {
                        response.Message.SDError = SDErrorCodes.EncounteredRPCFailures;
                        // Joins the failure messages with newlines, so two failures "A" and "B"
                        // append "A", a newline, then "B".
                        response.Message.Message += failedResults.Select(result => result.Message.Message).Aggregate(
                            (message, messageAppend) => (message + Environment.NewLine + messageAppend));
                    }
                }

                response.setSnapshotAttributesResults = setSnapshotAttributesResults.ToArray();
            }
            catch (Exception ex)
            {
                // Discards any partial results that were gathered before the exception.
                response = SnapLabelHelper.GenerateErrorResponse(request, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
    }
}
