/*
 * Runs a restore job. The restore workflow initializes and executes against the request, and a
 * success or failure event is registered from the job status the workflow leaves. PostExecute then
 * tells the job status service that the job is complete.
 */
using global::JobManager;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrCoreService.Workflows.Common.Restore;
using SnapMgrHelper.Event;
using SnapMgrCoreService.Workflows;

namespace SnapMgrCoreService
{
    public class RestoreHandler : ISmJobHandler
    {
        public SmResponse Execute(SmRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Info, "RestoreHandler.Execute");
 
            var recoveryRequest = request as SmRecoveryRequest;
            // A request of the wrong type is marked Failed and still gets a response that carries
            // the job, rather than null.
            if (recoveryRequest == null)
            {
                request.Job.Status = SmJobStatus.Failed;
                var failedResponse = new SmRecoveryResponse();

                failedResponse.Job = request.Job;
                return failedResponse;
            }

            var workflow = new SmRestoreWorkflow();
            workflow.Initialize(request);
            workflow.Execute(request);
            if (request.Job.Status == SmJobStatus.Failed || request.Job.Status == SmJobStatus.Retry)
                EventHelper.RegisterRestoreFailureEvent(recoveryRequest);
            else
                EventHelper.RegisterRestoreSuccessEvent(recoveryRequest);

            // This is set after the event, so the event sees the workflow's own outcome. A Failed
            // or Retry status is overwritten here as well.
            request.Job.Status = SmJobStatus.Completed;

            var response = new SmRecoveryResponse();
            response.Job = request.Job;
            return response;
        }

        public SmResponse PostExecute(SmRequest request, SmResponse response)
        {
            LogUtility.WriteLog(eLogLevel.Info, "RestoreHandler.PostExecute");
            UpdateJobStatusHelper.MarkJobComplete(request.Job.Id, request.HostEx.HostId);
            return response;
        }
    }
}
