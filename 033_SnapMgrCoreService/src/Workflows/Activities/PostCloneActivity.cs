/*
 * Asks the local SQL plugin's PostClone service to clean up after a clone for the current job. On
 * success it records a true flag in the workflow context under this activity's full type name.
 * Failures only set a -1 result, and the constructor marks the activity ContinueOnError.
 */
using System;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SMCoreContracts;
using SnapMgrCoreService.Workflows;

namespace SnapMgrCoreService.Workflows.Activities
{
    public class PostCloneActivity : SmActivity
    {
        public PostCloneActivity()
        {
            Name = "Application Clone Cleanup";
            ContinueOnError = true;
        }
        
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("PostCloneActivity Begin");
            Result = new SMResult();
            try
            {
                SmPostCloneRequest smPostCloneRequest = new SmPostCloneRequest();
                // A request without a job throws here and ends in the catch with a -1 result.
                smPostCloneRequest.Job.Id = request.Job.Id;
                // Call POST method on Sql Plugin to cleanup after clonning
                RestAdapter.InvokeUrl<SmPostCloneRequest, SmPostCloneResponse>(smPostCloneRequest, 
                    SmPluginCode.SMSQL, "SqlManagementService", "PostClone", "http", "localhost", false, true);
                
                // Type.ToString gives the namespace-qualified name, so the key is
                // "SnapMgrCoreService.Workflows.Activities.PostCloneActivity".
                workflowContext.Set(GetType().ToString(), true);
            }
            catch (Exception e)
            {
                    Result.Set(-1, e.Message);
            }
            finally
            {
                LogUtility.WriteLog("PostCloneActivity Done");
            }

            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
