/*
 * Workflow step that runs post-scripts. ScriptExecutionHandler builds post-script operation data
 * from the workflow context, builds script info for the request's host, and executes the scripts.
 * The response's error code and message are copied into an SMResult. When the code is not OK, the
 * message is rewritten with the POST_SCRIPT_FAILED resource text. Exceptions become a result
 * through SmExceptionHandler.
 */
using SMCoreContracts;
using SnapManager;
using SnapManager.Log;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreResource;
using SnapMgrCoreService.Workflows.Common.Backup;
using SnapMgrHelper;
using System;

namespace SnapMgrCoreService.Workflows.Activities
{
    public class RunPostScriptsActivity : SmActivity
    {
        public RunPostScriptsActivity()
        {
            Name = "Post Scripts";
            // Marked to continue on error, unlike the pre-script activity, which leaves this
            // unset.
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult res = new SMResult();
            try
            {
                LogUtility.WriteLog("RunPostScriptsActivity Started");
                ScriptExecutionHandler handler = new ScriptExecutionHandler();
                SmOperationData operationData = handler.InitializePostScriptOperationData(workflowContext);
                ScriptInfo scriptInfo = handler.InitializeScriptInfo(operationData, request.HostEx);
                SmRunScriptsResponse response = handler.Execute(scriptInfo, workflowContext);
                // With no response or no result, res stays the freshly built SMResult.
                if (response != null && response.Result != null)
                {
                    res._errorCode = response.Result._errorCode;
                    res._message = response.Result._message;
                }
                if (res._errorCode != (int)ErrorCode.OK)
                {
                    // The resource string is formatted with the numeric code and the script's
                    // original message as its first two arguments. The script's error code is kept
                    // as it is.
                    string errMsg = String.Format(SnapMgrResourceAccessor.GetString("POST_SCRIPT_FAILED"), (int)res._errorCode, res._message);
                    LogUtility.WriteLog(errMsg);
                    res._message = errMsg;
                }
            }
            catch (Exception ex)
            {
                res = SmExceptionHandler.ToResult(ex, "Execute");
            }
            finally
            {
                LogUtility.WriteLog("RunPostScriptsActivity Done");
            }
            // Falls back to an empty result if the exception handler gave back null.
            return res ?? new SMResult();
        }
    }
}
