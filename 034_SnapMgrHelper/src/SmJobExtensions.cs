using SMCoreContracts;
using System;
using System.Linq;

namespace SnapMgrHelper
{
    /// <summary>
    /// Creates extension methods 
    /// </summary>
    public static class SmJobExtensions
    {
        /// <summary>
        /// An extension method that creates a new task for the job.
        /// </summary>
        public static SmJobTask CreateTask(this SmJob job, string name)
        {
            // The message says "taskName" although the parameter is name. A null job is not
            // checked and fails later with a NullReferenceException.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("taskName cannot be null or empty");
            }            

            // add task
            var task = new SmJobTask
                        {
                            JobId = job.Id, // assign parent job ID
                            Name = name,

                            // set the task level based on the machine name and order of task in the job.
                            Level = string.Format("{0}-{1}", Environment.MachineName, job.Tasks.Count() + 1)
                        };
            // Level is worked out before the task is added, so the first task gets "HOST-1" and
            // the second "HOST-2". Removing tasks can make Level values repeat.
            job.Tasks.Add(task);

            return task;
        }

        /// <summary>
        /// An extension method that updates the current job status
        /// </summary>
        public static SmUpdateJobStatusRequest UpdateJobStatus(this SmJob job, 
            int percentageCompleted = -1,
            SmJobStatus status = SmJobStatus.None,
            DateTime? startTime = null, 
            DateTime? endTime = null, 
            string error = "")
        {
            // update local job
            job.PercentageCompleted = percentageCompleted;
            // Every call overwrites percentage, status and error with the arguments, so leaving
            // them out resets them to -1, None and "". Start and end times change only when a
            // value is given.
            job.Status = status;
            if (startTime.HasValue)
            {
                job.StartTime = startTime.Value;
            }
            if (endTime.HasValue)
            {
                job.EndTime = endTime.Value;
            }
            job.Error = error;

            // generate input to save remotely
            var input = new SmUpdateJobStatusRequest
                        {
                            JobId = job.Id,
                            PercentageCompleted = percentageCompleted,
                            Status = status,
                            StartTime = startTime,
                            EndTime = endTime,
                            ErrorMessage = error,
                        };
            // The request carries the same values as the local job, with null times meaning
            // "unchanged". Saving it is left to the caller.
            return input;
        }
    }
}
