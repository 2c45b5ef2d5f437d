using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    public partial class SmHost
    {
        /// <summary>
        /// The account that reaches the host's cluster; with Passphrase, used when the service
        /// discovers the cluster of a host.
        /// </summary>
        [DataMember(Order = 24)]
        public string UserName { get; set; }

        [DataMember(Order = 25)]
        public string Passphrase { get; set; }
    }

    /// <summary>
    /// How a LUN clone is presented to the host: its disk gets a new signature, so it can sit
    /// beside its source, and keeps the partition style of the source file system.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class LUNMountInfo : MountCloneInfo
    {
        [DataMember]
        public bool ReSignatureDisk { get; set; }

        [DataMember]
        public PartitionStyle? PartitionStyle { get; set; }
    }
}
