/*
 * Restores the repository database from the backup metadata already on the request by running a
 * nested SmRestoreWorkflow. Execute builds an SMSQL recovery request for "<instance>\<database>",
 * initializes and executes the workflow, and copies the workflow's error code and message into
 * Result. Job-status updates are suppressed through a static flag while the restore runs, and the
 * flag is reset in finally.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrCoreService.Workflows.Common.Restore;
using SnapMgrHelper;

namespace SnapMgrCoreService.RepositoryManagement.Activities
{
    internal class RestoreRepositoryBackupActivity : SmActivity
    {
        public RestoreRepositoryBackupActivity()
        {
            Name = "Restore Repository Backup";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("RestoreRepositoryBackupActivity Started");
            Result = new SMResult();

            try
            {
                var recoveryRepositoryRequest = request as SmRecoveryRepositoryRequest;
                if (recoveryRepositoryRequest == null)
                {
                    throw new Exception("Invalid request");
                }

                var recoveryRequest = GenerateRecoveryRequest(recoveryRepositoryRequest);
                // SkipUpdate is static, so it affects every reader in the process while set. The
                // finally block clears it even when the restore throws.
                SmUpdateJobStatusRequestExtension.SkipUpdate = true;

                var restoreWorkflow = new SmRestoreWorkflow();

                restoreWorkflow.Initialize(recoveryRequest);
                restoreWorkflow.Execute(recoveryRequest);

                // The nested workflow reports failure through Error rather than by throwing, so
                // its code and message are copied as they are.
                Result._errorCode = restoreWorkflow.Error._errorCode;
                Result._message = restoreWorkflow.Error._message;
            }
            catch (Exception ex)
            {
                Result.Set(-1, ex.Message);
                LogUtility.WriteLog(string.Format("RestoreRepositoryBackupActivity failed: {0}", ex.Message));

            }
            finally
            {
                // Re-enable job status updates
                SmUpdateJobStatusRequestExtension.SkipUpdate = false;

                LogUtility.WriteLog("RestoreRepositoryBackupActivity End");
            }

            return Result;
        }

        /// <summary>
        /// Throws if SnapCenterDb is not an SmSqlDb. For example, SQLInstance "SQL01\INST" and Name
        /// "SnapCenter" give the object id "SQL01\INST\SnapCenter". The restore uses the
        /// operational recovery model, restores while the database is online, and applies all logs.
        /// </summary>
        private SmRecoveryRequest GenerateRecoveryRequest(SmRecoveryRepositoryRequest request)
        {
            var smSqlDb = request.SnapCenterDb as SmSqlDb;
            if (smSqlDb == null)
            {
                throw new Exception("Invalid request");
            }

            var smObjectId = String.Format("{0}\\{1}", smSqlDb.SQLInstance, smSqlDb.Name);
            var recoveryRequest = new SmRecoveryRequest
            {
                PluginCode = SmPluginCode.SMSQL,
                AppObject = new SmObject
                {
                    Id = smObjectId
                },
                BackupInfo = request.BackupInfo,
                HostEx = { HostName = request.HostEx.HostName },
                Configuration = new SmSqlRestoreConfiguration
                {
                    RecoveryModel = SmSqlRecoveryModel.Operational,
                    RestoreWhenOnline = true,
                    LogRestoreType = SmSqlLogRestoreType.All,
                }
            };

            recoveryRequest.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMSQL });
            // true.ToString() stores the string "True" under "IS_SC_PG".
            recoveryRequest.Context["IS_SC_PG"] = true.ToString();
            return recoveryRequest;
        }
    }
}
