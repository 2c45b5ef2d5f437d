/*
 * Quiesces the databases of the current group by calling the local SQL plugin's Quiesce endpoint
 * with the "GroupedResources" context entry set by GroupingActivity, plus the request's host,
 * policy, context, protection group and job id. The per-resource results are written back onto
 * those grouped resources, where GetBackupMetadataActivity later copies them into backup
 * components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    public class QuiesceActivity : SmActivity
    {
        public QuiesceActivity()
        {
            Name = "Quiesce";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("QuiesceActivity Begin");

            Result = new SMResult();
            try
            {
                var createBackupRequest = (SmCreateBackupRequest)request;

                var groupedResources = workflowContext.Get<List<SmObjectOperationResult>>("GroupedResources");

                SmQuiesceRequest req = new SmQuiesceRequest()
                    {
                        HostEx = request.HostEx,
                        Policy = createBackupRequest.Policy,
                        Context = createBackupRequest.Context,
                        ProtectionGroup = createBackupRequest.ProtectionGroup,
                        Job = new SmJob() { Id = createBackupRequest.Job.Id },
                        UserOperationContext = request.UserOperationContext
                    };

                req.Resources.AddRange(groupedResources);

                var quiesceResponse = RestAdapter.InvokeUrl<SmQuiesceRequest, SmQuiesceResponse>(req, SmPluginCode.SMSQL, "SqlManagementService", "Quiesce", "http", "localhost", false, true);
                // A null response, a null result list and an empty list all count as failure, and
                // every grouped resource then gets the same -1 result.
                if (quiesceResponse == null || quiesceResponse.QuiesceResults == null || !quiesceResponse.QuiesceResults.Any())
                {
                    Result.Set(-1, "Quiesce failed, Unknown reason.");
                    groupedResources.ForEach(item => item.Result.Set(-1, "Quiesce failed, Unknown reason."));
                }
                else
                {
                    // merge the result of quiesce back to discoveredInstances
                    Result = groupedResources.CopyResults(quiesceResponse.QuiesceResults, new List<int> { 10004 });
                }

            }
            catch (Exception ex)
            {
                Result = ex.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("QuiesceActivity Done");
            }

            return Result;
        }

        /// <summary>
        /// Determines whether is snap center database backup request.
        /// </summary>
        /// <param name="request">The request.</param>
        public static bool IsSnapCenterDbBackup(SmCreateBackupRequest request)
        {
            // True only for an exact, case-sensitive match of the configuration type; a null
            // ProtectionGroup or Configuration throws NullReferenceException.
            return request.ProtectionGroup.Configuration.Type == "IS_SC_PG";
        }
    }
}
