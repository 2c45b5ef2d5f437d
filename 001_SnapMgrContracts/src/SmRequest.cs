/*
 * Defines a request carrying an object, a backup and extra operation data, and a response
 * returning a host name and a verification message, both marked for data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmSimulateRecoveryRequest : SmRequest
    {
        [DataMember]
        public SmObject AppObject
        {
            get { return m_ObjectToRestore; }
            set { m_ObjectToRestore = value; }
        }

        [DataMember]
        public SmBackup Backup
        {
            get { return m_BackupToRestore; }
            set { m_BackupToRestore = value; }
        }

        /// <summary>
        /// Operation Data that can be used to send additional information for the operation
        /// </summary>
        [DataMember]
        public SmOperationData Data
        {
            get { return m_OperationData; }
            set { m_OperationData = value; }
        }
        protected SmObject m_ObjectToRestore;
        protected SmBackup m_BackupToRestore;
        protected SmOperationData m_OperationData;


    }

    [DataContract]
    public class SmSimulateRecoveryResponse : SmResponse
    {

        /// <summary>
        /// The response's properties carry no DataMember; the protected fields do, so the
        /// serialized member names are the field names.
        /// </summary>
        public String RestoreHost
        {
            get { return m_strRestoreHost; }
            set { m_strRestoreHost = value; }
        }

        public String ConfigVerificationMsg
        {
            get { return m_strConfigVerificationMsg; }
            set { m_strConfigVerificationMsg = value; }
        }
        


        /// <summary>
        /// Data-contract deserialization does not run field initializers, so a received response
        /// holds null here when the sender omitted the value, not String.Empty.
        /// </summary>
        [DataMember]
        protected string m_strRestoreHost = String.Empty;

        [DataMember]
        protected string m_strConfigVerificationMsg = String.Empty;

    }

}
