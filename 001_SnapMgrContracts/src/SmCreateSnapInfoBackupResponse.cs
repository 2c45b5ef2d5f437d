/*
 * Response contract returning one snapshot name. The field starts as an empty string for objects
 * built with new, but deserialization does not run that initializer.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmCreateSnapInfoBackupResponse : SmResponse
    {
        [DataMember]
        protected string m_SnapinfoSnapshotName = string.Empty;

        public string SnapInfoSnapshotName
        {
            get { return m_SnapinfoSnapshotName; }
            set { m_SnapinfoSnapshotName = value; }
        }
    }
}
