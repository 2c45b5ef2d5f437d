/*
 * Carries out the backup side of SQL protection by delegating to log-backup, job and verification
 * managers. DeleteBackups, GetMetadata and VerifyBackup share one pattern: take the job id (or -1
 * when the request has no job), set the log job context, do the work in a try block that turns
 * exceptions into an error result, and close the job log file in finally. GetMetadata reads the
 * backup manager held in the SQL job's context dictionary, while PostBackup and PostVerification
 * remove the running job. CreateBackup and UpdateBackup throw NotSupportedException, and PreBackup
 * returns an empty response.
 */
using System;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using GaldaLor.SnapManager.Backup;
using SnapMgrHelper;
using GaldaLor.SnapManager.Verify;
using System.Data.OleDb;
using System.ServiceModel;



namespace GaldaLor.SnapManager
{
    [Serializable]
    public class SqlProtectionService : SqlServiceBase,
        ISmProtectionService
    {
        #region Backup
        public SmCreateBackupResponse CreateBackup(SmCreateBackupRequest request)
        {
            throw new NotSupportedException();
        }

        public SmDeleteBackupsResponse DeleteBackups(SmDeleteBackupsRequest request)
        {
            // The same jobId is passed to SetJobContext and CloseJobFile, so a request without a
            // job uses -1 for both.
            long jobId = request.Job != null ? request.Job.Id : -1;
            SmDeleteBackupsResponse response = new SmDeleteBackupsResponse();

            try
            {
                SnapMgrContracts.LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "DeleteBackups start");

                // Every backup is attempted even after one fails; a failure only marks the shared
                // result as an error, so the response shows that some deletion failed but not
                // which one.
                request.Backups.ForEach(backup =>
                {
                    if (LogBackupManager.DeleteLogbackups(backup).Failed())
                    {
                        SmSqlHelper.ReturnErrorResult(response.Result, "Failed to delete one or more log backups");
                    }
                });
            }
            catch (Exception ex)
            {
                // An exception here ends the loop, so the remaining backups are not attempted, and
                // the result gets a fixed message rather than the exception text.
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, "DeleteBackups failed to execute");
            }
            finally
            {
                // Runs on success and failure alike, so the job log file is always closed before
                // the response is returned.
                LogUtility.WriteLog(eLogLevel.Info, "DeleteBackups Done");
                SnapMgrContracts.LogUtility.CloseJobFile(jobId);
            }


            return response;
        }


        public SmGetMetadataResponse GetMetadata(SmGetMetadataRequest request)
        {
            long jobId = request.Job != null ? request.Job.Id : -1;
            SmGetMetadataResponse response = new SmGetMetadataResponse();

            response.Backup = new SmBackup();

            try
            {
                SnapMgrContracts.LogUtility.SetJobContext(jobId);

                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Info, "GetMetadata start");
                // Unlike jobId above, this reads request.Job.Id directly, so a request without a
                // job throws here and ends as an error result.
                SmSqlRequest sqlRequest = SmSqlJobManager.Instance.GetSmSqlJob(request.Job.Id);

                BackupManagerBase backupManager = null;
                if (sqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.BACKUPMANAGER))
                {
                    backupManager = sqlRequest.SmSqlContext[SmSqlHelper.BACKUPMANAGER] as BackupManagerBase;
                }

                // A supplied BackupName is stored under the backup-name key when the stored
                // manager is a FullBackupManager, otherwise under the log-snapshot key; with no
                // stored manager the check is false, so the log-snapshot key is chosen.
                if (request.Context.Context.Data.Exists(x => x.Key == "BackupName"))
                {
                    string var = backupManager is FullBackupManager ? SmSqlHelper.CMD_VAR_BACKUP_NAME : SmSqlHelper.CMD_VAR_SQL_LOGSNAPSHOT;
                    sqlRequest.SmSqlContext[var] = request.Context["BackupName"].Value;
                }

                // Without a stored manager the response goes back with an empty SmBackup and an
                // untouched result; the finally block still runs.
                if (backupManager == null)
                {
                    return response;
                }

                response.Backup.BackupComponents = backupManager.BackupList;
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, SmSqlHelper.GetExceptionMessage(ex));
            }
            finally
            {
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Info, "GetMetadata Done");
                SnapMgrContracts.LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        public SmPostBackupResponse PostBackup(SmPostBackupRequest request)
        {
            SmPostBackupResponse response = new SmPostBackupResponse();
            // PostBackup does no work of its own besides removing the running job under the
            // "Backup" label and returning whatever that call sets on the response.
            SmSqlJobManager.RemoveRunningJob(request as SmRequest, response as SmResponse, "Backup");

            return response;
        }

        public SmPreBackupResponse PreBackup(SmPreBackupRequest request)
        {
            // No preparation is needed before a backup, so the response is returned with its
            // default result.
            SmPreBackupResponse response = new SmPreBackupResponse();
            return response;
        }

        public SmVerifyBackupResponse VerifyBackup(SmVerifyBackupRequest request)
        {
            long jobId = request.Job != null ? request.Job.Id : -1;
            SmVerifyBackupResponse response = new SmVerifyBackupResponse();
            try
            {
                SnapMgrContracts.LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "VerifyBackup start");
                VerifyManager verifyObj = new VerifyManager(request);
                verifyObj.VerifyBackup(response);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                // Failure is reported with code -1 and the exception message after a fixed prefix.
                response.Result.Set(-1, String.Concat("Verification of Backup failed : ", SmSqlHelper.GetExceptionMessage(ex)));
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Info, "VerifyBackup Done");
                SnapMgrContracts.LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        public SmPostVerificationCleanupResponse PostVerification(SmPostVerificationCleanupRequest request)
        {
            SmPostVerificationCleanupResponse response = new SmPostVerificationCleanupResponse();
            // Same cleanup as PostBackup, using the "Verification" label.
            SmSqlJobManager.RemoveRunningJob(request, response, "Verification");

            return response;
        }

        public SmUpdateBackupResponse UpdateBackup(SmUpdateBackupRequest request)
        {
            throw new NotSupportedException();
        }

        #endregion Backup
    }
}
