using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// The request that is passed when a Job is being Marked as Complete.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable()]
    public class SmMarkJobCompleteRequest : SmRequestBase
    {
        /// <summary>
        /// The job Id that is being marked as complete
        /// </summary>
        [DataMember(Order = 0)]
        public long JobId { get; set; }

        /// <summary>
        /// The host Id for which the request is being marked as complete.
        /// </summary>
        [DataMember(Order = 1)]
        public long HostId { get; set; }

        /// <summary>
        /// true if the job is being set as complete, false otherwise
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsComplete { get; set; }
    }
}
