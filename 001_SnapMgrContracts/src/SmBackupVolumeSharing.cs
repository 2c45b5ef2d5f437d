/*
 * Links one volume on a storage system to a backup and a resource through numeric ids. It uses the
 * default DataContract namespace, so its serialized names are namespace-qualified.
 */
using System;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract]
    public class SmBackupVolumeSharing
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public long BackupId { get; set; }

        [DataMember]
        public string Volume { get; set; }

        [DataMember]
        public string Storage { get; set; }

        [DataMember]
        public long ResourceId { get; set; }

        [DataMember]
        public bool ResourceDeleted { get; set; }
    }
}
