/*
 * Prepares a verification by running five child activities added in the constructor through an
 * SmJobActivity. They discover secondary snapshots, get clone host info, prepare for cloning,
 * clone the storage and virtual resources, and clone the file system. The children receive the
 * incoming request unchanged along with the shared workflow context. The wrapper's result becomes
 * this step's result, and an exception becomes code -1 with its message.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Verification
{
    public class PreVerificationActivity : SmActivity
    {
        public PreVerificationActivity()
        {
            Name = "Preparing for Verification";
            ContinueOnError = true;
            Activities.Add(new DiscoverSecondarySnapshotActivity());
            Activities.Add(new GetCloneHostInfoActivity());
            Activities.Add(new PrepareForCloning());
            Activities.Add(new CloneStorageAndVirtualResource());
            Activities.Add(new FileSystemClone());
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("[Verification] PreVerificationActivity Begin");
            Result = new SMResult();
            try
            {
                var cloneActivities = new SmJobActivity(Activities);
                // Unlike the post-verification cleanup, no new request is built here: the original
                // request goes straight to the children.
                Result = cloneActivities.Execute(workflowContext, request);                
            }
            catch (Exception ex)
            {
                Result.Set(-1, ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("[Verification] PreVerificationActivity Done");
            }
            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
