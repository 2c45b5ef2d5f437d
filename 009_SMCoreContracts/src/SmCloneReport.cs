/*
 * Report row for one clone job: its ids, start and end times, status, protection group, policies,
 * clone host and name, source and cloned resources, and error text. Duration is derived from the
 * two times and kept out of serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    public class SmCloneReport
    {
        [DataMember(Order = 0)]
        public long? SmCloneId { get; set; }
        [DataMember(Order = 1)]
        public long? SmJobId { get; set; }
        /// <summary>
        /// Both times are nullable, and Duration needs both of them.
        /// </summary>
        [DataMember(Order = 2)]
        public DateTime? StartDateTime { get; set; }
        [DataMember(Order = 3)]
        public DateTime? EndDateTime { get; set; }

        /// <summary>
        /// With a start of 10:00 and an end of 10:45, Duration is 00:45:00. If either time is null,
        /// it is null. An end before the start gives a negative span.
        /// </summary>
        [IgnoreDataMember]
        public TimeSpan? Duration
        {
            get
            {
                if (EndDateTime != null && StartDateTime != null)
                    return (TimeSpan)(EndDateTime - StartDateTime);
                else
                    return null;
            }
        }
        [DataMember(Order = 4)]
        public string Status { get; set; }
        [DataMember(Order = 5)]
        public string ProtectionGroupName { get; set; }
        [DataMember(Order = 6)]
        public long? SmProtectionGroupId { get; set; }
        [DataMember(Order = 7)]
        public string PolicyName { get; set; }
        [DataMember(Order = 8)]
        public long? SmPolicyId { get; set; }
        [DataMember(Order = 9)]
        public string BackupPolicyName { get; set; }
        [DataMember(Order = 10)]
        public long? SmBackupPolicyId { get; set; }
        [DataMember(Order = 11)]
        public string CloneHostName { get; set; }
        [DataMember(Order = 12)]
        public long? CloneHostId { get; set; }
        [DataMember(Order = 13)]
        public string CloneName { get; set; }
        [DataMember(Order = 14)]
        public List<SmObject> SourceResources { get; set; }
        [DataMember(Order = 15)]
        public List<SmObject> ClonedResources { get; set; }
        [DataMember(Order = 16)]
        public string SmJobError { get; set; }
    }

}
