/*
 * Runs the ONTAP PowerShell cmdlets that estimate, start, stop and report volume clone splits,
 * addressed either by volume name or by job id. VolumeSplitPSTHelper is a facade that forwards
 * each call to one of six shared static implementors. Each implementor derives from
 * VolumeSplitPSTCommon. Its WrappedInvoke resolves the storage system, borrows a pooled connection
 * and builds the cmdlet with a Controller argument plus a name-or-job-id argument. It then calls
 * the subclass's RunAndSetOutput, which parses the output into a results wrapper and an SDMessage.
 * Failures to resolve or connect surface as NullReferenceException, while errors during the cmdlet
 * run are caught and reported only through the SDMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Web;
using System.Linq;

using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C.Volume810;
using DataONTAP.C.Types;
using DataONTAP.C.Types.Volume;
using DataONTAP.C.PowerShell.SDK.Cmdlets;

using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using System.Security.Cryptography;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Every instance shares the same static implementors, so assigning a different object to one
    /// of these public fields changes behaviour for all callers in the process.
    /// </summary>
    public class VolumeSplitPSTHelper:ISplitEstimateImplementor,IJobStartImplementor,ISplitStopImplementor,ISplitStatusImplementor
    {
        public static ISplitEstimateImplementor splitEstimateImplementor = new VolumeSplitEstimate();
        public static IJobStartImplementor jobStartImplementor = new StartVolumeSplit();
        public static ISplitStopImplementor splitStopImplementor = new StopVolumeSplit();
        public static ISplitStatusImplementor splitStatusImplementor = new VolumeSplitStatus();
        /// <summary>
        /// The two job-based implementors pass the request's JobId under a JobId parameter instead
        /// of a volume name, and are reached only through JobStopSplit and JobSplitStatus.
        /// </summary>
        public static ISplitStatusJobImplementor splitJobStatusImplementor = new JobSplitStatus();
        public static ISplitStopJobImplementor splitJobStopImplementor = new JobStopSplit();

        public VolumeSplitPSTHelper()
        {
        }

        #region volume si
        /// <summary>
        /// On a cmdlet failure this returns the wrapper's default-constructed
        /// CloneSplitEstimateInfo rather than null, with the error in sdMessage; resolution and
        /// connection failures throw instead.
        /// </summary>
        public CloneSplitEstimateInfo GetSplitEstimate(VolumeSplitEstimateRequest request, out SDMessage sdMessage)
        {
            return splitEstimateImplementor.GetSplitEstimate(request, out sdMessage);
        }

        public JobStartResult StartSplitJob(VolumeSplitStartRequest request, out SDMessage sdMessage)
        {
            return jobStartImplementor.StartSplitJob(request, out sdMessage);
        }

        public VolumeCloneSplitStopResult StopSplit(VolumeSplitStopRequest request, out SDMessage sdMessage)
        {
            return splitStopImplementor.StopSplit(request, out sdMessage);
        }

        /// <summary>
        /// Stops by job id through Stop-Ncjob; unlike StopSplit, the returned result carries the
        /// job's status code in APIStatus.
        /// </summary>
        public VolumeCloneSplitStopResult JobStopSplit(VolumeSplitStopRequest request, out SDMessage sdMessage)
        {
            return splitJobStopImplementor.InvokeJobStopSplit(request, out sdMessage);
        }

        public VolumeCloneSplitStatusResult SplitStatus(VolumeSplitStatusRequest request, out SDMessage sdMessage)
        {
            return splitStatusImplementor.SplitStatus(request, out sdMessage);
        }

        /// <summary>
        /// Reads job history for the request's JobId and turns the job's event type into an
        /// SDMessage error code and message.
        /// </summary>
        public VolumeCloneSplitStatusResult JobSplitStatus(VolumeSplitStatusRequest request, out SDMessage sdMessage)
        {
            return splitJobStatusImplementor.GetJobSplitStatus(request, out sdMessage);
        }
        #endregion
    }

    /// <summary>
    /// Shared pipeline for the split cmdlets: each subclass picks the cmdlet name and error code in
    /// its public method and overrides RunAndSetOutput to parse the output.
    /// </summary>
    internal class VolumeSplitPSTCommon
    {
        /// <summary>
        /// Cmdlet parameter that receives the JobId or volume name; the job-based subclasses
        /// replace it with "JobId" in their constructors.
        /// </summary>
        protected string paramName = "Name";
        /// <summary>
        /// Holds one result slot per operation; each subclass fills only its own slot, and the
        /// other slots keep the empty objects created here.
        /// </summary>
        protected internal class CloneSplitResultsWrapper
        {
            internal CloneSplitEstimateInfo estimateResult;
            internal JobStartResult startResult;
            internal VolumeCloneSplitStopResult stopResult;
            internal VolumeCloneSplitStatusResult statusResult;

            /// <summary>
            /// Pre-creating every result means the public methods never return null when
            /// RunAndSetOutput throws before assigning its slot.
            /// </summary>
            internal CloneSplitResultsWrapper()
            {
                estimateResult = new CloneSplitEstimateInfo();
                startResult = new JobStartResult();
                stopResult = new VolumeCloneSplitStopResult();
                statusResult = new VolumeCloneSplitStatusResult();
            }
        };
        /// <summary>
        /// The base version does nothing, so a class that does not override it gets back the empty
        /// wrapper and a fresh SDMessage.
        /// </summary>
        protected virtual void RunAndSetOutput(StorageConnection connection, Command psCmd, CloneSplitResultsWrapper responseWrapper, SDMessage sdMessage) { }
        /// <summary>
        /// Returns normally even when the cmdlet fails, with sdMessage carrying errorCode. It
        /// throws only when the storage system cannot be resolved or no pooled connection is
        /// obtained, and the finally block logs the end in both cases.
        /// </summary>
        protected CloneSplitResultsWrapper WrappedInvoke(VolumeSplitRequest request, out SDMessage sdMessage, string pstCmd, int errorCode)
        {
            CloneSplitResultsWrapper wrapperRes = new CloneSplitResultsWrapper();
            sdMessage = new SDMessage();

            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDStorageSystemId systemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                // An unresolved or invalid system id is reported as a controller connection
                // failure and thrown as NullReferenceException, which the service provider catches
                // by that type.
                if (systemId == null || !systemId.IsResolved || !systemId.IsValid)
                {
                    sdMessage.SDError = (int)ErrorCodes.ECONTROLLERCONNECTIONFAILED;
                    sdMessage.Message = string.Format(SDResources.CIFSSERV_FAILEDTOGE_220, request.StorageSystem);
                    throw new NullReferenceException(sdMessage.Message);
                }

                // The using block disposes the handle once the cmdlet has run, so the connection
                // is held only for the length of this call.
                using (PelnetiaObjectHandle<StorageConnection> storageConnectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(systemId))
                {
                    if (storageConnectionHandle == null)
                    {
                        // Unlike the resolution failure above, a missing connection is reported
                        // with the caller-supplied errorCode.
                        sdMessage.SDError = errorCode;
                        sdMessage.Message = string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem);
                        throw new NullReferenceException(sdMessage.Message);
                    }

                    StorageConnection connection = storageConnectionHandle.Instance;
                    Command cmdVol = new Command(pstCmd);

                    cmdVol.Parameters.Add("Controller", connection.StorageSystem);

                    // A non-empty JobId takes precedence over the volume name. Either value goes
                    // under paramName, so for the subclasses that keep "Name" a job id would be
                    // passed as Name.
                    if (!string.IsNullOrEmpty(request.JobId))
                    {
                        cmdVol.Parameters.Add(paramName, request.JobId);
                    }
                    else
                    {
                        cmdVol.Parameters.Add(paramName, request.Volume);
                    }

                    try
                    {
                        RunAndSetOutput(connection, cmdVol, wrapperRes, sdMessage);
                    }
                    catch (Exception e)
                    {
                        // Every exception from the cmdlet run ends here, including
                        // PelnetiaException thrown by subclasses after setting their own code.
                        // SDError is overwritten with errorCode, and the message is taken at most
                        // two levels deep: e → A → B gives B's message, e → A gives A's, and e
                        // alone gives e's.
                        sdMessage.SDError = errorCode;

                        if (e.InnerException != null && e.InnerException.InnerException != null)
                            sdMessage.Message = e.InnerException.InnerException.Message;
                        else if (e.InnerException != null)
                            sdMessage.Message = e.InnerException.Message;
                        else
                            sdMessage.Message = e.Message;
                    }
                }

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            // After a caught cmdlet failure, the operation's slot may still hold the empty object
            // from the wrapper constructor.
            return wrapperRes;
        }
    }

    internal class VolumeSplitEstimate:VolumeSplitPSTCommon,ISplitEstimateImplementor 
    {
        /// <summary>
        /// Accepts exactly one estimate record; zero or several records are treated as a failure
        /// and thrown into WrappedInvoke's catch.
        /// </summary>
        protected override void RunAndSetOutput(StorageConnection connection, Command cmdVol, CloneSplitResultsWrapper responseWrapper, SDMessage sdMessage)
        {
            IEnumerable<CloneSplitEstimateInfo> estimateResult = ((PSHelper)connection.PSInvoker).RunCommand<CloneSplitEstimateInfo>(cmdVol, null);

            if (estimateResult == null || estimateResult.Count() != 1)
            {
                sdMessage.SDError = (int)ErrorCodes.EVOLUMESPLITFAILED;
                sdMessage.Message = string.Format(SDResources.OPERATIO_THEOPERATI_43, connection.StorageSystem);
                PelnetiaException pelnetiaException = new PelnetiaException(sdMessage.Message);
                throw pelnetiaException;
            }

            responseWrapper.estimateResult = estimateResult.FirstOrDefault();
        }

        public CloneSplitEstimateInfo GetSplitEstimate(VolumeSplitEstimateRequest request, out SDMessage sdMessage)
        {
            CloneSplitResultsWrapper ret = WrappedInvoke(request, out sdMessage, "Get-NcVolCloneSplitEstimate", (int)ErrorCodes.EVOLUMESPLITFAILED);
            return ret.estimateResult;
        }
    }

    internal class StartVolumeSplit : VolumeSplitPSTCommon,IJobStartImplementor
    {
        protected override void RunAndSetOutput(StorageConnection connection, Command cmdVol,CloneSplitResultsWrapper responseWrapper, SDMessage sdMessage)
        {
            IEnumerable<JobStartResult> estimateResult = ((PSHelper)connection.PSInvoker).RunCommand<JobStartResult>(cmdVol, null);
            // Only a null sequence is rejected here. An empty one makes First throw
            // InvalidOperationException, which WrappedInvoke reports with ESTARTVOLUMESPLITFAILED.
            if (estimateResult == null)
            {
                sdMessage.SDError = (int)ErrorCodes.ESTARTVOLUMESPLITFAILED;
                sdMessage.Message = SDResources.OPERATIO_THEOPERATI_43;
                PelnetiaException pelnetiaException = new PelnetiaException(sdMessage.Message);
                throw pelnetiaException;
            }

            object dynResult = estimateResult.First();
            JobStartResult result = (JobStartResult)dynResult;
            responseWrapper.startResult = result;

            // A missing or zero ErrorCode counts as success, and the cmdlet's Status text becomes
            // the message. Otherwise the cmdlet's own code and message are passed through, e.g. an
            // ErrorCode of 5 becomes SDError 5.
            if (responseWrapper.startResult.ErrorCode == null || responseWrapper.startResult.ErrorCode == 0)
            {
                sdMessage.SDError = 0;
                sdMessage.Message = result.Status;
            }
            else
            {
                sdMessage.SDError = (int)responseWrapper.startResult.ErrorCode;
                sdMessage.Message = responseWrapper.startResult.ErrorMessage;            
            }
        }

        public JobStartResult StartSplitJob(VolumeSplitStartRequest request, out SDMessage sdMessage)
        {
            CloneSplitResultsWrapper ret = WrappedInvoke(request, out sdMessage, "Start-NcVolCloneSplit", (int)ErrorCodes.ESTARTVOLUMESPLITFAILED);
            return ret.startResult;
        }

    }

    internal class StopVolumeSplit:VolumeSplitPSTCommon,ISplitStopImplementor
    {
        protected override void RunAndSetOutput(StorageConnection connection, Command cmdVol, CloneSplitResultsWrapper responseWrapper, SDMessage sdMessage)
        {
            // Clears the result and sdMessage first, so a successful stop reports error 0 with an
            // empty message. The cmdlet's output objects are never inspected, only whether the
            // returned collection is null.
            responseWrapper.stopResult = new VolumeCloneSplitStopResult();
            sdMessage.SDError = 0;
            sdMessage.Message = String.Empty;        	

            Collection<PSObject> result = ((PSHelper)connection.PSInvoker).RunCommand(cmdVol, null);

            if (result == null)
            {
                sdMessage.SDError = (int)ErrorCodes.ESPLITSTOPFAILED;
                sdMessage.Message = SDResources.OPERATIO_THEOPERATI_43;

                PelnetiaException pelnetiaException = new PelnetiaException(sdMessage.Message);
                throw pelnetiaException;
            }            	
        }
        public VolumeCloneSplitStopResult StopSplit(VolumeSplitStopRequest request, out SDMessage sdMessage)
        {
            CloneSplitResultsWrapper ret = WrappedInvoke(request, out sdMessage, "Stop-NcVolCloneSplit", (int)ErrorCodes.ESPLITSTOPFAILED);
            return ret.stopResult;
        }
    }

    internal class VolumeSplitStatus:VolumeSplitPSTCommon, ISplitStatusImplementor
    {
        protected override void RunAndSetOutput(StorageConnection connection, Command cmdVol, CloneSplitResultsWrapper responseWrapper, SDMessage sdMessage)
        {
            IEnumerable<CloneSplitDetailInfo> infos = ((PSHelper)connection.PSInvoker).RunCommand<CloneSplitDetailInfo>(cmdVol, null);

            // Only null is rejected here; an empty sequence makes First throw below, which
            // WrappedInvoke reports as ESPLITSTATUSFAILED.
            if (infos == null)
            {
                sdMessage.SDError = (int)ErrorCodes.ESPLITSTATUSFAILED;
                sdMessage.Message = SDResources.OPERATIO_THEOPERATI_43;
                PelnetiaException pelnetiaException = new PelnetiaException(sdMessage.Message);
                throw pelnetiaException;
            }

            CloneSplitDetailInfo result = infos.First();
            responseWrapper.statusResult = new VolumeCloneSplitStatusResult();
            // The array is sized to the number of records, but only index 0 is filled and later
            // entries stay null; callers read just the first entry.
            responseWrapper.statusResult.CloneSplitDetails = new CloneSplitDetailInfo[infos.Count()];
            responseWrapper.statusResult.CloneSplitDetails[0] = result;

            sdMessage.SDError = 0;
            sdMessage.Message = string.Empty;
        }

        public VolumeCloneSplitStatusResult SplitStatus(VolumeSplitStatusRequest request, out SDMessage sdMessage)
        {
            CloneSplitResultsWrapper ret = WrappedInvoke(request, out sdMessage, "Get-NcVolCloneSplit", (int)ErrorCodes.ESPLITSTATUSFAILED);
            return ret.statusResult;
        }
    }

    internal class JobSplitStatus:VolumeSplitPSTCommon,ISplitStatusJobImplementor
    {
        /// <summary>
        /// Job event type strings, compared case-sensitively against JobEventType.ToString() in
        /// both RunAndSetOutput and MapEventTypeToSDMessage.
        /// </summary>
        private const string jobrunning = "running";
        private const string jobsucceeded = "succeeded";
        private const string jobpaused = "paused";
        private const string jobstopped = "stopped";
        private const string jobidle = "idle";
        private const string jobdeleted = "deleted";
        private const string joberror = "error";

        public JobSplitStatus()
        {
            // Job history is queried by job id; if JobId were empty, WrappedInvoke would pass the
            // volume name under this parameter instead.
            paramName = "JobId";
        }
        protected override void RunAndSetOutput(StorageConnection connection, Command cmdVol, CloneSplitResultsWrapper responseWrapper,SDMessage sdMessage)
        {
            IEnumerable<DataONTAP.C.Types.Job.JobHistoryInfo> infos = ((PSHelper)connection.PSInvoker).RunCommand<DataONTAP.C.Types.Job.JobHistoryInfo>(cmdVol, null);

            // Unlike the volume status path, an empty history is rejected here before First is
            // called.
            if (infos == null || infos.Count() <= 0)
            {
                sdMessage.SDError = (int)ErrorCodes.ESPLITSTATUSFAILED;
                sdMessage.Message = SDResources.OPERATIO_THEOPERATI_43;
                PelnetiaException pelnetiaException = new PelnetiaException(sdMessage.Message);
                throw pelnetiaException;
            }

            object dynResult = infos.First();
            var result = (DataONTAP.C.Types.Job.JobHistoryInfo)dynResult;
            
            responseWrapper.statusResult = new VolumeCloneSplitStatusResult();
            // Job history carries no split counters, so a single blank detail entry is supplied to
            // keep callers' access to CloneSplitDetails[0] valid.
            DataONTAP.C.Types.Volume.CloneSplitDetailInfo info = new DataONTAP.C.Types.Volume.CloneSplitDetailInfo();
            responseWrapper.statusResult.CloneSplitDetails = new DataONTAP.C.Types.Volume.CloneSplitDetailInfo[1];
            responseWrapper.statusResult.CloneSplitDetails[0] = info;
            // A null event type becomes an empty string, which falls to the default cases in both
            // switches.
            responseWrapper.statusResult.APIStatus = (result.JobEventType != null) ? result.JobEventType.ToString() : string.Empty;

            // Error, deleted and stopped count as failures; running, paused and idle mean still in
            // progress; succeeded is 0. For example, "paused" gives ESPLITINPROGRESS, and any
            // unlisted text gives EINVALIDRESPONSE.
            switch(responseWrapper.statusResult.APIStatus)
            {
                case joberror:
                case jobdeleted:
                case jobstopped:
                    sdMessage.SDError = (int)ErrorCodes.EVOLUMESPLITFAILED;
                    break;
                case jobrunning:
                case jobpaused:
                case jobidle:
                    sdMessage.SDError = (int)ErrorCodes.ESPLITINPROGRESS;
                    break;
                case jobsucceeded:
                    sdMessage.SDError = 0;
                    break;
                default :
                    sdMessage.SDError = (int)ErrorCodes.EINVALIDRESPONSE;
                    break;
            }

            string res = MapEventTypeToSDMessage(responseWrapper.statusResult.APIStatus);
            sdMessage.Message = res;
        }

        /// <summary>
        /// Uses the same state strings as the switch above; any unlisted value, including an empty
        /// string, maps to VOLUMESPLIT_UNKNOWN.
        /// </summary>
        private string MapEventTypeToSDMessage(string eventtype)
        {
            switch(eventtype)
            {
                case joberror:
                    return SDResources.VOLUMESPLIT_FAILED;
                case jobdeleted:
                    return SDResources.VOLUMESPLIT_DELETED;
                case jobrunning:
                    return SDResources.VOLUMESPLIT_RUNNING;
                case jobpaused:
                    return SDResources.VOLUMESPLIT_PAUSED;
                case jobidle:
                    return SDResources.VOLUMESPLIT_IDLE;
                case jobsucceeded:
                    return SDResources.VOLUMESPLIT_SUCCESS;
                case jobstopped:
                    return SDResources.VOLUMESPLIT_WAS_STOPPED;
            }
            return SDResources.VOLUMESPLIT_UNKNOWN;
        }

        public VolumeCloneSplitStatusResult GetJobSplitStatus(VolumeSplitStatusRequest request, out SDMessage sdMessage)
        {
            CloneSplitResultsWrapper ret = WrappedInvoke(request, out sdMessage, "Get-NcJobHistory", (int)ErrorCodes.ESPLITSTATUSFAILED);
            return ret.statusResult;
        }
    }

    internal class JobStopSplit : VolumeSplitPSTCommon, ISplitStopJobImplementor
    {
        public JobStopSplit()
        {
            // Stop-Ncjob is addressed by job id, so the id goes under the JobId parameter.
            paramName = "JobId";
        }
        protected override void RunAndSetOutput(StorageConnection connection, Command cmdVol, CloneSplitResultsWrapper responseWrapper,SDMessage sdMessage)
        {
            IEnumerable<DataONTAP.C.Types.Job.JobInfo> result = ((PSHelper)connection.PSInvoker).RunCommand<DataONTAP.C.Types.Job.JobInfo>(cmdVol, null);

            // Null output is reported with ESPLITSTATUSFAILED, the same code InvokeJobStopSplit
            // passes to WrappedInvoke; an empty sequence makes First throw and lands in the same
            // catch.
            if (result == null)
            {
                sdMessage.SDError = (int)ErrorCodes.ESPLITSTATUSFAILED;
                sdMessage.Message = SDResources.OPERATIO_THEOPERATI_43;
                PelnetiaException pelnetiaException = new PelnetiaException(sdMessage.Message);
                throw pelnetiaException;
            }

            object dynResult = result.First();
            var jobinfo = (DataONTAP.C.Types.Job.JobInfo)dynResult;
            responseWrapper.stopResult = new VolumeCloneSplitStopResult();
            // The stop is reported as success whenever a JobInfo comes back. Its status code goes
            // into APIStatus and its completion text into the message, each as an empty string
            // when absent.
            responseWrapper.stopResult.APIStatus = (jobinfo.JobStatusCode != null) ? jobinfo.JobStatusCode.ToString() : string.Empty;
            sdMessage.SDError = 0;
            sdMessage.Message = (jobinfo.JobCompletion != null) ? jobinfo.JobCompletion.ToString() : string.Empty;
        }

        public VolumeCloneSplitStopResult InvokeJobStopSplit(VolumeSplitStopRequest request,out SDMessage sdMessage)
        {
            CloneSplitResultsWrapper ret = WrappedInvoke(request, out sdMessage,"Stop-Ncjob", (int)ErrorCodes.ESPLITSTATUSFAILED);
            return ret.stopResult;
        }
    }
}
