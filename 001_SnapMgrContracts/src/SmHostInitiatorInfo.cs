/*
 * Pairs a host name with a list of initiator strings. The list is null until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    public class SmHostInitiatorInfo
    {
        [DataMember]
        public String Host { get; set; }

        [DataMember]
        public List<String> Initiators { get; set; }
    }
}
