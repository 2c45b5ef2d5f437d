/*
 * Verifies a SQL backup by calling the SQL plugin's VerifyBackup against a clone made earlier in
 * the workflow. Execute takes the first entry of CloneResources and sets it as the only clone on
 * the incoming verify request. It records the host plugin interaction, calls SqlProtectionService
 * VerifyBackup, and stores the returned Backups under SQLVerificationResults, which
 * RegisterVerifyResultActivity reads. IsVerificationAfterBackupEnabled is a static check that
 * reads VerificationAfterBackup from a policy's first SQL app policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Verification
{
    class SqlVerificationActivity : SmActivity
    {
        public SqlVerificationActivity()
        {
            Name = "SMSQL Backup Verification";
            ContinueOnError = true;
            SmActivityPluginCode = SmPluginCode.SMSQL;
        }

        public static bool IsVerificationAfterBackupEnabled(SmPolicy policy)
        {
            bool bVerify = false;

            // A null policy, a null or empty AppPolicies list, or a list with no SmSqlPolicy all
            // return false.
            if (policy == null || policy.AppPolicies == null || !policy.AppPolicies.Any())
            {
                return bVerify;
            }

            // When several SQL app policies are present, only the first one decides.
            var sqlPolicy = policy.AppPolicies.OfType<SmSqlPolicy>().FirstOrDefault();
            if (sqlPolicy == null)
            {
                return bVerify;
            }

            bVerify = sqlPolicy.VerificationAfterBackup;

            return bVerify;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("[Verification] SqlVerificationActivity started...");
            Result = new SMResult();

            try
            {
                //1. Get the clone information. This was sured up during clone operation.
                //2. Remove other objects from clone.
                //3. Call Verify Backup service in SMSQL.
                var cloneList = workflowContext.Get<List<SmClone>>("CloneResources");
                // First throws on an empty list, so at least one clone must exist. Any further
                // clones are not sent to the plugin.
                var clone = cloneList.First();
                // The as cast gives null for any other request type. The next line then throws,
                // and the catch reports the error.
                var verifyRequest = request as SmVerifyBackupRequest;
                verifyRequest.Clones = new List<SmClone>();
                verifyRequest.Clones.Add(clone);

                // The host plugin interaction is recorded synchronously, before the plugin is
                // called.
                UpdateJobStatusHelper.RegisterHostPluginInteraction(request, SmActivityPluginCode, UpdateStatusMode.UpdateSync);
                var response = RestAdapter.InvokeUrl<SmVerifyBackupRequest, SmVerifyBackupResponse>(
                    verifyRequest, SmPluginCode.SMSQL,
                    "SqlProtectionService", "VerifyBackup");

                if (response == null)
                {
                    var msg = String.Format("SQL Server Backup verification failed, Response: {0}", response);
                    Result.Set(-1, msg);
                    LogUtility.WriteLog("[Verification] " + msg);
                    return Result;
                }

                // A plugin error always sets code -1. If the plugin still returned backups,
                // execution falls through and stores them, so per-backup results can be registered
                // even when verification failed.
                if (response.Result._errorCode != 0)
                {
                    Result.Set(-1, response.Result._message);
                    LogUtility.WriteLog("[Verification] SQL Server Backup verification failed, error from plugin: "
                        + response.Result._message);
                    if (response.Backups == null || !response.Backups.Any())
                    {
                        LogUtility.WriteLog("[Verification] Backup verificaiton failed, no backup returned from SQL plugin.");
                        return Result;
                    }
                }
                
                // Reached on success, or on a plugin error that still carried backups.
                workflowContext.Set("SQLVerificationResults", response.Backups);
            }
            catch (Exception ex)
            {
                // An exception skips storing results, so SQLVerificationResults is not set by this
                // step.
                Result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "[Verification] SqlVerificationActivity failed: " + ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("[Verification] SqlVerificationActivity End");
            }
            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
