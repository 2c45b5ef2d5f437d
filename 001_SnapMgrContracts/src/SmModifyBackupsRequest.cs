using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    /// <summary>
    /// Defines an operation to modify a backup.
    /// </summary>
    [DataContract]
    public class SmModifyBackupsRequest : SmRequest
    {
        /// <summary>
        /// The field is the data member, so its name is the wire name.
        /// </summary>
        [DataMember]
        protected SmBackup backup;

        public SmBackup Backup { get { return backup; } set { backup = value; } }
    }
}
