/*
 * Runs after clones are deleted: it passes the delete-clone request to the SnapDrive plug-in's
 * PostDeleteClone call on localhost and turns the outcome into an SMResult. The activity is marked
 * ContinueOnError. Execute catches every exception and reports it as a FAULT result instead of
 * throwing, and Cancel does nothing.
 */
namespace SnapMgrCoreService.Workflows.Activities
{
    using System;
    using SMCoreContracts;
    using SnapMgrContracts;
    using SnapMgrContracts.Workflow;
    using SnapMgrHelper;

    public class FileSystemPostCloneDelete : SmActivity
    {
        public FileSystemPostCloneDelete()
        {
            Name = "Post Clone Delete";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("FileSystemPostCloneDelete :: Begin");
                
                SmDeleteCloneRequest deleteCloneRequest = request as SmDeleteCloneRequest;

                // With no clones there is nothing to post-process, so the default result is
                // returned without calling the plug-in.
                if(deleteCloneRequest.clones == null || deleteCloneRequest.clones.Count == 0)
                {
                    LogUtility.WriteLog("No clones in input request...skipping call");
                    return result; //represent no clones were created
                }    
                
                SmDeleteCloneResponse response = RestAdapter.InvokeUrl<SmDeleteCloneRequest, SmDeleteCloneResponse>(
                    deleteCloneRequest, SmPluginCode.SDW, "SnapDrivePlugIn",
                    "PostDeleteClone", "http", "localhost", false, true);
                LogUtility.WriteLog("FileSystemPostCloneDelete :: End");

                // Only a nonzero error code from the plug-in is copied into the result; a null
                // response or a null Result leaves the default result.
                if (response != null && response.Result != null && response.Result._errorCode != 0)
                {
                    result.Set(response.Result._errorCode, response.Result._message);
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("FileSystemPostCloneDelete failed " + ex.Message);
                LogUtility.WriteLog("Trace: " + ex.StackTrace);
                result._errorCode = (int)eCommonStatus.FAULT;
                result._message = ex.Message;
            }
            finally
            {                
                LogUtility.WriteLog("FileSystemPostCloneDelete :: exit");
            }

            return result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            return new SMResult();
        }
    }
}
