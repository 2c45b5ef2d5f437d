/*
 * One Fibre Channel initiator port on a host, identified by instance name, node WWN and port WWN,
 * with an active flag.
 */
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    public class SmFCPInitiator
    {
        [DataMember]
        public string InstanceName { get; set; }
        [DataMember]
        public string NodeWWN { get; set; }
        [DataMember]
        public string PortWWN { get; set; }
        [DataMember]
        public bool Active { get; set; }
    }
}
