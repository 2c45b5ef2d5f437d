/*
 * Declares the WCF service contract for the job lifecycle: create, status query, cancel, restart
 * and purge. Each operation takes one request object and returns one response object, and none
 * sets a [WebInvoke] URI template.
 */
using System.ServiceModel;
using SMCoreContracts;

namespace SnapMgrContracts
{
	#region Job Management Service Interface.

    [ServiceContract]
    public interface IJobManagement
    {
        [OperationContract]
        CreateJobResponse CreateJob(CreateJobRequest request);

        [OperationContract]
        JobStatusResponse GetJobStatus(JobStatusRequest request);

        [OperationContract]
        SmCancelJobResponse CancelJob(SmCancelJobRequest request);

        [OperationContract]
        SmRestartJobResponse RestartJob(SmRestartJobRequest request);

        [OperationContract]
        JobPurgeResponse PurgeJobs(JobPurgeRequest request);
    }
    #endregion
}
