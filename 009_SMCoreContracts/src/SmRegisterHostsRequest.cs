/*
 * A host registration request that carries a single boolean flag beyond what SmRequest supplies.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterHostsRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public bool RegiterWithvCenter { get; set; }
    }
}
