/*
 * One iSCSI initiator name with the session and target it is tied to.
 */
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    public class SmIScsiInitiator
    {
        [DataMember]
        public string Initiatorname { get; set; }
        [DataMember]
        public string SessionId { get; set; }
        [DataMember]
        public string TargetName { get; set; }
    }
}
