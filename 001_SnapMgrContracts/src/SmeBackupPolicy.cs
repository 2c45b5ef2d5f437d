/*
 * Backup policy contract extending SmAppPolicy with public serialized fields: a backup type, flags
 * for log and copy options, two Utm integers, a verification flag and a nested
 * SmeVerificationPolicy.
 */
using System;
using SMCoreContracts;

#region Using Directives
using System.Runtime.Serialization;
#endregion
namespace SnapMgrContracts
{
    [DataContract]
    public class SmeBackupPolicy : SmAppPolicy
    {
        [DataMember]
        public EnumSmeBackupType eBackupType;
        [DataMember]
        public Boolean bFRPBackup;
        [DataMember]
        public Boolean bCreateAdditionalCopyBackupOnRemote;
        [DataMember]
        public Boolean bBackupTransactionLogs;
        [DataMember]
        public Int32 UtmNumToKeep;
        [DataMember]
        public Int32 UtmDaysToKeep;

        [DataMember]
        public bool bRunVerification;

        /// <summary>
        /// Null unless assigned; nothing here ties it to bRunVerification.
        /// </summary>
        [DataMember]
        public SmeVerificationPolicy verificationPolicy;
    }
}
