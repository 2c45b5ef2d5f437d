/*
 * Estimates, starts, stops and queries clone splits by turning the request into per-volume or
 * per-job calls on StorageServiceProviderFactory.VolumeSplitServiceProvider. Requests that name
 * resources go through VolumeSplitHelper validation, then CheckResourcesAndLicenses. That step
 * builds the resource graph, checks the flexclone license for each storage system and pushes
 * storage-system/volume pairs onto a ConcurrentStack. Those pairs drive Parallel.ForEach loops for
 * estimate, stop and status, and a sequential loop for start. Per-item outcomes become result
 * entries, and a failing item's SDMessage is copied to the overall response. Error codes are 0 for
 * success, InvalidRequestError for bad input and FailureError for exceptions.
 */
namespace SnapDrive.Pelnetia.Core
{
    using SnapDrive.Pelnetia.Core.Storage;

    using SMCoreContracts;

    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core;
    using SnapDrive.Resources;

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;

    public class VolumeSplitManager : SDCloneSplit_v10
    {
        private const int InvalidRequestError = 101;
        private const int FailureError = 102;
        /// <summary>
        /// Passed with the two message ids below to LogEvent when a start or stop request arrives.
        /// </summary>
        private const long VolumeSplitOperationCode = 20;
        private const long VolumeSplitStartStartedMessage = 168;
        private const long VolumeSplitStopStartedMessage = 169;
        private const string FlexCloneFeature = "flexclone";

