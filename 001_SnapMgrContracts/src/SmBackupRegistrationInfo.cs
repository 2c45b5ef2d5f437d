/*
 * Data contract pairing one backup with a snapshot-info string. The serializer writes the
 * protected DataMember fields, and the public properties read and write those same fields
 * unchanged.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmBackupRegistrationInfo
    {
        [DataMember]
        protected SmBackup backup;
        [DataMember]
        protected string snapInfoForBackup;

        public SmBackup Backup
        {
            get { return backup; }
            set { backup = value; }
        }

        public string SnapInfoForBackup
        {
            get { return snapInfoForBackup; }
            set { snapInfoForBackup = value; }
        }
    }
}
