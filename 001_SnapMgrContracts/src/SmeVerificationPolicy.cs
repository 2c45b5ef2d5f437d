/*
 * Verification settings extending SmAppPolicy as public serialized fields: a verification type,
 * database and log check flags, a server name, placement flags and an unsigned I/O pause that
 * cannot go negative.
 */
using System;
using SMCoreContracts;

#region Using Directives
using System.Runtime.Serialization;
#endregion
namespace SnapMgrContracts
{
    [DataContract]
    public class SmeVerificationPolicy : SmAppPolicy
    {
        [DataMember]
        public EnumSmeVerificationType eType;
        [DataMember]
        public Boolean bRunDbVerify;
        [DataMember]
        public Boolean bRunLogVerify;

        [DataMember]
        public String VerificationServer;
        [DataMember]
        public Boolean bUseDrvLetterIfAvail;
        [DataMember]
        public Boolean bRunVerifOnSnapMirrorDest;
        [DataMember]
        public Boolean bRunOnSecondaryBackup;
        [DataMember]
        public UInt32 dwIOPause;
    }
}
