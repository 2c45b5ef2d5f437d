/*
 * SQL Server backup policy extending SmAppPolicy, serialized as a data contract with an empty
 * namespace and members in the given Order. It covers backup type, copy-only options, Utm
 * retention, DBCC runs, availability group replica choice, and retention and share copying for log
 * folder snapshots and log backups.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmSqlPolicy : SmAppPolicy
    {
        /// <summary>
        /// Defaults are TruncateLog true, MaxDbConcurrentBackup 35 and a new SmVerificationPolicy;
        /// other members take type defaults. DataContractSerializer builds objects without running
        /// constructors, so a deserialized policy has these values only if the data carries them.
        /// </summary>
        public SmSqlPolicy() : base()
        {
            this.TruncateLog = true;
            this.MaxDbConcurrentBackup = 35;
            this.VerifyPolicy = new SmVerificationPolicy();
        }

        [DataMember(Order = 0)]
        public SmSqlBackupType? SmSqlBackupType { get; set; }

        [DataMember(Order = 1)]
        public bool CopyOnlyBackup { get; set; }

        [DataMember(Order = 2)]
        public bool CopyOnlyLogBackup { get; set; }

        [DataMember(Order = 3)]
        public SmSqlUtmType? UtmType { get; set; }

        /// <summary>
        /// Counts and days here, as in the retention settings below, are nullable, so an unset
        /// value stays distinct from zero.
        /// </summary>
        [DataMember(Order = 4)]
        public int? UtmCounts { get; set; }

        [DataMember(Order = 5)]
        public double? UtmDays { get; set; }

        /// <summary>
        /// No member uses Order 6; the serializer only sorts by Order, so the sequence goes from 5
        /// to 7.
        /// </summary>
        [DataMember(Order = 7)]
        public bool RunLiveDBCCBefore { get; set; }

        [DataMember(Order = 8)]
        public bool RunLiveDBCCAfter { get; set; }

        [DataMember(Order = 9)]
        public string RetentionType { get; set; }

        [DataMember(Order = 10)]
        public bool TruncateLog { get; set; }

        [DataMember(Order = 11)]
        public bool VerificationAfterBackup { get; set; }

        [DataMember(Order = 12)]
        public string TransLogMark { get; set; }

        [DataMember(Order = 13)]
        public string TransLogDescription { get; set; }

        /// <summary>
        /// AGBackupType is not nullable, so it defaults to the enum's zero value, unlike
        /// AGReplicaType.
        /// </summary>
        [DataMember(Order = 14)]
        public SmSqlAGBackupType AGBackupType { get; set; }

        [DataMember(Order = 15)]
        public SmSqlAgReplicaType? AGReplicaType { get; set; }

        [DataMember(Order = 16)]
        public int? AGBackupPriorityMin { get; set; }

        [DataMember(Order = 17)]
        public int? AGBackupPriorityMax { get; set; }

        [DataMember(Order = 18)]
        public bool VerifyLogBackup { get; set; }

        [DataMember(Order = 19)]
        public int? MaxDbConcurrentBackup { get; set; }

        [DataMember(Order = 20)]
        public bool CreateLogFolderSnapshot { get; set; }

        /// <summary>
        /// Unlike CreateLogFolderSnapshot and DeleteLogInShare, this flag is nullable and has a
        /// third, unset state.
        /// </summary>
        [DataMember(Order = 21)]
        public bool? DeleteLogFolderSnapshot { get; set; }

        [DataMember(Order = 22)]
        public SmSqlLogFolderSnapshotRetentionType? LogFolderSnapshotRetentionType { get; set; }

        [DataMember(Order = 23)]
        public int? LogFolderSnapshotCounts { get; set; }

        [DataMember(Order = 24)]
        public double? LogFolderSnapshotDays { get; set; }

        [DataMember(Order = 25)]
        public bool DeleteLogInShare { get; set; }

        [DataMember(Order = 26)]
        public SmSqlLogInShareRetentionType? LogInShareRetentionType { get; set; }

        [DataMember(Order = 27)]
        public int? LogInShareCounts { get; set; }

        [DataMember(Order = 28)]
        public double? LogInShareDays { get; set; }

        [DataMember(Order = 29)]
        public bool CopyLogToShare { get; set; }

        [DataMember(Order = 30)]
        public SmSqlCopyToShareType? CopyLogToShareType { get; set; }

        /// <summary>
        /// Instances made through the constructor start with a non-null VerifyPolicy.
        /// </summary>
        [DataMember(Order = 31)]
        public SmVerificationPolicy VerifyPolicy { get; set; }
    }
}
