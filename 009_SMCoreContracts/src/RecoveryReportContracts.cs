namespace SMCoreContracts {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a recovery report request.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmRecoveryReportRequest : SmRequest {
        /// <summary>
        /// Start date in search range.
        /// </summary>
        [DataMember(Order = 0)]
        public DateTime? FromDateTime { get; set; }

        /// <summary>
        /// End date in search range.
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime? ToDateTime { get; set; }

        /// <summary>
        /// Name of the resource.
        /// </summary>
        [DataMember(Order = 3)]
        public string ResourceName { get; set; }

        /// <summary>
        /// Job identifier.
        /// </summary>
        [DataMember(Order = 2)]
        public long? JobId { get; set; }

        /// <summary>
        /// Recover status.
        /// </summary>
        [DataMember(Order = 4)]
        public string Status { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SmRecoveryReportRequest() {
            // The defaults span the whole DateTime range, so a request that sets neither bound
            // covers every recovery. Callers narrow the range by assigning one or both bounds.
            // Adding to or subtracting from these boundary values overflows and throws
            // ArgumentOutOfRangeException.
            this.FromDateTime = DateTime.MinValue;
            // MaxValue has DateTimeKind.Unspecified and serializes as 9999-12-31T23:59:59.9999999
            // with no offset.
            this.ToDateTime = DateTime.MaxValue;
        }
    }

    /// <summary>
    /// Represents the recovery report that was created.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmRecoveryReportResponse : SmResponse {
        /// <summary>
        /// List of recoveries.
        /// </summary>
        [DataMember(Order = 0)]
        public List<SmRecoveryReport> Report { get; set; }

        /// <summary>
        /// Indicates when report is retrieved. Retrieval time is used to filter the rows in dashboard.
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime? CreationDateTime { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SmRecoveryReportResponse() {
            // Report and the inherited Job are non-null after construction, as in the backup
            // report response. They are not set this way after deserializing a message that lacks
            // them.
            this.Report = new List<SmRecoveryReport>();
            this.Job = new SmJob();
        }

    }

    /// <summary>
    /// Recovery information.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SmRecoveryReport {
        /// <summary>
        /// Job Identifier.
        /// </summary>
        [DataMember(Order = 0)]
        public long? SmJobId { get; set; }

        /// <summary>
        /// Recovery start date time.
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime? StartDateTime { get; set; }

        /// <summary>
        /// Recovery end date time.
        /// </summary>
        [DataMember(Order = 2)]
        public DateTime? EndDateTime { get; set; }

        /// <summary>
        /// Recovery status.
        /// </summary>
        [DataMember(Order = 3)]
        public string Status { get; set; }

        /// <summary>
        /// Object resource.
        /// </summary>
        [DataMember(Order = 4)]
        public SmObject Resource { get; set; }

        /// <summary>
        /// Recovery error.
        /// </summary>
        [DataMember(Order = 5)]
        public string SmJobError { get; set; }

        /// <summary>
        /// Blob containing recovery request that can be deserialized into SmRecoveryRequest.
        /// </summary>
        [IgnoreDataMember]
        public byte[] RecoveryRequest { get; set; }
    }
}
