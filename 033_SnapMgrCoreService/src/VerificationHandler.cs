/*
 * Job handler for backup verification. Execute builds a workflow for the verify request and runs
 * it. It then raises a success or failure event from the job status the workflow leaves, and
 * returns a response carrying the job. PostExecute then marks the job complete for its host.
 */
using SnapMgrContracts;
using System.ServiceProcess;

using SMCoreContracts;
using SnapDrive;
using SnapMgrCoreService.Workflows;


namespace SnapMgrCoreService
{
    public class VerificationHandler : JobManager.ISmJobHandler
    {
        public SMCoreContracts.SmResponse Execute(SMCoreContracts.SmRequest request)
        {
            LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Info, "VerificationHandler.Execute");

            SmVerifyBackupRequest verifyRequest = request as SmVerifyBackupRequest;
            if (verifyRequest == null)
            {
                return null;
            }
            // The job starts as Failed, so the failure event is raised unless the workflow sets
            // another status; if no workflow is created, the job is returned still marked Failed.
            request.Job.Status = SmJobStatus.Failed;

            SnapMgrContracts.Workflow.SmWorkflow workFlow = Workflows.SmVerificationWorkflowFactory.Create(verifyRequest);
            if (workFlow != null)
            {
                workFlow.Initialize(verifyRequest);
                workFlow.Execute(verifyRequest);

                if (request.Job.Status == SmJobStatus.Failed
                    || request.Job.Status == SmJobStatus.Warning)
                {
                    SnapMgrHelper.Event.EventHelper.RegisterVerifyFailureEvent(verifyRequest);
                }
                else
                {
                    SnapMgrHelper.Event.EventHelper.RegisterVerifySuccessEvent(verifyRequest);
                }

                // The status is overwritten to Completed after the event is chosen, so a Failed or
                // Warning outcome survives only in the registered event.
                request.Job.Status = SmJobStatus.Completed;
            }

            SmVerifyBackupResponse response = new SmVerifyBackupResponse();
            response.Job = request.Job;

            return response;
        }

        public SMCoreContracts.SmResponse PostExecute(SMCoreContracts.SmRequest request, SMCoreContracts.SmResponse response)
        {
            LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Info, "VerificationHandler.PostExecute");
            UpdateJobStatusHelper.MarkJobComplete(request.Job.Id, request.HostEx.HostId);
            return response;
        }
    }
}
