/*
 * Registers the resources that failed earlier in a backup workflow as a backup record. Execute
 * reads the failed resources from the workflow context and builds a primary backup entry from the
 * backup request's job, policy, name and group. It stores that entry under GET_METADATA and then
 * runs RegisterMetadataActivity directly with the same context and request. The result of that
 * activity becomes this activity's result.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreResource;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Metadata = SnapMgrCoreService.Workflows.Common.Backup;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    public class RegisterNonSelectableResourcesActivity : SmActivity
    {
        public RegisterNonSelectableResourcesActivity()
        {
            Name = "Registering invalid databases";
            ContinueOnError = true;
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            Result = new SMResult();

            try
            {
                // A missing FailedResources entry, or a request that is not a backup request, ends
                // the activity early with a default, non-failed result.
                var invalidResources = workflowContext.Get<List<SmObjectOperationResult>>("FailedResources");

                if (invalidResources == null)
                {
                    return Result;
                }

                var createBackupRequest = request as SmCreateBackupRequest;

                if (createBackupRequest == null)
                {
                    return Result;
                }

                var backupInfo = new SmBackupInfo();

                backupInfo.PrimaryBackup = new SmBackup();
                // Start and end times are both taken at build time, by separate DateTime.Now
                // calls.
                backupInfo.PrimaryBackup.BackupTime = DateTime.Now;
                // A null Job, Policy or ProtectionGroup on the request throws in this block, and
                // the catch converts it with ToResult.
                backupInfo.PrimaryBackup.JobId = createBackupRequest.Job.Id;
                // Only the first SQL policy among the app policies supplies the backup type. With
                // none, BackupType is left as constructed.
                var sqlPolicy = createBackupRequest.Policy.AppPolicies.OfType<SmSqlPolicy>().FirstOrDefault();
                if (sqlPolicy != null)
                {
                    backupInfo.PrimaryBackup.BackupType = sqlPolicy.SmSqlBackupType.ToString();
                }
                backupInfo.PrimaryBackup.Endtime = DateTime.Now;
                backupInfo.PrimaryBackup.BackupName = createBackupRequest.BackupName;
                backupInfo.PrimaryBackup.PolicyName = createBackupRequest.Policy.Name;
                backupInfo.PrimaryBackup.ProtectionGroupName = createBackupRequest.ProtectionGroup.Name;
                // Each failed resource becomes one component that carries its target object and
                // its existing result.
                backupInfo.PrimaryBackup.BackupComponents.AddRange(invalidResources
                    .Select(item => new SmBackupComponentInfo() { Result = item.Result, ComponentObject = item.Target }));

                workflowContext.Set("GET_METADATA", backupInfo);

                var registerMetadataActivity = new Metadata.RegisterMetadataActivity();
                Result = registerMetadataActivity.Execute(workflowContext, request);

                // Even when registration succeeds, a NoSelectableResources flag in the context
                // changes the result to the storage footprint failure message with code -1.
                if (workflowContext.Contains("NoSelectableResources"))
                {
                    Result.Update(SnapMgrResourceAccessor.GetString("STORAGEFOOTPRINT_FAILED"), -1);
                }
            }
            catch (Exception e)
            {
                Result = e.ToResult("Execute");
            }
            finally
            {
                LogUtility.WriteLog("RegisterNonSelectableResourcesActivity Done");
            }
            return Result;
        }
    }
}
