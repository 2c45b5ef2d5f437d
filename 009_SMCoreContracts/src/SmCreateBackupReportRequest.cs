/*
 * Defines the filter fields sent with a backup report request, and gives each member an explicit
 * position in the serialized order.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    public class SmCreateBackupReportRequest : SmRequest
    {
        public SmCreateBackupReportRequest()
        {
            // Defaults the date range to the widest DateTime span, so a request that sets neither
            // bound carries the full span rather than null.
            this.FromDateTime = DateTime.MinValue;
            this.ToDateTime = DateTime.MaxValue;
        }

        [DataMember(Order = 0)]
        public long? BackupId { get; set; }

        [DataMember(Order = 1)]
        public DateTime? FromDateTime { get; set; }

        [DataMember(Order = 2)]
        public DateTime? ToDateTime { get; set; }

        [DataMember(Order = 3)]
        public string BackupName { get; set; }

        [DataMember(Order = 4)]
        public string PolicyName { get; set; }

        [DataMember(Order = 5)]
        public string ResourceName { get; set; }

        [DataMember(Order = 6)]
        public string DatasetName { get; set; }

        [DataMember(Order =7)]
        public string Status { get; set; }

        [DataMember(Order = 8)]
        public long? JobId { get; set; }


    }
}
