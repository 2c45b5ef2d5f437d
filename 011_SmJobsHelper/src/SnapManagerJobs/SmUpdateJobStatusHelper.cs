/*
 * Builds and updates the status of a job and its tree of tasks, and turns each change into an
 * SmUpdateJobStatusRequest. It also sends such requests to a management service over REST. The
 * create, update and completion methods change the SmJob or SmJobTask in place and return a
 * request describing the change. Only PostJobStatus makes the network call, through RestInvoke.
 * Task levels are dash-separated positions in the tree and go out with each request together with
 * the parent's level. FindTask searches that tree by task code and plugin code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SmJobsHelper;

namespace SnapManagerJobs
{
    public class SmUpdateJobStatusHelper
    {
        #region Constants

        private const string SERVICE_NAME = "SMCoreHostManagementService";
        private const string METHOD_NAME = "UpdateJobStatus";
        /// <summary>
        /// This field is public and shared by every caller: when non-empty, it replaces the URL
        /// that PostJobStatus would otherwise build from settings.
        /// </summary>
        public static string ConfigureURL = "";
        #endregion

        #region Public methods

        /// <summary>
        /// Top-level tasks are numbered from the job's current task count, so a job already holding
        /// two tasks gives the new one Level 1-3. The task is added to job.Tasks before its status
        /// is set, with a start time of now. The returned request still has to be passed to
        /// PostJobStatus. A null job or an empty name throws.
        /// </summary>
        public static SmUpdateJobStatusRequest CreateTask(SmJob job, string name, SmJobStatus status = SmJobStatus.Running, SmTaskCode taskCode = SmTaskCode.SmProcessVms, SmPluginCode pluginCode = SmPluginCode.SmPostScriptPlugin, int percentageCompleted = 0)
        {
            if (job == null)
            {
                throw new ArgumentNullException();
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("taskName cannot be null or empty");
            }
            var task = new SmJobTask
            {
                JobId = job.Id,
                Name = name,
                Level = string.Format("1-{0}", job.Tasks.Count() + 1),
                TaskCode = taskCode,
                PluginCode = pluginCode
            };
            job.Tasks.Add(task);
            
            return SetTaskStatus(task, percentageCompleted, status, DateTime.Now);
        }

        /// <summary>
        /// A child level appends the parent's subtask count plus one, so the first subtask of 1-3
        /// is 1-3-1. Unlike CreateTask, this method swallows every exception, including those from
        /// the argument checks below, and returns null, so callers must check the result.
        /// </summary>
        public static SmUpdateJobStatusRequest CreateSubTask(SmJobTask task, string name, SmJobStatus status = SmJobStatus.Running, SmTaskCode taskCode = SmTaskCode.SmProcessVms, SmPluginCode pluginCode = SmPluginCode.SmPostScriptPlugin, int percentageCompleted = 0)
        {
            try
            {
                if (task == null)
                {
                    throw new ArgumentNullException();
                }
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException("taskName cannot be null or empty");
                }
                var subtask = new SmJobTask
                {
                    JobId = task.JobId,
                    Name = name,
                    Level = string.Format("{0}-{1}", task.Level, task.SubTasks.Count() + 1),
                    Parent = task,
                    TaskCode = taskCode,
                    PluginCode = pluginCode
                };
                task.SubTasks.Add(subtask);
                
                return SetTaskStatus(subtask, percentageCompleted, status, DateTime.Now);
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Helps Post job status to central mgmt node
        /// </summary>
        public static SmUpdateJobStatusResponse PostJobStatus(SmUpdateJobStatusRequest request)
        {
            // Without an override, the URL targets localhost with the configured protocol and
            // port.
            var remoteUrl = string.IsNullOrEmpty(ConfigureURL) ?
                                RestInvoke.ConfigureUrl(request, SERVICE_NAME, METHOD_NAME) : ConfigureURL;
            return RestInvoke.Invoke<SmUpdateJobStatusRequest, SmUpdateJobStatusResponse>(request, remoteUrl);
        }

        /// <summary>
        /// Percentage, status and error are always written onto the job, while start and end times
        /// are written only when given. The request copies the arguments, so times that were not
        /// given go out as null.
        /// </summary>
        private static SmUpdateJobStatusRequest SetJobStatus(SmJob job,
           int percentageCompleted = -1, SmJobStatus status = SmJobStatus.None,
           DateTime? startTime = null, DateTime? endTime = null, string error = "")
        {
            if (job == null)
            {
                throw new ArgumentNullException();
            }
            job.PercentageCompleted = percentageCompleted;
            job.Status = status;
            if (startTime != null)
            {
                job.StartTime = startTime.Value;
            }
            if (endTime != null)
            {
                job.EndTime = endTime.Value;
            }
            job.Error = error;

            var jobStatusRequest = new SmUpdateJobStatusRequest
            {
                JobId = job.Id,
                PercentageCompleted = percentageCompleted,
                Status = status,
                StartTime = startTime,
                EndTime = endTime,
                ErrorMessage = error,
            };
            return jobStatusRequest;
        }

        private static SmUpdateJobStatusRequest SetTaskStatus(SmJobTask task,
             int percentageCompleted = -1, SmJobStatus status = SmJobStatus.None,
             DateTime? startTime = null, DateTime? endTime = null, string error = "")
        {
            if (task == null)
            {
                throw new ArgumentNullException();
            }
            task.PercentageCompleted = percentageCompleted;
            task.Status = status;
            if (startTime != null)
            {
                task.StartTime = startTime.Value;
            }
            if (endTime != null)
            {
                task.EndTime = endTime.Value;
            }
            task.Error = error;
           
            // The request carries the task's level, name and parent level, which tell apart
            // entries sharing one JobId.
            var jobStatusRequest = new SmUpdateJobStatusRequest
            {
                JobId = task.JobId,
                Level = task.Level,
                ParentLevel = task.Parent == null ? string.Empty : task.Parent.Level, //grouping inside the job task
                Name = task.Name,
                PercentageCompleted = percentageCompleted,
                Status = status,
                StartTime = startTime,
                EndTime = endTime,
                ErrorMessage = error,
            };
            return jobStatusRequest;
        }

        public static SmUpdateJobStatusRequest UpdateJobStatus(SmJob job, int percentageCompleted = -1, SmJobStatus status = SmJobStatus.None,
            DateTime? endTime = null, string error="")
        {
            // A null start time leaves the job's stored start unchanged. The defaults of -1 and
            // None are still written onto the job when they are not overridden.
            return SetJobStatus(job, percentageCompleted, status, null, endTime, error);
        }

        public static SmUpdateJobStatusRequest UpdateTaskStatus(SmJobTask task, int percentageCompleted = -1, SmJobStatus status = SmJobStatus.None,
            DateTime? endTime = null, string error = "")
        {
            // This is the task counterpart of UpdateJobStatus: the stored start time is kept and
            // an end time is written only when given.
            return SetTaskStatus(task, percentageCompleted, status, null, endTime, error);
        }

        /* 
         * By default, if status is not given, it will be mark as success
         * End time will be updated automatically
         */

        public static SmUpdateJobStatusRequest SetJobAsCompleted(SmJob job, SmJobStatus status = SmJobStatus.Completed, string error = "")
        {
            if (job == null)
            {
                throw new ArgumentNullException();
            }
            // Completion means 100 percent with an end time of now. Status defaults to Completed,
            // but a failure status and an error can be passed instead.
            var request = UpdateJobStatus(job, 100, status, DateTime.Now,error);
            return request;
        }
        
        public static SmUpdateJobStatusRequest SetTaskAsCompleted(SmJobTask task, SmJobStatus status = SmJobStatus.Completed, string error = "")
        {
            if (task == null)
            {
                throw new ArgumentNullException();
            }
            // The task is marked at 100 percent with an end time of now, just as SetJobAsCompleted
            // does for a job.
            var request = UpdateTaskStatus(task, 100, status, DateTime.Now, error);
            return request;
        }

        /// <summary>
        /// The search goes level by level: every task in the sequence is checked before any of
        /// their subtasks, so a matching task nearer the top wins over a deeper one. Each recursion
        /// flattens the next level with SelectMany, and the search ends with null once a level is
        /// empty.
        /// </summary>
        public static SmJobTask FindTask(IEnumerable<SmJobTask> tasks, SmTaskCode taskCode, SmPluginCode pluginCode)
        {
            if (tasks == null || !tasks.Any())
            {
                return null;
            }
            var result = tasks.FirstOrDefault(task => (task.TaskCode == taskCode && task.PluginCode == pluginCode));
            if (result != null)
            {
                return result;
            }
            result = FindTask(tasks.SelectMany(item => item.SubTasks), taskCode, pluginCode);
            return result;
        }

        /// <summary>
        /// A null job gives null rather than throwing; otherwise the search starts from the job's
        /// top-level tasks.
        /// </summary>
        public static SmJobTask FindTask(SmJob job, SmTaskCode taskCode, SmPluginCode pluginCode)
        {
            if (job == null)
            {
                return null;
            }
            var result = FindTask(job.Tasks, taskCode, pluginCode);
            return result;
        }

        #endregion
    }
}
