/*
 * Removes log backups that a UTM retention filter selects, as a step that runs after a log backup.
 * Execute reads the IsLogBackup flag and the GroupedResources list from the workflow context. It
 * asks the server's BackupService GetBackups for this policy's backups of each resource that did
 * not fail, with UtmRetention set in the filter. It then deletes the returned backups, first
 * through the SQL plugin's DeleteBackups and then from the server's metadata through DeleteBackup.
 * A failed plugin delete returns before the metadata delete runs. IsUtmRetentionEnabled is a
 * separate static check on a policy.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    public class SqlUtmRetention : SmActivity
    {
        public SqlUtmRetention()
        {
            Name = "UTM Retention";
            ContinueOnError = true;
        }

        /// <summary>
        /// Full-backup policies always return false. For other policies a null UtmType becomes the
        /// enum's zero value before it is compared with None.
        /// </summary>
        public static bool IsUtmRetentionEnabled(SmSqlPolicy policy)
        {
            if (policy.SmSqlBackupType == SmSqlBackupType.FullBackup) return false;
            return (policy.UtmType.GetValueOrDefault() != SmSqlUtmType.None);
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("SqlUtmRetention Begin");
            Result = new SMResult();
            try
            {
                // For anything other than a log backup, the freshly created Result is returned and
                // no service is called.
                if (!workflowContext.Get<bool>("IsLogBackup")) return Result;

                // The direct cast requires a create-backup request. Any other request type throws
                // InvalidCastException, which the catch below turns into the result.
                var smCreateBackupRequest = (SmCreateBackupRequest)request;

                var getBackupRequest = new SmGetBackupRequest();
                getBackupRequest.Job.Id = request.Job.Id;
                getBackupRequest.UserOperationContext = request.UserOperationContext;
                getBackupRequest.Backup = new SmBackup
                {
                    PolicyName = smCreateBackupRequest.Policy.Name
                };
                // The lookup goes to the server address in the SMSServerURL app setting, not to a
                // host plugin.
                getBackupRequest.TargetServerUrl = System.Configuration.ConfigurationManager.AppSettings["SMSServerURL"];
                getBackupRequest.BackupFilter = new SmSqlBackupFilter()
                {
                    UtmRetention = true
                };
                List<SmObjectOperationResult> resources = workflowContext.Get<List<SmObjectOperationResult>>("GroupedResources");
                // A resource is skipped only when its Result exists and reports failure, so a null
                // Result counts as not failed. If every resource failed, the request goes out with
                // no components.
                resources.ForEach(resource =>
                {
                    if ((resource.Result != null) && (resource.Result.Failed())) return;
                    getBackupRequest.Backup.BackupComponents.Add(new SmSqlBackupComponentInfo
                    {
                        ComponentObject = new SmObject
                        {
                            Id = resource.Target.Id,
                        }
                    });
                });
                var getBackupResponse = SmsRestHelper.Post<SmGetBackupRequest, SmGetBackupResponse>(getBackupRequest,
                    "BackupService.svc", "GetBackups");
                LogUtility.WriteLog("SqlUtmRetention - Get backups returned");
                // A null response or a null Backups list is an error. An empty list is not: it
                // only means there is nothing to delete.
                if ((getBackupResponse == null) || (getBackupResponse.Backups == null))
                {
                    Result.Set(-1, "Invalid backup response");
                    return Result;
                }
                if (!getBackupResponse.Backups.Any())
                {
                    LogUtility.WriteLog("SqlUtmRetention - Unable to find any log backups");
                    return Result;
                }

                // The backups are passed on exactly as the server returned them. The same request
                // object is reused for the metadata delete further down.
                var deleteBackupRequest = new SmDeleteBackupsRequest
                {
                    Backups = getBackupResponse.Backups,
                    Job = new SmJob
                    {
                        Id = smCreateBackupRequest.Job.Id
                    },
                    UserOperationContext = request.UserOperationContext
                };

                var deleteBackupResponse = RestAdapter.InvokeUrl<SmDeleteBackupsRequest, SmDeleteBackupsResponse>(
                    deleteBackupRequest, SmPluginCode.SMSQL, "SqlProtectionService", "DeleteBackups");
                // Only an explicit failed Result stops the step. A null response or a null Result
                // is treated as success and moves on to the metadata delete.
                if ((deleteBackupResponse != null) && (deleteBackupResponse.Result != null) &&
                    (deleteBackupResponse.Result.Failed()))
                {
                    Result.Set(-1, deleteBackupResponse.Result._message);
                    return Result;
                }

                //Now delete the backup from the meta data DB.
                deleteBackupRequest.PluginCode = SmPluginCode.SMSQL;
                // Before the second call, the request gains the SMSQL plugin code and a policy
                // whose single app policy is a SQL policy with backup type FullBackup.
                deleteBackupRequest.Policy = new SmPolicy
                {
                    AppPolicies = new List<SmAppPolicy>
                    {
                        new SmSqlPolicy
                        {
                            SmSqlBackupType = SmSqlBackupType.FullBackup
                        }
                    }
                };
                deleteBackupResponse = SmsRestHelper.Post<SmDeleteBackupsRequest, SmDeleteBackupsResponse>(deleteBackupRequest,
                    "BackupService.svc", "DeleteBackup");
                if ((deleteBackupResponse != null) && (deleteBackupResponse.Result != null) &&
                    (deleteBackupResponse.Result.Failed()))
                {
                    Result.Set(-1, deleteBackupResponse.Result._message);
                    return Result;
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces Result with one built from the exception, including a bad
                // cast or a null value from the context.
                Result = ex.ToResult("Execute");
            }
            finally
            {
                // Runs on every exit path, including the early returns.
                LogUtility.WriteLog("SqlUtmRetention Done");
            }
            return Result;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
