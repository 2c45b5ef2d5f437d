/*
 * Accepts clone create and delete requests and queues them on the shared HostManagementService job
 * manager instead of doing the work inline, returning a response that echoes the request's job.
 * Both methods set a per-job logging context first and close the job's log file in finally, so it
 * is released whether queuing succeeds or fails. A queuing failure is turned into the response's
 * Result by SmExceptionHandler.ToResult.
 */
using System;
using System.Net.Configuration;
using System.ServiceModel.Channels;
using SMCoreContracts;
using SnapMgrContracts;
using SnapManager;
using SnapDrive.Pelnetia.ServiceProviders;
using SnapDrive.Pelnetia.Core;

namespace SnapMgrCoreService
{
    public partial class SnapMgrCloneMgmtService: SnapMgrHelper.SmServiceProvider, ISnapMgrCloneService
    {
        public SmCreateCloneResponse CreateClone(SmCreateCloneRequest request)
        {
            SmCreateCloneResponse response = new SmCreateCloneResponse();
            response.Job = request != null ? request.Job : null;

            // A missing request or job falls back to -1 so logging still has a job id; for
            // example, a null request logs "Creating clone for job -1".
            long jobId = request != null && request.Job != null ? request.Job.Id : -1;

            try
            {
                SnapMgrContracts.LogUtility.SetJobContext(jobId);
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Info, "Creating clone for job {0}", jobId);

                // This only queues the request, so a success response says nothing about whether
                // the clone is later created.
                HostManagementService.JobManager.AddJob(request);
            }
            catch (Exception ex)
            {
                response.Result = SnapMgrHelper.SmExceptionHandler.ToResult(ex, "CreateClone");
            }
            finally
            {
                SnapMgrContracts.LogUtility.CloseJobFile(jobId);
            }
            return response;
            
        }

        public SmDeleteCloneResponse DeleteClone(SmDeleteCloneRequest request)
        {
            SmDeleteCloneResponse response = new SmDeleteCloneResponse();
            response.Job = request != null ? request.Job : null;

            long jobId = request != null && request.Job != null ? request.Job.Id : -1;

            try
            {
                SnapMgrContracts.LogUtility.SetJobContext(jobId);
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Info, "Deleting clone for job {0}", jobId);

                HostManagementService.JobManager.AddJob(request);
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Verbose, "Exception in deleteclone " + ex.Message);
                response.Result = SnapMgrHelper.SmExceptionHandler.ToResult(ex, "DeleteClone");
            }
            finally
            {
                SnapMgrContracts.LogUtility.CloseJobFile(jobId);
            }

            return response;
        }
    }
}
