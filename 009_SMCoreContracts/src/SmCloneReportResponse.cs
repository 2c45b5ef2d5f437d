/*
 * Response carrying clone report rows and the time the report was created.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    public class SmCloneReportResponse : SmResponse
    {
        /// <summary>
        /// A newly built response returns an empty list rather than null.
        /// </summary>
        public SmCloneReportResponse()
        {
            Report = new List<SmCloneReport>();
        }
        [DataMember(Order = 0)]
        public List<SmCloneReport> Report { get; set; }
        [DataMember(Order = 1)]
        public DateTime? CreationDateTime { get; set; }
    }
}
