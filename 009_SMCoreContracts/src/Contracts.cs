namespace SMCoreContracts {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a job summary report request.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmCreateJobSummaryReportRequest : SmRequest {
        /// <summary>
        /// Job summary report for specified date.
        /// </summary>
        [DataMember(Order = 0)]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Job identifier.
        /// </summary>
        [DataMember(Order = 1)]
        public long? JobId { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SmCreateJobSummaryReportRequest() {
            // Date defaults to the current local time of the process that builds the request, with
            // DateTimeKind.Local. A request created without setting Date therefore asks for the
            // summary of the current day by the caller's clock. The constructor runs only when the
            // object is built in code. A request deserialized from a message that omits Date has
            // Date null instead.
            this.Date = DateTime.Now;
        }

    }

    /// <summary>
    /// Represents job summary.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmCreateJobSummaryReportResponse : SmResponse {
        /// <summary>
        /// Gets and sets date for job summary.
        /// </summary>
        [DataMember(Order = 0)]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Gets and sets total count of jobs.
        /// </summary>
        [DataMember(Order = 1)]
        public int? JobsCount { get; set; }

        /// <summary>
        /// Gets and sets count of succeeded jobs.
        /// </summary>
        [DataMember(Order = 2)]
        public int? SucceededJobsCount { get; set; }

        /// <summary>
        /// Gets and sets count of failed jobs.
        /// </summary>
        [DataMember(Order = 3)]
        public int? FailedJobsCount { get; set; }

        /// <summary>
        /// Gets and sets count of jobs which are incomplete or scheduled.
        /// </summary>
        [DataMember(Order = 4)]
        public int? PendingJobsCount { get; set; }

        /// <summary>
        /// Gets or sets list of jobs.
        /// </summary>
        [DataMember(Order = 5)]
        public List<SmJobSummary> Jobs { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SmCreateJobSummaryReportResponse() {
            // Jobs starts empty, so a day with no jobs serializes as an empty list rather than a
            // missing one. The count properties stay null until set. Nothing here keeps JobsCount
            // equal to Jobs.Count, or to the sum of the succeeded, failed and pending counts.
            this.Jobs = new List<SmJobSummary>();
        }
    }

    /// <summary>
    /// Represents job summary.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmJobSummary {
        /// <summary>
        /// Gets and sets Snapmanager job id.
        /// </summary>
        [DataMember(Order = 0)]
        public long? SmJobId { get; set; }

        /// <summary>
        /// Gets or sets job created date time.
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime? JobCreatedDateTime { get; set; }

        /// <summary>
        /// Gets or sets job start date time.
        /// </summary>
        [DataMember(Order = 2)]
        public DateTime? JobStartDateTime { get; set; }

        /// <summary>
        /// Gets or sets job end date time.
        /// </summary>
        [DataMember(Order = 3)]
        public DateTime? JobEndDateTime { get; set; }

        /// <summary>
        /// Gets job processing duration.
        /// </summary>
        [IgnoreDataMember]
        public TimeSpan? JobDuration {
            // JobDuration is derived on read and excluded from the data contract. Clients compute
            // it from JobStartDateTime and JobEndDateTime after deserialization.
            get {
                // Null until both timestamps are present, for example while a job is scheduled or
                // has not finished. Example: start 08:00:00 and end 08:03:15 give 00:03:15.
                // JobCreatedDateTime is not used, so time spent before the start does not count.
                // Both values should share the same DateTimeKind, and an end earlier than the
                // start gives a negative span.
                return (JobEndDateTime == null || JobStartDateTime == null) ? (TimeSpan?)null : (TimeSpan?)(JobEndDateTime.Value - JobStartDateTime.Value);
            }
        }

        /// <summary>
        /// Gets or sets job name.
        /// </summary>
        [DataMember(Order = 4)]
        public string JobName { get; set; }

        /// <summary>
        /// Gets or sets job description.
        /// </summary>
        [DataMember(Order = 5)]
        public string JobDescription { get; set; }

        /// <summary>
        /// Gets and sets job status i.e. scheduled, running, suceeded, failed, warning.
        /// </summary>
        [DataMember(Order = 6)]
        public string Status { get; set; }

        /// <summary>
        /// Gets and sets whether job is scheduled or user invoked.
        /// </summary>
        [DataMember(Order = 7)]
        public bool? IsScheduled { get; set; }

        /// <summary>
        /// Gets and sets job error in case job failure.
        /// </summary>
        [DataMember(Order = 8)]
        public string JobError { get; set; }

        /// <summary>
        /// Gets or sets job type i.e. Backup, Protection etc.
        /// </summary>
        [DataMember(Order = 9)]
        public string JobType { get; set; }

        /// <summary>
        /// Gets or sets associated policy name.
        /// </summary>
        [DataMember(Order = 10)]
        public string PolicyName { get; set; }
    }

    /// <summary>
    /// Represents a plugin backup report request.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmPluginBackupReportRequest : SmRequest {
        /// <summary>
        /// Host name for which to create report, null/empty for all hosts
        /// </summary>
        [DataMember(Order = 0)]
        public string Host { get; set; }

        /// <summary>
        /// Dataset name to restrict report rows to within a time range.
        /// </summary>
        [DataMember(Order = 1)]
        public string Dataset { get; set; }

        /// <summary>
        /// Plugin code for the the plugin for which to create report.
        /// </summary>
        [DataMember(Order = 2)]
        public SmPluginCode PluginType { get; set; }

        /// <summary>
        /// Age of Backup in number of days. Used to indentify aged backups.
        /// </summary>
        [DataMember(Order = 3)]
        public int? DayCount { get; set; }

        /// <summary>
        /// A value indicating whether the report should include storage specific details.
        /// </summary>
        [DataMember(Order = 4)]
        public bool? Terse { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmPluginBackupReportRequest"/> class.
        /// </summary>
        public SmPluginBackupReportRequest() {
            // Days to consider when identifying stale backups.
            this.DayCount = 7;

            // Indicates whether to perform terse or detailed report
            // Detailed report, by default.
            this.Terse = false;
        }
    }

    /// <summary>
    /// Represents summary of status for protected/backed-up objects.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmPluginBackupReportResponse : SmResponse {
        /// <summary>
        /// Total number of all backups.
        /// </summary>
        [DataMember(Order = 0)]
        public int? BackupCount { get; set; }

        /// <summary>
        /// Total count of aged backups.
        /// </summary>
        [DataMember(Order = 1)]
        public int? AgedBackupCount { get; set; }

        /// <summary>
        /// Total count of objects with backup protection i.e. protected objects.
        /// </summary>
        [DataMember(Order = 2)]
        public int? ProtectedObjectCount { get; set; }

        /// <summary>
        /// Total count of objects with backup protection i.e. protected objects without any successful backup done yet.
        /// </summary>
        [DataMember(Order = 3)]
        public int? NotBackedUpObjectCount { get; set; }

        /// <summary>
        /// Total count of all objects without backup protection i.e. unprotected objects.
        /// </summary>
        [DataMember(Order = 4)]
        public int? UnprotectedObjectCount { get; set; }

        /// <summary>
        /// Total count of failed backups.
        /// </summary>
        [DataMember(Order = 5)]
        public int? FailedBackupObjectCount { get; set; }

        /// <summary>
        /// Total count of objects non-protected but with at least one successful backup done.
        /// </summary>
        [DataMember(Order = 6)]
        public int? UnprotectedBackupObjectCount { get; set; }

        /// <summary>
        /// Total count of all successful SnapVault objects.
        /// </summary>
        [DataMember(Order = 15)]
        public int? SuccessfulSnapVaultObjectCount { get; set; }

        /// <summary>
        /// Total count of all failed SnapVault objects.
        /// </summary>
        [DataMember(Order = 16)]
        public int? FailedSnapVaultObjectCount { get; set; }

        /// <summary>
        /// Gets or sets count of all objects on server.
        /// </summary>
        [DataMember(Order = 7)]
        public int? AllObjectCount { get; set; }

        /// <summary>
        /// Gets or sets list of backups.
        /// </summary>
        [DataMember(Order = 8)]
        public List<SmBackupReport> Backups { get; set; }

        /// <summary>
        /// Gets or sets list of objects without any backup yet.
        /// </summary>
        [DataMember(Order = 9)]
        public List<SmObjectInfo> NotBackedUpObjects { get; set; }

        /// <summary>
        /// Gets or sets list of unprotected objects.
        /// </summary>
        [DataMember(Order = 10)]
        public List<SmObjectInfo> UnprotectedObjects { get; set; }

        /// <summary>
        /// Gets or sets list of failed backups.
        /// </summary>
        [DataMember(Order = 11)]
        public List<SmObjectInfo> FailedBackupObjects { get; set; }

        /// <summary>
        /// Gets or sets list of unprotected objects with at least one backup.
        /// </summary>
        [DataMember(Order = 12)]
        public List<SmObjectInfo> UnprotectedBackupObjects { get; set; }

        /// <summary>
        /// Gets or sets list of successful SnapVault objects.
        /// </summary>
        [DataMember(Order = 13)]
        public List<SmObjectInfo> SuccessfulSnapVaultObjects { get; set; }

        /// <summary>
        /// Gets or sets list of failed SnapVault objects.
        /// </summary>
        [DataMember(Order = 14)]
        public List<SmObjectInfo> FailedSnapVaultObjects { get; set; }
    }
}
