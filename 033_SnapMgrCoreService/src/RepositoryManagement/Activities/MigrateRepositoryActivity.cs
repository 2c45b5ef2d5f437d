/*
 * Performs the actual migration by sending the protect-repository request to the SMSQL plugin's
 * "SqlManagementService" operation "MigrateRepositoryDataBase" over http on localhost. The
 * plugin's SMResult becomes this activity's result. A wrong request type or an exception becomes
 * error -1.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.RepositoryManagement.Activities
{
    public class MigrateRepositoryActivity : SmActivity
    {
        public MigrateRepositoryActivity()
        {
            Name = "Migrate Repository";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("MigrateRepositoryActivity Started");
            Result = new SMResult();

            try
            {
                var smProtectRepositoryRequest = request as SmProtectRepositoryRequest;
                if (smProtectRepositoryRequest == null)
                {
                    throw new Exception("Invalid request");
                }

                Workflows.Common.SmWorkflowHelper.GetEndPointURL(workflowContext, request, SmActivityPluginCode);
                // The plugin's result replaces Result entirely, so its code and message are what
                // the workflow sees.
                Result = RestAdapter.InvokeUrl<SmProtectRepositoryRequest, SMResult>(smProtectRepositoryRequest, SmPluginCode.SMSQL, "SqlManagementService", "MigrateRepositoryDataBase", "http", "localhost");
                // A failed plugin call is logged and returned unchanged, and the finally block
                // still logs the end.
                if (Result.Failed())
                {
                    LogUtility.WriteLog("MigrateRepositoryActivity failed: " + Result._message);
                    return Result;
                }
            }
            catch (Exception ex)
            {
                Result.Set(-1, ex.Message);
                LogUtility.WriteLog("MigrateRepositoryActivity failed: " + ex.Message);
            }
            finally { LogUtility.WriteLog("MigrateRepositoryActivity End"); }
            return Result;
        }
    }
}
