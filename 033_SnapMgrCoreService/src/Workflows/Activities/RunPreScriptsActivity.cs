/*
 * Workflow step that runs pre-scripts through ScriptExecutionHandler, the same way as the
 * post-script activity. When the scripts fail, it does more before reporting: it rewrites the
 * message from the PRE_SCRIPT_FAILED resource, sets the error code to 108, and runs this
 * activity's child list plus a PostBackupActivity through an SmJobActivity. The post-backup run's
 * result is stored in Result. If that run failed, its result is returned in place of the script
 * error.
 */
using SMCoreContracts;
using System;
using SnapMgrHelper;
using SnapMgrContracts.Workflow;
using SnapManager;
using SnapManager.Log;
using SnapMgrContracts;
using SnapMgrCoreResource;
using SnapMgrCoreService.Workflows.Common.Backup;

namespace SnapMgrCoreService.Workflows.Activities
{
    public class RunPreScriptsActivity : SmActivity
    {
        public RunPreScriptsActivity()
        {
            Name = "Pre Scripts";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult res = new SMResult();
            try
            {
                LogUtility.WriteLog("RunPreScriptsActivity Started");
                ScriptExecutionHandler handler = new ScriptExecutionHandler();
                // Pre-script operation data comes from the workflow context, just as in the
                // post-script step.
                SmOperationData operationData = handler.InitializePreScriptOperationData(workflowContext);
                ScriptInfo scriptInfo = handler.InitializeScriptInfo(operationData, request.HostEx);
                SmRunScriptsResponse response = handler.Execute(scriptInfo, workflowContext);
                if (response != null && response.Result != null)
                {
                    res._errorCode = response.Result._errorCode;
                    res._message = response.Result._message;
                }
                if (res._errorCode != (int)ErrorCode.OK)
                {
                    string errMsg = String.Format(SnapMgrResourceAccessor.GetString("PRE_SCRIPT_FAILED"), (int)res._errorCode, res._message);
                    LogUtility.WriteLog(errMsg);
                    res._message = errMsg;
                    // The script's own error code is replaced by a fixed 108 after being written
                    // into the formatted message, so callers see 108 rather than the script's
                    // code.
                    res._errorCode = 108;
                    // Adds a PostBackupActivity to this activity's own child list and runs the
                    // whole list as a job, so post-backup work still happens after a failed
                    // pre-script.
                    this.Activities.Add(new PostBackupActivity());
                    var finaSmActivity = new SmJobActivity(Activities, null);
                    Result = finaSmActivity.Execute(workflowContext, request);
                    // A failed post-backup run takes priority. Otherwise the pre-script failure
                    // res, code 108, is returned.
                    if (Result.Failed()) return Result;                    

                    return res;
                }                
            }
            catch (Exception ex)
            {
                res = SmExceptionHandler.ToResult(ex, "Execute");
            }
            finally
            {
                LogUtility.WriteLog("RunPreScriptsActivity Done");                
            }
            return res ?? new SMResult();
        }
    }
}
