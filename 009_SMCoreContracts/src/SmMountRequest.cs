/*
 * A mount request that wraps a MountCloneRequest together with a backup id and a secondary flag.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmMountRequest : SmRequest
    {
        public SmMountRequest()
        {
            MountRequest = new MountCloneRequest();
            // Setting IsSecondary to false matches the bool default. BackupId is not set here and
            // stays 0 until assigned.
            IsSecondary = false;
        }

        [DataMember(Order = 0)]
        public MountCloneRequest MountRequest { get; set; }

        [DataMember(Order = 1)]
        public Int64 BackupId { get; set; }

        [DataMember(Order = 2)]
        public Boolean IsSecondary { get; set; }
    }
}
