/*
 * Describes one iSCSI session with its target, initiator and connection settings, and makes
 * sessions sortable by SessionIdentifier. The flags and connection count are nullable, so each can
 * be absent rather than false or 0.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts.iSCSIManagement
{
    [DataContract]
    [Serializable]
    public class iSCSISession : IComparable<iSCSISession>
    {
        [DataMember]
        public string SessionIdentifier { get; set; }

        [DataMember]
        public string TargetNodeAddress { get; set; }

        [DataMember]
        public string TargetSideIdentifier { get; set; }

        [DataMember]
        public string AuthenticationType { get; set; }

        [DataMember]
        public string InitiatorInstanceName { get; set; }

        [DataMember]
        public string InitiatorNodeAddress { get; set; }

        [DataMember]
        public string InitiatorPortalAddress { get; set; }

        [DataMember]
        public bool? IsConnected { get; set; }

        [DataMember]
        public bool? IsDataDigest { get; set; }

        [DataMember]
        public bool? IsDiscovered { get; set; }

        [DataMember]
        public bool? IsHeaderDigest { get; set; }

        [DataMember]
        public bool? IsPersistent { get; set; }

        [DataMember]
        public uint? NumberOfConnections { get; set; }

        /// <summary>
        /// Compares SessionIdentifier with the culture-sensitive string.CompareTo. A null
        /// identifier on this object or a null argument throws, while a null identifier on the
        /// other session sorts first.
        /// </summary>
        public int CompareTo(iSCSISession session)
        {
            return this.SessionIdentifier.CompareTo(session.SessionIdentifier);
        }
    }
}
