/*
 * Accepts recovery requests for the host. RecoverAppObject hands the request to
 * HostManagementService.JobManager as a job and returns the response with that job attached.
 * RestoreFile delegates to StorageHelper, and ValidateRestore forwards SQL plugin requests over
 * HTTP to the local SqlRecoveryService. The remaining restore phases throw NotSupportedException.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrCoreService.Workflows.Common;
using SnapMgrHelper;
using System;
namespace SnapMgrCoreService
{
    public class RecoveryService : SmServiceProvider, ISmRecoveryService, ISmServiceProvider
    {
        public SmRecoveryResponse RecoverAppObject(SmRecoveryRequest request)
        {
            // The request's Job is copied onto the response so the caller gets it back whether or
            // not AddJob succeeds.
            SmRecoveryResponse response = new SmRecoveryResponse();
            response.Job = request.Job;
            // Read before the try, so the finally block can close the log file for this same id;
            // an exception while reading it is not caught here.
            long jobid = request.GetJobIdOrDefault();
            try
            {
                LogUtility.SetJobContext(jobid);
                LogUtility.WriteLog(eLogLevel.Info, "Recovering app object for job {0}", new object[]
                {
				jobid
                });
                HostManagementService.JobManager.AddJob(request);
            }
            catch (Exception ex)
            {
                // On failure Result is set to -1 with the exception text; the job log file is
                // still closed in the finally block.
                response.Result.Set(-1, ex.Message);
            }
            finally
            {
                LogUtility.CloseJobFile(jobid);
            }
            return response;
        }
        public SmRestoreFileResponse RestoreFile(SmRestoreFileRequest request)
        {
            return SnapMgrCoreService.Workflows.Common.StorageHelper.RestoreFile(request);
        }
        public SmValidateRestoreResponse ValidateRestore(SmValidateRestoreRequest request)
        {
            LogUtility.WriteLog("Enter ValidateRestore");
            SmValidateRestoreResponse response = new SmValidateRestoreResponse();
            try
            {
                // Only SMSQL is routed. Any other plugin code is logged and the untouched default
                // response is returned, with nothing written to its Result by this method.
                switch (request.PluginCode)
                {
                    case (SmPluginCode.SMSQL):
                        response = RestAdapter.InvokeUrl<SmValidateRestoreRequest, SmValidateRestoreResponse>(request, (SmPluginCode.SMSQL), "SqlRecoveryService", "ValidateRestore", "http", "localhost", false, true);
                        break;
                    default:
                        LogUtility.WriteLog("Invalid plugin code");
                        break;
                }
            }
            catch (Exception ex)
            {
                response.Result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "ValidateRestore failed = " + response.Result._message);
            }
            finally
            {
                LogUtility.WriteLog("Exit ValidateRestore");
            }
            return response;
        }
        /// <summary>
        /// These restore phases are not implemented by this service; any call throws
        /// NotSupportedException to the caller.
        /// </summary>
        public SmSimulateRecoveryResponse SimulateRecovery(SmSimulateRecoveryRequest request)
        {
            throw new NotSupportedException();
        }
        public SmPreRestoreResponse PreRestore(SmPreRestoreRequest request)
        {
            throw new NotSupportedException();
        }
        public SmRestoreResponse Restore(SmRestoreRequest request)
        {
            throw new NotSupportedException();
        }
        public SmPostRestoreResponse PostRestore(SmPostRestoreRequest request)
        {
            throw new NotSupportedException();
        }
        public SmPostRestoreCleanupResponse PostRestoreCleanup(SmPostRestoreCleanupRequest request)
        {
            throw new NotSupportedException();
        }
    }
}
