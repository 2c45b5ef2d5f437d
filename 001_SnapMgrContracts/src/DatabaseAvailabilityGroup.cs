/*
 * A serializable data record that pairs a group name with a list of ExchangeInstance entries, both
 * sent through data contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract]
    public class DatabaseAvailabilityGroup : SmObject
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<ExchangeInstance> Instances { get; set; }
    }
}
