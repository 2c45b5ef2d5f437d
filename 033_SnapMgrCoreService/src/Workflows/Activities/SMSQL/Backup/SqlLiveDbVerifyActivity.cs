/*
 * Runs a live-database DBCC CHECKDB on the grouped resources of a backup by calling the SQL
 * plug-in's VerifyLiveDatabase operation on the local host. Execute builds the verify request from
 * the backup request and sends the GroupedResources list from the workflow context. Per-resource
 * outcomes are written onto the resources in that list. The activity's own result fails only on an
 * exception.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    public class SqlLiveDbVerifyActivity : SmActivity
    {
        public SqlLiveDbVerifyActivity()
        {
            Name = "Live Database DBCC Checkdb";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("SqlLiveDbVerifyActivity Started");
            Result = new SMResult();

            try
            {
                // The direct cast throws InvalidCastException for a non-backup request. Like a
                // missing GroupedResources list, that ends in the catch.
                var backupRequest = (SmCreateBackupRequest)request;
                var sqlReq = new SmVerifyResourcesRequest()
                {
                    Policy = backupRequest.Policy,
                    Job = new SmJob() { Id = request.Job.Id },
                    ProtectionGroup = backupRequest.ProtectionGroup,
                    UserOperationContext = request.UserOperationContext
                };

                var resources = workflowContext.Get<List<SmObjectOperationResult>>("GroupedResources");
                sqlReq.Resources.AddRange(resources);
                var response = RestAdapter.InvokeUrl<SmVerifyResourcesRequest, SmVerifyResourcesResponse>(sqlReq, SmPluginCode.SMSQL, "SqlManagementService", "VerifyLiveDatabase", "http", "localhost", false, true);

                // A missing or empty reply marks every resource failed. Resources that had already
                // failed get the text appended to their message, and the rest are set to -1 with
                // it.
                if (response == null || response.LiveVerifyResults == null || !response.LiveVerifyResults.Any())
                {
                    resources.ForEach(item =>
                    {
                        if (item.Result.Failed())
                        {
                            item.Result._message += "Live database DBCC checkdb failed, Unknown reason.";
                        }
                        else
                            item.Result.Set(-1, "Live database DBCC checkdb failed, Unknown reason.");
                    });
                }
                else
                {
                    // Otherwise the service's live verify results are handed to CopyResults for
                    // the grouped resources.
                    resources.CopyResults(response.LiveVerifyResults);
                }
            }
            catch (Exception e)
            {
                Result = e.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("SqlLiveDbVerifyActivity Done");
            }
            return Result;            
        }

        public static bool IsLiveDBCCEnabled(SmSqlPolicy policy, bool bBefore)
        {
            // Picks the policy flag for the requested phase. bBefore true returns
            // RunLiveDBCCBefore, and false returns RunLiveDBCCAfter.
            return bBefore ? policy.RunLiveDBCCBefore : policy.RunLiveDBCCAfter;
        }
    }
}
