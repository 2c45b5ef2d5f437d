/*
 * Details of one iSCSI session: its id, the initiator HBA, name and IP, and the target IP. Both
 * ports are nullable ushort values, so each is either unset or within 0 to 65535.
 */
using System.Runtime.Serialization;
using SMCoreContracts;


namespace SnapMgrContracts
{
    public class SmIscsiSessionInfo
    {
        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public string InitiatotHBA { get; set; }

        [DataMember]
        public string InitiatorName { get; set; }
        [DataMember]
        public string InitiatorIP { get; set; }
        [DataMember]
        public ushort? InitiatorPort { get; set; }
        [DataMember]
        public string TargetIP { get; set; }
        [DataMember]
        public ushort? TargetIPPort { get; set; }
    }
}
