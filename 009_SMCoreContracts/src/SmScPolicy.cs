using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Encapsulates the SnapCreator Specific policy information.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable()]
    public class SmScPolicy : SmAppPolicy
    {
        /// <summary>
        /// Loads the external snapshot
        /// </summary>
        [DataMember(Order = 0)]
        public Nullable<bool> UseExternalSnapShot { get; set; }

        /// <summary>
        /// Filter based on external snapshot regular expression.
        /// </summary>
        [DataMember(Order = 1)]
        public String ExternalSnapshotRegex { get; set; }

        /// <summary>
        /// The SC Policy Id for this policy
        /// </summary>
        [DataMember(Order = 2)]
        public long PolicyId { get; set; }
    }
}
