using System;
using JobManager;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrCoreService.Workflows;
using SnapMgrCoreService.JobHandlers;

namespace SnapMgrCoreService
{
    /// <summary>
    /// This class provides an implementation of the ISmJobManagerConsumer.
    /// Job manager will execute jobs queued using this contract implementation
    /// </summary>
    public class SmJobManagerConsumer : ISmJobManagerConsumer
    {
        public SmJobManagerConsumer()
        {
            InitializeJobHandlers();
        }

        private void InitializeJobHandlers()
        {
            SmJobHandlers.Instance.AddHandler(typeof(SmRestartJobRequest).FullName, typeof(RestartJobHandler));
            SmJobHandlers.Instance.AddHandler(typeof (SmCreateBackupRequest).FullName, typeof (BackupHandler));
            SmJobHandlers.Instance.AddHandler(typeof (SmRecoveryRequest).FullName, typeof (RestoreHandler));
            SmJobHandlers.Instance.AddHandler(typeof(SmCreateCloneRequest).FullName, typeof(CloneHandler));
            SmJobHandlers.Instance.AddHandler(typeof(SmDeleteCloneRequest).FullName, typeof(DeleteCloneHandler));
             SmJobHandlers.Instance.AddHandler(typeof(SmVerifyBackupRequest).FullName, typeof(VerificationHandler));
        }

        /// <summary>
        /// Check if it is ok for the Job Manager to schedule the passed in request.
        /// If the value returned is SmOk, then job will be scheduled immediately.
        /// If the value returned is SmQueued, then the job will remain queued, and 
        /// will be attempted after a delay
        /// </summary>
        /// <param name="request">Request for which we need to receive a Yes or No</param>
        /// <returns>Can the request be scheduled (overall)</returns>
        public SmStatus CanExecute(SmRequest request)
        {
            var canExecuteRequest = new SmCanExecuteRequest()
            {
                Request = request,
                Job = request.Job,
                HostEx = request.HostEx,
                UserOperationContext = request.UserOperationContext
            };
            // A task is created only when a job exists; it records the outcome of the admission
            // check.
            var task = request.Job == null ? null : UpdateJobStatusHelper.CreateTask(request.Job, Environment.MachineName, 100, SmJobStatus.Completed);
            SmCanExecuteResponse response = null;
            var instance = CanExecuteFactory.CreateInstance(request);
            if (instance != null)
                response = instance.CanExecute(canExecuteRequest);
            var canExecute = false;
            if (response != null)
                canExecute = response.CanExecute;
            // A null response, from an exception or an invalid reply, counts as a refusal and
            // leaves the job queued.
            if (canExecute)
                return SmStatus.eSuccess;
            // The plugin's own message is preferred, and the generic retry text is used when no
            // response or message was returned.
            var reason = response != null && response.Result != null && !string.IsNullOrEmpty(response.Result._message)
                ? response.Result._message
                : string.Format("Plugin cannot accept any more jobs at this time. Job will be queued, and retried after {0} minutes", SmJobManager.DelayInMinutes);
            // Sets up the job so CreateTask returns a task; if Job is null, task is null and
            // no sub-task is created.
            if (task != null)
                UpdateJobStatusHelper.CreateSubTask(task, reason, 100, SmJobStatus.Failed);

            // Error code 108 means the job is failed outright instead of queued: backup requests
            // get DoNotQueueBackupHandler handling, and the job is closed as Failed.
            if (response != null && response.Result != null && response.Result._errorCode == 108)
            {
                var backupRequest = request as SmCreateBackupRequest;
                if (backupRequest != null)
                {
                    var doNotQueueBackupHandler = new DoNotQueueBackupHandler();
                    doNotQueueBackupHandler.PostExecute(backupRequest, response);
                }

                if (request.Job != null && request.HostEx != null)
                {
                    UpdateJobStatusHelper.UpdateJobStatus(request.Job, 0, SmJobStatus.Failed, null, DateTime.Now, reason);
                    UpdateJobStatusHelper.MarkJobComplete(request.Job.Id, request.HostEx.HostId);
                }
                return SmStatus.SmMaxSnapMirrorTransferReached;
            }
            // A queued job is retried later, so the tasks from this attempt are cleared so they
            // don't pile up across retries.
            if (request.Job != null)
                request.Job.Tasks.Clear(); 
            return SmStatus.eQueued;
        }

        public SmResponse Execute(SmRequest request)
        {
            SmResponse response = null;

            // Handlers are found by the request's runtime type full name, so the registrations in
            // InitializeJobHandlers must use the same key.
            var jobHandler = SmJobHandlers.Instance.GetHandler(request.GetType().FullName);
            if (jobHandler != null)
            {
                try
                {
                    response = jobHandler.Execute(request);
                }
                catch (Exception ex)
                {
                    LogUtility.WriteLog(eLogLevel.Error, "Error executing job handler: {0}", ex);
                }
                finally
                {
                    // PostExecute always runs and receives a null response if Execute threw; what
                    // it returns replaces the response.
                    response = jobHandler.PostExecute(request, response);
                }
            }

            return response;
        }
    }
}
