/*
 * Builds job, task and sub-task status requests and sends them to the job status service. Each
 * call's UpdateStatusMode decides whether the request is sent at once through Post or queued
 * through PostAsync. With NoUpdate, most methods return before sending, though some still create
 * the task locally. MarkJobComplete instead posts its own request to the MarkJobComplete operation
 * and reports the outcome as an SMResult.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService
{
    public class UpdateJobStatusHelper
    {
        /// <summary>
        /// Never throws for service failures. A missing response or result becomes an SMResult with
        /// a message, and an exception is logged and wrapped, so callers such as the handlers'
        /// PostExecute always get a result.
        /// </summary>
        public static SMResult MarkJobComplete(long jobId, long hostId)
        {
            var markCompleteRequest = new SmMarkJobCompleteRequest();
            markCompleteRequest.JobId = jobId;
            markCompleteRequest.HostId = hostId;

            SMResult result;
            try
            {
                var response = SmsRestHelper.Post<SmMarkJobCompleteRequest, SmResponse>(markCompleteRequest,
                    "JobStatusService.svc", "MarkJobComplete", false);
                if (response != null && response.Result != null)
                    result = response.Result;
                else
                    result = new SMResult("Invalid response/result received from MarkJobComplete");
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog("UpdateJobStatusHelper::MarkJobComplete - " + ex.Message);
                result = new SMResult(ex);
            }
            return result;
        }

        /// <summary>
        /// Fills a status request's host details from this machine: the plugin code, ClusterHost
        /// set to true, and the fully qualified machine name as the host name.
        /// </summary>
        private static void SetHostPluginInfo(SmUpdateJobStatusRequest request, SmPluginCode pluginCode)
        {
            request.PluginCode = pluginCode;

            request.HostEx.ClusterHost = true;
            request.HostEx.HostName = SmConfigurationManager.GetFullyQualifiedMachineName();
            LogUtility.WriteLog(eLogLevel.Info,
                "Register plugin interaction for the host: "
                    + request.HostEx.HostName);
        }

        /// <summary>
        /// Records on the job a hidden task showing that the core service called a plugin, already
        /// at 100% and Completed, with start and end both set to now. A null request or job is
        /// ignored, and any exception, including one from a null HostEx, is only logged.
        /// </summary>
        public static void RegisterHostPluginInteraction(SmRequest request, SmPluginCode pluginCode, UpdateStatusMode updateMode = UpdateStatusMode.UpdateSync)
        {
            if (request == null || request.Job == null)
                return;

            try
            {
                var task = request.Job.CreateTask(String.Format("SMCore calling Plugin ({0})", pluginCode));
                var response = task.UpdateTaskStatus(100, SmJobStatus.Completed, DateTime.Now, DateTime.Now);

                // With NoUpdate the task stays on the local job, but nothing is sent.
                if (updateMode == UpdateStatusMode.NoUpdate)
                    return;
                response.IsVisible = false;

                // Cluster hosts, and non-cluster hosts with no entry for this plugin code, are
                // described by this machine's name. A matching plugin is sent with the request's
                // host id and its plugin info instead.
                if (request.HostEx.ClusterHost)
                {
                    SetHostPluginInfo(response, pluginCode);
                }
                else
                {

                    var pluginInfo =
                        request.HostEx.HostPluginInfos.Find(
                            plugin => plugin.PluginCode.Equals(pluginCode));

                    if (pluginInfo == null)
                    {
                        SetHostPluginInfo(response, pluginCode);                        
                    }
                    else
                    {
                        response.HostEx.HostId = request.HostEx.HostId;
                        LogUtility.WriteLog(eLogLevel.Info,
                            String.Format("Plugin code: {0}, plugin id: {1}", pluginInfo.PluginCode, pluginInfo.PluginInfoId));
                        response.HostEx.HostPluginInfos.Add(pluginInfo);
                    }
                }
                
                
                // UpdateAsync hands the request to the background queue; UpdateSync posts it
                // before returning.
                if (updateMode == UpdateStatusMode.UpdateAsync)
                    response.PostAsync();
                else response.Post();
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "UpdateJobStatusHelper:RegisterHostPluginInfo failed : " + ex.Message);
            }
        }

        /// <summary>
        /// Creates a task on the job and posts its first status, which is 0% and Queued by default;
        /// for example, SmJobManagerConsumer.CanExecute passes 100 and Completed. A null job or an
        /// empty name throws before anything is created.
        /// </summary>
        public static SmJobTask CreateTask(SmJob job, string taskName, int percentageCompleted = 0,
            SmJobStatus status = SmJobStatus.Queued, UpdateStatusMode updateMode = UpdateStatusMode.UpdateSync)
        {
            if (job == null)
                throw new ArgumentNullException();

            if (string.IsNullOrEmpty(taskName))
                throw new ArgumentException("taskName cannot be null or empty");

            var task = job.CreateTask(taskName);
            UpdateTaskStatus(task, percentageCompleted, status, DateTime.Now, updateMode: updateMode);
            return task;
        }

        /// <summary>
        /// Adds a sub-task under the given task and posts its status. With NoUpdate the sub-task is
        /// returned with no status set or sent.
        /// </summary>
        public static SmJobTask CreateSubTask(SmJobTask task, string subTaskName, int percentageCompleted = 0, SmJobStatus status = SmJobStatus.Queued, UpdateStatusMode updateMode = UpdateStatusMode.UpdateSync)
        {
            if (task == null)
                throw new ArgumentNullException();

            if (String.IsNullOrEmpty(subTaskName))
                throw new ArgumentException("subTaskName cannot be null or empty");

            var subTask = task.CreateSubTask(subTaskName);
            if (updateMode == UpdateStatusMode.NoUpdate) return subTask;
            UpdateTaskStatus(subTask, percentageCompleted, status, DateTime.Now, updateMode: updateMode);
            return subTask;
        }

        /// <summary>
        /// NoUpdate is checked before the null check, so a null job with NoUpdate returns quietly.
        /// The default values are passed to job.UpdateJobStatus unchanged.
        /// </summary>
        public static void UpdateJobStatus(SmJob job, int percentageCompleted = -1, SmJobStatus status = (SmJobStatus)(-1), DateTime? startTime = null, DateTime? endTime = null, string error = "", UpdateStatusMode updateMode = UpdateStatusMode.UpdateSync)
        {
            if (updateMode == UpdateStatusMode.NoUpdate) return;

            if (job == null)
                throw new ArgumentNullException();

            var jobStatus = job.UpdateJobStatus(percentageCompleted, status, startTime, endTime, error);
            if (updateMode == UpdateStatusMode.UpdateAsync)
                jobStatus.PostAsync();
            else jobStatus.Post();
        }

        public static void UpdateTaskStatus(SmJobTask task, int percentageCompleted = -1,
            SmJobStatus status = (SmJobStatus)(-1), DateTime? startTime = null, DateTime? endTime = null, string error = "",
                                            UpdateStatusMode updateMode = UpdateStatusMode.UpdateSync)
        {
            if (updateMode == UpdateStatusMode.NoUpdate) return;

            if (task == null)
                throw new ArgumentNullException();

            var taskStatus = task.UpdateTaskStatus(percentageCompleted, status, startTime, endTime, error);
            if (updateMode == UpdateStatusMode.UpdateAsync)
                taskStatus.PostAsync();
            else taskStatus.Post();
        }

        /// <summary>
        /// Unlike UpdateJobStatus, the null check comes before the NoUpdate check, so a null
        /// request or job throws in every mode. The status is set to 100% with an end time of now,
        /// and the request's HostEx is attached before sending.
        /// </summary>
        public static void MarkJobAsCompleted(SmRequest request, SmJobStatus status, string message = "", UpdateStatusMode updateMode = UpdateStatusMode.UpdateSync)
        {
            if (request == null || request.Job == null)
                throw new ArgumentNullException();

            if (updateMode == UpdateStatusMode.NoUpdate) return;

            var jobStatus = request.Job.UpdateJobStatus(100, status, endTime: DateTime.Now, error: message);
            jobStatus.HostEx = request.HostEx;

            if (updateMode == UpdateStatusMode.UpdateAsync)
                jobStatus.PostAsync();
            else jobStatus.Post();
        }

        /// <summary>
        /// Sets the task to 100% with the given status and message and an end time of now. A null
        /// task throws in every mode.
        /// </summary>
        public static void MarkTaskAsCompleted(SmJobTask task, SmJobStatus status, string message = "", UpdateStatusMode updateMode = UpdateStatusMode.UpdateSync)
        {
            if (task == null)
                throw new ArgumentNullException();

            if (updateMode == UpdateStatusMode.NoUpdate)
                return;

            var taskStatus = task.UpdateTaskStatus(100, status, endTime: DateTime.Now, error: message);
            if (updateMode == UpdateStatusMode.UpdateAsync)
                taskStatus.PostAsync();
            else taskStatus.Post();
        }
    }
}
