/*
 * Cleans up after a verification by running four child activities added in the constructor. They
 * remove the file-system clone, then the virtual resource clone, then the storage clone, and
 * finally run a file-system post-clone-delete step. Execute builds one delete-clone request from
 * the CloneResources list in the workflow context and the incoming host and job. It hands that
 * request and the shared context to an SmJobActivity that wraps the children, and the wrapper's
 * result becomes this step's result.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Verification
{
    public class PostVerificationActivity : SmActivity
    {
        public PostVerificationActivity()
        {
            Name = "Post Verification Cleanup";
            ContinueOnError = true;
            Activities.Add(new FileSystemCloneDelete());
            Activities.Add(new VirtualResourceCloneDelete());
            Activities.Add(new StorageCloneDeleteActivity());
            Activities.Add(new FileSystemPostCloneDelete());
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("[Verification] PostVerificationActivity Begin");
            Result = new SMResult();
            try
            {                
                // The children receive this new request, not the incoming one, so all they get is
                // the clone list, the host and the job.
                var cloneRequest = new SmDeleteCloneRequest
                {
                    clones = workflowContext.Get<List<SmClone>>("CloneResources"),
                    HostEx = request.HostEx,
                    Job = request.Job
                };
                var cloneActivities = new SmJobActivity(Activities);
                Result = cloneActivities.Execute(workflowContext, cloneRequest);
            }
            catch (Exception ex)
            {
                // If building the request or running the children throws, the Result created above
                // gets code -1 and the exception message.
                Result.Set(-1, ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("[Verification] PostVerificationActivity Done");
            }
            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
