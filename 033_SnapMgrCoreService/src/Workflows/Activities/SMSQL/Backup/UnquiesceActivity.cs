/*
 * Asks the SQL plugin's management service to unquiesce the resources grouped earlier in a backup
 * workflow, and records an outcome for each one. Execute builds the request from the backup
 * request and the "GroupedResources" list in the workflow context. It calls UnQuiesce over REST,
 * writes the outcomes back onto those same resource objects, and sets the activity's Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapMgrContracts.Workflow;
using SMCoreContracts;
using SnapMgrCoreService.Workflows;
using SnapMgrContracts;
using SnapMgrHelper;
 

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    public class UnquiesceActivity:SmActivity
    {
        public UnquiesceActivity()
        {
            Name = "Unquiesce";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("UnquiesceActivity Started");

            Result = new SMResult();

            try
            {
                // The cast throws InvalidCastException for any other request type, and the catch
                // below turns that into the returned Result.
                SmCreateBackupRequest createBackupRequest = (SmCreateBackupRequest)request;

                SmUnQuiesceRequest unquiesceRequest = new SmUnQuiesceRequest
                {
                    Policy = createBackupRequest.Policy,
                    Job = new SmJob { Id = request.Job.Id },
                    ProtectionGroup = createBackupRequest.ProtectionGroup,
                    UserOperationContext = request.UserOperationContext
                };
                // Only each resource's Target is copied into the request, so earlier results on
                // the shared list are not sent. A null list makes Select throw, which also ends in
                // the catch.
                List<SMCoreContracts.SmObjectOperationResult> sqlResource = workflowContext.Get<List<SMCoreContracts.SmObjectOperationResult>>("GroupedResources");
                unquiesceRequest.Resources.AddRange(sqlResource.Select(item => new SMCoreContracts.SmObjectOperationResult { Target = item.Target }));

                SmUnQuiesceResponse unquiesceResponse = SnapMgrHelper.RestAdapter.InvokeUrl<SmUnQuiesceRequest, SmUnQuiesceResponse>(unquiesceRequest, SmPluginCode.SMSQL, "SqlManagementService", "UnQuiesce");

                // A null response or an empty result list is treated as a failure of every grouped
                // resource, because there is nothing to copy back.
                if (unquiesceResponse == null || unquiesceResponse.UnquiesceResults == null || !unquiesceResponse.UnquiesceResults.Any())
                {
                    Result.Set(-1, "Unquiesce failed, Unknown reason.");

                    sqlResource.ForEach(item =>
                    {
                        // A resource that already failed keeps its code and has the text appended
                        // to its message. The others are set to -1 with the text.
                        if (item.Result.Failed())
                        {
                            item.Result._message += "Unquiesce failed, Unknown reason.";
                        }
                        else
                        {
                            item.Result.Set(-1, "Unquiesce failed, Unknown reason.");
                        }
                    });
                }
                else
                {
                    Result = sqlResource.CopyResults(unquiesceResponse.UnquiesceResults);
                }

            }
            catch (Exception e)
            {
                // Result is replaced by the handler's conversion of the exception, tagged with
                // this activity's name.
                Result = SmExceptionHandler.ToResult(e, Name);
            }
            finally
            {
                LogUtility.WriteLog("UnquiesceActivity Done");
            }

            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
