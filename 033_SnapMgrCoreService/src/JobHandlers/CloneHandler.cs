/*
 * Runs a clone job. It checks the request type and marks the job Running, then gets a workflow
 * from SmCloneWorkflowFactory and calls Initialize and Execute on it. Finally it registers a clone
 * success or failure event and sets the job to Completed; PostExecute later records completion
 * through UpdateJobStatusHelper.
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
    class CloneHandler : ISmJobHandler
    {
        public SmResponse Execute(SmRequest request)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "CloneHandler.Execute");

            SmCreateCloneRequest createCloneRequest = request as SmCreateCloneRequest;
            // Any other request type returns a null response and leaves the job status unchanged.
            if (createCloneRequest == null)
            {
                return null;
            }

            // Change Job status and start workflow
            request.Job.Status = SmJobStatus.Running;

            // Get Workflow
            SmWorkflow cloneWorkflow = SmCloneWorkflowFactory.Create(createCloneRequest);
            // If the factory gives no workflow, no event is registered and the returned job is
            // still Running.
            if (cloneWorkflow != null)
            {
                cloneWorkflow.Initialize(createCloneRequest);
                // After execution, a status still Running or RunningWithErrors counts as failure;
                // any other status the workflow set counts as success.
                cloneWorkflow.Execute(createCloneRequest);
                // Check the status and mark it as failed if needed
                if (request.Job.Status == SmJobStatus.Running || request.Job.Status == SmJobStatus.RunningWithErrors)
                {
                    EventHelper.RegisterCloneFailureEvent(createCloneRequest);
                }
                else
                {
                    EventHelper.RegisterCloneSuccessEvent(createCloneRequest);
                }
                // Completed replaces whatever outcome status the workflow left, once the event has
                // been raised.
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
            LogUtility.WriteLog(eLogLevel.Verbose, "CloneHandler.PostExecute");
            // Needs request.Job and request.HostEx to be set.
            UpdateJobStatusHelper.MarkJobComplete(request.Job.Id, request.HostEx.HostId);
            return response;
        }
    }
}
