namespace SMCoreContracts {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents the backup report that was created.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmCreateBackupReportResponse : SmResponse {
        /// <summary>
        /// List of backups.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmBackupReport> Report { get; set; }

        /// <summary>
        /// Indicates when report is retrieved. Retrieval time is used to filter the rows in dashboard.
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime? CreationDateTime { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SmCreateBackupReportResponse() {
            // The constructor starts Report as an empty list, so a response with no backups can be
            // filled with Add calls and serializes as an empty list. DataContractSerializer does
            // not run constructors when it reads a message, so on the receiving side Report is
            // null if the element was absent.
            this.Report = new List<SmBackupReport>();
            // Job is declared on SmResponse. Creating it here means a newly constructed response
            // never has a null Job. As with Report, a deserialized instance holds only what the
            // message carries.
            this.Job = new SmJob();
        }

    }

    /// <summary>
    /// Backup information.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SmBackupDetailReport))]
    [System.Xml.Serialization.XmlInclude(typeof(SmBackupDetailReport))]
    [DataContract(Namespace = "")]
    public class SmBackupReport {
        /// <summary>
        /// Backup Identifier.
        /// </summary>
        [DataMember(Order = 0)]
        public long? SmBackupId { get; set; }

        /// <summary>
        /// Job Identifier.
        /// </summary>
        [DataMember(Order = 1)]
        public long? SmJobId { get; set; }

        /// <summary>
        /// Backup start date time.
        /// </summary>
        [DataMember(Order = 2)]
        public DateTime? StartDateTime { get; set; }

        /// <summary>
        /// Backup end date time.
        /// </summary>
        [DataMember(Order = 3)]
        public DateTime? EndDateTime { get; set; }

        /// <summary>
        /// Backup duration.
        /// </summary>
        [IgnoreDataMember]
        public TimeSpan? Duration {
            // Duration is computed on each read and marked IgnoreDataMember, so it is never sent.
            // Receivers derive it again from the two serialized timestamps.
            get {
                // Null when either end is missing, as for a backup still running with no
                // EndDateTime. Example: start 10:00:00 and end 10:25:30 give 00:25:30. The
                // subtraction compares ticks only, so both values should share the same
                // DateTimeKind. An end earlier than the start yields a negative span.
                return (EndDateTime == null || StartDateTime == null) ? (TimeSpan?)null : (TimeSpan?)(EndDateTime.Value - StartDateTime.Value);
            }
        }

        /// <summary>
        /// Backup job created date.
        /// </summary>
        [DataMember(Order = 4)]
        public DateTime? CreatedDateTime { get; set; }

        /// <summary>
        /// Backup status. Possible values are 'Scheduled', 'Running', 'Succeeded', 'Warning', 'Failed' or 'Stopped'.
        /// </summary>
        [DataMember(Order = 5)]
        public string Status { get; set; }

        /// <summary>
        /// Protection group name.
        /// </summary>
        [DataMember(Order = 6)]
        public string ProtectionGroupName { get; set; }

        /// <summary>
        /// Protection group identifier.
        /// </summary>
        [DataMember(Order = 7)]
        public long? SmProtectionGroupId { get; set; }

        /// <summary>
        /// Policy name.
        /// </summary>
        [DataMember(Order = 8)]
        public string PolicyName { get; set; }

        /// <summary>
        /// Policy identifier.
        /// </summary>
        [DataMember(Order = 9)]
        public long? SmPolicyId { get; set; }

        /// <summary>
        /// Backup name.
        /// </summary>
        [DataMember(Order = 10)]
        public string BackupName { get; set; }

        /// <summary>
        /// Backup verification status.
        /// </summary>
        [DataMember(Order = 11)]
        public SmVerificatinResultEnum VerificationStatus { get; set; }

        /// <summary>
        /// A collection of verification statuses. 
        /// </summary>
        [IgnoreDataMember]
        [System.Xml.Serialization.XmlIgnore]
        public IEnumerable<int?> VerificationStatuses { get; set; }

        /// <summary>
        /// Backup job error.
        /// </summary>
        [DataMember(Order = 12)]
        public string SmJobError { get; set; }
    }

    /// <summary>
    /// Represents a detailed report of a backup within a time range.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmBackupDetailReport : SmBackupReport {
        /// <summary>
        /// Get or set list of backed up objects.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmBackupObjectInfo> BackedUpObjects { get; set; }

        /// <summary>
        /// Get or set list of failed objects.
        /// </summary>
        [DataMember(Order = 1)]
        public List<SmObjectInfo> FailedObjects { get; set; }

        /// <summary>
        /// Backup type i.e. Mirror or Vault
        /// </summary>
        [DataMember(Order = 3)]
        public string BackupType { get; set; }

        /// <summary>
        /// Indicates whether backup is scheduled or manual.
        /// True means scheduled.
        /// </summary>
        [DataMember(Order = 4)]
        public bool? IsScheduled { get; set; }
    }

    /// <summary>
    /// Host objects for which to generate report.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmObjectInfo : SmObject {
        /// <summary>
        /// SnapManager Object Identifier.
        /// </summary>
        [DataMember(Order = 0)]
        public long? SmObjectId { get; set; }

        /// <summary>
        /// Host identifier.
        /// </summary>
        [DataMember(Order = 1)]
        public long? HostId { get; set; }

        /// <summary>
        /// Object type identifier.
        /// </summary>
        [DataMember(Order = 2)]
        public long? ObjectTypeId { get; set; }

        /// <summary>
        /// Protection group identifier.
        /// </summary>
        [DataMember(Order = 3)]
        public long? ProtectionGroupId { get; set; }

        /// <summary>
        /// Protection group name.
        /// </summary>
        [DataMember(Order = 4)]
        public string ProtectionGroupName { get; set; }

        /// <summary>
        /// Policy identifier.
        /// </summary>
        [DataMember(Order = 5)]
        public long? PolicyId { get; set; }

        /// <summary>
        /// Policy name.
        /// </summary>
        [DataMember(Order = 6)]
        public string PolicyName { get; set; }

        /// <summary>
        /// Identifiers of one or more containers (databases) of an application.
        /// </summary>
        [DataMember(Order = 7)]
        public long[] ContainerIds { get; set; }
    }

    /// <summary>
    /// Represents backed up Object.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmBackupObjectInfo : SmObjectInfo {
        /// <summary>
        /// Gets or sets a collection of snapshot information.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmSnapshotInfo> Snapshots { get; set; }

        /// <summary>
        /// Gets or sets verification status of a backup.
        /// </summary>
        [DataMember(Order = 1)]
        public SmVerificatinResultEnum VerificationStatus { get; set; }

        /// <summary>
        /// Gets or sets blob containing snapshots details.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [IgnoreDataMember]
        public byte[] SnapshotInfoBlob { get; set; }
    }
}
