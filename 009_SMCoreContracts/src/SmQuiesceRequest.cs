/*
 * A quiesce request listing target objects with their results, plus a policy and a protection
 * group.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

namespace SMCoreContracts
{
    /// <summary>
    /// KnownType and XmlInclude let SmSqlDb and SmSqlConfiguration objects appear inside this
    /// request where their base types are declared, under either serializer.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(SmSqlDb))]
    [KnownType(typeof(SmSqlConfiguration))]
    [XmlInclude(typeof(SmSqlDb))]
    [XmlInclude(typeof(SmSqlConfiguration))]
    [Serializable]
    public class SmQuiesceRequest : SmRequest
    {
        /// <summary>
        /// All three members start non-null when the request is built in code, so callers can add
        /// resources and fill the policy directly.
        /// </summary>
        public SmQuiesceRequest()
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
