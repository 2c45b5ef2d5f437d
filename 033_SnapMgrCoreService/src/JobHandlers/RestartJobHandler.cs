/*
 * Handles restart job requests without doing any work. Execute only returns an empty response, and
 * PostExecute tells the job status service that the job is complete.
 */
using JobManager;
using SMCoreContracts;
using SnapMgrContracts;

namespace SnapMgrCoreService.JobHandlers
{
    public class RestartJobHandler : ISmJobHandler
    {
        public SmResponse Execute(SmRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Info, "RestartJobHandler.Execute");
            var smRequest = request as SmRestartJobRequest;
            // Other request types get null, and the job's status is left as it is.
            if (smRequest == null)
                return null;
            var response = new SmRestartJobResponse();
            return response;
        }

        public SmResponse PostExecute(SmRequest request, SmResponse response)
        {
            LogUtility.WriteLog(eLogLevel.Info, "RestartJobHandler.PostExecute");
            UpdateJobStatusHelper.MarkJobComplete(request.Job.Id, request.HostEx.HostId);
            return response;
        }
    }
}
