using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// A job as requests and responses carry it: its id, the parent job, its state and its tasks.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmJob
    {
        public SmJob()
        {
            Tasks = new List<SmJobTask>();
            Status = SmJobStatus.None;
        }

        [DataMember(Order = 0)]
        public long Id { get; set; }

        [DataMember(Order = 1)]
        public long ParentJobID { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public string Owner { get; set; }

        [DataMember(Order = 4)]
        public bool IsScheduled { get; set; }

        [DataMember(Order = 5)]
        public SmJobStatus Status { get; set; }

        [DataMember(Order = 6)]
        public int PercentageCompleted { get; set; }

        [DataMember(Order = 7)]
        public DateTime? StartTime { get; set; }

        [DataMember(Order = 8)]
        public DateTime? EndTime { get; set; }

        [DataMember(Order = 9)]
        public string Error { get; set; }

        [DataMember(Order = 10)]
        public List<SmJobTask> Tasks { get; set; }
    }

    /// <summary>
    /// A task of a job. Level places it in the job ("HOST-1", its sub-tasks "HOST-1-1", ...);
    /// Parent links a sub-task to its task in memory only and is not serialized.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmJobTask
    {
        public SmJobTask()
        {
            SubTasks = new List<SmJobTask>();
            Status = SmJobStatus.None;
        }

        [DataMember(Order = 0)]
        public long JobId { get; set; }

        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Level { get; set; }

        [DataMember(Order = 3)]
        public SmTaskCode TaskCode { get; set; }

        [DataMember(Order = 4)]
        public SmPluginCode PluginCode { get; set; }

        [DataMember(Order = 5)]
        public SmJobStatus Status { get; set; }

        [DataMember(Order = 6)]
        public int PercentageCompleted { get; set; }

        [DataMember(Order = 7)]
        public DateTime? StartTime { get; set; }

        [DataMember(Order = 8)]
        public DateTime? EndTime { get; set; }

        [DataMember(Order = 9)]
        public string Error { get; set; }

        [DataMember(Order = 10)]
        public List<SmJobTask> SubTasks { get; set; }

        [XmlIgnore]
        public SmJobTask Parent { get; set; }

        /// <summary>
        /// Adds a sub-task under this task; its level extends this task's level by its position.
        /// </summary>
        public SmJobTask CreateSubTask(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("subTaskName cannot be null or empty");
            }
            if (SubTasks == null)
            {
                SubTasks = new List<SmJobTask>();
            }
            var subTask = new SmJobTask
            {
                JobId = JobId,
                Name = name,
                Level = string.Format("{0}-{1}", Level, SubTasks.Count + 1),
                Parent = this
            };
            SubTasks.Add(subTask);
            return subTask;
        }

        /// <summary>
        /// Records the new state on the task and returns the status update to post for it. Start
        /// and end times change only when given.
        /// </summary>
        public SmUpdateJobStatusRequest UpdateTaskStatus(int percentageCompleted = -1,
            SmJobStatus status = SmJobStatus.None,
            DateTime? startTime = null,
            DateTime? endTime = null,
            string error = "")
        {
            PercentageCompleted = percentageCompleted;
            Status = status;
            if (startTime.HasValue)
            {
                StartTime = startTime.Value;
            }
            if (endTime.HasValue)
            {
                EndTime = endTime.Value;
            }
            Error = error;

            return new SmUpdateJobStatusRequest
            {
                JobId = JobId,
                Level = Level,
                ParentLevel = Parent == null ? string.Empty : Parent.Level,
                Name = Name,
                PercentageCompleted = percentageCompleted,
                Status = status,
                StartTime = startTime,
                EndTime = endTime,
                ErrorMessage = error,
            };
        }
    }
}
