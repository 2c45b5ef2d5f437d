/*
 * A verification request listing target objects with their results, plus a policy and a protection
 * group, with SmSqlDb registered for both serializers.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(SmSqlDb))]
    [XmlInclude(typeof(SmSqlDb))]
    [Serializable]
    public class SmVerifyResourcesRequest: SmRequest
    {
        /// <summary>
        /// All three members start non-null for code-built requests. DataContractSerializer skips
        /// this constructor, so a deserialized member absent from the payload is null.
        /// </summary>
        public SmVerifyResourcesRequest()
        {
            Resources = new List<SmObjectOperationResult>();
            Policy = new SmPolicy();
            ProtectionGroup = new SmProtectionGroup();
        }

        [DataMember(Order = 0)]
        public List<SmObjectOperationResult> Resources { get; set; }

        [DataMember(Order = 1)]
        public SmPolicy Policy { get; set; }

        [DataMember(Order = 2)]
        public SmProtectionGroup ProtectionGroup { get; set; }

    }
}
