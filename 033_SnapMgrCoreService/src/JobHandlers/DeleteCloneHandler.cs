/*
 * Runs a delete-clone job the same way the clone handler does. It marks the job Running, builds a
 * workflow through SmCloneWorkflowFactory from the delete request, and runs Initialize and then
 * Execute. It then raises a delete-clone success or failure event, sets the job Completed and
 * wraps the job in an SmCreateCloneResponse.
 */
using JobManager;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows;
using SnapMgrHelper;
using SnapMgrHelper.Event;

namespace SnapMgrCoreService.JobHandlers
{
    class DeleteCloneHandler : ISmJobHandler
    {
        public SmResponse Execute(SmRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "DeleteCloneHandler.Execute");

            SmDeleteCloneRequest createCloneRequest = request as SmDeleteCloneRequest;
            if (createCloneRequest == null)
            {
                // Any request type other than SmDeleteCloneRequest yields null and leaves the job
                // status alone.
                return null;
            }

            // Change Job status and start workflow
            request.Job.Status = SmJobStatus.Running;

            // Get Workflow
            SmWorkflow cloneWorkflow = SmCloneWorkflowFactory.Create(createCloneRequest);
            // With no workflow, no event is raised and the job stays Running in the response.
            if (cloneWorkflow != null)
            {
                cloneWorkflow.Initialize(createCloneRequest);
                // A status still Running or RunningWithErrors after this call selects the failure
                // event; any other status selects success.
                cloneWorkflow.Execute(createCloneRequest);
                // Check the status and mark it as failed if needed
                if (request.Job.Status == SmJobStatus.Running || request.Job.Status == SmJobStatus.RunningWithErrors)
                {
                    EventHelper.RegisterDeleteCloneFailureEvent(createCloneRequest);
                }
                else
                {
                    EventHelper.RegisterDeleteCloneSuccessEvent(createCloneRequest);
                }
                // Completed overwrites the outcome status after the event is registered.
                request.Job.Status = SmJobStatus.Completed;
            }
            var cloneResponse = new SmCreateCloneResponse
            {
                Job = request.Job
            };

            return cloneResponse;
        }

        public SmResponse PostExecute(SmRequest request, SmResponse response)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "DeleteCloneHandler.PostExecute");
            // Reads request.Job.Id and request.HostEx.HostId, so both must be non-null here.
            UpdateJobStatusHelper.MarkJobComplete(request.Job.Id, request.HostEx.HostId);
            return response;
        }
    }
}
