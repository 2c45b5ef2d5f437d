/*
 * Backup create and verify queue the request on HostManagementService.JobManager under a logging
 * context for that job, and close the job's log file in a finally block. Delete and rename hand
 * off to RepositoryManagementController only when the request Context has an IS_SC_PG entry;
 * otherwise they return an empty response.
 */
using SMCoreContracts;
using SnapMgrCoreService.RepositoryManagement;
using SnapMgrContracts;
using SnapMgrHelper;
using System;
using System.Linq;

namespace SnapMgrCoreService
{
    /// <summary>
    /// Implements the backup protection operations
    /// </summary>
    public partial class ProtectionService : SmServiceProvider, ISmProtectionService, ISmServiceProvider
    {
        public SmCreateBackupResponse CreateBackup(SmCreateBackupRequest request)
        {
            // The response echoes the request's Job, so a caller can match it to the queued job.
            SmCreateBackupResponse result = new SmCreateBackupResponse() { Job = request != null ? request.Job : null };
            // A value of -1 stands in when the request or its Job is null. It is still used for
            // the log context and for closing the log file.
            long uJobId = (request != null && request.Job != null) ? request.Job.Id : -1;
            try
            {
                LogUtility.SetJobContext(uJobId);
                LogUtility.WriteLog(eLogLevel.Info, "Creating backup for job {0}", uJobId);
                HostManagementService.JobManager.AddJob(request);
            }
            catch (Exception ex)
            {
                // A failure to queue the job is reported as code -1 with the exception message,
                // not thrown to the caller.
                result.Result.Set(-1, ex.Message);
            }
            finally
            {
                // The job log file is closed whether or not AddJob throws.
                LogUtility.CloseJobFile(uJobId);
            }

            return result;
        }

        public SmDeleteBackupsResponse DeleteBackups(SmDeleteBackupsRequest request)
        {
            SmDeleteBackupsResponse result = new SmDeleteBackupsResponse();

            // A null or empty backup list returns an empty response without contacting the
            // repository.
            if (request.Backups == null || !request.Backups.Any())
            {
                return result;
            }

            // Only the presence of the IS_SC_PG entry matters here, not its value.
            if (request.Context["IS_SC_PG"] != null)
            {
                return RepositoryManagementController.DeleteRepositoryBackups(request);
            }

            return result;
        }

        public SmUpdateBackupResponse UpdateBackup(SmUpdateBackupRequest request)
        {
            SmUpdateBackupResponse result = new SmUpdateBackupResponse();

            // Nothing is done when either name is blank or when the names match ignoring case
            // under the current culture, for example renaming "Daily" to "daily".
            if (string.IsNullOrWhiteSpace(request.Backup.BackupName) || string.IsNullOrWhiteSpace(request.NewBackupName) ||
                 request.Backup.BackupName.Equals(request.NewBackupName, StringComparison.CurrentCultureIgnoreCase))
            {
                return result;
            }

            // A rename needs both the IS_SC_PG marker and RenameSnapShot set to true.
            if (request.Context["IS_SC_PG"] != null && request.RenameSnapShot)
            {
                return RepositoryManagementController.RenameRepositoryBackup(request);
            }

            return result;
        }

        public SmVerifyBackupResponse VerifyBackup(SmVerifyBackupRequest request)
        {
            // Follows the CreateBackup pattern: job-scoped logging, queuing on the job manager, a
            // -1 result code with the message on failure, and the log file closed in finally.
            SmVerifyBackupResponse result = new SmVerifyBackupResponse() { Job = request.Job };
            long uJobId = request.Job.Id;
            try
            {
                LogUtility.SetJobContext(uJobId);
                LogUtility.WriteLog(eLogLevel.Info, "Verifying backup for job {0}", uJobId);
                HostManagementService.JobManager.AddJob(request);
            }
            catch (Exception ex)
            {
                result.Result.Set(-1, ex.Message);
            }
            finally
            {
                LogUtility.CloseJobFile(uJobId);
            }

            return result;
        }
    }
}
