/*
 * A request that carries role settings as one key-value collection, which stays null until set.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmConfigureRoleRequest : SmRequest
    {
        [DataMember(Order = 0)]
        public SmKeyValueCollection Properties { get; set; }
    }
}
