/*
 * Client for job status and job management that uses two transports. UpdateJobStatus and PurgeJobs
 * post through RestAdapter. CreateJob, GetJobStatus, CancelJob and RestartJob go through the
 * service manager's InvokeService over wsHttpBinding and collect the reply from a callback. Those
 * four return null when InvokeService reports false. MarkJobComplete is not supported.
 */
using System;
using System.Configuration;
using System.Net.Http;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// Public, unlike the other proxies here, and serves two interfaces from one class.
    /// </summary>
    public class JobsProxy : IJobStatus, IJobManagement
    {
        /// <summary>
        /// Used only by UpdateJobStatus. PurgeJobs names its service file directly.
        /// </summary>
        readonly string jobSVC = "JobStatusService.svc";

        public SmUpdateJobStatusResponse UpdateJobStatus(SmUpdateJobStatusRequest request)
        {
            if (ServiceLocator.ServiceManager.UseWebService)
            {
                // Builds the address from configuration rather than from the request. For example,
                // with SMSServerURL set to base, this gives
                // "base//JobStatusService.svc//UpdateJobStatus".
                string uri = String.Format("{0}//{1}//UpdateJobStatus", ConfigurationManager.AppSettings["SMSServerURL"], this.jobSVC);
                return RestAdapter.Invoke<SmUpdateJobStatusRequest, SmUpdateJobStatusResponse>(request, "POST", uri);
            }
            // Reached only when web services are off, so the caller gets null and no request is
            // sent.
            return null;
        }

        public CreateJobResponse CreateJob(CreateJobRequest request)
        {
            string uri;
            bool ret = true;

            CreateJobResponse response = null;
            // The callback receives a service instance and stores its reply in the captured
            // response variable. The uri out value is required by the signature but not used
            // afterwards.
            ret = ServiceLocator.ServiceManager.InvokeService<IJobManagement>((IJobManagement service) =>
            {
                // Only CreateJob checks UseWebService inside the callback. When it is false,
                // response stays null even if InvokeService returns true.
                if (ServiceLocator.ServiceManager.UseWebService)
                {
                    response = service.CreateJob(request);
                }
            }, out uri, WCFBinding.wsHttpBinding);

            // A false result from InvokeService overrides anything the callback stored.
            if (ret == false)
            {
                return null;
            }

            return response;
        }

        public JobStatusResponse GetJobStatus(JobStatusRequest request)
        {
            string uri;
            bool ret = true;
            JobStatusResponse response = null;
            ret = ServiceLocator.ServiceManager.InvokeService<IJobManagement>((IJobManagement service) =>
            {
                // No UseWebService check here. Whether the call goes out is left to InvokeService.
                response = service.GetJobStatus(request);
            }, out uri, WCFBinding.wsHttpBinding);

            if (ret == false)
            {
                return null;
            }

            return response;
        }

        public SmCancelJobResponse CancelJob(SmCancelJobRequest request)
        {
            string uri;
            bool ret = true;
            SmCancelJobResponse response = null;
            ret = ServiceLocator.ServiceManager.InvokeService<IJobManagement>((IJobManagement service) =>
            {
                response = service.CancelJob(request);
            }, out uri, WCFBinding.wsHttpBinding);

            if (ret == false)
            {
                return null;
            }

            return response;

        }

        public SmRestartJobResponse RestartJob(SmRestartJobRequest request)
        {
            string uri;
            bool ret = true;
            SmRestartJobResponse response = null;
            ret = ServiceLocator.ServiceManager.InvokeService<IJobManagement>((IJobManagement service) =>
            {
                response = service.RestartJob(request);
            }, out uri, WCFBinding.wsHttpBinding);

            if (ret == false)
            {
                return null;
            }

            return response;
        }

        public JobPurgeResponse PurgeJobs(JobPurgeRequest request)
        {
            JobPurgeResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                // Passes the literal "JobManagerService.svc" rather than the jobSVC field, and
                // calls ConfigureURL without the null guard the other proxies use.
                string uri = request.ConfigureURL("JobManagerService.svc", "PurgeJobs");
                response = RestAdapter.Invoke<JobPurgeRequest, JobPurgeResponse>(request, "POST", uri);

            }
            return response;
        }

        public SMCoreContracts.SmResponse MarkJobComplete(SMCoreContracts.SmMarkJobCompleteRequest request)
        {
            // Throws for every input, so callers must not route job completion through this proxy.
            throw new NotSupportedException();
        }
    }
}
