/*
 * Filter for clone reports by time window, policy, resource, dataset, status or job id.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    public class SmCloneReportRequest : SmRequest
    {
        /// <summary>
        /// The defaults span every representable date, so a request that sets neither bound covers
        /// all times. A caller may still set either bound to null.
        /// </summary>
        public SmCloneReportRequest()
        {
            FromDateTime = DateTime.MinValue;
            ToDateTime = DateTime.MaxValue;
        }
        [DataMember(Order = 1)]
        public DateTime? FromDateTime { get; set; }
        [DataMember(Order = 2)]
        public DateTime? ToDateTime { get; set; }
        [DataMember(Order = 4)]
        public string PolicyName { get; set; }
        [DataMember(Order = 5)]
        public string ResourceName { get; set; }
        [DataMember(Order = 6)]
        public string DatasetName { get; set; }
        [DataMember(Order = 7)]
        public string Status { get; set; }
        [DataMember(Order = 8)]
        public long? JobId { get; set; }
    }

}
