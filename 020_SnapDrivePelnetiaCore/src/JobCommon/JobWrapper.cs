/*
 * Tracks job tasks per thread. CreateSDWSubTask opens a running sub-task under a parent in the
 * request's job, UpdateJobStatus changes its status, and Conclude marks it completed or failed at
 * 100 percent and closes it. Open tasks sit in a thread-static map keyed by task code, so the
 * calls for one task must come on the same thread. A call with a code that is not open looks the
 * task up again in the job of the thread's current request, creating a top-level task when none
 * matches. Every step is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure.JobCommon
{
    /// <summary>
    /// Keeps the SnapDrive tasks of the running job: a sub-task is opened under its parent task of
    /// the request's job, its status is updated while it runs, and it is concluded as completed or
    /// failed from the result of the work. Each step is written to the job log.
    /// </summary>
    public static class JobWrapper
    {
        /// <summary>
        /// ThreadStatic gives each thread its own map. A field initializer would run only once, so
        /// OpenTasks creates the map lazily on each thread.
        /// </summary>
        [ThreadStatic]
        private static Dictionary<SmTaskCode, SmJobTask> openTasks;

        private static Dictionary<SmTaskCode, SmJobTask> OpenTasks
        {
            get { return openTasks ?? (openTasks = new Dictionary<SmTaskCode, SmJobTask>()); }
        }

        public static void CreateSDWSubTask(SmRequestBase request, SmTaskCode parentTaskCode, SmTaskCode taskCode, string taskName)
        {
            SmJob job = (request != null && request.Job != null) ? request.Job : new SmJob();
            // The parent is searched for in the whole task tree. When missing, it is added at top
            // level with a Level one past the current count; for example, "3" when the job has two
            // tasks.
            SmJobTask parent = FindTask(job.Tasks, parentTaskCode);
            if (parent == null)
            {
                parent = new SmJobTask
                {
                    JobId = job.Id,
                    Name = parentTaskCode.ToString(),
                    Level = (job.Tasks.Count + 1).ToString(),
                    TaskCode = parentTaskCode
                };
                job.Tasks.Add(parent);
            }

            SmJobTask subTask = parent.CreateSubTask(taskName);
            subTask.TaskCode = taskCode;
            subTask.UpdateTaskStatus(0, SmJobStatus.Running, DateTime.Now);
            // A second sub-task with the same code replaces the first in the map, so later updates
            // reach only the newest one.
            OpenTasks[taskCode] = subTask;
            PelnetiaLogger.LogInfo(string.Format("Job {0} task {1} ({2}) started: {3}", job.Id, subTask.Level, taskCode, taskName));
        }

        public static void UpdateJobStatus(SmJobStatus status, SmTaskCode taskCode)
        {
            SmJobTask task = GetTask(taskCode);
            // A status change keeps the current percentage.
            task.UpdateTaskStatus(task.PercentageCompleted, status);
            PelnetiaLogger.LogInfo(string.Format("Job {0} task {1} ({2}) status: {3}", task.JobId, task.Level, taskCode, status));
        }

        public static void Conclude(SDMessage message, SmTaskCode taskCode)
        {
            // A null message counts as success; otherwise success means SDError 0.
            Conclude(message == null || message.SDError == 0, message == null ? null : message.Message, taskCode);
        }

        public static void Conclude(SMResult result, SmTaskCode taskCode)
        {
            Conclude(result == null || !result.Failed(), result == null ? null : result._message, taskCode);
        }

        public static void Conclude(SmResponse response, SmTaskCode taskCode)
        {
            Conclude(response == null ? null : response.Result, taskCode);
        }

        private static void Conclude(bool succeeded, string message, SmTaskCode taskCode)
        {
            SmJobTask task = GetTask(taskCode);
            // A failed task keeps the message, and a completed one gets an empty message.
            task.UpdateTaskStatus(100, succeeded ? SmJobStatus.Completed : SmJobStatus.Failed, null, DateTime.Now,
                succeeded ? string.Empty : message);
            // Removed so that a later call with the same code looks the task up again instead of
            // reusing this one.
            OpenTasks.Remove(taskCode);
            if (succeeded)
            {
                PelnetiaLogger.LogInfo(string.Format("Job {0} task {1} ({2}) completed", task.JobId, task.Level, taskCode));
            }
            else
            {
                PelnetiaLogger.LogError(string.Format("Job {0} task {1} ({2}) failed: {3}", task.JobId, task.Level, taskCode, message));
            }
        }

        /// <summary>
        /// The open task of the code, else the task of that code in the job of the current request,
        /// else a new task of the job.
        /// </summary>
        private static SmJobTask GetTask(SmTaskCode taskCode)
        {
            SmJobTask task;
            if (OpenTasks.TryGetValue(taskCode, out task))
            {
                return task;
            }

            SmRequestBase request = ThreadLocalStorage.GetSmRequestBase();
            SmJob job = (request != null && request.Job != null) ? request.Job : new SmJob();
            task = FindTask(job.Tasks, taskCode);
            if (task == null)
            {
                task = new SmJobTask
                {
                    JobId = job.Id,
                    Name = taskCode.ToString(),
                    Level = (job.Tasks.Count + 1).ToString(),
                    TaskCode = taskCode
                };
                job.Tasks.Add(task);
            }
            OpenTasks[taskCode] = task;
            return task;
        }

        /// <summary>
        /// Searches depth-first, each task before its sub-tasks, and returns the first match. A
        /// null list yields null.
        /// </summary>
        private static SmJobTask FindTask(IEnumerable<SmJobTask> tasks, SmTaskCode taskCode)
        {
            if (tasks == null)
            {
                return null;
            }
            foreach (SmJobTask task in tasks)
            {
                if (task.TaskCode == taskCode)
                {
                    return task;
                }
                SmJobTask found = FindTask(task.SubTasks, taskCode);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
