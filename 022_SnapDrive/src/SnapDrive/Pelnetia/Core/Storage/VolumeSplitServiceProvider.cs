/*
 * Service-facing entry points for volume clone split. Each method calls VolumeSplitPSTHelper,
 * copies its SDMessage into the response and converts the helper's result objects into response
 * fields. Requests carrying a JobId are routed to the job-based stop and status calls, and all
 * others to the volume-based ones. Connection failures from the helper arrive as
 * NullReferenceException, and each method turns them into an ECONTROLLERCONNECTIONFAILED result;
 * other exception types are not caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class VolumeSplitServiceProvider : SDVolumeSplitManagement
    {
        /// <summary>
        /// One helper per provider; the helper itself forwards to static implementors that all
        /// instances share.
        /// </summary>
        private VolumeSplitPSTHelper volumeSplitPSTHelper;

        public VolumeSplitServiceProvider()
        {
            volumeSplitPSTHelper = new VolumeSplitPSTHelper();
        }

        public VolumeSplitEstimateResponse EstimateVolumeSplit(VolumeSplitEstimateRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VolumeSplitEstimateResponse response = new VolumeSplitEstimateResponse();
                SDMessage sdMessage;
                try
                {
                    // Connection-level failures throw out of this call. Cmdlet failures instead
                    // return the default estimate with the error in sdMessage, which still becomes
                    // the response result.
                    DataONTAP.C.Types.Volume.CloneSplitEstimateInfo result = volumeSplitPSTHelper.GetSplitEstimate(request, out sdMessage);
                    response.Result = sdMessage;

                    response.VolSplitEstimate = new VolSplitEstimateInfo[1];
                    VolSplitEstimateInfo volumeSplitEstimate = new VolSplitEstimateInfo();
                    response.VolSplitEstimate[0] = volumeSplitEstimate;

                    // Sizes are copied by formatting and reparsing as long, e.g. an EstimateBytes
                    // of 1048576 gives 1048576; null fields are left unset.
                    if (result.EstimateBlocks != null)
                        volumeSplitEstimate.EstimateBlocks = long.Parse(result.EstimateBlocks.ToString());
                    if (result.EstimateBytes != null)
                        volumeSplitEstimate.EstimateBytes = long.Parse(result.EstimateBytes.ToString());

                    // Setting Volume Name
                    volumeSplitEstimate.Volume = request.Volume;

                    // Get Volume Details
                    GetVolumesRequest volrequest = new GetVolumesRequest();
                    volrequest.StorageSystemId = request.StorageSystem;
                    volrequest.Volumes = new List<string> { request.Volume };
                    volrequest.GetAggregateSpace = true;
                    // The aggregate's free space is looked up separately through the volume
                    // management provider, and this lookup runs even when the estimate itself
                    // failed.
                    GetVolumesResponse volresponse = StorageServiceProviderFactory.VolumeManagementServiceProvider.GetVolumes(volrequest);
                    if (volresponse.GetVolumesResult != null && volresponse.GetVolumesResult.Count() > 0)
                    {
                        GetVolumeResult volresult = volresponse.GetVolumesResult.First();
                        if (volresult != null)
                        {
                            // AggregateAvailableSpace stays unset when the volume lookup returns
                            // no result or no value.
                            if (volresult.Volume.AggregateAvailableSpace.HasValue)
                            {
                                volumeSplitEstimate.AggregateAvailableSpace = volresult.Volume.AggregateAvailableSpace;
                            }
                        }
                    }
                }
                catch (NullReferenceException e)
                {
                    // Replaces whatever the helper set, including an errorCode from the
                    // pooled-connection check, with a controller connection failure. Any other
                    // null dereference in the block is reported the same way.
                    sdMessage = new SDMessage();
                    sdMessage.SDError = (int)ErrorCodes.ECONTROLLERCONNECTIONFAILED;
                    sdMessage.Message = e.Message;
                    response.Result = sdMessage;
                }
                return response;

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public VolumeSplitStartResponse StartVolumeSplit(VolumeSplitStartRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VolumeSplitStartResponse response = new VolumeSplitStartResponse();
                SDMessage sdMessage;
                try
                {
                    DataONTAP.C.PowerShell.SDK.Cmdlets.JobStartResult result = volumeSplitPSTHelper.StartSplitJob(request, out sdMessage);
                    // On a normal return the helper has always assigned a fresh sdMessage, so
                    // Result is set here.
                    if (sdMessage != null)
                    {
                        response.Result = sdMessage;
                    }
                    // JobId stays unset when the start failed and the helper returned the empty
                    // default result.
                    if (result.JobId != null)                      
                        response.JobId = result.JobId.ToString();
                }
                catch (NullReferenceException e)
                {
                    sdMessage = new SDMessage();
                    sdMessage.SDError = (int)ErrorCodes.ECONTROLLERCONNECTIONFAILED;
                    sdMessage.Message = e.Message;
                    response.Result = sdMessage;
                }                
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public VolumeSplitStopResponse StopVolumeSplit(VolumeSplitStopRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VolumeSplitStopResponse response = new VolumeSplitStopResponse();
                SDMessage sdMessage;
                try
                {
                    // A job id selects Stop-Ncjob; otherwise the split is stopped by volume name.
                    // The helper's result object is discarded, and only the SDMessage reaches the
                    // response.
                    if (!string.IsNullOrEmpty(request.JobId))
                    {
                        volumeSplitPSTHelper.JobStopSplit(request, out sdMessage);                        
                    }
                    else 
                    {
                        volumeSplitPSTHelper.StopSplit(request, out sdMessage);                                                
                    }

                    response.StorageSystem = request.StorageSystem;
                    response.VolumeName = request.Volume;

                    if (sdMessage != null)
                    {
                        response.Result = sdMessage;
                    }
                }
                catch (NullReferenceException e)
                {
                    sdMessage = new SDMessage();
                    sdMessage.SDError = (int)ErrorCodes.ECONTROLLERCONNECTIONFAILED;
                    sdMessage.Message = e.Message;
                    response.Result = sdMessage;
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public VolumeSplitStatusResponse VolumeSplitStatus(VolumeSplitStatusRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                VolumeSplitStatusResponse response = new VolumeSplitStatusResponse();
                SDMessage sdMessage;
                try
                {
                    GaldaLor.Ontapi.Filer.C.Volume810.VolumeCloneSplitStatusResult result = null;

                    // Same routing as StopVolumeSplit: job history when a JobId is given, volume
                    // split status otherwise.
                    if (!string.IsNullOrEmpty(request.JobId))
                    {
                        result = volumeSplitPSTHelper.JobSplitStatus(request, out sdMessage);
                    }
                    else
                    {
                        result = volumeSplitPSTHelper.SplitStatus(request, out sdMessage);
                    }

                    if (sdMessage != null)
                    {
                        response.Result = sdMessage;
                    }

                    response.StorageSystem = request.StorageSystem;
                    // Only the first detail entry is read. Each counter is converted by reparsing
                    // its text, and a null counter becomes 0. On the job path this entry is the
                    // blank placeholder the helper supplies.
                    if (result.CloneSplitDetails != null && result.CloneSplitDetails.Length > 0)
                    {

                        DataONTAP.C.Types.Volume.CloneSplitDetailInfo info = result.CloneSplitDetails.FirstOrDefault();
                        response.BlocksScanned = info.BlocksScanned != null ? long.Parse(info.BlocksScanned.ToString()) : 0;
                        response.BlocksUpdated = info.BlocksUpdated != null ? long.Parse(info.BlocksUpdated.ToString()) : 0;
                        response.BytesUpdated = info.BytesUpdated != null ? long.Parse(info.BytesUpdated.ToString()) : 0;
                        response.BytesScanned = info.BytesScanned != null ? long.Parse(info.BytesScanned.ToString()) : 0;
                        response.InodePercentageComplete = info.InodePercentageComplete != null ? long.Parse(info.InodePercentageComplete.ToString()) : 0;
                        response.InodesProcessed = info.InodesProcessed != null ? long.Parse(info.InodesProcessed.ToString()) : 0;
                        response.InodesTotal = info.InodesTotal != null ? long.Parse(info.InodesTotal.ToString()) : 0;
                    }
                }
                catch (NullReferenceException e)
                {
                    // The same conversion as the other methods: unresolved systems and missing
                    // connections become a controller connection failure in the response.
                    sdMessage = new SDMessage();
                    sdMessage.SDError = (int)ErrorCodes.ECONTROLLERCONNECTIONFAILED;
                    sdMessage.Message = e.Message;
                    response.Result = sdMessage;
                }
                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
