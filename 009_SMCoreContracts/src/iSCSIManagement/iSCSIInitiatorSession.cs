/*
 * Describes one iSCSI session as seen from the initiator, including its connections and devices,
 * and orders sessions by SessionId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts.iSCSIManagement
{
    [DataContract]
    [Serializable]
    public class iSCSIInitiatorSession: IComparable<iSCSIInitiatorSession>
    {
        [DataMember]
        public string SessionId { get; set; }

        [DataMember]

        public string InitiatorName { get; set; }

        [DataMember]
        public string TargetNodeAddress { get; set; }

        [DataMember]
        public List<ConnectionInformation> ConnectionInformations { get; set; }

        [DataMember]
        public List<Device> Devices { get; set; }

        /// <summary>
        /// Uses string.CompareTo, which compares by culture; a null SessionId on this object or a
        /// null argument throws NullReferenceException.
        /// </summary>
        public int CompareTo(iSCSIInitiatorSession session)
        {
            return this.SessionId.CompareTo(session.SessionId);
        }
    }
}
