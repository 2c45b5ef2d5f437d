/*
 * Oracle backup policy extending SmAppPolicy with backup type, backup scope and a PDB save-state
 * flag, serialized as a data contract with an empty namespace.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmOraclePolicy : SmAppPolicy
    {
        [DataMember(Order = 0)]
        public SmOracleBackupType SmOracleBackupType { get; set; }

        [DataMember(Order = 1)]
        public SmOracleBackupScope SmOracleBackupScope { get; set; }

        [DataMember(Order = 2)]
        public bool SmOraclePDBSaveState { get; set; }
    }
}
