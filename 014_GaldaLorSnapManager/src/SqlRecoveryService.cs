/*
 * Carries out the SQL recovery operations around a restore job. PreRestore, PostRestore and
 * ValidateRestore delegate to a RestoreManager inside one job-log pattern: job id or -1, set the
 * log context, catch exceptions into an error result with code -1, and close the job file in
 * finally. PostRestore uses the RestoreManager stored in the job's context when one exists and a
 * new one otherwise, and PostRestoreCleanup removes the running Restore job. Restore,
 * RecoverAppObject, SimulateRecovery and RestoreFile throw NotSupportedException.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using GaldaLor.SnapManager.Restore;

namespace GaldaLor.SnapManager
{
    [Serializable]
    public class SqlRecoveryService : SqlServiceBase,
        ISmRecoveryService
    {

        public SmPreRestoreResponse PreRestore(SmPreRestoreRequest request)
        {
            long jobId = request.Job != null ? request.Job.Id : -1;
            SmPreRestoreResponse response = new SmPreRestoreResponse();

            try
            {
                SnapMgrContracts.LogUtility.SetJobContext(jobId);
                LogUtility.WriteLog(eLogLevel.Info, "PreRestore start");
                RestoreManager restoreObj = new RestoreManager();
                // The response is replaced by the manager's result; if PreRestore throws, the
                // error goes into the response created above instead.
                response = restoreObj.PreRestore(request);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                // The raw exception message is returned, unlike ValidateRestore, which uses a
                // fixed text.
                SmSqlHelper.ReturnErrorResult(response.Result, ex.Message, -1);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "PreRestore Done");
                SnapMgrContracts.LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        public SmPostRestoreResponse PostRestore(SmPostRestoreRequest request)
        {
            long jobId = request.Job != null ? request.Job.Id : -1;
            SmPostRestoreResponse response = new SmPostRestoreResponse();
            try
            {
                SnapMgrContracts.LogUtility.SetJobContext(jobId);
                SnapMgrContracts.LogUtility.WriteLog(eLogLevel.Info, "PostRestore start");
                // With no job the lookup is skipped, and a job with no RESTOREMANAGER entry falls
                // back to a new RestoreManager; the direct cast throws if the entry holds another
                // type, which the catch turns into an error result.
                SmSqlRequest sqlRequest = request.Job != null ? SmSqlJobManager.Instance.GetSmSqlJob(request.Job.Id) : null;
                RestoreManager restoreObj = (sqlRequest != null && sqlRequest.SmSqlContext.ContainsKey(SmSqlHelper.RESTOREMANAGER)) ?
                    (RestoreManager)sqlRequest.SmSqlContext[SmSqlHelper.RESTOREMANAGER] : new RestoreManager();

                response = restoreObj.PostRestore(request);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, ex.Message, -1);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "PostRestore Done");
                SnapMgrContracts.LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        public SmRecoveryResponse RecoverAppObject(SmRecoveryRequest request)
        {
            // These unsupported operations throw straight to the caller rather than returning an
            // error result.
            throw new NotSupportedException();
        }

        public SmRestoreResponse Restore(SmRestoreRequest request)
        {
            throw new NotSupportedException();
        }

        public SmSimulateRecoveryResponse SimulateRecovery(SmSimulateRecoveryRequest request)
        {
            throw new NotSupportedException();
        }
        public SmRestoreFileResponse RestoreFile(SmRestoreFileRequest request)
        {
            throw new NotSupportedException();
        }


        public SmValidateRestoreResponse ValidateRestore(SmValidateRestoreRequest request)
        {
            long jobId = request.Job != null ? request.Job.Id : -1;
            SmValidateRestoreResponse response = new SmValidateRestoreResponse();
            try
            {
                SnapMgrContracts.LogUtility.SetJobContext(jobId);
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Validating Restore...");
                // ValidateRestoreJob is handed the response to fill, unlike PreRestore and
                // PostRestore, which replace it with the manager's return value.
                RestoreManager validateRestore = new RestoreManager();
                validateRestore.ValidateRestoreJob(request, response);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                SmSqlHelper.ReturnErrorResult(response.Result, "ValidateRestore failed to execute", -1);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(eLogLevel.Info, "ValidateRestore Done");
                SnapMgrContracts.LogUtility.CloseJobFile(jobId);
            }

            return response;
        }

        public SmPostRestoreCleanupResponse PostRestoreCleanup(SmPostRestoreCleanupRequest request)
        {
            SmPostRestoreCleanupResponse response = new SmPostRestoreCleanupResponse();
            // Cleanup only removes the running job under the "Restore" label, the counterpart of
            // PostBackup and PostVerification in the protection service.
            SmSqlJobManager.RemoveRunningJob(request, response, "Restore");

            return response;
        }
    }
}