        /// <summary>
        /// Returns one SplitEstimateResult per volume pair, holding required space and aggregate
        /// free space as strings; response.Message holds the overall status.
        /// </summary>
        public SDCloneSplitEstimateResponse SDCloneSplitEstimate(SDCloneSplitEstimateRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SDCloneSplitEstimateResponse response = new SDCloneSplitEstimateResponse();
            response.Message = new SDMessage();
            response.Message.SDError = 0;

            try
            {
                // A failed validation is reported only in response.Message, and
                // SplitEstimateResults stays unset.
                if (request == null || !VolumeSplitHelper.ValidateRequest(request))
                {
                    response.Message.SDError = InvalidRequestError;
                    response.Message.Message = SDResources.VOLUMESPLIT_REQUEST_INVALID;
                    PelnetiaLogger.LogCriticalError(response.Message.Message);
                    return response;
                }

                List<SDStorageResource> listResources = new List<SDStorageResource>();
                listResources.AddRange(request.StorageResources);

                // CheckResourcesAndLicenses fills this stack, and the parallel loop below reads
                // it.
                ConcurrentStack<StorageSystemToVolumePair> inputList = new ConcurrentStack<StorageSystemToVolumePair>();

                //Since estimate command does NOT take name, use fetch the volume names explicitly.
                response.Message = CheckResourcesAndLicenses(listResources, inputList);
                // A non-zero SDError here means the graph yielded no volume pairs; the response
                // goes back with only the message set.
                if (response.Message.SDError != 0)
                {
                    return response;
                }

                ConcurrentStack<SplitEstimateResult> resultsList = new ConcurrentStack<SplitEstimateResult>();
                // Iterations run concurrently and share response.Message; a failing one copies its
                // message there and calls Stop, which prevents new iterations but lets running
                // ones finish.
                Parallel.ForEach(inputList, (splitVarInfo, loopState) =>
                {
                    SplitEstimateResult splitResult = new SplitEstimateResult();
                    // The result is pushed before the IsStopped check, so an iteration skipped
                    // after a stop still leaves an empty entry in the results.
                    resultsList.Push(splitResult);
                    //If Status of any result is an error, save the message and Stop the operation.
                    if (loopState.IsStopped)
                    {
                        return;
                    }
                    VolumeSplitEstimateRequest splitRequest = new VolumeSplitEstimateRequest();
                    splitRequest.StorageSystem = splitVarInfo.storageSystem;
                    splitRequest.Volume = splitVarInfo.volumename;
                    splitResult.ResourceName = splitVarInfo.volumename;
                    VolumeSplitEstimateResponse splitResponse = StorageServiceProviderFactory.VolumeSplitServiceProvider.EstimateVolumeSplit(splitRequest);
                    splitResult.Message = splitResponse.Result;
                    // Only the first estimate entry is read; RequiredSpace is set only when
                    // EstimateBytes is present, and AvailableSpace only when both values are
                    // present.
                    if (splitResponse.VolSplitEstimate != null && splitResponse.VolSplitEstimate.Count() > 0)
                    {
                        if (splitResponse.VolSplitEstimate[0].EstimateBytes != null)
                        {
                            splitResult.RequiredSpace = splitResponse.VolSplitEstimate[0].EstimateBytes.ToString();
                            if (splitResponse.VolSplitEstimate[0].AggregateAvailableSpace != null)
                            {
                                splitResult.AvailableSpace = splitResponse.VolSplitEstimate[0].AggregateAvailableSpace.Value.ToString();
                            }
                        }
                    }

                    if (splitResult.Message.SDError != 0)
                    {
                        response.Message = splitResult.Message;
                        loopState.Stop();
                    }
                });
                // ToArray on a ConcurrentStack gives the most recently pushed result first, so the
                // order follows completion order and not the input order.
                response.SplitEstimateResults = resultsList.ToArray();
            }
            catch (Exception e)
            {
                // Any exception replaces the partial results with a single entry carrying
                // FailureError and the exception text, and the overall message is set the same
                // way.
                response.SplitEstimateResults = new SplitEstimateResult[1];
                response.SplitEstimateResults[0] = new SplitEstimateResult();
                response.SplitEstimateResults[0].Message.SDError = FailureError;
                response.SplitEstimateResults[0].Message.Message = e.Message;
                response.Message.SDError = FailureError;
                response.Message.Message = e.Message;
                PelnetiaLogger.LogCriticalError(response.Message.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Returns an empty SDMessage when at least one volume pair was found, and
        /// InvalidRequestError when none was; callers compare SDError with 0.
        /// </summary>
        private SDMessage CheckResourcesAndLicenses(List<SDStorageResource> listResources, ConcurrentStack<StorageSystemToVolumePair> inputList)
        {
            SDMessage message = new SDMessage();
            //Clean up earlier values, if any.
            inputList.Clear();
            // Fills the stack as a side effect; an empty graph, or resources that all get skipped,
            // leave it empty.
            FetchVolumeCheckLicense(listResources, inputList);
            if (inputList.Count <= 0)
            {
                //Invalid graph
                PelnetiaLogger.LogError("Error: Invalid resource graph");
                message.SDError = InvalidRequestError;
                message.Message = SDResources.VOLUMESPLIT_REQUEST_INVALID;
                return message;
            }

            return message;
        }

        /// <summary>
        /// Groups the resources by storage system, checks the flexclone license for each system,
        /// and pushes one pair for each share or file system whose volume can be resolved.
        /// </summary>
        private void FetchVolumeCheckLicense(List<SDStorageResource> listResources, ConcurrentStack<StorageSystemToVolumePair> inputList)
        {
            StorageSystemResourceGraphInfo graph = ResourceGraphHelper.GetStorageSystemIndexedGraph(listResources);

            // Returning here leaves inputList empty, which CheckResourcesAndLicenses then reports
            // as an invalid request.
            if (graph == null || graph.StorageSystemResourceGraph == null ||
                graph.StorageSystemResourceGraph.Count() <= 0)
            {
                return;
            }
            List<string> listFeature = new List<string>() { FlexCloneFeature };
            // The license check runs once for all storage-system keys, before any pair is built.
            LicenseManager.ValidateLicense(graph.StorageSystemResourceGraph.Keys.ToList(), listFeature);

            StorageSystemToVolumePair pair;
            foreach (KeyValuePair<string, ResourceGraphInfo> storageSystemGraph in graph.StorageSystemResourceGraph)
            {
                pair = new StorageSystemToVolumePair();
                foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> pathGraphDictionary in storageSystemGraph.Value.ResourceGraph)
                {
                    pair.storageSystem = storageSystemGraph.Key;
                    // Only SMB shares and file systems can map to a volume; any other host
                    // resource type is logged and skipped.
                    if (pathGraphDictionary.Value.HostResource.ResourceType != ResourceType.SDSMBShare &&
                        pathGraphDictionary.Value.HostResource.ResourceType != ResourceType.SDFileSystem)
                    {
                        PelnetiaLogger.LogWarning(string.Format("share is not a CIFsShare or FileSystem, skipping {0}", pathGraphDictionary.Value.HostResource.ResourceName));
                        continue;
                    }
                    // A CIFS share carries its volume name directly, while a file system takes the
                    // volume name from the LUN in the first entry of its graph.
                    if (pathGraphDictionary.Value.HostResource is SDCIFSShare)
                    {
                        pair.volumename = (pathGraphDictionary.Value.HostResource as SDCIFSShare).Volume;
                    }
                    else if (pathGraphDictionary.Value.HostResource is SDFilesystem &&
                        pathGraphDictionary.Value.Graph.First().StorageSystemResource is SDStorageSystemLUN)
                    {
                        pair.volumename = (pathGraphDictionary.Value.Graph.First().StorageSystemResource as SDStorageSystemLUN).Volume.Name;
                    }
                    else
                    {
                        PelnetiaLogger.LogWarning(string.Format("volume could not be resolved, skipping {0}", pathGraphDictionary.Value.HostResource.ResourceName));
                        continue;
                    }
                    // Pairs whose volume could not be resolved never reach this push.
                    inputList.Push(pair);
                }//for each resource in resource graph pushing into inputList structure
            }//for each storagesystem starts
        }

        /// <summary>
        /// Starts splits one volume at a time and returns one SplitStartResult with a JobId for
        /// each volume attempted; stop and status can take those JobIds later.
        /// </summary>
        public SDCloneSplitStartResponse SDCloneSplitStart(SDCloneSplitStartRequest request)
        {
            // The event names only the first resource, even when several are given.
            if (request != null && request.StorageResources != null && request.StorageResources.Count() > 0)
            {
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, VolumeSplitOperationCode, VolumeSplitStartStartedMessage, request.StorageResources[0].ResourceName);
            }

            SDCloneSplitStartResponse response = new SDCloneSplitStartResponse();

            // This placeholder entry is what callers see when validation, the resource check or an
            // exception ends the call early.
            response.SplitStartResults = new SplitStartResult[1];
            SplitStartResult startResult = new SplitStartResult();
            response.SplitStartResults[0] = startResult;
            try
            {
                if (request == null || !VolumeSplitHelper.ValidateRequest(request))
                {
                    startResult.Message.SDError = InvalidRequestError;
                    startResult.Message.Message = SDResources.VOLUMESPLIT_REQUEST_INVALID;
                    PelnetiaLogger.LogCriticalError(SDResources.VOLUMESPLIT_REQUEST_INVALID);
                    return response;
                }
                List<SDStorageResource> listResources = new List<SDStorageResource>();
                listResources.AddRange(request.StorageResources);

                ConcurrentStack<StorageSystemToVolumePair> inputList = new ConcurrentStack<StorageSystemToVolumePair>();

                // Storing the check's message in the placeholder lets an empty-graph failure come
                // back as SplitStartResults[0].
                startResult.Message = CheckResourcesAndLicenses(listResources, inputList);
                if (startResult.Message.SDError != 0)
                {
                    return response;
                }

                List<SplitStartResult> listStartResults = new List<SplitStartResult>();
                SplitStartResult splitStartResult;
                VolumeSplitStartRequest splitStartRequest;
                VolumeSplitStartResponse splitStartResponse;
                // Runs sequentially, and enumerating the ConcurrentStack yields pairs in reverse
                // push order.
                foreach (StorageSystemToVolumePair pair in inputList)
                {
                    splitStartResult = new SplitStartResult();
                    splitStartResult.Message = new SDMessage();
                    listStartResults.Add(splitStartResult);
                    splitStartRequest = new VolumeSplitStartRequest();
                    splitStartRequest.StorageSystem = pair.storageSystem;
                    splitStartRequest.Volume = pair.volumename;
                    splitStartResult.ResourceName = pair.volumename;
                    splitStartResponse = StorageServiceProviderFactory.VolumeSplitServiceProvider.StartVolumeSplit(splitStartRequest);
                    splitStartResult.Message = splitStartResponse.Result;
                    splitStartResult.JobId = splitStartResponse.JobId;
                    // Stops at the first failure; splits already started stay started, and later
                    // pairs are not attempted and get no result entry.
                    if (splitStartResult.Message.SDError != 0)
                    {
                        //Bail out.
                        break;
                    }
                }
                // Replaces the placeholder only after the loop completes without throwing.
                response.SplitStartResults = listStartResults.ToArray();
            }
            catch (Exception e)
            {
                // An exception here writes into the placeholder, which stays in the response
                // because the replacement above was not reached.
                startResult.Message.SDError = FailureError;
                startResult.Message.Message = e.Message;
                PelnetiaLogger.LogCriticalError(startResult.Message.Message);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Stops splits by JobId or by resource. OverallStopStatus and each Stopped flag report
        /// success, and response.Message carries a failing item's message. There is no catch here,
        /// so exceptions propagate to the caller after the finally block logs.
        /// </summary>
        public SDCloneSplitStopResponse SDCloneSplitStop(SDCloneSplitStopRequest request)
        {
            // JobId takes precedence for the event even if it is empty, and the JobId value itself
            // is passed to LogEvent.
            if (request != null && request.JobId != null)
            {
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, VolumeSplitOperationCode, VolumeSplitStopStartedMessage, request.JobId);
            }
            else if (request != null && request.StorageResources != null && request.StorageResources.Count() > 0)
            {
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, VolumeSplitOperationCode, VolumeSplitStopStartedMessage, request.StorageResources[0].ResourceName);
            }
            SDCloneSplitStopResponse response = new SDCloneSplitStopResponse();

            response.SplitStopResults = new SplitStopResult[1];
            // Starts true, and any failing job or volume sets it to false.
            response.OverallStopStatus = true;
            SplitStopResult stopResult = new SplitStopResult();
            response.SplitStopResults[0] = stopResult;
            try
            {
                if (request == null || !VolumeSplitHelper.ValidateRequest(request))
                {
                    stopResult.Message.SDError = InvalidRequestError;
                    stopResult.Message.Message = SDResources.VOLUMESPLIT_REQUEST_INVALID;
                    PelnetiaLogger.LogCriticalError(SDResources.VOLUMESPLIT_REQUEST_INVALID);
                    return response;
                }

                // The job path is chosen whenever JobIds are present, whichever rule let
                // validation pass.
                if (request.JobId != null && request.JobId.Count() > 0)
                {
                    ConcurrentStack<SplitStopResult> resultsJobList = new ConcurrentStack<SplitStopResult>();
                    // This loop never calls Stop, so a stop is attempted for every job even after
                    // one fails.
                    Parallel.ForEach(request.JobId, (jobid, loopState) =>
                    {
                        SplitStopResult singleResult = new SplitStopResult();
                        singleResult.Message = new SDMessage();
                        singleResult.Stopped = true;
                        resultsJobList.Push(singleResult);

                        //If JobId is specified, we do not need to fetch the volume name and
                        //Hence need not call graph api.
                        VolumeSplitStopRequest splitStopRequest = new VolumeSplitStopRequest();
                        // Every job is sent to the single StorageSystem named in the request.
                        splitStopRequest.StorageSystem = request.StorageSystem;
                        splitStopRequest.JobId = jobid;
                        VolumeSplitStopResponse splitStopResponse = StorageServiceProviderFactory.VolumeSplitServiceProvider.StopVolumeSplit(splitStopRequest);
                        singleResult.Message = splitStopResponse.Result;

                        if (singleResult.Message.SDError != 0)
                        {
                            response.Message = singleResult.Message;
                            response.OverallStopStatus = false;
                            singleResult.Stopped = false;
                        }
                    });
                    // On the job path response.Message is set only by a failing job, so null here
                    // means every job stopped; it is then filled with SDError 0.
                    if (response.Message == null)
                    {
                        response.Message = new SDMessage();
                        response.Message.SDError = 0;
                    }
                    response.SplitStopResults = resultsJobList.ToArray();
                }
                else
                {
                    List<SDStorageResource> listResources = new List<SDStorageResource>();
                    listResources.AddRange(request.StorageResources);

                    ConcurrentStack<StorageSystemToVolumePair> volInputList = new ConcurrentStack<StorageSystemToVolumePair>();
                    // On the volume path response.Message always comes from the resource check, so
                    // it is never left null.
                    response.Message = CheckResourcesAndLicenses(listResources, volInputList);
                    if (response.Message.SDError != 0)
                    {
                        return response;
                    }
                    ConcurrentStack<SplitStopResult> resultsList = new ConcurrentStack<SplitStopResult>();

                    // Unlike the job path, the first failure stops new iterations, so some volumes
                    // may get no stop attempt and no result entry.
                    Parallel.ForEach(volInputList, (splitVarInfo, loopState) =>
                    {
                        if (loopState.IsStopped)
                        {
                            return;
                        }
                        SplitStopResult singleResult = new SplitStopResult();
                        singleResult.Message = new SDMessage();
                        singleResult.Stopped = true;
                        resultsList.Push(singleResult);

                        VolumeSplitStopRequest stopRequest = new VolumeSplitStopRequest();
                        stopRequest.StorageSystem = splitVarInfo.storageSystem;
                        stopRequest.Volume = splitVarInfo.volumename;
                        singleResult.ResourceName = splitVarInfo.volumename;
                        VolumeSplitStopResponse stopResponse = StorageServiceProviderFactory.VolumeSplitServiceProvider.StopVolumeSplit(stopRequest);
                        singleResult.Message = stopResponse.Result;

                        if (singleResult.Message.SDError != 0)
                        {
                            response.Message = singleResult.Message;
                            response.OverallStopStatus = false;
                            singleResult.Stopped = false;
                            loopState.Stop();
                            return;
                        }
                    });
                    response.SplitStopResults = resultsList.ToArray();
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Reports split progress by JobId or by resource. Each SplitStatusResult carries the
        /// provider message and, for resource requests, BlocksDone; response.Message holds a
        /// failing item's message.
        /// </summary>
        public SDCloneSplitStatusResponse SDCloneSplitStatus(SDCloneSplitStatusRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            SDCloneSplitStatusResponse response = new SDCloneSplitStatusResponse();
            // This placeholder is returned only when validation fails.
            response.SplitStatusResults = new SplitStatusResult[1];
            SplitStatusResult statusResult = new SplitStatusResult();
            response.SplitStatusResults[0] = statusResult;
            // Created up front so response.Message is never null, including when the job path
            // finishes without failures.
            response.Message = new SDMessage();
            try
            {
                if (request == null || !VolumeSplitHelper.ValidateRequest(request))
                {
                    statusResult.Message.SDError = InvalidRequestError;
                    statusResult.Message.Message = SDResources.VOLUMESPLIT_REQUEST_INVALID;
                    PelnetiaLogger.LogCriticalError(SDResources.VOLUMESPLIT_REQUEST_INVALID);
                    return response;
                }
                if (request.JobId != null && request.JobId.Count() > 0)
                {
                    ConcurrentStack<SplitStatusResult> resultsJobList = new ConcurrentStack<SplitStatusResult>();
                    Parallel.ForEach(request.JobId, (jobid, loopState) =>
                    {
                        // The job path stops on the first failure, unlike the job path of
                        // SDCloneSplitStop.
                        if (loopState.IsStopped)
                        {
                            return;
                        }
                        SplitStatusResult singleResult = new SplitStatusResult();
                        singleResult.Message = new SDMessage();
                        resultsJobList.Push(singleResult);

                        //If JobId is specified, we do not need to fetch the volume name and
                        //Hence need not call graph api.
                        VolumeSplitStatusRequest splitStatusRequest = new VolumeSplitStatusRequest();
                        splitStatusRequest.StorageSystem = request.StorageSystem;
                        splitStatusRequest.JobId = jobid;
                        VolumeSplitStatusResponse splitStatusResponse = StorageServiceProviderFactory.VolumeSplitServiceProvider.VolumeSplitStatus(splitStatusRequest);
                        singleResult.Message = splitStatusResponse.Result;

                        if (singleResult.Message.SDError != 0)
                        {
                            response.Message = singleResult.Message;
                            loopState.Stop();
                        }
                    });
                    // Only results from iterations that ran are included, in the stack's reverse
                    // push order.
                    response.SplitStatusResults = resultsJobList.ToArray();
                }
                else
                {
                    List<SDStorageResource> listResources = new List<SDStorageResource>();
                    listResources.AddRange(request.StorageResources);

                    ConcurrentStack<StorageSystemToVolumePair> volInputList = new ConcurrentStack<StorageSystemToVolumePair>();
                    response.Message = CheckResourcesAndLicenses(listResources, volInputList);
                    if (response.Message.SDError != 0)
                    {
                        return response;
                    }
                    ConcurrentStack<SplitStatusResult> resultsList = new ConcurrentStack<SplitStatusResult>();
                    Parallel.ForEach(volInputList, (splitVarInfo, loopState) =>
                    {
                        if (loopState.IsStopped)
                        {
                            return;
                        }
                        SplitStatusResult singleResult = new SplitStatusResult();
                        singleResult.Message = new SDMessage();
                        resultsList.Push(singleResult);

                        // Checked again after the push, so the storage call is skipped if another
                        // iteration stopped the loop meanwhile; the pushed entry stays empty.
                        if (loopState.IsStopped)
                        {
                            return;
                        }
                        VolumeSplitStatusRequest splitStatusRequest = new VolumeSplitStatusRequest();
                        splitStatusRequest.StorageSystem = splitVarInfo.storageSystem;
                        splitStatusRequest.Volume = splitVarInfo.volumename;
                        singleResult.ResourceName = splitVarInfo.volumename;
                        VolumeSplitStatusResponse splitStatusResponse = StorageServiceProviderFactory.VolumeSplitServiceProvider.VolumeSplitStatus(splitStatusRequest);
                        // Resource-based status goes through FillStatusResult to pick up
                        // BlocksDone and the not-a-clone text, while job-based status copies only
                        // the message.
                        FillStatusResult(singleResult, splitStatusResponse);
                        //Above results in return of specific status, which could be splitstopped, splitcompleted etc.
                        if (singleResult.Message.SDError != 0)
                        {
                            response.Message = singleResult.Message;
                            loopState.Stop();
                            return;
                        }
                    });
                    response.SplitStatusResults = resultsList.ToArray();
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Copies the provider result into the status entry, swaps in a localized text when the
        /// provider reports that the volume is not a clone, and sets BlocksDone when a block count
        /// is present.
        /// </summary>
        public void FillStatusResult(SplitStatusResult splitStatusResult, VolumeSplitStatusResponse volumeSplitStatusResponse)
        {
            splitStatusResult.Message = volumeSplitStatusResponse.Result;
            // The match ignores case, so "Volume is not a clone" also triggers the replacement.
            if (!string.IsNullOrEmpty(volumeSplitStatusResponse.Result.Message) &&
                volumeSplitStatusResponse.Result.Message.ToLower().Contains("volume is not a clone"))
            {
                splitStatusResult.Message.Message = SDResources.VOLUMESPLIT_STATUSNOTACLONE;
            }
            // When BlocksUpdated is null, BlocksDone keeps whatever value the new
            // SplitStatusResult had.
            if (volumeSplitStatusResponse.BlocksUpdated != null)
            {
                splitStatusResult.BlocksDone = (int)volumeSplitStatusResponse.BlocksUpdated.Value;
            }
        }

        /// <summary>
        /// Always throws NotSupportedException, so callers must not rely on it.
        /// </summary>
        public SDCloneSplitResultResponse SDCloneSplitResult(SDCloneSplitResultRequest request)
        {
            throw new NotSupportedException();
        }
    }
}
