/*
 * Handles snapshot connect and disconnect requests. Each public method validates the request,
 * builds an indexed storage-system graph from the request's resources, picks a cloning strategy,
 * and returns whatever that strategy's Execute produces. Connect first checks the flexclone
 * license on every storage system in the graph, unless told to ignore it; an invalid license
 * switches it to clone bypass instead of failing. When depth checking is requested, connect is
 * also rejected if any volume is at or above the configured clone depth. Disconnect picks bypass
 * unless the graph's volume is a flex clone, and it logs an event with the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Diagnostics;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using System.ServiceModel;

namespace SnapDrive.Pelnetia.Core
{
    public static class SnapConnectManager
    {
        /// <summary>
        /// Exceptions raised inside the try come back to the caller as error responses built from
        /// the request, not as exceptions.
        /// </summary>
        public static SDSnapshotConnectResponse1 SDSnapshotConnect(SDSnapshotConnectRequest1 request)
        {
            SDSnapshotConnectResponse1 response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                SnapConnectHelpers.ValidateRequest(request);

                // Only the first snapshot's name is logged, so the list must hold at least one
                // entry here; an empty list throws and ends up as an error response.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 5, 124, new string[] { request.SnapshotConnectParams.SnapshotToConnect[0].SnapshotName });

                // One access point per snapshot, in request order, with duplicates kept.
                var storageSystemResources = request.SnapshotConnectParams.SnapshotToConnect.Select(snap => snap.AccessPoint).ToArray();

                // CheckCloneDepth is handed to discovery here and is also used again below to
                // decide on the clone-level check.
                var storageSystemGraphs = SnapshotDiscoveryHelper.GetStorageSystemIndexedGraph(storageSystemResources, request.SnapshotConnectParams.CheckCloneDepth);

                storageSystemGraphs.IsValid();

                // check clone license

                bool cloneByPass = false;
                // cloneByPass stays false when the license check is skipped or when it passes.
                if (!request.SnapshotConnectParams.IgnoreCloneLicense)
                {
                    // One key per storage system in the graph; these are the systems whose
                    // flexclone license is checked.
                    var keySet = storageSystemGraphs.StorageSystemResourceGraph.Select(storageSystemGraphInfo => storageSystemGraphInfo.Key);

                    if (keySet != null && keySet.Count() > 0)
                    {
                        List<string> categories = new List<string> { "flexclone" };
                        // check license
                        try
                        {
                            LicenseManager.ValidateLicense(keySet.ToList(), categories);
                        }
                        catch (PelnetiaException ex)
                        {
                            // Only LicenseNotValid is absorbed, by turning on bypass so the
                            // connect goes on without cloning; any other PelnetiaException is
                            // rethrown and becomes an error response in the outer catch.
                            if (ex.ErrorCode != (int)ErrorCodes.LicenseNotValid)
                                throw ex;

                            cloneByPass = true;
                        }

                    }
                    else
                        PelnetiaLogger.LogError("StorageSystem list is null/empty. Skip license check.");

                }

                // Because of the short-circuit, CheckCloneLevelForMount runs only when
                // CheckCloneDepth is set, and any nonzero result aborts the connect.
                if(request.SnapshotConnectParams.CheckCloneDepth && CheckCloneLevelForMount(storageSystemGraphs, request) != 0)
                {
                    var ex = new PelnetiaException(SnapDrive.Resources.SDResources.SNAPCONNECT_CLONELEVEL,
                        SnapDrive.Resources.SDResources.SNAPCONNECT_VALIDATE_INPUT);
                    PelnetiaLogger.LogError("Error: Clone level exceeded for snap connect operation");
                    throw ex;
                }

                // The strategy returned depends on cloneByPass together with the graph and
                // request.
                var strategy = SnapshotConnectCloningStrategyManager.GetCloningStrategy(cloneByPass, storageSystemGraphs, request);

                response = strategy.Execute();
            }
            catch (PelnetiaException pelnetiaEx)
            {
                // PelnetiaException is caught before Exception so that the more specific error response
                // overload is used.
                response = SnapConnectHelpers.GenerateErrorResponse(request, pelnetiaEx);
            }
            catch (Exception ex)
            {
                response = SnapConnectHelpers.GenerateErrorResponse(request, ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        public static SDSnapshotDisconnectResponse1 SDSnapshotDisconnect(SDSnapshotDisconnectRequest1 request)
        {
            SDSnapshotDisconnectResponse1 response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                SnapDisconnectHelpers.ValidateRequest(request);

                var storageResources = request.StorageResources;

                // Passing false turns off clone-depth handling during discovery for disconnect.
                var storageSystemGraphs = SnapshotDiscoveryHelper.GetStorageSystemIndexedGraph(storageResources, false);

                storageSystemGraphs.IsValid();

                // This single volume from the graph decides which disconnect strategy is used.
                var volume = storageSystemGraphs.GetStorageSystemVolume();

                PelnetiaLogger.LogTrace(string.Format("volume.Name = '{0}'", volume.Name));

                var isCloneByPass = true;
                // Only an actual bool true selects the clone strategy; null or false leaves
                // isCloneByPass true.
                if (volume.IsFlexClone != null && volume.IsFlexClone is bool && (bool)volume.IsFlexClone)
                {
                    isCloneByPass = false;
                }

                var strategy = SnapshotDisconnectCloningStrategyManager.GetCloningStrategy(isCloneByPass, storageSystemGraphs, request);

                response = strategy.Execute();

            }
            catch (Exception ex)
            {
                response = SnapDisconnectHelpers.GenerateErrorResponse(request, ex);
            }
            finally
            {
                // Logs event 125 as Information when SDError is 0 and as Error otherwise, naming
                // the first storage resource, or UNKNOWN when the list is null or empty. Nothing
                // is logged when the response or its Message is null.
                if (response != null && response.Message != null)
                {
                    string resourceName = SnapDrive.Resources.SDResources.UNKNOWN;
                    if (request.StorageResources != null && request.StorageResources.Count() > 0)
                        resourceName = request.StorageResources[0].ResourceName;
                    PelnetiaLogger.LogEvent(response.Message.SDError == 0 ? EventLogEntryType.Information : EventLogEntryType.Error, 5, 125, new string[] { resourceName });
                }

                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Returns 0 when the connect may proceed, and SDCONNECT_VBSR_MAX_CLONELEVEL otherwise. For
        /// example, with a configured max depth of 3, a volume with FlexCloneLevel 3 is rejected
        /// while one at 2 passes.
        /// </summary>
        private static int CheckCloneLevelForMount(StorageSystemResourceGraphInfo graph, SDSnapshotConnectRequest1 request)
        {
            PelnetiaLogger.LogBeginFunction();
            int ret = 0;
            try
            {
                // With depth checking off, the check counts as passed.
                if (request.SnapshotConnectParams.CheckCloneDepth != true)
                {
                    PelnetiaLogger.LogInfo("check clone level , not required");
                    return 0;
                }

                // A null or empty graph counts as a failure, not as nothing to check.
                if (graph == null || graph.StorageSystemResourceGraph == null || graph.StorageSystemResourceGraph.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Error: Invalid resource graph");
                    return (int)OperationStatusConstants.SDCONNECT_VBSR_MAX_CLONELEVEL;
                }

                // max depth allowed to clone the given device
                int maxDepth =  CommonUtilityExtensions.GetSnapDriveCloneLevelDepth();
                foreach (var storageSystem in graph.StorageSystemResourceGraph)
                {
                    foreach(var sorageResource in storageSystem.Value.ResourceGraph)
                    {
                        var storageSystemInfo = sorageResource.Value.GetStorageSystemResource();
                        // A null FlexCloneLevel passes; the first resource at or over the limit
                        // ends both loops.
                        if(storageSystemInfo.Volume.FlexCloneLevel != null && storageSystemInfo.Volume.FlexCloneLevel >= maxDepth)
                        {
                            PelnetiaLogger.LogError("Exceeded Log level settings " + storageSystemInfo.Volume.FlexCloneLevel.Value);
                            return (int)OperationStatusConstants.SDCONNECT_VBSR_MAX_CLONELEVEL;
                        }
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return ret;
        }
    }
}
