using System;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    /// <summary>
    /// No member has DataMember, so DataContractSerializer writes none of these values.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SmBackupVolumeSharing
    {
        public long Id { get; set; }

        public long BackupId { get; set; }

        public string Volume { get; set; }

        public string Storage { get; set; }

        public long ResourceId { get; set; }

        public bool ResourceDeleted { get; set; }
    }
}
