/*
 * Exchange database contract mixing public fields and auto-properties, all marked for data
 * contract serialization: name, paths, flags, replica status, instance name and group flag.
 */
using System;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    using System.Runtime.Serialization;
    using SMCoreContracts;

    [Serializable]
    [DataContract]
    public class SmeDb : SmObject
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool bIsActive;
        [DataMember]
        public bool bIsPrivateDB;
        [DataMember]
        public bool bIsLocalCopy;
        [DataMember]
        public string dbPath;
        [DataMember]
        public string logPath;
        [DataMember]
        public EnumExchDBReplicaStatus Status { get; set; }

        /// <summary>
        /// Holds the instance as a name string rather than a reference, so no object cycle forms
        /// with ExchangeInstance.Databases.
        /// </summary>
        [DataMember]
        public string ExchInstanceName { get; set; }

        [DataMember]
        public bool bIsDAGDatabase { get; set; }
    }
}
