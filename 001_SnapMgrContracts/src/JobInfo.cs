/*
 * Holds one job record as a flat serializable contract: status, type and progress are nullable
 * integers, and the job's payload is raw bytes. The empty contract namespace keeps member names
 * unqualified in the serialized form.
 */
using System;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class JobInfo
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public string TaskId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int ? Status { get; set; }

        [DataMember]
        public int ? Type { get; set; }

        [DataMember]
        public int ? PercentageComplete { get; set; }

        /// <summary>
        /// These times are strings, not DateTime, so their format is whatever the producer writes;
        /// nothing here parses them.
        /// </summary>
        [DataMember]
        public string StartTime { get; set; }

        [DataMember]
        public string EndTime { get; set; }

        [DataMember]
        public string Error { get; set; }

        [DataMember]
        public byte[] JobData { get; set; }

        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public bool HasDetails { get; set; }

    }
}
