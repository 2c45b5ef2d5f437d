using JobManager;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows;
using SnapMgrHelper.Event;

namespace SnapMgrCoreService
{
    public class BackupHandler : ISmJobHandler
    {
        /// <summary>
        /// Returns null when the request is not a backup request; a null response is still passed
        /// to PostExecute by the consumer.
        /// </summary>
        public SmResponse Execute(SmRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Info, "BackupHandler.Execute");
            var smRequest = request as SmCreateBackupRequest;
            if (smRequest == null)
                return null;

            // Preset to Failed so the job reports failure when no workflow is created; the
            // workflow itself may overwrite the status during Execute.
            request.Job.Status = SmJobStatus.Failed;
            SmWorkflow workflow = SmBackupWorkflowFactory.Create(smRequest);
            if (workflow != null)
            {
                workflow.Initialize(smRequest);
                workflow.Execute(smRequest);
                // The status left by the workflow decides which event is raised, so this check
                // must run before the status is reset below.
                if (request.Job.Status == SmJobStatus.Failed || request.Job.Status == SmJobStatus.Retry)
                    EventHelper.RegisterBackupFailureEvent(smRequest);
                else
                    EventHelper.RegisterBackupSuccessEvent(smRequest);
                // Once the event has recorded the outcome, the job is marked Completed, failed runs
                // included, so that the job manager takes it off its queue; a run left to Retry keeps
                // that status, which the job manager queues again.
                if (request.Job.Status != SmJobStatus.Retry)
                    request.Job.Status = SmJobStatus.Completed;
            }

            var response = new SmCreateBackupResponse();
            response.Job = request.Job;
            return response;
        }

        public SmResponse PostExecute(SmRequest request, SmResponse response)
        {
            LogUtility.WriteLog(eLogLevel.Info, "BackupHandler.PostExecute");
            // Runs even when Execute threw, because the consumer calls PostExecute from a finally
            // block.
            UpdateJobStatusHelper.MarkJobComplete(request.Job.Id, request.HostEx.HostId);
            return response;
        }
    }
}
