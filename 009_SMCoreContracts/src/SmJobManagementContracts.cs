/*
 * Defines the messages for reporting and managing job progress. They cover updating a job's
 * status, creating tasks and subtasks, updating a task's status, cancelling, restarting or
 * querying jobs, and fetching job summaries for a dataset over a time range. Every data member
 * carries an explicit Order value, so members serialize in that numbered order rather than
 * alphabetically. SmCreateTaskResponse hands back an SmJobTask, and the subtask and task-status
 * requests carry an SmJobTask in their own members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUpdateJobStatusRequest : SmRequest
    {
        /// <summary>
        /// Strings start empty rather than null, Status starts at SmJobStatus.None and IsVisible
        /// starts true. StartTime and EndTime stay null, so only the fields a caller sets differ
        /// from these defaults.
        /// </summary>
        public SmUpdateJobStatusRequest()
        {
            JobId = 0;
            Level = Name = ParentLevel = ErrorMessage = string.Empty;
            PercentageCompleted = 0;
            Status = SmJobStatus.None;
            IsVisible = true;
        }

        [DataMember(Order = 0)]
        public long JobId { get; set; }

        [DataMember(Order = 1)]
        public string Level { get; set; }

        [DataMember(Order = 2)]
        public string ParentLevel { get; set; }

        [DataMember(Order = 3)]
        public string Name { get; set; }

        [DataMember(Order = 4)]
        public int PercentageCompleted { get; set; }

        [DataMember(Order = 5)]
        public DateTime? StartTime { get; set; }

        [DataMember(Order = 6)]
        public DateTime? EndTime { get; set; }

        [DataMember(Order = 7)]
        public SmJobStatus Status { get; set; }

        [DataMember(Order = 8)]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The constructor defaults this to true, unlike a bare bool field, which would start
        /// false.
        /// </summary>
        [DataMember(Order = 9)]
        public bool IsVisible { get; set; }
    }
    
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUpdateJobStatusResponse : SmResponse
    {
    }
    
    #region Task APIs
    
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateTaskRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public string TaskName { get; set; }
    }
    
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateTaskResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public SmJobTask Task { get; set; }
    }
    
    #endregion Task APIs
    
    #region SubTask APIs
    
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateSubTaskRequest : SmRequest
    {
        /// <summary>
        /// Names the parent task for the new subtask; SmCreateSubTaskResponse returns the created
        /// subtask as another SmJobTask.
        /// </summary>
        [DataMember(Order = 0)]
        public SmJobTask Task { get; set; }
        
        [DataMember(Order = 1)]
        public string SubTaskName { get; set; }
    }
    
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCreateSubTaskResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public SmJobTask SubTask { get; set; }
    }
    
    #endregion SubTask APIs
    
    #region UpdateTaskStatus

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUpdateTaskStatusRequest : SmRequest
    {
        /// <summary>
        /// PercentageCompleted starts at -1 rather than 0, so an untouched request carries -1
        /// instead of a zero percentage. Unlike SmUpdateJobStatusRequest, the times here are
        /// non-nullable, so unset times hold default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public SmUpdateTaskStatusRequest()
        {
            PercentageCompleted = -1;
            Status = SmJobStatus.None;
            StartTime = default(DateTime);
            EndTime = default(DateTime);
            Error = string.Empty;
        }
        /// <summary>
        /// The constructor leaves this null; the caller supplies the task to update, such as one
        /// returned in SmCreateTaskResponse.
        /// </summary>
        [DataMember(Order = 0)]
        public SmJobTask Task { get; set; }

        [DataMember(Order = 1)]
        public int PercentageCompleted { get; set; }

        [DataMember(Order = 2)]
        public SmJobStatus Status { get; set; }

        [DataMember(Order = 3)]
        public DateTime StartTime { get; set; }

        [DataMember(Order = 4)]
        public DateTime EndTime { get; set; }

        [DataMember(Order = 5)]
        public string Error { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUpdateTaskStatusResponse : SmResponse
    {
    }
    #endregion UpdateTaskStatus

    #region GetJobStatus

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCancelJobRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public long JobId { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmCancelJobResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRestartJobRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public long JobId { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRestartJobResponse : SmResponse
    {
        /// <summary>
        /// Carries a status back, unlike the cancel and get-status responses, which declare no
        /// members of their own.
        /// </summary>
        [DataMember(Order = 0)]
        public SmJobStatus Status { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetJobStatusRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public long JobId { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetJobStatusResponse : SmResponse
    {
    }
    
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetDatasetJobDetailsRequest : SmRequest
    {
        /// <summary>
        /// DataSetId selects the dataset. StartTime and EndTime are nullable, so either may be left
        /// unset. JobId is a plain long that defaults to 0.
        /// </summary>
        [DataMember(Order = 0)]
        public long DataSetId { get; set; }
        
        [DataMember(Order = 1)]
        public DateTime? StartTime { get; set; }
        
        [DataMember(Order = 2)]
        public DateTime? EndTime { get; set; }
        
        [DataMember(Order = 3)]
        public long JobId { get; set; }
    }
    
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetDatasetJobDetailsResponse : SmResponse
    {
        /// <summary>
        /// Starts JobSummary as an empty list rather than null, so summaries can be added straight
        /// away; DataSetName stays null until set.
        /// </summary>
        public SmGetDatasetJobDetailsResponse()
        {
            JobSummary = new List<SmJobSummary>();
        }
        
        [DataMember(Order = 0)]
        public List<SmJobSummary> JobSummary { get; set; }
        
        [DataMember(Order = 1)]
        public string DataSetName { get; set; }
    }
    #endregion GetJobStatus
}
